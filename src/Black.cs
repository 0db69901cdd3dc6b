/*
 * Drives a drag tool that works on a target named "black_rim". While the drag is over that target,
 * the tool plays a voice line once and keeps a looping use sound running. It also sends the screen
 * position of the drag's trigger point to girl.OnScribleBlackRim, which returns a progress value.
 * Progress of 0.95 or more marks the tool finished, and the drag is switched off when its tween
 * next ends. Hovering out and ending the drag both stop the use sound.
 */
using UnityEngine;


public class Black : MonoBehaviour
{
    public Girl girl;
    /// <summary>
    /// Keeps the voice line to one play for the lifetime of this component.
    /// </summary>
    private bool _isVoPlayed = false;
    private bool _isFinish = false;

    public void OnHover(Collider2D[] cols)
    {

        foreach (Collider2D col in cols)
        {
            if (col.name == "black_rim")
            {
                if (!_isVoPlayed)
                {
                    _isVoPlayed = true;
                    AudioManager.Instance.PlaySoundEffect("VO/3 - tools/spa/Feeling better");
                }
                // The existence check stops repeated hover calls from starting extra copies of the
                // loop.
                if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") == null)
                {
                    AudioManager.Instance.PlayMusic("Sounds/Sounds/blusher_use");
                }
                float progress = girl.OnScribleBlackRim(Camera.main.WorldToScreenPoint(gameObject.GetComponent<UGUIDrag>().triggerPos.position), gameObject.GetComponent<UGUIDrag>());
                // Traced: 0.94 leaves the tool usable, while 0.95 sets the flag; it is never
                // cleared.
                if (progress >= 0.95f)
                {
                    _isFinish = true;
                }
            }
        }
    }

    public void OnHoverOut()
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/blusher_use");
        }
    }

    void Start()
    {
        UGUIDrag _drag = gameObject.GetComponent<UGUIDrag>();
        _drag.OnEndDragAction += Drag_OnEndDragAction;
        _drag.OnTweenOverAction += Drag_OnTweenOverAction;
    }

    /// <summary>
    /// The finish flag is only acted on here, so the drag stays on until its tween has ended.
    /// </summary>
    private void Drag_OnTweenOverAction(UGUIDrag obj)
    {
        if (_isFinish)
        {
            obj.enabled = false;
        }
    }

    private void Drag_OnEndDragAction(UGUIDrag arg1, UnityEngine.EventSystems.PointerEventData arg2)
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/blusher_use");
        }
    }

    void Update()
    {
    }
}
