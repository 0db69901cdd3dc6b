/*
 * Sets up app-wide settings at launch, then moves to the Home scene once a network check reports
 * back. Start registers a callback with PluginManager, fixes the frame rate and single touch, and
 * copies one of three purchase-id sets from the inspector into UnlockManager's static fields,
 * chosen by platform. After a short wait it applies the saved audio setting and the background
 * music volume. Home loads only through that callback, enterWaitTime seconds after it fires.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchManager : MonoBehaviour
{
	const float enterWaitTime = 5;

	[Header ("Download link")]
	public string ios_link = string.Empty;
	public string gp_link = string.Empty;
	public string amazon_link = string.Empty;

	[Header ("ios iap id")]
	public string ios_full_version = string.Empty;
	public string ios_all_content = string.Empty;
	public string ios_all_level = string.Empty;
	public string ios_no_ads = string.Empty;

	[Header ("google play iap id")]
	public string gp_full_version = string.Empty;
	public string gp_all_content = string.Empty;
	public string gp_all_level = string.Empty;
	public string gp_no_ads = string.Empty;

	[Header ("amazon iap id")]
	public string amazon_full_version = string.Empty;
	public string amazon_all_content = string.Empty;
	public string amazon_all_level = string.Empty;
	public string amazon_no_ads = string.Empty;

	[HeaderAttribute ("Other")]
	[Range(0.1f,1)]
	public float bgVolume = 1.0f;

	IEnumerator Start ()
	{
		// The message is ignored, and each time the callback fires it starts a separate delayed
		// load of Home.
		PluginManager.Instance.AddNetworkCheckCallBack ((string msg) => {
			StartCoroutine (EnterHomeScene ());
		});

		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;

		// The ios_ ids are written first as the default on every platform; on Android they are
		// overwritten below, and downloadLink is set only on that path.
		UnlockManager.full_version = ios_full_version.Trim ();
		UnlockManager.all_content = ios_all_content.Trim ();
		UnlockManager.all_level = ios_all_level.Trim ();
		UnlockManager.no_ads = ios_no_ads.Trim ();

		ModuleManager.Instance.EnterModule ("dailycare1.0_studio", false);

		//For android
		if (Application.platform == RuntimePlatform.Android){
			int platformCode = AndroidHelper.getIapManagerAndroidObject ().GetStatic<int> ("platformCode");
			// A platformCode of 32 selects the gp_ ids and link, and any other value selects the
			// amazon_ ones.
			if (platformCode == 32) {
				UnlockManager.full_version = gp_full_version.Trim ();
				UnlockManager.all_content = gp_all_content.Trim ();
				UnlockManager.all_level = gp_all_level.Trim ();
				UnlockManager.no_ads = gp_no_ads.Trim ();
				UnlockManager.downloadLink = gp_link.Trim ();
			}
			else {
				UnlockManager.full_version = amazon_full_version.Trim ();
				UnlockManager.all_content = amazon_all_content.Trim ();
				UnlockManager.all_level = amazon_all_level.Trim ();
				UnlockManager.no_ads = amazon_no_ads.Trim ();
				UnlockManager.downloadLink = amazon_link.Trim ();
			}
		}

		yield return new WaitForSeconds (0.12f);

		// The stored int becomes the volume directly, so the default of 1 plays at full volume and
		// 0 silences all audio.
		AudioListener.volume = PlayerPrefs.GetInt ("audio", 1);
		AudioManager.Instance.bgMusicVolume = bgVolume;
	}

	IEnumerator EnterHomeScene ()
	{
		yield return new WaitForSeconds (enterWaitTime);
		SceneManager.LoadSceneAsync ("Home");
	}
}
