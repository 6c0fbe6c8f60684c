// Tests of the garage scene: cars, upgrades, shop, credits, level select, quitting and rating.
using UnityEngine;
using Unibill;
using Xunit;
using static Play;

public class GarageTests
{
    Garage garage;

    public GarageTests()
    {
        Fresh();
        garage = Find<Garage>();
    }

    void Reopen(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        Scenes.Open();
        garage = Find<Garage>();
    }

    [Fact]
    public void OpensWithSavedCreditsAndCar()
    {
        PlayerPrefs.SetInt("Money", 1234);
        Reopen("CurrentCar", 1);
        Assert.Equal("Credits: 1234", garage.Credits.Text);
        Assert.Equal("Crusher", garage.VehicleName.Text);
        Assert.True(Account.instance.Cars[1].MenuModel.activeSelf);
    }

    [Fact]
    public void BrowsesCarsShowingPriceOrStats()
    {
        Do("Garage.SelectRight");
        Assert.Equal("Crusher", garage.VehicleName.Text);
        Assert.Equal("20000", garage.Price.Text);
        Assert.True(garage.LockedItems.IsVisible && !garage.UnlockedItems.IsVisible);
        Do("Garage.SelectLeft");
        Assert.Equal("Rookie", garage.VehicleName.Text);
        Assert.True(garage.UnlockedItems.IsVisible && !garage.LockedItems.IsVisible);
        Assert.Equal("270", Text(garage.Power, "Amount"));
        Assert.Equal("$ 2900", Text(garage.Power, "Cost"));
        Assert.Equal("0/5", Text(garage.Torque, "UpgradeCounter"));
    }

    [Fact]
    public void CarSelectionWrapsBothWays()
    {
        Do("Garage.SelectLeft");
        Assert.Equal("Titan", garage.VehicleName.Text);
        Do("Garage.SelectRight");
        Assert.Equal("Rookie", garage.VehicleName.Text);
    }

    [Fact]
    public void BuysACarAndSavesIt()
    {
        Reopen("Money", 25000);
        Do("Garage.SelectRight", "Garage.BuyCar");
        Assert.Equal("Credits: 5000", garage.Credits.Text);
        Assert.True(garage.UnlockedItems.IsVisible);
        Assert.Equal(1, PlayerPrefs.GetInt("CrusherUnlocked", 0));
        Assert.Equal(5000, PlayerPrefs.GetInt("Money", 0));
    }

    [Fact]
    public void ShortOfCreditsSendsToShopAndPaysNothing()
    {
        Reopen("Money", 1000);
        Do("Garage.UpgradePower");
        Assert.True(garage.GoToShop.IsVisible);
        Do("Garage.CloseGoToShop", "Garage.SelectRight", "Garage.BuyCar");
        Assert.True(garage.GoToShop.IsVisible);
        Assert.Equal(1000, Account.instance.Money);
        Assert.Equal(0, Account.instance.Cars[0].PowerUpgrade);
        Assert.False(Account.instance.Cars[1].Unlocked);
    }

    [Fact]
    public void UpgradesPowerTorqueAndNitro()
    {
        Reopen("Money", 10000);
        Do("Garage.UpgradePower", "Garage.UpgradeTorque", "Garage.UpgradeNitro");
        Assert.Equal(10000 - 2900 - 2700 - 1200, Account.instance.Money);
        Assert.Equal("1/5", Text(garage.Power, "UpgradeCounter"));
        Assert.Equal("540", Text(garage.Torque, "Amount"));
        Assert.Equal("$ 1400", Text(garage.Nitro, "Cost"));
        Assert.Equal(1, PlayerPrefs.GetInt("RookieNitroUpgrade", 0));
    }

    [Fact]
    public void UpgradesStopAtFive()
    {
        Reopen("Money", 100000);
        for (int i = 0; i < 6; i++) Do("Garage.UpgradePower");
        Assert.Equal(5, Account.instance.Cars[0].PowerUpgrade);
        Assert.Equal("Max", Text(garage.Power, "Cost"));
        Assert.False(garage.Power.transform.FindChild("Upgrade").GetComponent<dfButton>().IsEnabled);
        Assert.Equal(100000 - (2900 + 3100 + 3300 + 3500 + 3700), Account.instance.Money);
    }

