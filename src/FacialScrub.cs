/*
 * Runs one facial scrub item. Stage3 calls Init with the chosen index, which sets the sprite url
 * and slides the item in from 20 units right. The item lands on _pos, which Start records. A hint
 * finger is shown once, after the first slide-in ends. While the item hovers over "facial_scrub",
 * its screen position goes to girl.OnScribleFacialScrub and the mask_use loop plays. A SpriteDrag
 * found disabled after that call counts as the finish, which stops the sound and blocks further
 * hovers until the next Init.
 */
using UnityEngine;
using DG.Tweening;


public class FacialScrub : MonoBehaviour
{
    public Girl girl;
    /// <summary>
    /// Resting position taken in Start; each Init tweens back to it.
    /// </summary>
    private Vector3 _pos;
    private bool _isFinish = false;

    public Transform finger;
    public Transform fingerPos;
    /// <summary>
    /// Never reset, so the hint finger appears only after the first Init.
    /// </summary>
    private bool _isShownHand = false;

    public void Init(int index)
    {
        gameObject.GetComponent<SpriteDrag>().enabled = true;
        // The index is zero-padded to two digits; for example, 3 gives "facial-scrub_u_03.png".
        gameObject.GetComponent<DynamicAsset>().url = "Stage3/facial-scrub_u_" + index.ToString("D2") + ".png";
        transform.position = transform.position + new Vector3(20, 0, 0);
        transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        gameObject.SetActive(true);
        // Cleared on every Init, so a new scrub choice can be applied again after an earlier one
        // finished.
        _isFinish = false;
        transform.DOMove(_pos, 0.5f).OnComplete(() =>
        {
            if (!_isShownHand)
            {
                _isShownHand = true;
                FingerScript.doMoveFinger(finger, transform.position, fingerPos.position);
            }
        });
    }

    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (col.name == "facial_scrub")
            {
                // After finishing, this returns at once, so no stroke is forwarded and no sound
                // restarts.
                if (_isFinish) { return; }
                if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/mask_use") == null)
                {
                    AudioManager.Instance.PlayMusic("Sounds/Sounds/mask_use");
                }
                // The first real stroke hides the hint finger.
                FingerScript.HideFinger(finger.gameObject);
                girl.OnScribleFacialScrub(Camera.main.WorldToScreenPoint(transform.position), gameObject.GetComponent<SpriteDrag>());
                // The drag is read after the girl call, and a disabled drag is treated as the
                // finish signal.
                if (!gameObject.GetComponent<SpriteDrag>().enabled)
                {
                    if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/mask_use") != null)
                    {
                        AudioManager.Instance.StopMusicByPath("Sounds/Sounds/mask_use");
                    }
                    _isFinish = true;
                }
            }
        }
    }

    public void OnHoverOut()
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/mask_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/mask_use");
        }
    }

    void Start()
    {
        // Must run before the first Init tweens, or the slide-in target would be the default
        // vector.
        _pos = transform.position;
        SpriteDrag _drag = gameObject.GetComponent<SpriteDrag>();
        _drag.OnEndDragAction += Drag_OnEndDragAction;
    }

    private void Drag_OnBeginDragAction(SpriteDrag obj)
    {
        obj.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, obj.transform.position.z));
    }

    private void Drag_OnEndDragAction(SpriteDrag obj)
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/mask_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/mask_use");
        }
    }

    void Update()
    {
    }
}
