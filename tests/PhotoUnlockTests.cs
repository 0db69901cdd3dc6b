/*
 * Covers the photo-shoot stage (Stage5) and the unlock and purchase rules of UnlockManager and
 * UnlockItem. The shoot test builds the stage hierarchy by hand, then plays the countdown and the
 * falling-box game that takes three photos. It goes on to choose and decorate a photo and ends
 * with the finish that adds fans and opens the share view. The unlock tests set the product ids on
 * static fields, then check which scopes each purchase flag opens. They also check that day
 * unlocks expire after 86400 seconds and that UnlockItem shows or hides its lock. Preferences are
 * the shared state, cleared with PlayerPrefs.DeleteAll between cases.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoUnlockTests
{
	// ---- the photo shoot ----

	[Fact]
	public void PhotoShoot_BoxGameTakesThreePhotos_ChosenPhotoIsDecorated_FinishSharesWithNewFans ()
	{
		Host.Begin ("Stage5");
		// Seeds Unity's random generator so the falling boxes and the fan gain repeat between
		// runs.
		UnityEngine.Random.InitState (5);
		// The box prefab gets a 40 by 40 collider, which Box uses to find uncovered boxes and
		// which taps hit.
		Host.Prefab<DropBox> ("BoxForStage5").gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (40, 40);
		Host.Png ("UI/Stage/uiicon/5/2n.png");
		Host.Png ("Stage5/background_03.png");
		Host.Png ("Stage5/sticker_02.png");
		Host.Png ("Stage5/lv_04.png");
		Host.Png ("Stage4/haircolur/hair1_colu1.png");

		var root = new GameObject ("Stage5").transform;
		Girl girl = Host.Girl (root, root.gameObject);
		var stage = root.gameObject.AddComponent<Stage5> ();
		stage.girl = girl;
		stage.girlAnim = girl.GetComponent<Animator> ();
		foreach (string n in new[] { "ToolBar", "ToolBarPos", "UIMask" }) {
			Host.Child (n, root);
		}
		Host.Child ("LeftBottom", root).transform.position = new Vector3 (-2, -1.5f, 0);
		Host.Child ("RightTop", root).transform.position = new Vector3 (2, 1.5f, 0);
		stage.count = Host.Add<Image> ("Count", root).transform;
		stage.count.gameObject.AddComponent<DynamicAsset> ();
		stage.btnPlay = Host.Button ("BtnPlay", stage.OnPlayClick, root).transform;
		stage.btnBack = Host.Button ("BtnBack", stage.OnBackClick, root).transform;
		stage.btnBack.GetComponent<UIButton> ().enabled = false;
		stage.btnFinish = Host.Button ("BtnFinish", stage.OnFinishClick, root).transform;
		stage.btnPicChoose = Host.Button ("BtnPicChoose", stage.OnMakeSurePic, root).transform;
		stage.btnPicChoose.gameObject.AddComponent<HeartBeatEffect> ().enabled = false;
		stage.btnPicChoose.gameObject.SetActive (false);
		stage._subBars = new Transform[3];
		stage.toolList = new Transform[3];
		// Each tool gets an icon/done marker, read as the step's finished marker, and a direct
		// done child, read on tool 3.
		for (int i = 0; i < 3; i++) {
			stage._subBars[i] = Host.Child ("SubBar" + i, root).transform;
			stage.toolList[i] = Host.Child ((i + 1).ToString (), root).transform;
			Host.Child ("done", Host.Child ("icon", stage.toolList[i]).transform).SetActive (false);
			Host.Child ("done", stage.toolList[i]).SetActive (false);
		}
		stage.boxParent = Host.Child ("Boxes", root).transform;
		stage.boxParent.position = new Vector3 (0, 4, 0);
		stage.boxParent.localScale = new Vector3 (0.01f, 0.01f, 1);
		stage.ps = Host.Add<Slider> ("Progress", root);
		stage.scaler = Host.Child ("Scaler", root).transform;
		stage.can = Host.Add<Canvas> ("Canvas", root);
		stage.photoCanvas = Host.Add<Canvas> ("PhotoCanvas", root);
		stage.bgAsset = Host.Add<Image> ("Bg", root).gameObject.AddComponent<DynamicAsset> ();
		stage.photoCamera = Host.Add<Camera> ("PhotoCamera", root);
		stage.cameraForFinish = Host.Add<Camera> ("FinishCamera", root);
		stage.cameraForFinish.enabled = false;
		stage.picParent = Host.Child ("Pics", root).transform;
		var chooser = Host.Child ("ChooseView", root).transform;
		Host.Child ("title", chooser);
		var slots = Host.Child ("slots", chooser).transform;
		// Three pictures and three chooser slots, each 300 by 300; the slot height is later set
		// from the photo's aspect.
		for (int i = 1; i <= 3; i++) {
			var pic = Host.Add<Image> ("photo" + i, stage.picParent);
			pic.gameObject.AddComponent<Button> ().enabled = false;
			pic.transform.localScale = Vector3.zero;
			pic.rectTransform.sizeDelta = new Vector2 (300, 300);
			Host.Child ("mark", pic.transform);
			var slot = Host.Add<Image> ("photo" + i, slots);
			slot.rectTransform.sizeDelta = new Vector2 (300, 300);
			Host.Add<Image> ("frame", slot.transform).gameObject.SetActive (false);
		}
		stage.photoChooseView = chooser;
		chooser.localScale = Vector3.zero;
		chooser.gameObject.SetActive (false);
		stage.sprPicForDecorate = Host.Add<Image> ("Decorate", root);
		stage.sprPicForDecorate.rectTransform.sizeDelta = new Vector2 (100, 180);
		stage.colForPic = stage.sprPicForDecorate.gameObject.AddComponent<BoxCollider2D> ();
		stage.goBgForDecorate = Host.Child ("DecorateBg", root);
		stage.goBgForDecorate.SetActive (false);
		stage.effectTool = Host.Child ("EffectTool", root).transform;
		Host.Child ("frame", stage.effectTool);
		Host.Add<Image> ("pic", stage.effectTool).gameObject.AddComponent<DynamicAsset> ();
		var stickers = Host.Child ("Stickers", root).transform;
		stage.stickTemp = Host.Add<Image> ("Sticker", stickers).gameObject;
		stage.stickTemp.AddComponent<DynamicAsset> ();
		stage.stickTemp.AddComponent<Sticker> ();
		stage.stickTemp.SetActive (false);
		stage.effect = Host.Add<Image> ("Effect", root).gameObject.AddComponent<DynamicAsset> ();
		stage.effect.gameObject.SetActive (false);
		stage.shareView = Host.Add<CountUpEffect> ("ShareView", root);
		stage.shareView.girl = girl;
		stage.shareView.photo = Host.Add<Image> ("photo", stage.shareView.transform);
		stage.shareView.photo.rectTransform.sizeDelta = new Vector2 (100, 300);
		stage.shareView.txtFans = Host.Add<Text> ("fans", stage.shareView.transform);
		stage.shareView.gameObject.SetActive (false);
		stage.loading = Host.Child ("Loading", root);
		stage.imgAnim = Host.Add<Image> ("ImgAnim", root);
		stage.imgAnim.gameObject.SetActive (false);
		stage.flash = Host.Add<Image> ("Flash", root);
		stage.content = Host.Child ("Content", root).transform;
		Host.Add<Image> ("pic", Host.Child ("frame1", stage.content).transform);
		stage.howToPlay = Host.Child ("HowToPlay", root).transform;
		// These controls start at zero scale and are scaled in as the stage reveals them.
		foreach (Transform t in new[] { stage.count, stage.btnPlay, stage.btnBack, stage.btnFinish, stage.ps.transform, stage.howToPlay }) {
			t.localScale = Vector3.zero;
		}
		stage.psForTools = Host.Add<ParticleSystem> ("ToolPs", root);

		// the scene starts the stage once the girl's hair colour is in
		girl.hairDefaultEx_1.transform.GetChild (0).GetComponent<DynamicAsset> ().onInited.AddListener (stage.OnStartGame);
		// Loading stays up until the hair colour reports and starts the game.
		Player.Frame ();
		Assert.True (stage.loading.activeSelf);
		Player.Run (1.1f);
		Assert.False (stage.loading.activeSelf);
		// Backing out of the photo tool marks step 0 and brings the play button in within 1.1 s;
		// play then brings in the how-to-play panel.
		Host.Click (stage.btnBack);  // the photo tool's panel is done: the play button comes
		Player.Run (1.1f);
		Assert.True (stage.toolList[0].GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.Equal (1f, stage.btnPlay.localScale.x, 3);
		Host.Click (stage.btnPlay);
		Player.Run (1.1f);
		Assert.Equal (1f, stage.howToPlay.localScale.x, 3);

		// countdown 3, 2, 1, GO
		stage.OnCloseClick ();
		var countAsset = stage.count.GetComponent<DynamicAsset> ();
		// The count image's url steps through the countdown: 2 at 1.6 s and GO at 3.6 s, sized 310
		// by 151. Play begins about a second later with a pose animation.
		Player.Run (1.6f);
		Assert.Equal ("UI/Stage/uiicon/5/2n.png", countAsset.url);
		Assert.NotNull (stage.count.GetComponent<Image> ().sprite);
		Player.Run (2f);
		Assert.Equal ("UI/Stage/uiicon/5/GO!.png", countAsset.url);
		Assert.True (stage.count.GetComponent<RectTransform> ().sizeDelta == new Vector2 (310, 151));
		Assert.False (Host.Get<bool> (stage, "_isPlaying"));
		Player.Run (1f);
		Assert.True (Host.Get<bool> (stage, "_isPlaying"));
		Assert.StartsWith ("girl_front_pose", girl.GetComponent<Animator> ().currentState);

		// tap photo boxes (one falls at a time) and good boxes until the bar is full; a bad box drops it
		float played = 0, last = 0;
		bool minusTapped = false;
		// Runs at most 120 s of 30 fps frames, tapping at most every 0.25 s. Photo boxes are taken
		// after 2 s until three photos exist, and one bad box, tapped once the bar is at 0.25 or
		// more, must drop it by 0.1. Good boxes are tapped while the bar is below 1 or once the
		// photos are done.
		while (Host.Get<bool> (stage, "_isPlaying") && played < 120) {
			Player.Frame (1 / 30f);
			played += 1 / 30f;
			if (played - last < 0.25f) {
				continue;
			}
			int photos = Host.Get<int> (stage, "_photoClickedCount");
			DropBox box = photos < 3 && played > 2 ? Box (DropBox.Type.photo) : null;
			if (box == null && !minusTapped && stage.ps.value >= 0.25f && (box = Box (DropBox.Type.minus)) != null) {
				float before = stage.ps.value;
				Tap (box);
				Player.Run (0.1f);
				Assert.Equal (before - 0.1f, stage.ps.value, 3);
				minusTapped = true;
				continue;
			}
			if (box == null && (stage.ps.value < 1 || photos == 3)) {
				box = Box (DropBox.Type.plus);
			}
			if (box != null) {
				Tap (box);
				last = played;
			}
		}
		// The game ends with three photos and the bar hidden; 5.2 s later the three 1280-wide
		// textures fill the pictures and chooser slots.
		Assert.False (Host.Get<bool> (stage, "_isPlaying"));
		Assert.True (minusTapped);
		Assert.Equal (3, Host.Get<int> (stage, "_photoClickedCount"));
		Assert.False (stage.ps.gameObject.activeSelf);
		Player.Run (5.2f);
		var texs = Host.Get<Texture2D[]> (stage, "_texs");
		for (int i = 0; i < 3; i++) {
			Assert.Equal (1280, texs[i].width);
			Assert.Same (texs[i], stage.picParent.GetChild (i).GetComponent<Image> ().overrideSprite.texture);
			Assert.Same (texs[i], slots.GetChild (i).GetComponent<Image> ().overrideSprite.texture);
			// 300 × 720 / 1280 = 168.75, the height a 1280 by 720 photo takes in a 300-wide slot.
			Assert.Equal (168.75f, slots.GetChild (i).GetComponent<RectTransform> ().sizeDelta.y, 2);
			Assert.True (stage.picParent.GetChild (i).GetComponent<Button> ().enabled);
		}
		Assert.True (chooser.gameObject.activeSelf);
		Assert.True (Camera.main.transform.position == new Vector3 (0, 0, -10));
		Assert.Equal ("girl_front_breath", girl.GetComponent<Animator> ().currentState);

		// choose the second photo and confirm
		stage.OnPicClick (slots.GetChild (1).gameObject);
		// Choosing slot 1 shows only its frame and starts the confirm button's heartbeat.
		Player.Run (0.6f);
		Assert.True (slots.GetChild (1).GetChild (0).gameObject.activeSelf);
		Assert.False (slots.GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.True (stage.btnPicChoose.GetComponent<HeartBeatEffect> ().enabled);
		Host.Click (stage.btnPicChoose);
		// Confirming shows the decorate background, hides the pictures and puts the chosen texture
		// in the decorate image, the content frame and the effect tool. The 100 × 180 decorate
		// image widens to 180 × 1280 / 720 = 320, and its collider matches.
		Player.Run (1.6f);
		Assert.True (stage.goBgForDecorate.activeSelf);
		Assert.False (stage.picParent.gameObject.activeSelf);
		Assert.Same (texs[1], stage.sprPicForDecorate.overrideSprite.texture);
		Assert.Same (texs[1], stage.content.GetChild (0).GetChild (0).GetComponent<Image> ().overrideSprite.texture);
		Assert.Same (texs[1], stage.effectTool.GetChild (1).GetComponent<Image> ().overrideSprite.texture);
		Assert.True (stage.sprPicForDecorate.rectTransform.sizeDelta == new Vector2 (320, 180));
		Assert.True (stage.colForPic.size == new Vector2 (320, 180));

		// decorate: background and sticker in tool 2, effect in tool 3
		stage.OnToolClick (new GameObject ("2"));
		// Tool 2 sets background 3 and adds sticker 2 as a new object after the template under
		// Stickers, shown at scale 1.
		Player.Run (1.1f);
		stage.OnChangeBackGround (new GameObject ("3"));
		stage.OnStickerClick (new GameObject ("2"));
		Player.Run (0.4f);
		Assert.Equal ("Stage5/background_03.png", stage.bgAsset.GetComponent<Image> ().sprite.texture.name);
		Transform sticker = stickers.GetChild (1);
		Assert.True (sticker.gameObject.activeSelf);
		Assert.Equal (1f, sticker.localScale.x, 3);
		Assert.Equal ("Stage5/sticker_02.png", sticker.GetComponent<Image> ().sprite.texture.name);
		Host.Click (stage.btnBack);
		Player.Run (0.6f);
		stage.OnToolClick (new GameObject ("3"));
		Player.Run (1.1f);
		// Tool 3 applies effect 4; only after backing out of it does its done marker show and the
		// finish button reach 0.25 scale.
		stage.OnEffectClick (new GameObject ("4"));
		Player.Run (0.1f);
		Assert.True (stage.effect.gameObject.activeSelf);
		Assert.Equal ("Stage5/lv_04.png", stage.effect.GetComponent<Image> ().sprite.texture.name);
		Assert.Equal (0f, stage.btnFinish.localScale.x, 3);
		Host.Click (stage.btnBack);
		Player.Run (0.6f);
		Assert.True (stage.toolList[2].GetChild (1).gameObject.activeSelf);
		Assert.Equal (0.25f, stage.btnFinish.localScale.x, 3);

		// finish: fans up, saved, share view with the photo area
		Host.Click (stage.btnFinish);
		// Finishing leaves the fans between 11500 and 12999, saved, hides the stickers and opens
		// the share view. Its 288 by 216 picture fitted to 300 high becomes 300 × 288 / 216 = 400
		// wide, and the fan text reaches the total within 1.6 s.
		int fans = girl.fansCount;
		Assert.InRange (fans, 11500, 12999);
		Assert.Equal (fans, PlayerPrefs.GetInt ("girl:fansCount"));
		Assert.False (stickers.gameObject.activeSelf);
		Assert.True (stage.shareView.gameObject.activeSelf);
		Sprite shared = stage.shareView.photo.overrideSprite;
		Assert.Equal (288, shared.texture.width);
		Assert.Equal (216, shared.texture.height);
		Assert.True (stage.shareView.photo.rectTransform.sizeDelta == new Vector2 (400, 300));
		Player.Run (1.6f);
		Assert.Equal (fans.ToString (), stage.shareView.txtFans.text);
		Host.NoErrors ();
	}

	// A box of that type on screen that no other collider covers.
	static DropBox Box (DropBox.Type type)
	{
		// Returns the first box of the type whose screen y is within the 720-pixel screen and
		// whose position hits only its own collider, so a tap there reaches that box alone.
		foreach (DropBox b in UnityEngine.Object.FindObjectsOfType<DropBox> ()) {
			float y = Camera.main.WorldToScreenPoint (b.transform.position).y;
			if (b.type == type && y > 0 && y < 720 && Physics2D.OverlapPointAll (b.transform.position).Length == 1) {
				return b;
			}
		}
		return null;
	}

	static void Tap (DropBox box)
	{
		// Press and release on the same frame at the box's screen point.
		Vector3 p = Camera.main.WorldToScreenPoint (box.transform.position);
		Player.MouseDown (p);
		Player.MouseUp (p);
	}

	// ---- unlocks and purchases ----

	[Fact]
	public void Unlocks_LockShowsUntilDayUnlockOrPaidPurchase_UnpaidPurchaseUnlocksNothing ()
	{
		Host.Begin ("Map");
		// Level 3 is set then reset; after Init reads it back, both the saved map level and
		// currentLv are 1.
		UnlockManager um = Ids ();
		um.SetMapLevel (3);
		UnlockManager.currentLv = 3;
		um.ResetMapLevel ();
		um.Init ();   // as a restart reads it back
		Assert.Equal ((1, 1), (um.GetUnlockMapLevel (), UnlockManager.currentLv));
		Host.Png ("Buttons/btn_lock.png");
		Host.Prefab<StoreView> ("StoreView");

		// A locked Image item gets a lock child holding the lock sprite at 31 by 38.
		UnlockItem locked = Item ("dress_3", UnlockItem.UnlockType.Item);
		Player.Run (0.1f);
		Assert.True (locked.IsLocking ());
		Transform lockIcon = locked.transform.Find ("lock");
		Assert.NotNull (lockIcon.GetComponent<Image> ().sprite);
		Assert.True (lockIcon.GetComponent<RectTransform> ().sizeDelta == new Vector2 (31, 38));

		um.SetUnlockItem ("dress_4");   // a day unlock
		UnlockItem open = Item ("dress_4", UnlockItem.UnlockType.Item);
		Assert.False (open.IsLocking ());
		Assert.Null (open.transform.Find ("lock"));
		// 86401 s ago is past the 86400 s a day unlock lasts.
		PlayerPrefs.SetString ("item:dress_5", (Now () - 86401).ToString ());   // unlocked a day and a second ago
		UnlockItem expired = Item ("dress_5", UnlockItem.UnlockType.Item);
		Assert.True (expired.IsLocking ());

		var popParent = new GameObject ("PopParent").transform;
		bool closed = false;
		CommonManager.Instance.OnShowStore (popParent, () => closed = true);
		var store = popParent.GetChild (0).GetComponent<StoreView> ();
		// Without a paid product the purchase writes 0 and unlocks nothing. Once the product is
		// listed as paid, the same call writes 1, unlocks the item, hides its lock and also opens
		// the expired one.
		store.OnBuyAllContent ();
		Assert.Equal (0, PlayerPrefs.GetInt ("t.content"));
		Assert.True (locked.IsLocking ());
		Assert.True (lockIcon.gameObject.activeSelf);

		PluginManager.testPaidProducts.Add ("t.content");
		store.OnBuyAllContent ();
		Assert.Equal (1, PlayerPrefs.GetInt ("t.content"));
		Assert.False (locked.IsLocking ());
		Assert.False (lockIcon.gameObject.activeSelf);
		Assert.False (expired.IsLocking ());
		// Closing calls the callback, and the store is destroyed by the next frame.
		store.OnClose ();
		Player.Frame ();
		Assert.True (closed);
		Assert.True (store == null);
		Host.NoErrors ();
	}

	// UnlockItem as the scene holds it: fields set in the inspector before Awake.
	static UnlockItem Item (string id, UnlockItem.UnlockType type, UnlockItem.ObjectType objType = UnlockItem.ObjectType.Image)
	{
		var go = new GameObject ("item_" + id);
		// Kept inactive while its fields are set, so the component wakes only at SetActive(true),
		// with id and types already in place.
		go.SetActive (false);
		var item = go.AddComponent<UnlockItem> ();
		item.id = id;
		item.type = type;
		item.objType = objType;
		go.SetActive (true);
		return item;
	}

	// The ids are static and another test (Launch) may have swapped them: set known ones after the instance exists.
	static UnlockManager Ids ()
	{
		UnlockManager um = UnlockManager.instance;
		UnlockManager.full_version = "t.full";
		UnlockManager.all_content = "t.content";
		UnlockManager.all_level = "t.level";
		UnlockManager.no_ads = "t.noads";
		return um;
	}

	static long Now ()
	{
		// Whole seconds since DateTime.MinValue in local time, the scale unlock times are written
		// in.
		return (long)(DateTime.Now - DateTime.MinValue).TotalSeconds;
	}

	// ---- rules the unlocks rest on ----

	[Fact]
	public void PurchaseFlags_EachPackOpensItsOwnScope ()
	{
		Host.Begin ("Map");
		UnlockManager um = Ids ();
		// nothing bought: all closed
		Assert.Equal ("000000", Scopes (um));

		// order: full, content, level, ads, item, tool/level scene
		um.SaveUnlockFullVersion ();
		// The full version opens all six scopes.
		Assert.Equal ("111111", Scopes (um));

		PlayerPrefs.DeleteAll ();
		um.SaveUnlockAllContent ();
		// The content pack opens content and single items.
		Assert.Equal ("010010", Scopes (um));

		PlayerPrefs.DeleteAll ();
		um.SaveUnlockAllLevel ();
		// The levels pack opens levels and the combined tool and Level3 check.
		Assert.Equal ("001001", Scopes (um));

		// content and levels together give the full version only with ads removed, which the store stand-in never reports
		um.SaveUnlockAllContent ();
		Assert.Equal ("011011", Scopes (um));

		PlayerPrefs.DeleteAll ();
		um.SaveUnlockAllAds ();
		// Removing ads opens only the ads scope.
		Assert.Equal ("000100", Scopes (um));

		// flags are read under the current ids: a new id does not see the old flag
		UnlockManager.no_ads = "t.noads2";
		Assert.Equal ("000000", Scopes (um));
	}

	static string Scopes (UnlockManager um)
	{
		// The last entry needs both the tool unlock and the Level3 scene unlock.
		bool[] s = {
			um.GetUnlockFullVersion (), um.GetUnlockAllContent (), um.GetUnlockAllLevel (), um.GetUnlockAllads (),
			um.GetUnlockItem ("x"), um.GetToolUnlockItem ("x") && um.GetMapSceneUnlockStatus (UnlockManager.Level3)
		};
		// Joins the flags into the string of 1s and 0s the tests compare.
		return string.Concat (Array.ConvertAll (s, b => b ? "1" : "0"));
	}

	[Fact]
	public void DayUnlock_OpensItsOwnKey_ForOneDay ()
	{
		Host.Begin ("Map");
		UnlockManager um = Ids ();
		Assert.False (um.GetUnlockItem ("hat"));

		// an item unlock writes "item:<id>", read by items and tools, not by the level of that name
		um.SetUnlockItem ("hat");
		Assert.True (um.GetUnlockItem ("hat"));
		Assert.True (um.GetToolUnlockItem ("hat"));
		Assert.False (um.GetMapSceneUnlockStatus ("hat"));

		// a level unlock writes the raw id
		um.SaveMapSceneUnlocked (UnlockManager.Level4);
		Assert.True (um.GetMapSceneUnlockStatus (UnlockManager.Level4));
		Assert.False (um.GetUnlockItem (UnlockManager.Level4));

		// a day is 86400 s: still open a second before it ends, closed a second after
		PlayerPrefs.SetString ("item:hat", (Now () - 86399).ToString ());
		// Day unlocks store their unlock time in seconds as a string; these set it just inside,
		// then just outside, one day.
		PlayerPrefs.SetString (UnlockManager.Level4, (Now () - 86399).ToString ());
		Assert.True (um.GetUnlockItem ("hat"));
		Assert.True (um.GetToolUnlockItem ("hat"));
		Assert.True (um.GetMapSceneUnlockStatus (UnlockManager.Level4));
		PlayerPrefs.SetString ("item:hat", (Now () - 86401).ToString ());
		PlayerPrefs.SetString (UnlockManager.Level4, (Now () - 86401).ToString ());
		Assert.False (um.GetUnlockItem ("hat"));
		Assert.False (um.GetToolUnlockItem ("hat"));
		Assert.False (um.GetMapSceneUnlockStatus (UnlockManager.Level4));

	}

	[Fact]
	public void UnlockItem_EachTypeReadsItsFlag_AndStaysOpenOnceOpened ()
	{
		Host.Begin ("Map");
		UnlockManager um = Ids ();
		// UnlockType.None never locks.
		Assert.False (Item ("a", UnlockItem.UnlockType.None).IsLocking ());
		UnlockItem level = Item (UnlockManager.Level2, UnlockItem.UnlockType.Level);
		UnlockItem tool = Item ("comb", UnlockItem.UnlockType.Tool, UnlockItem.ObjectType.Sprite);
		Assert.True (level.IsLocking ());
		Assert.True (tool.IsLocking ());
		// a sprite item gets a bare lock object, no icon (and not under the item)
		var toolLock = Host.Get<GameObject> (tool, "goLock");
		// The sprite item's lock object carries no Image.
		Assert.Null (toolLock.GetComponent<Image> ());

		// an item unlock does not open a level, and a re-check while still locked keeps the lock
		um.SetUnlockItem (UnlockManager.Level2);
		// Unlock re-checks the flag; an item day key named after Level2 is not a level unlock, so
		// the level stays locked.
		level.Unlock ();
		Assert.True (level.IsLocking ());

		// the levels pack opens levels and tools
		um.SaveUnlockAllLevel ();
		// The levels pack unlocks both the level and the tool, and hides the tool's lock.
		level.Unlock ();
		tool.Unlock ();
		Assert.False (level.IsLocking ());
		Assert.False (tool.IsLocking ());
		Assert.False (toolLock.activeSelf);

		// once open, a re-check does not lock it again
		PlayerPrefs.DeleteAll ();
		// With every preference deleted, a re-check leaves the opened tool open.
		tool.Unlock ();
		Assert.False (tool.IsLocking ());
		Host.NoErrors ();
	}
}
