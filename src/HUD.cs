/*
 * Exposes the scene's HUD through the static main field and drives its fuel bar, the level
 * complete and level fail panels, and the level timer start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUD : MonoBehaviour
{
    public static HUD main;
    public RectTransform fuelBar;

    public GameObject levelCompleteGroup;
    public GameObject nextLevelButton;

    public GameObject failLevelGroup;

    public Animator controllsAnimator;
    void Awake()
    {
        main = this;
    }

    public void SetFuelBar(float value)
    {
        // Scales the bar along x only, so 0.5 shows half its width; the value is used unclamped.
        fuelBar.localScale = new Vector2(value, 1);
    }

    public void ShowLevelComplete()
    {
        controllsAnimator.Play("controllsGroupHide");
        levelCompleteGroup.SetActive(true);
        // With lastLevelID 10, levels 0 through 8 show the next button and level 9 does not.
        if (Game.main.levelID + 1 <= Game.main.lastLevelID - 1)
        {
            nextLevelButton.SetActive(true);
        }        
    }

    public void StartTimer()
    {
        if(LevelTimer.main != null)
            LevelTimer.main.StartDelay();
    }
    public void ShowLevelFail()
    {
        Game.main.state = Game.LevelState.failed;
        failLevelGroup.SetActive(true);
    }
}
