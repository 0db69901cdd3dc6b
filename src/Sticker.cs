using UnityEngine;
using DG.Tweening;

/// <summary>
/// Stage5 sticker, a copy of the sticker template: Init puts it under the parent and loads
/// Stage5/sticker_NN.png through its DynamicAsset; Show pops it in.
/// </summary>
public class Sticker : MonoBehaviour
{
	public void Init(int id, Transform parent) {
		transform.SetParent(parent);
		GetComponent<DynamicAsset>().url = "Stage5/sticker_" + id.ToString("D2") + ".png";
	}

	public void Show() {
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.3f);
	}
}
