/*
 * Loads the menu, rating and workshop scenes through the shared loader and checks that their
 * buttons read and write PlayerPrefs and move between build indices: 0 is the menu, 10 the rating
 * screen, 11 the workshop, and the levels sit between them. Tap fakes touch input as one
 * began-touch per engine step, which the bonus tests count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Each tap is a single began touch followed by one step, so every tap lands on its own frame.
    /// </summary>
    private static void Tap(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            Engine.Step();
        }
    }

    [Fact]
    public void StartHidesLockedLevelsAndTheCampaignPanelAndShowsTheMusicSetting()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        PlayerPrefs.SetInt("music", 1);
        SceneBuilder menu = Load(0);

        // Levels up to the stored currentLevel of 3 show their buttons, and the rest stay hidden.
        for (int level = 1; level <= 9; level++)
        {
            Assert.Equal(level <= 3, menu.LevelButtons[level - 1].activeSelf);
        }
        Assert.False(menu.Menu.campaignPanel.activeSelf);
        // A stored music value of 1 loads the toggle off and 2 loads it on, the same values
        // ToggleMusic writes below.
        Assert.False(menu.Menu.m_musicToggle.isOn);
        PlayerPrefs.SetInt("music", 2);
        Assert.True(Load(0).Menu.m_musicToggle.isOn);
    }

    [Fact]
    public void CampaignPanelOpensAndEscapeGoesBackOnlyWhileItIsOpen()
    {
        MainMenu menu = Load(0).Menu;
        // Escape on the main panel changes nothing. On the campaign panel it returns to the main
        // one.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(menu.menuPanel.activeSelf);
        Assert.False(menu.campaignPanel.activeSelf);

        menu.OpenCampaignMenu();
        Assert.True(menu.campaignPanel.activeSelf);
        Assert.False(menu.menuPanel.activeSelf);
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(menu.menuPanel.activeSelf);
        Assert.False(menu.campaignPanel.activeSelf);
    }

    [Fact]
    public void PlayLoadsTheStoredLevelAndLevelSelectLoadsItsIndex()
    {
        Load(0).Menu.StartGame();
        Assert.Equal(1, Scene);
        PlayerPrefs.SetInt("currentLevel", 4);
        Load(0).Menu.StartGame();
        Assert.Equal(4, Scene);
        // Each level button loads its own build index, and the workshop button loads 11.
        Load(0).Menu.Open7();
        Assert.Equal(7, Scene);
        Load(0).Menu.LoadWorkshop();
        Assert.Equal(11, Scene);
    }

    [Fact]
    public void QuitAsksForARatingOnceLevelTwoIsUnlocked()
    {
        // Before level 2 is unlocked, Quit exits at once. After that it opens the rating scene 10
        // instead, and once Rate has stored a rating, Quit exits directly again.
        Load(0).Menu.QuitGame();
        Assert.True(Application.quitRequested);

        Application.quitRequested = false;
        PlayerPrefs.SetInt("currentLevel", 2);
        Load(0).Menu.QuitGame();
        Assert.Equal(10, Scene);
        Assert.False(Application.quitRequested);

        RateApp rating = SceneBuilder.Build().Rating;
        rating.Rate();
        rating.QuitGame();
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        Load(0).Menu.QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RateOnTheMenuOrTheRatingScreenStoresItAndOpensTheStore()
    {
        // Both Rate buttons get the same checks, with prefs and the opened URL cleared between
        // them. Each must store rated as 2 and open a store page.
        foreach (System.Action rate in new System.Action[] { () => Load(0).Menu.Rate(), () => Load(10).Rating.Rate() })
        {
            PlayerPrefs.DeleteAll();
            Application.openedURL = null;
            rate();
            Assert.Equal(2, PlayerPrefs.GetInt("rated"));
            Assert.StartsWith("market://details?id=", Application.openedURL);
        }
    }

    [Fact]
    public void MusicToggleIsStoredAndALevelWithMusicOffStopsItsBackgroundAudio()
    {
        MainMenu menu = Load(0).Menu;
        menu.ToggleMusic();
        Assert.Equal(2, PlayerPrefs.GetInt("music"));
        Assert.True(Load(1).Manager.bgAudio.isPlaying);

        menu = Load(0).Menu;
        // Unchecking the toggle before ToggleMusic stores 1, and the level loaded afterwards then
        // leaves its background audio stopped.
        menu.m_musicToggle.isOn = false;
        menu.ToggleMusic();
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.False(Load(1).Manager.bgAudio.isPlaying);
    }

    [Fact]
    public void TwentyOneTapsWithinThirtySecondsGiveTheBonus()
    {
        Rigidbody tank = Load(0).Menu.tank;
        // Twenty taps give nothing. The twenty-first gives 5000 credits and kicks the menu tank
        // upwards.
        Tap(20);
        Assert.Equal(0, PlayerPrefs.GetInt("credits"));
        Tap(1);
        Assert.Equal(5000, PlayerPrefs.GetInt("credits"));
        Assert.True(tank.velocity.y > 0f);
    }

    [Fact]
    public void TapsSpreadPastThirtySecondsGiveNothing()
    {
        Load(0);
        // Eleven taps, 30 s, then ten more make 21 in all, but not inside the window, so no
        // credits are given.
        Tap(11);
        Engine.Run(30f);
        Tap(10);
        Assert.Equal(0, PlayerPrefs.GetInt("credits"));
    }

    [Fact]
    public void WorkshopPlaysTheCurrentLevelOrGoesBackToTheMenu()
    {
        PlayerPrefs.SetInt("currentLevel", 5);
        // The workshop's Play loads the stored currentLevel and its Quit loads the menu. A level's
        // own workshop button loads scene 11.
        Load(11).Workshop.StartGame();
        Assert.Equal(5, Scene);
        Load(11).Workshop.QuitGame();
        Assert.Equal(0, Scene);
        Load(3).Manager.LoadWorkshop();
        Assert.Equal(11, Scene);
    }
}
