/*
 * Lets a draggable eyeliner tool send its trigger point's screen position to the girl while
 * hovered, and skips all work while isMakeUp is None.
 */
using UnityEngine;
using System.Collections;

public class EyeLinerTools : MonoBehaviour
{
    public Girl girl;
    // Use this for initialization
    void Start()
    {

    }

    public void OnHover(UnityEngine.Collider2D[] cols)
    {
        if (girl.isMakeUp == Girl.makeUpPos.None)
        {
            return;
        }

        SpriteDrag spriteDrag = this.gameObject.GetComponent<SpriteDrag>();

        girl.OnEyeLinerHover(Camera.main.WorldToScreenPoint(spriteDrag.triggerPos.position));

        // Read again after OnEyeLinerHover. If it is None, dragging stops, BackPosition is called,
        // and the coroutine turns dragging back on after 0.1 s.
        if (girl.isMakeUp == Girl.makeUpPos.None)
        {
            spriteDrag.enabled = false;
            spriteDrag.BackPosition();
            StartCoroutine(EnableDrag(spriteDrag));
        }
    }

    private IEnumerator EnableDrag(SpriteDrag drag)
    {
        yield return new WaitForSeconds(0.1f);
        drag.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
