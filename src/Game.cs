using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level's state. levelID is the level being played, saved under "levelID" by
/// MainMenuManager.LoadLevel.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game main;

    public enum LevelState
    {
        playing, completed, failed
    }
    public LevelState state;

    public int levelID;
    public int lastLevelID;

    void Awake()
    {
        main = this;
        levelID = PlayerPrefs.GetInt("levelID", SceneManager.GetActiveScene().buildIndex);
        lastLevelID = SceneManager.sceneCountInBuildSettings;
    }

    public void FailLevel()
    {
        HUD.main.ShowLevelFail();
    }

    /// <summary>
    /// Opens the next level in the saved progress; MainMenuManager reads above 0 as open.
    /// </summary>
    public void CompleteLevel()
    {
        state = LevelState.completed;
        PlayerPrefs.SetInt("level" + (levelID + 1), 2);
        PlayerPrefs.Save();
    }
}
