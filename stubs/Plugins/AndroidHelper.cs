// Stand-in for the native plugin's AndroidHelper (access to the Java IAP manager class).
using UnityEngine;

/// <summary>
/// Gives the Java IAP manager class; its static "platformCode" (32 = Google Play) is whatever the
/// host set on AndroidJavaClass(iapManagerClassName).
/// </summary>
public static class AndroidHelper
{
	/// <summary>Host side: the Java class name whose statics the IAP manager reads.</summary>
	public const string iapManagerClassName = "com.plugin.iap.IapManager";

	public static AndroidJavaClass getIapManagerAndroidObject()
	{
		return new AndroidJavaClass(iapManagerClassName);
	}
}
