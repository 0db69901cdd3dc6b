using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up (Prefabs/RankView) showing the girl's rank and fans.
/// </summary>
public class RankView : MonoBehaviour
{
	public Text txtRank;
	public Text txtFans;

	public void Init (Girl girl)
	{
		txtRank.text = girl.rankExp.ToString ();
		txtFans.text = girl.fansCount.ToString ();
	}

	public void OnClose ()
	{
		SendMessageUpwards ("OnHidePop", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
}