    [Fact]
    public void ShopScreensOpenAndClose()
    {
        Do("Garage.OpenGoToShop", "Garage.OpenShop");
        Assert.True(garage.ShopWindow.IsVisible && !garage.GoToShop.IsVisible && !garage.HouseAd.activeSelf);
        Do("Garage.CloseShop");
        Assert.True(!garage.ShopWindow.IsVisible && garage.HouseAd.activeSelf);
        Do("Garage.OpenEarnMoney");
        Account.instance.Money = 800;
        Do("Garage.CloseEarnMoney");
        Assert.False(garage.EarnMoney.IsVisible);
        Assert.Equal("Credits: 800", garage.Credits.Text);
    }

    [Fact]
    public void CreditPacksFailUnpaidAndPayOnlyWhenTheTestSays()
    {
        Assert.Contains("Purchase failed: pack_1", Log(() => Do("UnibillManager.BuyPack1")));
        Assert.Equal(0, Account.instance.Money);
        Unibiller.PayForTests(true);
        Do("UnibillManager.BuyPack1");
        Assert.Equal("Credits: 7500", garage.Credits.Text);
        Assert.Equal(7500, PlayerPrefs.GetInt("Money", 0));
        Reopen("Ads", 1);
        Do("UnibillManager.BuyPack7");
        Assert.Equal(0, PlayerPrefs.GetInt("Ads", 1));
    }

    [Fact]
    public void RewardedVideoGivesCredits()
    {
        Do("Garage.VideoAd");
        Assert.Equal(3500, Account.instance.Money);
        Assert.Equal(3500, PlayerPrefs.GetInt("Money", 0));
    }

    [Fact]
    public void LevelSelectShowsLevelsAndWhatUnlocksThem()
    {
        LevelSelect select = Find<LevelSelect>();
        Do("Garage.Race");
        Assert.True(garage.LevelSelect.IsVisible && !garage.GarageUI.IsVisible);
        Assert.Equal("Desert Valley", select.Name.Text);
        Assert.Equal("0/6 Objectives", select.Objectives.Text);
        Assert.Equal("FrozenLakeThumb", select.PreviousLevelSprite.SpriteName);
        Do("LevelSelect.NextLevel");
        Assert.Equal("Complete 5 more objectives", select.Objectives.Text);
        Assert.True(select.Locked.IsVisible && !select.PlayButton.IsEnabled);
        Do("LevelSelect.NextLevel");
        Assert.True(select.ComingSoon.IsVisible);
    }

    [Fact]
    public void LevelsUnlockEveryFiveObjectivesAndComingSoonStaysShut()
    {
        Reopen("CompletedObjectives", 5);
        LevelSelect select = Find<LevelSelect>();
        Do("Garage.Race", "LevelSelect.NextLevel");
        Assert.True(select.PlayButton.IsEnabled && !select.Locked.IsVisible);
        Do("LevelSelect.NextLevel");
        Assert.Equal("Complete 5 more objectives", select.Objectives.Text);
        Reopen("CompletedObjectives", 10);
        Do("Garage.Race", "LevelSelect.PreviousLevel", "LevelSelect.PlayLevel");
        Assert.False(Find<LevelSelect>().PlayButton.IsEnabled);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void PlaysALevelThroughTheLoadingScreen()
    {
        Do("Garage.Race", "LevelSelect.NextLevel");
        LevelSelect select = Find<LevelSelect>();
        select.PlayLevel();
        Assert.True(select.LoadingScreen.IsVisible);
        Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedLevel", 0));
        Reopen("CompletedObjectives", 5);
        Do("Garage.Race", "LevelSelect.PlayLevel");
        Assert.Equal("CanyonJump", LevelData.instance.Name);
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void BackKeyQuitsAndRatingComesAfterFiveRuns()
    {
        Do("key Escape");
        Assert.True(garage.QuitScreen.IsVisible);
        Assert.Contains("OpenURL", Log(() => Do("Garage.MoreGames")));
        for (int i = 0; i < 5; i++) { Run(); Scenes.Open(); }
        garage = Find<Garage>();
        Assert.True(garage.AskedToRate.IsVisible);
        Assert.Contains("market://details", Log(() => Do("Garage.Rate")));
        Assert.False(garage.AskedToRate.IsVisible);
        Account.instance.Money = 42;
        Do("Garage.QuitGame");
        Assert.True(Engine.Quitting);
        Assert.Equal(42, PlayerPrefs.GetInt("Money", 0));
    }
}
