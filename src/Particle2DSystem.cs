using UnityEngine;

/// <summary>
/// Groups the particle systems of an effect: Play starts the one on this object and every one
/// below it.
/// </summary>
public class Particle2DSystem : MonoBehaviour
{
	public void Play() {
		PlayAll(transform);
	}

	private static void PlayAll(Transform t) {
		ParticleSystem ps = t.GetComponent<ParticleSystem>();
		if (ps != null)
			ps.Play();
		for (int i = 0; i < t.childCount; i++)
			PlayAll(t.GetChild(i));
	}
}
