using System;
using Complete;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: loads level 1, builds it as its scene would, and plays it as a player would, holding
/// and releasing Fire, until the level is won or lost or 60 s have passed.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneManager.LoadScene(1);
        SceneBuilder level = SceneBuilder.Build();
        Console.WriteLine("Level " + SceneManager.GetActiveScene().buildIndex + " built: the player and " + level.Enemies.Count + " enemy tank(s).");
        for (int frame = 1; frame <= 3000; frame++)
        {
            // Fire is held for 0.5 s and released, once a second.
            if (frame % 50 == 1)
            {
                CrossPlatformInputManager.SetButtonDown("Fire");
            }
            else if (frame % 50 == 26)
            {
                CrossPlatformInputManager.SetButtonUp("Fire");
            }
            Engine.Step();
            if (frame % 50 == 0)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                string health = player != null ? player.GetComponent<TankHealth>().m_Slider.value.ToString("F1") : "gone";
                Console.WriteLine($"t={frame / 50,2}s  player health {health}  enemies left {GameObject.FindGameObjectsWithTag("Enemy").Length}  score {level.Manager.scoreValueText.text}");
            }
            if (level.Win.activeSelf || level.Loose.activeSelf)
            {
                break;
            }
        }
        Engine.Run(1f);
        Console.WriteLine(level.Win.activeSelf ? "Win shown" : level.Loose.activeSelf ? "Loose shown" : "Time is up");
        Console.WriteLine($"score {level.Manager.gameScoreText.text}, kills {level.Manager.killScoreText.text}, total {level.Manager.TotalScoreText.text}, credits {level.Manager.TotalCreditsText.text}, currentLevel {PlayerPrefs.GetInt("currentLevel", 1)}");
        if (level.Win.activeSelf)
        {
            level.Manager.Next();
            Console.WriteLine("Next pressed: build index " + SceneManager.GetActiveScene().buildIndex + " loaded, stored credits " + PlayerPrefs.GetInt("credits"));
        }
    }
}
