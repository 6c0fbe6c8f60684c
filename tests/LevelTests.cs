// Tests of a stunt level: start, run and timer, driving, nitro, air time, combos, letters, stunts, resets, pause and the end.
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test builds a new instance, so the constructor's Fresh call gives every test a reset
/// engine, empty PlayerPrefs and the garage scene before anything runs.
/// </summary>
public class LevelTests
{
    public LevelTests()
    {
        Fresh();
    }

    /// <summary>
    /// These getters read the singletons on every use, so after a scene reload they return the new
    /// instances; the Retry test compares them across a reload for this reason.
    /// </summary>
    static GameManager Game { get { return GameManager.instance; } }
    static InterfaceManager UI { get { return InterfaceManager.instance; } }
    static ScoreManager Score { get { return ScoreManager.instance; } }

    static void EndRun()
    {
        // The 20-second wait lets the end-of-run screens finish before the test reads saved prefs
        // or money.
        Do("InterfaceManager.OpenPause", "InterfaceManager.EndRun", "wait 20");
    }

    [Fact]
    public void StartsWithSavedProgressAndTheUpgradedCar()
    {
        PlayerPrefs.SetInt("RookiePowerUpgrade", 5);
        PlayerPrefs.SetInt("DesertValleyScore1", 1);
        PlayerPrefs.SetInt("DesertValleyZENMEREXLetter1Collected", 1);
        // Fresh has already opened the scenes with no prefs, so they are reopened here to load the
        // three values just set.
        Scenes.Open();
        Do("Garage.Race", "LevelSelect.PlayLevel");
        // Expects a base power of 270 plus 20 per upgrade level: with level 5 that is 370.
        Assert.Equal(270 + 5 * 20, Game.playerMotor.maxPower);
        Assert.Equal(Game.Player.transform, Game.objectiveCamera.target);
        Assert.Equal("V_vol", UI.V.SpriteName);
        // Objective index 4 is the letter objective, so the saved first letter counts as 1
        // collected.
        Assert.Equal(1, LevelData.instance.Objectives[4].currentCollected);
        Assert.True(UI.ObjectiveWindow.IsVisible && !UI.Interface.IsVisible);
        Assert.Equal("Score 15000 points!", UI.ObjectiveDescription.Text);
        Do("InterfaceManager.SkipShowObjectives", "wait 1");
        Assert.True(UI.ObjectiveList.IsVisible && !UI.ObjectiveWindow.IsVisible);
        // The saved score for objective 1 shows as a full star on the first entry, while the next
        // entry stays empty.
        Assert.Equal("Star_full", Child(UI.ObjectiveEntries[0], "Star").SpriteName);
        Assert.Equal("Star_empty", Child(UI.ObjectiveEntries[1], "Star").SpriteName);
    }

    [Fact]
    public void ObjectivesIntroEndsByItself()
    {
        // Without skipping, the intro is expected to hand over to the objective list within 16
        // seconds.
        Do("Garage.Race", "LevelSelect.PlayLevel", "wait 16");
        Assert.True(UI.ObjectiveList.IsVisible && !UI.ObjectiveWindow.IsVisible);
    }

    [Fact]
    public void RunCountsDownTwoMinutes()
    {
        Run();
        Assert.True(Game.startTimer && UI.Interface.IsVisible);
        Do("wait 0.5");
        // The two-minute timer shows whole seconds left, rounded down: 119.5 left shows 1:59.
        Assert.Equal("1:59", UI.Timer.Text);
        Do("wait 119.5");
        Assert.False(Game.startTimer);
        Assert.True(UI.Text_TimesUp.IsVisible);
    }

