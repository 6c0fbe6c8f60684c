// Stand-in for Unibill (billing): a store whose buyer has not paid, so every purchase fails.
// Only a test's own call to PayForTests makes purchases complete; Engine.Reset starts it afresh.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Unibill.Impl
{
    public enum UnibillState { SUCCESS }
}

namespace Unibill
{
    using Unibill.Impl;

    public class PurchasableItem
    {
        public string Id;
        public string name;
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
    }

    public static class Unibiller
    {
        static Dictionary<string, int> purchases = new Dictionary<string, int>();
        static bool buyerPays;

        public static event Action<UnibillState> onBillerReady;
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchasableItem> onPurchaseCancelled;
        public static event Action<PurchasableItem> onPurchaseFailed;

        public static PurchasableItem[] AllPurchasableItems { get; private set; }

        // Reads the inventory resource, a list of items with an id and a name each.
        public static void Initialise(object runtimeProducts)
        {
            string json = ((TextAsset)Resources.Load("unibillInventory.json")).text;
            AllPurchasableItems = JsonDocument.Parse(json).RootElement.EnumerateArray()
                .Select(i => new PurchasableItem { Id = i.GetProperty("id").GetString(), name = i.GetProperty("name").GetString() }).ToArray();
            if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
        }

        public static void initiatePurchase(PurchasableItem item, string developerPayload)
        {
            if (!buyerPays)
            {
                if (onPurchaseFailed != null) onPurchaseFailed(item);
                return;
            }
            purchases[item.Id] = GetPurchaseCount(item) + 1;
            if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item });
        }

        public static int GetPurchaseCount(PurchasableItem item) { return purchases.ContainsKey(item.Id) ? purchases[item.Id] : 0; }

        // Only a test's own call sets the buyer paying.
        public static void PayForTests(bool pays) { buyerPays = pays; }

        // A new start of the program: no listeners, purchases or paying buyer.
        internal static void Reset()
        {
            buyerPays = false;
            purchases.Clear();
            onBillerReady = null;
            onTransactionsRestored = null;
            onPurchaseCompleteEvent = null;
            onPurchaseCancelled = null;
            onPurchaseFailed = null;
        }
    }
}
