using UnityEngine;

/// <summary>
/// Simple trigger area within Stunt. Second branch of script
/// used for extra jumps (and technically, to complete, too)
/// </summary>
public class StuntTrigger : MonoBehaviour {
	
	//every stunt has a trigger component, handled for collisions between this trigger
	//and the vehicle to handle the stunts in/from the level
	public Stunt thisStunt;
	
	//Blurry, but extra's are implemented
	public bool isExtra;
	
	public void OnTriggerEnter(Collider other)
    {
		if(isExtra)
        {
			// Extra triggers never start or finish a run.
			thisStunt.DoExtra();
		
		}else
        {
            // A non-extra trigger both starts and finishes: the first entry starts the run, and
            // the next entry within the cooldown completes it.
            if (!thisStunt.didStart)
            {
                thisStunt.SetStart();
            }
            else
            {
                thisStunt.CompleteStunt();
            }
        }
	}
}
