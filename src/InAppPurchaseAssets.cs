using Soomla.Store;

/// <summary>
/// The game's store items: one non-consumable, the full-game unlock, bought through the market.
/// </summary>
public class InAppPurchaseAssets : IStoreAssets
{
  public const string GAME_UNLOCK_ITEM_ID = "game_unlock";

  static readonly VirtualGood gameUnlock = new VirtualGood(GAME_UNLOCK_ITEM_ID, new PurchaseWithMarket(1.99));

  public VirtualGood[] GetGoods()
  {
    return GetNonConsumableItems();
  }

  public VirtualGood[] GetNonConsumableItems()
  {
    return new VirtualGood[] { gameUnlock };
  }
}
