// Stand-in for the Unibill in-app purchase plug-in (Unibiller): only what InAppShop, DiamondWindow and DiamondButton call.
// The inventory comes from the game's resource "unibillInventory" (a JSON list of products).
// No store is reached: every purchase is answered as failed (unpaid) unless a test has called Unibiller.PayForTests(true).
using System;
using System.Collections.Generic;
using System.Text.Json;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
    internal PurchasableItem(string id, string name, string description, string localizedPriceString)
    {
        Id = id; this.name = name; this.description = description; this.localizedPriceString = localizedPriceString;
    }
    public string Id { get; private set; }
    public string name { get; private set; }
    public string description { get; private set; }
    public string localizedPriceString { get; private set; }
}

public class PurchaseEvent
{
    internal PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
    public PurchasableItem PurchasedItem { get; private set; }
    public string Receipt { get; private set; }
}

public static class Unibiller
{
    public const string InventoryResource = "unibillInventory";

    static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
    static int receiptCounter;
    static bool payForTests;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
#pragma warning disable CS0067 // subscribed to by the game, never raised here: no restore, cancel or deferral happens without a store
    public static event Action<bool> onTransactionsRestored;
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
#pragma warning restore CS0067

    public static bool Initialised { get; private set; }
    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    // For tests only: the game never calls this. true lets purchases complete; false (the default) answers them unpaid.
    public static void PayForTests(bool pay) { payForTests = pay; }

    /// <summary>
    /// onBillerReady fires before Initialise returns because no store is contacted, whereas Unibill
    /// reports readiness once the store answers.
    /// </summary>
    public static void Initialise(List<object> mutators)
    {
        UnityEngine.TextAsset asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(InventoryResource);
        List<PurchasableItem> items = new List<PurchasableItem>();
        bool skipped = false;
        UnibillState state;
        try
        {
            if (asset == null || asset.text == null) throw new InvalidOperationException("inventory resource missing");
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                foreach (JsonElement p in doc.RootElement.EnumerateArray())
                {
                    string id = Text(p, "id");
                    if (string.IsNullOrEmpty(id)) { skipped = true; continue; }
                    items.Add(new PurchasableItem(id, Text(p, "name"), Text(p, "description"), Text(p, "localizedPriceString")));
                }
            }
            state = items.Count == 0 ? UnibillState.CRITICAL_ERROR : skipped ? UnibillState.SUCCESS_WITH_ERRORS : UnibillState.SUCCESS;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Unibiller stand-in: cannot read " + InventoryResource + ": " + e.Message);
            items.Clear();
            state = UnibillState.CRITICAL_ERROR;
        }
        AllPurchasableItems = items.ToArray();
        Initialised = state != UnibillState.CRITICAL_ERROR;
        if (onBillerReady != null) onBillerReady(state);
    }

    /// <summary>
    /// The answer comes before this call returns rather than later from a store, and a completed
    /// purchase gets a receipt made only of the item id and a running number, not a store receipt.
    /// </summary>
    public static void initiatePurchase(PurchasableItem purchasableItem, string developerPayload)
    {
        bool known = Initialised && purchasableItem != null && Array.IndexOf(AllPurchasableItems, purchasableItem) >= 0;
        if (!known || !payForTests)
        {
            if (onPurchaseFailed != null) onPurchaseFailed(purchasableItem);
            return;
        }
        int count;
        purchaseCounts.TryGetValue(purchasableItem.Id, out count);
        purchaseCounts[purchasableItem.Id] = count + 1;
        string receipt = purchasableItem.Id + ":" + (++receiptCounter);
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(purchasableItem, receipt));
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        int count;
        return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
    }

    static string Text(JsonElement product, string key)
    {
        JsonElement value;
        return product.ValueKind == JsonValueKind.Object && product.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String
            ? value.GetString() : null;
    }
}
