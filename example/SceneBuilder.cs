/*
 * Builds the objects one scene holds, choosing the layout from the active build index. Index 0
 * gives the menu, 10 the rating screen, 11 the workshop, and every other index a level. All
 * objects start inactive and get their fields set before Build activates the objects in roots
 * together. In Unity, Awake runs when an object first becomes active, so it then finds these
 * fields already set. Prefab-only objects stay inactive because they never enter roots, such as
 * the spare player tank, shells, explosions, power cubes and symbols. Tank and Shell give player
 * and enemy tanks the same parts.
 */
using System.Collections.Generic;
using Complete;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that a scene file plays in Unity: builds the objects of the active build index
/// (0 menu, 1 to 9 levels, 10 rating screen, 11 workshop) with their fields set before Awake, as a
/// scene would hold them. Prefabs are built inactive. Art and sound are blank placeholders.
/// </summary>
public class SceneBuilder
{
    /// <summary>
    /// Every tank built by Tank gets this layer. Shell turns it into each shell's m_TankMask, 1
    /// &lt;&lt; 9 = 512, so the mask selects this layer and no other.
    /// </summary>
    public const int TankLayer = 9;

    // What a level holds, for the host to drive and read.
    public GameManager Manager;
    /// <summary>
    /// Only the fields of the branch Build takes are filled; the rest stay null or empty. Player is
    /// made by PlayerTank like PlayerPrefab but is added to roots, so it is the one that gets
    /// activated.
    /// </summary>
    public GameObject Player;
    /// <summary>
    /// Inactive tank whose Rigidbody is handed to GameManager.playerPrefab; nothing here ever
    /// activates it.
    /// </summary>
    public GameObject PlayerPrefab;
    /// <summary>
    /// Only BuildLevel fills this, and it adds the single enemy it builds.
    /// </summary>
    public List<GameObject> Enemies = new List<GameObject>();
    /// <summary>
    /// Empty root objects. The host reads Win.activeSelf and Loose.activeSelf to learn how the
    /// level ended.
    /// </summary>
    public GameObject Win, Loose, Pause, Score;
    public Text MessageText;
    public MainMenu Menu;
    public List<GameObject> LevelButtons = new List<GameObject>();
    public workshop Workshop;
    public RateApp Rating;

    /// <summary>
    /// Scene objects that Build activates at the end. Prefabs are kept out of this list so they
    /// stay inactive.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();

    public static SceneBuilder Build()
    {
        var b = new SceneBuilder();
        // The layout follows whatever index SceneManager reports, so LoadScene has to switch the
        // scene before Build is called.
        int index = SceneManager.GetActiveScene().buildIndex;
        if (index == 0)
        {
            b.BuildMenu();
        }
        else if (index == 10)
        {
            b.Rating = b.Root("RateApp").AddComponent<RateApp>();
        }
        else if (index == 11)
        {
            b.BuildWorkshop();
        }
        else
        {
            // Every index not caught above lands here, so 12 or -1 also builds a level.
            b.BuildLevel();
        }
        // Activation waits until every object and reference exists. Children made by Child were
        // never deactivated themselves, so they go active together with their root.
        foreach (GameObject root in b.roots)
        {
            root.SetActive(true);
        }
        return b;
    }

    // A scene object: inactive until the whole scene is built.
    private GameObject Root(string name)
    {
        GameObject go = Prefab(name);
        roots.Add(go);
        return go;
    }

