using UnityEngine;

/// <summary>
/// Whenever an objective has to be collected, it spawns in with
/// one of these two scripts. Collectible or Destructible
/// This script manages the general completion of objectives, all three types
/// </summary>
public class ObjectiveItem : MonoBehaviour {
	
	//should be set by the Level Manager which spawns them
	public string ObjectiveID;
	/// <summary>
	/// Index into LevelData.instance.Objectives; it must be in range for Complete to count and
	/// score.
	/// </summary>
	public int ObjectiveIndex;

	public void Complete()
	{
		// An unset ID returns before any letter flag, counter or score changes.
		if(ObjectiveID == "")
        {
			Debug.LogError("Objective was not set up, cancelling");
			return;
		}
		
		#region ZENMEREX

		// Letters are identified by GameObject name. A name outside the list sets no flag but is
		// still counted and scored below.
		if(ObjectiveID == "ZENMEREX")
		{
			if(this.gameObject.name == "V")
            {
				LevelData.instance.Vasco.Letter1Collected = true;
			}
            else if (this.gameObject.name == "A")
            {
				// "A" and "S" also exist in the other word; ObjectiveID decides which set of flags
				// is written.
				LevelData.instance.Vasco.Letter2Collected = true;
            }
            else if(this.gameObject.name == "S")
            {
				LevelData.instance.Vasco.Letter3Collected = true;
			}
            else if (this.gameObject.name == "C")
            {
				LevelData.instance.Vasco.Letter4Collected = true;
            }
            else if(this.gameObject.name == "O")
            {
				LevelData.instance.Vasco.Letter5Collected = true;
            }

			InterfaceManager.instance.SetLetters(LevelData.instance.Vasco);
		}

		#endregion

		#region GAMES

		if (ObjectiveID == "GAMES")
		{
			if (this.gameObject.name == "G")
			{
				LevelData.instance.Games.Letter1Collected = true;
			}
			else if (this.gameObject.name == "A")
			{
				LevelData.instance.Games.Letter2Collected = true;
			}
			else if (this.gameObject.name == "M")
			{
				LevelData.instance.Games.Letter3Collected = true;
			}
			else if (this.gameObject.name == "E")
			{
				LevelData.instance.Games.Letter4Collected = true;
			}
			else if (this.gameObject.name == "S")
			{
				LevelData.instance.Games.Letter5Collected = true;
			}

			InterfaceManager.instance.SetLetters(LevelData.instance.Games);
		}

		#endregion

		//After collection, add to collection of gathered objectives
		LevelData.instance.Objectives[ObjectiveIndex].currentCollected += 1;

		//Award the objective points
		ScoreManager.instance.ScoreEarned(LevelData.instance.Objectives[ObjectiveIndex].IndividualPoints, ObjectiveID + " Letter");

		//Check if this completes the objective
		GameManager.instance.CheckObjective(LevelData.instance.Objectives[ObjectiveIndex]);
	}


}
