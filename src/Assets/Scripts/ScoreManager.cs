/*
 * Keeps the running score and the current combo. Scoring events add to ComboScore and refresh the
 * HUD, and once ten seconds pass with no new points the combo is banked as ComboScore times
 * Multiplier.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
    
	public static ScoreManager instance;

	public int Score;

	public int Multiplier;
    public int ComboScore;
    float ComboStartTime;
    bool doingCombo = false;
    float ComboCooldown = 10f;

	void Start () {
        // Assigned in Start, so other objects must not call through instance before then.
        instance = this;
	}

    public void Update() {
        if (doingCombo && (ComboStartTime + ComboCooldown) < Time.time)
        {
            EndCombo();
        }
    }

    public void GiveDirectScore(int amount)
    {
        Score += amount;
    }

    public void GiveComboScore(int amount)
    {
        if (amount <= 0) return;

        // Adds points without raising the multiplier, only lifting it from 0 to 1 so the combo is
        // never banked at zero.
        if (Multiplier == 0) Multiplier = 1;

        ComboScore += amount;

        ComboStartTime = Time.time;

        doingCombo = true;

        InterfaceManager.instance.SetCombo(ComboScore, Multiplier);
    }

    public void ScoreEarned(int amount, string source) {
        if(amount <= 0) return;

        // Each call raises the multiplier by one, so a combo starting from 0 gets 1 on its first
        // call.
        Multiplier += 1;

        InterfaceManager.instance.ShowTextMultiplier();

        ComboScore += amount;

        ComboStartTime = Time.time;

        doingCombo = true;

        InterfaceManager.instance.SetCombo(ComboScore, Multiplier);
    }

    public void EndCombo()
    {
        if (!doingCombo)
            return;

        doingCombo = false;

        // For example, ComboScore 200 at Multiplier 3 banks 600. Score changes before the HUD call
        // because the HUD's SetScore reads it.
        Score += (ComboScore * Multiplier);

        InterfaceManager.instance.EndCombo(ComboScore * Multiplier);
        
        Multiplier = 0;
        ComboScore = 0;
        
        GameManager.instance.CheckScoreObjectives();
    }
}
