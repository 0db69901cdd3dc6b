// Stand-in for the native plugin's ModuleManager (ad and analytics modules; no native plugin on this machine).
using System.Collections.Generic;

/// <summary>
/// Records each module the game enters, in order. No ad is ever shown.
/// </summary>
public class ModuleManager
{
	static ModuleManager _instance;
	public static ModuleManager Instance { get { return _instance ?? (_instance = new ModuleManager()); } }

	/// <summary>Host side: names of the modules entered since the last Player.Reset.</summary>
	public static List<string> enteredModules = new List<string>();

	static ModuleManager() { UnityEngine.Player.onReset += () => enteredModules.Clear(); }

	/// <summary>Records the module; showAd would show an interstitial, which the stand-in never does.</summary>
	public void EnterModule(string moduleName, bool showAd = false)
	{
		enteredModules.Add(moduleName);
	}
}
