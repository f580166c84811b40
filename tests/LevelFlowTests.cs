/*
 * Tests level completion and failure across two systems. One path goes through the HUD and
 * Game.main (LevelEnd, BalanceBox); the other through UIManager and GameManager (Finish,
 * LevelTimer, slow motion). The static helpers search again on every access, so after a scene
 * reload they return the new objects. MovePlayerTo teleports the stickman's root bone onto a
 * component's position and steps one frame, so that component's trigger can react before the
 * assertions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Level end, failure and completion in both systems, slow motion and the UIManager.</summary>
public class LevelFlowTests
{
    static HUD Hud => Engine.Find<HUD>();
    static UIManager Ui => Engine.Find<UIManager>();
    static Transform Player => Engine.Find<Stickman>().rootBone;

    static void MovePlayerTo<T>() where T : Component
    {
        Player.position = Engine.Find<T>().transform.position;
        Engine.Frame(World.Step);
    }

    /// <summary>
    /// Level 1 has a following level and shows the next button; level 2 does not. Completing writes
    /// 2 under "level" + (level + 1); for example, level 1 writes "level2" = 2.
    /// </summary>
    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void PlayerEnteringLevelEndCompletesTheLevelAndOpensTheNext(int level, bool nextButton)
    {
        World.Level(level);
        MovePlayerTo<LevelEnd>();
        Assert.True(Hud.levelCompleteGroup.activeSelf);
        Assert.Equal(nextButton, Hud.nextLevelButton.activeSelf);
        Assert.Equal("controllsGroupHide", Hud.controllsAnimator.state);
        Assert.Equal(Game.LevelState.completed, Game.main.state);
        Assert.Equal(2, PlayerPrefs.GetInt("level" + (level + 1)));
    }

    [Fact]
    public void LevelEndDoesNothingOnceTheLevelFailed()
    {
        World.Level(1);
        // The level fails first, so LevelEnd must leave the state at failed and write no progress;
        // GetInt returns 0 for an unset key.
        Game.main.FailLevel();
        MovePlayerTo<LevelEnd>();
        Assert.False(Hud.levelCompleteGroup.activeSelf);
        Assert.Equal(Game.LevelState.failed, Game.main.state);
        Assert.Equal(0, PlayerPrefs.GetInt("level2"));
    }

    [Fact]
    public void BalanceBoxHitFailsTheLevelUnlessTaggedOrCompleted()
    {
        // Each case reloads level 2, so the tag and the completed state from one case do not carry
        // into the next.
        World.Level(2);
        Engine.Find<BalanceBox>().notDieTag = "Player";
        MovePlayerTo<BalanceBox>();
        Assert.False(Hud.failLevelGroup.activeSelf);

        World.Level(2);
        Game.main.state = Game.LevelState.completed;
        MovePlayerTo<BalanceBox>();
        Assert.False(Hud.failLevelGroup.activeSelf);

        World.Level(2);
        MovePlayerTo<BalanceBox>();
        Assert.True(Hud.failLevelGroup.activeSelf);
        Assert.Equal(Game.LevelState.failed, Game.main.state);
    }

    [Fact]
    public void SlowMotionRampsHoldsAndReturnsIgnoringCallsMeanwhile()
    {
        World.Level(1);
        var manager = GameManager.gameManager;
        var sound = manager.GetComponent<AudioSource>();
        // One slow-motion call plays slowmoIn at once. The scale ramps down, reaching 0.25 by 0.55
        // s, holds until about 2.25 s, then plays slowmoOut and ramps back to 1 by 2.75 s.
        manager.CreateSlowMotion(0.25f, 2, 0.5f);
        Assert.Equal(new[] { manager.slowmoIn }, sound.played);
        Engine.Run(0.25f);
        Assert.InRange(Time.timeScale, 0.55f, 0.7f);
        Engine.Run(0.3f);
        Assert.Equal(0.25f, Time.timeScale);
        // A second call while slow motion is active is ignored: the hold and its timing are
        // unchanged.
        manager.CreateSlowMotion(0.5f, 10);
        Engine.Run(1.7f);
        Assert.Equal(0.25f, Time.timeScale);
        Engine.Run(0.3f);
        Assert.Equal(new[] { manager.slowmoIn, manager.slowmoOut }, sound.played);
        Assert.True(Time.timeScale > 0.25f && Time.timeScale < 1);
        Engine.Run(0.5f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StayingInFinishCompletesTheLevelAndLoadsTheNextSceneCappedAtTheLast()
    {
        World.Level(2);
        MovePlayerTo<Finish>();
        // Staying on Finish completes the level only after about 2 s, between 1.9 and 2.1 s.
        Engine.Run(1.9f);
        Assert.False(Ui.levelCompleteGroup.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Ui.levelCompleteGroup.activeSelf);
        var stickman = Engine.Find<Stickman>();
        Engine.Run(1);
        // After LevelCompleted, the next scene loads about 3 s later. Level 2 is the last one, so
        // the same build index is loaded again and the stickman is a new instance, with no second
        // reload after it.
        GameManager.gameManager.LevelCompleted();
        Engine.Run(2.8f);
        Assert.Same(stickman, Engine.Find<Stickman>());
        Engine.Run(0.2f);
        var reloaded = Engine.Find<Stickman>();
        Assert.NotSame(stickman, reloaded);
        Engine.Run(1.2f);
        Assert.Same(reloaded, Engine.Find<Stickman>());
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Ui.levelCompleteGroup.activeSelf);
    }

    [Fact]
    public void LeavingFinishEarlyCancelsTheWait()
    {
        World.Level(2);
        MovePlayerTo<Finish>();
        Engine.Run(1);
        // Leaving Finish after 1 s means no completion by 3 s.
        Player.position = new Vector3(0, 0, 0);
        Engine.Run(2);
        Assert.False(Ui.levelCompleteGroup.activeSelf);
    }

    [Fact]
    public void LevelTimerCountsDownOnlyOnceStartedThenCompletesTheLevel()
    {
        World.Level(1);
        var timer = LevelTimer.main;
        var text = timer.GetComponent<Text>();
        timer.remainingTime = 1;
        Engine.Run(1);
        // The time stays at 1 until StartTimer is called.
        Assert.Equal(1, timer.remainingTime);
        Hud.StartTimer();
        Engine.Run(0.5f);
        Assert.Equal(timer.remainingTime.ToString("F2"), text.text);
        Assert.InRange(timer.remainingTime, 0.49f, 0.51f);
        Engine.Run(0.6f);
        // At zero the text reads "0" rather than a two-decimal value, and the level completes; the
        // scene reloads within 4 s.
        Assert.Equal("0", text.text);
        Assert.True(Ui.levelCompleteGroup.activeSelf);
        Engine.Run(4);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void UiManagerSetsBarsScoreFpsAndEasesHealthDown()
    {
        World.Level(1);
        var ui = Ui;
        ui.SetEnergy(0.3f);
        Assert.Equal(0.3f, ui.energybarMask.localScale.y);
        ui.SetForceBarValue(1);
        Assert.Equal(1, ui.forceBar.localScale.y);
        // A full force bar is red and an empty one yellow.
        Assert.Equal(Color.red, ui.forceBar.GetComponent<Image>().color);
        ui.SetForceBarValue(0);
        Assert.Equal(Color.yellow, ui.forceBar.GetComponent<Image>().color);
        ui.UpdateScore(42);
        Assert.Equal("Score: 42", ui.scoreText.text);
        ui.fpsText.text = "";
        Engine.Run(0.5f);
        Assert.Equal("50 FPS", ui.fpsText.text);

        ui.SetHealth(0.5f);
        Engine.Run(0.5f);
        // Health eases down: halfway through the change after 0.5 s, and at 0.5 after 4.5 s. A
        // later rise to 0.8 leaves the bar at 0.5 a second on.
        Assert.InRange(ui.healthbarMask.localScale.y, 0.6f, 0.9f);
        Engine.Run(4);
        Assert.InRange(ui.healthbarMask.localScale.y, 0.5f, 0.51f);
        ui.SetHealth(0.8f);
        Engine.Run(1);
        Assert.InRange(ui.healthbarMask.localScale.y, 0.5f, 0.51f);
    }
}
