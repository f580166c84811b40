/*
 * Tests the main menu: level progress seeded into PlayerPrefs and shown as unlocked or locked
 * buttons, level-select toggling, loading only unlocked levels, deleting saves, opening a URL, and
 * an AdManager kept across scene loads. Most tests load the menu with World.Menu. Menu finds
 * MainMenuManager anew on each access.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static MainMenuManager Menu => Engine.Find<MainMenuManager>();

    [Fact]
    public void MenuStartSeedsProgressAndUnlocksOpenLevels()
    {
        World.Menu();
        // Level 1 reads as open (2) and level 2 as locked (0), but no "level2" key is written. A
        // locked button shows both of its children; an open one shows neither.
        Assert.Equal(new[] { 2, 0 }, Menu.levels);
        Assert.Equal(-1, PlayerPrefs.GetInt("level2", -1));
        var open = Menu.levelButtonsHolder.GetChild(0);
        var locked = Menu.levelButtonsHolder.GetChild(1);
        Assert.False(open.GetChild(0).gameObject.activeSelf || open.GetChild(1).gameObject.activeSelf);
        Assert.True(locked.GetChild(0).gameObject.activeSelf && locked.GetChild(1).gameObject.activeSelf);
    }

    /// <summary>Five scenes: level1..level3 are seeded, level4 is only read.</summary>
    [Theory]
    [InlineData(false, new[] { 2, 1, 0, 0 })]
    [InlineData(true, new[] { 2, 2, 2, 0 })]
    public void SeedingKeepsSavedProgressUnlessCheatMode(bool cheat, int[] expected)
    {
        // The first callback builds a menu with four buttons of two children each; the four no-ops
        // make the other scenes empty. Progress is set before the first frame so the menu's start
        // reads it. Without cheat mode, a saved 0 for level1 becomes 2 and level2 keeps 1. With
        // cheat mode the first three become 2; level4 stays 0.
        Action none = () => { };
        World.Scene(() =>
        {
            var menu = World.Make<MainMenuManager>();
            menu.cheatMode = cheat;
            menu.levelButtonsHolder = new GameObject().transform;
            for (int i = 0; i < 4; i++)
            {
                var button = new GameObject().transform;
                button.SetParent(menu.levelButtonsHolder);
                new GameObject().transform.SetParent(button);
                new GameObject().transform.SetParent(button);
            }
            new GameObject().tag = "AdManager";
        }, none, none, none, none);
        PlayerPrefs.SetInt("level1", 0);
        PlayerPrefs.SetInt("level2", 1);
        Engine.Frame(World.Step);
        Assert.Equal(expected, Menu.levels);
    }

    [Fact]
    public void LevelSelectTogglesBothAnimatorsAndIgnoresQuickClicks()
    {
        World.Menu();
        Menu.ToggleLevelScelect();
        // The second quick toggle is ignored, so both animators stay on mainMenuHide. After 1.2 s
        // a toggle is accepted again.
        Menu.ToggleLevelScelect();
        Assert.Equal("mainMenuHide", Menu.mainMenuRoot.state);
        Assert.Equal("mainMenuHide", Menu.levelSelectRoot.state);
        Engine.Run(1.2f);
        Menu.ToggleLevelScelect();
        Assert.Equal("mainMenuShow", Menu.mainMenuRoot.state);
        Assert.Equal("mainMenuShow", Menu.levelSelectRoot.state);
    }

    [Fact]
    public void LoadLevelOpensOnlyUnlockedLevels()
    {
        World.Menu();
        // Level 2 is locked, so the menu stays in scene 0 and writes no levelID.
        Menu.LoadLevel(2);
        Engine.Frame(World.Step);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(-1, PlayerPrefs.GetInt("levelID", -1));
        Menu.LoadLevel(1);
        Engine.Frame(World.Step);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("levelID"));
        Assert.Equal(1, Engine.Find<Game>().levelID);
    }

    [Fact]
    public void DeleteSaveClearsProgressAndTheNextStartSeedsAfresh()
    {
        World.Menu();
        PlayerPrefs.SetInt("level2", 2);
        Menu.DeleteSave();
        Assert.Equal(-1, PlayerPrefs.GetInt("level2", -1));
        // Restarting all scenes runs the menu start again, which reseeds progress to {2, 0}.
        Engine.Start(Scenes.All);
        Engine.Frame(World.Step);
        Assert.Equal(new[] { 2, 0 }, Menu.levels);
    }

    [Fact]
    public void OpenUrlOpensTheAddress()
    {
        World.Menu();
        // Only printed output shows that the address was opened.
        Assert.Contains("https://example.org/game", World.Printed(() => Menu.OpenURL("https://example.org/game")));
    }

    [Fact]
    public void MenuKeepsOneAdManagerThatShowsTheBannerAfterThreeSecondsAndInterstitials()
    {
        // The banner is not opened by 2.9 s but is by 3.1 s.
        string early = World.Printed(() => { World.Menu(); Engine.Run(2.9f); });
        Assert.DoesNotContain("Banner opened", early);
        Assert.Contains("Banner opened", World.Printed(() => Engine.Run(0.2f)));
        var ads = AdManager.manager;
        Assert.Equal("AdManager", ads.tag);

        string shown = World.Printed(() => Menu.ShowInterstitial());
        Assert.Contains("Interstitial opened", shown);
        Assert.Contains("Interstitial closed", shown);

        // After leaving the menu and coming back, exactly one AdManager exists, and it is the
        // original one.
        SceneManager.LoadScene(1);
        Engine.Frame(World.Step);
        SceneManager.LoadScene(0);
        Engine.Run(0.1f);
        Assert.Same(ads, Engine.FindAll<AdManager>().Single());
    }
}
