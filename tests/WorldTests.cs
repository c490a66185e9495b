/*
 * Checks tank and scene behaviour step by step: enemy driving, aiming and firing, the menu tank's
 * scripted run, Rotate, a three-point platform, destroyer kill zones and the health bar. Enemy
 * shells are found by their EnemyShell tag after each step. Yaw and Facing reduce transforms to a
 * heading in degrees and a ground-plane cosine, so asserts can use ranges instead of exact poses.
 */
using System.Collections.Generic;
using System.Linq;
using Complete;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class WorldTests : GameTest
{
    private static GameObject[] EnemyShells() => GameObject.FindGameObjectsWithTag("EnemyShell");

    /// <summary>
    /// Heading about the vertical axis taken from the forward vector: 0 for +z and 90 for +x.
    /// </summary>
    private static float Yaw(Transform t) => System.MathF.Atan2(t.forward.x, t.forward.z) * 180f / System.MathF.PI;

    /// <summary>
    /// Cosine between from's forward and the direction to the target, using x and z only. 1 is dead
    /// on, and above 0.95 is within about 18 degrees when both lie flat.
    /// </summary>
    private static float Facing(Transform from, Transform to)
    {
        Vector3 d = (to.position - from.position).normalized;
        return from.forward.x * d.x + from.forward.z * d.z;
    }

    [Fact]
    public void AnEnemyWithThePlayerHiddenDrivesOnTheGroundAndTurnsAtTheEdge()
    {
        SceneBuilder level = Load(1);
        // A 60-wide wall at z 0 hides the player. The enemy, turned to drive along +x, must hold
        // its fire and turn away from straight +x near x 25 to 28.5.
        Box("Wall", new Vector3(0, 2, 0), new Vector3(60, 4, 1));
        Transform enemy = level.Enemies[0].transform;
        enemy.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Run(1f);
        Assert.InRange(enemy.position.x, 9f, 10.5f);
        Assert.InRange(enemy.position.z, 9.7f, 10f);
        Assert.Empty(EnemyShells());
        Engine.Run(1.9f);
        Assert.InRange(enemy.position.x, 25f, 28.5f);
        Assert.True(enemy.forward.x < 0.99f);
    }

    [Fact]
    public void AnEnemyDrivesAtThePlayerStopsWithinTenTurnsItsTurretAndFiresByDistance()
    {
        SceneBuilder level = Load(1);
        // With the player moved far back to z -25, the first shell flies at 30. After the enemy
        // closes to 9 to 10 units, its shells fly at 15, with 2 or 3 of them in 150 steps.
        level.Player.transform.position = new Vector3(0, 0, -25);
        Until(() => EnemyShells().Length > 0, 2f);
        Assert.Equal(30f, EnemyShells()[0].GetComponent<Rigidbody>().velocity.magnitude, 2);
        Engine.Run(2f);
        Transform enemy = level.Enemies[0].transform;
        Assert.InRange(Vector3.Distance(enemy.position, level.Player.transform.position), 9f, 10f);
        var movement = level.Enemies[0].GetComponent<EnemyTankMovement>();
        Assert.True(Facing(movement.turret.transform, level.Player.transform) > 0.95f);

        var seen = new Dictionary<GameObject, float>();
        // Each shell's speed is recorded only on the first step it appears.
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            foreach (GameObject shell in EnemyShells().Where(s => !seen.ContainsKey(s)))
            {
                seen[shell] = shell.GetComponent<Rigidbody>().velocity.magnitude;
            }
        }
        Assert.InRange(seen.Count, 2, 3);
        Assert.All(seen.Values, speed => Assert.Equal(15f, speed, 2));

        level = Load(3);
        // On level 3 the player starts at (-14,0,-22). Within 6 s the enemy must have hit it,
        // closed to 9 to 10 units, and faced it with both hull and turret.
        level.Player.transform.position = new Vector3(-14, 0, -22);
        Engine.Run(6f);
        enemy = level.Enemies[0].transform;
        movement = level.Enemies[0].GetComponent<EnemyTankMovement>();
        Assert.True(level.Player.GetComponent<TankHealth>().m_Slider.value < 100f);
        Assert.InRange(Vector3.Distance(enemy.position, level.Player.transform.position), 9f, 10f);
        Assert.True(Facing(enemy, level.Player.transform) > 0.95f);
        Assert.True(Facing(movement.turret.transform, level.Player.transform) > 0.95f);
    }

    [Fact]
    public void WithThePlayerGoneAnEnemyDrivesOnAndHoldsItsFire()
    {
        SceneBuilder level = Load(1);
        Engine.Run(1f);
        // 1000 damage removes the player. Shells already in flight are excluded, so any new shell
        // in the next 2 s fails the test, while the enemy must still drive more than 5 units.
        level.Player.GetComponent<TankHealth>().TakeDamage(1000f);
        Engine.Step();
        var before = new HashSet<GameObject>(EnemyShells());
        Vector3 start = level.Enemies[0].transform.position;
        Engine.Run(2f);
        Assert.True(Vector3.Distance(start, level.Enemies[0].transform.position) > 5f);
        Assert.All(EnemyShells(), s => Assert.Contains(s, before));
    }

    [Fact]
    public void TheMenuTankDrivesFiresTwiceFacesTheCameraThenSpinsAndStops()
    {
        Load(0);
        Transform tank = GameObject.Find("Tank").transform;
        var free = tank.GetComponent<FreeTank>();
        var shots = new HashSet<GameObject>();
        // Shells are gathered into a set every step, so a shell seen on many steps counts once. At
        // step 139 the tank is at z 2.8 and has not fired; by step 550 it has fired exactly two
        // shells.
        for (int i = 0; i < 550; i++)
        {
            Engine.Step();
            shots.UnionWith(EnemyShells());
            if (i == 139)
            {
                Assert.Equal(2.8f, tank.position.z, 1);
                Assert.Empty(shots);
            }
        }
        Assert.Equal(2, shots.Count);
        Assert.All(shots, s => Assert.Equal(30f, s.GetComponent<Rigidbody>().velocity.magnitude, 2));
        Assert.True(Facing(free.turret.transform, Camera.main.transform) > 0.95f);

        // Six seconds later the tank stays put but keeps turning; eleven seconds after that the
        // turning has stopped.
        Engine.Run(6f);
        float z = tank.position.z, yaw = Yaw(tank);
        Engine.Run(1f);
        Assert.Equal(z, tank.position.z);
        Assert.NotEqual(yaw, Yaw(tank));
        Engine.Run(11f);
        yaw = Yaw(tank);
        Engine.Run(1f);
        Assert.Equal(yaw, Yaw(tank));
    }

    [Fact]
    public void RotateTurnsAboutUpOrForwardOnly()
    {
        var spinners = new Dictionary<string, Transform>();
        foreach (string direction in new[] { "up", "forward", "left" })
        {
            var go = new GameObject(direction);
            // Only up and forward turn, by 50 degrees in one second. The other direction string
            // leaves the rotation at identity.
            go.AddComponent<Rotate>().m_direction = direction;
            spinners[direction] = go.transform;
        }
        Engine.Run(1f);
        Assert.Equal(50f, Yaw(spinners["up"]), 0);
        Vector3 right = spinners["forward"].right;
        Assert.Equal(50f, System.MathF.Atan2(right.y, right.x) * 180f / System.MathF.PI, 0);
        Assert.Equal(Quaternion.identity, spinners["left"].rotation);
    }

    [Fact]
    public void APlatformTravelsItsFourLegsAndCarriesATankThatStandsOnIt()
    {
        var platform = new GameObject("Platform");
        // Kept inactive while point1 to point3 are assigned, so its components start with all
        // three set; point1 stays at the origin.
        platform.SetActive(false);
        SceneBuilder.Box(platform, Vector3.zero, new Vector3(4, 1, 4));
        var mover = platform.AddComponent<Transformer3Points>();
        mover.point1 = new GameObject("1").transform;
        mover.point2 = new GameObject("2").transform;
        mover.point2.position = new Vector3(0, 0, 10);
        mover.point3 = new GameObject("3").transform;
        mover.point3.position = new Vector3(10, 0, 8);
        platform.SetActive(true);
        GameObject tank = Box("Tank", new Vector3(1, 1, 0), new Vector3(1, 1, 1));
        tank.AddComponent<Rigidbody>();
        tank.tag = "Player";

        var legs = new List<string>();
        Vector3 last = platform.transform.position;
        for (int i = 0; i < 700; i++)
        {
            Engine.Step();
            Vector3 d = platform.transform.position - last;
            last = platform.transform.position;
            // Each step's motion is classed by direction, testing z first, and only changes of
            // class are kept, giving the order of legs travelled.
            string leg = d.z > 0.01f ? "+z" : d.z < -0.01f ? "-z" : d.x > 0.01f ? "+x" : "-x";
            if (legs.Count == 0 || legs[legs.Count - 1] != leg)
            {
                legs.Add(leg);
            }
            // At step 100 the tank has moved by the platform's own offset. Lifting it 3 units off
            // the platform leaves its final z near 6.06.
            if (i == 100)
            {
                Assert.Equal(platform.transform.position + new Vector3(1, 1, 0), tank.transform.position);
                tank.transform.position += new Vector3(0, 3, 0);
            }
        }
        Assert.Equal(new[] { "+z", "+x", "-x", "-z", "+z", "+x" }, legs);
        Assert.Equal(new Vector3(1, 4, 6.06f).z, tank.transform.position.z, 1);
    }

    [Fact]
    public void AKillZoneDestroysWhatTouchesItAndKeepsThePlayersCamera()
    {
        SceneBuilder level = Load(1);
        Box("KillZone", new Vector3(0, 1, -14), new Vector3(6, 2, 1)).AddComponent<destroyer>();
        // A health cube copied from the player's prefab field, given a Rigidbody, also sits in the
        // zone's path. Both must be destroyed, while the main camera survives, detached from any
        // parent.
        GameObject cube = Object.Instantiate(level.Player.GetComponent<TankHealth>().m_HealthCube, new Vector3(0, 1, -15), Quaternion.identity).gameObject;
        cube.AddComponent<Rigidbody>();
        CrossPlatformInputManager.SetAxis("Vertical", -1f);
        Engine.Run(1f);
        Assert.True(level.Player == null);
        Assert.True(cube == null);
        Assert.NotNull(Camera.main);
        Assert.Null(Camera.main.transform.parent);
    }

    [Fact]
    public void TheHealthBarKeepsItsStartingRotationWhileTheTankTurns()
    {
        SceneBuilder level = Load(1);
        Transform bar = level.Player.GetComponent<TankHealth>().m_Slider.transform;
        // One second of full right turn brings the tank to 85 to 90 degrees, yet the bar's forward
        // must still point along +z.
        CrossPlatformInputManager.SetAxis("Horizontal", 1f);
        Engine.Run(1f);
        Assert.InRange(Yaw(level.Player.transform), 85f, 90f);
        Assert.Equal(1f, bar.forward.z, 3);
    }
}
