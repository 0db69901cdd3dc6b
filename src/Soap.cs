/*
 * Runs a two-phase soap-then-rinse tool. In phase one, hovering over the bubble colliders switches
 * on each bubble's DynamicAsset. Once 12 of 14 are shown, all are forced on, the stage gets
 * OnBubbleStepOneFinish, and after 0.5 s the tool becomes a sprinkler. In phase two, hovering
 * hides bubbles through their SpriteRenderer. Once at most two remain, the drag is locked and the
 * stage gets OnBubbleFinish. Hover handling is rate-limited by a shared timer. Drag begin and end
 * switch the sound, particles and shower child to match the current phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Soap : MonoBehaviour
{
    public StageBase stage;
    public ParticleSystem ps;

    public Transform[] bubbles;

    /// <summary>
    /// One flag per bubble, using the same index as bubbles; Start allocates 14 entries.
    /// </summary>
    private bool[] isShow;
    private bool _isBubbleFinish = false;
    private GameObject _goShower;
    private bool _isShowedFinger = false;
    /// <summary>
    /// The hover interval in seconds; it combines with _hoverTime to rate-limit bubble changes.
    /// </summary>
    private float _totalTime = 0.1f;
    private float _hoverTime = 0f;
    private bool _isBubbleVOPlayed = false;
    private bool _isFinish = false;

    public void OnHover(Collider2D[] cols)
    {

        foreach (Collider2D col in cols)
        {
            // The bound is fixed at 14, so bubbles needs at least 14 entries for this index to
            // hold.
            for (int i = 0, max = 14; i < max; i++)
            {
                if (col.gameObject == bubbles[i].gameObject)
                {   
                    // A single timer covers every bubble and call, and the return leaves the whole
                    // method. At about 60 fps (0.0167 s per frame) roughly seven hovering frames
                    // pass before one bubble changes.
                    _hoverTime += Time.deltaTime;
                    if (_hoverTime <= _totalTime)
                    {
                        return;
                    }
                    // Resetting here means each change needs another full interval.
                    _hoverTime = 0;
                    if (!_isBubbleFinish)
                    {
                        if (isShow[i] == false)
                        {
                            FingerScript.HideFinger(stage.finger.gameObject);
                            if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/shampoo_use") == null)
                            {
                                AudioManager.Instance.PlayMusic("Sounds/Sounds/shampoo_use");
                            }
                            bubbles[i].gameObject.GetComponent<DynamicAsset>().enabled = true;
                            isShow[i] = true;
                            // Twelve revealed bubbles are enough; the remaining two are switched
                            // on below, and SetAllShow marks them shown.
                            if (IsShowAll())
                            {
                                gameObject.GetComponent<UGUIDrag>().OnEndDrag(null);
                                for (int j = 0; j < bubbles.Length; j++)
                                {
                                    bubbles[j].gameObject.GetComponent<DynamicAsset>().enabled = true;
                                }
                                SetAllShow();
                                stage.SendMessage("OnBubbleStepOneFinish");
                                // _isBubbleFinish stays false for 0.5 s. With every flag already
                                // true, hovers change nothing in that gap.
                                StartCoroutine(SetBubbleFinish());
                            }
                            // At most one bubble changes per collider per call.
                            break;
                        }
                    }
                    else
                    {
                        if (isShow[i] == true)
                        {
                            FingerScript.HideFinger(stage.finger.gameObject);
                            bubbles[i].gameObject.GetComponent<SpriteRenderer>().enabled = false;
                            isShow[i] = false;
                            // Once 12 of the 14 are hidden, the rest are hidden too and the tool
                            // is done.
                            if (IsHideAll())
                            {
                                gameObject.GetComponent<UGUIDrag>().OnEndDrag(null);
                                gameObject.GetComponent<UGUIDrag>().enabled = false;
                                for (int j = 0; j < bubbles.Length; j++)
                                {
                                    bubbles[j].gameObject.GetComponent<SpriteRenderer>().enabled = false;
                                }
                                _isFinish = true;
                                stage.SendMessage("OnBubbleFinish");
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    IEnumerator SetBubbleFinish()
    {
        yield return new WaitForSeconds(.5f);
        gameObject.GetComponent<DynamicAsset>().url = "UI/Stage/uiicon/3/sprinkler-head.png";
        UGUIDrag _drag = gameObject.GetComponent<UGUIDrag>();
        _drag.dragChangeScale = 3;
        _isBubbleFinish = true;
        // Resetting this lets the hint finger show again on the first rinse drag.
        _isShowedFinger = false;
    }

    bool IsShowAll()
    {
        int _count = 0;
        foreach (var item in isShow)
        {
            if (item)
            {
                _count++;
            }
        }
        // For example, 11 shown returns false and 12 returns true.
        if (_count >= 12){ return true; }
        return false;
    }

    bool IsHideAll()
    {
        int _count = 0;
        foreach (var item in isShow)
        {
            if (item)
            {
                _count++;
            }
        }
        // For example, 3 still shown returns false and 2 returns true.
        if (_count <= 2) { return true; }
        return false;
    }

    void SetAllShow()
    {
        for (int i = 0, max = 14; i < max; i++)
        {
            isShow[i] = true;
        }
    }

    void Start()
    {
        isShow = new bool[14];
        for (int i = 0; i < 14; i++)
        {
            isShow[i] = false;
        }
        UGUIDrag _drag = gameObject.GetComponent<UGUIDrag>();
        _drag.OnEndDragAction += Drag_OnEndDragAction;
        _drag.OnBeginDragAction += Drag_OnBeginDragAction;
        _drag.OnTweenOverAction += Drag_OnTweenOverAction;
        // Child 3 is the shower object that drag begin and end toggle in phase two.
        _goShower = transform.GetChild(3).gameObject;
    }

    private void Drag_OnTweenOverAction(UGUIDrag obj)
    {
        if (_isFinish)
        {
            obj.enabled = false;
        }
    }

    private void Drag_OnBeginDragAction(UGUIDrag arg1, UnityEngine.EventSystems.PointerEventData arg2)
    {
        if (_isBubbleFinish)
        {
            ps.Play();
            AudioManager.Instance.PlayMusic("Sounds/Sounds/showerhead_use");
            _goShower.SetActive(true);
        }
        else
        {
            if (!_isBubbleVOPlayed)
            {
                _isBubbleVOPlayed = true;
                AudioManager.Instance.PlaySoundEffect("VO/3 - tools/spa/Bubble cream");
            }
        }
        if (!_isShowedFinger)
        {
            _isShowedFinger = true;
            // The hint points at the first bubble, once per phase.
            FingerScript.doUpdownFinger(stage.finger, bubbles[0].transform.position);
        }

    }

    private void Drag_OnEndDragAction(UGUIDrag arg1, UnityEngine.EventSystems.PointerEventData arg2)
    {
        // Stops only the sound that belongs to the current phase.
        if (_isBubbleFinish)
        {
            ps.Stop();
            _goShower.SetActive(false);
            if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/showerhead_use") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Sounds/showerhead_use");
            }
           
        }
        else
        {
            if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/shampoo_use") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Sounds/shampoo_use");
            }
        }
    }

    void Update()
    {
    }
}
