/*
 * Runs level flow and slow motion for the scene. CreateSlowMotion allows one slowmotion coroutine
 * at a time, which eases the time scale down, holds it, then eases it back. Player death and level
 * completion each show a UI screen and start a four-second coroutine that reloads the scene or
 * loads the next one. The shared gameEnded flag lets only the first of them through.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// For useful calls from anywhere in game
    /// </summary>
    public static GameManager gameManager;

    /// <summary>
    /// Contains bones that stickman uses
    /// </summary>
    public static StickmanPart rootStickmanBone;

    AudioSource audioSource;

    public AudioClip slowmoIn, slowmoOut;

    bool gameEnded;

    bool slowmoGoes;
    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so the static event does not keep
        // calling a disabled or destroyed manager.
        Stickman.OnPlayerDeath += OnPlayerDeath;
    }

    void OnDisable()
    {
        Stickman.OnPlayerDeath -= OnPlayerDeath;
    }
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        Time.timeScale = 1;
        gameManager = GetComponent<GameManager>();
        // Needs an object tagged Player that carries StickmanPart; without one this line throws.
        rootStickmanBone = GameObject.FindGameObjectWithTag("Player").GetComponent<StickmanPart>();

    }
    public void CreateSlowMotion(float speed, float time, float transitionTime = -1)
    {
        if (!slowmoGoes)
        {
            slowmoGoes = true;
            StartCoroutine(slowmotion(speed, time, transitionTime));
        }
    }

    IEnumerator slowmotion(float _speed, float _time, float _transitionTime = -1)
    {
        float startSpeed = Time.timeScale;
        audioSource.PlayOneShot(slowmoIn);
        if (_transitionTime > 0)
        {
            float t = 0;
            while (t <= 1.0f)
            {
                // Unscaled time keeps transitionTime in real seconds while the scale drops: a
                // value of 0.5 gives a ramp of about half a second.
                t += Time.unscaledDeltaTime / _transitionTime;
                Time.timeScale = Mathf.Lerp(startSpeed, _speed, t);
                yield return new WaitForEndOfFrame();
            }
        }
        Time.timeScale = _speed;
        // WaitForSeconds runs on scaled time, so multiplying by _speed turns _time into real
        // seconds: speed 0.25 and time 2 wait 0.5 scaled seconds, about 2 real seconds.
        yield return new WaitForSeconds(_time * _speed);

        if (_time > slowmoIn.length + slowmoOut.length)
        {
            audioSource.PlayOneShot(slowmoOut);
        }

        if (_transitionTime > 0)
        {
            float t = 0;
            while (t <= 1.0f)
            {
                t += Time.unscaledDeltaTime / _transitionTime;
                Time.timeScale = Mathf.Lerp(_speed, startSpeed, t);
                yield return new WaitForEndOfFrame();
            }
        }
        Time.timeScale = startSpeed;
        slowmoGoes = false;
    }

    public void OnPlayerDeath()
    {
        if (!gameEnded)
        {
            // Stopping slow motion and going back to normal speed keeps it from stretching the
            // 4-second wait in endGame.
            StopCoroutine("slowmotion");
            Time.timeScale = 1f;
            StartCoroutine(endGame());
            UIManager.ui.showGameEndScreen();
        }
    }

    public void LevelCompleted()
    {
        if (!gameEnded)
        {
            UIManager.ui.showLevelCompleteScreen();
            StartCoroutine(gameCompleted());
        }
    }

    IEnumerator gameCompleted()
    {
        gameEnded = true;
        Debug.Log("Loading scene # " + Mathf.Clamp(SceneManager.GetActiveScene().buildIndex + 1, 0, SceneManager.sceneCountInBuildSettings - 1));
        yield return new WaitForSeconds(4f);
        // Clamping keeps the index valid: with 5 scenes, index 4 loads clamp(5, 0, 4) = 4, which
        // reloads the last scene.
        SceneManager.LoadScene(Mathf.Clamp((SceneManager.GetActiveScene().buildIndex + 1) , 0 , SceneManager.sceneCountInBuildSettings - 1));
    }

    IEnumerator endGame()
    {
        // StartCoroutine runs this up to the first yield at once, so gameEnded is already true
        // when the caller returns.
        gameEnded = true;
        yield return new WaitForSeconds(4f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
