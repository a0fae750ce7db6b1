/*
 * Debug inspector panel that mirrors the server's store catalogue into local collections and sends
 * test purchases. LoadAllStoreItems rebuilds all four collections from
 * ItemStoreServer.instance.GetStoreItems(), either when the server raises StoreItemsLoaded or when
 * its button is pressed. The list buttons reload only when the flat list is empty. Purchases look
 * up ItemIdToPurchase in the item-id dictionary, so a load must already have run. They then fetch
 * owned items from LoginServer and send either a hard-currency receipt or a soft-currency purchase
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using PitchInvaders.ServerREST;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared;

public class DebugItemStorePanel : MonoBehaviour
{
    /// <summary>
    /// Flat copy of the last catalogue in server order; the list buttons treat a count of zero as
    /// not yet loaded.
    /// </summary>
    private List<StoreItemDocument> allStoreItems;
    /// <summary>
    /// Distinct category ids in first-seen order, kept in step with the keys of
    /// storeItemsSortedByCategory.
    /// </summary>
    private List<string> allCategories;
    private Dictionary<string, List<StoreItemDocument>> storeItemsSortedByCategory;
    /// <summary>
    /// Lookup used by both purchase buttons to validate ItemIdToPurchase and fetch its document.
    /// </summary>
    private Dictionary<string, StoreItemDocument> storeItemsByItemId;

    /// <summary>
    /// Orders this field just before the purchase buttons (601 and 602) in the Odin inspector.
    /// </summary>
    [PropertyOrder(600)]
    public string ItemIdToPurchase;

    private void Awake()
    {
        allStoreItems = new List<StoreItemDocument>();
        allCategories = new List<string>();
        storeItemsSortedByCategory = new Dictionary<string, List<StoreItemDocument>>();
        storeItemsByItemId = new Dictionary<string, StoreItemDocument>();
        // ItemStoreServer.instance must already exist when Awake runs, or the subscription below
        // throws.
        ItemIdToPurchase = string.Empty;

        // Reloads the local lists whenever the server reports a new catalogue, until OnDestroy
        // removes the handler.
        ItemStoreServer.instance.StoreItemsLoaded += OnStoreItemsLoaded;
    }

    private void OnDestroy()
    {
        // Removes the handler added in Awake so the server no longer calls into a destroyed panel.
        ItemStoreServer.instance.StoreItemsLoaded -= OnStoreItemsLoaded;
    }

    private void OnStoreItemsLoaded()
    {
        LoadAllStoreItems();
    }

    [Button("Load All Store Items")]
    public void LoadAllStoreItems()
    {
        // Clearing every collection first makes a reload replace the previous catalogue rather
        // than append to it.
        allStoreItems.Clear();
        allCategories.Clear();
        storeItemsSortedByCategory.Clear();
        storeItemsByItemId.Clear();

        List<StoreItemDocument> storeItems = ItemStoreServer.instance.GetStoreItems();

        Log("LoadAllStoreItems: Received {0} items from the server", storeItems.Count);

        allStoreItems.AddRange(storeItems);

        // Groups items by category; for categories a, b, a the result is allCategories [a, b],
        // with two items under a and one under b.
        foreach (var item in storeItems)
        {
            string categoryId = item.CategoryId;

            if (!storeItemsSortedByCategory.ContainsKey(categoryId))
            {
                storeItemsSortedByCategory.Add(categoryId, new List<StoreItemDocument>());
                allCategories.Add(categoryId);
            }

            storeItemsSortedByCategory[categoryId].Add(item);
            // Dictionary.Add throws if two items share an ItemId, leaving the collections partly
            // filled.
            storeItemsByItemId.Add(item.ItemId, item);
        }
    }

    [Button("List All Store Items")]
    public void ListAllStoreItems()
    {
        // If the server returns an empty catalogue, every press of this button triggers another
        // load.
        if (allStoreItems.Count == 0)
        {
            Log("ListAllStoreItems: List is empty, retreive from server");
            LoadAllStoreItems();
        }

        foreach (var item in allStoreItems)
        {
            Log("{0}", item);
        }
    }

    [Button("List All Categories")]
    public void ListAllCategories()
    {
        if (allStoreItems.Count == 0)
        {
            Log("ListAllCategories: List is empty, retreive from server");
            LoadAllStoreItems();
        }

        Log("ListAllCategories: There are {0} categories", allCategories.Count);
        // Builds "\"a\", \"b\", " and then trims the trailing comma and space; with no categories
        // the string stays empty and the trim is skipped.
        string str = string.Empty;
        foreach (var category in allCategories)
        {
            str += "\"" + category + "\", ";
        }
        if (str.Length >= 2)
        {
            str = str.Substring(0, str.Length - 2);
        }
        Log("ListAllCategories: Categories={0}", str);
    }

    [Button("List All Items in Category \"A\"")]
    public void ListAllItemsInCategoryA()
    {
        // Category ids are matched as case-sensitive dictionary keys, so these lowercase literals
        // must equal the server's ids exactly.
        ListAllItemsInCategory("a");
    }

    [Button("List All Items in Category \"B\"")]
    public void ListAllItemsInCategoryB()
    {
        ListAllItemsInCategory("b");
    }

    [Button("List All Items in Category \"C\"")]
    public void ListAllItemsInCategoryC()
    {
        ListAllItemsInCategory("c");
    }

    private void ListAllItemsInCategory(string categoryId)
    {
        if (allStoreItems.Count == 0)
        {
            Log("ListAllStoreItemsInCategory: List is empty, retreive from server");
            LoadAllStoreItems();
        }

        // Covers both an unknown id and a catalogue that is still empty after reloading.
        if (!storeItemsSortedByCategory.ContainsKey(categoryId))
        {
            LogErr("ListAllItemsInCategory: Error categoryId={0} does not exist", categoryId);
            return;
        }

        var items = storeItemsSortedByCategory[categoryId];
        Log("ListAllStoreItemsInCategory: There are {0} items in categoryId={1}", items.Count, categoryId);

        foreach (var item in items)
        {
            Log("{0}", item);
        }
    }

    [Button("List All Items Owned By User")]
    public void ListAllItemsOwnedByUser()
    { 
        List<string> ownedItems = LoginServer.instance.GetOwnedItems();
        // A null owned-items list ends the method without logging anything.
        if (ownedItems == null) return;

        var ownedDocs = new List<StoreItemDocument>();

        // Only owned ids present in the loaded catalogue are listed, so the count logged below can
        // exceed the number of items printed.
        foreach (var item in allStoreItems)
        {
            if (ownedItems.Contains(item.ItemId))
            {
                ownedDocs.Add(item);
            }
        }

        Log("ListAllItemsOwnedByUser: User owns {0} items", ownedItems.Count);
        Log("ListAllItemsOwnedByUser: Listing items");

        foreach (var item in ownedDocs)
        {
            Log("{0}", item);
        }
    }

    [PropertyOrder(601)]
    [Button("Purchase Item Hard Currency")]
    public void PurchaseItemHard()
    {
        if (string.IsNullOrEmpty(ItemIdToPurchase))
        {
            Log("PurchaseItemHard: Error, ItemId not specified, aborting");
            return;
        }

        // Fails for every id until a load has filled storeItemsByItemId.
        if (!storeItemsByItemId.ContainsKey(ItemIdToPurchase))
        {
            LogErr("PurchaseItemHard: Error, ItemId {0} does not exist", ItemIdToPurchase);
            return;
        }

        List<string> ownedItems = LoginServer.instance.GetOwnedItems();
        if (ownedItems == null) return;

        var ownedItemsSet = new HashSet<string>(ownedItems);
        // Already owning the item only produces a warning; the purchase still goes ahead.
        if (ownedItemsSet.Contains(ItemIdToPurchase))
        {
            Log("PurchaseItemHard: Warning, User already owns ItemId={0}", ItemIdToPurchase);
        }

        var storeItem = storeItemsByItemId[ItemIdToPurchase];
        // The overload below builds the receipt that is handed to the server.
        var receipt = PurchaseItemHard(storeItem);
        LoginServer.instance.NotifyServerHardPurchase(receipt);
    }

    /// <summary>
    /// Builds a receipt that carries only the item id, with an empty payload and signature.
    /// </summary>
    private PurchaseReceipt PurchaseItemHard(StoreItemDocument storeItem)
    {
        var receipt = new PurchaseReceipt()
        {
            ItemId = storeItem.ItemId,
            ReceiptPayload = string.Empty,
            ReceiptSignature = string.Empty
        };

        return receipt;
    }

    [PropertyOrder(602)]
    [Button("Purchase Item Soft Currency")]
    public void PurchaseItemSoft()
    {
        if (string.IsNullOrEmpty(ItemIdToPurchase))
        {
            Log("PurchaseItemSoft: Error, ItemId not specified, aborting");
            return;
        }

        if (!storeItemsByItemId.ContainsKey(ItemIdToPurchase))
        {
            LogErr("PurchaseItemSoft: Error, ItemId {0} does not exist", ItemIdToPurchase);
            return;
        }

        List<string> ownedItems = LoginServer.instance.GetOwnedItems();
        if (ownedItems == null) return;

        var ownedItemsSet = new HashSet<string>(ownedItems);
        if (ownedItemsSet.Contains(ItemIdToPurchase))
        {
            Log("PurchaseItemSoft: Warning, User already owns ItemId={0}", ItemIdToPurchase);
        }

        var storeItem = storeItemsByItemId[ItemIdToPurchase];
        float balance = LoginServer.instance.GetSoftCurrencyBalance();

        // A balance equal to the price passes; a balance of 100 against a price of 100 goes on to
        // the request.
        if (balance < storeItem.SoftPrice)
        {
            Log("PurchaseItemSoft: User has does not have enough Soft Currency to buy item (Soft Currency Balance={0}, Item Soft Price={1})", 
                balance, storeItem.SoftPrice);
            return;
        }

        Log("PurchaseItemSoft: User Soft Currency Balance={0}, ItemId={1}, Item Soft Price={2}", 
            balance, storeItem.ItemId, storeItem.SoftPrice);
        // Only the item id is sent; the balance check above is local and deducts nothing.
        LoginServer.instance.NotifyServerSoftPurchaseRequest(storeItem.ItemId);
    }

    private void Log(string message, params object[] args)
    {
        string name = this.GetType().Name;
        // The type name is joined to the message before formatting, so braces in the message are
        // read as format placeholders for args.
        var str = string.Format(name + ": " + message, args);
        Debug.Log(str);
    }

    private void LogErr(string message, params object[] args)
    {
        string name = this.GetType().Name;
        var str = string.Format(name + ": " + message, args);
        Debug.LogError(str);
    }
}
