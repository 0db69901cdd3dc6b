/*
 * Drives a pointing-finger hint. Update swaps the renderer through the finger sprites every half
 * second. The static helpers place a finger, kill any tweens whose id is that transform, and then
 * loop a jump, slide or bob tagged with the transform. A later helper call or HideFinger can then
 * kill that loop.
 */
using UnityEngine;
using DG.Tweening;



public class FingerScript : MonoBehaviour
{
	public Material Mat;
	public Sprite[] fingers;
	
	public Sprite clickEffect;
	public SpriteRenderer ClickEffectRender;
	
	public SpriteRenderer m_Render;
	private float m_DeltaTime;
	private float INTERVAL = 0.5f;
	private int m_Count;
	
	void Start()
	{
		m_Render.material = Mat;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_DeltaTime += Time.deltaTime;
		
		// The sprite shown is m_Count modulo the array length, so 3 sprites play frames 0,1,2,0
		// and so on; the Length check avoids a modulo by zero on an empty array.
		if(fingers.Length > 0 && m_DeltaTime > INTERVAL)
		{
			m_Render.sprite = fingers[m_Count % fingers.Length];
			m_DeltaTime = 0;
			m_Count ++;
		}
		
	}
	
	public static void doJumpFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
	{
		// Only x and y come from the arguments; z keeps the finger's current depth so its draw
		// order is unchanged.
		Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
		Vector3 endPos = new Vector3(endPost.x, endPost.y, finger.position.z);
		
		// This kills earlier loops on this finger, since every sequence below is tagged with
		// SetId(finger).
		DOTween.Kill(finger);
		finger.position = startPos;
		finger.gameObject.SetActive(true);
		
		Sequence seq = DOTween.Sequence();
		
		seq.AppendCallback(()=>{
			finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
		});
		seq.Append(finger.DOJump(endPos, 2, 1, time).SetEase(Ease.Linear));
		// Each pass hides the sprite, snaps back to the start and waits two seconds; SetLoops(-1)
		// repeats this until the tweens are killed.
		seq.AppendCallback(()=>{
			finger.GetComponentInChildren<SpriteRenderer>().enabled = false;
			finger.position = startPos;
		}).AppendInterval(2).SetId(finger).SetLoops(-1);
	}
	
	public static void doMoveFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
	{
		Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
		Vector3 endPos = new Vector3(endPost.x, endPost.y, finger.position.z);
		
		DOTween.Kill(finger);
		finger.position = startPos;
		finger.gameObject.SetActive(true);
		
		Sequence seq = DOTween.Sequence();
		
		seq.AppendCallback(()=>{
			finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
		});
		seq.Append(finger.DOMove(endPos, time).SetEase(Ease.Linear));
		seq.AppendCallback(()=>{
			finger.GetComponentInChildren<SpriteRenderer>().enabled = false;
			finger.position = startPos;
		}).AppendInterval(2).SetId(finger).SetLoops(-1);
	}
	
	public static void doUpdownFinger(Transform finger, Vector3 pos)
	{
		DOTween.Kill(finger);
		
		finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
		Vector3 originPos = new Vector3(pos.x, pos.y, finger.position.z);
		finger.position = originPos;
		finger.gameObject.SetActive(true);
		
		Sequence seq = DOTween.Sequence();
		
		// Both targets read finger.position when the sequence is built, so the finger rises 0.2
		// units above pos and returns to pos, with each half taking 0.5 seconds.
		seq.Append(finger.DOMove(finger.position + new Vector3(0,0.2f,0), 0.5f).SetEase(Ease.Linear))
			.Append(finger.DOMove(finger.position, 0.5f).SetEase(Ease.Linear))
				.SetLoops(-1).SetId(finger);
	}
	
	public static void HideFinger()
	{
		// GameObject.Find only returns active objects named exactly "finger", so a finger that is
		// already hidden is skipped.
		GameObject g = GameObject.Find("finger");
		if(g != null)
		{
			DOTween.Kill(g.transform);
			g.gameObject.SetActive(false);
		}
	}
	
	public static void HideFinger(GameObject fingerObject)
	{
		if(fingerObject != null)
		{
			DOTween.Kill(fingerObject.transform);
			fingerObject.gameObject.SetActive(false);
		}
	}
}
