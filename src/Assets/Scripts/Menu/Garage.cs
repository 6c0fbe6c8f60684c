using UnityEngine;
using System;

/// <summary>
/// UI functionality of the garage (garage and race) and the end level menu
/// </summary>
public class Garage : MonoBehaviour
{
    //Internal
    private Account.Car currentCar;

    // ID that displays in Supersonic's dashboard. Used for tracking purposes.
    public string SupersonicID;

    //Labels and Widgets
    public dfLabel Credits;
    public dfSprite GarageUI;
    public dfSprite LevelSelect;
	public dfLabel VehicleName;
    public dfSprite LockedItems;
    public dfLabel Price;
    public dfSprite UnlockedItems;
		
    //Upgrade progress bars
    public dfProgressBar Power;
    public dfProgressBar Torque;
    public dfProgressBar Grip;
    public dfProgressBar Nitro;

    //Shop widgets
    public dfButton ShopButton;
    public dfSprite ShopWindow;
    public dfSprite GoToShop;
    public dfSprite EarnMoney;
    public GameObject HouseAd;

    //Quit and rating screens
    public dfSprite AskedToRate;
    public dfSprite QuitScreen;
    



    #region Start Garage

	// Setup when opening the garage
    public void startGarage()
    {
        // Only the garage panel starts visible. Every overlay is hidden, so nothing left open on a
        // previous visit shows over it.
        GarageUI.IsVisible = true;
        LevelSelect.IsVisible = false;
		LockedItems.IsVisible = false;
        UnlockedItems.IsVisible = false;
        EarnMoney.IsVisible = false;
        QuitScreen.IsVisible = false;
        AskedToRate.IsVisible = false;

		//Get the current season currency (funds)
        SetCredits();
		
		//Select first car
        SelectCar(0);
		
		//Check if you should rate
        if (PlayerPrefs.GetInt("RunCounter", 0) >= 5)
        {
            // Once RunCounter reaches 5, the prompt opens on every garage start, and
            // AskedForRating is set to 1 each time.
            OpenAskToRate();
            PlayerPrefs.SetInt("AskedForRating", 1);
        }


    }
    #endregion

    #region Android Back button run

	//Since Android doesn't handle events process very well, we're checking the back button every frame instead.
    void Update()
    {
        //if input is Android's back button, produce the quit screen
        if (Input.GetKey(KeyCode.Escape))
        {
            // GetKey is true on every frame the key is held, so this runs repeatedly; it only sets
            // the same visibility flag again.
            OpenQuitScreen();
        }

    }

    #endregion

    #region Menu Events (ask to rate, quit...)

    public void OpenQuitScreen()
    {
        QuitScreen.IsVisible = true;
    }

    public void OpenAskToRate()
    {
        AskedToRate.IsVisible = true;
    }

    
    public void CloseAskToRate()
    {
        AskedToRate.IsVisible = false;
    }

    //Rate us
    public void Rate()
    {
        Application.OpenURL("market://details?id=com.vg.rcmonstertruckstunts3d");
        AskedToRate.IsVisible = false;
    }

    public void QuitGame()
    {
        // Saving before Quit keeps money, unlocks and upgrades from this session.
        Account.instance.Save();
        Application.Quit();
    }

    public void CloseQuitScreen()
    {
        QuitScreen.IsVisible = false;
    }


    #endregion

    #region Race, more games and credit calculation

    public void Race()
    {
        (FindObjectOfType(typeof(LevelSelect)) as LevelSelect).startLevelSelect();


        // LevelSelect fills its sprites and labels from PlayerPrefs before its panel is made
        // visible.
        GarageUI.IsVisible = false;
        LevelSelect.IsVisible = true;
    }

