/*
 * Drives the home screen, the opening story, the chat bubble and the animation-event splitter
 * through Host and Player, moving simulated time on with Player.Frame and Player.Run and checking
 * positions, animator states, playing voices, saved prefs and scene changes. Each test opens with
 * Host.Begin on its scene and wires that scene's fields by hand. Each test except the last ends
 * with Host.NoErrors. BuildHome, Place, Voice, Pose and Near are the shared helpers: they build
 * the home screen, place objects at world points, read the playing clip and the current pose, and
 * compare vectors within a small tolerance.
 */
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeStoryTests
{
	[Fact]
	public void Home_IntroTweens_PlayFirstTimeOpensStory_MusicToggles_EscapeQuitBox ()
	{
		Host.Begin ("Home");
		Host.Png ("Home/musicon.png", 4, 4);
		Host.Png ("Home/musicoff.png", 6, 6);
		var home = BuildHome ();
		// Taken before the first frame, so these are the resting places that the intro tweens
		// start away from and return to.
		Vector3 title = home.title.position, store = home.btnStore.position, music = home.btnMusic.position;
		// After one frame the tweens have moved each item to its start: the title 4.5 units up,
		// the store button 10 to the left, the music button 10 to the right, and Play at zero
		// scale.
		Player.Frame ();
		Assert.Equal ("home", home.girl.currentState);
		Near (title + new Vector3 (0, 4.5f, 0), home.title.position);
		Near (store - new Vector3 (10, 0, 0), home.btnStore.position);
		Near (music + new Vector3 (10, 0, 0), home.btnMusic.position);
		Assert.Equal (0f, home.btnPlay.localScale.x);

		// 1.6 seconds lets every intro tween end; Play then beats at about half scale, and the
		// intro button stays hidden because the story has not been read.
		Player.Run (1.6f);
		Near (title, home.title.position);
		Near (store, home.btnStore.position);
		Near (music, home.btnMusic.position);
		Assert.True (home.psForTitle.isPlaying);
		Assert.True (home.title.GetComponent<HeartBeatEffect> ().enabled);
		Assert.True (home.btnPlay.GetComponent<HeartBeatEffect> ().enabled);
		Assert.InRange (home.btnPlay.localScale.x, 0.45f, 0.53f);
		Assert.False (home.btnIntro.gameObject.activeSelf);

		// Host.Png gave the two music images widths 4 and 6, so the sprite's texture width tells
		// which image the button shows.
		Host.Click (home.btnMusic);
		Player.Run (0.05f);
		// The default of 1 keeps a missing key from passing as the muted value 0; the check
		// further down uses 0 for the same reason.
		Assert.Equal (0, PlayerPrefs.GetInt ("audio", 1));
		Assert.Equal (0f, AudioListener.volume);
		Assert.Equal (6, home.btnMusic.GetComponent<Image> ().sprite.texture.width);
		Host.Click (home.btnMusic);
		Player.Run (0.05f);
		Assert.Equal (1, PlayerPrefs.GetInt ("audio", 0));
		Assert.Equal (1f, AudioListener.volume);
		Assert.Equal (4, home.btnMusic.GetComponent<Image> ().sprite.texture.width);

		// The key-up is read on the next Player.Frame, which opens the quit box.
		Player.KeyUp (KeyCode.Escape);
		Player.Frame ();
		Assert.True (home.quitBox.gameObject.activeSelf);
		Host.Click (home.quitBox.transform.Find ("no"));
		Assert.False (home.quitBox.gameObject.activeSelf);
		Player.KeyUp (KeyCode.Escape);   // Home heard OnCloseQuitBox: Escape works again
		Player.Frame ();
		Assert.True (home.quitBox.gameObject.activeSelf);
		// "yes" only sets Player.quitRequested, so the test carries on in the same scene.
		Host.Click (home.quitBox.transform.Find ("yes"));
		Assert.True (Player.quitRequested);

		// sceneLoaded fires once for each queued load when pending loads run at the end of a
		// frame, so a double tap that queued two loads would count 2.
		int loads = 0;
		SceneManager.sceneLoaded += (s, m) => loads++;
		Host.Click (home.btnPlay);
		Host.Click (home.btnPlay);   // a second tap starts nothing more
		Player.Run (0.25f);
		// At 0.25 seconds the flash is nearly opaque; by 1.05 seconds the story scene has loaded
		// because the story flag is unset, and CommonManager's _cur is Home.
		Assert.True (home.imgTakePhoto.color.a > 0.8f);
		Player.Run (0.8f);
		Assert.Equal ("StartShow", SceneManager.GetActiveScene ().name);
		Assert.Equal (1, loads);
		Assert.Equal ("Home", CommonManager.Instance._cur);
		Host.NoErrors ();
	}

	/// <summary>
	/// The story flag saved as 1 makes the intro button show and tween back to its place, and sends
	/// Play to the map instead of the story.
	/// </summary>
	[Fact]
	public void Home_AfterTheStory_IntroButtonSlidesIn_AndPlayOpensMap ()
	{
		Host.Begin ("Home");
		PlayerPrefs.SetInt ("_isReadStartShow", 1);
		var home = BuildHome ();
		Vector3 intro = home.btnIntro.position;
		Player.Run (1.6f);
		Assert.True (home.btnIntro.gameObject.activeSelf);
		Near (intro, home.btnIntro.position);
		Host.Click (home.btnPlay);
		Player.Run (1.05f);
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Host.NoErrors ();
	}

	[Fact]
	public void Story_LinesWithVoices_PosePhoto_SkipWalksGirlIn_LastLineOpensMapAndSaves ()
	{
		// Builds the story scene by hand: a photo camera kept disabled, four pose controllers,
		// photo frames photo1 to photo4 along y = 3, and the tagged L and R markers the photo is
		// cut between.
		Host.Begin ("StartShow");
		var show = Host.Add<StartShow> ("StartShow");
		Transform t = show.transform;
		show.can = Host.Add<Canvas> ("Canvas", t);
		show.cameraForPhoto = Host.Add<Camera> ("PhotoCamera", t);
		show.cameraForPhoto.enabled = false;
		show.girlAnim = Host.Add<Animator> ("girl", t);
		show.imgPhotoEffect = Host.Add<Image> ("photoEffect", t);
		show.goBg2 = Host.Child ("bg2", t);
		show.goBg2.SetActive (false);
		show.girlPosition = Place ("girlPosition", t, 1, -1);
		show.photoWar = Host.Child ("photoWar", t);
		show.PopUi = Host.Child ("PopUi", t);
		var chat = show.chat = Host.Add<ChatManagerForStart> ("chat", t);
		chat.txt = Host.Add<Text> ("txt", chat.transform);
		chat.stage = show.gameObject;
		chat.anim = show.girlAnim;
		show.btnSkip = Host.Button ("btnSkip", () => show.OnStepTwoStart (show.btnSkip.gameObject), t).transform;
		var btnPhoto = Host.Button ("btnPhoto", show.OnTakePhoto, t);
		show.controller = new StartShowController[4];
		for (int i = 0; i < 4; i++) {
			show.controller [i] = Host.Add<StartShowController> ("pose" + i, t);
			show.controller [i].gameObject.AddComponent<Animator> ();
			show.controller [i].show = show;
			Place ("photo" + (i + 1), t, -3 + 2 * i, 3, typeof (Image));
		}
		Place ("L", t, -2, -1).gameObject.tag = "L";
		Place ("R", t, 2, 1.5f).gameObject.tag = "R";
		chat.Init ();   // only to learn the voices' paths for Resources
		List<ChatManager.ChatInfo> lines = chat.chatList;
		foreach (var line in lines) {
			// Each voice is a one-second clip (100 samples at 100 a second) named by its path,
			// which is the name Voice reads back.
			Player.AddResource (line.audioPath, AudioClip.Create (line.audioPath, 100, 1, 100, false));
		}
		Vector3 effectPos = show.imgPhotoEffect.transform.position;

		Player.Frame ();
		Assert.Equal (lines [0].text, chat.txt.text);
		Assert.Equal (lines [0].audioPath, Voice ());
		Assert.Equal ("girl_front_exp1", Pose (show, 0));

		Host.Click (btnPhoto);
		Player.Run (1.6f);
		// The screen is 720 pixels high over a view 10 units high, so 72 pixels a unit; L and R
		// are 4 units apart in x and 2.5 in y, giving 288 by 180.
		Sprite photo = GameObject.Find ("photo1").GetComponent<Image> ().overrideSprite;
		Assert.Equal ((288f, 180f), (photo.rect.width, photo.rect.height));   // L to R on screen, 72 px a unit
		// The photo's texture was read from the render texture the photo camera rendered into, and
		// the camera is switched off again after the shot.
		Assert.Same (show.cameraForPhoto, photo.texture.readFrom.renderedBy);
		Assert.False (show.cameraForPhoto.enabled);
		Assert.Null (GameObject.Find ("photo2").GetComponent<Image> ().overrideSprite);
		Near (effectPos, show.imgPhotoEffect.transform.position);
		Assert.Equal ("girl_front_exp2", Pose (show, 1));

		Player.Run (1f);
		Assert.Equal (lines [1].text, chat.txt.text);
		Assert.Equal (lines [1].audioPath, Voice ());
		Host.Click (btnPhoto);   // each shot counts once: the second lands in photo2
		Player.Run (1.6f);
		Assert.NotNull (GameObject.Find ("photo2").GetComponent<Image> ().overrideSprite);
		Assert.Equal ("girl_front_exp3", Pose (show, 2));
		Player.Run (7.5f);   // the third line is the max index: the bubble hides after it
		Assert.False (chat.gameObject.activeSelf);
		Assert.Equal (lines [2].text, chat.txt.text);

		// Skip disables its own button, starts the fourth voice, hides photoWar, shows the second
		// background and places the girl 10 units to the right to walk in.
		Host.Click (show.btnSkip);
		Assert.False (show.btnSkip.GetComponent<UIButton> ().enabled);
		Assert.Equal (lines [3].audioPath, Voice ());
		Assert.False (show.photoWar.activeSelf);
		Assert.True (show.goBg2.activeSelf);
		Near (new Vector3 (10, 0, 0), show.girlAnim.transform.localPosition);
		Player.Run (7.5f);
		Assert.Equal ("girl_front_walking", show.girlAnim.currentState);
		Player.Run (1f);   // the fourth line ran out at the max index: no OMG talk while she walks
		Assert.Equal ("girl_front_walking", show.girlAnim.currentState);
		Player.Run (1f);
		// At the end of the walk she stands at girlPosition, and the fifth line plays with the OMG
		// talk.
		Near (show.girlPosition.position, show.girlAnim.transform.position);
		Assert.Equal ("girl_front_talk_OMGthatsmydream", show.girlAnim.currentState);
		Assert.Equal (lines [4].text, chat.txt.text);
		Assert.Equal (lines [4].audioPath, Voice ());

		// The last line ends in the map, and the read flag is saved in prefs as well as in
		// CommonManager.
		Player.Run (6.5f);
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Assert.Equal (1, PlayerPrefs.GetInt ("_isReadStartShow", 0));
		Assert.Equal (1, CommonManager.Instance.isReadStartShow);
		Host.NoErrors ();
	}

	[Fact]
	public void Chat_HidesPastMaxIndex_LastLineFinishesFirst_ReplayGoesHome ()
	{
		Host.Begin ("StartShow");
		CommonManager.Instance.isReadStartShow = 1;   // replayed from Home's intro button
		var show = Host.Add<StartShow> ("StartShow");
		show.enabled = false;   // only its OnFinish is heard here
		show.PopUi = Host.Child ("PopUi", show.transform);
		var chat = Host.Add<ChatManagerForStart> ("chat");
		chat.txt = Host.Add<Text> ("txt", chat.transform);
		chat.stage = show.gameObject;
		chat.anim = Host.Add<Animator> ("girl");
		chat.Init ();
		chat.SetMaxIndex (1);
		chat.Play ();
		chat.OnNext ();
		Assert.Equal (chat.chatList [1].text, chat.txt.text);
		chat.OnNext ();   // at the max index: hidden, no line skipped
		Assert.False (chat.gameObject.activeSelf);
		Assert.Equal (chat.chatList [1].text, chat.txt.text);

		chat.SetMaxIndex (-1);   // no limit
		chat.OnNext ();
		chat.OnNext ();
		// Two more OnNext calls reach the fourth line, which starts no animator state by itself.
		Assert.Null (chat.anim.currentState);
		Player.Run (8f);   // the fourth line runs out: the timer's advance starts the OMG talk
		Assert.Equal ("girl_front_talk_OMGthatsmydream", chat.anim.currentState);
		Assert.Equal (chat.chatList [4].text, chat.txt.text);
		Assert.True (show.PopUi.activeSelf);

		chat.SetMaxIndex (0);   // the last line is checked before the max index
		// OnNext on the last line finishes the story: PopUi hides now, and the Home load runs on
		// the next frame.
		chat.OnNext ();
		Assert.True (chat.gameObject.activeSelf);
		Assert.False (show.PopUi.activeSelf);
		Player.Frame ();
		Assert.Equal ("Home", SceneManager.GetActiveScene ().name);
		Assert.Equal (0, PlayerPrefs.GetInt ("_isReadStartShow", 0));
		Host.NoErrors ();
	}

	[Fact]
	public void AnimEvent_SplitsNameParamSound_ForItsSubscriber ()
	{
		Host.Begin ("Stage4");
		var ev = Host.Add<AnimEvent> ("armature");
		var got = new List<EventData> ();
		ev.onDragonBoneEvent += got.Add;
		// Delivered by name with SendMessage, so the handler must be named OnAnimEvent.
		ev.SendMessage ("OnAnimEvent", new AnimationEvent { stringParameter = "roll_off$roll2$Sounds/pop", intParameter = 3, floatParameter = 0.5f });
		EventData e = Assert.Single (got);
		Assert.Equal ("roll_off", e.eventName);
		Assert.Equal ("roll2", e.stringParam);
		Assert.Equal ("Sounds/pop", e.sound);
		Assert.Equal (3, e.intParam);
		Assert.Equal (0.5f, e.floatParam);
		Host.NoErrors ();
	}

	[Fact]
	public void AnimEvent_MissingOrEmptyParts_StayNull ()
	{
		Host.Begin ("Stage4");
		var ev = Host.Add<AnimEvent> ("armature");
		EventData e = null;
		ev.onDragonBoneEvent += d => e = d;
		// Columns are input, expected name, expected string parameter and expected sound; empty
		// parts and a null or empty input give nulls.
		string[,] cases = {
			{ "name", "name", null, null },
			{ "name$", "name", null, null },
			{ "name$p", "name", "p", null },
			{ "name$$snd", "name", null, "snd" },
			{ "", null, null, null },
			{ null, null, null, null },
		};
		for (int i = 0; i < cases.GetLength (0); i++) {
			// intParameter is the row index, so the intParam check proves e came from this call
			// and not from an earlier row.
			ev.OnAnimEvent (new AnimationEvent { stringParameter = cases [i, 0], intParameter = i });
			Assert.Equal (cases [i, 1], e.eventName);
			Assert.Equal (cases [i, 2], e.stringParam);
			Assert.Equal (cases [i, 3], e.sound);
			Assert.Equal (i, e.intParam);
		}
	}

	/// <summary>
	/// Wires every field Home reads under one root; HeartBeatEffect starts disabled on the title
	/// and Play, and the intro button and quit box start hidden, so the tests can see Home turn
	/// them on.
	/// </summary>
	static Home BuildHome ()
	{
		var home = Host.Add<Home> ("Home");
		Transform t = home.transform;
		home.girl = Host.Add<Animator> ("girl", t);
		home.title = Place ("title", t, 0, 2);
		home.title.gameObject.AddComponent<HeartBeatEffect> ().enabled = false;
		home.psForTitle = Host.Add<ParticleSystem> ("psTitle", t);
		home.imgTakePhoto = Host.Add<Image> ("flash", t);
		home.imgTakePhoto.color = new Color (1, 1, 1, 0);
		home.btnPlay = Host.Button (Place ("btnPlay", t, 0, -2).gameObject, home.OnPlayClick).transform;
		home.btnPlay.gameObject.AddComponent<HeartBeatEffect> ().enabled = false;
		home.btnStore = Place ("btnStore", t, -5, -3);
		home.btnRateUs = Place ("btnRateUs", t, -5, -1);
		home.btnPrivacyPolicy = Place ("btnPrivacyPolicy", t, -5, 1);
		// An Image is added so the test can read which sprite the music button shows.
		home.btnMusic = Host.Button (Place ("btnMusic", t, 5, -3, typeof (Image), typeof (DynamicAsset)).gameObject, home.OnVolumeClick).transform;
		home.btnIntro = Place ("btnIntro", t, 5, -1);
		home.btnIntro.gameObject.SetActive (false);
		home.quitBox = Host.Add<QuitGame> ("quitBox", t);
		// The first test finds these buttons by the names "no" and "yes".
		Host.Button ("no", home.quitBox.OnNo, home.quitBox.transform);
		Host.Button ("yes", home.quitBox.OnYes, home.quitBox.transform);
		home.quitBox.gameObject.SetActive (false);
		return home;
	}

	// A new object at (x, y) with those components (an Image swaps in a RectTransform, as in Unity).
	static Transform Place (string name, Transform parent, float x, float y, params System.Type[] components)
	{
		GameObject go = Host.Child (name, parent);
		foreach (System.Type c in components) {
			go.AddComponent (c);
		}
		// Set last, so the position lands on the transform the object has after any components
		// were added.
		go.transform.position = new Vector3 (x, y, 0);
		return go.transform;
	}

	/// <summary>
	/// The clip name of the last playing AudioSource on AudioManager, or null when none plays; clip
	/// names are the voice paths.
	/// </summary>
	static string Voice ()
	{
		string playing = null;
		foreach (AudioSource s in AudioManager.Instance.GetComponents<AudioSource> ()) {
			if (s.isPlaying) {
				playing = s.clip.name;
			}
		}
		return playing;
	}

	static string Pose (StartShow show, int i)
	{
		return show.controller [i].GetComponent<Animator> ().currentState;
	}

	/// <summary>
	/// Fails, printing both vectors, when they are 0.001 or more apart.
	/// </summary>
	static void Near (Vector3 want, Vector3 got)
	{
		Assert.True ((want - got).magnitude < 1e-3f, got + " is not " + want);
	}
}
