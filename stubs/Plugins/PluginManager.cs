// Stand-in for the native plugin's PluginManager (network check and store billing; no native plugin on this machine).
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

/// <summary>
/// The plugin's entry point: answers the network check with the machine's network state, reports no
/// ad removal, and runs store purchases that stay unpaid unless a test marks the product paid.
/// </summary>
public class PluginManager
{
	static PluginManager _instance;
	public static PluginManager Instance { get { return _instance ?? (_instance = new PluginManager()); } }

	/// <summary>Host side (tests only): product ids whose purchase the store answers as paid. Emptied by Player.Reset.</summary>
	public static HashSet<string> testPaidProducts = new HashSet<string>();

	static PluginManager() { UnityEngine.Player.onReset += () => testPaidProducts.Clear(); }

	public bool IsAdRemovedByIAP { get { return false; } }

	/// <summary>Calls back at once with "true" or "false" for the machine's network availability.</summary>
	public void AddNetworkCheckCallBack(Action<string> callBack)
	{
		bool online = NetworkInterface.GetIsNetworkAvailable();
		callBack(online ? "true" : "false");
	}

	/// <summary>Buys productId from the store; onResult gets whether it was paid.</summary>
	public void Purchase(string productId, Action<bool> onResult)
	{
		onResult(testPaidProducts.Contains(productId));
	}
}
