/*
 * Pulses the object's scale around its starting size in an endless heartbeat-like loop.
 */
using UnityEngine;
using DG.Tweening;

public class HeartBeatEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var seq = DOTween.Sequence();

		var origin = transform.localScale;


		// There are seven half-second steps, so one cycle lasts 3.5 seconds. Each step sets x and
		// y to between 0.91 and 1.05 times the starting scale and sets z to 1.
		seq.Append(transform.DOScale(new Vector3(origin.x * 1.03f, origin.y * 1.03f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 0.95f, origin.y * 0.95f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 1.05f, origin.y * 1.05f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 0.91f, origin.y * 0.91f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 1.00f, origin.y * 1.00f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 0.92f, origin.y * 0.92f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(origin.x * 1.00f, origin.y * 1.00f, 1), 0.5f));
		seq.SetLoops(-1);

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
