using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-wide state kept across scenes: whether the story was read, the volume flag, the scene the
/// player came from, finished stages, the rate-us check, and the openers of the pop-ups.
/// </summary>
public class CommonManager : MonoBehaviour
{
	static CommonManager _instance;

	// Praise lines the stages already use, played at random by PlayCommonVO.
	static readonly string[] _commonVO = {
		"VO/3 - tools/makeup/I like this one!",
		"VO/3 - tools/dressup/Beautiful dress",
		"VO/3 - tools/spa/Feeling better",
		"VO/3 - tools/hair/I love this shampoo",
	};

	const string finishKey = "finish:";

	public int isReadStartShow;
	public string _cur = string.Empty;

	/// <summary>
	/// Created on first use with the saved story flag; a destroyed instance compares equal to null.
	/// </summary>
	public static CommonManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("CommonManager");
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<CommonManager> ();
				_instance.isReadStartShow = PlayerPrefs.GetInt ("_isReadStartShow", 0);
			}
			return _instance;
		}
	}

	/// <summary>
	/// 1 = sound on, 0 = muted; saved under "audio", which LaunchManager reads at start.
	/// </summary>
	public int Volume {
		get { return PlayerPrefs.GetInt ("audio", 1); }
		set {
			PlayerPrefs.SetInt ("audio", value);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Remembers where the player came from, saves that scene as finished when isFinish, and loads scene.
	/// </summary>
	public void OnLoadScene (string scene, string from, bool isFinish = false)
	{
		_cur = from;
		if (isFinish) {
			PlayerPrefs.SetInt (finishKey + from, 1);
			PlayerPrefs.Save ();
		}
		SceneManager.LoadScene (scene);
	}

	/// <summary>
	/// Stage index i (0-based) is scene "Stage" + (i + 1).
	/// </summary>
	public bool isStageFinish (int i)
	{
		return PlayerPrefs.GetInt (finishKey + "Stage" + (i + 1), 0) == 1;
	}

	public void SetPlayTimeIncrease ()
	{
		UnlockManager.instance.SaveLvCompleteCount ();
	}

	/// <summary>
	/// True once three stages were finished and the game was never rated; the count then restarts.
	/// </summary>
	public bool CheckRateUs ()
	{
		if (UnlockManager.instance.GetRateused () || UnlockManager.instance.GetLvCompleteCount () < 3) {
			return false;
		}
		UnlockManager.instance.ResetLvCompleteCount ();
		return true;
	}

	public void PlayCommonVO ()
	{
		AudioManager.Instance.PlaySoundEffect (_commonVO [Random.Range (0, _commonVO.Length)]);
	}

	public void OnShowSkillView (Girl girl, Transform parent, ProfileOverView.Type type)
	{
		ShowPop<ProfileOverView> ("ProfileOverView", parent).InitSkill (girl, type);
	}

	public void OnShowProfile (Girl girl, Transform parent, Sprite photo)
	{
		ShowPop<ProfileOverView> ("ProfileOverView", parent).InitProfile (girl, photo);
	}

	public void OnShowRankView (Girl girl, Transform parent)
	{
		ShowPop<RankView> ("RankView", parent).Init (girl);
	}

	public void OnShowStore (Transform parent, System.Action onClose)
	{
		ShowPop<StoreView> ("StoreView", parent).Init (onClose);
	}

	public void OnShowRateUs (Transform parent)
	{
		ShowPop<RateUsView> ("RateUsView", parent);
	}

	/// <summary>
	/// Instantiates Prefabs/name under parent, as StageBase.ShowPhotoView does.
	/// </summary>
	T ShowPop<T> (string name, Transform parent) where T : Component
	{
		GameObject go = Instantiate (Resources.Load<GameObject> ("Prefabs/" + name));
		go.transform.SetParent (parent);
		go.transform.localScale = Vector3.one;
		go.transform.position = Vector3.zero;
		return go.GetComponent<T> ();
	}
}
