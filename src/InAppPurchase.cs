/*
 * Keeps one persistent store component across scene loads. It initializes the Soomla store with
 * the game's assets and answers unlock queries against the first non-consumable item. Awake keeps
 * the first instance and destroys any later copy. The query and purchase methods use storeAssets,
 * which is created only in Start, so they must not be called before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppPurchase : MonoBehaviour
{
  private static InAppPurchase instance = null;

  private InAppPurchaseAssets storeAssets;

  void Awake()
  {
    if (instance == null)
    {
      instance = this;
      DontDestroyOnLoad(gameObject);
    }
    else
    {
      // The duplicate is destroyed with its GameObject.
      Destroy(gameObject);
    }
  }

  // Use this for initialization
  void Start ()
  {
    storeAssets = new InAppPurchaseAssets();

    Soomla.Store.SoomlaStore.Initialize(storeAssets);

    Soomla.Store.StoreEvents.OnMarketPurchase += onMarketPurchase;
    Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
  }
	
  // Update is called once per frame
  void Update ()
  {
  }

  public bool HasPurchasedGameUnlock()
  {
    // Index 0 assumes the asset list holds at least one non-consumable item, the game unlock.
    Soomla.Store.VirtualGood[] virtualGoodArray = storeAssets.GetNonConsumableItems();

    int balance = Soomla.Store.StoreInventory.GetItemBalance(virtualGoodArray[0].ItemId);

    // A balance above 0 means the unlock is owned.
    if (balance > 0)
    {
      return true;
    }

    return false;
  }

  public void PurchaseGameUnlock()
  {
    Soomla.Store.VirtualGood[] virtualGoodArray = storeAssets.GetNonConsumableItems();

    Soomla.Store.StoreInventory.BuyItem(virtualGoodArray[0].ItemId);
  }

  public double GetGameUnlockPrice()
  {
    Soomla.Store.VirtualGood[] virtualGoodArray = storeAssets.GetNonConsumableItems();

    // The price is the market price of the first item's purchase type, read as a market purchase.
    return (virtualGoodArray[0].PurchaseType as Soomla.Store.PurchaseWithMarket).MarketItem.Price;
  }

  public void RestorePurchases()
  {
    // This asks the store to refresh the inventory, which restores earlier purchases.
    Soomla.Store.SoomlaStore.RefreshInventory();
  }

  public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
  {
  }

  public void onMarketPurchaseCancelled(Soomla.Store.PurchasableVirtualItem pvi)
  {
  }
}
