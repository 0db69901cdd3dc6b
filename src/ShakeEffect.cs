using UnityEngine;

/// <summary>
/// Shakes the object around the local position it had when Play was called, a new random offset
/// of up to strength each frame, until Stop puts it back.
/// </summary>
public class ShakeEffect : MonoBehaviour
{
	public float strength = 0.05f;

	private bool _isPlaying;
	private Vector3 _origin;

	public bool isPlaying {
		get { return _isPlaying; }
	}

	public void Play() {
		if (_isPlaying)
			return;
		_origin = transform.localPosition;
		_isPlaying = true;
	}

	public void Stop() {
		if (!_isPlaying)
			return;
		_isPlaying = false;
		transform.localPosition = _origin;
	}

	void Update() {
		if (_isPlaying)
			transform.localPosition = _origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
	}
}
