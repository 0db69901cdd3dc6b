/*
 * Runs the intro story scene. A chat sequence plays while the girl runs through four poses; each
 * photo is taken by reading the screen area between the objects tagged L and R. Each photo flies
 * into a slot named photo1 to photo4, and after the fourth a skip button appears. Skip hides the
 * photo area, advances the chat and, after a delay, walks the girl into place and advances the
 * chat again. OnFinish stores that the intro was seen and loads Map the first time, Home
 * afterwards.
 */
using UnityEngine;
using DG.Tweening;

public class StartShow : MonoBehaviour {

    public Canvas can;
    public Camera cameraForPhoto;
    public Animator girlAnim;
    public UnityEngine.UI.Image imgPhotoEffect;
    public GameObject goBg2;
    public Transform girlPosition;
    public GameObject photoWar;
    public ChatManagerForStart chat;
    public Transform btnSkip;
    public GameObject PopUi;
    /// <summary>
    /// Indexed by photo count from 0 to 3, so it needs at least four entries, each driving one pose
    /// animation.
    /// </summary>
    public StartShowController[] controller;

    private Rect _rect;
    private Texture2D _texture;
    private int _photoCount = 0;
    private bool _isSkipClicked = false;

    public Rect TakePhoto() { 
		Transform leftTr = GameObject.FindWithTag("L").transform;
		Transform rightTr = GameObject.FindWithTag("R").transform;
		Vector3 leftScreenPos = Camera.main.WorldToScreenPoint (leftTr.position);
		Vector3 rightScreenPos = Camera.main.WorldToScreenPoint (rightTr.position);

		// Width and height come from the screen-space gap between the L and R markers. R is
		// expected above and to the right of L, otherwise the size is negative.
		float width = rightScreenPos.x - leftScreenPos.x;
		float height = rightScreenPos.y - leftScreenPos.y;
		Rect r = new Rect((Vector2)Camera.main.WorldToScreenPoint(leftTr.position), new Vector2(width, height));
		this._texture = new Texture2D(Mathf.CeilToInt(width), Mathf.CeilToInt(height), TextureFormat.ARGB32, false);

        // The render target matches the canvas pixel size, so the rect read below is in the same
        // screen coordinates as the markers.
        RenderTexture rt1 = new RenderTexture(Mathf.CeilToInt(can.pixelRect.width), Mathf.CeilToInt(can.pixelRect.height), 0);

		this.cameraForPhoto.enabled = true;
        cameraForPhoto.targetTexture = rt1;
		cameraForPhoto.Render ();

		cameraForPhoto.targetTexture = null;
		this.cameraForPhoto.enabled = false;
		// ReadPixels copies from the active RenderTexture, so rt1 is made active only for the read
		// and is cleared before it is destroyed.
		RenderTexture.active = rt1;
		this._texture.ReadPixels(r, 0, 0);
		this._texture.Apply();
		RenderTexture.active = null;
		Destroy(rt1);

		// The texture holds only the cropped area, so the sprite rect starts at its origin.
		return new Rect (0f, 0f, width, height);
	}

	public void OnTakePhoto() {

        // Once four photos are counted, further taps do nothing. The count rises only after the
        // fly-in finishes, so taps during the animation are not blocked by this check.
        if (_photoCount >= 4) {
			return;
		}
		this._rect = TakePhoto ();
		Sprite sprPhoto = Sprite.Create(this._texture, this._rect, new Vector2(0.5f, 0.5f));

		// OnNextPose counts the shot once it lands, so the first photo goes to "photo1".
		var photo = GameObject.Find ("photo" + (this._photoCount + 1)).GetComponent<UnityEngine.UI.Image> ();
        var pos = this.imgPhotoEffect.transform.position;

		this.imgPhotoEffect.overrideSprite = sprPhoto;
		this.imgPhotoEffect.transform.localScale = Vector3.zero;
		// The chain runs in order: grow the effect image, fly it to the slot, set the slot sprite,
		// then shrink the effect and reset its position.
		this.imgPhotoEffect.transform.DOScale (Vector3.one, 0.5f).OnComplete (() => {
			
			this.imgPhotoEffect.transform.DOMove (photo.transform.position, 0.5f).OnComplete (() => {
				photo.overrideSprite = sprPhoto;
				photo.transform.localScale = Vector3.one;
                
				this.imgPhotoEffect.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => {
					this.imgPhotoEffect.transform.position = pos;

					OnNextPose();
                    
					if(_photoCount >= 4) {
						 btnSkip.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.5f);
					}
                    
				});
			});
		});
	}

	public void OnFinish() {
		this.PopUi.SetActive (false);
		// isReadStartShow is 0 only until the intro has been completed once. The flag is persisted
		// in PlayerPrefs so later runs go to Home.
		if (CommonManager.Instance.isReadStartShow == 0) {
			CommonManager.Instance.isReadStartShow = 1;
			PlayerPrefs.SetInt ("_isReadStartShow", 1);
			PlayerPrefs.Save ();
			CommonManager.Instance.OnLoadScene ("Map", "StartShow", false);
		} else {
			CommonManager.Instance.OnLoadScene ("Home", "StartShow", false);
		}
	}

	public void OnStepTwoStart(GameObject go) {
		// Guards against repeat taps; the button is also disabled.
		if (_isSkipClicked) {
			return;
		}
		go.GetComponent<UIButton> ().enabled = false;
		_isSkipClicked = true;
		
		btnSkip.DOScale (Vector3.zero, 0.5f);
		photoWar.SetActive (false);
		// The chat is capped at index 3 before advancing, and the girl is moved 10 units right so
		// the walk in SetGirlWalk has a distance to cover.
		this.chat.SetMaxIndex (3);
		this.chat.OnNext ();
		this.girlAnim.transform.localPosition += new Vector3(10, 0, 0);

		this.goBg2.SetActive (true);
		// The walk starts 7 s after skipping.
		Invoke ("SetGirlWalk", 7.0f);
	}

	public void SetGirlWalk() {
		girlAnim.Play ("girl_front_walking");
		// After the 2 s walk the girl returns to idle, and the chat limit is raised to 4 so the
		// chat can advance once more.
		girlAnim.transform.DOMove (girlPosition.position, 2.0f).OnComplete (() => {
			girlAnim.Play ("girl_front_breath");
			chat.SetMaxIndex(4);
			chat.OnNext();
		});
	}

	public void OnStartPose() {
		this.chat.Play ();
		// Called from Start with a photo count of 0, so the first controller plays pose animation
		// 1.
		controller [this._photoCount].OnNextPose (this._photoCount);
	}

	public void OnNextPose() {
		this._photoCount++;
		// Once the count reaches 4, the index would pass the last pose. The skip button is shown
		// after 4.5 s instead of starting another pose.
		if (this._photoCount >= 4) {
			Invoke ("ShowSkipButton", 4.5f);
		} else {
			controller [this._photoCount].OnNextPose (this._photoCount);
		}
	}

	public void ShowSkipButton() {
		 btnSkip.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.5f);
	}

	// Use this for initialization
	void Start () {
		// Init must run before SetMaxIndex and before OnStartPose starts chat playback, because it
		// builds the chat list.
		this.chat.Init ();
		this.chat.SetMaxIndex (2);
		OnStartPose ();

		ModuleManager.Instance.EnterModule ("dailycare1.0_core_story_intro", false);
        // play bg music
        AudioManager.Instance.PlayBgMusic ("Sounds/BGM/2 - story", true);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
