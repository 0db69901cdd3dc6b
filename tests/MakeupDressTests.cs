/*
 * Drives the makeup and dress-up stage components through clicks, drags and simulated time, then
 * checks what they leave behind: active layers, asset urls, star counts, step flags, saved
 * preferences and the scene that ends up active. Each test builds its stage with the Stage helper.
 * That helper creates the tool buttons, empty sub bars, the back button and the finish particles,
 * and sets them into the stage's fields by name. The tests then add their own items before the
 * first Player.Run lets the stage start. Open and Back wrap a click plus the wait its animation is
 * given, and every test ends by asserting the host logged no errors.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Makeup (Stage1) and dress-up (Stage2): the stage scenes as the engine holds them, driven by
/// clicks and drags, and the StageBase rules they rest on (steps, finish, stars).
/// </summary>
public class MakeupDressTests
{
	[Fact]
	public void Makeup_PaintsTheBrow_PaysStars_FinishesAllSteps_AndReturnsToMap ()
	{
		// Six tool steps for makeup; the first sub bar and the first sub tool slot are filled by
		// this test itself.
		var s = Stage<Stage1> ("Stage1", 6);
		var girl = s.girl;
		// The brow sits one unit above the girl and is half a unit tall, so it spans y 0.75 to
		// 1.25; the drag rows at y 0.85 and 1.15 below cross its lower and upper halves.
		girl.browEx.transform.localPosition = new Vector3 (0, 1, 0);
		Host.Add<BoxCollider2D> ("Face", girl.transform).size = new Vector2 (3, 3);
		Host.Png ("Stage1/brow_01.png", 100, 50);   // 1 x 0.5 units
		Host.Png ("Stage1/brow_02.png", 100, 50);
		// The brow tool starts inactive at (3, -1, -1); choosing a brow is expected to show it,
		// and the mouse-down at (3, -1) below picks it up through its SpriteDrag.
		var tool = Host.Add<BrowTools> ("BrowTool");
		tool.girl = girl;
		tool.transform.position = new Vector3 (3, -1, -1);
		tool.gameObject.AddComponent<BoxCollider2D> ();
		var drag = tool.gameObject.AddComponent<SpriteDrag> ();
		drag.triggerPos = Host.Child ("Trigger", tool.transform).transform;
		tool.gameObject.SetActive (false);
		s._subTools[0] = tool.transform;
		// Both items are named by their id, which is what OnClickEyeBrow receives through the
		// clicked object.
		var brow1 = Item (s._subBars[0], 1, s.OnClickEyeBrow);
		var brow2 = Item (s._subBars[0], 2, s.OnClickEyeBrow);
		Player.Run (1);

		Open (s.toolList[0]);
		Assert.True (s._subBars[0].gameObject.activeSelf);
		Assert.False (s.toolList[0].parent.gameObject.activeSelf);
		// Stars pay on every third paid click: the first two clicks leave 0 and the third gives
		// 10, the same rule the star test checks on Stage2.
		Host.Click (brow1);
		Host.Click (brow2);
		Assert.Equal (0, girl.starCount);
		Host.Click (brow1);
		Assert.Equal (10, girl.starCount);
		// The text counter catches up only after the flying star lands, hence the one-second run
		// before reading it.
		Player.Run (1);
		Assert.Equal ("10", s.star.txtCount.text);
		Assert.True (tool.gameObject.activeSelf);
		Assert.Equal (new Vector3 (3, -1, -1), tool.transform.position);
		Assert.Equal (Girl.makeUpPos.brow, girl.isMakeUp);
		Assert.False (girl.browDefault.activeSelf);

		var checker = girl.browEx.GetComponent<PaintCompleteChecker> ();
		// Pressing on the tool's position grabs it; each drag step moves 0.1 along a row from x
		// -0.5 to 0.5, the width of the brow.
		Player.MouseDown (Host.Px (new Vector2 (3, -1)));
		for (float x = -0.5f; x < 0.55f; x += 0.1f) {
			Player.MouseDrag (Host.Px (new Vector2 (x, 0.85f)));
		}
		// One row paints only part of the brow: progress lands between 0.3 and 0.94 and the makeup
		// state stays on brow.
		Assert.InRange (checker.Progress, 0.3f, 0.94f);
		Assert.Equal (Girl.makeUpPos.brow, girl.isMakeUp);
		for (float x = -0.5f; x < 0.55f; x += 0.1f) {
			Player.MouseDrag (Host.Px (new Vector2 (x, 1.15f)));
		}
		// Releasing after the second row completes the paint (progress at least 0.95). The girl
		// then stores brow 1, resets the in-progress id to -1 and shows the finished layer fully
		// painted.
		Player.MouseUp (Host.Px (new Vector2 (0, 1.15f)));
		Assert.True (checker.Progress >= 0.95f);
		Assert.Equal (Girl.makeUpPos.None, girl.isMakeUp);
		Assert.Equal (1, Host.Get<int> (girl, "_browId"));
		Assert.Equal (-1, Host.Get<int> (girl, "_doingBrowId"));
		Assert.Equal (1f, girl.browEx_1.GetComponent<RenderTexturePainter> ().Progress);
		// The tool returns to its start position with dragging disabled; dragging comes back
		// within 0.6 s, by which time the back button has grown to half scale.
		Assert.Equal (new Vector3 (3, -1, -1), tool.transform.position);
		Assert.False (drag.enabled);
		Player.Run (0.6f);
		Assert.True (drag.enabled);
		Assert.Equal (new Vector3 (0.5f, 0.5f, 0.5f), s.btnBack.localScale);

		// Back marks only the step whose sub bar was open, hides the tool and the sub bar, shows
		// the tool's done icon, plays the tool particles and shows the tool bar again.
		Back (s.btnBack);
		var steps = Host.Get<bool[]> (s, "_isStepFinish");
		Assert.Equal (new[] { true, false, false, false, false, false }, steps);
		Assert.False (tool.gameObject.activeSelf);
		Assert.True (s.toolList[0].GetChild (0).GetChild (0).gameObject.activeSelf);
		Assert.True (s.psForTools.isPlaying);
		Assert.False (s._subBars[0].gameObject.activeSelf);
		Assert.True (s.toolList[0].parent.gameObject.activeSelf);
		// The finish button stays at zero scale until all six flags are set; each other step is
		// opened and closed without choosing anything and still counts.
		for (int i = 1; i < 6; i++) {
			Assert.Equal (Vector3.zero, s.btnFinish.localScale);
			Open (s.toolList[i]);
			Back (s.btnBack);
		}
		Assert.True (s.isStageFinish ());
		Assert.Equal (new Vector3 (0.25f, 0.25f, 1), s.btnFinish.localScale);

		// Finishing saves the brow id under girl:browId at once; after 0.6 s the profile view
		// appears with the makeup experience raised by one skill step and saved.
		Host.Click (s.btnFinish);
		Assert.Equal (1, PlayerPrefs.GetInt ("girl:browId", -1));
		Player.Run (0.6f);
		var skill = s.GetComponentInChildren<ProfileOverView> ();
		Assert.NotNull (skill);
		Assert.Equal (ProfileOverView.skillStep, girl.makeUpExp);
		Assert.Equal (ProfileOverView.skillStep, PlayerPrefs.GetInt ("girl:makeUpExp"));
		Assert.Equal (ProfileOverView.skillStep.ToString (), skill.txtMakeUp.text);
		// With the skill view open the stage waits: no wand, no return to the map.
		Player.Run (6);
		Assert.Equal ("Stage1", SceneManager.GetActiveScene ().name);
		Assert.False (Wand (s).isPlaying);
		// Closing the view starts the wand; the scene switch comes between 2.9 and 3.1 s later,
		// and only stage 0 is recorded as finished.
		skill.OnClose ();
		Assert.True (Wand (s).isPlaying);
		Player.Run (2.9f);
		Assert.Equal ("Stage1", SceneManager.GetActiveScene ().name);
		Player.Run (0.2f);
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Assert.True (CommonManager.Instance.isStageFinish (0));
		Assert.False (CommonManager.Instance.isStageFinish (1));
		Host.NoErrors ();
	}

	[Fact]
	public void DressUp_ChangesTheLayers_AndSavesTheChoiceOnFinish ()
	{
		// Seven dress steps; the pick array maps each step index to that step's handler, in
		// tool-list order.
		var s = Stage<Stage2> ("Stage2", 7);
		var g = s.girl;
		s.psForDress = Host.Add<ParticleSystem> ("PsDress");
		s.girlAnim = g.GetComponent<Animator> ();
		// Only these three files are registered, which decides below which optional sleeve pieces
		// turn on.
		Host.Png ("Stage2/cloth_l_02.png");
		Host.Png ("Stage2/dresss_l_01.png");
		Host.Png ("Stage2/dresss_r_01.png");
		Action<GameObject>[] pick = { s.OnChangeClothClick, s.OnChangePants, s.OnChangDress, s.OnChangeSock,
			s.OnChangeShoes, s.OnChangeCoat, s.OnChangeHeadDress };
		Player.Run (1);
		Assert.True (g.clothDefault.activeSelf);
		Assert.False (g.cloth_l_DefaultEX.activeSelf || g.cloth_r_DefaultEX.activeSelf);   // no coat, and the default cloth has no sleeve pieces
		Assert.True (g.pantsDefault.activeSelf);
		Assert.False (g.headdress.activeSelf);

		// Each pick opens the step, clicks one item, checks the dress particles and the feedback
		// animation, then backs out so the step is marked.
		void Pick (int step, int id)
		{
			Open (s.toolList[step]);
			Host.Click (Item (s._subBars[step], id, pick[step]));
			Assert.True (s.psForDress.isPlaying);
			Assert.StartsWith ("girl_front_feedback", s.girlAnim.currentState);
			Back (s.btnBack);
		}

		Pick (0, 2);
		Assert.False (g.clothDefault.activeSelf);
		// Cloth 2 swaps the default body for its b file and shows only the left sleeve, the one
		// whose file was registered.
		Assert.Equal ("Stage2/cloth_b_02.png", Url (g.clothDefaultEX));
		Assert.True (g.cloth_l_DefaultEX.activeSelf);    // its sleeve file exists
		Assert.False (g.cloth_r_DefaultEX.activeSelf);   // this one does not
		Pick (1, 3);
		Assert.False (g.pantsDefault.activeSelf);
		Assert.Equal ("Stage2/pant_h_03.png", Url (g.pantsDefaultEX));

		// A dress hides the separate cloth and pants layers and uses its own b and h pieces, with
		// both sleeves shown because both dress sleeve files exist.
		Pick (2, 1);
		Assert.False (g.clothDefaultEX.activeSelf);
		Assert.False (g.cloth_l_DefaultEX.activeSelf);
		Assert.False (g.pantsDefaultEX.activeSelf);
		Assert.Equal ("Stage2/dresss_b_01.png", Url (g.dress_clothDefaultEX));
		Assert.Equal ("Stage2/dresss_h_01.png", Url (g.dress_pantsDefaultEX));
		Assert.True (g.dress_cloth_l_DefaultEX.activeSelf);
		Assert.True (g.dress_cloth_r_DefaultEX.activeSelf);

		// Socks 05 fill the foot and foreleg layers and leave the thigh piece hidden.
		Pick (3, 5);
		Assert.Equal ("Stage2/stockings_foot_05.png", Url (g.sock_l_foot));
		Assert.Equal ("Stage2/stockings_foreleg_05.png", Url (g.sock_r_foreleg));
		Assert.False (g.sock_l_leg.activeSelf);          // no thigh file for 05
		Pick (4, 6);
		Assert.False (g.shoesDefault_l.activeSelf);
		Assert.False (g.shoes_u_r.activeSelf);
		Assert.Equal ("Stage2/shoes_06.png", Url (g.shoesDefault_rEx));

		// A coat hides the dress sleeves and shows its own pieces.
		Pick (5, 4);
		Assert.False (g.dress_cloth_l_DefaultEX.activeSelf);
		Assert.False (g.dress_cloth_r_DefaultEX.activeSelf);
		Assert.Equal ("Stage2/coat_r_04.png", Url (g.coat_cloth_r_DefaultEX));
		Assert.True (g.coat_clothDefaultEX.activeSelf);
		Pick (6, 7);
		Assert.True (g.headdress.activeSelf);
		Assert.Equal ("Stage2/headwear_07.png", Url (g.headdress));
		Assert.Equal (new Vector3 (0.25f, 0.25f, 1), s.btnFinish.localScale);

		// Finishing saves every chosen id under a girl: key, with isDress as 1; the -9 default
		// would show a key that was never written. Dress-up experience rises by one skill step
		// while makeup experience stays 0.
		Host.Click (s.btnFinish);
		string[] keys = { "clothId", "pantsId", "dressId", "sockId", "shoesId", "coatId", "headdressId", "isDress" };
		int[] saved = { 2, 3, 1, 5, 6, 4, 7, 1 };
		for (int i = 0; i < keys.Length; i++) {
			Assert.Equal (saved[i], PlayerPrefs.GetInt ("girl:" + keys[i], -9));
		}
		Player.Run (0.6f);
		Assert.Equal (ProfileOverView.skillStep, PlayerPrefs.GetInt ("girl:dressUpExp"));
		Assert.Equal (0, PlayerPrefs.GetInt ("girl:makeUpExp"));
		Host.NoErrors ();
	}

	[Fact]
	public void Steps_FinishOnlyWhenEveryOneIsMarked ()
	{
		var s = Stage<Stage1> ("Stage1", 6);
		Player.Run (1);
		var steps = Host.Get<bool[]> (s, "_isStepFinish");
		Assert.Equal (6, steps.Length);

		// A back with no sub bar open marks nothing.
		s.OnBackClick ();
		// OnBackClick with no sub bar open leaves all six flags false and shows no done icon.
		Assert.DoesNotContain (true, steps);
		Assert.False (s.toolList[0].GetChild (0).GetChild (0).gameObject.activeSelf);

		// The same step twice still counts once.
		for (int k = 0; k < 2; k++) {
			Open (s.toolList[1]);
			Back (s.btnBack);
		}
		Assert.Equal (new[] { false, true, false, false, false, false }, steps);
		Assert.False (s.isStageFinish ());
		Player.Run (1);
		// A single marked step leaves the finish button hidden.
		Assert.Equal (Vector3.zero, s.btnFinish.localScale);

		// Only an all-true array finishes; an empty one does too.
		Host.Set (s, "_isStepFinish", new[] { true, true, true, true, true, false });
		Assert.False (s.isStageFinish ());
		Host.Set (s, "_isStepFinish", new[] { true, true, true, true, true, true });
		Assert.True (s.isStageFinish ());
		Host.Set (s, "_isStepFinish", new bool[0]);
		Assert.True (s.isStageFinish ());
		Host.NoErrors ();
	}

	[Fact]
	public void FinishWithoutSkillView_PlaysTheWand_AndReturnsToMapAfter5s ()
	{
		var s = Stage<Stage1> ("Stage1", 6);
		Player.Run (1);
		// _goUIMask starts hidden and is shown once the finish effects start.
		var mask = Host.Get<GameObject> (s, "_goUIMask");
		Assert.False (mask.activeSelf);

		// The base finish, as a stage without its own FinishStage (Stage5) runs it.
		((StageBase)s).FinishStage ();
		// The base FinishStage disables the finish button at once. The wand starts only after 0.6
		// s, by which point the level completion count is 1 and no profile view has been made.
		Assert.False (s.btnFinish.GetComponent<UIButton> ().enabled);
		Assert.False (Wand (s).isPlaying);
		Player.Run (0.6f);
		Assert.True (Wand (s).isPlaying);
		Assert.True (mask.activeSelf);
		Assert.Equal (1, UnlockManager.instance.GetLvCompleteCount ());
		Assert.Null (s.GetComponentInChildren<ProfileOverView> ());
		// The map replaces the stage between 4.8 and 5.1 s after the wand starts.
		Player.Run (4.8f);
		Assert.Equal ("Stage1", SceneManager.GetActiveScene ().name);
		Player.Run (0.3f);
		Assert.Equal ("Map", SceneManager.GetActiveScene ().name);
		Assert.True (CommonManager.Instance.isStageFinish (0));
		Host.NoErrors ();
	}

	[Fact]
	public void Stars_EveryThirdClickPays10_OnArrival_ThenTheCountRestarts ()
	{
		var s = Stage<Stage2> ("Stage2", 7);
		s.psForDress = Host.Add<ParticleSystem> ("PsDress");
		s.girlAnim = s.girl.GetComponent<Animator> ();
		var cloth = Item (s._subBars[0], 1, s.OnChangeClothClick);
		Player.Run (1);
		Assert.Equal ("0", s.star.txtCount.text);
		Open (s.toolList[0]);

		// Click k pays 10 when k % 3 == 2, so k = 2 and k = 5 raise the total, giving 0, 0, 10,
		// 10, 10, 20, 20.
		int[] expected = { 0, 0, 10, 10, 10, 20, 20 };
		for (int k = 0; k < expected.Length; k++) {
			int children = s.star.transform.childCount;
			string shown = s.star.txtCount.text;
			Host.Click (cloth);
			Assert.Equal (expected[k], s.girl.starCount);
			// A paid click sends one star from the button; the counter grows only when it lands.
			Assert.Equal (children + (k % 3 == 2 ? 1 : 0), s.star.transform.childCount);
			Assert.Equal (shown, s.star.txtCount.text);
			// 0.9 s is enough for the star to land: it leaves the star's children and the text
			// shows the new total.
			Player.Run (0.9f);
			Assert.Equal (children, s.star.transform.childCount);
			Assert.Equal (expected[k].ToString (), s.star.txtCount.text);
		}
		Host.NoErrors ();
	}

	// ---- the host's part: the stage scene as the engine holds it ----

	static T Stage<T> (string scene, int steps) where T : StageBase
	{
		// Builds the parts a stage scene holds. These are a zero-scale, disabled back button and
		// the finish particles with a Wand child. Each step also gets a tool button on ToolBar
		// with an Icon/Done marker and an inactive sub bar.
		var s = Host.Stage<T> (scene);
		var bar = GameObject.Find ("ToolBar").transform;
		var back = Host.Button ("BtnBack", () => s.SendMessage ("OnBackClick"));
		back.transform.localScale = Vector3.zero;
		back.enabled = false;
		s.psForFinish = Host.Add<Particle2DSystem> ("PsFinish");
		Host.Add<ParticleSystem> ("Wand", s.psForFinish.transform);
		var tools = new Transform[steps];
		var subBars = new Transform[steps];
		for (int i = 0; i < steps; i++) {
			UIButton t = null;
			// t is declared before the lambda so the closure passes the button's own object to
			// OnToolClick; the lambda runs only on a click, after t is assigned.
			t = Host.Button ((i + 1).ToString (), () => s.SendMessage ("OnToolClick", t.gameObject), bar);
			t.transform.localPosition = new Vector3 (i - 3, 0, 0);
			Host.Child ("Done", Host.Child ("Icon", t.transform).transform).SetActive (false);
			tools[i] = t.transform;
			subBars[i] = new GameObject ("SubBar" + i).transform;
			subBars[i].gameObject.SetActive (false);
		}
		Host.Set (s, "btnBack", back.transform);
		Host.Set (s, "toolList", tools);
		Host.Set (s, "_subBars", subBars);
		if (s is Stage1 makeup) {
			// Only makeup has sub tools; the array is left empty for the tests to fill.
			makeup._subTools = new Transform[steps];
		}
		// Registers the profile view prefab so a finish can instantiate it.
		Host.Prefab<ProfileOverView> ("ProfileOverView");
		return s;
	}

	static UIButton Item (Transform bar, int id, Action<GameObject> onClick)
	{
		UIButton b = null;
		// Same closure pattern as the tool buttons: the handler receives the item's object, named
		// by its id.
		b = Host.Button (id.ToString (), () => onClick (b.gameObject), bar);
		return b;
	}

	/// <summary>Opens a tool's sub bar and waits for the back button to become clickable.</summary>
	static void Open (Transform tool)
	{
		Host.Click (tool);
		Player.Run (1.1f);
	}

	static void Back (Transform btnBack)
	{
		Host.Click (btnBack);
		// Every back is given 0.6 s for its animation before the next step.
		Player.Run (0.6f);
	}

	static ParticleSystem Wand (StageBase s)
	{
		// The wand is the first ParticleSystem found under the finish particles, the child that
		// Stage adds.
		return s.psForFinish.GetComponentInChildren<ParticleSystem> ();
	}

	static string Url (GameObject go)
	{
		// The url the layer's DynamicAsset last loaded is how these tests tell which file a piece
		// shows.
		return go.GetComponent<DynamicAsset> ().url;
	}
}
