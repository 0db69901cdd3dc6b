/*
 * Runs two salon stages and two single tools end to end inside a test host. Each test builds the
 * scene objects a stage reads and wires drag tools to stage callbacks. It then pushes drags or
 * mouse sweeps one frame at a time and advances simulated time to check step flags, star totals,
 * clips and visibility. The static helpers at the bottom share no state: they build tool slots,
 * collider boxes and buttons, turn world points into pointer events, and give each drag point its
 * own frame. Open has to come after all wiring, and the tests keep reading the array it returns as
 * later steps finish.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SpaHairTests
{
	[Fact]
	public void Spa_SixStepsWithStars_PassingHundredGrantsBigStar ()
	{
		var stage = Stage<Stage3> ("Stage3", out Girl girl);
		var face = Box ("facial_scrub", new Vector3 (0, 2, 1), 1.2f);
		Box ("black_rim", new Vector3 (4, 2, 1), 1.2f);
		Host.Png ("Stage3/facial-scrub_01.png", 100, 100);
		girl.facialScrub.transform.position = face.transform.position;
		var rim = girl.blackRim;
		rim.transform.position = new Vector3 (4, 2, 0);
		// A 100 pixel texture at 100 pixels per unit makes the rim one world unit wide. That
		// matches Grid, which covers the square half a unit either side of the rim's centre.
		rim.GetComponent<SpriteRenderer> ().sprite = Sprite.Create (new Texture2D (100, 100), new Rect (0, 0, 100, 100), new Vector2 (0.5f, 0.5f), 100);

		var tools = stage.toolList = Tools (6);
		stage._subBars = Enumerable.Range (0, 6).Select (i => new GameObject ("bar" + i).transform).ToArray ();
		stage.btnBack = Button ("back").transform;
		var maskBack = Button ("maskBack", stage.OnMaskBackClick);
		stage.btnMaskBack = maskBack.transform;
		stage.psForMask = Host.Add<ParticleSystem> ("psMask");
		stage.steam = new GameObject ("steam").transform;
		// Steam starts hidden so the steam step can be shown to turn it on and, after 7 s, off
		// again.
		stage.steam.gameObject.SetActive (false);

		var scrub = stage.facialScrub = Host.Add<FacialScrub> ("scrub");
		scrub.transform.position = new Vector3 (-2, 0, -1);
		// The scrub is a world tool moved by MouseSweep, not a UI drag. Its 0.5 collider sits at
		// (-2, 0), which is where MouseSweep presses.
		scrub.gameObject.AddComponent<SpriteDrag> ().enabled = false;
		scrub.gameObject.AddComponent<DynamicAsset> ();
		scrub.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);
		scrub.girl = girl;
		scrub.finger = stage.finger;
		scrub.fingerPos = face.transform;
		var sprinkler = Host.Add<SprinklerForFacialScrub> ("sprinkler");
		stage.sprinkler = sprinkler.transform;
		sprinkler.transform.position = new Vector3 (6, 0, -1);
		// The sprinkler's drag tests hits at its nozzle child rather than at its own centre.
		sprinkler.gameObject.AddComponent<SpriteDrag> ().triggerPos = Host.Child ("nozzle", sprinkler.transform).transform;
		sprinkler.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 0.5f);
		sprinkler.girl = girl;
		sprinkler.ps = Host.Add<ParticleSystem> ("spray");

		// Soap: 14 bubble spots; its fourth child is the shower stream.
		var soapGo = tools[0].GetChild (0).gameObject;
		var soap = soapGo.AddComponent<Soap> ();
		soapGo.AddComponent<DynamicAsset> ();
		// The icon already holds the tick child from Tools, so 1, 2 and shower become its second
		// to fourth children.
		Host.Child ("1", soapGo.transform);
		Host.Child ("2", soapGo.transform);
		var shower = Host.Child ("shower", soapGo.transform);
		shower.SetActive (false);
		soap.stage = stage;
		soap.ps = Host.Add<ParticleSystem> ("foam");
		// Fourteen bubbles one unit apart, from x -6.5 to 6.5 at y -2, each with a 0.8 collider.
		soap.bubbles = Enumerable.Range (0, 14).Select (i => Box ("bubble" + i, new Vector3 (-6.5f + i, -2, 1), 0.8f).transform).ToArray ();
		foreach (var b in soap.bubbles) {
			// Bubble assets start disabled; the first sweep is judged by each one becoming
			// enabled.
			b.gameObject.AddComponent<DynamicAsset> ().enabled = false;
		}

		var pimple = tools[2].GetChild (0).gameObject.AddComponent<Pimple> ();
		pimple.stage = stage;
		pimple.goAcnesBoom = new GameObject ("boom");
		pimple.goAcnesBoom.transform.localScale = Vector3.zero;
		// Four 0.5 pimples from x -6 to -3 at y 2. Each gets a top child below.
		var pimples = Enumerable.Range (0, 4).Select (k => Box ("pimple" + k, new Vector3 (-6 + k, 2, 1), 0.5f)).ToArray ();
		foreach (var p in pimples) {
			Host.Child ("top", p.transform);
		}
		var black = tools[3].GetChild (0).gameObject.AddComponent<Black> ();
		black.girl = girl;
		Drag (tools[3]).triggerPos = Host.Child ("tip", black.transform).transform;

		// The scene's hover wiring: pimples by collider, the scrub, mask and steam tools by themselves.
		Drag (tools[2]).onHoverObject.AddListener (pimple.OnPimpleBoom);
		// The tool variable is declared inside the loop, so each listener keeps its own icon: tool
		// 1 (scrub) and tool 4 (mask).
		foreach (int i in new[] { 1, 4 }) {
			var tool = tools[i].GetChild (0).gameObject;
			Drag (tools[i]).onHoverObject.AddListener (_ => stage.OnToolUseEvent (tool));
		}
		var steamTool = tools[5].GetChild (0).gameObject;
		Drag (tools[5]).onHoverObject.AddListener (_ => stage.OnWaterStart (steamTool));
		// Open runs only after every hover listener is in place.
		var steps = Open (stage);
		Assert.True (Drag (tools[0]).enabled);
		Assert.False (Drag (tools[1]).enabled);

		// 1. Bubbles: twelve of fourteen spots fill them all; half a second later the soap is a
		// shower head that rinses them off.
		Vector3[] spots = soap.bubbles.Select (b => b.position).ToArray ();
		// Fourteen points at 0.11 s each take about 1.54 s of frames.
		Sweep (Drag (tools[0]), 0.11f, spots);
		Assert.All (soap.bubbles, b => Assert.True (b.GetComponent<DynamicAsset> ().enabled));
		Assert.False (steps[0]);
		// 0.6 s is past the half second after which the soap turns into the shower head.
		Player.Run (0.6f);
		Assert.Equal (3f, Drag (tools[0]).dragChangeScale);
		Sweep (Drag (tools[0]), 0.11f, spots);
		Assert.All (soap.bubbles, b => Assert.False (b.GetComponent<SpriteRenderer> ().enabled));
		Assert.True (steps[0]);
		Assert.False (girl.dirty.activeSelf);
		Assert.All (tools.Skip (1), t => Assert.True (Drag (t).enabled));

		// 2. Scrub: the tool opens its bar, three picks pay 10 stars, the scrub paints to 85 %,
		// then the sprinkler rinses it.
		Sweep (Drag (tools[1]), 1 / 60f, face.transform.position);
		// Three picks, names 1, 2 and 1.
		foreach (string n in new[] { "1", "2", "1" }) {
			stage.OnChooseFacialScrub (new GameObject (n));
		}
		Player.Run (0.6f);
		Vector3[] faceGrid = Grid (face.transform.position);
		// The press starts on the scrub's own collider, and the drag then covers the 25 grid
		// points over the face.
		MouseSweep (scrub.transform, faceGrid);
		Assert.False (scrub.gameObject.activeSelf);
		Assert.False (girl.deadSkin.activeSelf);
		Assert.False (steps[1]);
		Player.Run (0.6f);
		// After 0.6 s the sprinkler has moved to the origin, so the next MouseSweep presses there.
		Assert.Equal (Vector3.zero, sprinkler.transform.position);
		MouseSweep (sprinkler.transform, faceGrid);
		Assert.True (steps[1]);
		Assert.False (sprinkler.gameObject.activeSelf);

		// 3. Four pimples, one pop at a time.
		foreach (var p in pimples) {
			Sweep (Drag (tools[2]), 1 / 60f, p.transform.position);
			Player.Run (1.1f);
		}
		Assert.All (pimples, p => Assert.False (p.activeSelf));
		Assert.True (steps[2]);
		Assert.False (Drag (tools[2]).enabled);

		// 4. The black rim is wiped to 95 %.
		Sweep (Drag (tools[3]), 1 / 60f, Grid (rim.transform.position));
		Assert.True (rim.GetComponent<PaintCompleteChecker> ().Progress >= 0.95f);
		Assert.True (steps[3]);
		Assert.False (Drag (tools[3]).enabled);

		// 5. Mask: mask 1 goes on, three picks pay 10 stars; it stays on 4 s after its back button.
		Sweep (Drag (tools[4]), 1 / 60f, face.transform.position);
		Assert.True (girl.facialMask.activeSelf);
		// Three picks of mask 2 are checked through the URL the mask's asset ends up with.
		for (int k = 0; k < 3; k++) {
			stage.OnChooseFacialMask (new GameObject ("2"));
		}
		Assert.Equal ("Stage3/facial-mask_02.png", girl.facialMask.GetComponent<DynamicAsset> ().url);
		Player.Run (0.6f);
		Host.Click (maskBack);
		Assert.True (steps[4]);
		// At 3.9 s after the back click the mask is still on; by 4.6 s it is off, which brackets a
		// 4 s hold.
		Player.Run (3.9f);
		Assert.True (girl.facialMask.activeSelf);
		Player.Run (0.7f);
		Assert.False (girl.facialMask.activeSelf);
		Assert.Equal (95, girl.starCount);
		Assert.Equal (0, girl.bigStarCount);

		// 6. Steam: 15 more stars pass 100 (one big star); the water fades in and out and all
		// six steps show the finish button.
		Sweep (Drag (tools[5]), 1 / 60f, face.transform.position);
		Assert.True (stage.steam.gameObject.activeSelf);
		Assert.False (steps[5]);
		// Seven seconds covers the steam fading in and out.
		Player.Run (7);
		Assert.True (steps.All (s => s));
		Assert.False (stage.steam.gameObject.activeSelf);
		Assert.All (tools, t => Assert.True (t.GetChild (0).GetChild (0).gameObject.activeSelf));
		Assert.Equal (0.25f, stage.btnFinish.localScale.x, 3);
		Assert.Equal (110, girl.starCount);
		Assert.Equal ("110", stage.star.txtCount.text);
		Assert.Equal (1, girl.bigStarCount);
		// Both counters are also written to PlayerPrefs under the girl prefix.
		Assert.Equal (1, PlayerPrefs.GetInt ("girl:bigStarCount"));
		Assert.Equal (1, PlayerPrefs.GetInt ("girl:needShowStarUp"));
		Host.NoErrors ();
	}

	[Fact]
	public void HairSalon_BackViewSteps_ThenFrontStyleAndColours ()
	{
		var stage = Stage<Stage4> ("Stage4", out Girl girl);
		girl.gameObject.SetActive (false);
		var back = Host.Add<GirlBack> ("girlBack");
		var anim = stage.girlAnim = back.gameObject.AddComponent<Animator> ();
		stage.girlBack = back;
		back.stage = stage;
		// Reflection gives every public GameObject field of GirlBack a child named after the
		// field. That is how goHair1 to goHair4 and goHairBG exist for the lookups below.
		foreach (var f in typeof (GirlBack).GetFields ().Where (f => f.FieldType == typeof (GameObject))) {
			f.SetValue (back, Host.Child (f.Name, back.transform));
		}
		var hair = Enumerable.Range (1, 4).Select (k => Host.Get<GameObject> (back, "goHair" + k)).ToArray ();
		foreach (var h in hair) {
			h.SetActive (false);
		}
		back.rollWave = Enumerable.Range (0, 4).Select (k => Host.Child ("roll" + k, back.transform)).ToArray ();
		back.Wavehair = Enumerable.Range (0, 4).Select (k => Host.Child ("wave" + k, back.transform)).ToArray ();
		foreach (var g in back.rollWave.Concat (back.Wavehair)) {
			g.SetActive (false);
		}
		back.sprWaterOnHead = Host.Add<SpriteRenderer> ("waterOnHead", back.transform);
		back.sprWaterOnHead.gameObject.SetActive (false);

		var btnBack = Button ("back", stage.OnBackClick);
		stage.btnBack = btnBack.transform;
		stage._subBars = Enumerable.Range (0, 3).Select (i => new GameObject ("bar" + i).transform).ToArray ();
		// The stage's tool bar is looked up by name, so the scene must already hold a ToolBar
		// object or this line throws.
		stage.toolBar = GameObject.Find ("ToolBar").transform;
		var tools = stage.toolList = Tools (9);
		stage.board = new GameObject ("board").transform;
		stage.board.position = new Vector3 (0, -4, 0);
		// Five board slots at local x -4, -2, 0, 2 and 4 under a board at y -4. Tools are checked
		// to land on slots 0 and 4.
		for (int i = 0; i < 5; i++) {
			Host.Child ("slot" + i, stage.board).transform.localPosition = new Vector3 (2 * i - 4, 0, 0);
		}
		stage.rollList = Enumerable.Range (0, 4).Select (k => Host.Add<Image> ("curler" + k)).ToArray ();
		foreach (var r in stage.rollList) {
			r.gameObject.SetActive (false);
		}
		stage.waterPos = new GameObject ("waterPos").transform;
		stage.Tangtu = new GameObject ("steamer").transform;
		stage.Tangtu.position = new Vector3 (8, 3, 0);
		stage.TangtuPos = new GameObject ("steamerPos").transform;
		stage.psForTangtu = Host.Add<ParticleSystem> ("steam");

		var water = Box ("hairwater", new Vector3 (1, -1, 1), 1);
		water.AddComponent<ShakeEffect> ();
		var weed = Box ("hairweed", new Vector3 (3, -1, 1), 1);
		// Roll spots named 1 to 4 at x -6 to -3. Their colliders are checked to switch off once
		// rolled.
		var rollSpots = Enumerable.Range (1, 4).Select (k => Box (k.ToString (), new Vector3 (-7 + k, -1, 1), 0.5f)).ToArray ();
		// Twenty-eight bubbles in two rows of fourteen: i % 14 picks x from -6.5 to 6.5, and i /
		// 14 picks y 1 or 2.
		var bubbles = Enumerable.Range (0, 28).Select (i => Box ("bubble" + i, new Vector3 (-6.5f + i % 14, 1 + i / 14, 1), 0.8f).transform).ToArray ();
		foreach (var b in bubbles) {
			b.gameObject.AddComponent<DynamicAsset> ().enabled = false;
		}
		// Shampoo lathers; the sprinkler (a second Shampoo that starts lathered) rinses.
		var shampoos = new Shampoo[2];
		for (int i = 0; i < 2; i++) {
			var go = tools[i].GetChild (0).gameObject;
			go.AddComponent<DynamicAsset> ();
			Host.Child ("1", go.transform);
			Host.Child ("stream", go.transform).SetActive (false);
			shampoos[i] = go.AddComponent<Shampoo> ();
			shampoos[i].stage = stage;
			shampoos[i].girl = back;
			shampoos[i].bubbles = bubbles;
			shampoos[i].ps = Host.Add<ParticleSystem> ("ps" + i);
		}
		shampoos[1]._isBubbleFinish = true;
		Drag (tools[1]).enabled = false;
		var drier = tools[2].GetChild (0).gameObject.AddComponent<Drier> ();
		drier.stage = stage;
		drier.girlBack = anim;
		drier.windPs = Host.Add<ParticleSystem> ("wind");
		drier.waterPos = stage.waterPos;
		var comb = tools[3].GetChild (0).gameObject.AddComponent<Comb> ();
		comb.stage = stage;
		comb.waterPos = stage.waterPos;
		// The roller is a second child of slot 4, after the icon from Tools. Drag(tools[4]) would
		// therefore return the icon's drag, not this one.
		var roller = stage.dragForRoll = Host.Add<UGUIDrag> ("roller", tools[4]);
		roller.onHoverObject.AddListener (stage.OnRollHair);
		var steamer = tools[5].GetChild (0).gameObject;
		Drag (tools[5]).onHoverObject.AddListener (_ => stage.OnTangTuStart (steamer));
		var steps = Open (stage);
		// After 1.2 s the shampoo has moved onto board slot 0.
		Player.Run (1.2f);
		Assert.Equal (stage.board.GetChild (0).position, tools[0].position);

		// Shampoo: 25 of 28 bubbles show the water; rinsing down to three finishes both steps.
		Vector3[] spots = bubbles.Select (b => b.position).ToArray ();
		// 28 points at 0.06 s each, one frame per bubble.
		Sweep (Drag (tools[0]), 0.06f, spots);
		Assert.True (back.sprWaterOnHead.gameObject.activeSelf);
		Assert.True (Drag (tools[1]).enabled);
		Player.Run (0.6f);
		Sweep (Drag (tools[1]), 0.06f, spots);
		Assert.True (steps[0] && steps[1]);
		Assert.Equal (1 - 4f / 28, back.sprWaterOnHead.color.a, 3);   // set before the last one goes
		Assert.All (bubbles, b => Assert.False (b.GetComponent<SpriteRenderer> ().enabled));

		// Drier and comb: 8 s over their spot, one drag step a frame.
		Player.Run (0.6f);
		Assert.Equal (stage.board.GetChild (4).position, tools[2].position);
		// 82 frames of 0.1 s give 8.2 s over the water, just past the 8 s the step needs. The comb
		// sweep below uses the same count.
		Sweep (Drag (tools[2]), 0.1f, Enumerable.Repeat (water.transform.position, 82).ToArray ());
		Assert.True (steps[2]);
		Assert.False (Host.Get<GameObject> (back, "goHairBG").activeSelf);
		Assert.Equal ("girl_back_straight_breath", anim.currentState);
		Player.Run (0.6f);
		Sweep (Drag (tools[3]), 0.1f, Enumerable.Repeat (weed.transform.position, 82).ToArray ());
		Assert.True (steps[3]);
		Assert.True (weed.GetComponent<SpriteRenderer> ().color.a <= 0);

		// Rolls: each spot plays its clip, whose event straightens that lock.
		for (int k = 1; k <= 4; k++) {
			Assert.True (roller.gameObject.activeSelf && roller.enabled);
			Sweep (roller, 1 / 60f, rollSpots[k - 1].transform.position);
			Assert.Equal ("girl_back_straight" + k, anim.currentState);
			Assert.False (rollSpots[k - 1].GetComponent<BoxCollider2D> ().enabled);
			// SendMessage stands in for the clip event that straightens lock k. The 2.2 s run then
			// lets the roller return before the next spot.
			back.SendMessage ("OnStraitHair" + k + "Finish");
			Player.Run (2.2f);
		}
		Assert.True (steps[4]);
		Assert.All (hair, h => Assert.True (h.activeSelf));

		// Steam for 4 s turns the locks into rolls.
		Sweep (Drag (tools[5]), 1 / 60f, water.transform.position);
		Assert.False (steamer.activeSelf);
		// 4.7 s covers the 4 s steam plus its fade.
		Player.Run (4.7f);
		Assert.Equal ("girl_back_wave_breath_2", anim.currentState);
		Assert.All (hair, h => Assert.False (h.activeSelf));
		Assert.All (back.rollWave, r => Assert.True (r.activeSelf));

		// Each roll tapped plays its clip, whose events remove it; four end the back view.
		for (int k = 0; k < 4; k++) {
			back.OnRollClick (k);
			Assert.Equal ("girl_back_wave" + k, anim.currentState);
			// The start and end events that the wave clip would fire are sent by hand, in that
			// order.
			back.SendMessage ("OnWaveStart", k);
			back.SendMessage ("OnWaveEnd", k);
		}
		Assert.True (steps[5]);
		Assert.All (back.Wavehair, w => Assert.True (w.activeSelf));
		Assert.All (back.rollWave, r => Assert.False (r.activeSelf));
		// Three seconds lets the curlers fade to full alpha and the back view swap to the front
		// girl at x 0.
		Player.Run (3.2f);
		Assert.All (stage.rollList, r => Assert.Equal (1f, r.color.a, 3));
		Assert.False (back.gameObject.activeSelf);
		Assert.True (girl.gameObject.activeSelf);
		Assert.Equal (0f, girl.transform.position.x, 3);

		// Front view: style 3, colour 4, highlight 2, each closed by the back button.
		Action<GameObject>[] picks = { stage.OnChangeHair, stage.OnSetHairColor, stage.OnSetLittleHairColor };
		string[] names = { "3", "4", "2" };
		for (int t = 0; t < 3; t++) {
			// Tool icons are named 1 to 3 here. Each pick opens a bar that needs 1.6 s, and each
			// back click finishes steps 6, 7 and 8 in turn.
			stage.OnToolClick (new GameObject ((t + 1).ToString ()));
			Player.Run (1.6f);
			picks[t] (new GameObject (names[t]));
			Host.Click (btnBack);
			Assert.True (steps[6 + t]);
			Player.Run (1);
		}
		Assert.False (girl.hairDefault_1.activeSelf);
		Assert.True (girl.hairDefaultEx_4.GetComponent<SpriteRenderer> ().enabled);
		Assert.False (girl.hairDefaultEx_3.transform.GetChild (1).gameObject.activeSelf);
		Assert.Equal ("Stage4/hairstyle/hair3_1.png", girl.hairDefaultEx_1.GetComponent<DynamicAsset> ().url);
		Assert.Equal (23f, girl.hairDefault_1.transform.GetChild (0).GetComponent<MeshRenderer> ().materials[0].GetFloat ("_Hue"));
		Assert.Equal (23f, girl.hairDefaultEx_1.GetComponent<SpriteRenderer> ().material.GetFloat ("_Hue"));
		Assert.Equal (330f, girl.hairDefaultEx_1.transform.GetChild (0).GetComponent<SpriteRenderer> ().material.GetFloat ("_Hue"));
		Assert.Equal (0.25f, stage.btnFinish.localScale.x, 3);
		// Three front steps give a total of 30 stars.
		Assert.Equal (30, girl.starCount);
		Assert.Equal ("30", stage.star.txtCount.text);
		Host.NoErrors ();
	}

	[Fact]
	public void Pimple_IgnoresItsBurstAndHoversWhileOnePops ()
	{
		Host.Begin ("Stage3");
		var pimple = Host.Add<Pimple> ("3");
		var drag = pimple.gameObject.AddComponent<UGUIDrag> ();
		pimple.goAcnesBoom = Box ("boom", Vector3.zero, 1);
		var spots = new[] { Box ("p0", Vector3.zero, 1), Box ("p1", Vector3.one, 1) };
		foreach (var p in spots) {
			Host.Child ("top", p.transform);
		}
		Player.Frame ();
		pimple.OnPimpleBoom (pimple.goAcnesBoom);
		Assert.True (drag.enabled);
		pimple.OnPimpleBoom (spots[0]);
		pimple.OnPimpleBoom (spots[1]);
		Assert.False (drag.enabled);
		Player.Run (1.1f);
		Assert.False (spots[0].activeSelf);
		Assert.True (spots[1].activeSelf);
		Assert.True (drag.enabled);
		Host.NoErrors ();
	}

	[Fact]
	public void Drier_PlaysTheSideClipOnlyWhenTheSideChanges ()
	{
		Host.Begin ("Stage4");
		var drier = Host.Add<Drier> ("3");
		var drag = drier.gameObject.AddComponent<UGUIDrag> ();
		var anim = drier.girlBack = Host.Add<Animator> ("girlBack");
		drier.stage = Host.Add<StageBase> ("stage");   // only its finger is read
		// A disabled stage gets no Start or Update from Unity, so only the fields set here are in
		// play.
		drier.stage.enabled = false;
		drier.stage.finger = Host.Add<SpriteRenderer> ("finger").transform;
		drier.windPs = Host.Add<ParticleSystem> ("wind");
		drier.waterPos = drier.stage.finger;
		Box ("hairwater", Vector3.zero, 3).AddComponent<ShakeEffect> ();
		Player.Frame ();
		drag.OnBeginDrag (At (new Vector3 (1, 0, 0)));
		Assert.Equal ("girl_back_winding_r", anim.currentState);
		// Swapping in another state makes any replay of the side clip visible.
		anim.Play ("other");
		drag.OnDrag (At (new Vector3 (0.6f, 0, 0)));
		Assert.Equal ("other", anim.currentState);
		drag.OnDrag (At (new Vector3 (0.4f, 0, 0)));
		Assert.Equal ("girl_back_winding_l", anim.currentState);
		drag.OnDrag (At (new Vector3 (5, 0, 0)));
		Assert.Equal ("girl_back_straight_breath", anim.currentState);
		Host.NoErrors ();
	}

	// ---- the host's part: scene objects, drags and clicks ----

	/// <summary>A stage with the objects StageBase finds, its finger hint and the girl.</summary>
	static T Stage<T> (string scene, out Girl girl) where T : StageBase
	{
		// The girl comes from the stage the host builds, so tests can wire her children before
		// Open.
		var stage = Host.Stage<T> (scene);
		girl = stage.girl;
		stage.finger = Host.Add<SpriteRenderer> ("finger").transform;
		return stage;
	}

	/// <summary>Runs the stage's Start and hands back its step flags.</summary>
	static bool[] Open (StageBase stage)
	{
		// Two frames before the flags are read.
		Player.Frame ();
		Player.Frame ();
		return Host.Get<bool[]> (stage, "_isStepFinish");
	}

	/// <summary>Tool slots along the bottom, each holding a draggable icon named by its number and a tick.</summary>
	static Transform[] Tools (int count)
	{
		var slots = new Transform[count];
		for (int i = 0; i < count; i++) {
			slots[i] = new GameObject ("tool" + i).transform;
			// Slot i sits at x -8 + i along y -4.5. Its icon is named i + 1, so slot 0 holds icon
			// 1.
			slots[i].position = new Vector3 (-8 + i, -4.5f, 0);
			var icon = Host.Add<Image> ((i + 1).ToString (), slots[i]);
			icon.gameObject.AddComponent<UGUIDrag> ();
			Host.Child ("tick", icon.transform).SetActive (false);
		}
		return slots;
	}

	static UGUIDrag Drag (Transform slot)
	{
		// Returns the drag on the slot's first child, which is the icon Tools created.
		return slot.GetChild (0).GetComponent<UGUIDrag> ();
	}

	static GameObject Box (string name, Vector3 pos, float size)
	{
		var sr = Host.Add<SpriteRenderer> (name);
		sr.transform.position = pos;
		// A square collider of the given size, centred on pos, so a point hits it within size / 2
		// on each axis.
		sr.gameObject.AddComponent<BoxCollider2D> ().size = new Vector2 (size, size);
		return sr.gameObject;
	}

	/// <summary>A back button, hidden and disabled until the stage shows it.</summary>
	static UIButton Button (string name, UnityEngine.Events.UnityAction onClick = null)
	{
		var b = Host.Button (name, onClick);
		// Buttons start disabled at zero scale.
		b.enabled = false;
		b.transform.localScale = Vector3.zero;
		return b;
	}

	/// <summary>Points 0.25 apart over the unit square around c.</summary>
	static Vector3[] Grid (Vector3 c)
	{
		// k % 5 is the column and k / 5 the row. k = 0 gives c - 0.5 on both axes and k = 24 gives
		// c + 0.5. z is always 0.
		return Enumerable.Range (0, 25).Select (k => new Vector3 (c.x - 0.5f + k % 5 * 0.25f, c.y - 0.5f + k / 5 * 0.25f, 0)).ToArray ();
	}

	static PointerEventData At (Vector3 w)
	{
		// The pointer carries only a screen position taken from the world point. Its event system
		// is null.
		return new PointerEventData (null) { position = Host.Px (w) };
	}

	/// <summary>Drags a UI tool from the first point through all of them, one drag step a frame of dt.</summary>
	static void Sweep (UGUIDrag drag, float dt, params Vector3[] points)
	{
		// Begin happens at the first point, which is then also dragged. N points therefore take N
		// frames of dt, and the drag ends at the last point.
		drag.OnBeginDrag (At (points[0]));
		foreach (var p in points) {
			Player.Frame (dt);
			drag.OnDrag (At (p));
		}
		drag.OnEndDrag (At (points[points.Length - 1]));
	}

	/// <summary>Presses the mouse on a world tool and drags it through the points, a frame each.</summary>
	static void MouseSweep (Transform tool, Vector3[] points)
	{
		// The press lands on the tool's current position, so the tool must be under the cursor
		// before any move.
		Player.MouseDown (Host.Px (tool.position));
		foreach (var p in points) {
			Player.Frame ();
			Player.MouseDrag (Host.Px (p));
		}
		Player.MouseUp (Host.Px (points[points.Length - 1]));
	}
}
