using UnityEngine;

/// <summary>
/// Pop-up (Prefabs/RateUsView): rate opens the store page and remembers that the game was rated;
/// later just closes.
/// </summary>
public class RateUsView : MonoBehaviour
{
	public void OnRate ()
	{
		Application.OpenURL (UnlockManager.downloadLink);
		UnlockManager.instance.SaveRateused ();
		OnClose ();
	}

	public void OnClose ()
	{
		SendMessageUpwards ("OnHidePop", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
}
