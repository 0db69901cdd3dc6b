using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI tool after the pointer (the screen point goes through Camera.main, keeping the
/// tool's z). At the start and at every drag step the colliders under triggerPos (this object if
/// unset), other than the tool's own, go to the tool's scripts as OnHover(Collider2D[]) and then,
/// collider by collider, to onHoverObject while the drag lasts; once none are left OnHoverOut is
/// sent once. OnEndDrag(null) ends a drag from code; the tool then tweens back to where it started
/// and raises OnTweenOverAction. dragChangeScale scales it while dragged.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[Serializable]
	public class HoverEvent : UnityEvent<GameObject> { }

	public Transform triggerPos;
	public float dragChangeScale = 1f;
	public float backTime = 0.3f;
	public HoverEvent onHoverObject = new HoverEvent();

	public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
	public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
	public event Action<UGUIDrag> OnTweenOverAction;

	bool _dragging;
	bool _returning;
	bool _hovering;
	Vector3 _startPos;
	Vector3 _startScale;

	public void OnBeginDrag(PointerEventData eventData) {
		if (!enabled)
			return;
		if (!_dragging && !_returning) {
			_startPos = transform.position;
			_startScale = transform.localScale;
		}
		transform.DOKill();
		_returning = false;
		_dragging = true;
		_hovering = false;
		transform.localScale = _startScale * dragChangeScale;
		Follow(eventData);
		if (OnBeginDragAction != null)
			OnBeginDragAction(this, eventData);
		if (_dragging)
			CheckHover();
	}

	public void OnDrag(PointerEventData eventData) {
		if (!enabled || !_dragging)
			return;
		Follow(eventData);
		CheckHover();
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (!_dragging)
			return;
		_dragging = false;
		_hovering = false;
		transform.localScale = _startScale;
		_returning = true;
		transform.DOMove(_startPos, backTime).OnComplete(() => {
			_returning = false;
			if (OnTweenOverAction != null)
				OnTweenOverAction(this);
		});
		if (OnEndDragAction != null)
			OnEndDragAction(this, eventData);
	}

	void Follow(PointerEventData eventData) {
		Camera cam = Camera.main;
		float depth = transform.position.z - cam.transform.position.z;
		Vector3 p = cam.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, depth));
		p.z = transform.position.z;
		transform.position = p;
	}

	void CheckHover() {
		Collider2D[] hits = SpriteDrag.Hovered(transform, triggerPos);
		if (hits.Length > 0) {
			_hovering = true;
			gameObject.SendMessage("OnHover", hits, SendMessageOptions.DontRequireReceiver);
			foreach (Collider2D c in hits) {
				if (!_dragging)
					break;
				onHoverObject.Invoke(c.gameObject);
			}
		} else if (_hovering) {
			_hovering = false;
			gameObject.SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
		}
	}
}
