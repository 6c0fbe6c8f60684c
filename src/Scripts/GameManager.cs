/*
 * Runs one timed run in a level scene. Start initializes LevelData, InterfaceManager and Account
 * in a fixed order, spawns the selected car with its upgraded power, torque and nitro cap, and
 * plays an intro that points the camera at each unfinished objective. Update awards airtime and
 * full-rotation score, refills nitro, resets a car that stays off its wheels while nearly still
 * for two seconds, and counts down the timer that StartRun begins. EndRun stops the car and starts
 * ShowCompletedObjectives, which pays out cash, saves LevelData and Account, and shows the end
 * screen. The airStarted, reset and lastPos fields tie the airtime logic to Death and
 * ResetCarPosition.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameManager : MonoBehaviour
{

    #region Class Variables

    public static GameManager instance;

    #region Car
    public GameObject Player;
    public Drivetrain playerMotor;
    public CarDynamics carDynamics;
    public Rigidbody playerRigidbody;
    public AxisCarController playerAxis;
    public Account.Car CurrentCar;
    #endregion

    #region Camera

    public Transform spawnPosition;

    #endregion

    #region Resets

    /// <summary>
    /// The flipped timer counts seconds the car has been off its wheels while almost stationary.
    /// </summary>
    bool startFlippedTimer;
    float flippedTimer;

    #endregion

    #region Nitros

    /// <summary>
    /// Nitro cap computed in SetPlayerValues; refilling stops at this value.
    /// </summary>
    public float maxNitro;

    #endregion

    #region Airtime

    /// <summary>
    /// airStarted runs from takeoff until all wheels touch again.
    /// </summary>
    bool airStarted;
    float airStartTime;
    /// <summary>
    /// Takeoff position, used by Death as its reference point.
    /// </summary>
    Vector3 lastPos;
    /// <summary>
    /// Set by ResetCarPosition so the next landing gives no airtime score.
    /// </summary>
    bool reset;

    #endregion

    #region Objectives

    public CarCameras objectiveCamera;

    #endregion

    #region Gametime

    /// <summary>
    /// Run length in seconds.
    /// </summary>
    private float gameLength = 120;
    float gameTime;
    public bool startTimer;
    /// <summary>
    /// Frame counter so the timer text is rebuilt only every third frame.
    /// </summary>
    int updateTimer;

    #endregion

    #region rotation

    /// <summary>
    /// Airtime seconds are multiplied by this before the result is squared.
    /// </summary>
    private float scorePerSecond = 5;
    float lastZRot;
    float rotationDone;

    #endregion

    #region Camera
    [NonSerialized]
    public float origRotationDamping = 3.0f;
    #endregion

    #endregion

    #region Functions

    void Start()
    {
        instance = this;

        (FindObjectOfType(typeof(LevelData)) as LevelData).startLevelData();
        (FindObjectOfType(typeof(InterfaceManager)) as InterfaceManager).startInterfaceManager();
        (FindObjectOfType(typeof(Account)) as Account).startAccount();

        Analytics.gua.sendEventHit("LoadLevel", LevelData.instance.Name, null, 0);

        InterfaceManager.instance.SetObjectiveEntries();
        // Car is a class, so this is the same object held in Account.Cars, and nitro changes made
        // here modify that entry.
        CurrentCar = Account.instance.Cars[Account.instance.CurrentCar];
        SetPlayerValues();

        objectiveCamera.startCarCameras();
        // Started by name so StopShowObjectives can stop it with StopCoroutine("ShowObjectives").
        StartCoroutine("ShowObjectives");
    }

    public void Update()
    {
        #region airtime calculation

        if (carDynamics != null)
        {
            // A squared speed of 1 or less means a speed of at most 1 unit/s; off the ground at
            // that speed counts as stuck and feeds the flipped timer.
            if (!carDynamics.AllWheelsOnGround() && playerRigidbody.velocity.sqrMagnitude <= 1)
                startFlippedTimer = true;
            else
                startFlippedTimer = false;

            if (!carDynamics.AllWheelsOnGround() && !airStarted)
            {
                // Takeoff is recorded only while moving, so a car resting tilted does not start an
                // airtime.
                if (playerRigidbody.velocity.sqrMagnitude >= 1)
                {
                    lastPos = Player.transform.position;
                    airStartTime = Time.time;
                    airStarted = true;
                    lastZRot = Player.transform.eulerAngles.z;
                    rotationDone = 0;
                }
            }
            if (airStarted)
            {
                if (lastZRot != Player.transform.eulerAngles.z)
                {
                    // DeltaAngle returns the shortest difference (-180..180), so a change from 359
                    // to 1 degrees adds 2, not 358. Each full 360 degrees gives 250 combo score
                    // and the rest is kept, e.g. 400 gives one bonus and leaves 40.
                    rotationDone += Mathf.Abs(Mathf.DeltaAngle(lastZRot, Player.transform.eulerAngles.z));
                    lastZRot = Player.transform.eulerAngles.z;
                    if (Mathf.FloorToInt(rotationDone / 360) >= 1)
                    {
                        int amount = Mathf.FloorToInt(rotationDone / 360);
                        rotationDone = (rotationDone - amount * 360);

                        ScoreManager.instance.GiveComboScore(250);
                    }
                }

            }

            if (airStarted && carDynamics.AllWheelsOnGround())
            {
                // A landing that follows ResetCarPosition pays nothing, but both flags are still
                // cleared.
                if (!reset)
                {
                    // Seconds × 5, rounded, then squared, e.g. 2 s gives 10, so 100 points, and 3
                    // s gives 15, so 225 points.
                    int score = Mathf.RoundToInt((Time.time - airStartTime) * scorePerSecond);
                    ScoreManager.instance.ScoreEarned(score * score, "Airtime");
                }
                airStarted = false;
                reset = false;
            }
        }
        #endregion

        #region Maxnitro

        // Refills by 0.001 per frame up to maxNitro; the nitro bar is updated only while
        // refilling.
        if (CurrentCar.Nitro < maxNitro)
        {
            CurrentCar.Nitro += 0.001f;
            if (CurrentCar.Nitro > maxNitro)
                CurrentCar.Nitro = maxNitro;

            InterfaceManager.instance.UpdateNitroBar();
        }
        #endregion

        #region Flipped complete reset timer
        if (startFlippedTimer)
        {
            flippedTimer += Time.deltaTime;
            // The time must build up without a break, because the timer returns to 0 on any frame
            // the condition fails.
            if (flippedTimer >= 2)
            {
                ResetCarPosition();
                flippedTimer = 0;
                startFlippedTimer = false;
            }
        }
        else
            flippedTimer = 0;
        #endregion

        #region gameTime
        if (startTimer)
        {
            gameTime += Time.deltaTime;

            updateTimer++;
            if (updateTimer > 2)
            {
                // Shows the remaining time as m:ss, e.g. gameTime 45.3 leaves 74.7 s, shown as
                // "1:14".
                InterfaceManager.instance.Timer.Text = string.Format("{0:0}:{1:00}", Mathf.Floor((gameLength - gameTime) / 60), Mathf.Floor((gameLength - gameTime) % 60f));
                updateTimer = 0;
            }

            if (gameTime >= gameLength)
            {
                // EndRun clears startTimer, so this branch runs once.
                EndRun();
            }
        }
        #endregion
    }

    public void SetPlayerValues()
    {
        // Drivetrain, CarDynamics, Rigidbody and AxisCarController are taken from the spawned
        // model.
        Player = Instantiate(CurrentCar.Model, spawnPosition.position, spawnPosition.rotation) as GameObject;
        playerMotor = Player.GetComponent<Drivetrain>();
        carDynamics = Player.GetComponent<CarDynamics>();
        playerRigidbody = Player.GetComponent<Rigidbody>();
        playerAxis = Player.GetComponent<AxisCarController>();

        playerMotor.maxPower = CurrentCar.StartPower + (CurrentCar.PowerUpgrade * Account.instance.PowerPerUpgrade);
        playerMotor.maxTorque = CurrentCar.StartTorque + (CurrentCar.TorqueUpgrade * Account.instance.TorquePerUpgrade);
        // Cap = base Nitro + NitroUpgrade × NitroPerUpgrade.
        maxNitro = CurrentCar.Nitro + (CurrentCar.NitroUpgrade * Account.instance.NitroPerUpgrade);
    }

    // Nitro
    public void StopNitro()
    {
        // Stops by the same name used in BoostNitro.
        StopCoroutine("DoNitro");
    }

    public void BoostNitro()
    {
        // A boost starts only with all wheels on the ground and wheelTireVelo at most 60.
        if (!carDynamics.AllWheelsOnGround())
            return;
        if (playerMotor.wheelTireVelo > 60)
            return;
        StartCoroutine("DoNitro");
    }

    IEnumerator DoNitro()
    {
        // Each step waits 0.01 s and so runs no more than once a frame; it burns NitroBurnRate,
        // clamps at 0 and pushes the car forward with 50000 force. The loop ends when nitro is
        // empty, a wheel leaves the ground, or wheelTireVelo reaches 60.
        while (CurrentCar.Nitro > 0 && carDynamics.AllWheelsOnGround() && playerMotor.wheelTireVelo < 60)
        {
            CurrentCar.Nitro -= CurrentCar.NitroBurnRate;
            if (CurrentCar.Nitro < 0)
                CurrentCar.Nitro = 0;
            playerRigidbody.AddForce(Player.transform.TransformDirection(Vector3.forward) * 50000);
            InterfaceManager.instance.UpdateNitroBar();
            yield return new WaitForSeconds(0.01f);
        }
        yield return 0;
    }

    // Reset
    public void Death()
    {
        ScoreManager.instance.EndCombo();
        float x = Player.transform.position.x;
        float z = Player.transform.position.z;
        // Moves the car 10 units past lastPos, on the side away from its current spot, and stores
        // that as the new lastPos, e.g. car at (0,0,0) and lastPos (0,0,20) give (0,0,30).
        Player.transform.position = lastPos = lastPos - (lastPos - Player.transform.position).normalized * -10;
        // If the car moved less than 0.2 on both x and z (for example when it was already at
        // lastPos and the direction is zero), it returns to the spawn point instead.
        if (Mathf.Abs(x - Player.transform.position.x) < 0.2f && Mathf.Abs(z - Player.transform.position.z) < 0.2f)
        {
            Player.transform.position = spawnPosition.position;
        }

        ResetCarPosition();
    }

    public void Quit()
    {
        // The loading screen is shown before the asynchronous scene load begins.
        InterfaceManager.instance.LoadingScreen.IsVisible = true;
        StartCoroutine(LoadMenu());
    }

    IEnumerator LoadMenu()
    {
        InterfaceManager.instance.ShowAd();
        AsyncOperation async = Application.LoadLevelAsync("Garage");
        yield return async;
    }

    public void Retry()
    {
        InterfaceManager.instance.ShowAd();
        Application.LoadLevel(Application.loadedLevel);
    }

    // Run
    public void EndRun()
    {
        // Clearing startTimer stops the countdown in Update; zeroing both velocities halts the car
        // for the results sequence.
        startTimer = false;
        playerRigidbody.angularVelocity = Vector3.zero;
        playerRigidbody.velocity = Vector3.zero;
        InterfaceManager.instance.ShowTextTimesUp();
        ScoreManager.instance.EndCombo();

        StartCoroutine(ShowCompletedObjectives());

        Analytics.gua.sendEventHit("EndRun", LevelData.instance.Name, null, 0);
    }

    public void StartRun()
    {
        gameTime = 0;
        startTimer = true;

        // Runs are counted only until AskedForRating is set.
        if (!Convert.ToBoolean(PlayerPrefs.GetInt("AskedForRating", 0)))
        {
            int runCounter = PlayerPrefs.GetInt("RunCounter", 0);
            PlayerPrefs.SetInt("RunCounter", ++runCounter);
        }

        Analytics.gua.sendEventHit("StartRun", LevelData.instance.Name, null, 0);

    }

    IEnumerator ShowCompletedObjectives()
    {
        yield return new WaitForSeconds(2.5f);
        InterfaceManager.instance.Interface.IsVisible = false;
        InterfaceManager.instance.TimesUp.IsVisible = false;
        int count = LevelData.instance.Objectives.Count;
        int i = 0;
        objectiveCamera.rotationDamping = 0.5f;
        // Integer tier before this run's rewards, e.g. 9 / 5 = 1.
        int oldCompletedObjectives = Mathf.FloorToInt(Account.instance.CompletedObjectives / Account.instance.ObjectivesRequiredPerLevel);
        while (i < count)
        {
            // Only objectives finished during this run are rewarded; each adds one to the count
            // and CashPerObjective to Money.
            if (LevelData.instance.Objectives[i].CompletedThisLevel)
            {
                InterfaceManager.instance.CompletedObjectives.IsVisible = true;
                InterfaceManager.instance.SetShowCompletedObjectiveDescription(LevelData.instance.Objectives[i].Description);
                Account.instance.CompletedObjectives++;
                Account.instance.Money += Account.instance.CashPerObjective;
                // With an Item the camera snaps to it and then swings to yaw 100; otherwise it
                // returns to the player at yaw 150, only if it isn't already following the player.
                if (LevelData.instance.Objectives[i].Item != null)
                {
                    objectiveCamera.target = LevelData.instance.Objectives[i].Item.transform;
                    objectiveCamera.yawAngle = 0;
                    objectiveCamera.InstantLookat();
                    objectiveCamera.yawAngle = 100;
                }
                else if (objectiveCamera.target != Player.transform)
                {
                    objectiveCamera.target = Player.transform;
                    objectiveCamera.yawAngle = 0;
                    objectiveCamera.InstantLookat();
                    objectiveCamera.yawAngle = 150;
                }
                yield return new WaitForSeconds(2.5f);
            }
            i++;
        }
        objectiveCamera.yawAngle = 0;
        objectiveCamera.target = Player.transform;
        objectiveCamera.rotationDamping = origRotationDamping;
        objectiveCamera.InstantLookat();
        InterfaceManager.instance.CompletedObjectives.IsVisible = false;
        // e.g. 9 before and three new objectives give 12, which raises the tier from 1 to 2 and
        // shows the unlock.
        if (Mathf.FloorToInt(Account.instance.CompletedObjectives / Account.instance.ObjectivesRequiredPerLevel) > oldCompletedObjectives)
        {
            InterfaceManager.instance.ShowLevelUnlocked();
        }
        // Integer division, capped, e.g. score 120000 / 40 = 3000 cash.
        int cashEarned = ScoreManager.instance.Score / Account.instance.CashPerScore;
        if (cashEarned > Account.instance.MaxCashPerScore)
            cashEarned = Account.instance.MaxCashPerScore;
        Account.instance.Money += cashEarned;
        LevelData.instance.Save();
        // MiniSave stores money and objective count but not the car data.
        Account.instance.MiniSave();
        InterfaceManager.instance.ShowEndScreen();
    }

    IEnumerator ShowObjectives()
    {
        InterfaceManager.instance.Interface.IsVisible = false;
        InterfaceManager.instance.ObjectiveWindow.IsVisible = true;
        int count = LevelData.instance.Objectives.Count;
        int i = 0;
        objectiveCamera.rotationDamping = 0.5f;
        while (i < count)
        {
            // The intro skips objectives completed in any earlier run.
            if (!LevelData.instance.Objectives[i].Completed)
            {
                InterfaceManager.instance.SetShowObjectiveDescription(LevelData.instance.Objectives[i].Description);
                if (LevelData.instance.Objectives[i].Item != null)
                {
                    objectiveCamera.target = LevelData.instance.Objectives[i].Item.transform;
                    objectiveCamera.yawAngle = 0;
                    objectiveCamera.InstantLookat();
                    objectiveCamera.yawAngle = 100;
                }
                else if (objectiveCamera.target != Player.transform)
                {
                    objectiveCamera.target = Player.transform;
                    objectiveCamera.yawAngle = 0;
                    objectiveCamera.InstantLookat();
                    objectiveCamera.yawAngle = 150;
                }
                yield return new WaitForSeconds(2.5f);
            }
            i++;
        }
        // Called when the intro ends by itself; calling it directly ends the intro early and
        // restores the camera and objective list.
        StopShowObjectives();
    }

    public void StopShowObjectives()
    {
        StopCoroutine("ShowObjectives");
        objectiveCamera.yawAngle = 0;
        objectiveCamera.target = Player.transform;
        objectiveCamera.rotationDamping = origRotationDamping;
        objectiveCamera.InstantLookat();
        InterfaceManager.instance.ObjectiveList.IsVisible = true;
        InterfaceManager.instance.ScratchObjectives();
        InterfaceManager.instance.ObjectiveWindow.IsVisible = false;
    }

    public void ResetCarPosition()
    {
        // Lifts the car 1.5 units, keeps only its yaw so it sits level, and clears its motion.
        carDynamics.gameObject.transform.position += new Vector3(0, 1.5f, 0);
        carDynamics.gameObject.transform.eulerAngles = new Vector3(0, carDynamics.gameObject.transform.eulerAngles.y, 0);
        playerRigidbody.angularVelocity = Vector3.zero;
        playerRigidbody.velocity = Vector3.zero;
        reset = true;
    }

    /// <summary>
    /// Needs at least three objectives and treats the first three as score thresholds. Score is
    /// read again for each check, so points from one completion can complete the next objective in
    /// the same call.
    /// </summary>
    public void CheckScoreObjectives()
    {
        if (!LevelData.instance.Objectives[0].Completed && LevelData.instance.Objectives[0].Amount <= ScoreManager.instance.Score)
        {
            ScoreManager.instance.GiveDirectScore(LevelData.instance.Objectives[0].ObjectivePoints);
            InterfaceManager.instance.ShowTextObjectiveComplete();
            LevelData.instance.Objectives[0].Completed = true;
            LevelData.instance.Objectives[0].CompletedThisLevel = true;
        }
        if (!LevelData.instance.Objectives[1].Completed && LevelData.instance.Objectives[1].Amount <= ScoreManager.instance.Score)
        {
            ScoreManager.instance.GiveDirectScore(LevelData.instance.Objectives[1].ObjectivePoints);
            InterfaceManager.instance.ShowTextObjectiveComplete();
            LevelData.instance.Objectives[1].Completed = true;
            LevelData.instance.Objectives[1].CompletedThisLevel = true;
        }
        if (!LevelData.instance.Objectives[2].Completed && LevelData.instance.Objectives[2].Amount <= ScoreManager.instance.Score)
        {
            ScoreManager.instance.GiveDirectScore(LevelData.instance.Objectives[2].ObjectivePoints);
            InterfaceManager.instance.ShowTextObjectiveComplete();
            LevelData.instance.Objectives[2].Completed = true;
            LevelData.instance.Objectives[2].CompletedThisLevel = true;
        }
    }

    public void CheckObjective(LevelData.Objective objective)
    {
        // Completes only when the collected count is exactly equal to Amount.
        if (objective.Amount == objective.currentCollected)
        {
            ScoreManager.instance.GiveDirectScore(objective.ObjectivePoints);
            InterfaceManager.instance.ShowTextObjectiveComplete();
            objective.Completed = true;
            objective.CompletedThisLevel = true;
        }
    }

    #endregion
}
