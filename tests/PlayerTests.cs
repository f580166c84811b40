/*
 * Exercises the player in level 1. Each test reloads the level through World.Level, which clears
 * saved progress before loading it. It then presses keys, sets touches or calls public methods.
 * Simulated time advances with Engine.Run, or with one Engine.Frame of World.Step seconds, and the
 * test asserts on the jetpack, the stickman, the HUD and the UIManager. Kickable and
 * HandOnPlatform build starting setups that several tests share, and Touch aims a touch at a world
 * x coordinate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The stickman and its jetpack, in level 1.</summary>
public class PlayerTests
{
    /// <summary>
    /// These are looked up on every access rather than cached, so after a level reload they return
    /// the new objects, which the reload test depends on.
    /// </summary>
    static Jetpack Pack => Engine.Find<Jetpack>();
    static Stickman Man => Engine.Find<Stickman>();
    static Rigidbody2D Body(Component c) => c.GetComponent<Rigidbody2D>();

    [Fact]
    public void ArrowKeysFlyTheJetpackOnFuelAndUnblockTheStickman()
    {
        World.Level(1);
        // The root bone starts kinematic, and the first thrust frees it.
        Assert.True(Body(Man.rootBone).isKinematic);
        Input.Press(KeyCode.RightArrow);
        Engine.Run(1);
        Assert.False(Body(Man.rootBone).isKinematic);
        // After one second of thrust the fuel is about 9 and the fuel bar is about 0.9, so the bar
        // shows fuel over a maximum of about 10.
        Assert.InRange(Pack.fuel, 8.95f, 9.05f);
        Assert.InRange(Engine.Find<HUD>().fuelBar.localScale.x, 0.895f, 0.905f);
        Assert.True(Pack.transform.position.x > 1 && Pack.transform.position.y > 0);
        // The jetpack rides about 0.35 units to the left of the root bone.
        Assert.InRange(Pack.transform.position.x - Man.rootBone.position.x, -0.36f, -0.34f);
        // Thrusting from the right side alone leaves the pack upright, with a z angle of 0 to
        // three decimals.
        Assert.Equal(0, Pack.transform.rotation.eulerAngles.z, 3);
        Assert.True(Pack.airSound.enabled && Pack.paritcles.enableEmission);

        Input.Release(KeyCode.RightArrow);
        Engine.Run(0.5f);
        // Over the half second with no key held, the fuel does not change, so fuel drains only
        // while thrusting.
        Assert.InRange(Pack.fuel, 8.95f, 9.05f);
        Assert.False(Pack.airSound.enabled || Pack.paritcles.enableEmission);
    }

    [Fact]
    public void BothSidesThrustStraightUp()
    {
        World.Level(1);
        // These calls set both sides directly, without keyboard input.
        Pack.SetLeftPressed(true);
        Pack.SetRightPressed(true);
        Engine.Run(1);
        // The two sides cancel horizontally, and only the upward push remains.
        Assert.Equal(0, Body(Pack).velocity.x, 3);
        Assert.True(Body(Pack).velocity.y > 0);
    }

    [Fact]
    public void WithoutFuelThereIsNoThrustButTheStickmanIsUnblocked()
    {
        World.Level(1);
        Pack.fuel = 0;
        Pack.SetRightPressed(true);
        Engine.Run(0.5f);
        Assert.False(Body(Man.rootBone).isKinematic);
        // With no fuel, the pack falls under gravity and has no sideways speed.
        Assert.True(Body(Pack).velocity.y < 0 && Body(Pack).velocity.x == 0);
        Assert.False(Pack.airSound.enabled || Pack.paritcles.enableEmission);
        // Adding 50 caps the fuel at maxFuel.
        Pack.AddFuel(50);
        Assert.Equal(Pack.maxFuel, Pack.fuel);
    }

    [Fact]
    public void JetpackDamageTintsThenTheEmptyingHitFailsTheLevelAndALaterHitBlowsItUpOnce()
    {
        World.Level(1);
        var sprite = Pack.GetComponent<SpriteRenderer>();
        // A 2.5 hit leaves 2.5 health, so the pack started at 5, and half health tints the sprite
        // halfway between red and white.
        Pack.TakeDamage(2.5f, Vector3.zero, Vector3.right);
        Assert.Equal(2.5f, Pack.health);
        Assert.Equal(Color.Lerp(Color.red, Color.white, 0.5f), sprite.color);
        Assert.False(Engine.Find<HUD>().failLevelGroup.activeSelf);

        // This hit is larger than the remaining health, yet health stops at 0 instead of going to
        // -7.5. One frame lets the failure reach the HUD and the game state.
        Pack.TakeDamage(10, Vector3.zero, Vector3.right);
        Engine.Frame(World.Step);
        Assert.Equal(0, Pack.health);
        Assert.True(Pack.dead);
        Assert.True(Engine.Find<HUD>().failLevelGroup.activeSelf);
        Assert.Equal(Game.LevelState.failed, Game.main.state);
        // A destroyed Unity object converts to false, so this checks that every joint is gone.
        Assert.False(Pack.playerJoint || Pack.playerJoint2 || Pack.playerJoint3 || Pack.handleJoint);
        Assert.Equal(Pack.brokeColor, sprite.color);
        int explosions = Engine.FindAll<ParticleSystem>().Length;

        // Two more hits on the dead pack add exactly one particle system, so the explosion happens
        // once.
        Pack.TakeDamage(1, Vector3.zero, Vector3.right);
        Pack.TakeDamage(1, Vector3.zero, Vector3.right);
        Assert.Equal(explosions + 1, Engine.FindAll<ParticleSystem>().Length);
        Engine.Run(1.1f);
        // After 1.1 seconds the count is one below the count taken before the explosion.
        Assert.Equal(explosions - 1, Engine.FindAll<ParticleSystem>().Length);
    }

    [Fact]
    public void StickmanDeathEndsTheGameAndReloadsTheLevelOnce()
    {
        World.Level(1);
        var first = Man;
        // Score grows by 10 per point of damage, and health starts at 100.
        first.PartTookDamage(2.5f);
        Assert.Equal(25, first.score);
        Assert.Equal(97.5f, first.health);
        first.PartTookDamage(200);
        Assert.Equal(Stickman.StickmanState.dead, first.state);
        Assert.True(Pack.dead);
        Assert.True(Engine.Find<HUD>().failLevelGroup.activeSelf);
        Assert.True(Engine.Find<UIManager>().gameEndGroup.activeSelf);
        first.PartTookDamage(1);
        // The score goes 25 plus 2000 for the 200 hit, plus 10 for the hit after death, giving
        // 2035.
        Assert.Equal(2035, first.score);
        // The reload comes between 3.9 and 4.1 seconds after death, and it loads build index 1
        // again.
        Engine.Run(3.9f);
        Assert.Same(first, Man);
        Engine.Run(0.2f);
        Assert.NotSame(first, Man);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Engine.Find<UIManager>().gameEndGroup.activeSelf);
    }

    [Fact]
    public void ImmortalStickmanScoresButKeepsHealth()
    {
        World.Level(1);
        // An immortal stickman still earns 10 points per point of damage, but its health and state
        // do not change.
        Man.immortal = true;
        Man.PartTookDamage(500);
        Assert.Equal(5000, Man.score);
        Assert.Equal(100, Man.health);
        Assert.Equal(Stickman.StickmanState.normal, Man.state);
    }

    [Fact]
    public void FallingBelowMinYPositionEndsTheGameFromThreeSecondsOn()
    {
        World.Level(1);
        // At y -20 the stickman is below the minimum height. The game ends between 2.9 and 3.1
        // seconds later, and health is set to 0.
        Man.rootBone.position = new Vector3(0, -20, 0);
        Engine.Run(2.9f);
        Assert.False(Engine.Find<UIManager>().gameEndGroup.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Engine.Find<UIManager>().gameEndGroup.activeSelf);
        Assert.Equal(0, Man.health);
    }

    /// <summary>The screen point of a world point, through the level's camera.</summary>
    static void Touch(float worldX, TouchPhase phase) =>
        Input.SetTouch(Camera.main.WorldToScreenPoint(new Vector3(worldX, 0, 0)), phase);

    [Fact]
    public void HeldTouchRunsTowardItDrainingEnergy()
    {
        World.Level(1);
        Touch(3, TouchPhase.Stationary);
        Engine.Run(1);
        // One second of holding the touch leaves energy near 2 and the energy bar between 0.65 and
        // 0.69.
        Assert.InRange(Man.currentEnergy, 1.95f, 2.05f);
        Assert.InRange(Engine.Find<UIManager>().energybarMask.localScale.y, 0.65f, 0.69f);
        // The root bone leans 5 degrees toward a touch on its right. A touch on its left gives
        // 355, which is -5.
        Assert.Equal(5, Man.rootBone.rotation.eulerAngles.z, 3);
        Touch(-3, TouchPhase.Moved);
        Engine.Run(0.1f);
        Assert.Equal(355, Man.rootBone.rotation.eulerAngles.z, 3);

        // While the pointer is over the UI, the touch is ignored, so the energy stays where it
        // was.
        UnityEngine.EventSystems.EventSystem.current.pointerOverUI = true;
        float energy = Man.currentEnergy;
        Engine.Run(0.5f);
        UnityEngine.EventSystems.EventSystem.current.pointerOverUI = false;
        Assert.Equal(energy, Man.currentEnergy);
    }

    /// <summary>Level 1 in waitKick, the root bone free of gravity and of the jetpack.</summary>
    static void Kickable()
    {
        World.Level(1);
        // Gravity is off, so any speed the root bone has can only come from a kick. Destroying the
        // player joint stops the jetpack from holding the root bone.
        Man.state = Stickman.StickmanState.waitKick;
        Body(Man.rootBone).isKinematic = false;
        Body(Man.rootBone).gravityScale = 0;
        Object.Destroy(Pack.playerJoint);
    }

    [Fact]
    public void WaitKickChargesTheForceBarAndAFullEnergyReleaseKicks()
    {
        Kickable();
        var bar = Engine.Find<UIManager>().forceBar;
        Touch(3, TouchPhase.Moved);
        Engine.Run(0.3f);
        // Charging for 0.3 seconds fills the force bar to between 0.7 and 0.8.
        Assert.InRange(bar.localScale.y, 0.7f, 0.8f);
        Input.EndTouch();
        Engine.Run(0.1f);
        // The release kicks toward the touch. It spends all the energy and empties the bar.
        Assert.True(Body(Man.rootBone).velocity.x > 0);
        Assert.Equal(0, Man.currentEnergy);
        Assert.Equal(0, bar.localScale.y);

        // Restoring at 1 per second brings energy back to about 1 after one second.
        Man.restoreEnergy = true;
        Man.energyRestoreSpeed = 1;
        Engine.Run(1);
        Assert.InRange(Man.currentEnergy, 0.95f, 1.05f);
    }

    [Fact]
    public void ReleaseKicksOnlyInWaitKickWithFullEnergy()
    {
        World.Level(1);
        Touch(3, TouchPhase.Began);
        Input.EndTouch();
        Engine.Run(0.1f);
        // Outside waitKick, a release does not spend any energy.
        Assert.Equal(Man.maxEnergy, Man.currentEnergy);

        Kickable();
        // With energy at 1 rather than full, the release does not kick, and the velocity stays 0
        // because gravity is off.
        Man.currentEnergy = 1;
        Touch(3, TouchPhase.Moved);
        Engine.Run(0.3f);
        Input.EndTouch();
        Engine.Run(0.1f);
        Assert.Equal(0, Body(Man.rootBone).velocity.x);
    }

    /// <summary>Puts the grab part's GrabPoint on the moving platform.</summary>
    static Transform HandOnPlatform()
    {
        // This shifts the hand so that its GrabPoint child sits exactly on the platform's
        // position.
        var hand = Man.grabStickmanParts[0];
        var platform = Engine.Find<MovingPlatform>().transform;
        hand.position += platform.position - hand.FindChild("GrabPoint").position;
        return platform;
    }

    [Fact]
    public void GKeyGrabsABodyOfTheGrabMaskAndLettingGoDropsIt()
    {
        World.Level(1);
        var platform = HandOnPlatform();
        Input.Press(KeyCode.G);
        Engine.Frame(World.Step);
        var joint = Man.grabConnections[0];
        Assert.True(joint);
        // The grab joint becomes a child of the platform, connects to the hand's body and breaks
        // at grabForce.
        Assert.Same(platform, joint.transform.parent);
        Assert.Same(Body(Man.grabStickmanParts[0]), joint.connectedBody);
        Assert.Equal(Man.grabForce, joint.breakForce);
        Engine.Run(0.2f);
        Assert.Same(joint, Man.grabConnections[0]);

        Input.Release(KeyCode.G);
        Engine.Run(0.1f);
        // Letting go destroys the joint.
        Assert.False(joint);
    }

    [Fact]
    public void UiGrabButtonGrabsOnlyWhenHoveredBeforePress()
    {
        World.Level(1);
        HandOnPlatform();
        var ui = Engine.Find<UIManager>();
        ui.PressedGrab();
        Engine.Frame(World.Step);
        // Pressing before hovering creates no grab.
        Assert.False(Man.grabConnections[0]);
        ui.SetHover(true);
        ui.PressedGrab();
        Engine.Frame(World.Step);
        Assert.True(Man.grabConnections[0]);
        ui.ReleasedGrab();
        Engine.Run(0.1f);
        Assert.False(Man.grabConnections[0]);
    }

    [Fact]
    public void GrabJointTornPastGrabForceDestroysItsConnection()
    {
        World.Level(1);
        HandOnPlatform();
        Input.Press(KeyCode.G);
        Engine.Frame(World.Step);
        var joint = Man.grabConnections[0];
        // Making the hand non-kinematic lets physics pull on the joint. The joint is gone by the
        // time the key is released, so the tearing destroyed it.
        Body(Man.grabStickmanParts[0]).isKinematic = false;
        Engine.Run(0.1f);
        Input.Release(KeyCode.G);
        Assert.False(joint);
    }
}
