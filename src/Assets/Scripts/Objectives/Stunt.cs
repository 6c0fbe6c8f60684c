using UnityEngine;

/// <summary>
/// Stunt script, the actually completable stunt itself
/// </summary>
public class Stunt : MonoBehaviour {

    public bool didStart;
    private float timer = -50; //time the stunt was started
    public float Cooldown;

    public bool extraHit;
    public bool mandatoryExtra;
    public int extraPoints;

    public int Points;


    public void Update()
    {
        // A started run expires Cooldown seconds after its start and clears both flags. Example:
        // started at 10 with Cooldown 4, it resets once time passes 14.
        if (didStart && timer + Cooldown < Time.time)
        {
            didStart = false;
            extraHit = false;
        }
    } 

    public void DoExtra()
    {
        // An extra counts only while a run is started.
        if (didStart)
        {
            extraHit = true;
        }
    }

    public void SetStart()
    {
        timer = Time.time;
        didStart = true;
    }




    // function CompleteStunt()
    //
    //Current process for every jump, does start correspond to end? check extra.
    //Then finalize jump. If extra was needed and not hit, nothing is given.
    //Give points. All dependant on scoremanager and in-game based score stuff
    //next, check for the rare ObjectiveItem attached
    public void CompleteStunt()
    {
        //possibilities
        if (!didStart) { return; }
        // Returns without clearing didStart, so the run stays open until the cooldown resets it.
        if (mandatoryExtra && !extraHit) { return;}
        // A completion in the same frame that started the run is ignored.
        if (timer == Time.time) { return; }


        didStart = false;
        extraHit = false;

        ScoreManager.instance.ScoreEarned(Points, "Special Jump");

        // Only stunts that also carry Stuntable feed an objective; others just score.
        if (GetComponent<Stuntable>() != null)
        {
            GetComponent<Stuntable>().checkComplete();
        }

    }


}
