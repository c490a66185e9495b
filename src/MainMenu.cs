/*
 * Runs the main menu. It restores the music toggle, hides campaign level buttons beyond the
 * highest unlocked level, and switches between the menu and campaign panels. Buttons load scenes
 * by build index. Update also counts single-finger taps, and 21 of them within a 30-second window
 * grant 5000 credits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public Toggle m_musicToggle;
    public GameObject campaignPanel;
    public GameObject menuPanel;
    public Rigidbody tank;
    private bool campaignPanelActive = false;

    /// <summary>
    /// Counts taps since the window opened; doubleTapTimer measures that window from the first tap.
    /// </summary>
    private int tapCount = 0;

    private float doubleTapTimer = 0.0f;


    // Start is called before the first frame update
    public void Start()
    {
        m_musicToggle.isOn = MusicEnabled();

        campaignPanel = GameObject.Find("CampaignPanel");
        menuPanel = GameObject.Find("MainMenuPanel");

        tank = GameObject.Find("Tank").GetComponent<Rigidbody>();



        // Levels are unlocked up to this build index; an unset key counts as 1.
        int lastUnlocked = PlayerPrefs.GetInt("currentLevel", 1);

        // Hides the numbered button objects above the unlocked level. With level 3 unlocked,
        // buttons "4" through "9" are turned off.
        for (int i = lastUnlocked + 1; i <= 9; i++)
        {
            GameObject tempObj = GameObject.Find("" + i);
            tempObj.SetActive(false);
        }

        // GameObject.Find does not see inactive objects, so the panel is hidden only after the
        // lookups above.
        campaignPanel.SetActive(false);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && campaignPanelActive)
        {
            campaignPanel.SetActive(false);
            menuPanel.SetActive(true);
            campaignPanelActive = false;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                tapCount += 1;
                
            }
        }

        if (tapCount > 0)
        {
            doubleTapTimer += Time.deltaTime;
        }

        // Reaching 21 taps before the reset pushes the tank upward, adds 5000 saved credits and
        // restarts the count.
        if (tapCount >= 21)
        {
            tank.AddForce(Vector3.up * 100);
            PlayerPrefs.SetInt("credits", PlayerPrefs.GetInt("credits", 0) + 5000);
            doubleTapTimer = 0.0f;
            tapCount = 0;
        }
        // Discards taps spread over more than 30 s from the first one.
        if (doubleTapTimer > 30.0f)
        {
            doubleTapTimer = 0.0f;
            tapCount = 0;
        }

        
    }


    public void StartGame()
    {
        // Resumes at the highest unlocked level, which is also a build index.
        SceneManager.LoadScene(PlayerPrefs.GetInt("currentLevel", 1));
    }

    public void QuitGame()
    {
        
           // "rated" is 2 only after Rate has run. Once past level 1 and not yet rated, scene 10
           // loads instead of the app quitting.
           if(PlayerPrefs.GetInt("currentLevel", 1) >= 2 && PlayerPrefs.GetInt("rated", 1) != 2 )
            {
            
                SceneManager.LoadScene(10);
            } 
            else
            {
                Application.Quit();
            }        
      
       
    }


    public void ToggleMusic()
    {
        // Stores 2 for on and 1 for off; GameManager.Start stops the background audio when it
        // reads 1.
        if(m_musicToggle.isOn)
        {
            PlayerPrefs.SetInt("music", 2);
        }
        else
        {
            PlayerPrefs.SetInt("music", 1);
        }
    }

    public bool MusicEnabled()
    {
        int musicEnabled = PlayerPrefs.GetInt("music");

        // Only 1 means off, so an unset key (0) leaves music on.
        return (musicEnabled != 1 ? true : false);
    }

    public void OpenCampaignMenu()
    {
        campaignPanel.SetActive(true);
        menuPanel.SetActive(false);
        campaignPanelActive = true;
    }

    public void LoadWorkshop()
    {
        SceneManager.LoadScene(11);
    }

    public void Rate()
    {
        // Marks the app as rated, so QuitGame quits directly from then on.
        PlayerPrefs.SetInt("rated", 2);
        Application.OpenURL("market://details?id=com.quarania.spacetank");
    }

    /// <summary>
    /// Each OpenN loads build index N.
    /// </summary>
    public void Open1()
    {
        SceneManager.LoadScene(1);
    }

    public void Open2()
    {
        SceneManager.LoadScene(2);
    }

    public void Open3()
    {
        SceneManager.LoadScene(3);
    }

    public void Open4()
    {
        SceneManager.LoadScene(4);
    }

    public void Open5()
    {
        SceneManager.LoadScene(5);
    }

    public void Open6()
    {
        SceneManager.LoadScene(6);
    }

    public void Open7()
    {
        SceneManager.LoadScene(7);
    }

    public void Open8()
    {
        SceneManager.LoadScene(8);
    }

    public void Open9()
    {
        SceneManager.LoadScene(9);
    }

    public void Open10()
    {
        SceneManager.LoadScene(10);
    }

    public void Open11()
    {
        SceneManager.LoadScene(11);
    }

    public void Open12()
    {
        SceneManager.LoadScene(12);
    }

    public void Open13()
    {
        SceneManager.LoadScene(13);
    }

    public void Open14()
    {
        SceneManager.LoadScene(14);
    }

    public void Open15()
    {
        SceneManager.LoadScene(15);
    }

    public void Open16()
    {
        SceneManager.LoadScene(16);
    }

    public void Open17()
    {
        SceneManager.LoadScene(17);
    }

    
    public void Open18()
    {
        SceneManager.LoadScene(18);
    }

    public void Open19()
    {
        SceneManager.LoadScene(19);
    }

    public void Open20()
    {
        SceneManager.LoadScene(20);
    }

    
}
