/*
 * Handles the pimple-popping tool. Each pop ends and locks the drag, then scales the goAcnesBoom
 * effect up at the pimple over one second. After that it hides the pimple. When the fourth pop
 * completes it reports OnPimplesFinish to the stage; otherwise it unlocks the drag again.
 */
using UnityEngine;
using DG.Tweening;


public class Pimple : MonoBehaviour {

    public GameObject goAcnesBoom;
    public StageBase stage;

    private int _count = 0;
    private UGUIDrag _drag;

    public void OnPimpleBoom(GameObject go)
    {
        // Ignores hits on the effect itself, and hits while a pop animation is already running
        // with the drag off.
        if(goAcnesBoom == go || !_drag.enabled){return;}
        _drag.OnEndDrag(null);
        _drag.enabled = false;
        goAcnesBoom.transform.position = go.transform.GetChild(0).position;
        // _count is tested before it is incremented, so the voice plays on the first and third
        // pops.
        if (_count % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/spa/Woops");
        }
         
        _count++;
        goAcnesBoom.transform.DOScale(Vector3.one, 1).OnComplete(() => {
            go.SetActive(false);
            goAcnesBoom.transform.localScale = Vector3.zero;
            if(_count >= 4)
            {
                stage.SendMessage("OnPimplesFinish",gameObject);
            }
            else
            {
                _drag.enabled = true;
            }
        });


    }

    void Start () {
        _drag = gameObject.GetComponent<UGUIDrag>();
        _drag.OnTweenOverAction += _drag_OnTweenOverAction;
	}

    private void _drag_OnTweenOverAction(UGUIDrag obj)
    {
        if(_count >= 4)
        {
            obj.enabled = false;
        }
    }

    void Update () {
	
	}
}
