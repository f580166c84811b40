/*
 * Drives the main menu. On Start it seeds each level's saved state in PlayerPrefs under keys
 * "level1", "level2" and so on, then reads them into levels. For any level whose value is above
 * zero it hides the first two children of that level's button. If no object is tagged AdManager,
 * it creates one persistent ad manager. LoadLevel opens only levels with a value above zero, and
 * the level-select toggle swaps menus by animation, blocking further toggles for 1.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour {

    public Animator mainMenuRoot;
    public Animator levelSelectRoot;

    public bool cheatMode;

    public bool levelSelectToggled;
    public bool changingMenu;

    public Transform levelButtonsHolder;

    public Transform adManagerPrefab;
    
	public List<int> levels;

    private void GetLevelsInfo()
    {
        // Seeds keys for build indices 1 to count-2 only: a missing key becomes 0, or every key
        // becomes 2 in cheat mode; level1 is then forced to 2 so the first level always opens.
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings - 1; i++)
        {
            if (!cheatMode)
            {
                if (PlayerPrefs.GetInt("level" + i, -1) == -1)
                {
                    PlayerPrefs.SetInt("level" + i, 0);
                }
            }
            else
            {
                PlayerPrefs.SetInt("level" + i, 2);
            }
        }
        PlayerPrefs.SetInt("level1", 2);

        // Entry i-1 of levels holds the value for build index i, which matches the index - 1
        // lookup in LoadLevel.
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            levels.Add(PlayerPrefs.GetInt("level" + i, 0));
            Debug.Log("level" + i + " = " + levels[i - 1]);
        }
    }

    /// <summary>
    /// Удалить прогресс
    /// </summary>
    public void DeleteSave()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private void SetUpLevelsMenu()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            Transform buttonTransform = levelButtonsHolder.GetChild(i);

            if (levels[i] > 0)
            {
                buttonTransform.GetChild(0).gameObject.SetActive(false);
                buttonTransform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void ShowInterstitial()
    {
        AdManager.manager.ShowInterstitial();
    }
		
	void Start()
	{
		GetLevelsInfo();
		
        SetUpLevelsMenu();

        if (!GameObject.FindGameObjectWithTag("AdManager"))
        {
            Transform t = Instantiate(adManagerPrefab, Vector3.zero, Quaternion.identity) as Transform;
            DontDestroyOnLoad(t.gameObject);
        }
	}

    public void ToggleLevelScelect()
    {
        if (changingMenu)
        {
            return;
        }

        changingMenu = true;
        levelSelectToggled = !levelSelectToggled;
        if (levelSelectToggled)
        {
            mainMenuRoot.Play("mainMenuHide");
            levelSelectRoot.Play("mainMenuHide");
        }
        else
        {
            mainMenuRoot.Play("mainMenuShow");
            levelSelectRoot.Play("mainMenuShow");
        }

        // Clears changingMenu after 1.2 s, so a quick second toggle can't start another animation
        // mid-transition.
        StartCoroutine(runMethod( () => {changingMenu = false;} , 1.2f));
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void LoadLevel(int index)
    {
        if (levels[index - 1] > 0)
        {
            PlayerPrefs.SetInt("levelID", index);
            SceneManager.LoadScene(index);
        }
    }

    IEnumerator runMethod(Action method, float time)
    {
        yield return new WaitForSeconds(time);
        if (method != null)
        {
            method();
        }
    }
}