    [Fact]
    public void DrivingButtonsWorkOnlyWhileTheRunIsOn()
    {
        // Throttle pressed while the objectives are still up must not register.
        Do("Garage.Race", "LevelSelect.PlayLevel", "InterfaceManager.ThrottlePressed", "InterfaceManager.SkipShowObjectives");
        Assert.Equal(0, Game.playerAxis.throttleButtonInput);
        Do("InterfaceManager.CloseObjectivesList", "InterfaceManager.ThrottlePressed", "InterfaceManager.BrakePressed", "InterfaceManager.LeftPressed");
        Assert.Equal(1, Game.playerAxis.throttleButtonInput);
        Assert.Equal(1, Game.playerAxis.brakeButtonInput);
        Assert.Equal(-1, Game.playerAxis.steerAxisInput);
        Do("InterfaceManager.LeftReleased", "InterfaceManager.RightPressed", "InterfaceManager.ThrottleReleased", "InterfaceManager.BrakeReleased");
        Assert.Equal(1, Game.playerAxis.steerAxisInput);
        // A sum of 0 shows that both throttle and brake were released.
        Assert.Equal(0, Game.playerAxis.throttleButtonInput + Game.playerAxis.brakeButtonInput);
    }

    [Fact]
    public void NitroBoostsBurnsStopsAndRefills()
    {
        Run();
        Do("InterfaceManager.NitroPressed", "wait 0.2");
        float left = Game.CurrentCar.Nitro;
        // Nitro starts at 10, and the gauge shows the fraction of that, so more than 0.5 burned in
        // 0.2 seconds puts it below 9.5 and below 0.95.
        Assert.True(left < 9.5f && UI.Nitro.Value < 0.95f);
        Assert.True(Game.playerRigidbody.velocity.z > 0);
        Do("InterfaceManager.NitroReleased", "wait 0.2");
        // Refill is slow: under 0.1 gained in 0.2 seconds, yet 25 seconds is enough to reach
        // maxNitro.
        Assert.True(Game.CurrentCar.Nitro > left && Game.CurrentCar.Nitro < left + 0.1f);
        Do("wait 25");
        Assert.Equal(Game.maxNitro, Game.CurrentCar.Nitro);
        Assert.Equal(1, UI.Nitro.Value);
    }

    [Fact]
    public void NitroRefusesInTheAirAndAtSixty()
    {
        Run();
        // Flags are set directly on the car, so each press meets one refusal case alone and the
        // full 10 must stay unchanged.
        Game.carDynamics.wheelsOnGround = false;
        Do("InterfaceManager.NitroPressed");
        Assert.Equal(10, Game.CurrentCar.Nitro);
        Game.carDynamics.wheelsOnGround = true;
        Game.playerMotor.wheelTireVelo = 60;
        Do("InterfaceManager.NitroPressed");
        Assert.Equal(10, Game.CurrentCar.Nitro);
    }

    [Fact]
    public void AirTimeAndRollsScoreACombo()
    {
        Run();
        Do("air 2 720");
        // Two seconds of air with 720 given expects 500 plus 100, that is 600, and a multiplier of
        // 2.
        Assert.Equal(2 * 250 + 10 * 10, Score.ComboScore);
        Assert.Equal(2, Score.Multiplier);
        Do("air 1 -10");
        Assert.Equal(2 * 250 + 10 * 10 + 5 * 5, Score.ComboScore);
    }

    [Fact]
    public void CombosMultiplyAndEndAfterTenSecondsOrOnDeath()
    {
        Run();
        Do("enter ZENMEREX/V", "enter ZENMEREX/A");
        Assert.Equal("2", UI.C_Multiplier.Text);
        // The combo banks only after ten quiet seconds: at 9.9 the score is still 0, at 10.1 the
        // 1000 from two letters is banked times the multiplier of 2.
        Do("wait 9.9");
        Assert.Equal(0, Score.Score);
        Do("wait 0.2");
        Assert.Equal(1000 * 2, Score.Score);
        Assert.Equal("2000", UI.Score.Text);
        Do("enter ZENMEREX/S", "enter Water");
        // Water ends the combo at once, banking the third letter's 500 at multiplier 1, so 2000
        // plus 500 gives 2500.
        Assert.Equal(2500, Score.Score);
    }

    [Fact]
    public void ScoreObjectivesCompleteOnce()
    {
        Run();
        Do("enter Ramp/Start", "enter Ramp/Extra", "enter Ramp/End", "wait 11");
        Assert.True(LevelData.instance.Objectives[0].CompletedThisLevel);
        // The stunt run banks 7000 in total, which completes score objective 0.
        Assert.Equal(1000 + 2500 * 2 + 1000, Score.Score);
        Do("enter ZENMEREX/V", "wait 11");
        // The next banked letter adds only its 500, and objective 1 stays open.
        Assert.Equal(7000 + 500, Score.Score);
        Assert.False(LevelData.instance.Objectives[1].Completed);
    }

