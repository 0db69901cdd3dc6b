using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Stage5 share view: pops in, shows the finished photo and counts the fans number from 0 up to
/// the girl's fans over duration seconds.
/// </summary>
public class CountUpEffect : MonoBehaviour
{
	public Girl girl;
	public Image photo;
	public Text txtFans;
	public float duration = 1.5f;

	private int _target;
	private float _time;
	private bool _counting;

	public void Show() {
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.5f);
	}

	/// <summary>
	/// The photo keeps its height and takes the rect's aspect.
	/// </summary>
	public void Init(Texture2D texture, Rect rect) {
		photo.overrideSprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
		Vector2 size = photo.rectTransform.sizeDelta;
		photo.rectTransform.sizeDelta = new Vector2(size.y * rect.width / rect.height, size.y);

		_target = girl.fansCount;
		_time = 0;
		_counting = true;
		txtFans.text = "0";
	}

	void Update() {
		if (!_counting)
			return;
		_time += Time.deltaTime;
		float t = Mathf.Min(1f, _time / duration);
		txtFans.text = ((int)(_target * t)).ToString();
		if (t >= 1f)
			_counting = false;
	}
}
