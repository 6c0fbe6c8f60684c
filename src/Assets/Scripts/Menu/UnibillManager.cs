using UnityEngine;
using Unibill;
using Unibill.Impl;

/// <summary>
///  Handles the in-app purchases through Unibill.
/// </summary>
public class UnibillManager : MonoBehaviour {
    /// <summary>
    /// May be left empty in the inspector; it is looked up in Start and again before crediting a
    /// purchase.
    /// </summary>
    public Account account;

    private PurchasableItem[] items;

    // Use this for initialization
    void Start () {
        // Without the inventory resource, the component disables itself before subscribing, so no
        // handlers run and items stays unset.
        if(Resources.Load("unibillInventory.json") == null) {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }
        // Subscribe to listen for unibill events.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseCancelled += onCancelled;
        Unibiller.onPurchaseFailed += onFailed;

        // Start the biller.
        Unibiller.Initialise(null);

        // Retrieve a list of purchasable items from unibill
        // Note that because the inventory itself may have mutated, due to currency conversions, we must
        // use the Unibiller.AllPurchasableItems method to retrieve the items.
        items = Unibiller.AllPurchasableItems;

        if (account == null)
        {
            account = FindObjectOfType(typeof(Account)) as Account;
        }
	}

    // This will be invoked once Unibill has finished initialising.
    void onBillerReady(UnibillState state) {

    }

    // transactions restored will get called after unibill.Initialise is called, IF there are previously held unconsumed non-renewing 
    // transactions. They will be restored automatically onBillerReady callback will be called prior to transactions restored being
    // invoked.
    void onTransactionsRestored(bool success) {
        Debug.Log("Transactions restored.");
    }

	void onPurchased(PurchaseEvent e)
	{

        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        if (account == null)
        {
            account = FindObjectOfType(typeof(Account)) as Account;
        }

        // Credits go to Account.instance, not the account field. Each pack turns ads off, adds a
        // fixed amount, saves, then needs a Garage in the loaded scene for the label refresh.
        if (e.PurchasedItem.Id == "pack_1")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 7500;
            Account.instance.MiniSave();
            (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        if (e.PurchasedItem.Id == "pack_2")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 14500;
            Account.instance.MiniSave();
            (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        if (e.PurchasedItem.Id == "pack_3")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 28000;
            Account.instance.MiniSave();
            (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        if (e.PurchasedItem.Id == "pack_4")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 64000;
            Account.instance.MiniSave();
            (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        if (e.PurchasedItem.Id == "pack_5")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 145000;
            Account.instance.MiniSave();
            (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        if (e.PurchasedItem.Id == "pack_6")
        {
            Account.instance.Ads = false;
            Account.instance.Money += 200000;
            Account.instance.MiniSave();
           (FindObjectOfType(typeof(Garage)) as Garage).SetCredits();
        }
        // pack_7 only turns ads off, so there is no credit change to refresh.
        if (e.PurchasedItem.Id == "pack_7")
        {
            Account.instance.Ads = false;
            Account.instance.MiniSave();
        }
        if (e.PurchasedItem.Id == "pack_8")
        {
        }
    }

	void onCancelled(PurchasableItem item){
        Debug.Log("Purchase cancelled: " + item.Id);
	}

    void onFailed(PurchasableItem item){
        Debug.Log("Purchase failed: " + item.Id);
	}

    public void BuyPack1()
    {
        // Buttons pick items by position, so AllPurchasableItems must list pack_1 to pack_8 in
        // this order and hold at least 8 entries.
        Unibiller.initiatePurchase(items[0], string.Empty);
    }
    public void BuyPack2()
    {
        Unibiller.initiatePurchase(items[1], string.Empty);
    }
    public void BuyPack3()
    {
        Unibiller.initiatePurchase(items[2], string.Empty);
    }
    public void BuyPack4()
    {
        Unibiller.initiatePurchase(items[3], string.Empty);
    }
    public void BuyPack5()
    {
        Unibiller.initiatePurchase(items[4], string.Empty);
    }
    public void BuyPack6()
    {
        Unibiller.initiatePurchase(items[5], string.Empty);
    }
    public void BuyPack7()
    {
        Unibiller.initiatePurchase(items[6], string.Empty);
    }
    public void BuyPack8()
    {
        Unibiller.initiatePurchase(items[7], string.Empty);
    }
}
