/*
 * Drives the map screen, where the player picks one of the girl's stages or swipes over to her
 * star view. Start loads the girl, fills five-slot tables of animation, voice clip, clip length
 * and text, and marks finished stages. Init then runs once, after being called _needInitCount
 * times, and picks a star-up sequence, a first-visit pan or a plain entry. Update reads swipes
 * only while _isChoosing is false, and _isMap records whether the camera shows the map at x 0 or
 * the star view at shotPos.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
	public enum Stage
	{
		makeUp = 0,
		dressUp = 1,
		spa = 2,
		hair = 3
	}

	public Girl girl;
	public Animation UIAnim;
	public GameObject goUI;
	public GameObject UIMask;
	public GameObject Lines;
	public Transform shotPos;

	public GameObject light_off;
	public GameObject light_on;

	public GameObject btnPlay;
	public GameObject btnSelect;

	public Transform popParent;
	public Camera cameraForPhoto;
	public Canvas can;
	/// <summary>
	/// _texture holds the captured avatar photo and _rect the sprite area within it; TakePhoto
	/// fills both, and they are reused while _texture is non-null.
	/// </summary>
	private Texture2D _texture;
	private Rect _rect;

	/// <summary>
	/// False while the camera shows the star view; the girl, rank, profile and store handlers
	/// return early then.
	/// </summary>
	private bool _isMap = true;
	private bool _isPlayEnabled = true;
	private bool _isShow = true;

	private bool _canPlayStage5;

	private float _downX;

	private float _upX;
	public GameObject mainUI;
	/// <summary>
	/// While true, Update ignores all swipes; popups, the select bar and the intro sequences set
	/// it, and SetNotSelectMode or SetAvatorPhoto clear it.
	/// </summary>
	private bool _isChoosing;
	public Animator girlAnim;
	public GameObject TextShower;
	private bool _isFirstTimeLogin = true;

	public Particle2DSystem psForUnlock;
	public StarUI starUI;

	public GameObject loading;

	public Image avatorPhoto;
	public Text txtGirlname;

	private bool _isInited = false;

	public Transform finger;
	public Transform fingerPos;

	private string[] _strSelectAnim;
	private string[] _strSelectVO;
	private float[] _voDuration;
	private string[] _strText;
	private bool _isClickedFinger = false;

	private bool _isSelect;

	public GameObject goEyeClose;

	/// <summary>
	/// Init counts its calls in _initedCount and proceeds only once that reaches _needInitCount,
	/// which Start takes from the girl.
	/// </summary>
	private int _needInitCount;
	private int _initedCount;

	public void OnStageChoose (GameObject go)
	{
		_isChoosing = true;

		// The button's GameObject name must be an integer index from 0 to 4; the scene is Stage
		// plus index plus one, so 0 opens Stage1 and 4 opens Stage5.
		int index = int.Parse (go.name);

		AudioManager.Instance.PlaySoundEffect ("Sounds/UI/button_common");
		ShowUIMask ();

		// Index 4 leaves the select bar as it is; other indexes close the bar and pulse the parent
		// image between 60% and full alpha.
		if (index != 4) {
			OnCloseSelectBar ();
			go.transform.parent.gameObject.GetComponent<Image> ().enabled = true;

			Sequence s_FadeToHalf = DOTween.Sequence ();
			s_FadeToHalf.Append (go.transform.parent.gameObject.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 0.6f), 0.2f));
			s_FadeToHalf.Append (go.transform.parent.gameObject.GetComponent<Image> ().DOColor (new Color (1, 1, 1, 1), 0.2f));
			s_FadeToHalf.SetLoops (-1); //Set enless;
		}

		string SceneName = "Stage" + (index + 1).ToString ();

		StartCoroutine(OnChangScene (SceneName, index));
	}

	IEnumerator OnChangScene (string sceneName, int index)
	{
		yield return new WaitForSeconds (0.55f);

		girlAnim.Play (_strSelectAnim [index]);
		TextShower.transform.GetChild (0).gameObject.GetComponent<Text> ().text = _strText [index];

		if (index == 4) {
			TextShower.transform.GetChild (1).gameObject.SetActive (false);
			TextShower.transform.GetChild (2).gameObject.SetActive (true);
		}

		TextShower.SetActive (true);
		TextShower.transform.DOScale (Vector3.one, 0.5f);

		AudioManager.Instance.PlaySoundEffect (_strSelectVO [index]);

		// The panel stays up for the clip's listed length, e.g. 4.366 s for makeUp, before it
		// shrinks and the scene loads with Map passed as the second argument.
		yield return new WaitForSeconds (_voDuration [index]);

		TextShower.transform.DOScale (Vector3.zero, 0.5f).OnComplete (() => {
			TextShower.SetActive (false);
			CommonManager.Instance.OnLoadScene (sceneName, "Map");
		});
	}

	public void OnGirlClick ()
	{
		if (!_isMap) {
			return;
		}

		AudioManager.Instance.PlaySoundEffect ("Sounds/UI/pop up open");

		FingerScript.HideFinger (finger.gameObject);

		// Opening plays UIAnim forward from its start with the mask up for 0.5 s; setting
		// _isSelect keeps a pending SetNotSelectMode from an earlier close from clearing
		// _isChoosing.
		if (_isShow) {
			_isShow = false;
			ShowUIMask ();
			_isChoosing = true;
			_isSelect = true;

			UIAnim ["UIAnim"].normalizedTime = 0;
			UIAnim ["UIAnim"].speed = 1;
			UIAnim.Play ();

			this.Invoke ("HideUIMask", 0.5f);
		} else {
			_isShow = true;
			ShowUIMask ();
			_isSelect = false;

			// Closing plays the same clip backwards from its end; 0.55 s later input is released
			// and goUI is hidden.
			UIAnim ["UIAnim"].normalizedTime = 1;
			UIAnim ["UIAnim"].speed = -1;
			UIAnim.Play ();

			this.Invoke ("SetNotSelectMode", 0.55f);
			this.Invoke ("OnHideUI", 0.55f);
		}
	}

	public void OnCloseSelectBar ()
	{
		_isShow = true;

		UIAnim ["UIAnim"].normalizedTime = 1;
		UIAnim ["UIAnim"].speed = -1;
		UIAnim.Play ();
	}

	public void SetNotSelectMode ()
	{
		// Returns while the select bar is open, so input stays blocked until it is closed.
		if (_isSelect) {
			return;
		}

		_isChoosing = false;
	}

	public void OnChangeName ()
	{
		txtGirlname.text = girl.name;
	}

	public void OnAinimEnd ()
	{
		if (Lines.activeSelf) {
			Lines.SetActive (false);
		} else {
			Lines.SetActive (true);
		}
	}

	public void HideUIMask ()
	{
		this.UIMask.SetActive (false);
	}

	public void ShowUIMask ()
	{
		this.UIMask.SetActive (true);
	}

	public void OnHideUI ()
	{
		HideUIMask ();
		goUI.SetActive (false);
	}

	public void OnShowRankView ()
	{
		if (!_isMap) {
			return;
		}

		_isChoosing = true;
		FingerScript.HideFinger (finger.gameObject);
		CommonManager.Instance.OnShowRankView (girl, popParent);
	}

	public void ShowProfileView ()
	{
		if (!_isMap) {
			return;
		}

		_isChoosing = true;
		FingerScript.HideFinger (finger.gameObject);

		// A photo is captured only on the first call; later calls reuse the cached texture.
		if (_texture == null) {
			_rect = TakePhoto ();
		}

		Sprite sprPhoto = Sprite.Create (_texture, _rect, new Vector2 (0.5f, 0.5f));
		CommonManager.Instance.OnShowProfile (girl, popParent, sprPhoto);
	}

	public void OnShowStore ()
	{
		if (!_isMap) {
			return;
		}

		_isChoosing = true;

		FingerScript.HideFinger (finger.gameObject);
		CommonManager.Instance.OnShowStore (popParent, SetNotSelectMode);
	}

	public void OnHidePop ()
	{
		SetNotSelectMode ();
	}

	public Rect TakePhoto ()
	{
		// Captures the screen area between the LeftBottom and RightTop objects. E.g. if they
		// project to (100, 200) and (400, 650), width is 300 and height 450, so the texture is 300
		// by 450 and is read from (100, 200) of a cameraForPhoto render sized to the canvas.
		Transform trsLeftBottom = GameObject.Find ("LeftBottom").transform;
		Transform trsRightTop = GameObject.Find ("RightTop").transform;

		Vector3 leftBottomPosition = Camera.main.WorldToScreenPoint (trsLeftBottom.position);
		Vector3 rightTopPosition = Camera.main.WorldToScreenPoint (trsRightTop.position);

		float width = rightTopPosition.x - leftBottomPosition.x;
		float heigth = rightTopPosition.y - leftBottomPosition.y;

		Rect rect = new Rect (Camera.main.WorldToScreenPoint (trsLeftBottom.position), new Vector2 (width, heigth));

		_texture = new Texture2D (Mathf.CeilToInt (width), Mathf.CeilToInt (heigth), TextureFormat.RGBA32, false);
		RenderTexture rt = new RenderTexture (Mathf.CeilToInt (can.pixelRect.width), Mathf.CeilToInt (can.pixelRect.height), 0);
		cameraForPhoto.enabled = true;
		cameraForPhoto.targetTexture = rt;
		cameraForPhoto.Render ();
		cameraForPhoto.targetTexture = null;
		cameraForPhoto.enabled = false;
		RenderTexture.active = rt;
		_texture.ReadPixels (rect, 0, 0);
		_texture.Apply ();

		RenderTexture.active = null;
		Destroy (rt);

		// The returned rect starts at the origin because the texture holds only the cropped area.
		return new Rect (0, 0, width, heigth);
	}

	IEnumerator BackToCharactor ()
	{
		// After 3 s the star view closes and the camera pans back; the play button hides at once,
		// while the map flags and buttons return only when the pan ends.
		yield return new WaitForSeconds (3.0f);
		starUI.gameObject.SetActive (false);

		HideUIMask ();

		Camera.main.transform.DOMoveX (0.0f, 0.5f).OnComplete (() => {
			
			_isPlayEnabled = true;
			_isMap = true;

			// The finger hint is skipped when CommonManager's _cur is Stage5.
			if (CommonManager.Instance._cur != "Stage5") {
				FingerScript.doUpdownFinger (finger, fingerPos.position);
			}

			StartCoroutine (SetAvatorPhoto ());

			btnSelect.SetActive (true);
			mainUI.SetActive (true);

		});
		btnPlay.SetActive (false);
	}

	IEnumerator UnlockFunction (bool needShowStarUp)
	{
		yield return new WaitForSeconds (1.0f);
		// Shows the real count after a one-second pause; Init first showed one less, so 3 stars
		// read 2/3 and then 3/3.
		starUI.SetText (girl.bigStarCount.ToString () + "/3");

		// With Stage5 open the unlock particles play and the play button shows before the return
		// to the map; otherwise only the return runs.
		if (_canPlayStage5 && needShowStarUp) {
			psForUnlock.Play ();
			_isPlayEnabled = false;
			btnPlay.SetActive (true);
			StartCoroutine (BackToCharactor ());
		} else if (needShowStarUp) {
			_isPlayEnabled = false;
			StartCoroutine (BackToCharactor ());
		}
	}

	public void Init ()
	{
		// The counter rises before the check, so with _needInitCount 3 the first two calls return
		// and the third runs; _isInited makes every later call return.
		_initedCount++;
		if (_initedCount < _needInitCount) {
			return;
		}

		if (_isInited) {
			return;
		}

		_isInited = true;
		this.loading.SetActive (false);

		// Copied to a local because the pan callback clears girl.needShowStarUp before
		// UnlockFunction receives the value.
		bool needShowStarUp = girl.needShowStarUp;

		if (_canPlayStage5) {
			light_on.SetActive (true);
			light_off.SetActive (false);

			btnSelect.SetActive (false);
		} else {
			light_on.SetActive (false);
			light_off.SetActive (true);
		}

		// A pending star-up pans to the star view; otherwise CheckFirstTime, which also stores the
		// visit, picks a 2 s pan from shotPos on the first visit or the hint and photo at once on
		// later ones.
		if (needShowStarUp) {
			_isChoosing = true;
			ShowUIMask ();
			Camera.main.transform.DOMoveX (shotPos.position.x, 0.5f).OnComplete (() => {

				starUI.SetText ((girl.bigStarCount - 1).ToString () + "/3");
				starUI.gameObject.SetActive (true);
				starUI.PlayStarAnim ();

				girl.needShowStarUp = false;
				girl.SaveCanShowStarUp ();

				StartCoroutine (UnlockFunction (needShowStarUp));
				
			});

			_isMap = false;
		} else if (!CheckFirstTime ()) {
			if (CommonManager.Instance._cur != "Stage5") {
				FingerScript.doUpdownFinger (finger, fingerPos.position);
			}

			StartCoroutine (SetAvatorPhoto ());
		}else{
			ShowUIMask ();
			Camera.main.transform.position = shotPos.position;
			Camera.main.transform.DOMoveX (0.0f, 2.0f).OnComplete (() => {
				
				StartCoroutine (SetAvatorPhoto ());

				if (CommonManager.Instance._cur != "Stage5") {
					FingerScript.doUpdownFinger (finger, fingerPos.position);
				}

				this.Invoke ("HideUIMask", 0.7f);
			});
		}
	}

	IEnumerator SetAvatorPhoto (float delay = 0.6f)
	{
		// The breathing pose is held for delay seconds and the eye-close object hidden, and the
		// end-of-frame wait lets that frame finish before capture.
		girlAnim.Play ("girl_front_breath");
		yield return new WaitForSeconds (delay);
		goEyeClose.SetActive (false);

		yield return new WaitForEndOfFrame ();
		if (_texture == null) {
			_rect = TakePhoto ();
		}

		avatorPhoto.enabled = true;
		_isChoosing = false;

		Sprite sprPhoto = Sprite.Create (_texture, _rect, new Vector2 (0.5f, 0.5f));
		avatorPhoto.overrideSprite = sprPhoto;
		// Keeps the photo's aspect ratio at the avatar's current width, e.g. a 300 by 450 photo
		// gives rate 0.667, so a width of 200 gets a height of 300.
		float rate = sprPhoto.rect.width / sprPhoto.rect.height;
		avatorPhoto.rectTransform.sizeDelta = new Vector2 (avatorPhoto.rectTransform.sizeDelta.x, avatorPhoto.rectTransform.sizeDelta.x / rate);

		txtGirlname.text = girl.name;
	}

	void Start ()
	{
		AudioManager.Instance.PlayBgMusic ("Sounds/BGM/3 - select");

		girl.Load ();
		girl.UpdateGirl ();

		_needInitCount = girl.GetNeedInitCount ();

		// The second argument is false only when CommonManager's _cur is Home or StartShow.
		ModuleManager.Instance.EnterModule ("dailycare1.0_map", !(CommonManager.Instance._cur == "Home" || CommonManager.Instance._cur == "StartShow"));

		if (CommonManager.Instance.CheckRateUs ()) {
			_isChoosing = true;
			CommonManager.Instance.OnShowRateUs (popParent);
		}

		_canPlayStage5 = girl.bigStarCount >= 3;

		_strSelectAnim = new string[5];
		_strSelectVO = new string[5];
		_voDuration = new float[5];
		_strText = new string[5];

		_strSelectAnim [(int)Stage.makeUp] = "girl_front_talk_Upgrademymakeupskill";
		_strSelectVO [(int)Stage.makeUp] = "VO/2 - guide/6 - Upgrade my makeup skill, will help me look better when taking pictures";
		_voDuration [(int)Stage.makeUp] = 4.366f;
		_strText [(int)Stage.makeUp] = "Upgrade my makeup skill, will help me look better when taking pictures.";

		_strSelectAnim [(int)Stage.spa] = "girl_front_talk_Facialproblemsalways";
		_strSelectVO [(int)Stage.spa] = "VO/2 - guide/7 - Facial problems always trouble girls. I need to keep my skin clean every day";
		_voDuration [(int)Stage.spa] = 5.425f;
		_strText [(int)Stage.spa] = "Facial problems always trouble girls. I need to keep my skin clean every day.";

		_strSelectAnim [(int)Stage.hair] = "girl_front_talk_Anewhairstylewill";
		_strSelectVO [(int)Stage.hair] = "VO/2 - guide/8 - A new hairstyle will match your every day mood. And also, hair is essential for your overall style";
		_voDuration [(int)Stage.hair] = 6.823f;
		_strText [(int)Stage.hair] = "A new hairstyle will match your every day mood. And also, hair is essential for your overall style.";

		_strSelectAnim [(int)Stage.dressUp] = "girl_front_talk_Trendyorsweet";
		_strSelectVO [(int)Stage.dressUp] = "VO/2 - guide/9 - Trendy or sweet Edgy or princess That's all great dress up styles!";
		_voDuration [(int)Stage.dressUp] = 5.364f;
		_strText [(int)Stage.dressUp] = "Trendy or sweet. Edgy or princess. That's all great dress up styles!";

		_strSelectAnim [4] = "girl_front_talk_Itsthevery1sttime";
		_strSelectVO [4] = "VO/2 - guide/10 - It's the very 1st-time photo shoot in this competition! I'm ready for it";
		_voDuration [4] = 4.610f;
		_strText [4] = "It's the very 1st-time photo shoot in this competition! I'm ready for it.";

		// For each of the four stages marked finished, enables the first grandchild of that
		// stage's entry under goUI's first child.
		for (int i = 0; i < 4; i++) {
			if (CommonManager.Instance.isStageFinish (i)) {
				Transform tempTr = goUI.transform.GetChild (0).GetChild (i);
				tempTr.GetChild (0).GetChild (0).gameObject.SetActive (true);
			}
		}
	}

	public bool CheckFirstTime ()
	{
		// Returns true only while the key still holds 0, and writes 1 before returning, so later
		// calls return false.
		int nIsfrist = PlayerPrefs.GetInt ("Map:isfirstTime", 0);
		Debug.Log ("PlayerPrefs.GetInt (Map:isfirstTi, 0):" + nIsfrist);

		_isFirstTimeLogin = PlayerPrefs.GetInt ("Map:isfirstTime", 0) == 0 ? true : false;

		if (_isFirstTimeLogin) {
			PlayerPrefs.SetInt ("Map:isfirstTime", 1);
			return true;
		}

		return false;
	}

	void Update ()
	{
		if (_isChoosing) {
			return;
		}

		// On the map, a release more than 50 px right of the press (e.g. 100 to 180, +80) pans to
		// the star view; the play button appears only if Stage5 is open.
		if (_isMap) {
			if (Input.GetMouseButtonDown (0)) {
				_downX = Input.mousePosition.x;
			}

			if (Input.GetMouseButtonUp (0)) {
				_upX = Input.mousePosition.x;

				Debug.Log ("_upX - _downX:" + (_upX - _downX).ToString ());

				if (_upX - _downX > 50.0f) {
					btnSelect.SetActive (false);
					mainUI.SetActive (false);
					Camera.main.transform.DOMoveX (shotPos.position.x, 0.5f).OnComplete (() => {
						starUI.SetText (girl.bigStarCount.ToString () + "/3");
						starUI.gameObject.SetActive (true);

						if (_canPlayStage5) {
							btnPlay.SetActive (true);
						}
					});
					_isMap = false;
				}
			}
		} else {
			if (Input.GetMouseButtonDown (0)) {
				_downX = Input.mousePosition.x;
			}

			if (Input.GetMouseButtonUp (0)) {
				_upX = Input.mousePosition.x;

				Debug.Log ("_upX - _downX:" + (_upX - _downX).ToString ());

				// In the star view, a release more than 50 px left of the press (e.g. 300 to 200,
				// -100) pans back, and the map buttons return when the pan ends.
				if (_upX - _downX < -50.0f) {
					Camera.main.transform.DOMoveX (0.0f, 0.5f).OnComplete (() => {
						btnSelect.SetActive (true);
						mainUI.SetActive (true);
					});

					starUI.gameObject.SetActive (false);
					btnPlay.SetActive (false);
					_isMap = true;
				}
			}
		}
	}
}
