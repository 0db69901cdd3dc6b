using UnityEngine;

/// <summary>
/// Pop-up (Prefabs/StoreView) with a buy button per product. A purchase goes through the plugin's
/// billing; once paid, the product is saved and every unlock item re-checks its lock.
/// </summary>
public class StoreView : MonoBehaviour
{
	System.Action _onClose;

	public void Init (System.Action onClose)
	{
		_onClose = onClose;
	}

	public void OnBuyFullVersion ()
	{
		Buy (UnlockManager.full_version, UnlockManager.instance.SaveUnlockFullVersion);
	}

	public void OnBuyAllContent ()
	{
		Buy (UnlockManager.all_content, UnlockManager.instance.SaveUnlockAllContent);
	}

	public void OnBuyAllLevel ()
	{
		Buy (UnlockManager.all_level, UnlockManager.instance.SaveUnlockAllLevel);
	}

	public void OnBuyNoAds ()
	{
		Buy (UnlockManager.no_ads, UnlockManager.instance.SaveUnlockAllAds);
	}

	void Buy (string productId, System.Action save)
	{
		PluginManager.Instance.Purchase (productId, (bool paid) => {
			if (!paid) {
				return;
			}
			save ();
			foreach (UnlockItem item in FindObjectsOfType<UnlockItem> ()) {
				item.Unlock ();
			}
		});
	}

	public void OnClose ()
	{
		if (_onClose != null) {
			_onClose ();
		}
		SendMessageUpwards ("OnHidePop", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
}
