/*
 * Drier tool that fades the "hairwater" sprite over totalTime seconds of hovering. While it
 * hovers, the tool shakes that sprite and turns the girl's back animation toward the side the
 * drier is on. Drag start plays the hairdrier loop and wind particles. Drag end and hover-out both
 * stop the shake and reset the pose to the straight breathing animation. Completion disables the
 * drag and sends OnDrierFinish to the stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Drier : MonoBehaviour
{
	enum Sides
	{
		None,
		leftside,
		rightside
	};

	public StageBase stage;
	public Animator girlBack;
	public ParticleSystem windPs;
	public float totalTime = 8;
	private float _passTime = 0;
	private UGUIDrag _drag;
	/// <summary>
	/// Keeps the last shake effect that was started, so hover-out and drag end can stop it.
	/// </summary>
	private ShakeEffect _tempEffect;
	/// <summary>
	/// None means no side has been chosen yet, so the next hover always plays a winding animation.
	/// </summary>
	private Sides _curSide = Sides.None;
	public Transform waterPos;
	private bool _isHandShown = false;
	private bool _isPlayedVo=false;

	private bool _isPlayedWarmVo = false ;
	public void OnHover(Collider2D[] cols)
	{
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].name == "hairwater")
			{
				if (!_isHandShown)
				{
					_isHandShown = true;
					FingerScript.HideFinger(stage.finger.gameObject);
				}

				if (!_isPlayedWarmVo)
				{
					_isPlayedWarmVo = true;
					AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/So warm");
				}
				// A shake is started only when the effect is not already playing, so hovering
				// every frame does not restart it.
				if (!cols[i].gameObject.GetComponent<ShakeEffect>().isPlaying)
				{
					_tempEffect = cols[i].gameObject.GetComponent<ShakeEffect>();
					_tempEffect.Play();
				}
				Sides previousSide = _curSide;
				// An x of 0.5 or more counts as leftside and plays the "_r" clip. Anything below
				// that counts as rightside and plays "_l".
				if (transform.position.x >= 0.5f)
				{
					_curSide = Sides.leftside;
				}
				else
				{
					_curSide = Sides.rightside;
				}
				// The clip is only replayed when the side changes, so the Animator is not
				// restarted on every hover call.
				if (previousSide != _curSide)
				{
					if (_curSide == Sides.leftside)
					{
						girlBack.Play("girl_back_winding_r");
					}
					else
					{
						girlBack.Play("girl_back_winding_l");
					}
				}
				
				_passTime += Time.deltaTime;
				cols[i].gameObject.GetComponent<SpriteRenderer>().color =
					new Color(1f, 1f, 1f, 1f - _passTime / totalTime);
				if (_passTime >= totalTime)
				{
					_drag.OnEndDrag(null);
					_drag.enabled = false;
					stage.SendMessage("OnDrierFinish");
				}
			}
		}

	}

	public void OnHoverOut()
	{
		if (_tempEffect != null)
		{
			_tempEffect.Stop();
		}

		// Resetting to None forces the winding clip to replay when the drier comes back over the
		// hair.
		_curSide = Sides.None;
		girlBack.Play("girl_back_straight_breath");
	}

	// Use this for initialization
	void Start()
	{
		_drag = gameObject.GetComponent<UGUIDrag>();
		_drag.OnEndDragAction += OnEndDragAction;
		_drag.OnBeginDragAction += _drag_OnBeginDragAction;
	}

	void _drag_OnBeginDragAction(UGUIDrag arg1, PointerEventData arg2)
	{
		if (!_isPlayedVo)
		{
			_isPlayedVo = true;
			AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/Dye my hair.");
		}

		if (!_isHandShown)
		{
			FingerScript.doUpdownFinger(stage.finger, waterPos.position);
		}
		AudioManager.Instance.PlayMusic("Sounds/Sounds/hairdrier");
		windPs.Play();
	}

	void OnEndDragAction(UGUIDrag arg1, PointerEventData arg2)
	{
		if (_tempEffect != null)
		{
			_tempEffect.Stop();
		}

		_curSide = Sides.None;
		girlBack.Play("girl_back_straight_breath");
		AudioManager.Instance.StopMusicByPath("Sounds/Sounds/hairdrier");
		windPs.Stop();
	}

	// Update is called once per frame
	void Update()
	{
	}
}
