/*
 * Exercises the hazard components by building small scenes in World.Scene callbacks or loading
 * whole levels, then advancing simulated time with Engine.Run or single Engine.Frame(World.Step)
 * calls and asserting on what is left. Target is the shared probe: it takes damage through
 * IForceDamageable and records each force, so tests compare amounts and count hits. The helpers
 * give turrets, a rocket range and a moving platform fixed baseline settings, so each test changes
 * only what it checks. Objects made inside a scene callback are captured in outer locals so they
 * can be read after time has advanced.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the hits it takes.</summary>
public class Target : MonoBehaviour, IForceDamageable
{
    /// <summary>
    /// Only the force is kept. The point and force vector are dropped, so tests can check amounts
    /// and counts but not where a hit landed.
    /// </summary>
    public readonly List<float> hits = new List<float>();
    public void TakeDamage(float force, Vector3 point, Vector3 forceVector) => hits.Add(force);
}

/// <summary>Turrets, rockets, explosions, spawners, platforms, the detonator, the car and the cameras.</summary>
public class HazardTests
{
    /// <summary>
    /// The BoxCollider2D gives the target a shape that hazards can hit or overlap.
    /// </summary>
    static Target MakeTarget(float x, float y) => World.Make<Target>(x, y, typeof(BoxCollider2D));

    /// <summary>
    /// The head is a child transform because the tests read its local rotation. Damage 3 is the
    /// value the lazer tests expect in target.hits.
    /// </summary>
    static T MakeTurret<T>(Transform target, float shootDelay = 1) where T : Turret
    {
        var turret = World.Make<T>();
        turret.head = new GameObject("Head").transform;
        turret.head.SetParent(turret.transform);
        turret.target = target;
        turret.rotateSpeed = 90;
        turret.shootDelay = shootDelay;
        turret.damage = 3;
        return turret;
    }

    /// <summary>
    /// Reads the first Turret found. Unity reports Euler z in the 0..360 range, so a downward aim
    /// reads 270 rather than -90.
    /// </summary>
    static float HeadAngle => Engine.Find<Turret>().head.localRotation.eulerAngles.z;

    /// <summary>
    /// Rows: (0,4) with no gap ends at 90, straight up. (-4,1.5) lies at about 159°, inside the
    /// 90..270 gap, and ends at the nearer edge, 90 (69° away versus 111°). (-4,-1.5) lies at about
    /// 201° and ends at 270. The far target (0,20) leaves the head at 0.
    /// </summary>
    [Theory]
    [InlineData(0, 4, 0, 0, 90)]
    [InlineData(-4, 1.5f, 90, 270, 90)]
    [InlineData(-4, -1.5f, 90, 270, 270)]
    [InlineData(0, 20, 0, 0, 0)]
    public void TurretAimsAtATargetInRangeKeepingOutOfTheMinMaxGap(float x, float y, float min, float max, float expected)
    {
        World.Scene(() =>
        {
            var turret = MakeTurret<Turret>(new GameObject().transform);
            turret.target.position = new Vector3(x, y, 0);
            turret.minAngle = min;
            turret.maxAngle = max;
        });
        // At rotateSpeed 90, three seconds allow up to 270° of turning, enough for every row.
        Engine.Run(3);
        Assert.Equal(expected, HeadAngle, 1);
    }

    [Fact]
    public void TurretWithoutTargetSweepsAroundTheMiddleOfItsRange()
    {
        World.Scene(() =>
        {
            var turret = MakeTurret<Turret>(null);
            turret.maxAngle = 180;
            turret.rotateSpeed = 1;
        });
        Engine.Run(1);
        // With t = 1 s and rotateSpeed 1, the expected angle is -90 + 90·sin(1) ≈ -14.3°, written
        // as 270 + 75.7 ≈ 345.7 to match the 0..360 range HeadAngle returns.
        Assert.Equal(360 - 90 + 90 * Mathf.Sin(1), HeadAngle, 1);
    }

    [Fact]
    public void LazerShootsAtOnceAndEveryDelayStretchingToTheHitPlusPenetration()
    {
        Lazer lazer = null;
        Target target = null;
        World.Scene(() =>
        {
            target = MakeTarget(5, 0);
            lazer = MakeTurret<Lazer>(target.transform);
            lazer.lazerEffect = lazer.head;
        });
        // Checked before any Run, so the first shot must already have happened during scene setup.
        Assert.Equal(new[] { 3f }, target.hits);
        // The effect's localScale.x holds the beam length; 4.55 is the expected length for a
        // target at x = 5.
        Assert.Equal(4.55f, lazer.lazerEffect.localScale.x, 3);
        // With shootDelay 1, running 2.1 s adds two more shots: 1 + 2 = 3 hits.
        Engine.Run(2.1f);
        Assert.Equal(3, target.hits.Count);

        // Moving the target off the firing line must add no hits and leave the beam at full
        // shootDistance.
        target.transform.position = new Vector3(0, 50, 0);
        Engine.Run(1);
        Assert.Equal(3, target.hits.Count);
        Assert.Equal(lazer.shootDistance, lazer.lazerEffect.localScale.x);
    }

    [Fact]
    public void LazerGunDrawsABoltToTheHitAndDamagesButNothingOnAMiss()
    {
        Target target = null;
        World.Scene(() =>
        {
            target = MakeTarget(5, 0);
            var gun = MakeTurret<LazerGun>(target.transform);
            gun.shootPos = gun.head;
            gun.shootSpeed = 9;
            gun.lazerEffectPrefab = Engine.Prefab(new GameObject("Bolt", typeof(LineRenderer))).transform;
        });
        // The first shot lands at setup, and the bolt starts at x = 4.5.
        Assert.Equal(new[] { 3f }, target.hits);
        var bolt = Engine.Find<LineRenderer>();
        Assert.Equal(4.5f, bolt.GetPosition(0).x);
        // At shootSpeed 9, 0.24 s covers 2.16 units, so the bolt's second point is expected
        // between 2 and 2.5.
        Engine.Run(0.24f);
        Assert.InRange(bolt.GetPosition(1).x, 2, 2.5f);
        // After 0.54 s in total, 4.86 units have been covered, more than 4.5, so the bolt has
        // reached the hit point.
        Engine.Run(0.3f);
        Assert.Equal(4.5f, bolt.transform.position.x);

        target.transform.position = new Vector3(0, 50, 0);
        // The old bolt is destroyed, so any LineRenderer found after the next second must be a new
        // one. None is found, which shows a miss draws nothing.
        Object.Destroy(bolt.gameObject);
        Engine.Run(1);
        Assert.Empty(Engine.FindAll<LineRenderer>());
        Assert.Single(target.hits);
    }

    /// <summary>A stickman whose root bone is a target, and a launcher at the origin firing right.</summary>
    static Target RocketRange(float targetX, float targetY, int maxCount)
    {
        Target target = null;
        World.Scene(() =>
        {
            target = MakeTarget(targetX, targetY);
            // Kinematic bodies keep the target and the rocket in place, so only the projectile's
            // own steering moves them.
            target.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            World.Make<Stickman>().rootBone = target.transform;
            var launcher = World.Make<RocketLauncher>();
            launcher.spawnpoint = launcher.transform;
            launcher.maxCountSpawned = maxCount;
            var rocket = Engine.Prefab(new GameObject("Rocket", typeof(CircleCollider2D), typeof(RockProjectile)));
            rocket.GetComponent<Rigidbody2D>().isKinematic = true;
            rocket.GetComponent<CircleCollider2D>().radius = 0.3f;
            rocket.GetComponent<RockProjectile>().rotateSpeed = 4;
            // The explosion prefab carries an AudioSource so tests can count explosions by
            // counting AudioSources.
            rocket.GetComponent<RockProjectile>()._explosion = Engine.Prefab(new GameObject("Boom", typeof(AudioSource))).transform;
            launcher.projectilePrefab = rocket.transform;
        });
        return target;
    }

    [Fact]
    public void RocketsLaunchAtMostMaxCountEveryLaunchRate()
    {
        // A target far above keeps rockets in flight, so the count reflects launches only.
        RocketRange(0, 200, 3);
        Engine.Run(0.9f);
        Assert.Empty(Engine.FindAll<RockProjectile>());
        Engine.Run(0.2f);
        Assert.Single(Engine.FindAll<RockProjectile>());
        // By 6.1 s more launches would fit, but the count stops at maxCount 3.
        Engine.Run(5);
        Assert.Equal(3, Engine.FindAll<RockProjectile>().Length);
    }

    [Fact]
    public void RocketSteersToItsTargetDamagesItExplodesAndIsGone()
    {
        // The target is straight above while the launcher fires right, so a hit proves the rocket
        // steered.
        var target = RocketRange(0, 3, 1);
        Engine.Run(1.05f);
        var rocket = Engine.Find<RockProjectile>();
        Assert.Same(target.transform, rocket.target);
        // Steps frame by frame, up to 400 frames, and stops at the first hit.
        for (int i = 0; i < 400 && target.hits.Count == 0; i++) Engine.Frame(World.Step);
        Assert.Single(target.hits);
        Assert.True(target.hits[0] > 10);
        Assert.Single(Engine.FindAll<AudioSource>());
        Engine.Run(0.15f);
        // A destroyed Unity object compares false, so this checks the rocket is gone 0.15 s after
        // exploding.
        Assert.False(rocket);
    }

    [Fact]
    public void ExplosionDamagesByDistanceWithinItsCircleSpawnsEffectAndSoundAndIsGone()
    {
        Transform prefab = null;
        Target near = null, far = null;
        World.Scene(() =>
        {
            // With radius 2, near sits on the circle's edge at x = 2 and far lies outside it at x
            // = 4.
            near = MakeTarget(2, 0);
            far = MakeTarget(4, 0);
            var explosion = Engine.Prefab(new GameObject("Explosion", typeof(CircleCollider2D), typeof(Explosion), typeof(ExplosionController)));
            explosion.GetComponent<CircleCollider2D>().radius = 2;
            explosion.GetComponent<Explosion>()._explosion = Engine.Prefab(new GameObject("Effect", typeof(LineRenderer))).transform;
            explosion.GetComponent<ExplosionController>().soundPrefab = Engine.Prefab(new GameObject("Sound", typeof(AudioSource))).transform;
            prefab = explosion.transform;
        });
        Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Engine.Frame(World.Step);
        Assert.Equal(new[] { 5f }, near.hits);
        Assert.Empty(far.hits);
        Assert.Equal(-5, Engine.Find<LineRenderer>().transform.position.z);
        Assert.Single(Engine.FindAll<AudioSource>());
        // After 0.14 s the Explosion itself is gone while its effect still exists; by 0.54 s the
        // effect is gone too.
        Engine.Run(0.14f);
        Assert.Empty(Engine.FindAll<Explosion>());
        Assert.Single(Engine.FindAll<LineRenderer>());
        Engine.Run(0.4f);
        Assert.Empty(Engine.FindAll<LineRenderer>());
    }

    [Fact]
    public void ObstacleSpawnerSpawnsScaledCopiesInItsBoxEachDestroyedAfterDestroyTime()
    {
        World.Scene(() =>
        {
            // Position (10,0) with scale (4,2) gives a spawn box of x 8..12 and y -1..1, which are
            // the ranges checked below.
            var spawner = World.Make<ObstacleSpawner>(10, 0);
            spawner.transform.localScale = new Vector3(4, 2, 1);
            spawner.prefab = Engine.Prefab(new GameObject("Obstacle", typeof(SpriteRenderer))).transform;
            spawner.obstacleCount = 3;
            spawner.minScale = 0.5f;
            spawner.maxScale = 2;
        });
        Engine.Run(0.51f);
        var first = Engine.Find<SpriteRenderer>().transform;
        Assert.InRange(first.position.x, 8, 12);
        Assert.InRange(first.position.y, -1, 1);
        Assert.InRange(first.localScale.x, 0.5f, 2);
        // Equal x and y scale means one random factor is applied uniformly.
        Assert.Equal(first.localScale.x, first.localScale.y);
        Engine.Run(0.6f);
        Assert.Equal(2, Engine.FindAll<SpriteRenderer>().Length);
        Engine.Run(0.5f);
        // The first obstacle is gone 1.61 s in, while spawning continues.
        Assert.False(first);
        Engine.Run(5);
        Assert.Empty(Engine.FindAll<SpriteRenderer>());
        // obstacleCount counts down with each spawn, reaching 0 after all three.
        Assert.Equal(0, Engine.Find<ObstacleSpawner>().obstacleCount);
    }

    static MovingPlatform Platform(bool smooth, MovingPlatform.RotationType rotation)
    {
        // With localSpace on, the points are offsets from the start (1,1): the world stops are
        // (1,1), (3,1) and (3,3).
        var platform = World.Make<MovingPlatform>(1, 1);
        platform.move = platform.localSpace = true;
        platform.moveSpeed = 1;
        platform.smoothMovement = smooth;
        platform.rotType = rotation;
        platform.rotateSpeed = 90;
        platform.positions = new[]
        {
            new MovingPlatform.PlatformPoint(),
            new MovingPlatform.PlatformPoint { position = new Vector3(2, 0, 0), rotation = 90 },
            new MovingPlatform.PlatformPoint { position = new Vector3(2, 2, 0) },
        };
        return platform;
    }

    /// <summary>
    /// Range check with a default tolerance of ±0.3.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.3f) => Assert.InRange(actual, expected - within, expected + within);

    [Fact]
    public void MovingPlatformGoesBackAndForthTurningBetweenPointAngles()
    {
        MovingPlatform platform = null;
        World.Scene(() => platform = Platform(false, MovingPlatform.RotationType.KeyPoints));
        // Each tuple is (seconds to run, x, y). Going out the platform passes (2,1), then (3,2)
        // going up; it meets (3,2) again coming back and then (2,1) again. The repeated points
        // show the turn at each end.
        var path = new[] { (0.5f, 2f, 1f), (1f, 3f, 2f), (1f, 3f, 2f), (1f, 2f, 1f), (1f, 2f, 1f) };
        Engine.Run(0.02f);
        for (int i = 0; i < path.Length; i++)
        {
            Engine.Run(path[i].Item1);
            Near(path[i].Item2, platform.transform.position.x);
            Near(path[i].Item3, platform.transform.position.y);
            // Halfway between the first point (0°) and the second (90°), KeyPoints rotation gives
            // 45°.
            if (i == 0) Near(45, platform.transform.rotation.eulerAngles.z, 2);
        }
    }

    [Fact]
    public void SmoothPlatformEasesAndPhysicsRotationSpins()
    {
        MovingPlatform platform = null;
        World.Scene(() => platform = Platform(true, MovingPlatform.RotationType.Physics));
        Engine.Run(0.52f);
        // Smooth movement is expected near 1 + 2·sin(0.75) ≈ 2.36 after 0.52 s.
        Near(1 + 2 * Mathf.Sin(0.75f), platform.transform.position.x);
        // Physics rotation at rotateSpeed 90 gives about 90 × 0.5 = 45° after half a second.
        Near(45, platform.transform.rotation.eulerAngles.z, 2);
    }

    [Fact]
    public void DetonatorForcesLastTheirTimeAndANewCallCancelsTheOldTimer()
    {
        World.Menu();
        var detonator = Engine.Find<MenuDetonator>();
        var area = detonator.GetComponent<AreaEffector2D>();
        detonator.Boom();
        Assert.Equal(100, area.forceMagnitude);
        Engine.Run(0.1f);
        // Levetate 0.1 s after Boom replaces its force at once.
        detonator.Levetate();
        Assert.Equal(20, area.forceMagnitude);
        Engine.Run(0.2f);
        Assert.Equal(20, area.forceMagnitude);
        // At 3.05 s after Levetate the force is still 20. Boom's earlier timer would have ended by
        // now, so it must have been cancelled.
        Engine.Run(2.75f);
        Assert.Equal(20, area.forceMagnitude);
        Engine.Run(0.1f);
        // By 3.15 s the Levetate timer has ended and the effector is back at 12.
        Assert.Equal(12, area.forceMagnitude);
    }

    [Fact]
    public void CarInputDrivesEveryWheelMotorUntilRelease()
    {
        World.Level(2);
        var car = Engine.Find<Car>();
        Input.Press(KeyCode.LeftArrow);
        Engine.Frame(World.Step);
        foreach (var wheel in car.wheels)
        {
            // Left arrow drives every wheel at the negative of the car's motorSpeed, with
            // motorForce as the torque limit.
            Assert.Equal(-car.motorSpeed, wheel.motor.motorSpeed);
            Assert.Equal(car.motorForce, wheel.motor.maxMotorTorque);
        }
        Input.Release(KeyCode.LeftArrow);
        Engine.Run(0.5f);
        foreach (var wheel in car.wheels) Assert.Equal(0, wheel.motor.motorSpeed);
    }

    [Fact]
    public void CameraControlKeepsTheTargetAtTheCentreShiftedByOffset()
    {
        World.Level(2);
        Engine.Find<Stickman>().rootBone.position = new Vector3(10, 5, 0);
        Engine.Run(3);
        var camera = Engine.Find<CameraControl>().transform.position;
        // The camera settles on the root bone (10,5) shifted by 3 in x, and keeps its depth of
        // -10.
        Assert.Equal(13, camera.x, 1);
        Assert.Equal(5, camera.y, 1);
        Assert.Equal(-10, camera.z, 3);
    }

    [Fact]
    public void CameraMoveFollowsAFarTargetFasterZoomedOutThenEasesOntoIt()
    {
        World.Level(1);
        var follow = Engine.Find<CameraMove>();
        var camera = follow.GetComponent<Camera>();
        float size = camera.orthographicSize;
        Engine.Run(0.5f);
        Assert.Equal(0, follow.transform.position.x);
        Engine.Find<Stickman>().rootBone.position = new Vector3(10, 0, 0);
        Engine.Run(0.2f);
        // A far target switches currentSmoothness to a quarter of smoothness, and the orthographic
        // size grows while the camera catches up.
        Assert.Equal(follow.smoothness / 4, follow.currentSmoothness);
        Assert.InRange(follow.transform.position.x, 0.5f, 3);
        Assert.True(camera.orthographicSize > size);
        Engine.Run(20);
        Assert.True(follow.targetIsInScreen);
        Assert.InRange(follow.transform.position.x, 9, 10.01f);
        // Once the target is in screen, the camera eases to just short of x = 10 and its size
        // returns to the starting value.
        Assert.Equal(size, camera.orthographicSize);
    }

    [Fact]
    public void CameraMoveStaysWithinItsBounds()
    {
        World.Level(1);
        var follow = Engine.Find<CameraMove>();
        follow.useBouncesX = true;
        follow.MinMaxBouncesX = new Vector2(-5, 5);
        Engine.Find<Stickman>().rootBone.position = new Vector3(10, 0, 0);
        Engine.Run(20);
        // With x bounds of -5..5, a target at x = 10 leaves the camera held at or just below 5.
        Assert.InRange(follow.transform.position.x, 4.5f, 5);
    }
}
