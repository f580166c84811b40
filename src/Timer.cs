using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    Text text;

    public float remainingTime;

    bool counted;
    
	void Awake ()
    {
        text = GetComponent<Text>();
	}

    float maxDealy = 0.05f;
    /// <summary>
    /// Counts down once. At zero it shows "0" and calls LevelCompleted once, guarded by counted.
    /// </summary>
    void Update()
    {
        if (counted)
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
