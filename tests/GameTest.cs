using System;
using Complete;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, no stored settings and no input.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        SceneManager.LoadScene(0);
        ScoreManager.instance.ResetGame();
        PlayerPrefs.DeleteAll();
        foreach (string axis in new[] { "Vertical", "Horizontal", "Jump", "Mouse X" })
        {
            CrossPlatformInputManager.SetAxis(axis, 0f);
        }
        CrossPlatformInputManager.SetButtonUp("Fire");
        Engine.Step();
        Application.quitRequested = false;
        Application.openedURL = null;
        UnityEngine.Random.InitState(1);
    }

    protected static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 50 && !done(); i++)
        {
            Engine.Step();
        }
    }

    // Holds Fire for that long, then releases it.
    protected static void Shoot(float hold)
    {
        CrossPlatformInputManager.SetButtonDown("Fire");
        Engine.Run(hold);
        CrossPlatformInputManager.SetButtonUp("Fire");
        Engine.Step();
    }

    protected static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        SceneBuilder.Box(go, Vector3.zero, size);
        return go;
    }

    protected static SceneBuilder Load(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        SceneBuilder scene = SceneBuilder.Build();
        Engine.Step();
        return scene;
    }

    // The enemy stands still and holds its fire.
    protected static SceneBuilder Calm(int buildIndex = 1)
    {
        SceneBuilder level = Load(buildIndex);
        level.Enemies[0].GetComponent<EnemyTankMovement>().enabled = false;
        level.Enemies[0].GetComponent<PlanModule_L0>().enabled = false;
        return level;
    }
}
