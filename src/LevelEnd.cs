/*
 * Completes the level on the first Player-tagged entry into this trigger, unless Game's state is
 * failed. It shows the HUD completion screen and calls Game.CompleteLevel.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
    bool levelCompleted;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (levelCompleted)
            return;
        if (Game.main.state == Game.LevelState.failed)
            return;
        if (col.tag == "Player")
        {
            levelCompleted = true;
            HUD.main.ShowLevelComplete();
            Game.main.CompleteLevel();
        }
    }
}
