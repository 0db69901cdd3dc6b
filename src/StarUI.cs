using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Big-star panel in the map's photo studio: the "n/3" text and a pop of the star icon.
/// </summary>
public class StarUI : MonoBehaviour
{
	public Text txtCount;
	public Transform star;

	public void SetText(string text) {
		txtCount.text = text;
	}

	/// <summary>
	/// The star grows from nothing back to its full size in 0.5 s.
	/// </summary>
	public void PlayStarAnim() {
		star.localScale = Vector3.zero;
		star.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBack);
	}
}
