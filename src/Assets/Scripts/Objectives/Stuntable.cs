using UnityEngine;

/// <summary>
/// objective script with unique stuntable objective
/// </summary>
public class Stuntable : ObjectiveItem {

    private bool alreadyDone;
    
    public void checkComplete()
    {
        // Complete runs once per instance. Later completions still score in Stunt but add nothing
        // to the objective.
        if (!alreadyDone)
        {
            Complete();
            alreadyDone = !alreadyDone;
            InterfaceManager.instance.ShowTextUniqueStunt();
        }
    }
}
