/*
 * Drives the rinse sprinkler used after the facial scrub. Starting a drag plays the particles and
 * the showerhead loop, and ending the drag stops both. While the sprinkler hovers over
 * "facial_scrub", the screen position of its trigger point goes to
 * girl.OnSprinklerScribleFacialScrub. If the drag is disabled after that call, the rinse counts as
 * done, so particles and sound stop even without an end-drag event.
 */
using UnityEngine;
using DG.Tweening;


public class SprinklerForFacialScrub : MonoBehaviour {
    public Girl girl;
    public ParticleSystem ps;

    public void OnHover(Collider2D[] cols)
    {

        foreach (Collider2D col in cols)
        {
            if (col.name == "facial_scrub")
            {
                SpriteDrag _drag = gameObject.GetComponent<SpriteDrag>();
                girl.OnSprinklerScribleFacialScrub(Camera.main.WorldToScreenPoint(_drag.triggerPos.position), gameObject.GetComponent<SpriteDrag>());
                if (!_drag.enabled)
                {
                    ps.Stop();
                    if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/showerhead_use") != null)
                    {
                        AudioManager.Instance.StopMusicByPath("Sounds/Sounds/showerhead_use");
                    }
                }
            }
        }
    }

    void Start()
    {
        SpriteDrag _drag = gameObject.GetComponent<SpriteDrag>();
        _drag.OnEndDragAction += Drag_OnEndDragAction;
        _drag.OnBeginDragAction += Drag_OnBeginDragAction;
    }

    private void Drag_OnBeginDragAction(SpriteDrag obj)
    {
        // No existence check is made here, unlike the stop paths.
        AudioManager.Instance.PlayMusic("Sounds/Sounds/showerhead_use");
        ps.Play();
    }

    private void Drag_OnEndDragAction(SpriteDrag obj)
    {
        ps.Stop();
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/showerhead_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/showerhead_use");
        }
    }

    void Update()
    {
    }
}
