// Stand-in for the Soomla Store plug-in (billing, a plain stand-in): always unpaid. A purchase is never
// paid; only a test's own GiveItem gives an item.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class PurchaseType
	{
	}

	public class MarketItem
	{
		public double Price;
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(double price) { MarketItem = new MarketItem { Price = price }; }
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string itemId, PurchaseType purchaseType) { ItemId = itemId; PurchaseType = purchaseType; }
	}

	public interface IStoreAssets
	{
		VirtualGood[] GetGoods();
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
	}

	public static class SoomlaStore
	{
		internal static readonly Dictionary<string, VirtualGood> goods = new Dictionary<string, VirtualGood>();

		public static void Initialize(IStoreAssets assets)
		{
			foreach (VirtualGood good in assets.GetGoods()) goods[good.ItemId] = good;
		}

		/// <summary>Nothing was ever paid, so nothing is restored.</summary>
		public static void RefreshInventory() { Console.WriteLine("[store] restore: nothing to restore"); }
	}

	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId) { return balances.TryGetValue(itemId, out int n) ? n : 0; }

		public static void BuyItem(string itemId)
		{
			Console.WriteLine("[store] purchase of " + itemId + " not paid");
			StoreEvents.OnMarketPurchaseCancelled(SoomlaStore.goods.TryGetValue(itemId, out VirtualGood good) ? good : null);
		}

		/// <summary>For a test's own call only.</summary>
		public static void GiveItem(string itemId, int amount) { balances[itemId] = GetItemBalance(itemId) + amount; }

		/// <summary>Unpaid again, with no store items or listeners.</summary>
		public static void Reset()
		{
			balances.Clear();
			SoomlaStore.goods.Clear();
			StoreEvents.OnMarketPurchase = delegate { };
			StoreEvents.OnMarketPurchaseCancelled = delegate { };
		}
	}
}
