/*
 * Checks the map scene and the girl's saved state. A saved girl must be dressed from preferences,
 * and the camera pans, swipes and pop-ups must behave. Choosing stage 0 must load Stage1, and
 * coming back with a third big star must unlock the photo shoot. Other tests exercise Girl
 * directly: the Save and Load round trip, rank from fans, the 100-star big-star grant capped at
 * three, the photo-shoot spend and the count of parts that must report loaded. BuildMap wires the
 * Map objects, private fields and Init listeners by hand before any frame runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapGirlTests
{
	/// <summary>
	/// Private Girl fields that Save and Load round-trip; the Load test writes i + 2 into each so
	/// every field holds a distinct value.
	/// </summary>
	static readonly string[] ids = { "_browId", "_linerId", "_blusherId", "_lipstickId", "_eyeShadowId", "_pupilId", "_clothId",
		"_pantsId", "_dressId", "_headdressId", "_sockId", "_shoesId", "_coatId", "_hairId", "_colorIndex", "_littleColorIndex" };

	/// <summary>
	/// Resource path of the voice line played when stage 0 is chosen; a five-second clip named vo0
	/// is registered under it.
	/// </summary>
	const string vo0 = "VO/2 - guide/6 - Upgrade my makeup skill, will help me look better when taking pictures";

	[Fact]
	public void Map_DressesSavedGirl_OpensPopUps_LoadsStage1_AndUnlocksPhotoShootAtThreeStars ()
	{
		Host.Begin ("Map");
		// A throwaway girl writes the saved state to preferences and is destroyed, so the map's
		// own girl can only get that state by loading it.
		var saved = Host.Add<Girl> ("Saved");
		Host.Set (saved, "_clothId", 2);
		Host.Set (saved, "_coatId", 1);
		Host.Set (saved, "_headdressId", 4);
		Host.Set (saved, "_hairId", 3);
		Host.Set (saved, "_colorIndex", 3);
		saved.name = "Lily";
		saved.fansCount = 25000;
		saved.bigStarCount = 2;
		saved.Save ();
		saved.SaveStarCount ();
		Object.Destroy (saved.gameObject);
		// Files matching the saved cloth, coat, headdress and hair choices.
		foreach (string png in new[] { "Stage2/cloth_b_02.png", "Stage2/coat_b_01.png", "Stage2/headwear_04.png",
			"Stage4/hairstyle/hair3_1.png", "Stage4/haircolur/hair3_colu1.png" }) {
			Host.Png (png);
		}
		Player.AddResource (vo0, AudioClip.Create ("vo0", 44100 * 5, 1, 44100, false));
		var rankPrefab = Host.Prefab<RankView> ("RankView");
		Host.Button ("BtnClose", rankPrefab.OnClose, rankPrefab.transform);
		Host.Prefab<ProfileOverView> ("ProfileOverView");
		Host.Prefab<StoreView> ("StoreView");

		// First visit: the girl is dressed as saved; the overlay waits for her four parts.
		Map map = BuildMap ();
		Girl girl = map.girl;
		// Loading shows on the first frame and hides on the second; four parts report in because a
		// coat and a non-default hair are saved on top of the cloth and hair colour.
		Player.Frame ();
		Assert.True (map.loading.activeSelf);
		Player.Frame ();
		Assert.False (map.loading.activeSelf);
		Assert.Equal (4, girl.GetNeedInitCount ());
		Assert.Equal ("Lily", girl.name);
		Assert.False (girl.clothDefault.activeSelf);
		Assert.Equal ("Stage2/cloth_b_02.png", girl.clothDefaultEX.GetComponent<SpriteRenderer> ().sprite.texture.name);
		Assert.True (girl.coat_clothDefaultEX.activeSelf);
		Assert.True (girl.headdress.activeSelf);
		Assert.False (girl.hairDefault_1.activeSelf);
		Assert.True (girl.hairDefaultEx_1.GetComponent<SpriteRenderer> ().enabled);
		// Colour index 3 reaches the hair material as a _Hue of 23.
		Assert.Equal (23f, girl.hairDefaultEx_1.GetComponent<SpriteRenderer> ().material.GetFloat ("_Hue"));
		Assert.True (map.light_off.activeSelf);
		Assert.False (map.goUI.transform.GetChild (0).GetChild (0).GetChild (0).GetChild (0).gameObject.activeSelf);

		// The camera starts in the studio, pans home, then the avatar is photographed.
		Assert.Equal (20f, Camera.main.transform.position.x);
		// 3.5 s covers the pan from x 20 to x 0 and the avatar shot.
		Player.Run (3.5f);
		Assert.Equal (0f, Camera.main.transform.position.x);
		Assert.Equal ("Lily", map.txtGirlname.text);
		Sprite avatar = map.avatorPhoto.overrideSprite;
		// The avatar is a 288 by 432 region of a texture rendered by the photo camera. Fitted to
		// the 200-wide image, its height becomes 200 × 432 / 288 = 300.
		Assert.Equal (new Rect (0, 0, 288, 432), avatar.rect);
		Assert.Same (map.cameraForPhoto, avatar.texture.readFrom.renderedBy);
		Assert.Equal (300f, map.avatorPhoto.rectTransform.sizeDelta.y, 3);
		Assert.False (map.UIMask.activeSelf);
		Assert.True (map.finger.gameObject.activeSelf);

		// A swipe right pans to the studio (two stars: no play button), a swipe left comes back.
		Swipe (300, 500);
		// With two big stars the studio shows 2/3 and no play button.
		Player.Run (0.6f);
		Assert.Equal (20f, Camera.main.transform.position.x);
		Assert.Equal ("2/3", map.starUI.txtCount.text);
		Assert.True (map.starUI.gameObject.activeSelf);
		Assert.False (map.btnPlay.activeSelf);
		Assert.False (map.btnSelect.activeSelf);
		Swipe (500, 300);
		Player.Run (0.6f);
		Assert.Equal (0f, Camera.main.transform.position.x);
		Assert.True (map.btnSelect.activeSelf);
		Assert.False (map.starUI.gameObject.activeSelf);

		// Rank, profile (a new name) and store pop-ups open under popParent; closing frees input.
		map.OnShowRankView ();
		var rank = map.popParent.GetComponentInChildren<RankView> ();
		// 25000 fans give rank 76, that is 101 minus 25 whole thousands, as FansSetRank checks.
		Assert.Equal ("76", rank.txtRank.text);
		Assert.Equal ("25000", rank.txtFans.text);
		// _isChoosing is set while a pop-up is open and cleared by its close button.
		Assert.True (Host.Get<bool> (map, "_isChoosing"));
		Host.Click (rank.GetComponentInChildren<UIButton> ());
		Assert.False (Host.Get<bool> (map, "_isChoosing"));
		map.ShowProfileView ();
		var profile = map.popParent.GetComponentInChildren<ProfileOverView> ();
		Assert.Same (avatar.texture, profile.photo.sprite.texture);
		// A name edit updates the map label and is saved under girl:name at once.
		profile.OnNameEdit ("Anna");
		Assert.Equal ("Anna", map.txtGirlname.text);
		Assert.Equal ("Anna", PlayerPrefs.GetString ("girl:name"));
		profile.OnClose ();
		map.OnShowStore ();
		var store = map.popParent.GetComponentInChildren<StoreView> ();
		Assert.NotNull (store);
		store.OnClose ();
		// Closed pop-ups are gone by the next frame, leaving popParent empty.
		Player.Frame ();
		Assert.Equal (0, map.popParent.childCount);
		Assert.False (Host.Get<bool> (map, "_isChoosing"));

		// The girl click opens the select bar; stage 0 plays its line, then Stage1 loads.
		map.OnGirlClick ();
		// The select bar animation plays and the mask holds for 0.5 s; choosing stage 0 reverses
		// the animation (speed -1).
		Assert.True (map.UIAnim ["UIAnim"].enabled);
		Assert.True (map.UIMask.activeSelf);
		Assert.False (map.finger.gameObject.activeSelf);
		Player.Run (0.5f);
		Assert.False (map.UIMask.activeSelf);
		map.OnStageChoose (map.goUI.transform.GetChild (0).GetChild (0).GetChild (0).gameObject);
		Assert.Equal (-1f, map.UIAnim ["UIAnim"].speed);
		Player.Run (0.6f);
		// After 0.6 s the talk state, the line text and the voice clip are playing; the scene
		// changes between 4.8 and 5.6 s after the choice.
		Assert.Equal ("girl_front_talk_Upgrademymakeupskill", map.girlAnim.currentState);
		Assert.True (map.TextShower.activeSelf);
		Assert.StartsWith ("Upgrade my makeup skill", map.TextShower.GetComponentInChildren<Text> ().text);
		Assert.Contains (AudioManager.Instance.GetComponents<AudioSource> (), s => s.isPlaying && s.clip.name == "vo0");
		Player.Run (4.2f);
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Player.Run (0.8f);
		Assert.Equal ("Stage1", SceneManager.GetActiveScene ().name);

		// In the stage the stars pass 100 (90 + 15): the third big star; the stage ends finished.
		var won = Host.Add<Girl> ("Girl");
		// A new girl loads the saved state, and 90 then 15 stars cross 100 for the third big star.
		// Returning finished to the map then marks stage 0.
		won.Load ();
		won.IncreasStar (90);
		won.IncreasStar (15);
		CommonManager.Instance.OnLoadScene ("Map", "Stage1", true);
		Player.Frame ();
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);

		// Back on the map: stage 0 marked, the studio shows 2/3 then 3/3 and unlocks the shoot.
		map = BuildMap ();
		// On the second visit loading hides within 0.05 s. Stage 0's marker is shown and stage 1's
		// is not, the lights switch on and the select button is hidden.
		Player.Run (0.05f);
		Assert.False (map.loading.activeSelf);
		Assert.Equal ("Anna", map.girl.name);
		Assert.True (map.goUI.transform.GetChild (0).GetChild (0).GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.False (map.goUI.transform.GetChild (0).GetChild (1).GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.True (map.light_on.activeSelf);
		Assert.False (map.light_off.activeSelf);
		Assert.False (map.btnSelect.activeSelf);
		Player.Run (0.6f);
		Assert.Equal (20f, Camera.main.transform.position.x);
		// The studio first shows the old 2/3 and the needShowStarUp flag is cleared. A second
		// later it shows 3/3 with the unlock particles and the play button, and about 3.6 s after
		// that the camera is home again.
		Assert.Equal ("2/3", map.starUI.txtCount.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("girl:needShowStarUp"));
		Player.Run (1.0f);
		Assert.Equal ("3/3", map.starUI.txtCount.text);
		Assert.True (map.psForUnlock.GetComponent<ParticleSystem> ().isPlaying);
		Assert.True (map.btnPlay.activeSelf);
		Player.Run (3.6f);
		Assert.Equal (0f, Camera.main.transform.position.x);
		Assert.False (map.btnPlay.activeSelf);
		Host.NoErrors ();
	}

	[Fact]
	public void SavedGirl_LoadRestoresIdsNameExps_FansSetRank_BigStarsStopAtThree ()
	{
		Host.Begin ("Map");
		var fresh = Host.Add<Girl> ("Fresh");
		// With nothing saved, Load gives the default name, 11000 fans and rank 90.
		fresh.Load ();
		Assert.Equal ("Betty", fresh.name);
		Assert.Equal (90, fresh.rankExp);
		Assert.Equal (11000, fresh.fansCount);

		var a = Host.Add<Girl> ("A");
		for (int i = 0; i < ids.Length; i++) {
			Host.Set (a, ids [i], i + 2);
		}
		Host.Set (a, "_isDress", true);
		a.name = "Mia";
		a.makeUpExp = 30;
		a.dressUpExp = 20;
		a.hairExp = 10;
		a.fansCount = 25000;
		a.bigStarCount = 2;
		a.SaveStarCount ();
		a.Save ();

		var b = Host.Add<Girl> ("B");
		b.Load ();
		for (int i = 0; i < ids.Length; i++) {
			Assert.Equal (i + 2, Host.Get<int> (b, ids [i]));
		}
		Assert.True (Host.Get<bool> (b, "_isDress"));
		Assert.Equal ("Mia", b.name);
		Assert.Equal (new[] { 30, 20, 10 }, new[] { b.makeUpExp, b.dressUpExp, b.hairExp });
		Assert.Equal (76, b.rankExp);
		Assert.Equal (25000, b.fansCount);

		// The loaded girl reaches 100 stars: her third big star, saved with the star-up flag.
		Assert.Equal (2, b.bigStarCount);
		// Adding 100 at once on top of two big stars makes three. The count is saved with
		// needShowStarUp set, as a new girl's Load shows.
		b.IncreasStar (100);
		var c = Host.Add<Girl> ("C");
		c.Load ();
		Assert.Equal (3, c.bigStarCount);
		Assert.True (c.needShowStarUp);

		// A fourth completion keeps three (and asks to show the star-up again).
		c.needShowStarUp = false;
		// Another 100 keeps the count at three but sets needShowStarUp again.
		c.IncreasStar (100);
		Assert.Equal (3, c.bigStarCount);
		Assert.True (c.needShowStarUp);
		Assert.Equal (3, PlayerPrefs.GetInt ("girl:bigStarCount"));
		Host.NoErrors ();
	}

	[Fact]
	public void PhotoPopUp_OpensUnderStage_WithThePhotoCameraPicture ()
	{
		// Host.Begin returns the main camera, which must still have no target texture at the end.
		Camera main = Host.Begin ("Stage2");
		Host.Prefab<PhotoPopUp> ("PhotoPopUp");
		var stageGo = new GameObject ("Stage2");
		stageGo.AddComponent<Canvas> ();
		var stage = stageGo.AddComponent<Stage2> ();
		stage.cameraForPhotoPop = Host.Add<Camera> ("PhotoCamera");
		var button = Host.Button ("btnCamera", stage.ShowPhotoView, stageGo.transform);

		// ShowPhotoView puts the PhotoPopUp under the stage object with a 1280 by 720 picture from
		// the photo camera, and leaves the photo camera's target texture cleared.
		Host.Click (button);
		var pop = stageGo.GetComponentInChildren<PhotoPopUp> ();
		Assert.NotNull (pop);
		Assert.Same (stageGo.transform, pop.transform.parent);
		Sprite photo = pop.photo.sprite;
		Assert.Equal (new Rect (0, 0, 1280, 720), photo.rect);
		Assert.Same (stage.cameraForPhotoPop, photo.texture.readFrom.renderedBy);
		Assert.Null (stage.cameraForPhotoPop.targetTexture);
		Assert.Null (main.targetTexture);
		Host.NoErrors ();
	}

	[Fact]
	public void FansSetRank_ByWholeThousands ()
	{
		Host.Begin ("Map");
		var girl = Host.Add<Girl> ("Girl");
		// The cases fit rank = 101 minus whole thousands of fans: 999 still gives 101, 25999 gives
		// 76 and 100000 gives 1.
		foreach (var (fans, rank) in new[] { (0, 101), (999, 101), (1000, 100), (11000, 90), (25999, 76), (100000, 1) }) {
			girl.fansCount = fans;
			Assert.Equal (rank, girl.rankExp);
		}
	}

	[Fact]
	public void IncreasStar_GrantsOnReachingOrPassing100_ThenStops_AndPhotoShootSpendsThem ()
	{
		Host.Begin ("Map");
		var girl = Host.Add<Girl> ("Girl");
		// 9 × 11 = 99 stars: no big star yet.
		for (int i = 0; i < 9; i++) {
			girl.IncreasStar (11);
		}
		Assert.Equal (99, girl.starCount);
		Assert.Equal (0, girl.bigStarCount);
		Assert.False (girl.needShowStarUp);
		// One more reaches 100: one big star, and the star-up flag is saved as 1.
		girl.IncreasStar ();
		Assert.Equal (1, girl.bigStarCount);
		Assert.Equal (1, PlayerPrefs.GetInt ("girl:needShowStarUp"));
		// More stars after the grant leave the count at 100 and the big stars at one.
		girl.IncreasStar (10);
		Assert.Equal (100, girl.starCount);
		Assert.Equal (1, girl.bigStarCount);

		var passing = Host.Add<Girl> ("Passing");
		// 90 + 15 = 105 passes 100 in one call; the count keeps 105 and one big star is granted.
		passing.IncreasStar (90);
		passing.IncreasStar (15);
		Assert.Equal (105, passing.starCount);
		Assert.Equal (1, passing.bigStarCount);

		// OnStage5Play spends the big star and saves 0.
		passing.OnStage5Play ();
		Assert.Equal (0, passing.bigStarCount);
		Assert.Equal (0, PlayerPrefs.GetInt ("girl:bigStarCount", -1));
	}

	[Fact]
	public void NeedInitCount_CountsCoat_ClothOrDress_AndHair ()
	{
		Host.Begin ("Map");
		var girl = Host.Add<Girl> ("Girl");
		Assert.Equal (1, girl.GetNeedInitCount ());
		Assert.Equal (1, girl.StageNeedInitCount ());   // the stages count the default hair too
		Host.Set (girl, "_clothId", 2);
		Host.Set (girl, "_dressId", -1);
		// A cloth id with no dress adds the cloth part, giving 2; switching to a dress with
		// dressId -1 drops it back to 1.
		Assert.Equal (2, girl.GetNeedInitCount ());
		Host.Set (girl, "_isDress", true);
		Assert.Equal (1, girl.GetNeedInitCount ());
		Assert.Equal (1, girl.StageNeedInitCount ());
		Host.Set (girl, "_dressId", 5);
		Host.Set (girl, "_coatId", 1);
		Host.Set (girl, "_hairId", 4);
		// With dress 5, coat 1 and hair 4 the map count is 4 and the stage count 3; hair -1 brings
		// the stage count to 2.
		Assert.Equal (4, girl.GetNeedInitCount ());
		Assert.Equal (3, girl.StageNeedInitCount ());
		Host.Set (girl, "_hairId", -1);
		Assert.Equal (2, girl.StageNeedInitCount ());
	}

	// The Map scene's objects: the girl first (her Start fills her hair tables before Map's Start dresses her).
	static Map BuildMap ()
	{
		// The first test builds the map twice; only the first call creates a main camera.
		if (Camera.main == null) {
			Host.MainCamera ();
		}
		Girl girl = Host.Girl ();
		var map = Host.Add<Map> ("Map");
		Transform m = map.transform;
		map.girl = girl;
		map.girlAnim = girl.GetComponent<Animator> ();
		map.UIAnim = map.gameObject.AddComponent<Animation> ();
		map.can = map.gameObject.AddComponent<Canvas> ();
		// Each named field gets an empty child of the same name.
		foreach (string f in new[] { "goUI", "UIMask", "Lines", "light_off", "light_on", "btnPlay", "btnSelect", "mainUI", "loading", "goEyeClose", "TextShower" }) {
			Host.Set (map, f, Host.Child (f, m));
		}
		// Select bar: goUI / bar / frame i (Image) / button "i" / finished marker.
		var bar = Host.Child ("Bar", map.goUI.transform);
		// Four select frames; the tests read frame i's button's first child as stage i's finished
		// marker.
		for (int i = 0; i < 4; i++) {
			var frame = Host.Add<Image> ("Frame" + i, bar.transform);
			frame.enabled = false;
			Host.Child ("Marker", Host.Child (i.ToString (), frame.transform).transform).SetActive (false);
		}
		map.btnPlay.SetActive (false);
		Host.Add<Text> ("Line", map.TextShower.transform);
		Host.Child ("Bubble", map.TextShower.transform);
		Host.Child ("PhotoBubble", map.TextShower.transform).SetActive (false);
		map.TextShower.SetActive (false);
		map.shotPos = Host.Child ("ShotPos", m).transform;
		// Placed at x 20, the same x the camera is seen at in the studio.
		map.shotPos.position = new Vector3 (20, 0, -10);
		map.popParent = Host.Child ("Pops", m).transform;
		map.cameraForPhoto = Host.Add<Camera> ("PhotoCamera", m);
		map.cameraForPhoto.enabled = false;
		map.psForUnlock = Host.Add<Particle2DSystem> ("Unlock", m);
		map.psForUnlock.gameObject.AddComponent<ParticleSystem> ();
		map.starUI = Host.Add<StarUI> ("StarUI", m);
		map.starUI.txtCount = Host.Add<Text> ("Count", map.starUI.transform);
		map.starUI.star = Host.Child ("Star", map.starUI.transform).transform;
		map.starUI.gameObject.SetActive (false);
		map.avatorPhoto = Host.Add<Image> ("Avatar", m);
		map.avatorPhoto.rectTransform.sizeDelta = new Vector2 (200, 200);
		map.avatorPhoto.enabled = false;
		map.txtGirlname = Host.Add<Text> ("Name", m);
		map.finger = Host.Child ("finger", m).transform;
		Host.Add<SpriteRenderer> ("Hand", map.finger);
		map.fingerPos = Host.Child ("FingerPos", m).transform;
		Host.Child ("LeftBottom", m).transform.position = new Vector3 (-2, -3, 0);
		Host.Child ("RightTop", m).transform.position = new Vector3 (2, 3, 0);
		// Her parts that report in: hair colour (always), hair style, cloth, coat.
		foreach (GameObject part in new[] { girl.hairDefaultEx_1.transform.GetChild (0).gameObject, girl.hairDefaultEx_1, girl.clothDefaultEX, girl.coat_clothDefaultEX }) {
			// Map.Init runs as each part finishes loading; in the first test loading hides once
			// the four have reported.
			part.GetComponent<DynamicAsset> ().onInited.AddListener (map.Init);
		}
		return map;
	}

	static void Swipe (float fromX, float toX)
	{
		// Press and release on separate frames at the same height; 300 to 500 pans to the studio
		// and 500 to 300 pans back.
		Player.MouseDown (new Vector2 (fromX, 100));
		Player.Frame ();
		Player.MouseUp (new Vector2 (toX, 100));
		Player.Frame ();
	}
}
