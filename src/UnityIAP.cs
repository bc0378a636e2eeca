using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the five gold packs through the store. A paid purchase adds the pack's gold through the
/// menu's IAPManager.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{
    public static UnityIAP Instance { get; set; }

    // The packs' product ids and their gold, in the same order.
    static readonly string[] ProductIds = { "gold12", "gold39", "gold125", "gold250", "gold720" };
    static readonly int[] PackGold = { 12, 39, 125, 250, 720 };
    StoreController _store;

    void Awake()
    {
        // The first UnityIAP is kept across scenes; a later copy removes itself.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        UnityPurchasing.Initialize(this, ProductType.Consumable, ProductIds);
    }

    public void Buy12Gold()
    {
        _store.InitiatePurchase(ProductIds[0]);
    }

    public void Buy39Gold()
    {
        _store.InitiatePurchase(ProductIds[1]);
    }

    public void Buy125Gold()
    {
        _store.InitiatePurchase(ProductIds[2]);
    }

    public void Buy250Gold()
    {
        _store.InitiatePurchase(ProductIds[3]);
    }

    public void Buy720Gold()
    {
        _store.InitiatePurchase(ProductIds[4]);
    }

    public string GetPrice(string id)
    {
        return _store.WithID(id).localizedPriceString;
    }

    public void OnInitialized(StoreController controller)
    {
        _store = controller;
    }

    public PurchaseProcessingResult ProcessPurchase(Product product)
    {
        FindObjectOfType<IAPManager>().UpdateGold(PackGold[Array.IndexOf(ProductIds, product.id)]);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        print("Purchase of " + product.id + " failed: " + reason);
    }
}
