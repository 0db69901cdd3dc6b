using UnityEngine;

/// <summary>
/// App-wide settings; multiTouchEnabled turns multi-touch input on or off.
/// </summary>
public class GlobalManager
{
	static GlobalManager _instance;

	public static GlobalManager Instance {
		get {
			if (_instance == null) {
				_instance = new GlobalManager ();
			}
			return _instance;
		}
	}

	public bool multiTouchEnabled {
		get { return Input.multiTouchEnabled; }
		set { Input.multiTouchEnabled = value; }
	}
}
