using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags a world-space tool with the mouse (OnMouseDown/Drag/Up, all ignored while disabled),
/// keeping the grab offset and the tool's z. At the press and at every drag frame the colliders
/// under triggerPos (this object if unset), other than the tool's own, go to the tool's scripts
/// as OnHover(Collider2D[]); once none are left OnHoverOut is sent once. On release the tool
/// tweens back to where it started. BackPosition ends the drag and puts it back at once, without
/// raising OnEndDragAction.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
	public Transform triggerPos;
	public float backTime = 0.3f;

	public event Action<SpriteDrag> OnBeginDragAction;
	public event Action<SpriteDrag> OnEndDragAction;

	bool _dragging;
	bool _returning;
	bool _hovering;
	Vector3 _startPos;
	Vector3 _offset;

	void OnMouseDown() {
		if (!enabled)
			return;
		if (!_dragging && !_returning)
			_startPos = transform.position;
		transform.DOKill();
		_returning = false;
		_dragging = true;
		_hovering = false;
		_offset = transform.position - MouseWorld();
		if (OnBeginDragAction != null)
			OnBeginDragAction(this);
		if (_dragging && enabled)
			CheckHover();
	}

	void OnMouseDrag() {
		if (!enabled || !_dragging)
			return;
		Vector3 p = MouseWorld() + _offset;
		p.z = transform.position.z;
		transform.position = p;
		CheckHover();
	}

	void OnMouseUp() {
		if (!enabled || !_dragging)
			return;
		_dragging = false;
		_hovering = false;
		_returning = true;
		transform.DOMove(_startPos, backTime).OnComplete(() => { _returning = false; });
		if (OnEndDragAction != null)
			OnEndDragAction(this);
	}

	public void BackPosition() {
		transform.DOKill();
		if (_dragging || _returning)
			transform.position = _startPos;
		_dragging = false;
		_returning = false;
		_hovering = false;
	}

	Vector3 MouseWorld() {
		Vector3 m = Input.mousePosition;
		Camera cam = Camera.main;
		Vector3 p = cam.ScreenToWorldPoint(new Vector3(m.x, m.y, transform.position.z - cam.transform.position.z));
		p.z = transform.position.z;
		return p;
	}

	void CheckHover() {
		Collider2D[] hits = Hovered(transform, triggerPos);
		if (hits.Length > 0) {
			_hovering = true;
			gameObject.SendMessage("OnHover", hits, SendMessageOptions.DontRequireReceiver);
		} else if (_hovering) {
			_hovering = false;
			gameObject.SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The colliders under triggerPos (the tool itself if unset), other than the tool's own. Both
	/// drags use it.
	/// </summary>
	public static Collider2D[] Hovered(Transform tool, Transform triggerPos) {
		Transform t = triggerPos != null ? triggerPos : tool;
		List<Collider2D> hits = new List<Collider2D>();
		foreach (Collider2D c in Physics2D.OverlapPointAll(new Vector2(t.position.x, t.position.y)))
			if (!IsOwn(tool, c.transform))
				hits.Add(c);
		return hits.ToArray();
	}

	static bool IsOwn(Transform tool, Transform t) {
		for (; t != null; t = t.parent)
			if (t == tool)
				return true;
		return false;
	}
}
