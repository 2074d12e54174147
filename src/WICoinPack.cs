/*
 * Plain data holder tying a store item id to an amount and a price, all settable after
 * construction.
 */
using UnityEngine;

public class WICoinPack {

	public WICoinPack(string id, int amount, int price)
	{
		ItemId = id;
		Amount = amount;
		Price = price;
	}

	public string ItemId { get; set; }
	public int Amount { get; set; }
	public int Price { get; set; }
}
