/*
 * Drives the level carousel. startLevelSelect restores the last played level plus each level's
 * progress and unlock flag from PlayerPrefs, CheckUnlocks adds unlocks earned by objectives, and
 * SetLevels draws the current level with wrapped neighbours. NextLevel and PreviousLevel step the
 * index and redraw; PlayLevel saves it and loads that level's scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class LevelSelect : MonoBehaviour
{
    //State
    public int currentLevel; 
    
    //UI
	public dfSprite PreviousLevelSprite;
    public dfSprite CurrentLevelSprite;
    public dfSprite NextLevelSprite;
	public dfLabel Name;
    public dfSprite Locked;
    public dfLabel Objectives;
    public dfSprite ComingSoon;
    public dfButton PlayButton;
    public dfSprite LoadingScreen;

    //Level settings
    public List<Level> Levels = new List<Level>();

    /// <summary>
    /// Per-level data edited in the inspector; ObjectivesCompleted and Unlocked are overwritten
    /// from PlayerPrefs when the menu opens.
    /// </summary>
    [Serializable]
    public class Level
    {
        //Name of level, name of sprite in UI, progress in level
        public string LevelName;
        public string SpriteName;
        public int ObjectivesCompleted;
        public int ObjectivesAmount;

        public bool Unlocked;
        public bool ComingSoon;
    }

    #region Level select

    public void startLevelSelect()
    {
        // Precondition: Levels is non-empty and the saved index is below Levels.Count, since
        // SetLevels indexes Levels with it directly.
        currentLevel = PlayerPrefs.GetInt("LastPlayedLevel", 0);
        for (int i = 0; i < Levels.Count; i++)
        {
            //LevelName ObjectivesCompleted initializes at 0
            Levels[i].ObjectivesCompleted = PlayerPrefs.GetInt(Levels[i].LevelName + "ObjectivesCompleted", 0);

            //Level 1 (i = 0) has below syntax, unlocked by default. All other levels have default setting of locked (0), unless unlocked.
            if (i == 0)
            {
                Levels[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Levels[i].LevelName + "Unlocked", 1));
            }
            else
            {
                Levels[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Levels[i].LevelName + "Unlocked", 0));
            }
        }
        // Runs after the PlayerPrefs reads so objective-earned unlocks are added on top; it only
        // sets flags to true.
        CheckUnlocks();
        SetLevels(currentLevel);
        LoadingScreen.IsVisible = false;
    }

    //Unlock by objectives
    void CheckUnlocks()
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            // Level i needs i times the per-level requirement; with 5 required and 12 completed,
            // levels 0, 1 and 2 pass and level 3 (15) stops the loop, leaving later levels as read
            // from PlayerPrefs.
            if ((i * Account.instance.ObjectivesRequiredPerLevel) <= Account.instance.CompletedObjectives)
            {
                Levels[i].Unlocked = true;
            }
            else { break; }
        }
    }

    public void PlayLevel()
    {
        PlayerPrefs.SetInt("LastPlayedLevel", currentLevel);
        LoadingScreen.IsVisible = true;
        StartCoroutine(loadlevel());
    }

    IEnumerator loadlevel()
    {
        // The level name doubles as the scene name to load.
        AsyncOperation async = Application.LoadLevelAsync(Levels[currentLevel].LevelName);
        yield return async;
    }

    public void SetLevels(int _currentLevel)
    {
        //Determine previous and next level (gets first level when at last or last when at first)
        int prevLevelID;
        // Neighbours wrap: with 4 levels, current 0 shows 3 as previous and current 3 shows 0 as
        // next.
        if (_currentLevel - 1 < 0)
        {
            prevLevelID = Levels.Count - 1;
        }
        else { prevLevelID = _currentLevel - 1; }

        int nextLevelID;
        if (_currentLevel + 1 == Levels.Count)
        {
            nextLevelID = 0;
        }
        else { nextLevelID = _currentLevel + 1; }


        //Set next, previous and current UI segments
        CurrentLevelSprite.SpriteName = Levels[_currentLevel].SpriteName;
        PreviousLevelSprite.SpriteName = Levels[prevLevelID].SpriteName;
        NextLevelSprite.SpriteName = Levels[nextLevelID].SpriteName;

        currentLevel = _currentLevel;
        
		// Adding space to level names where there is a capital. (LikethisIsNameofLevel)
		string TempSpaceNames = Levels[currentLevel].LevelName;
        char[] chars = TempSpaceNames.ToCharArray();
        // Starts at 1 to skip the leading capital and stops after the first insert, so only one
        // space is added: CityNightRun becomes City NightRun.
        for (int i = 1; i < chars.Length; i++)
        {
            if (Char.IsUpper(chars[i]))
            {
                TempSpaceNames = TempSpaceNames.Insert(i, " ");
                break;
            }
        }
		
		//Write names + determine if level is unlocked
        Name.Text = TempSpaceNames;
       
	    Locked.IsVisible = !Levels[currentLevel].Unlocked;

        if (Levels[currentLevel].Unlocked)
        {
            Objectives.Text = Levels[currentLevel].ObjectivesCompleted + "/" + Levels[currentLevel].ObjectivesAmount + " Objectives";
        }
        else
        {
            // Shows the gap to the objective threshold; for level 3 with 5 per level and 12
            // completed it reads Complete 3 more objectives.
            Objectives.Text = "Complete " + ((currentLevel * Account.instance.ObjectivesRequiredPerLevel) - Account.instance.CompletedObjectives).ToString() + " more objectives";
        }

        //Disable play button until unlocked
        PlayButton.IsEnabled = Levels[currentLevel].Unlocked;

        // Reset first because the sprite is shared across levels; a coming-soon level disables
        // Play even when unlocked.
        ComingSoon.IsVisible = false;
        if (Levels[currentLevel].ComingSoon)
        {
            ComingSoon.IsVisible = true;
            PlayButton.Disable();
        }
    }


    public void NextLevel()
    {
        int nextLevel;
        if (currentLevel + 1 == Levels.Count)
        {
            nextLevel = 0;
        }
        else { nextLevel = currentLevel + 1; }

        SetLevels(nextLevel);
    }

    public void PreviousLevel()
    {
        int prevLevel;
        if (currentLevel - 1 < 0)
        {
            prevLevel = Levels.Count - 1;
        }
        else { prevLevel = currentLevel - 1; }

        SetLevels(prevLevel);
    }



    #endregion
}
