/*
 * Decides whether the object it is attached to is locked by asking the UnlockManager singleton
 * about its id, and shows a lock overlay while it is. Awake picks the right query from the unlock
 * type and creates the overlay only when locked. Only the Image object type gets a parent,
 * position and an icon, which DynamicAsset loads from a path. Unlock repeats the query later and
 * shows or hides the overlay to match, so call it after a purchase or timed unlock is saved.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

//Create a script to unlock item
public class UnlockItem : MonoBehaviour {
	public enum ObjectType{
		Image,
		Sprite,
	}
	public enum UnlockType{
		None,
		Level,
		Item,
		Tool,
	}
	public ObjectType objType;
	public UnlockType type;
	public string id;

	private GameObject goLock;
	
	private bool m_isUnLock = true;
	private float m_checkInterval = 1.0f;
	private float m_deltaTime = 1.0f;
	// Use this for initialization
	void Awake () {
		// With the type None no query runs and m_isUnLock keeps its initial true, so no lock is
		// created.
		if (type == UnlockType.Item) {
			m_isUnLock = UnlockManager.instance.GetUnlockItem(id);
		}
		else if (type == UnlockType.Level) {
			m_isUnLock = UnlockManager.instance.GetMapSceneUnlockStatus (id);
		} else if (type == UnlockType.Tool) {
			m_isUnLock = UnlockManager.instance.GetToolUnlockItem(id);
		}
		if (!m_isUnLock) {
			goLock = CreateLock ();
		}

	}
	public bool IsLocking(){
		return !m_isUnLock;
	}
	public GameObject CreateLock(){
		GameObject go = new GameObject ("lock");
		//create the lock object
		if (objType == ObjectType.Image) {
			go.AddComponent<Image> ();
			go.transform.SetParent (this.transform);
			go.transform.localPosition = new Vector3 (19f, -19f, 0f);
			go.transform.localScale = Vector3.one;
			DynamicAsset dy = go.AddComponent<DynamicAsset> ();
			dy.onInited = new UnityEvent ();
			// The size is applied in the onInited callback, which runs once DynamicAsset reports
			// the icon as initialized.
			dy.onInited.AddListener (() => {
				go.GetComponent<RectTransform>().sizeDelta = new Vector2(31, 38);
			});
			dy.autoLoad = true;
			dy.cacheAsset = true;
			dy.url = "Buttons/btn_lock.png";

		}
		return go;
	}
	void Start () {
		
	}
	
	public void Unlock () {
		// Once unlocked, this method returns at once, so the state is only re-checked while the
		// object is locked. With the type None the result stays false, which matches the locked
		// state, so nothing changes.
		if (m_isUnLock)
			return;
		bool isUnlockState = false;
		if (type == UnlockType.Item) {
			isUnlockState = UnlockManager.instance.GetUnlockItem (id);
		} else if (type == UnlockType.Level) {
			isUnlockState = UnlockManager.instance.GetMapSceneUnlockStatus (id);
		} else if (type == UnlockType.Tool) {
			isUnlockState = UnlockManager.instance.GetToolUnlockItem (id);
		}
		if (m_isUnLock != isUnlockState) {
			m_isUnLock = isUnlockState;
			if (!m_isUnLock) {
				if (goLock == null) {
					goLock = CreateLock ();
				} else {
					goLock.SetActive (true);
				}
			} else {
				if (goLock != null) {
					goLock.SetActive (false);
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}
}
