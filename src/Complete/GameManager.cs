using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Complete
{
    public class GameManager : MonoBehaviour
    {
        private enum GameState
        {
            WIN,
            LOST,
            UNKNOWN,
            RELOAD
        }
        


        private GameState gameState = GameState.UNKNOWN;

        private Vector3 m_position = Vector3.zero;

        private Quaternion m_rotation;

        [SerializeField] private GameObject canvasWin = null;
        [SerializeField] private GameObject canvasLoose = null;
        [SerializeField] private GameObject canvasPause = null;

        [SerializeField] private GameObject panelScore = null;
        public Rigidbody playerPrefab;

        private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;
        private GoogleMobileAds.Api.AdRequest request;

        private GoogleMobileAds.Api.InterstitialAd interstitial;


        private int lastStage = 9;

        public AudioSource bgAudio;

        public Text scoreValueText = null;

        public Text gameScoreText = null;
        public Text killScoreText = null;
        public Text TotalScoreText = null;
        public Text TotalCreditsText = null;

        public void Awake()
        {
            if (canvasWin == null)
            {
                canvasWin = GameObject.Find("Win");
            }

            if (canvasLoose == null)
            {
                canvasLoose = GameObject.Find("Loose");
            }

            if (canvasPause == null)
            {
                canvasPause = GameObject.Find("Pause");
            }

            if (panelScore == null)
            {
                panelScore = GameObject.Find("Score");
            }
        }

        // Start is called before the first frame update
        public void Start()
        {           
            if (canvasLoose != null)
            {
                canvasLoose.SetActive(false);
            }

            if (canvasWin != null)
            {
                canvasWin.SetActive(false);
            }
            if(panelScore != null)
            {
                panelScore.SetActive(false);
            }

            if (canvasPause != null)
            {
                canvasPause.SetActive(false);
            }

            if(PlayerPrefs.GetInt("music") == 1)
            {
                bgAudio.Stop();
            }

            LoadAd();
            LoadInterAd();

            if(PlayerPrefs.GetInt("isoldplayer", 0) == 0)
            {
                PlayerPrefs.SetInt("credits", 1000);
                PlayerPrefs.SetInt("isoldplayer", 1);
            }

            ScoreManager.instance.SetFreeze(false);
            ScoreManager.instance.ResetGame();
        }


        public void Update()
        {            
            if(gameState == GameState.LOST || gameState == GameState.WIN)
            {
               
                if (gameScoreText != null)
                {
                    gameScoreText.text = ScoreManager.instance.GameScore() + "";
                }

                if (killScoreText != null)
                {
                    killScoreText.text = ScoreManager.instance.TotalKills() + "";
                }

                if (TotalScoreText != null)
                {
                    TotalScoreText.text = ScoreManager.instance.TotalScore() + "";
                }

                if (TotalCreditsText != null)
                {
                    TotalCreditsText.text = ScoreManager.instance.TotalCredits() + "";
                }

                if (scoreValueText != null)
                {
                    scoreValueText.text = ScoreManager.instance.GetScore() + "";
                }
            }
            

            if (gameState == GameState.RELOAD)
            {
                if (canvasLoose != null)
                {
                    canvasLoose.SetActive(false);
                }

                if (canvasWin != null)
                {
                    canvasWin.SetActive(false);
                }
                if (panelScore != null)
                {
                    panelScore.SetActive(false);
                }

                respawnPlayer();

                LoadAd();
                LoadInterAd();

                ScoreManager.instance.SetFreeze(false);

                gameState = GameState.UNKNOWN;
            }
            else if(gameState == GameState.UNKNOWN)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (canvasPause != null)
                    {
                        canvasPause.SetActive(true);
                    }
                    ScoreManager.instance.PauseGame();

                }
                if (scoreValueText != null)
                {
                    scoreValueText.text = ScoreManager.instance.GetScore() + "";
                }

                GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

                if (m_position.Equals(Vector3.zero) && players.Length > 0)
                {
                    m_position = players[0].transform.position;
                    m_rotation = players[0].transform.rotation;
                }

                if (players.Length == 0)
                {
                    ScoreManager.instance.SetFreeze(true);

                    gameState = GameState.LOST;

                    if (canvasLoose != null)
                    {
                        canvasLoose.SetActive(true);
                    }
                    if (panelScore != null)
                    {
                        panelScore.SetActive(true);
                    }
                }
                else if (enemies.Length == 0)
                {
                    GameWin();
                }
            }

        }

        void GameWin()
        {
            if (lastStage != SceneManager.GetActiveScene().buildIndex)
            {
                if (PlayerPrefs.GetInt("currentLevel") < SceneManager.GetActiveScene().buildIndex+1)
                {
                    PlayerPrefs.SetInt("currentLevel",  SceneManager.GetActiveScene().buildIndex + 1);
                }
            }

            if(PlayerPrefs.GetInt("gamewin" + SceneManager.GetActiveScene().buildIndex, 0) == 0)
            {
                PlayerPrefs.SetInt("gamewin" + SceneManager.GetActiveScene().buildIndex, 1);
                switch (SceneManager.GetActiveScene().buildIndex)
                {
                    case 1:
                        ScoreManager.instance.AddLevelCredits(200);
                        break;
                    case 2:
                        ScoreManager.instance.AddLevelCredits(500);
                        break;
                    case 3:
                        ScoreManager.instance.AddLevelCredits(1000);
                        break;
                    case 4:
                        ScoreManager.instance.AddLevelCredits(2000);
                        break;
                    case 5:
                        ScoreManager.instance.AddLevelCredits(2200);
                        break;
                    case 6:
                        ScoreManager.instance.AddLevelCredits(3000);
                        break;
                    case 7:
                        ScoreManager.instance.AddLevelCredits(3500);
                        break;
                    case 8:
                        ScoreManager.instance.AddLevelCredits(5000);
                        break;
                    case 9:
                        ScoreManager.instance.AddLevelCredits(10000);
                        break;
                }
               
            }
            ScoreManager.instance.SetFreeze(true);

            gameState = GameState.WIN;

            if (canvasWin != null)
            {
                canvasWin.SetActive(true);
            }
            if (panelScore != null)
            {
                panelScore.SetActive(true);
            }
        }

        public void Next()
        { 
            ScoreManager.instance.ResetGame();

            if (lastStage != SceneManager.GetActiveScene().buildIndex)
            {
                if (PlayerPrefs.GetInt("currentLevel") < SceneManager.GetActiveScene().buildIndex + 1)
                {
                    PlayerPrefs.SetInt("currentLevel", SceneManager.GetActiveScene().buildIndex + 1);
                }
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);               
                
            }
            else
            {
                SceneManager.LoadScene(0);                
            }
        }

        public void ReStart()
        {
            
            ScoreManager.instance.ResetGame();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);            
        }

        public void Resume()
        {
            if (canvasPause != null)
            {
                canvasPause.SetActive(false);
            }
            ScoreManager.instance.ResumeGame();
        }

        public void Exit()
        {
            ScoreManager.instance.ResetGame();
            SceneManager.LoadScene(0);            
        }

        private void LoadAd()
        {
            #if UNITY_ANDROID
            string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

    #elif UNITY_IPHONE
            string adUnitId = "ca-app-pub-3940256099942544/1712485313";
#else
            string adUnitId = "ca-app-pub-3940256099942544/1712485313";
#endif


            rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
           
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;

            //load the ad
            request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, adUnitId);
        }

        private void LoadInterAd()
        {
            #if UNITY_ANDROID
            string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
#elif UNITY_IPHONE
            string adUnitId = "ca-app-pub-3940256099942544/4411468910";
#else
            string adUnitId = "ca-app-pub-3940256099942544/4411468910";
#endif

            interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
                                               
            interstitial.LoadAd(request);

            interstitial.OnAdClosed += HandleAdClosed;
                       
        }

        public void WatchAds()
        {
            if (interstitial != null && interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            else if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();   
            }
        }

        public void HandleAdClosed(object sender, System.EventArgs e)
        {
            this.gameState = GameState.RELOAD;
        }

        public void HandleRewardBasedVideoFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
        }

        public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            this.gameState = GameState.RELOAD;
        }




        void respawnPlayer()
        {
            
                Rigidbody instanse = Instantiate(playerPrefab,
                                                  m_position,
                                                  m_rotation);
          
        }

        public void OnDestroy()
        {
            ScoreManager.instance.ResetGame();

            if (interstitial != null)
            {
                interstitial.Destroy();
            }
        }

        void OnGUI()
        {
        }

        public void LoadWorkshop()
        {
            SceneManager.LoadScene(11);
        }
    }
}
