/*
 * Fails the level once when this body hits anything not tagged notDieTag, unless Game's state is
 * already completed: it shows the HUD fail screen and calls Game.FailLevel.
 */
using UnityEngine;

public class BalanceBox : MonoBehaviour
{
    public string notDieTag;

    bool levelFailed;
    void OnCollisionEnter2D(Collision2D col)
    {
        Debug.Log(Game.main.state);
        if (Game.main.state == Game.LevelState.completed)
            return;
        if (!levelFailed)
            if (col.collider.tag != notDieTag)
            {
                HUD.main.ShowLevelFail();
                Game.main.FailLevel();
                levelFailed = true;
            }
    }
}
