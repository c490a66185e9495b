using UnityEngine;

public class RateApp : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        
    }

    /// <summary>
    /// Storing 2 stops the main menu from redirecting Quit to the rating scene.
    /// </summary>
    public void Rate()
    {
        PlayerPrefs.SetInt("rated", 2);
        Application.OpenURL("market://details?id=com.quarania.spacetank");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