    [Fact]
    public void LettersCompleteTheirObjectiveAndAreSaved()
    {
        Run();
        EnterTwice("ZENMEREX/V");
        foreach (string letter in new[] { "A", "S", "C", "O" }) Do("enter ZENMEREX/" + letter);
        Assert.Equal(5, LevelData.instance.Objectives[4].currentCollected);
        Assert.Equal("O_vol", UI.O.SpriteName);
        // A collected letter's trigger is removed from the level.
        Assert.Null(Commands.Find("ZENMEREX/O"));
        Assert.True(LevelData.instance.Objectives[4].Completed);
        EndRun();
        Assert.Equal(1, PlayerPrefs.GetInt("DesertValleyZENMEREXLetter5Collected", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("DesertValleyZENMEREX", 0));
    }

    [Fact]
    public void EachLetterLightsItsOwnSprite()
    {
        Run();
        Do("enter GAMES/A", "enter GAMES/S", "enter ZENMEREX/C", "enter GAMES/G", "enter GAMES/M", "enter GAMES/E");
        // Only C came from the ZENMEREX set, so only its sprite lights there, while every GAMES
        // letter lights its own sprite.
        Assert.Equal(new[] { "", "", "", "C_vol", "" }, new[] { UI.V.SpriteName, UI.A.SpriteName, UI.S.SpriteName, UI.C.SpriteName, UI.O.SpriteName });
        Assert.Equal(new[] { "G_vol", "A2_vol", "M_vol", "E_vol", "S2_vol" }, new[] { UI.g.SpriteName, UI.a.SpriteName, UI.m.SpriteName, UI.e.SpriteName, UI.s.SpriteName });
        // A is the second GAMES letter, so only that set records letter 2.
        Assert.True(LevelData.instance.Games.Letter2Collected && !LevelData.instance.Vasco.Letter2Collected);
    }

    [Fact]
    public void StuntThroughStartExtraAndEndCompletesTheUniqueStunt()
    {
        Run();
        Do("enter Ramp/Start", "enter Ramp/Extra", "enter Ramp/End");
        // Start, extra and end score 2000 plus 500.
        Assert.Equal(2000 + 500, Score.ComboScore);
        Assert.True(LevelData.instance.Objectives[3].CompletedThisLevel);
        Assert.True(UI.Text_UniqueStunt.IsVisible);
    }

    [Fact]
    public void StuntNeedsItsExtraCoolsDownAndCompletesItsObjectiveOnce()
    {
        Run();
        Do("enter Ramp/Start", "enter Ramp/End");
        // Without its extra the stunt scores nothing.
        Assert.Equal(0, Score.ComboScore);
        // After 5.1 seconds, an extra and end with no new start still score 0; the next extra and
        // end then score 2500.
        Do("wait 5.1", "enter Ramp/Extra", "enter Ramp/End");
        Assert.Equal(0, Score.ComboScore);
        Do("enter Ramp/Extra", "enter Ramp/End");
        Assert.Equal(2500, Score.ComboScore);
        // A repeat after the combo is banked earns 2000, 500 less than the first time, and the
        // unique-stunt count stays at 1.
        Do("wait 11", "enter Ramp/Start", "enter Ramp/Extra", "enter Ramp/End");
        Assert.Equal(2000, Score.ComboScore);
        Assert.Equal(1, LevelData.instance.Objectives[3].currentCollected);
        Find<Stunt>().mandatoryExtra = false; // a stunt with no extra
        // With no extra needed, two colliders hitting the start in one step must not score the
        // stunt again.
        EnterTwice("Ramp/Start");
        Assert.Equal(2000, Score.ComboScore);
    }

    [Fact]
    public void WaterAndBeingStuckPutTheCarBack()
    {
        Run();
        Game.Player.transform.position = new Vector3(50, 0, 0);
        // Two colliders entering the water in one step put the car back once, at (-10, 1.5, 0).
        EnterTwice("Water");
        Assert.Equal(new Vector3(-10, 1.5f, 0), Game.Player.transform.position);
        // Air of 1.9 and 1 seconds leaves the car where it is, while 2.1 seconds lifts it to a
        // height of 3 and levels its roll to 0.
        Do("air 1.9 180 0", "air 1 0 0");
        Assert.Equal(1.5f, Game.Player.transform.position.y);
        Do("air 2.1 0 0");
        Assert.Equal(3, Game.Player.transform.position.y);
        Assert.Equal(0, Game.Player.transform.eulerAngles.z);
    }

    [Fact]
    public void PauseStopsTimeUntilClosed()
    {
        Run();
        Do("wait 1.5", "InterfaceManager.OpenPause", "wait 2");
        Assert.True(UI.PauseScreen.IsVisible && UI.ObjectiveList.IsVisible && UI.HouseAd.activeSelf);
        // Two paused seconds leave the timer where 1.5 seconds of play put it: 118.5 left shows
        // 1:58.
        Assert.Equal("1:58", UI.Timer.Text);
        Do("InterfaceManager.CloseObjectivesList", "wait 1");
        Assert.True(!UI.PauseScreen.IsVisible && !UI.HouseAd.activeSelf);
        Assert.Equal("1:57", UI.Timer.Text);
        Do("InterfaceManager.OpenPause", "InterfaceManager.Unstuck");
        Assert.Equal(1.5f, Game.Player.transform.position.y);
        // Unstuck from the pause menu must also restore the time scale, or the run would stay
        // frozen.
        Assert.Equal(1, Time.timeScale);
        Do("InterfaceManager.OpenPause", "InterfaceManager.EndRun");
        Assert.True(!Game.startTimer && !UI.PauseScreen.IsVisible);
    }

    [Fact]
    public void EndOfRunPaysSavesAndUnlocksTheNextLevel()
    {
        PlayerPrefs.SetInt("CompletedObjectives", 4);
        Scenes.Open();
        Run();
        // Waiting 123 seconds runs past the 120-second timer, so the run ends by itself.
        Do("enter Ramp/Start", "enter Ramp/Extra", "enter Ramp/End", "wait 123");
        Assert.True(UI.CompletedObjectives.IsVisible);
        Assert.Equal("Score 5000 points!", UI.CompletedObjectiveDescription.Text);
        Do("wait 10");
        Assert.True(UI.EndScreen.IsVisible && UI.NextLevelButton.IsVisible);
        Assert.Equal("Star_full", Child(UI.ObjectiveEntries[3], "Star").SpriteName);
        // Pay is 2 times 2500 plus the 7000 score divided by 40 in integers: 5000 plus 175 is
        // 5175.
        Assert.Equal(2 * 2500 + 7000 / 40, PlayerPrefs.GetInt("Money", 0));
        // Two objectives are completed in this run, raising the saved count from 4 to 6.
        Assert.Equal(6, PlayerPrefs.GetInt("CompletedObjectives", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("DesertValleySTUNT", 0));
        Do("InterfaceManager.NextLevel");
        Assert.Equal("CanyonJump", LevelData.instance.Name);
    }

    [Fact]
    public void CashForScoreIsCapped()
    {
        Run();
        Score.Score = 400000;
        EndRun();
        // A score of 400000 would pay 10000 at one fortieth, but the pay is held at 5000.
        Assert.Equal(5000, Account.instance.Money);
    }

    [Fact]
    public void AfterTheRunQuitAndBackButtonGoToTheGarage()
    {
        Run();
        EndRun();
        Do("InterfaceManager.Quit");
        Assert.NotNull(Find<Garage>());
        Run();
        Do("LoadGarage.OnMouseDown");
        // Level 0 is the garage scene.
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void RetryGoesThroughTheLoadingScreenOnlyWithAds()
    {
        Run();
        GameManager first = Game;
        // Ads are on because Fresh cleared the prefs, so Retry first shows the loading screen and
        // the old GameManager lives about a second longer.
        Do("InterfaceManager.Retry");
        Assert.Same(first, Game);
        Do("wait 1.1");
        Assert.NotSame(first, Game);
        PlayerPrefs.SetInt("Ads", 0);
        first = Game;
        // With Ads set to 0, Retry reloads at once.
        Do("InterfaceManager.Retry");
        Assert.NotSame(first, Game);
    }
}
