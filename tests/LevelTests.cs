/*
 * Drives whole levels through SceneBuilder and the shared GameTest helpers, then checks what the
 * level manager and ScoreManager leave behind: PlayerPrefs, the active scene, and the win, loss,
 * pause and score panels. WinLevel and LoseLevel reach a level's end state by play, either firing
 * upgraded shells or reversing into a destroyer box, so the tests that use them only look at the
 * outcome. Every test starts with wiped PlayerPrefs, so any stored key a test relies on is set
 * before Load, letting the freshly loaded scene see it.
 */
using Complete;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class LevelTests : GameTest
{
    private static ScoreManager Score => ScoreManager.instance;

    // The player's shells, upgraded, bring the enemy down.
    private static SceneBuilder WinLevel(int buildIndex)
    {
        // Stored before Load so the level starts with cannon level 5, the top level the workshop
        // sells.
        PlayerPrefs.SetInt("extracannon", 5);
        SceneBuilder level = Load(buildIndex);
        // Until re-tests the win panel after each 0.2 s burst and stops once it shows; its budget
        // is seconds*50 passes, so 10f allows up to 500 bursts.
        Until(() => { Shoot(0.2f); return level.Win.activeSelf; }, 10f);
        Assert.True(level.Win.activeSelf);
        return level;
    }

    // The player backs into a kill zone.
    private static SceneBuilder LoseLevel(SceneBuilder level)
    {
        // A destroyer box across the lane behind the player's start at z -10; holding Vertical at
        // -1 backs the player into it, and the loss panel must show within 3 s.
        Box("KillZone", new Vector3(0, 1, -14), new Vector3(6, 2, 1)).AddComponent<destroyer>();
        CrossPlatformInputManager.SetAxis("Vertical", -1f);
        Until(() => level.Loose.activeSelf, 3f);
        // The axis goes back to zero so later play in the same test is not still driven backwards.
        CrossPlatformInputManager.SetAxis("Vertical", 0f);
        Assert.True(level.Loose.activeSelf);
        return level;
    }

    [Fact]
    public void StartHidesTheScreensGivesFirstCreditsOnceAndRequestsTheAds()
    {
        // The ad is shown before Load, so finding one loaded afterwards shows that the level
        // requested a new one.
        RewardBasedVideoAd.Instance.Show();
        SceneBuilder level = Load(1);
        Assert.False(level.Win.activeSelf || level.Loose.activeSelf || level.Pause.activeSelf || level.Score.activeSelf);
        // With no stored credits, starting a level stores 1000. The second Load with 300 stored
        // keeps 300, so the grant is not repeated.
        Assert.Equal(1000, PlayerPrefs.GetInt("credits"));
        Assert.False(Score.isFreeze());
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());

        PlayerPrefs.SetInt("credits", 300);
        Load(1);
        Assert.Equal(300, PlayerPrefs.GetInt("credits"));
    }

    [Fact]
    public void EscapePausesTheTanksAndResumeGoesOn()
    {
        SceneBuilder level = Load(1);
        CrossPlatformInputManager.SetAxis("Vertical", 1f);
        // Escape is handled one step before positions are captured, so the following second proves
        // that neither the forward-driven player nor the enemy moves while paused.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Vector3 player = level.Player.transform.position, enemy = level.Enemies[0].transform.position;
        Engine.Run(1f);
        Assert.True(level.Pause.activeSelf);
        Assert.Equal(player, level.Player.transform.position);
        Assert.Equal(enemy, level.Enemies[0].transform.position);

        level.Manager.Resume();
        Engine.Run(0.5f);
        Assert.False(level.Pause.activeSelf);
        // After Resume, half a second of the still-held forward axis must carry the player more
        // than 2 units along z.
        Assert.True(level.Player.transform.position.z > player.z + 2f);
    }

    [Fact]
    public void WinUnlocksTheNextLevelAddsLevelCreditsAndNextSavesTheRun()
    {
        SceneBuilder level = WinLevel(1);
        Engine.Run(2f);
        Assert.True(level.Score.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal("1", level.Manager.killScoreText.text);
        Assert.Equal(Score.GetScore() + "", level.Manager.scoreValueText.text);
        // A first win of level 1 is worth at least 200 credits.
        Assert.True(int.Parse(level.Manager.TotalCreditsText.text) >= 200);
        // Next must add this run's total to the stored credits exactly once before loading build
        // index 2.
        int saved = PlayerPrefs.GetInt("credits") + Score.TotalCreditsFinal();

        level.Manager.Next();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(saved, PlayerPrefs.GetInt("credits"));
    }

    [Fact]
    public void ASecondWinAddsNoLevelCreditsAndLevelNineLeadsToTheMenu()
    {
        // gamewin1 marks level 1 as already won, so the win adds under 200 credits, and the stored
        // currentLevel of 5 is not lowered to 2.
        PlayerPrefs.SetInt("gamewin1", 1);
        PlayerPrefs.SetInt("currentLevel", 5);
        WinLevel(1);
        Assert.True(Score.TotalCreditsFinal() < 200);
        Assert.Equal(5, PlayerPrefs.GetInt("currentLevel"));

        // Level nine's win keeps currentLevel at 9 and gives at least 10000 credits, and its Next
        // returns to the menu scene 0.
        PlayerPrefs.SetInt("currentLevel", 9);
        SceneBuilder level = WinLevel(9);
        Assert.Equal(9, PlayerPrefs.GetInt("currentLevel"));
        Assert.True(Score.TotalCreditsFinal() >= 10000);
        level.Manager.Next();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LossShowsTheScoreStopsItAndRestartOrExitSaveTheRun()
    {
        SceneBuilder level = Load(1);
        // Firing until some score exists makes the run's final credits above zero, which the loss
        // must then freeze and keep.
        Until(() => { Shoot(0.2f); return Score.GetScore() > 0; }, 5f);
        LoseLevel(level);
        Assert.True(level.Score.activeSelf);
        Assert.True(Score.isFreeze());
        int saved = PlayerPrefs.GetInt("credits") + Score.TotalCreditsFinal();
        Assert.True(Score.TotalCreditsFinal() > 0);

        // ReStart reloads build index 1 and saves credits the same way Next does. Build is called
        // again to pick up the reloaded scene's objects.
        level.Manager.ReStart();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(saved, PlayerPrefs.GetInt("credits"));
        LoseLevel(SceneBuilder.Build()).Manager.Exit();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AnAdBringsANewPlayerTankBackWhereTheFirstStarted()
    {
        SceneBuilder level = LoseLevel(Load(1));
        // One ad after a loss spawns a new Player-tagged tank at (0,0,-10) and clears the loss and
        // score panels and the freeze.
        level.Manager.WatchAds();
        Engine.Step();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal(new Vector3(0, 0, -10), player.transform.position);
        Assert.False(level.Loose.activeSelf || level.Score.activeSelf);
        Assert.False(Score.isFreeze());

        LoseLevel(level);
        // Two WatchAds calls in a row leave no ad loaded, yet one step later there is still a
        // player and no loss panel.
        level.Manager.WatchAds();
        level.Manager.WatchAds();
        Assert.False(RewardBasedVideoAd.Instance.IsLoaded());
        Engine.Step();
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
        Assert.False(level.Loose.activeSelf);
    }

    [Fact]
    public void HitsAndKillsScoreTheShownScoreEasesAndAResetSavesCreditsOnce()
    {
        PlayerPrefs.SetInt("extracannon", 5);
        SceneBuilder level = Load(1);
        Engine.Run(1f);
        Shoot(0.2f);
        Until(() => Score.GetScore() > 0, 1f);
        // The shown score lags behind the real one. It is read once after the first hit and must
        // have grown 2 s later with no further shots.
        int shown = int.Parse(level.Manager.scoreValueText.text);
        Engine.Run(2f);
        Assert.True(int.Parse(level.Manager.scoreValueText.text) > shown);
        Until(() => { Shoot(0.2f); return Score.GetKills() == 1; }, 5f);
        Assert.Equal(1, Score.TotalKills());

        // Exit saves the run, lifting credits above the starting 1000. The following ResetGame
        // must not save them a second time.
        level.Manager.Exit();
        int credits = PlayerPrefs.GetInt("credits");
        Assert.True(credits > 1000);
        Score.ResetGame();
        Assert.Equal(credits, PlayerPrefs.GetInt("credits"));

        // On level 6 with a calm enemy, 65 damage alone must show 650 once the shown score has
        // eased. After the loss, the 650 becomes 13 credits, and Exit adds exactly those 13.
        level = Calm(6);
        level.Enemies[0].GetComponent<TankHealth>().TakeDamage(65f);
        Engine.Run(5f);
        Assert.Equal("650", level.Manager.scoreValueText.text);
        LoseLevel(level);
        Engine.Run(5f);
        Assert.Equal(("650", "650", "13"), (level.Manager.gameScoreText.text, level.Manager.TotalScoreText.text, level.Manager.TotalCreditsText.text));
        level.Manager.Exit();
        Assert.Equal(credits + 13, PlayerPrefs.GetInt("credits"));
    }
}
