/*
 * Drives a draggable tool that works over a set of bubble colliders in two phases. While the tool
 * is dragged, OnHover gets the colliders under it: in the first phase it reveals bubbles until
 * nearly all show, then ends the drag and tells the stage to show water. Half a second later
 * SetBubbleFinish marks every bubble shown. In the second phase hovering hides bubbles and raises
 * the girl's water opacity until few remain, then sends OnBubbleFinish. The drag handlers swap the
 * tool's image, start or stop sounds and particles, and play one voice line per phase.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Shampoo : MonoBehaviour {
	public StageBase stage;

	public ParticleSystem ps;
	public Transform[] bubbles;
	/// <summary>
	/// One flag per bubble, indexed like bubbles; Start sizes it to len, so bubbles needs at least
	/// len entries.
	/// </summary>
	bool[] isShow;

	public int len=28;
	public bool _isBubbleFinish = false;
	public GirlBack girl;
	bool _isFingerShown=false;
	bool _isFinish=false;
	bool _isPlayedVO = false;
	float _totalTime = 0.05f;
	/// <summary>
	/// Collects frame time while over a bubble; a bubble changes state only after this passes
	/// _totalTime, after which it resets to zero.
	/// </summary>
	float _hoverTime=0;
	public void OnHover(Collider2D[] cols)
	{
		foreach(var c in cols)
		{
			if(_isFinish)
				return;
			for(int i = 0; i < len; i++)
			{
				if(c.gameObject == bubbles[i].gameObject)
				{
					if(!_isFingerShown){
						FingerScript.HideFinger(stage.finger.gameObject);
						_isFingerShown = true;
					}
					_hoverTime+= Time.deltaTime;
					// Leaves the whole OnHover call, not just the inner loop.
					if(_hoverTime <= _totalTime)
						return;
					_hoverTime = 0;
					if(!_isBubbleFinish)
					{
						if(isShow[i])
							continue;
                        if (AudioManager.Instance.GetMusicByPath("Sounds/Sounds/shampoo_use") == null)
                            AudioManager.Instance.PlayMusic("Sounds/Sounds/shampoo_use", 1, true, false);
                        bubbles [i].gameObject.GetComponent<DynamicAsset> ().enabled = true;
                        isShow[i] = true;
						if(IsShowAll())
						{
							gameObject.GetComponent<UGUIDrag>().OnEndDrag(null);
							gameObject.GetComponent<UGUIDrag>().enabled = false;
							foreach(var bubble in bubbles)
								bubble.gameObject.GetComponent<DynamicAsset>().enabled = true;
							// Cleared so the next drag end plays the washing voice line.
							_isPlayedVO = false;
							Invoke("SetBubbleFinish", 0.5f);
							stage.SendMessage("ShowWater");
						}
						// Only one bubble changes per matched collider.
						break;
					}
					else
					{
						if(!isShow[i])
							continue;
						bubbles [i].gameObject.GetComponent<SpriteRenderer> ().enabled=false;
						// With 20 of 28 bubbles still shown, alpha is 1 - 20/28, about 0.29.
						var col = new Color(1,1,1,getProccess());
						girl.SetWaterColor(col);
						
						isShow[i] = false;
						if(IsHideAll())
						{
							_isFinish = true;
							gameObject.GetComponent<UGUIDrag>().OnEndDrag(null);
							gameObject.GetComponent<UGUIDrag>().enabled = false;
							foreach(var bubble in bubbles)
								bubble.gameObject.GetComponent<SpriteRenderer>().enabled = false;
							
							stage.SendMessage("OnBubbleFinish");
						}
						break;
						
					}
				}
			}
		}

		
	}
	public void SetBubbleFinish()
	{
		_isBubbleFinish = true;
		SetAllShow();
	}

	bool IsShowAll()
	{
		var count = 0;
		foreach(var d in isShow)
			if(d) count ++;
		// With len 28, 25 shown bubbles count as all shown.
		if(count >= len-3) return true;
		return false;
	}
	public float getProccess()
	{
		var count = 0;
		foreach(var d in isShow)
			if(d) count ++;
		// Divides by a fixed 28, not by len.
		return 1-count/(float)28;
	}
	bool IsHideAll()
	{
		var count = 0;
		foreach(var d in isShow)
			if(d) count ++;
		// Three or fewer shown bubbles count as all hidden.
		if(count <= 3)
			return true;
		return false;
	}

	void SetAllShow()
	{
		// Marks every bubble shown, so phase two can hide any of them.
		isShow =  new bool[len];
		for (int i = 0; i < len; i++) {
			isShow[i] = true;
		}
	}
	void Start () {
		isShow =  new bool[len];
		for (int i = 0; i < len; i++) {
			isShow[i] = false;
		}
		var drag = gameObject.GetComponent<UGUIDrag> ();
		drag.OnBeginDragAction += Drag_OnBeginDragAction;
		drag.OnEndDragAction += Drag_OnEndDragAction;
		gameObject.GetComponent<DynamicAsset> ().onInited.AddListener (delegate {
			gameObject.GetComponent<Image>().SetNativeSize();
		});
		if(_isBubbleFinish)
			SetAllShow();
	}

	void Drag_OnEndDragAction (UGUIDrag arg1, PointerEventData arg2)
	{ 
		if(_isBubbleFinish){
			if(!_isPlayedVO)
			{
				_isPlayedVO = true;
			 	AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/Wash my hair", 1, 0);
			}
			transform.GetChild(2).gameObject.SetActive(false);
			ps.Stop();
			if(AudioManager.Instance.GetMusicByPath("Sounds/Sounds/showerhead_use") != null)
				AudioManager.Instance.StopMusicByPath("Sounds/Sounds/showerhead_use");
		} 
		else{
			if(!_isPlayedVO)
			{
				_isPlayedVO = true;
				AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/I love this shampoo", 1, 0);
			}
			if(AudioManager.Instance.GetMusicByPath("Sounds/Sounds/shampoo_use") != null)
				AudioManager.Instance.StopMusicByPath("Sounds/Sounds/shampoo_use");
			gameObject.GetComponent<DynamicAsset>().url = "UI/Stage/uiicon/4/xifashui1.png";
		}

	}

	void Drag_OnBeginDragAction (UGUIDrag arg1, PointerEventData arg2)
	{
		if(!_isFingerShown)
		{
			// Points the finger hint at bubbles[4] until the first hover over a bubble hides it.
			FingerScript.doUpdownFinger (stage.finger, bubbles [4].position);
		}
		if(_isBubbleFinish) 
		{
			transform.GetChild(2).gameObject.SetActive(true);
			ps.Play ();
			AudioManager.Instance.PlayMusic("Sounds/Sounds/showerhead_use", 1, true, false);
		} 
		else{
			gameObject.GetComponent<DynamicAsset>().url = "Stage4/xifashui2.png";
		}
	}


	// Update is called once per frame
	void Update () {
	
		}
}
