using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Coins and owned items. The product list (category;id;price per line) is read from
/// Resources/Store/products; ownership and the coin balance are kept through ZPlayerPrefs under
/// "UATC.store.id" by StoreItem.
/// </summary>
public static class StoreManager
{
	const string coinsID = "currency_coins";

	static readonly List<StoreItem> products = new List<StoreItem>();
	static readonly List<string> aircraftList = new List<string>();

	public static void StoreOpen()
	{
		products.Clear();
		aircraftList.Clear();
		TextAsset productList = Resources.Load("Store/products") as TextAsset;
		string[] lines = productList.text.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			List<string> fields = MainVars.GetParams(lines[i].Trim(), ";");
			if (fields.Count < 3) continue;
			products.Add(new StoreItem(fields[1], float.Parse(fields[2], CultureInfo.InvariantCulture)));
			if (fields[0] == "livery") aircraftList.Add(fields[1]);
		}
	}

	static StoreItem FindItem(string itemID)
	{
		for (int i = 0; i < products.Count; i++) {
			if (products[i].itemID == itemID) return products[i];
		}
		return null;
	}

	public static bool IsOwn(string itemID)
	{
		return ZPlayerPrefs.GetBool("UATC.store." + itemID);
	}

	public static float GetItemPrice(string itemID)
	{
		StoreItem item = FindItem(itemID);
		if (item == null) return 0f;
		return item.itemPrice;
	}

	public static float GetCash()
	{
		return ZPlayerPrefs.GetFloat("UATC.store." + coinsID);
	}

	public static void SetCash(float cash)
	{
		ZPlayerPrefs.SetFloat("UATC.store." + coinsID, cash);
	}

	/// <summary>
	/// Pays the price in coins and owns the item; false for an unknown item, one already owned or
	/// one the coins don't cover.
	/// </summary>
	public static bool BuyProduct(string itemID)
	{
		StoreItem item = FindItem(itemID);
		if (item == null || IsOwn(itemID) || GetCash() < item.itemPrice) return false;
		TakeItem(coinsID, item.itemPrice);
		GiveItemEnabled(itemID);
		return true;
	}

	/// <summary>Adds amount to an item's balance (the coins).</summary>
	public static void GiveItem(string itemID, float amount)
	{
		ZPlayerPrefs.SetFloat("UATC.store." + itemID, ZPlayerPrefs.GetFloat("UATC.store." + itemID) + amount);
	}

	public static void TakeItem(string itemID, float amount)
	{
		GiveItem(itemID, -amount);
	}

	/// <summary>Owns the item without paying.</summary>
	public static void GiveItemEnabled(string itemID)
	{
		ZPlayerPrefs.SetBool("UATC.store." + itemID, true);
	}

	/// <summary>Locks every priced item again; free items stay owned.</summary>
	public static void LockAll()
	{
		for (int i = 0; i < products.Count; i++) {
			if (products[i].itemID != coinsID && products[i].itemPrice > 0f) {
				ZPlayerPrefs.SetBool("UATC.store." + products[i].itemID, false);
			}
		}
	}

	/// <summary>
	/// The owned items and the coins as "count;id;...;cash;", the tail that
	/// MainVars.ReadStringData reads back.
	/// </summary>
	public static string GetProducts()
	{
		List<string> owned = new List<string>();
		for (int i = 0; i < products.Count; i++) {
			if (products[i].itemID != coinsID && IsOwn(products[i].itemID)) owned.Add(products[i].itemID);
		}
		string retVal = owned.Count.ToString("0") + ";";
		for (int i = 0; i < owned.Count; i++) retVal += owned[i] + ";";
		return retVal + GetCash().ToString("0", CultureInfo.InvariantCulture) + ";";
	}

	/// <summary>The product ids of every livery.</summary>
	public static List<string> GetAircraftList()
	{
		return new List<string>(aircraftList);
	}
}
