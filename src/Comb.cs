/*
 * Fades the "hairweed" sprite while the dragged comb hovers over it, and ends the comb step once
 * the hover time reaches totalTime. The UGUIDrag on the same object supplies the begin and end
 * events, and OnHover and OnHoverOut receive the colliders under the comb. The first contact hides
 * the stage's finger hint. Completion stops and disables the drag and sends OnCombFinish to the
 * stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Comb : MonoBehaviour
{

	public StageBase stage;
	public float totalTime = 8;
	private float _passTime = 0;
	private UGUIDrag _drag;
	public Transform waterPos;
	/// <summary>
	/// Stays false until the comb first reaches the hair, so each drag start before that replays
	/// the finger hint.
	/// </summary>
	private bool _isHandShown = false;

	public void OnHover(Collider2D[] cols)
	{
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].name == "hairweed")
			{
				if (!_isHandShown)
				{
					_isHandShown = true;
					FingerScript.HideFinger(stage.finger.gameObject);
				}

				if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/comb_hair")== null)
				{
					AudioManager.Instance.PlayMusic("Sounds/Sounds/comb_hair");
				}
				
				// Time is added once per matching collider per call, and alpha is 1 -
				// passTime/totalTime; with totalTime 8, two seconds of hovering leaves alpha 0.75.
				_passTime += Time.deltaTime;
				cols[i].gameObject.GetComponent<SpriteRenderer>().color =
					new Color(1f, 1f, 1f, 1f - _passTime / totalTime);
				if (_passTime >= totalTime)
				{
					_drag.OnEndDrag(null);
					_drag.enabled = false;
					stage.SendMessage("OnCombFinish");
				}
			}
		}

	}

	public void OnHoverOut()
	{
		if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/comb_hair") != null)
		{
			AudioManager.Instance.StopMusicByPath("Sounds/Sounds/comb_hair");
		}
	}

	// Use this for initialization
	void Start()
	{
		_drag = gameObject.GetComponent<UGUIDrag>();
		_drag.OnBeginDragAction += _drag_OnBeginDragAction;
		_drag.OnEndDragAction += _drag_OnEndDragAction;
	}

	void _drag_OnEndDragAction(UGUIDrag arg1, PointerEventData arg2)
	{
		if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/comb_hair") != null)
		{
			AudioManager.Instance.StopMusicByPath("Sounds/Sounds/comb_hair");
		}
	}

	void _drag_OnBeginDragAction(UGUIDrag arg1, PointerEventData arg2)
	{
		if (!_isHandShown)
		{
			FingerScript.doUpdownFinger(stage.finger, waterPos.position);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
