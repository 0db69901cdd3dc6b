/*
 * Turns the blusher into a drag tool that passes its trigger point to the girl while hovering and
 * loops a brushing sound. OnHover does nothing while isMakeUp is None. Otherwise it sends the
 * trigger point's screen position to the girl. If isMakeUp is None after that, dragging is
 * switched off, BackPosition is called and dragging comes back after 0.2 s. Ending the drag or
 * hovering out stops the sound.
 */
using UnityEngine;
using System.Collections;

public class BlusherTools : MonoBehaviour
{
    public Girl girl;

    // Use this for initialization
    void Start()
    {
        SpriteDrag drag = this.gameObject.GetComponent<SpriteDrag>();
        // Ending a drag stops the looping brush sound if it is still playing.
        drag.OnEndDragAction += Drag_OnEndDragAction;
    }

    private void Drag_OnEndDragAction(SpriteDrag obj)
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/blusher_use");
        }
    }

    public void OnHover(UnityEngine.Collider2D[] cols)
    {
        if (girl.isMakeUp == Girl.makeUpPos.None)
        {
            return;
        }

        SpriteDrag spriteDrag = this.gameObject.GetComponent<SpriteDrag>();

        foreach (UnityEngine.Collider2D col in cols)
        {
            
            // Only a collider named blusherExEx starts the sound, and the null check keeps a
            // single looping copy instead of stacking new ones.
            if (col.name == "blusherExEx")
            {
                if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") == null)
                {
                    AudioManager.Instance.PlayMusic("Sounds/Sounds/blusher_use",1f,true);
                }

            }
        }

        girl.OnBlusherHover(Camera.main.WorldToScreenPoint(spriteDrag.triggerPos.position));

        // Read again after OnBlusherHover. If it is None at this point, the tool is sent back and
        // the sound is stopped.
        if (girl.isMakeUp == Girl.makeUpPos.None)
        {
            spriteDrag.enabled = false;
            spriteDrag.BackPosition();
            if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Sounds/blusher_use");
            }

            StartCoroutine(EnableDrag(spriteDrag));
            
        }
    }
    public void OnHoverOut()
    {
        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/blusher_use") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Sounds/blusher_use");
        }
    }
    private IEnumerator EnableDrag(SpriteDrag drag)
    {
        yield return new WaitForSeconds(0.2f);
        drag.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
