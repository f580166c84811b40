using UnityEngine;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour {

    public static LevelTimer main;

    Text text;

    public float remainingTime;

    bool counted;

    bool started;
    
	void Awake ()
    {
        main = this;
        text = GetComponent<Text>();
	}

    float maxDelay = 0.05f;

    public void StartDelay()
    {
        started = true;
    }

    /// <summary>
    /// Counts down once, from StartDelay on; until then it counts nothing. At zero it shows "0" and
    /// calls LevelCompleted once, guarded by counted.
    /// </summary>
    void Update()
    {
        if (counted || !started)
            return;

        remainingTime -= Time.deltaTime;

        if (remainingTime >= 0)
        {
            text.text = remainingTime.ToString("F2");
        }
        else
        {
            counted = true;
            remainingTime = 0;
            text.text = "0";

            // Game End.
            GameManager.gameManager.LevelCompleted();
        }
    }
}
