// Stand-in for the Android billing plug-in (a billing service): store setup and product details
// succeed; a purchase answers unpaid unless a test's own call set Pays; consuming succeeds only
// for an owned product. Events come on a later frame. Also the plug-in's native popups, printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Singletone<T> where T : new()
{
	static T one;
	public static T instance { get { return one == null ? (one = new T()) : one; } }
}

public class CEvent
{
	public object data;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }
}

public class AndroidInAppPurchaseManager
{
	/// <summary>Whether a purchase is paid; only a test sets it.</summary>
	public bool Pays;
	readonly List<string> products = new List<string>();
	readonly HashSet<string> owned = new HashSet<string>();
	readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();

	public void addProduct(string sku) { products.Add(sku); }

	public void addEventListener(string eventName, Action<CEvent> handler)
	{
		if (!listeners.ContainsKey(eventName))
			listeners[eventName] = new List<Action<CEvent>>();
		listeners[eventName].Add(handler);
	}

	public void removeEventListener(string eventName, Action<CEvent> handler)
	{
		if (listeners.ContainsKey(eventName))
			listeners[eventName].Remove(handler);
	}

	void Dispatch(string eventName, int response, string message, string sku)
	{
		BillingResult result = new BillingResult { response = response, message = message, purchase = new GooglePurchaseTemplate { SKU = sku } };
		Engine.NextFrame(() =>
		{
			if (listeners.ContainsKey(eventName))
				foreach (Action<CEvent> handler in listeners[eventName].ToArray())
					handler(new CEvent { data = result });
		});
	}

	public void loadStore(string base64EncodedPublicKey) { Dispatch("on_billing_setup_finished", 0, "Setup successful.", null); }

	public void retrieveProducDetails() { Dispatch("on_retrieve_produc_finished", 0, products.Count + " products", null); }

	/// <summary>Responses as the store's: 0 paid, 1 not paid, 4 unknown product, 7 already owned.</summary>
	public void purchase(string sku)
	{
		if (!products.Contains(sku))
			Dispatch("on_product_purchased", 4, "Item unavailable", sku);
		else if (owned.Contains(sku))
			Dispatch("on_product_purchased", 7, "Item already owned", sku);
		else if (!Pays)
			Dispatch("on_product_purchased", 1, "Unpaid", sku);
		else
		{
			owned.Add(sku);
			Dispatch("on_product_purchased", 0, "Purchased", sku);
		}
	}

	public void consume(string sku)
	{
		bool had = owned.Remove(sku);
		Dispatch("on_product_consumed", had ? 0 : 8, had ? "Consumed" : "Item not owned", sku);
	}
}

public static class AndroidNative
{
	public static void showMessage(string title, string message) { Engine.Log("[popup] " + title + ": " + message); }
}

public static class AndroidMessage
{
	public static void Create(string title, string message) { Engine.Log("[popup] " + title + ": " + message); }
}
