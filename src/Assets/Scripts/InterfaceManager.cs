/*
 * Drives the in-game HUD built from df widgets: it shows and hides panels, plays pop-up text
 * sprites, fills the objective checklist and passes on-screen button presses to GameManager. The
 * singleton is assigned only when startInterfaceManager runs, and that method reads
 * LevelData.instance, so LevelData has to be started first. ScoreManager calls SetCombo, EndCombo
 * and ShowTextMultiplier to push combo and score changes in, while the pause, end-screen and retry
 * methods call back into GameManager. Rows in ObjectiveEntries are matched to LevelData.Objectives
 * by index, and each row holds children named Description, Check and Star.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InterfaceManager : MonoBehaviour {
 
	public static InterfaceManager instance;
    public dfSprite Interface;
    public dfLabel ComboScore;
    public dfLabel C_Score;
    public dfLabel C_Multiplier;
    public dfLabel Score;
    public dfLabel ComboEnded;
    public dfLabel ComboEndText;
    public dfProgressBar Nitro;
    public dfSprite ObjectiveWindow;
    public dfLabel ObjectiveDescription;
    public dfSprite ObjectiveList;
    public dfSprite CompletedObjectives;
    public dfLabel CompletedObjectiveDescription;
    public dfButton CloseObjectiveList;
    public dfLabel Timer;
    public dfLabel TimesUp;
    public dfSprite PauseScreen;
    public dfSprite LoadingScreen;
    public GameObject HouseAd;
    public dfSprite EndScreen;
    public dfButton NextLevelButton;
   
    public dfSprite Text_Multiplier;
    public dfSprite Text_ObjectiveComplete;
    public dfSprite Text_Combo;
    public dfSprite Text_LevelUnlocked;
    public dfSprite Text_TimesUp;
    public dfSprite Text_UniqueStunt;

    public dfSprite V;
    public dfSprite A;
    public dfSprite S;
    public dfSprite C;
    public dfSprite O;
    public dfSprite g;
    public dfSprite a;
    public dfSprite m;
    public dfSprite e;
    public dfSprite s;

    /// <summary>
    /// Indexed in step with LevelData.instance.Objectives: every loop below uses the same i for
    /// both lists, so it needs at least as many entries as there are objectives.
    /// </summary>
    public List<dfLabel> ObjectiveEntries = new List<dfLabel>();

	/// <summary>
	/// Call once, after LevelData.startLevelData, because the last two lines read
	/// LevelData.instance; until this runs, instance stays unassigned.
	/// </summary>
	public void startInterfaceManager () {
		instance = this;

        ComboScore.IsVisible = false;

        ComboEnded.IsVisible = false;
        
        ObjectiveWindow.IsVisible = false;
        ObjectiveList.IsVisible = false;
        TimesUp.IsVisible = false;

        CompletedObjectives.IsVisible = false;

        EndScreen.IsVisible = false;
        NextLevelButton.IsVisible = false;

        LoadingScreen.IsVisible = false;

        Text_Multiplier.IsVisible = false;
        Text_ObjectiveComplete.IsVisible = false;
        Text_Combo.IsVisible = false;
        Text_LevelUnlocked.IsVisible = false;
        Text_TimesUp.IsVisible = false;
        Text_UniqueStunt.IsVisible = false;

        // Each pop-up tween grows its sprite from its design size to ten times that size, so a
        // 64x32 sprite tweens to 640x320; showText puts Size back to StartValue before every play.
        Text_Multiplier.GetComponent<dfTweenVector2>().StartValue = Text_Multiplier.Size;
        Text_Multiplier.GetComponent<dfTweenVector2>().EndValue = Text_Multiplier.Size * 10;

        Text_ObjectiveComplete.GetComponent<dfTweenVector2>().StartValue = Text_ObjectiveComplete.Size;
        Text_ObjectiveComplete.GetComponent<dfTweenVector2>().EndValue = Text_ObjectiveComplete.Size * 10;

        Text_Combo.GetComponent<dfTweenVector2>().StartValue = Text_Combo.Size;
        Text_Combo.GetComponent<dfTweenVector2>().EndValue = Text_Combo.Size * 10;

        Text_LevelUnlocked.GetComponent<dfTweenVector2>().StartValue = Text_LevelUnlocked.Size;
        Text_LevelUnlocked.GetComponent<dfTweenVector2>().EndValue = Text_LevelUnlocked.Size * 10;

        Text_TimesUp.GetComponent<dfTweenVector2>().StartValue = Text_TimesUp.Size;
        Text_TimesUp.GetComponent<dfTweenVector2>().EndValue = Text_TimesUp.Size * 10;

        Text_UniqueStunt.GetComponent<dfTweenVector2>().StartValue = Text_UniqueStunt.Size;
        Text_UniqueStunt.GetComponent<dfTweenVector2>().EndValue = Text_UniqueStunt.Size * 10;

        // Restores sprites for letters that LevelData.Load already read from PlayerPrefs.
        SetLetters(LevelData.instance.Vasco);
        SetLetters(LevelData.instance.Games);
	}

    /// <summary>
    /// Matches the goal by ID against the two stored goals and switches each collected letter's
    /// sprite to its collected variant. Sprites are only ever switched on here, never back, and a
    /// goal matching neither ID changes nothing.
    /// </summary>
    public void SetLetters(LevelData.PersistantGoal goal)
    {
        if (goal.ID == LevelData.instance.Vasco.ID)
        {
            if (goal.Letter1Collected) V.SpriteName = "V_vol";
            if (goal.Letter2Collected) A.SpriteName = "A_vol";
            if (goal.Letter3Collected) S.SpriteName = "S_vol";
            if (goal.Letter4Collected) C.SpriteName = "C_vol";
            if (goal.Letter5Collected) O.SpriteName = "O_vol";
        }
        else if (goal.ID == LevelData.instance.Games.ID)
        {
            if (goal.Letter1Collected) g.SpriteName = "G_vol";
            if (goal.Letter2Collected) a.SpriteName = "A2_vol";
            if (goal.Letter3Collected) m.SpriteName = "M_vol";
            if (goal.Letter4Collected) e.SpriteName = "E_vol";
            if (goal.Letter5Collected) s.SpriteName = "S2_vol";
        }
    }

    public void Unstuck()
    {
        GameManager.instance.ResetCarPosition();
        // Closing the pause also restores Time.timeScale to 1.
        ClosePause(); 
    }

    public void UpdateNitroBar()
    {
        // nitro is the amount used, so the bar value works out to Nitro / maxNitro: with a max of
        // 100 and 25 left, 1 - 75/100 = 0.25.
        float nitro = GameManager.instance.maxNitro - GameManager.instance.CurrentCar.Nitro;
        Nitro.Value = 1 - (nitro / GameManager.instance.maxNitro);
    }

    public void ShowAd() {

        if (!System.Convert.ToBoolean(PlayerPrefs.GetInt("Ads", 1)))
        {
            return;
        }
	}

    /// <summary>
    /// Clears the check and star on rows finished this level so SetEndScreen can animate them from
    /// empty; rows completed in earlier levels keep their state.
    /// </summary>
    public void ShowEndScreen()
    {
        for (int i = 0; i < LevelData.instance.Objectives.Count; i++)
        {
            if (LevelData.instance.Objectives[i].CompletedThisLevel){ 
                ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>().IsVisible = false;
                ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>().FillAmount = 0;
                ObjectiveEntries[i].transform.FindChild("Star").GetComponent<dfSprite>().SpriteName = "Star_empty";
            }
        }
        ObjectiveList.IsVisible = true;

        // The reveal runs as a coroutine, so this returns at once and the end screen appears later
        // through ContinueEndScreen.
        StartCoroutine(SetEndScreen());
    }

    public void ShowLevelUnlocked()
    {
        NextLevelButton.IsVisible = true;
        ShowTextLevelUnlocked();
    }

    public void Retry()
    {
        // With the Ads pref at 0 the retry runs at once; otherwise DoRetry is passed as a callback
        // to LoadingScreen.Instance.LoadFake. An unset pref counts as 1.
        if (!System.Convert.ToBoolean(PlayerPrefs.GetInt("Ads", 1)))
        {
            DoRetry();
        }
        else
        {
            WelnoliaLoadingScreen.LoadingScreen.Instance.LoadFake(DoRetry);
        }
    }

    void DoRetry()
    {
        GameManager.instance.Retry();
        EndScreen.IsVisible = false;
        ObjectiveList.IsVisible = false;
    }

    public void Quit()
    {
        GameManager.instance.Quit();
        EndScreen.IsVisible = false;
        ObjectiveList.IsVisible = false;
    }

    public void NextLevel()
    {
        Debug.Log("DoNextLevel");
        LoadingScreen.IsVisible = true;
        // Picks the level after the current one in Account.instance.LevelLayout, wrapping with
        // modulo: with three levels, index 2 gives (2+1)%3 = 0. A name missing from the list gives
        // IndexOf -1, so the first level loads.
        Application.LoadLevelAsync(Account.instance.LevelLayout[(Account.instance.LevelLayout.IndexOf(LevelData.instance.Name) + 1) % Account.instance.LevelLayout.Count]);
    }

    /// <summary>
    /// Reveals this level's newly completed objectives one at a time. Each check fills in steps of
    /// 0.05 every 0.01 s, about 20 steps, and 0.1 s later its star turns full; after a final 0.5 s
    /// the end screen appears. All of these waits use scaled time.
    /// </summary>
    IEnumerator SetEndScreen()
    {
        CloseObjectiveList.IsVisible = false;

        int i = 0;

        yield return new WaitForSeconds(0.5f);

        while (i < LevelData.instance.Objectives.Count)
        {
            if (LevelData.instance.Objectives[i].CompletedThisLevel)
            {
                dfSprite sprite = ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>();
                sprite.IsVisible = true;
                sprite.FillAmount = 0;
                while (sprite.FillAmount < 1)
                {
                    // Do scratching

                    sprite.FillAmount += 0.05f;

                    yield return new WaitForSeconds(0.01f);
                }

                yield return new WaitForSeconds(0.1f);

                ObjectiveEntries[i].transform.FindChild("Star").GetComponent<dfSprite>().SpriteName = "Star_full";
            }

            i++;
        }

        // everything is unveiled. Close 
        yield return new WaitForSeconds(0.5f);

        ContinueEndScreen();

        yield return 0;
    }

    public void ContinueEndScreen()
    {
        EndScreen.IsVisible = true;
    }

    public void SetShowObjectiveDescription(string text)
    {
        ObjectiveDescription.Text = text + "!";
    }

    public void SetShowCompletedObjectiveDescription(string text)
    {
        CompletedObjectiveDescription.Text = text + "!";
    }

    public void SkipShowObjectives()
    {
        GameManager.instance.StopShowObjectives();
    }

    /// <summary>
    /// Fills each row's description and marks rows completed in any saved session, but leaves the
    /// check's FillAmount unchanged; SetCompletedObjectives also forces it to 1.
    /// </summary>
    public void SetObjectiveEntries()
    {
        for (int i = 0; i < LevelData.instance.Objectives.Count; i++)
        {
            ObjectiveEntries[i].transform.FindChild("Description").GetComponent<dfLabel>().Text = LevelData.instance.Objectives[i].Description;

            if (LevelData.instance.Objectives[i].Completed)
            {
                ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>().IsVisible = true;
                ObjectiveEntries[i].transform.FindChild("Star").GetComponent<dfSprite>().SpriteName = "Star_full";
            }
        }
    }

    public void SetCompletedObjectives()
    {
        for (int i = 0; i < LevelData.instance.Objectives.Count; i++)
        {
            if (LevelData.instance.Objectives[i].Completed)
            {
                dfSprite sprite = ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>();
                sprite.IsVisible = true;
                sprite.FillAmount = 1;
                ObjectiveEntries[i].transform.FindChild("Star").GetComponent<dfSprite>().SpriteName = "Star_full";
            }
        }
    }

    public void ScratchObjectives()
    {
        for (int i = 0; i < LevelData.instance.Objectives.Count; i++)
        {
            if (LevelData.instance.Objectives[i].Completed)
            {
                // One coroutine per completed objective, all running side by side; starting them
                // by name lets them be stopped by that name.
                StartCoroutine("ScratchObjective", ObjectiveEntries[i].transform.FindChild("Check").GetComponent<dfSprite>());
            }
        }
    }

    IEnumerator ScratchObjective(dfSprite sprite)
    {
        sprite.FillAmount = 0;
        while (sprite.FillAmount < 1)
        {
            // Do scratching
        
            sprite.FillAmount += 0.05f;

            yield return new WaitForSeconds(0.01f);
        }

        // Star is a sibling of Check, so it is found through the check's parent.
        sprite.transform.parent.transform.FindChild("Star").GetComponent<dfSprite>().SpriteName = "Star_full";

        // everything is unveiled. Close 
        yield return 0;
    }

    public void CloseObjectivesList()
    {
        // The same close button covers both cases: while paused it only unpauses; otherwise it
        // hides the list, shows the HUD and starts the run through GameManager.
        if (PauseScreen.IsVisible)
        {
            ClosePause(); 
        }
        else{
            ObjectiveList.IsVisible = false;
            Interface.IsVisible = true;
            GameManager.instance.StartRun();
        }
    }

    public void SetCombo(int comboScore, int multiplier)
    {
        ComboScore.IsVisible = true;

        C_Score.Text = comboScore.ToString();
        C_Multiplier.Text = multiplier.ToString();
    }

    public void EndCombo(int score)
    {
        ComboScore.IsVisible = false;

        // Stopping by name and then restarting resets the 3-second hide timer when combos end in
        // quick succession; this works only because the coroutine is started by its string name.
        StopCoroutine("CloseComboEndText");

        ComboEnded.IsVisible = true;

        ComboEndText.Text = score.ToString();

        StartCoroutine("CloseComboEndText");

        ShowTextCombo();
        
        // SetScore reads ScoreManager.Score, which ScoreManager.EndCombo updates before calling
        // here, so the total shown already includes this combo.
        SetScore();
    }

    IEnumerator CloseComboEndText()
    {
        yield return new WaitForSeconds(3);

        ComboEnded.IsVisible = false;
    }

    public void SetScore()
    {
        Score.Text = ScoreManager.instance.Score.ToString();
    }

    public void EndRun()
    {
        ClosePause();
        GameManager.instance.EndRun();
    }

    public void OpenPause()
    {
        // Acts only once the timer has started, and toggles, so a second call closes the pause.
        // Setting timeScale to 0 also stalls every WaitForSeconds coroutine in this class until
        // ClosePause sets it back to 1.
        if (GameManager.instance.startTimer)
        {
            if (PauseScreen.IsVisible)
            {
                ClosePause();
            }
            else
            {
                // Marks completed rows as fully checked so the list is up to date while paused.
                SetCompletedObjectives();
                ObjectiveList.IsVisible = true;
                PauseScreen.IsVisible = true;
                HouseAd.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }

    public void ClosePause()
    {
        ObjectiveList.IsVisible = false;
        PauseScreen.IsVisible = false;
        HouseAd.SetActive(false);
        Time.timeScale = 1;
    }

    public void ShowTextMultiplier()
    {
        StartCoroutine("showText", Text_Multiplier);
    }

    public void ShowTextUniqueStunt()
    {
        StartCoroutine("showText", Text_UniqueStunt);
    }


    public void ShowTextObjectiveComplete()
    {
        StartCoroutine("showText", Text_ObjectiveComplete);
    }

    public void ShowTextCombo()
    {
        StartCoroutine("showText", Text_Combo);
    }

    public void ShowTextLevelUnlocked()
    {
        StartCoroutine("showText", Text_LevelUnlocked);
    }

    public void ShowTextTimesUp()
    {
        StartCoroutine("showText", Text_TimesUp);
    }

    /// <summary>
    /// Resets opacity and size so a repeated call starts fresh, then grows the sprite, holds it
    /// about one second past the grow tween, fades it out and hides it.
    /// </summary>
    IEnumerator showText(dfSprite sprite)
    {
        dfTweenVector2 sizeEffect = sprite.gameObject.GetComponent<dfTweenVector2>();
        dfTweenFloat opacityEffect = sprite.gameObject.GetComponent<dfTweenFloat>();
        
        sprite.Opacity = 1;
        sprite.Size = sizeEffect.StartValue;
        sprite.IsVisible = true;
        sizeEffect.Play();
        
        yield return new WaitForSeconds(1 + sizeEffect.Length);
        
        opacityEffect.Play();
        
        yield return new WaitForSeconds(opacityEffect.Length);

        sprite.IsVisible = false;
    }





    // ////////////////
    // BUTTON STUFF //
    // ////////////////
    public void ThrottlePressed()
    {
        // Button input is ignored until GameManager.startTimer is set.
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.throttleButtonInput = 1f;
    }

    //throttle released
    public void ThrottleReleased()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.throttleButtonInput = 0f;
    }


    //brake pressed
    public void BrakePressed()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.brakeButtonInput = 1f;
    }

    //brake released
    public void BrakeReleased()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.brakeButtonInput = 0f;
    }


    /// <summary>
    /// Steering is additive so opposite buttons cancel: holding left and right gives -1 + 1 = 0,
    /// and releasing left removes its -1, which leaves 1. Each press needs a matching release for
    /// the axis to return to 0.
    /// </summary>
    public void LeftPressed()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.steerAxisInput += -1f;
    }

    //left released
    public void LeftReleased()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.steerAxisInput -= -1f;
    }

    public void RightPressed()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.steerAxisInput += 1;
    }

    //right released
    public void RightReleased()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.playerAxis.steerAxisInput -= 1;
    }

    //nitro pressed
    public void NitroPressed()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.BoostNitro();
    }

    //nitro released
    public void NitroReleased()
    {
        if (GameManager.instance.startTimer)
            GameManager.instance.StopNitro();
    }
}
