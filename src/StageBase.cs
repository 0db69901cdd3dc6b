/*
 * Shared base for makeup stages. It positions the tool bar and shows a full-screen UI mask while
 * tweens run, awards stars every few tool clicks, and drives the finish sequence. That sequence
 * shrinks the finish button, plays the finish particles, records play time and returns to the Map
 * scene. Stages that have a skill view skip the effect and the timed return in that sequence.
 * OnSkillHide then does both later. Subclasses call Start and fill _isStepFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StageBase : MonoBehaviour
{
	protected Transform _toolBar;
	protected Transform _toolBarPos;
	protected bool _haveSkillView;               //  能否显示技能页面
	protected bool[] _isStepFinish;
	private GameObject _goUIMask;

	public Particle2DSystem psForFinish;
	public Girl girl;
	public Transform btnFinish;
	public Camera cameraForPhotoPop;
	public StarManager star;
	public ParticleSystem psForTools;
	public Transform finger;

	private bool _isFinishStage = false;
	protected int _clickedCount = 0;
	protected const int starUpClickCount = 3;
	protected const int toolFinishStarCount = 15;
	protected const int toolUseStarCount = 10;

	// Use this for initialization
	protected void Start ()
	{
		// These objects are looked up by name, so the scene must contain ToolBar, ToolBarPos and
		// UIMask.
		_toolBar = GameObject.Find("ToolBar").transform;
		_toolBarPos = GameObject.Find("ToolBarPos").transform;
		_goUIMask = GameObject.Find ("UIMask");
		_goUIMask.transform.localScale = Vector3.one;
		HideUIMask ();
		// The bar starts 20 units left of where it is placed and slides back to ToolBarPos.
		_toolBar.position += new Vector3 (-20, 0, 0);
		OnToolBarMoveIn (_toolBar);

		if (star != null) {
			star.Init (girl.starCount);
		}
	}

    /// <summary>
    /// Check if need to play 
    /// star up animation
    /// </summary>
    /// <param name="position"></param>
	protected void checkStarCount(Vector3 position) {
		// star up
		_clickedCount++;
		// The award comes on every third click: clicks 1 and 2 only count, and click 3 resets the
		// count and flies and adds 10 stars.
		if (_clickedCount >= starUpClickCount) {
			_clickedCount = 0;
			// star flying
			star.StarFly(position, toolUseStarCount);
			girl.IncreasStar(toolUseStarCount);
		}
	}

	public void GameStart() {
	}

	public bool isStageFinish(){
		// _isStepFinish must be assigned first, because foreach on null throws. An empty array
		// counts as finished.
		foreach (var item in _isStepFinish) {
			if (!item) {
				return false;
			}
		}
		return true;
	}

	// play particle
	public void PlayToolPs(Vector3 pos) {
		psForTools.transform.position = pos;
		AudioManager.Instance.PlaySoundEffect ("Sounds/Sounds/Star", 1, 0);
		psForTools.Play ();
	}

	/// <summary>
	/// Coroutine: start it with StartCoroutine. It plays the tool particles at the transform's
	/// position half a second later.
	/// </summary>
	public IEnumerator PlayPsDelay(Transform tran) {
		yield return new WaitForSeconds (0.5f);
		PlayToolPs (tran.position);
	}

	public void OnToolBarMoveIn(Transform bar) {

		ShowUIMask ();

		// The mask stays active during the 0.5 s move and is hidden only in OnComplete.
		bar.DOMove (_toolBarPos.position, 0.5f).OnComplete(() => {
			HideUIMask ();
		});
	}

	public void OnToolBarMoveOut(Transform bar) {
		ShowUIMask ();
		// The move is relative: each call slides the bar a further 10 units left.
		bar.DOMove (bar.position + new Vector3 (-10, 0, 0), 0.5f).OnComplete(() => {
			HideUIMask ();
		});
	}

	public void ShowUIMask() {
		_goUIMask.SetActive (true);
	}

	public void HideUIMask() {
		_goUIMask.SetActive (false);
	}





	public void OnMakeUpFinish(int toolId) {
		
	}




	public void ShowFinishButton() {
		btnFinish.DOScale(new Vector3(0.25f, 0.25f, 1), 0.5f);
	}

	public Tweener HideFinishButton() {
		// The button's UIButton is disabled before the shrink starts, so it cannot be clicked
		// again. The tween is returned so FinishStage can chain on its completion.
		btnFinish.gameObject.GetComponent<UIButton> ().enabled = false;
		return btnFinish.DOScale(Vector3.zero, 0.5f);
	}

	public void FinishStage() {
		// The finish steps run only after the button has shrunk to zero.
		HideFinishButton ().OnComplete (() => {
			if(!_haveSkillView) {
                    if(psForFinish != null) {
				    AudioManager.Instance.PlaySoundEffect ("Sounds/Sounds/MagicWand", 1, 0);
			        psForFinish.Play ();
                    }
			}
			OnFinishStage ();
		});
	}

	private void OnFinishStage() {
		
		// The mask is shown here and never hidden, so the stage ignores UI input until the scene
		// changes.
		ShowUIMask ();
		CommonManager.Instance.SetPlayTimeIncrease ();
		_isFinishStage = true;

		if(!_haveSkillView) {
			// With a skill view, the return to Map is left to OnSkillHide, which waits 3 s
			// instead.
			Invoke("BackToMap", 5.0f);
		}
	}

	public void BackToMap() {
		// The current scene name and whether the stage was finished are passed to the scene
		// loader.
		CommonManager.Instance.OnLoadScene ("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, _isFinishStage);
	}

	public void ShowPhotoView() {
		// photo
		AudioManager.Instance.PlaySoundEffect ("Sounds/UI/button_camera", 1, 0);
		// Each call creates a new popup from Resources, parented to this stage at the origin.
		var photoPopUpGo = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PhotoPopUp"));
		photoPopUpGo.transform.SetParent (transform);
		photoPopUpGo.transform.localScale = new Vector3 (1, 1, 1);
		photoPopUpGo.transform.position = new Vector3 (0, 0, 0);
		PhotoPopUp photoPopUp = photoPopUpGo.GetComponent<PhotoPopUp> ();
		photoPopUp.Init (cameraForPhotoPop, gameObject.GetComponent<Canvas> ().pixelRect);
		photoPopUp.Show ();
	}

	public void OnSkillHide() {
        if(psForFinish != null) {
		    AudioManager.Instance.PlaySoundEffect ("Sounds/Sounds/MagicWand", 1, 0);
		    psForFinish.Play ();
        }
		Invoke ("BackToMap", 3.0f);
	}

	/// <summary>
	/// Coroutine that waits 0.5 s before handing the girl and this transform to the skill view.
	/// </summary>
	public IEnumerator ShowSkillViewIE(ProfileOverView.Type type) {
		yield return new WaitForSeconds (0.5f);
		ShowSkillView (type);
	}

	public void ShowSkillView(ProfileOverView.Type type) {
		CommonManager.Instance.OnShowSkillView (girl, transform, type);
	}

	// Update is called once per frame
	protected void Update () {
		
	}
}
