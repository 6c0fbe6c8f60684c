/*
 * Keeps the player's saved progress (money, objective count, selected car, ad flag, each car's
 * upgrade levels and unlock state) together with the tuning values for upgrades and rewards, and
 * shares it through a static instance. startAccount sets that instance and then calls Load, which
 * reads everything from PlayerPrefs. Save writes all of it back, while MiniSave writes only money,
 * objective count and the ad flag. Per-car keys are built from the car's Name plus a suffix, so
 * each car needs a distinct Name for its data to stay separate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Account : MonoBehaviour
{

    #region Class Variables

    /// <summary>
    /// Assigned in startAccount, so it stays null until that has run.
    /// </summary>
    public static Account instance;

    public int Money;

    /// <summary>
    /// Index into Cars that GameManager uses to pick the run's car; its value comes from
    /// PlayerPrefs in Load rather than from the Inspector.
    /// </summary>
    [NonSerialized]
    public int CurrentCar;

    public int CompletedObjectives;

    /// <summary>
    /// GameManager adds level × these to the car's base stats, e.g. StartPower 100, PowerUpgrade 3
    /// and PowerPerUpgrade 20 give maxPower 160.
    /// </summary>
    public int PowerPerUpgrade;
    public int TorquePerUpgrade;
    public float GripPerUpgrade;
    public float NitroPerUpgrade;

    public int PricePerPower;
    public int PricePerTorque;
    public int PricePerGrip;
    public int PricePerNitro;

    public List<Car> Cars = new List<Car>();
    public List<string> LevelLayout = new List<string>();

    public bool Ads = true;
    /// <summary>
    /// GameManager integer-divides CompletedObjectives by this, so going from 9 to 10 objectives
    /// moves the tier from 1 to 2 and shows the level-unlocked message.
    /// </summary>
    [NonSerialized]
    public int ObjectivesRequiredPerLevel = 5;

    /// <summary>
    /// After a run each objective earns CashPerObjective, and score earns Score / CashPerScore
    /// capped at MaxCashPerScore, e.g. 120000 / 40 = 3000, while 300000 / 40 = 7500 is cut to 5000.
    /// </summary>
    public int CashPerObjective = 2500;
    public int CashPerScore = 40;
    public int MaxCashPerScore = 5000;

    #endregion

    #region Car Class

    [Serializable]
    public class Car
    {
        public string Name;
        public GameObject Model;
        public GameObject MenuModel;

        public int StartPower;
        public int StartTorque;
        public float Grip;
        /// <summary>
        /// GameManager reads this as the base when it computes its nitro cap, then drains and
        /// refills this same field as the current nitro amount.
        /// </summary>
        public float Nitro;

        [NonSerialized]
        public float NitroBurnRate = 0.1f;

        public bool Unlocked;

        public int Price;

        /// <summary>
        /// These defaults are replaced in Load, which falls back to 0 when no key is stored.
        /// </summary>
        public int PowerUpgrade = 1;
        public int TorqueUpgrade = 1;
        public float GripUpgrade = 1.0f;
        public int NitroUpgrade = 1;
    }

    #endregion

    #region Functions

    /// <summary>
    /// In a scene with a GameManager that object calls startAccount itself, so Account only starts
    /// itself, and then the Garage, when no GameManager exists.
    /// </summary>
    void Start()
    {
        if (FindObjectOfType(typeof(GameManager)) as GameManager == null)
        {
            startAccount();

            (FindObjectOfType(typeof(Garage)) as Garage).startGarage();
        }
    }

    public void startAccount()
    {
        instance = this;
        Load();
    }

    // Loads all persistent data for the game
    public void Load()
    {
        Money = PlayerPrefs.GetInt("Money", 0);
        CompletedObjectives = PlayerPrefs.GetInt("CompletedObjectives", 0);
        CurrentCar = PlayerPrefs.GetInt("CurrentCar", 0);
        Ads = Convert.ToBoolean(PlayerPrefs.GetInt("Ads", 1));
        for (int i = 0; i < Cars.Count; i++)
        {
            Cars[i].PowerUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "PowerUpgrade", 0);
            Cars[i].TorqueUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "TorqueUpgrade", 0);
            Cars[i].GripUpgrade = PlayerPrefs.GetFloat(Cars[i].Name + "GripUpgrade", 0.0f);
            Cars[i].NitroUpgrade = PlayerPrefs.GetInt(Cars[i].Name + "NitroUpgrade", 0);

            // Only the first car defaults to unlocked, so a fresh install has exactly one usable
            // car.
            if (i == 0)
                Cars[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Cars[i].Name + "Unlocked", 1));
            else
                Cars[i].Unlocked = Convert.ToBoolean(PlayerPrefs.GetInt(Cars[i].Name + "Unlocked", 0));
        }
    }

    // Saves only the currency(money, completed objectives) and the ads enabled 
    public void MiniSave()
    {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("CompletedObjectives", CompletedObjectives);
        PlayerPrefs.SetInt("Ads", Convert.ToInt32(Ads));
    }

    // Saves all data into PlayerPrefs
    public void Save()
    {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.SetInt("CompletedObjectives", CompletedObjectives);
        PlayerPrefs.SetInt("CurrentCar", CurrentCar);
        PlayerPrefs.SetInt("Ads", Convert.ToInt32(Ads));
        for (int i = 0; i < Cars.Count; i++)
        {
            PlayerPrefs.SetInt(Cars[i].Name + "PowerUpgrade", Cars[i].PowerUpgrade);
            PlayerPrefs.SetInt(Cars[i].Name + "TorqueUpgrade", Cars[i].TorqueUpgrade);
            PlayerPrefs.SetFloat(Cars[i].Name + "GripUpgrade", Cars[i].GripUpgrade);
            PlayerPrefs.SetInt(Cars[i].Name + "NitroUpgrade", Cars[i].NitroUpgrade);
            // Writes the same key as the earlier Money call, so the stored value does not change.
            PlayerPrefs.SetInt("Money", Money);
            PlayerPrefs.SetInt(Cars[i].Name + "Unlocked", Convert.ToInt32(Cars[i].Unlocked));
        }
    }

    #endregion
}
