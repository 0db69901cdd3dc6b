using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Stage star counter. StarFly sends a copy of starPrefab from a world point to starIcon; the
/// count grows by the given amount when that star arrives, and the copy is destroyed.
/// </summary>
public class StarManager : MonoBehaviour
{
	public Text txtCount;
	public Transform starIcon;
	public GameObject starPrefab;
	public float flyTime = 0.8f;

	private int _count;

	public void Init(int count) {
		_count = count;
		txtCount.text = _count.ToString();
	}

	public void StarFly(Vector3 from, int count) {
		GameObject go = Instantiate(starPrefab);
		go.transform.SetParent(transform);
		go.transform.position = from;
		go.SetActive(true);
		go.transform.DOMove(starIcon.position, flyTime).OnComplete(() => {
			_count += count;
			txtCount.text = _count.ToString();
			Destroy(go);
		});
	}
}