    private static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        // Deactivated before any component is added, so no component wakes while the object is
        // still being filled in.
        go.SetActive(false);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so the offset is measured from the parent.
        // Rotation is reset so the child lines up with the parent.
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    /// <summary>
    /// Puts each component on its own new child at the parent's origin, so UI parts and extra audio
    /// sources never share an object.
    /// </summary>
    private static T Widget<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name, Vector3.zero).AddComponent<T>();
    }

    /// <summary>
    /// center offsets the box from the object's pivot. For example, the tank box has center (0,1,0)
    /// and size 2, so it spans heights 0 to 2 above the pivot.
    /// </summary>
    public static Collider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
    {
        Collider box = go.AddComponent<Collider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The menu holds nine campaign buttons and a display tank. The tank uses the same turret and
    /// fire-point offsets as Tank and shoots a 10-damage shell prefab. It gets a Rigidbody but no
    /// collider, tag or layer.
    /// </summary>
    private void BuildMenu()
    {
        GameObject canvas = Root("Canvas");
        GameObject menuPanel = Child(canvas, "MainMenuPanel", Vector3.zero);
        GameObject campaign = Child(canvas, "CampaignPanel", Vector3.zero);
        for (int i = 1; i <= 9; i++)
        {
            // Added in order, so LevelButtons[0] is level 1's button and LevelButtons[8] is level
            // 9's.
            LevelButtons.Add(Widget<Button>(campaign, "" + i).gameObject);
        }
        GameObject tank = Root("Tank");
        tank.AddComponent<Rigidbody>();
        FreeTank free = tank.AddComponent<FreeTank>();
        free.turret = Child(tank, "Turret", new Vector3(0, 1.5f, 0)).transform;
        free.m_FireTransform = Child(free.turret.gameObject, "FireTransform", new Vector3(0, 0.2f, 1.5f)).transform;
        free.m_Shell = Shell("Shell", 10f);
        GameObject camera = Root("Main Camera");
        // Tagged so that lookups by the MainCamera tag find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(-8, 3, 12);
        Menu = canvas.AddComponent<MainMenu>();
        Menu.m_musicToggle = Widget<Toggle>(menuPanel, "Music");
    }

    /// <summary>
    /// Each of the four upgrades gets a slider, a button and a label. Every label is a child of its
    /// button, and all of them sit under the single canvas root that carries the workshop
    /// component.
    /// </summary>
    private void BuildWorkshop()
    {
        GameObject canvas = Root("Canvas");
        Workshop = canvas.AddComponent<workshop>();
        Workshop.creditValue = Widget<Text>(canvas, "Credits");
        Workshop.healthSlider = Widget<Slider>(canvas, "HealthSlider");
        Workshop.speedSlider = Widget<Slider>(canvas, "SpeedSlider");
        Workshop.cannonSlider = Widget<Slider>(canvas, "CannonSlider");
        Workshop.powerSlider = Widget<Slider>(canvas, "PowerSlider");
        Workshop.healthButton = Widget<Button>(canvas, "HealthButton");
        Workshop.speedButton = Widget<Button>(canvas, "SpeedButton");
        Workshop.cannonButton = Widget<Button>(canvas, "CannonButton");
        Workshop.powerButton = Widget<Button>(canvas, "PowerButton");
        Workshop.healthButtonText = Widget<Text>(Workshop.healthButton.gameObject, "Text");
        Workshop.speedButtonText = Widget<Text>(Workshop.speedButton.gameObject, "Text");
        Workshop.cannonButtonText = Widget<Text>(Workshop.cannonButton.gameObject, "Text");
        Workshop.powerButtonText = Widget<Text>(Workshop.powerButton.gameObject, "Text");
    }

    /// <summary>
    /// Builds a 60 by 60 ground, the UI roots and one shared shell prefab. It places the player at
    /// z -10 with a camera riding behind it, and one enemy at z 10, 20 units away and facing the
    /// player.
    /// </summary>
    private void BuildLevel()
    {
        GameObject ground = Root("Ground");
        ground.tag = "ground";
        // A center of -0.5 and a height of 1 put the ground's top face at y 0, where the tanks'
        // pivots stand.
        Box(ground, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));

        Win = Root("Win");
        Loose = Root("Loose");
        Pause = Root("Pause");
        Score = Root("Score");
        MessageText = Root("MessageText").AddComponent<Text>();

        // This single 10-damage shell prefab is the standard shell for the player prefab, the
        // player and the enemy.
        Rigidbody shell = Shell("Shell", 10f);
        // PlayerPrefab is built before the GameManager because the manager needs its Rigidbody.
        PlayerPrefab = PlayerTank(shell);
        GameObject manager = Root("GameManager");
        Manager = manager.AddComponent<GameManager>();
        Manager.playerPrefab = PlayerPrefab.GetComponent<Rigidbody>();
        Manager.bgAudio = manager.AddComponent<AudioSource>();
        // Started before activation, so the background audio is already playing when the level
        // begins.
        Manager.bgAudio.Play();
        // The running score text sits under the manager; the four end-of-level texts sit under
        // Score.
        Manager.scoreValueText = Widget<Text>(manager, "ScoreValue");
        Manager.gameScoreText = Widget<Text>(Score, "GameScore");
        Manager.killScoreText = Widget<Text>(Score, "KillScore");
        Manager.TotalScoreText = Widget<Text>(Score, "TotalScore");
        Manager.TotalCreditsText = Widget<Text>(Score, "TotalCredits");

        // A second PlayerTank call gives the scene's player its own components, children and extra
        // shell prefabs. Only the standard shell is shared.
        Player = PlayerTank(shell);
        Player.transform.position = new Vector3(0, 0, -10);
        // Added by hand because Tank creates the tank through Prefab, not Root.
        roots.Add(Player);
        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Parented to the player, so the camera follows it from 3 up and 6 behind, tilted 4.4
        // degrees about x.
        camera.transform.parent = Player.transform;
        camera.transform.localPosition = new Vector3(0, 3, -6);
        camera.transform.localRotation = Quaternion.Euler(4.4f, 0, 0);

        // Tagged Enemy, the tag the host counts with FindGameObjectsWithTag to report enemies
        // left.
        GameObject enemy = Tank("EnemyTank", "Enemy", out Transform turret, out Transform fire);
        enemy.transform.position = new Vector3(0, 0, 10);
        // Turned 180 degrees about y, so its forward axis (-z) points back toward the player.
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        EnemyTankMovement movement = enemy.AddComponent<EnemyTankMovement>();
        movement.turret = turret;
        movement.m_FireTransform = fire;
        movement.m_Shell = shell;
        // Shots play through the AudioSource that Tank already put on the enemy.
        movement.m_ShootingAudio = enemy.GetComponent<AudioSource>();
        movement.m_FireClip = new AudioClip { name = "ShotFiring" };
        enemy.AddComponent<PlanModule_L0>();
        // Goes into roots so it is activated, and into Enemies for the host to read.
        roots.Add(enemy);
        Enemies.Add(enemy);
    }

    /// <summary>
    /// Adds movement, shooting and PlayerPower to a Tank and returns it inactive and outside roots,
    /// so the caller decides whether it becomes a prefab or a scene object. Each call makes new
    /// homing, fat and long-range shell prefabs.
    /// </summary>
    private static GameObject PlayerTank(Rigidbody shell)
    {
        GameObject tank = Tank("PlayerTank", "Player", out Transform turret, out Transform fire);
        tank.AddComponent<PlayerTankMovement>();
        PlayerTankShooting shooting = tank.AddComponent<PlayerTankShooting>();
        shooting.turret = turret;
        shooting.m_FireTransform = fire;
        shooting.m_AimSlider = Widget<Slider>(tank, "AimSlider");
        shooting.m_ShootingAudio = tank.GetComponent<AudioSource>();
        // A separate child AudioSource. The same one is given to PlayerPower below, so both
        // components play through it.
        shooting.m_PowerAudio = Widget<AudioSource>(tank, "PowerAudio");
        shooting.m_ChargingClip = new AudioClip { name = "ShotCharging" };
        shooting.m_FireClip = new AudioClip { name = "ShotFiring" };
        shooting.m_LockClip = new AudioClip { name = "Lock" };
        shooting.m_UnlockClip = new AudioClip { name = "Unlock" };
        shooting.m_Shell = shell;
        shooting.m_HomingShell = Shell("HomingShell", 10f);
        // The homing shell carries everything Shell adds, plus the HomingShell component.
        shooting.m_HomingShell.gameObject.AddComponent<HomingShell>();
        // 30 max damage, against 10 for the other shells.
        shooting.m_FatShell = Shell("FatShell", 30f);
        shooting.m_LongRangeShell = Shell("LongRangeShell", 10f);
        PlayerPower power = tank.AddComponent<PlayerPower>();
        // The four symbol prefabs are bare inactive transforms.
        power.m_Aim = Prefab("AimSymbol").transform;
        power.m_LongRangeMissile = Prefab("LongRangeSymbol").transform;
        power.m_FatMissile = Prefab("FatSymbol").transform;
        power.m_HomingMissile = Prefab("HomingSymbol").transform;
        power.m_PowerAudio = shooting.m_PowerAudio;
        return tank;
    }

    /// <summary>
    /// Shared body for player and enemy tanks. It sets the tag and layer and adds a 2x2x2 box
    /// standing on the pivot and an AudioSource. The turret sits 1.5 up, and its fire point 0.2
    /// above and 1.5 ahead of it. A health bar sits 2.5 up, and TankHealth gets its own explosion
    /// and five cube prefabs. The turret and fire point are passed out so the caller can wire them.
    /// </summary>
    private static GameObject Tank(string name, string tag, out Transform turret, out Transform fire)
    {
        GameObject tank = Prefab(name);
        tank.tag = tag;
        tank.layer = TankLayer;
        // The tank prefab keeps tanks on the ground.
        tank.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        Box(tank, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
        tank.AddComponent<AudioSource>();
        turret = Child(tank, "Turret", new Vector3(0, 1.5f, 0)).transform;
        fire = Child(turret.gameObject, "FireTransform", new Vector3(0, 0.2f, 1.5f)).transform;
        GameObject bar = Child(tank, "HealthBar", new Vector3(0, 2.5f, 0));
        bar.AddComponent<UIDirectionControl>();
        TankHealth health = tank.AddComponent<TankHealth>();
        // The slider sits on the HealthBar object itself, with its fill image on a child.
        health.m_Slider = bar.AddComponent<Slider>();
        health.m_FillImage = Widget<Image>(bar, "Fill");
        health.m_ExplosionPrefab = Explosion("TankExplosion");
        // Every tank gets fresh cube prefabs, each tagged PowerCube and given a 1x1x1 box.
        health.m_AimCube = Cube("AimCube");
        health.m_LongRangeMissileCube = Cube("LongRangeMissileCube");
        health.m_FatMissileCube = Cube("FatMissileCube");
        health.m_HomingMissileCube = Cube("HomingMissileCube");
        health.m_HealthCube = Cube("HealthCube");
        return tank;
    }

    private static Transform Cube(string name)
    {
        GameObject cube = Prefab(name);
        cube.tag = "PowerCube";
        Box(cube, Vector3.zero, new Vector3(1, 1, 1));
        return cube.transform;
    }

    /// <summary>
    /// An inactive prefab with a particle system and an audio source on the same object.
    /// </summary>
    private static GameObject Explosion(string name)
    {
        GameObject explosion = Prefab(name);
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<AudioSource>();
        return explosion;
    }

    /// <summary>
    /// Makes an inactive shell prefab with a Rigidbody, a 0.3 trigger box and ShellExplosion.
    /// ShellExplosion gets the tank mask, the given max damage, and particles and audio on a child.
    /// The Rigidbody is returned because the shooting components hold shells by that type.
    /// </summary>
    private static Rigidbody Shell(string name, float maxDamage)
    {
        GameObject shell = Prefab(name);
        Rigidbody body = shell.AddComponent<Rigidbody>();
        Box(shell, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), true);
        ShellExplosion explosion = shell.AddComponent<ShellExplosion>();
        // 1 << 9 = 512, the bit for TankLayer.
        explosion.m_TankMask = 1 << TankLayer;
        explosion.m_MaxDamage = maxDamage;
        GameObject particles = Child(shell, "ShellExplosion", Vector3.zero);
        explosion.m_ExplosionParticles = particles.AddComponent<ParticleSystem>();
        explosion.m_ExplosionAudio = particles.AddComponent<AudioSource>();
        return body;
    }
}
