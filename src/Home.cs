/*
 * Runs the home screen. Start moves the title and side buttons off their layout spots and tweens
 * them back in a chain, while a coroutine keeps replaying the girl's idle animation. Button
 * handlers toggle volume, open the privacy URL, show the rate-us and store panels, and load the
 * next scene. Update opens the quit box on Escape and ignores the key until OnCloseQuitBox clears
 * the flag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class Home : MonoBehaviour
{
	public Animator girl;
	public string url;
	public Transform title;
	public Transform btnPlay;
	public ParticleSystem psForPlayButton;
	public Image imgTakePhoto;
	public ParticleSystem psForTitle;
	public QuitGame quitBox;
	public Transform btnStore;
	public Transform btnRateUs;
	public Transform btnPrivacyPolicy;
	public Transform btnMusic;
	public Transform btnIntro;
	/// <summary>
	/// Stops repeated taps during the one-second delay from scheduling StartPlay more than once;
	/// nothing here resets it.
	/// </summary>
	bool _isPlayClicked;
	bool _isQuitBoxShow;

	// Use this for initialization
	void Start ()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_home", true);

		AudioManager.Instance.PlayBgMusic("Sounds/BGM/1 - home", true);

		StartCoroutine(PlayWaitPoss());


		// Final positions are saved before the offsets below so each tween can return its button
		// to its layout spot.
		Vector3 titlePos = title.position;

		btnPlay.localScale = Vector3.zero; 

		Vector3 storePos = btnStore.position;
		Vector3 rateUsPos = btnRateUs.position;
		Vector3 privacyPolicyPos = btnPrivacyPolicy.position;
		Vector3 musicPos = btnMusic.position;
		Vector3 introPos = btnIntro.position;

		// Store, rate-us and privacy start 10 units to the left; music and intro start 10 units to
		// the right, because subtracting -10 adds 10.
		btnStore.position -= new Vector3(10, 0, 0);
		btnRateUs.position -= new Vector3(10, 0, 0);
		btnPrivacyPolicy.position -= new Vector3(10, 0, 0);
		btnMusic.position -= new Vector3(-10, 0, 0);
		btnIntro.position -= new Vector3(-10, 0, 0);

		//动画开始播放
		title.position += new Vector3(0, 4.5f, 0);
		title.localScale = Vector3.zero;
        AudioManager.Instance.PlayMusic("VO/ctw0018 title", 1, false, false);

		title.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 1f).SetEase(Ease.InOutBack).OnComplete(delegate {
			title.gameObject.GetComponent<HeartBeatEffect>().enabled = true;
		});

		// The side buttons and play button animate only after the title has dropped into place;
		// the intro button is shown only when isReadStartShow is nonzero.
		title.DOMove(titlePos, 1f).SetEase(Ease.InOutBack).OnComplete(delegate {
			psForTitle.Play();

			btnPlay.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(delegate {
				btnPlay.gameObject.GetComponent<HeartBeatEffect>().enabled = true;
			});

			btnStore.DOMove(storePos, 0.5f);
			btnRateUs.DOMove(rateUsPos, 0.5f);
			btnPrivacyPolicy.DOMove(privacyPolicyPos, 0.5f);
			btnMusic.DOMove(musicPos, 0.5f);

			if(CommonManager.Instance.isReadStartShow != 0)
			{
				btnIntro.gameObject.SetActive(true);
				btnIntro.DOMove(introPos, 0.5f);
			}
		});
	}

    IEnumerator PlayWaitPoss()
    {
        // Restarts the "home" state every 10 seconds for as long as the object lives.
        while (true)
        {
            girl.Play("home");
            yield return new WaitForSeconds(10);
        }
    }

	public void OnPlayClick()
	{
		if(_isPlayClicked)
		{
			return;
		}
		_isPlayClicked = true;
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_camera");

        imgTakePhoto.DOFade(1f, 0.2f).OnComplete(delegate {
			imgTakePhoto.DOFade(0f, 0.5f);
		});

		// The one-second delay lets the flash fade play before the scene loads.
		Invoke("StartPlay", 1f);
	}

	void StartPlay()
	{
		// A zero value sends the first play to StartShow instead of Map.
		if(CommonManager.Instance.isReadStartShow == 0)
		{
			CommonManager.Instance.OnLoadScene("StartShow", "Home");
		}
		else
		{
			CommonManager.Instance.OnLoadScene("Map", "Home");
		}
	}

	public void OnVolumeClick()
	{
		// Toggles between 1 and 0; any value other than 1 becomes 1.
		CommonManager.Instance.Volume = CommonManager.Instance.Volume == 1 ? 0 : 1;
		btnMusic.gameObject.GetComponent<DynamicAsset>().url = CommonManager.Instance.Volume == 1 ? "Home/musicon.png" : "Home/musicoff.png";
		AudioManager.Instance.volume = CommonManager.Instance.Volume;
	}

	public void OnPrivacyPolicyClick()
	{
		Application.OpenURL(url);
	}

	public void OnRateUsClick()
	{
		CommonManager.Instance.OnShowRateUs(transform);
	}

	public void OnStoreClick()
	{
		CommonManager.Instance.OnShowStore(transform, null);
	}

	public void OnIntroClick()
	{
		CommonManager.Instance.OnLoadScene("StartShow", "Home");
	}

    public void OnTitleClick()
    {
        // Replays the title voice only when the audio manager returns no entry for that clip.
        if (AudioManager.Instance.GetMusicByPath("VO/ctw0018 title") == null)
        {
            AudioManager.Instance.PlayMusic("VO/ctw0018 title", 1, false, false);
        }
    }

	public void OnCloseQuitBox(){
		_isQuitBoxShow = false;
	}

	void Update()
	{
		// While the quit box is open, Escape is ignored so Show is not called again.
		if (_isQuitBoxShow) {
			return;
		}
		if (Input.GetKeyUp(KeyCode.Escape)) {
			_isQuitBoxShow = true;
			quitBox.Show();
		}
	}
}
