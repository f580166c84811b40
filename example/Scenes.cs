// The build's three scenes, as the engine host loads them: each method creates the scene's objects with the
// real scripts and sets the fields they look up. Art and sound are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly Action[] All = { Menu, Level1, Level2 };

    /// <summary>The stickman's grab mask: bodies on this layer can be grabbed.</summary>
    public const int GrabLayer = 8;

    static GameObject Make(string name, float x, float y, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
    {
        var g = Make(name, x, y, components);
        g.transform.SetParent(parent.transform);
        return g;
    }

    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static T Ui<T>(string name) where T : Component => new GameObject(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
    static RectTransform Bar(string name) => new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
    static Transform Blank(string name, params Type[] components) => Engine.Prefab(new GameObject(name, components)).transform;

    static void Menu()
    {
        Make("Main Camera", 0, 0, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
        var menu = Make("Main Menu", 0, 0, typeof(MainMenuManager)).GetComponent<MainMenuManager>();
        menu.mainMenuRoot = Ui<Animator>("Main Menu Root");
        menu.levelSelectRoot = Ui<Animator>("Level Select Root");
        menu.levelButtonsHolder = Bar("Level Buttons");
        for (int i = 1; i < All.Length; i++)
        {
            var button = Bar("Level " + i);
            button.SetParent(menu.levelButtonsHolder);
            Bar("Lock").SetParent(button);
            Bar("Lock Icon").SetParent(button);
        }
        var ads = Engine.Prefab(new GameObject("AdManager", typeof(AdManager)));
        ads.tag = "AdManager";
        menu.adManagerPrefab = ads.transform;
        Make("Detonator", 0, -3, typeof(AreaEffector2D), typeof(MenuDetonator));
    }

    /// <summary>What both levels hold: camera, managers, UI, the stickman on its jetpack and the LevelEnd.
    /// Returns the stickman's root bone.</summary>
    static Transform Level(float levelEndX)
    {
        var camera = Make("Main Camera", 0, 0, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        var manager = Make("GameManager", 0, 0, typeof(AudioSource), typeof(GameManager)).GetComponent<GameManager>();
        manager.slowmoIn = new AudioClip { name = "slowmoIn", length = 0.5f };
        manager.slowmoOut = new AudioClip { name = "slowmoOut", length = 0.5f };

        var ui = Make("UIManager", 0, 0, typeof(UIManager)).GetComponent<UIManager>();
        ui.fpsText = Ui<Text>("FPS");
        ui.scoreText = Ui<Text>("Score");
        ui.healthbarMask = Bar("Health Bar");
        ui.energybarMask = Bar("Energy Bar");
        ui.forceBar = Ui<Image>("Force Bar").GetComponent<RectTransform>();
        ui.gameEndGroup = Hidden("Game End");
        ui.levelCompleteGroup = Hidden("Level Complete (GameManager)");

        var hud = Make("HUD", 0, 0, typeof(HUD)).GetComponent<HUD>();
        hud.fuelBar = Bar("Fuel Bar");
        hud.levelCompleteGroup = Hidden("Level Complete");
        hud.nextLevelButton = Hidden("Next Level");
        hud.failLevelGroup = Hidden("Level Failed");
        hud.controllsAnimator = Ui<Animator>("Controls");
        Make("Game", 0, 0, typeof(Game));

        var root = Make("Stickman", 0, 0, typeof(Stickman));
        var stickman = root.GetComponent<Stickman>();
        GameObject Part(string name, float x, float y, Type shape)
        {
            var part = Child(root, name, x, y, typeof(Rigidbody2D), shape, typeof(SpriteRenderer), typeof(StickmanPart));
            part.GetComponent<Rigidbody2D>().isKinematic = true;
            part.GetComponent<StickmanPart>().hitParticle = Blank("Hit Particles", typeof(ParticleSystem));
            return part;
        }
        var body = Part("Body", 0, 0, typeof(BoxCollider2D));
        body.tag = "Player";
        body.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 1);
        var head = Part("Head", 0, 0.75f, typeof(CircleCollider2D));
        head.GetComponent<CircleCollider2D>().radius = 0.25f;
        var arm = Part("Arm", 0.4f, 0.1f, typeof(BoxCollider2D));
        arm.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.15f);
        Child(arm, "GrabPoint", 0.7f, 0.1f);
        var legs = Part("Legs", 0, -0.8f, typeof(BoxCollider2D));
        legs.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.6f);

        stickman.rootBone = body.transform;
        stickman.immortal = false;
        stickman.maxHealth = 100;
        stickman.canGrab = true;
        stickman.grabMask = 1 << GrabLayer;
        stickman.grabStickmanParts = new[] { arm.transform };
        stickman._grabConnection = Blank("Grab Connection", typeof(FixedJoint2D), typeof(GrabConnection));

        var pack = Child(root, "Jetpack", -0.35f, 0.1f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(Jetpack));
        pack.GetComponent<Rigidbody2D>().isKinematic = true;
        pack.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.6f);
        var jetpack = pack.GetComponent<Jetpack>();
        FixedJoint2D Joint(GameObject part)
        {
            var joint = pack.AddComponent<FixedJoint2D>();
            joint.connectedBody = part.GetComponent<Rigidbody2D>();
            return joint;
        }
        jetpack.playerJoint = Joint(body);
        jetpack.playerJoint2 = Joint(head);
        jetpack.playerJoint3 = Joint(legs);
        jetpack.handleJoint = Joint(arm);
        jetpack.flyForce = 550;
        jetpack.maxFuel = 10;
        jetpack.stickmanRoot = root.transform;
        jetpack.airSound = pack.GetComponent<AudioSource>();
        jetpack.paritcles = Child(pack, "Particles", -0.35f, -0.3f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        jetpack.explosionPrefab = Blank("Jetpack Explosion", typeof(ParticleSystem));
        jetpack.brokeColor = new Color(0.3f, 0.3f, 0.3f);
        stickman.jetpack = jetpack;

        Zone("LevelEnd", levelEndX, typeof(LevelEnd));
        return body.transform;
    }

    static void Level1()
    {
        Transform player = Level(20);
        var camera = GameObject.FindGameObjectWithTag("MainCamera");
        camera.AddComponent<CameraMove>().target = player;

        var timer = Make("Level Timer", 0, 0, typeof(RectTransform), typeof(Text), typeof(LevelTimer)).GetComponent<LevelTimer>();
        timer.remainingTime = 60;

        var platform = Make("Moving Platform", 4, -3, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MovingPlatform));
        platform.layer = GrabLayer;
        platform.GetComponent<Rigidbody2D>().isKinematic = true;
        platform.GetComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
        var moving = platform.GetComponent<MovingPlatform>();
        moving.move = moving.localSpace = true;
        moving.positions = new[] { new MovingPlatform.PlatformPoint(), new MovingPlatform.PlatformPoint { position = new Vector3(6, 2, 0), rotation = 15 } };

        var spawner = Make("Obstacle Spawner", -6, 8, typeof(ObstacleSpawner)).GetComponent<ObstacleSpawner>();
        spawner.transform.localScale = new Vector3(6, 1, 1);
        spawner.prefab = Blank("Obstacle", typeof(Rigidbody2D), typeof(BoxCollider2D));
        spawner.spawnRate = 1;
        spawner.destroyTime = 3;
        spawner.obstacleCount = 30;
        spawner.minScale = 0.5f;
    }

    static void Level2()
    {
        Transform player = Level(24);
        var camera = GameObject.FindGameObjectWithTag("MainCamera");
        var follow = camera.AddComponent<CameraControl>();
        follow.target = player;
        follow.dampTime = 0.3f;
        follow.offset = new Vector3(-3, 0, 0);

        var lazerTurret = Make("Lazer Turret", 6, 4, typeof(Lazer));
        var lazer = lazerTurret.GetComponent<Lazer>();
        lazer.head = Child(lazerTurret, "Head", 6, 4).transform;
        lazer.lazerEffect = Child(lazer.head.gameObject, "Beam", 6.5f, 4).transform;
        Aim(lazer, player, 1, 2);

        var gunTurret = Make("Lazer Gun", 12, -4, typeof(LazerGun));
        var gun = gunTurret.GetComponent<LazerGun>();
        gun.head = Child(gunTurret, "Head", 12, -4).transform;
        gun.shootPos = Child(gun.head.gameObject, "Muzzle", 12.5f, -4).transform;
        gun.lazerEffectPrefab = Blank("Bolt", typeof(LineRenderer));
        gun.shootSpeed = 20;
        Aim(gun, player, 1.5f, 2);

        var launcher = Make("Rocket Launcher", 16, 6, typeof(RocketLauncher)).GetComponent<RocketLauncher>();
        launcher.spawnpoint = Child(launcher.gameObject, "Spawn Point", 16, 5).transform;
        var explosion = Blank("Rocket Explosion", typeof(CircleCollider2D), typeof(Explosion), typeof(ExplosionController));
        explosion.GetComponent<CircleCollider2D>().isTrigger = true;
        explosion.GetComponent<CircleCollider2D>().radius = 1.5f;
        explosion.GetComponent<Explosion>().damage = 5;
        explosion.GetComponent<Explosion>()._explosion = Blank("Explosion Effect", typeof(ParticleSystem));
        explosion.GetComponent<ExplosionController>().soundPrefab = Blank("Explosion Sound", typeof(AudioSource));
        var rocket = Blank("Rocket", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(RockProjectile));
        rocket.GetComponent<Rigidbody2D>().isKinematic = true;
        rocket.GetComponent<CircleCollider2D>().radius = 0.3f;
        rocket.GetComponent<RockProjectile>()._explosion = explosion;
        rocket.GetComponent<RockProjectile>().moveSpeed = 6;
        rocket.GetComponent<RockProjectile>().rotateSpeed = 3;
        launcher.projectilePrefab = rocket;
        launcher.launchRate = 2;
        launcher.maxCountSpawned = 5;

        var box = Make("Balance Box", 9, 1.5f, typeof(BoxCollider2D), typeof(BalanceBox));
        box.GetComponent<BalanceBox>().notDieTag = "Platform";

        var car = Make("Car", 3, -6, typeof(Car));
        car.GetComponent<Rigidbody2D>().isKinematic = true;
        var wheels = new WheelJoint2D[2];
        for (int i = 0; i < 2; i++)
        {
            var wheel = Child(car, "Wheel " + i, 2 + 2 * i, -6.5f, typeof(Rigidbody2D), typeof(CircleCollider2D));
            wheels[i] = car.AddComponent<WheelJoint2D>();
            wheels[i].connectedBody = wheel.GetComponent<Rigidbody2D>();
        }
        car.GetComponent<Car>().wheels = wheels;

        Zone("Finish", 18, typeof(Finish));
    }

    /// <summary>A tall trigger that the flight path crosses.</summary>
    static void Zone(string name, float x, Type script)
    {
        var box = Make(name, x, 0, typeof(BoxCollider2D), script).GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2, 40);
    }

    static void Aim(Turret turret, Transform target, float shootDelay, float damage)
    {
        turret.target = target;
        turret.shootDelay = shootDelay;
        turret.damage = damage;
        turret.rotateSpeed = 180;
    }
}
