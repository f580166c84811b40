/*
 * UI hub reached through the static ui field. It shows an FPS readout refreshed every
 * FPSUpdateRate seconds, score text, and health, energy and force bars sized by their y scale. It
 * also shows the end and level-complete panels and keeps a grab flag. Health eases down toward its
 * target in a coroutine, while energy and force are set at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    public static UIManager ui;

    public Text fpsText;
    public Text scoreText;

    public RectTransform healthbarMask;
    public RectTransform energybarMask;
    public RectTransform forceBar;

    public GameObject gameEndGroup;
    public GameObject levelCompleteGroup;

    public float FPSUpdateRate = 0.5f;

    float targetHealth;
    float targetEnergy;

    private bool smoothingEnergy;
    private bool smoothingHealth;

    private Coroutine healthRoutine;

    WaitForSeconds fpsUpdate;

    void Awake()
    {
        fpsUpdate = new WaitForSeconds(FPSUpdateRate);
        ui = GetComponent<UIManager>();
        StartCoroutine(UpdateFPS());
    }

    public void SetHealth(float healthPercent)
    {
        // Stops a running ease so that only one coroutine writes the health bar's scale.
        if (smoothingHealth && healthRoutine != null)
            this.StopCoroutine(healthRoutine);

        targetHealth = healthPercent;
        healthRoutine = this.StartCoroutine(smoothHealthbar());
    }

    public void showLevelCompleteScreen()
    {
        levelCompleteGroup.SetActive(true);
    }

    public void SetEnergy(float energyPercent)
    {
        energybarMask.localScale = new Vector2(energybarMask.localScale.x, energyPercent);
    }

	IEnumerator smoothHealthbar()
    {
        float currentHealth = healthbarMask.localScale.y;
        WaitForEndOfFrame wf = new WaitForEndOfFrame();

        // Eases only while the bar is more than 0.005 above the target; if health rises, the bar
        // stays as it is.
        while (currentHealth >= targetHealth + 0.005f)
        {
            smoothingHealth = true;
            // A Lerp factor of deltaTime·2 closes about 3% of the remaining gap per frame at 60
            // fps.
            healthbarMask.localScale = new Vector2(healthbarMask.localScale.x, Mathf.Lerp(healthbarMask.localScale.y, targetHealth, Time.deltaTime*2));
            currentHealth = healthbarMask.localScale.y;
            yield return wf;
        }

        currentHealth = targetHealth;
        smoothingHealth = false;
    }

    public void SetForceBarValue(float value)
    {
        forceBar.GetComponent<Image>().color = Color.Lerp(Color.yellow, Color.red, value);
        forceBar.localScale = new Vector3(forceBar.localScale.x, value);
    }

    IEnumerator UpdateFPS()
    {
        fpsText.text = (1/Time.unscaledDeltaTime).ToString("F0") + " FPS";
        yield return fpsUpdate;
        StartCoroutine(UpdateFPS());
    }

    public void UpdateScore(int score)        
    {
        scoreText.text = "Score: " + score;
    }

    public void showGameEndScreen()
    {
        gameEndGroup.SetActive(true);
    }

    public bool isHoveredOnGrab;
    /// <summary>
    /// Static, so every instance shares the holding state; it turns on only if the grab control is
    /// hovered when pressed.
    /// </summary>
    public static bool isHoldingGrab;

    public void PressedGrab()
    {
        if (isHoveredOnGrab)
        {
            isHoldingGrab = true;
        }
    }

    public void ReleasedGrab()
    {
        isHoldingGrab = false;
    }

    public void SetHover(bool hovering)
    {
        isHoveredOnGrab = hovering;
    }
}
