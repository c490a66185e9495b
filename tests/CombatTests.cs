using System.Collections.Generic;
using System.Linq;
using Complete;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class CombatTests : GameTest
{
    private static ScoreManager Score => ScoreManager.instance;

    private static GameObject[] Shells() => GameObject.FindGameObjectsWithTag("PlayerShell");

    // The player drives onto a power cube from the tank's own list.
    private static void Pick(SceneBuilder level, System.Func<TankHealth, Transform> cube)
    {
        Object.Instantiate(cube(level.Player.GetComponent<TankHealth>()), level.Player.transform.position, Quaternion.identity);
        Engine.Step();
        Engine.Step();
    }

    // The shown score, eased, comes within 2 points of the floored points.
    private static void Near(float points) => Assert.InRange(Score.GetScore(), Mathf.FloorToInt(points) - 2, Mathf.FloorToInt(points));

    // Turns the turret with Mouse X for that long, waits for the gun, then fires.
    private static void ShootTurned(float turn)
    {
        CrossPlatformInputManager.SetAxis("Mouse X", 1f);
        Engine.Run(turn);
        CrossPlatformInputManager.SetAxis("Mouse X", 0f);
        Engine.Run(1f);
        Shoot(0.1f);
    }

    private static float Health(GameObject tank) => tank.GetComponent<TankHealth>().m_Slider.value;

    [Fact]
    public void AxesDriveAndTurnTheTankAndTheSpeedUpgradeRaisesBoth()
    {
        foreach ((int upgrade, float speed, float turn) in new[] { (0, 6f, 90f), (5, 16f, 140f) })
        {
            PlayerPrefs.SetInt("extraspeed", upgrade);
            Transform tank = Calm().Player.transform;
            CrossPlatformInputManager.SetAxis("Vertical", 1f);
            Engine.Step();
            Engine.Run(1f);
            Assert.Equal(-10f + speed, tank.position.z, 1);
            CrossPlatformInputManager.SetAxis("Vertical", 0f);
            CrossPlatformInputManager.SetAxis("Horizontal", 1f);
            Engine.Step();
            Engine.Run(0.5f);
            CrossPlatformInputManager.SetAxis("Horizontal", 0f);
            float yaw = System.MathF.Atan2(tank.forward.x, tank.forward.z) * 180f / System.MathF.PI;
            Assert.Equal(turn / 2f, yaw, 0);
        }
    }

    [Fact]
    public void ChargedShotLeavesOnReleaseOncePerDelay()
    {
        SceneBuilder level = Calm();
        var shooting = level.Player.GetComponent<PlayerTankShooting>();
        Engine.Run(1f);
        CrossPlatformInputManager.SetButtonDown("Fire");
        Engine.Run(0.2f);
        Assert.Equal(18.6f, shooting.m_AimSlider.value, 2);
        Assert.Empty(Shells());
        CrossPlatformInputManager.SetButtonUp("Fire");
        Engine.Step();
        GameObject shell = Assert.Single(Shells());
        Assert.Equal("Shell(Clone)", shell.name);
        Assert.Equal(18.6f, shell.GetComponent<Rigidbody>().velocity.z, 2);
        Assert.Equal("ShotFiring", shooting.m_ShootingAudio.clip.name);

        Shoot(0.2f);
        Assert.Single(Shells());
        Engine.Run(0.6f);
        CrossPlatformInputManager.SetButtonDown("Fire");
        Engine.Run(0.8f);
        Assert.Contains(Shells(), s => s.GetComponent<Rigidbody>().velocity.z == 30f);
        CrossPlatformInputManager.SetButtonUp("Fire");
    }

    [Fact]
    public void TheCannonUpgradeShortensTheDelayAndAFullChargeStillTakesItsTime()
    {
        PlayerPrefs.SetInt("extracannon", 5);
        Calm();
        Engine.Run(1f);
        Shoot(0.1f);
        Engine.Run(0.3f);
        Shoot(0.1f);
        Assert.Equal(2, Shells().Length);
        Engine.Run(1f);
        CrossPlatformInputManager.SetButtonDown("Fire");
        Engine.Run(0.8f);
        Assert.Contains(Shells(), s => s.GetComponent<Rigidbody>().velocity.z == 94f);
        CrossPlatformInputManager.SetButtonUp("Fire");
    }

    [Fact]
    public void ARunningPowerFiresItsOwnShell()
    {
        var powers = new List<(System.Func<TankHealth, Transform>, string, float)>
        {
            (h => h.m_HomingMissileCube, "HomingShell(Clone)", 16.6f),
            (h => h.m_FatMissileCube, "FatShell(Clone)", 16.6f),
            (h => h.m_LongRangeMissileCube, "LongRangeShell(Clone)", 31.6f),
        };
        foreach ((System.Func<TankHealth, Transform> cube, string shell, float speed) in powers)
        {
            SceneBuilder level = Calm();
            Pick(level, cube);
            Engine.Run(1f);
            Shoot(0.1f);
            Assert.Equal(shell, Assert.Single(Shells()).name);
            Assert.Equal(speed, Shells()[0].GetComponent<Rigidbody>().velocity.magnitude, 1);
        }
    }

    [Fact]
    public void MouseXTurnsTheTurretAndADoubleTapWithAimLocksOnAnEnemy()
    {
        SceneBuilder level = Load(1);
        var shooting = level.Player.GetComponent<PlayerTankShooting>();
        CrossPlatformInputManager.SetAxis("Mouse X", 1f);
        Engine.Run(0.2f);
        CrossPlatformInputManager.SetAxis("Mouse X", 0f);
        Assert.Equal(60f, System.MathF.Atan2(shooting.turret.transform.forward.x, shooting.turret.transform.forward.z) * 180f / System.MathF.PI, 0);

        DoubleTap(400, 300);
        Assert.Null(shooting.m_PowerAudio.clip);
        Engine.Run(0.6f);
        Pick(level, h => h.m_AimCube);
        DoubleTap(400, 300);
        Assert.Equal("Lock", shooting.m_PowerAudio.clip.name);
        Engine.Step();
        Assert.Equal(0f, shooting.turret.transform.forward.x, 2);
        DoubleTap(0, 0);
        Assert.Equal("Unlock", shooting.m_PowerAudio.clip.name);
    }

    [Fact]
    public void TheLockDropsBehindAWallAndWhenAimEnds()
    {
        SceneBuilder level = Calm();
        var shooting = level.Player.GetComponent<PlayerTankShooting>();
        Pick(level, h => h.m_AimCube);
        DoubleTap(400, 300);
        Assert.Equal("Lock", shooting.m_PowerAudio.clip.name);
        Engine.Run(19f);
        Assert.Equal("Lock", shooting.m_PowerAudio.clip.name);
        Engine.Run(1.5f);
        Assert.Equal("Unlock", shooting.m_PowerAudio.clip.name);

        level = Calm();
        shooting = level.Player.GetComponent<PlayerTankShooting>();
        Pick(level, h => h.m_AimCube);
        DoubleTap(400, 300);
        Box("Wall", new Vector3(0, 1, 0), new Vector3(10, 4, 1));
        Engine.Step();
        Assert.Equal("Unlock", shooting.m_PowerAudio.clip.name);
    }

    private static void DoubleTap(float x, float y)
    {
        for (int i = 0; i < 2; i++)
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
            Engine.Step();
        }
    }

    [Fact]
    public void APowerCubeStartsItsPowerForItsTimeWithItsSymbolAndMessageOnce()
    {
        PlayerPrefs.SetInt("extrapower", 1);
        SceneBuilder level = Calm();
        var power = level.Player.GetComponent<PlayerPower>();
        Pick(level, h => h.m_FatMissileCube);
        Assert.Equal(PlayerPower.FAT, power.currentShellPower.power);
        Assert.Equal(8f, power.currentShellPower.time);
        Assert.Equal(level.Player.transform.position + new Vector3(0, 3, 0), GameObject.Find("FatSymbol(Clone)").transform.position);
        Assert.Null(GameObject.Find("FatMissileCube(Clone)"));
        Engine.Run(1f);
        Assert.StartsWith("HEAVY MISS", level.MessageText.text);
        Assert.EndsWith("_", level.MessageText.text);
        Engine.Run(4f);
        Assert.Equal("HEAVY MISSILE ACTIVATED:\nHigh impact missile_", level.MessageText.text);
        Engine.Run(2.9f);
        Assert.Equal(PlayerPower.FAT, power.currentShellPower.power);
        Engine.Run(0.2f);
        Assert.Null(power.currentShellPower);
        Assert.Null(GameObject.Find("FatSymbol(Clone)"));
        Assert.Equal("", level.MessageText.text);

        Pick(level, h => h.m_FatMissileCube);
        Engine.Run(1f);
        Assert.Equal(PlayerPower.FAT, power.currentShellPower.power);
        Assert.Equal("", level.MessageText.text);
    }

    [Fact]
    public void APowerPickedUpMeanwhileWaitsAndAHealthCubeRestoresHealth()
    {
        SceneBuilder level = Calm();
        Pick(level, h => h.m_FatMissileCube);
        Pick(level, h => h.m_LongRangeMissileCube);
        Engine.Run(13f);
        Assert.Equal("LONG RANGE MISSILE ACTIVATED:\nLong range missile.\nCan shoot farthest targets_", level.MessageText.text);

        level = Calm();
        var power = level.Player.GetComponent<PlayerPower>();
        Pick(level, h => h.m_LongRangeMissileCube);
        Pick(level, h => h.m_AimCube);
        Assert.Equal(PlayerPower.LONGRANGE, power.currentShellPower.power);
        Engine.Run(5f);
        Assert.Equal(PlayerPower.AIM, power.currentShellPower.power);

        level.Player.GetComponent<TankHealth>().TakeDamage(40f);
        Pick(level, h => h.m_HealthCube);
        Assert.Equal(100f, Health(level.Player));
        Assert.Equal(PlayerPower.AIM, power.currentShellPower.power);
    }

    [Fact]
    public void AShellHurtsTanksInItsRadiusByDistancePushesThemAndIsGone()
    {
        SceneBuilder level = Calm();
        GameObject enemy = level.Enemies[0];
        GameObject far = Object.Instantiate(enemy, new Vector3(7, 0, 10), Quaternion.identity);
        far.GetComponent<EnemyTankMovement>().enabled = false;
        Object.Instantiate(level.Player.GetComponent<TankHealth>().m_AimCube, new Vector3(0, 1.7f, 0), Quaternion.identity);
        Object.Instantiate(level.PlayerPrefab, new Vector3(0, 0, -4), Quaternion.identity).GetComponent<PlayerTankShooting>().enabled = false;
        var crate = new GameObject("Crate") { layer = SceneBuilder.TankLayer };
        crate.transform.position = new Vector3(3, 0, 10);
        SceneBuilder.Box(crate, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
        crate.AddComponent<Rigidbody>();
        Engine.Run(1f);
        Shoot(0.2f);
        Until(() => Shells().Length == 0, 2f);
        float hurt = 100f - Health(enemy);
        Assert.InRange(hurt, 5f, 12f);
        Assert.Equal(100f, Health(far));
        Assert.True(GameObject.Find("ShellExplosion").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(2f);
        Assert.True(crate.transform.position.y > 1f);
        Assert.Equal(0f, enemy.transform.position.y);
        Near(hurt * 10f);
        Assert.NotNull(GameObject.Find("AimCube(Clone)"));

        PlayerPrefs.SetInt("extracannon", 5);
        level = Calm();
        Engine.Run(1f);
        Shoot(0.2f);
        Until(() => Shells().Length == 0, 2f);
        Assert.True(100f - Health(level.Enemies[0]) > 30f);
    }

    [Fact]
    public void AShellThatTouchesNothingExplodesAtTheEndOfItsLifetime()
    {
        foreach ((int upgrade, float lifetime) in new[] { (0, 10f), (1, 20f) })
        {
            PlayerPrefs.SetInt("extracannon", upgrade);
            Calm();
            ShootTurned(0.3f);
            Engine.Run(lifetime - 0.2f);
            Assert.Single(Shells());
            Engine.Run(0.3f);
            Assert.Empty(Shells());
            Assert.True(GameObject.Find("ShellExplosion").GetComponent<ParticleSystem>().isPlaying);
        }
    }

    [Fact]
    public void DamageIsDividedByStrengthAndTheBarFollows()
    {
        PlayerPrefs.SetInt("extrahealth", 2);
        SceneBuilder level = Calm();
        level.Player.GetComponent<TankHealth>().TakeDamage(30f);
        Assert.Equal(81.25f, Health(level.Player));
        Image fill = level.Player.GetComponent<TankHealth>().m_FillImage;
        Assert.Equal(0.8125f, fill.color.g, 3);
        Assert.Equal(0.1875f, fill.color.r, 3);
    }

    [Fact]
    public void AnEnemyDiesOnceScoringAndThePlayersDeathKeepsTheCameraAndCostsScore()
    {
        SceneBuilder level = Calm();
        GameObject enemy = level.Enemies[0];
        enemy.GetComponent<TankHealth>().TakeDamage(100f);
        enemy.GetComponent<TankHealth>().TakeDamage(100f);
        Engine.Step();
        Assert.True(enemy == null);
        Assert.Equal(1, Score.GetKills());
        Assert.True(GameObject.Find("TankExplosion(Clone)").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(3f);
        Assert.InRange(Score.GetScore(), 2199, 2200);

        level = Calm();
        level.Enemies[0].GetComponent<TankHealth>().TakeDamage(50f);
        level.Player.GetComponent<TankHealth>().TakeDamage(100f);
        Engine.Step();
        Assert.True(level.Player == null);
        Assert.Null(Camera.main.transform.parent);
        Engine.Run(3f);
        Assert.InRange(Score.GetScore(), 299, 300);
    }

    [Fact]
    public void ADeadEnemySometimesDropsACubeFromItsLevelsList()
    {
        var dropped = new Dictionary<int, HashSet<string>>();
        foreach (int index in new[] { 1, 5, 8, 9 })
        {
            dropped[index] = new HashSet<string>();
            for (int seed = 0; seed < 150; seed++)
            {
                SceneBuilder level = Calm(index);
                UnityEngine.Random.InitState(seed);
                level.Enemies[0].GetComponent<TankHealth>().TakeDamage(100f);
                Engine.Step();
                dropped[index].UnionWith(GameObject.FindGameObjectsWithTag("PowerCube").Select(c => c.name));
            }
        }
        Assert.Equal(new[] { "HealthCube(Clone)" }, dropped[1]);
        Assert.Equal(new[] { "AimCube(Clone)", "HealthCube(Clone)" }, dropped[5].OrderBy(n => n));
        Assert.Equal(new[] { "AimCube(Clone)", "FatMissileCube(Clone)", "HealthCube(Clone)" }, dropped[8].OrderBy(n => n));
        Assert.Equal(new[] { "AimCube(Clone)", "FatMissileCube(Clone)", "HealthCube(Clone)", "HomingMissileCube(Clone)" }, dropped[9].OrderBy(n => n));
    }

    [Fact]
    public void HomingShellsTurnToAVisibleEnemyOrToThePlayerKeepingTheirSpeed()
    {
        SceneBuilder level = Calm();
        Pick(level, h => h.m_HomingMissileCube);
        ShootTurned(0.1f);
        Engine.Run(0.5f);
        Vector3 velocity = Assert.Single(Shells()).GetComponent<Rigidbody>().velocity;
        Assert.Equal(16.6f, velocity.magnitude, 1);
        Assert.True(velocity.x < 1f);

        level = Calm();
        Pick(level, h => h.m_HomingMissileCube);
        Box("Wall", new Vector3(0, 1, 0), new Vector3(10, 4, 1));
        ShootTurned(0.1f);
        Engine.Run(0.3f);
        Assert.True(Assert.Single(Shells()).GetComponent<Rigidbody>().velocity.x > 8f);

        level = Load(1);
        var enemy = level.Enemies[0].GetComponent<EnemyTankMovement>();
        enemy.m_Shell = level.Player.GetComponent<PlayerTankShooting>().m_HomingShell;
        level.Player.transform.position = new Vector3(3, 0, -10);
        Until(() => GameObject.FindGameObjectsWithTag("EnemyShell").Length > 0, 3f);
        Engine.Run(0.3f);
        Vector3 shell = GameObject.FindGameObjectsWithTag("EnemyShell")[0].GetComponent<Rigidbody>().velocity;
        Assert.True(shell.x > 0.5f);
    }

    [Fact]
    public void DamagableObjectsScoreEachHitAndTheirDeathOnce()
    {
        SceneBuilder level = Calm();
        GameObject barrel = Box("Barrel", new Vector3(0, 1, 0), new Vector3(2, 2, 2));
        var damagable = barrel.AddComponent<Damagable>();
        barrel.layer = SceneBuilder.TankLayer;
        damagable.m_health = 20f;
        Engine.Run(1f);
        Shoot(0.1f);
        Engine.Run(2f);
        float left = damagable.m_health;
        Assert.InRange(left, 5f, 15f);
        Near((20f - left) * 10f);
        Shoot(0.1f);
        Engine.Run(3f);
        Assert.True(barrel == null);
        Near((20f - damagable.m_health) * 10f + 40f);
    }
}