    public void MoreGames()
    {
        // The catch runs only if OpenURL throws; it then falls back to the store app's search
        // scheme.
        try
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=ZenmerexGames");
        }
        catch
        {
            Application.OpenURL("market://search?q=pub:ZenmerexGames");
        }
    }

    public void SetCredits()
    {
        // Reads Account.instance each time rather than caching, so call it after any change to
        // Money.
        Credits.Text = "Credits: " + Account.instance.Money.ToString();
    }
    
    #endregion

    #region Store and offerwalls

	// Open Get Money screen
    public void OpenEarnMoney()
    {
        EarnMoney.IsVisible = true;
    }

    // Close Get Money screen
    public void CloseEarnMoney()
    {
        // Closing refreshes the label because a rewarded video may have added money while this
        // panel was open.
        EarnMoney.IsVisible = false;

		//Once closed, check again for full funds.
        SetCredits();
    }

    // Watch a rewarded video for credits
    public void VideoAd()
    {
        // The parameterless overload uses the handler's own fixed video reward as the callback.
        VideoAdHandler.instance.ShowAdvertisement();
    }

    public void OfferWall()
    {
    }
    
    // Open the small notice
	public void OpenGoToShop()
    {
        GoToShop.IsVisible = true;
    }

    // Close the small notice
    public void CloseGoToShop()
    {
        GoToShop.IsVisible = false;
    }
    
    // Open the In-App store
    public void OpenShop()
    {
        GoToShop.IsVisible = false;
        ShopWindow.IsVisible = true;

        // The house ad is hidden while the store is open and reactivated in CloseShop; keep the
        // two in step.
        HouseAd.SetActive(false);
    }

    // Close the store,
    public void CloseShop()
    {
        ShopWindow.IsVisible = false;
        HouseAd.SetActive(true);
    }

    #endregion
	
	#region Garage UI (bottom)

    //Buy the currently selected vehicle
    public void BuyCar()
    {
		//Check funds
        if (Account.instance.Money - currentCar.Price >= 0)
        {
            // The check allows spending down to exactly zero, e.g. Money 1000 and Price 1000
            // leaves 0 and the purchase goes through.
            Account.instance.Money -= currentCar.Price;
            currentCar.Unlocked = true;
            // Re-selecting the same index switches the panel from the price view to the upgrade
            // bars.
            SelectCar(0);
            SetCredits();
            // Saved right after the change, so the deduction and the unlock are written together.
            Account.instance.Save();
            
			//Analytics
			Analytics.gua.sendEventHit("Store", "BuyCar", null, 0);

        }
        else
        {
            OpenGoToShop();
        }
    }
    #endregion
	
	#region Car selection

	// Garage ui, select left arrow button
    public void SelectLeft()
    {
        SelectCar(-1);
    }

	// Garage ui, select right arrow button
    public void SelectRight()
    {
        SelectCar(1);
    }

	// Core car selection method
    public void SelectCar(int change)
    {
		//Disable the old vehicle
        Account.instance.Cars[Account.instance.CurrentCar].MenuModel.SetActive(false);
        
		//Get a new, increased or decreased index
		Account.instance.CurrentCar += change;

		//Check index
        if (Account.instance.CurrentCar < 0)
        {
            // change must be -1, 0 or 1. The bounds only catch an index below zero or exactly
            // equal to Count, so larger steps are not wrapped.
            Account.instance.CurrentCar = Account.instance.Cars.Count - 1;
        }
        if (Account.instance.CurrentCar == Account.instance.Cars.Count)
        {
            Account.instance.CurrentCar = 0;
        }

		//Replace car
        currentCar = Account.instance.Cars[Account.instance.CurrentCar];
        // With change 0, the same model was switched off above and is switched back on here.
        currentCar.MenuModel.SetActive(true);

        VehicleName.Text = currentCar.Name;
        if (currentCar.Unlocked)
        {
            LockedItems.IsVisible = false;
            UnlockedItems.IsVisible = true;
			// Upgrade bars are refreshed only for unlocked cars; locked cars show just the price.
			SetUpgrades();
        }
        else
        {
            Price.Text = currentCar.Price.ToString();
            UnlockedItems.IsVisible = false;
            LockedItems.IsVisible = true;
        }
    }
    #endregion
    
    #region Upgrade stats and methods
	
	// Get the upgradeable stats of the specific car, draw progress bars and upgrade buttons
    public void SetUpgrades()
    {
        //Calculated values are within range 0-1, since starting values like 270 can't be set on a progress bar directly.
        Power.Value =  0.0010928962f * (currentCar.StartPower + (currentCar.PowerUpgrade * Account.instance.PowerPerUpgrade));
        Torque.Value = 0.0005464481f * (currentCar.StartTorque + (currentCar.TorqueUpgrade * Account.instance.TorquePerUpgrade));
        Nitro.Value =  0.0277777780f * (currentCar.Nitro + (currentCar.NitroUpgrade * Account.instance.NitroPerUpgrade));

        //These labels get overriden per item, no need to select each item one by one
        dfLabel Price;
        dfLabel UpgradeCounter;
        dfLabel Amount;

        //Power
        Price = Power.gameObject.transform.FindChild("Cost").GetComponent<dfLabel>();
        // Each bar's GameObject needs children named Cost, UpgradeCounter, Amount and Upgrade.
        // FindChild returns null for a missing one, and the chained GetComponent then throws.
        UpgradeCounter = Power.gameObject.transform.FindChild("UpgradeCounter").GetComponent<dfLabel>();
        Amount = Power.gameObject.transform.FindChild("Amount").GetComponent<dfLabel>();

        //Max is 5, replace with Max instead of a price if at cap
		if (currentCar.PowerUpgrade < 5)
        {
            // The cost shown is for the next level, not the current one. Example: StartPower 270,
            // PowerUpgrade 2, PowerPerUpgrade 10, PricePerPower 5 gives (270 + 3×10)×5 = 1500.
            Price.Text = "$ " + (((currentCar.StartPower + ((currentCar.PowerUpgrade + 1) * Account.instance.PowerPerUpgrade)) * Account.instance.PricePerPower) ).ToString();
            Power.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Enable();
           
        }
        else
        {
            // At 5 upgrades the button is disabled. That is what stops UpgradePower going past the
            // cap, since UpgradePower has no cap check of its own.
            Price.Text = "Max";
            Power.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Disable();
        }
        // The cap of 5 appears in three checks and three labels; change them together.
        UpgradeCounter.Text = currentCar.PowerUpgrade.ToString() + "/5";
        // Amount is the current value, one step below what the displayed cost buys.
        Amount.Text = (currentCar.StartPower + (currentCar.PowerUpgrade * Account.instance.PowerPerUpgrade)).ToString();
		
        //Torque
        Price = Torque.gameObject.transform.FindChild("Cost").GetComponent<dfLabel>();
        UpgradeCounter = Torque.gameObject.transform.FindChild("UpgradeCounter").GetComponent<dfLabel>();
        Amount = Torque.gameObject.transform.FindChild("Amount").GetComponent<dfLabel>();

        //Max is 5, replace with Max instead of a price if at cap
		if (currentCar.TorqueUpgrade < 5)
        {
            // Same next-level formula as power, using the torque fields.
            Price.Text = "$ " + (((currentCar.StartTorque + ((currentCar.TorqueUpgrade + 1) * Account.instance.TorquePerUpgrade)) * Account.instance.PricePerTorque) ).ToString();
            Torque.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Enable();

            
        }else
        {
            Price.Text = "Max";
            Torque.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Disable();
        }
        UpgradeCounter.Text = currentCar.TorqueUpgrade.ToString() + "/5";
        Amount.Text = (currentCar.StartTorque + (currentCar.TorqueUpgrade * Account.instance.TorquePerUpgrade)).ToString();



        //Nitro
        Price = Nitro.gameObject.transform.FindChild("Cost").GetComponent<dfLabel>();
        UpgradeCounter = Nitro.gameObject.transform.FindChild("UpgradeCounter").GetComponent<dfLabel>();
        Amount = Nitro.gameObject.transform.FindChild("Amount").GetComponent<dfLabel>();

        //Max is 5, replace with Max instead of a price if at cap
		if (currentCar.NitroUpgrade < 5)
        {
            // Same next-level formula, using the nitro fields.
            Price.Text = "$ " + ( ((currentCar.Nitro + ((currentCar.NitroUpgrade + 1) * Account.instance.NitroPerUpgrade))) * Account.instance.PricePerNitro).ToString();
            Nitro.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Enable();


        }else
        {
            Price.Text = "Max";
            Nitro.gameObject.transform.FindChild("Upgrade").GetComponent<dfButton>().Disable();
        }
        UpgradeCounter.Text = currentCar.NitroUpgrade.ToString() + "/5";
        Amount.Text = (currentCar.Nitro + (currentCar.NitroUpgrade * Account.instance.NitroPerUpgrade)).ToString();
    }
	
	// Open Get money if can't upgrade, otherwise upgrade
    public void UpgradePower()
    {
        // Must match the power Cost label formula in SetUpgrades, so the charge equals the
        // displayed price.
        int Price = ((currentCar.StartPower + ((currentCar.PowerUpgrade + 1) * Account.instance.PowerPerUpgrade)) * Account.instance.PricePerPower);

        if (Account.instance.Money - Price >= 0)
        {
            Account.instance.Money -= Price;
            currentCar.PowerUpgrade += 1;
            // The redraw moves the label to the next price and disables the button once the level
            // reaches 5.
            SetUpgrades();
            SetCredits();
            Account.instance.Save();
        }
        else
        {
            OpenGoToShop();
        }
    }
	
	//Same as above, but with torque instead of power
    public void UpgradeTorque()
    {
        // Must match the torque Cost label formula in SetUpgrades.
        int Price = ((currentCar.StartTorque + ((currentCar.TorqueUpgrade + 1) * Account.instance.TorquePerUpgrade))  * Account.instance.PricePerTorque);

        if (Account.instance.Money - Price >= 0)
        {
            Account.instance.Money -= Price;
            currentCar.TorqueUpgrade += 1;
            SetUpgrades();
            SetCredits();
            Account.instance.Save();
        }
        else
        {
            OpenGoToShop();
        }
    }
	
	//Same as above, but with nitro instead of power or torque
    public void UpgradeNitro()
    {
        // The (int) cast applies to the nitro total alone, before it is multiplied by
        // PricePerNitro.
        int Price = (int)(currentCar.Nitro + ((currentCar.NitroUpgrade + 1) * Account.instance.NitroPerUpgrade)) * Account.instance.PricePerNitro;

        if (Account.instance.Money - ((currentCar.Nitro + ((currentCar.NitroUpgrade + 1) * Account.instance.NitroPerUpgrade)) * Account.instance.PricePerNitro) >= 0f)
        {
            Account.instance.Money -= Price;
            currentCar.NitroUpgrade += 1;
            SetUpgrades();
            SetCredits();
            Account.instance.Save();
        }
        else
        {
            OpenGoToShop();
        }
    }

    #endregion
}
