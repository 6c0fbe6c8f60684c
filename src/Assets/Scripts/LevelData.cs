/*
 * Holds the current level's objectives and two letter-collection goals, and saves their progress
 * in PlayerPrefs under keys prefixed with the level Name. startLevelData loads the saved state
 * before assigning the singleton, and InterfaceManager reads the goals after that. Save writes
 * each Completed flag, both goals' letters and a count of completed objectives; Load restores only
 * the flags and letters.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData : MonoBehaviour {


	public static LevelData instance;
	public string Name;

	[System.Serializable]
	public class Objective
	{
		public string ID;
		public string Description;
		public int ObjectivePoints;
		public int IndividualPoints;
		public GameObject Item;
		public int Amount;
		/// <summary>
		/// LoadLetters adds to this for each saved letter instead of assigning it, so it counts on
		/// top of whatever value it already held.
		/// </summary>
		public int currentCollected;
		public bool Completed;
		public bool CompletedThisLevel;
	}

	public List<Objective> Objectives = new List<Objective>();

	[System.Serializable]
	public class PersistantGoal
	{
		public string ID;
		public bool Letter1Collected;
		public bool Letter2Collected;
		public bool Letter3Collected;
		public bool Letter4Collected;
		public bool Letter5Collected;
	}

	public PersistantGoal Vasco;
	public PersistantGoal Games; 
	
	int ObjectivesCompleted;

	// Use this for initialization
	public void startLevelData () {
		Load();

		instance = this;
	}
	
	public void Save () {

		ObjectivesCompleted = 0;
		for (int i = 0; i < Objectives.Count; i++)
		{
			// Keys are Name + objective ID, so different levels can reuse objective IDs; bools are
			// stored as 0 or 1.
			PlayerPrefs.SetInt(Name + Objectives[i].ID, System.Convert.ToInt32(Objectives[i].Completed));

			if (Objectives[i].Completed)
			    ObjectivesCompleted++;
		}

		SaveLetters(Vasco);
		SaveLetters(Games);

		PlayerPrefs.SetInt(Name + "ObjectivesCompleted", ObjectivesCompleted);
	}

	public void Load () {

		for (int i = 0; i < Objectives.Count; i++)
		{
			Objectives[i].Completed = System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + Objectives[i].ID, 0));
		}

		// Each goal's letters count toward a fixed objective, index 4 for the first goal and 5 for
		// the second, so Objectives needs at least six entries.
		LoadLetters(Vasco, 4);
		LoadLetters(Games, 5);
	}


	public void SaveLetters(PersistantGoal goal)
	{
		PlayerPrefs.SetInt(Name + goal.ID + "Letter1Collected", System.Convert.ToInt32(goal.Letter1Collected));
		PlayerPrefs.SetInt(Name + goal.ID + "Letter2Collected", System.Convert.ToInt32(goal.Letter2Collected));
		PlayerPrefs.SetInt(Name + goal.ID + "Letter3Collected", System.Convert.ToInt32(goal.Letter3Collected));
		PlayerPrefs.SetInt(Name + goal.ID + "Letter4Collected", System.Convert.ToInt32(goal.Letter4Collected));
		PlayerPrefs.SetInt(Name + goal.ID + "Letter5Collected", System.Convert.ToInt32(goal.Letter5Collected));
	}
	/// <summary>
	/// A saved 1 sets the letter to true and adds one to that objective's count; a missing or 0 key
	/// leaves the flag as it was.
	/// </summary>
	public void LoadLetters(PersistantGoal goal, int objectiveIndex)
	{
		if (System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + goal.ID + "Letter1Collected", 0))) {goal.Letter1Collected = true; Objectives[objectiveIndex].currentCollected += 1;}
		if (System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + goal.ID + "Letter2Collected", 0))) {goal.Letter2Collected = true; Objectives[objectiveIndex].currentCollected += 1;}
		if (System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + goal.ID + "Letter3Collected", 0))) {goal.Letter3Collected = true; Objectives[objectiveIndex].currentCollected += 1;}
		if (System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + goal.ID + "Letter4Collected", 0))) {goal.Letter4Collected = true; Objectives[objectiveIndex].currentCollected += 1;}
		if (System.Convert.ToBoolean(PlayerPrefs.GetInt(Name + goal.ID + "Letter5Collected", 0))) {goal.Letter5Collected = true; Objectives[objectiveIndex].currentCollected += 1;}
	}
}
