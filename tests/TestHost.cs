using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Engine state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part shared by the tests: an empty world with a main camera, a fresh data folder for
/// StreamingAssets images, tiny PNGs, and the inspector's filling of fields.
/// </summary>
public static class Host
{
	/// <summary>Empties the world and the saved prefs, makes a data folder and a main camera.</summary>
	public static Camera Begin (string scene)
	{
		Player.Reset (scene);
		PlayerPrefs.DeleteAll ();
		UnlockManager.downloadLink = string.Empty;
		Player.dataPath = Path.Combine (Path.GetTempPath (), "makeover-tests", Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (Path.Combine (Player.dataPath, "assets"));
		return MainCamera ();
	}

	/// <summary>A main camera at z=-10 (orthographic size 5 over the 1280x720 screen).</summary>
	public static Camera MainCamera ()
	{
		var camera = Add<Camera> ("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3 (0, 0, -10);
		return camera;
	}

	/// <summary>A new object (under parent, if given) with the component T.</summary>
	public static T Add<T> (string name, Transform parent = null) where T : Component
	{
		var go = new GameObject (name);
		if (parent != null) {
			go.transform.SetParent (parent, false);
		}
		return go.AddComponent<T> ();
	}

	/// <summary>A new, empty object under parent.</summary>
	public static GameObject Child (string name, Transform parent)
	{
		var go = new GameObject (name);
		go.transform.SetParent (parent, false);
		return go;
	}

	/// <summary>Sets a field, public or private, as the inspector or the scene would.</summary>
	public static void Set (object target, string field, object value)
	{
		for (var t = target.GetType (); t != null; t = t.BaseType) {
			var f = t.GetField (field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) {
				f.SetValue (target, value);
				return;
			}
		}
		throw new ArgumentException ("no field " + field + " on " + target.GetType ().Name);
	}

	/// <summary>Reads a field, public or private.</summary>
	public static T Get<T> (object target, string field)
	{
		for (var t = target.GetType (); t != null; t = t.BaseType) {
			var f = t.GetField (field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) {
				return (T)f.GetValue (target);
			}
		}
		throw new ArgumentException ("no field " + field + " on " + target.GetType ().Name);
	}

	/// <summary>
	/// A stage scene as StageBase finds it: tool bar and its place, input mask, star counter, tool
	/// particles, a hidden finish button and the girl.
	/// </summary>
	public static T Stage<T> (string scene) where T : StageBase
	{
		Begin (scene);
		var s = Add<T> (scene);
		new GameObject ("ToolBar").transform.position = new Vector3 (0, -3, 0);
		new GameObject ("ToolBarPos").transform.position = new Vector3 (0, -3, 0);
		new GameObject ("UIMask");
		s.star = Add<StarManager> ("Stars");
		s.star.txtCount = Add<Text> ("Count", s.star.transform);
		s.star.starIcon = Child ("Icon", s.star.transform).transform;
		s.star.starIcon.position = new Vector3 (-5, 4, 0);
		s.star.starPrefab = Child ("Star", s.star.transform);
		s.star.starPrefab.SetActive (false);
		s.btnFinish = Button ("BtnFinish", () => s.SendMessage ("FinishStage")).transform;
		s.btnFinish.localScale = Vector3.zero;
		s.psForTools = Add<ParticleSystem> ("PsTools");
		s.girl = Girl (null, s.gameObject);
		return s;
	}

	/// <summary>
	/// The girl prefab: a layer (SpriteRenderer + DynamicAsset) per GameObject field, painters on the
	/// painted layers, two colour children under each hair layer, her water sprite, the hair material.
	/// </summary>
	public static Girl Girl (Transform parent = null, GameObject stage = null)
	{
		var girl = Add<Girl> ("Girl", parent);
		girl.gameObject.AddComponent<Animator> ();
		girl.gameObject.AddComponent<Bones2D.Armature> ();
		girl.stage = stage;
		girl.colors = new[] { 359, 330, 246, 23, 68, 297, 182, 347 };   // as her Start sets them, for a stage that starts first
		girl.sprWater = Add<SpriteRenderer> ("sprWater", girl.transform);
		Player.AddResource ("Mat/girl_tex_Mat_Hair", new Material (Shader.Find ("Hair")));
		string[] painted = { "browEx", "browEx_1", "linerEx", "eyeShadowEx", "lipStickEx", "lipStickExUp", "blusherExEx", "facialScrub", "blackRim" };
		foreach (FieldInfo f in typeof (Girl).GetFields ()) {
			if (f.FieldType != typeof (GameObject) || f.Name == "stage") {
				continue;
			}
			var layer = Add<SpriteRenderer> (f.Name, girl.transform).gameObject;
			layer.AddComponent<DynamicAsset> ();
			if (Array.IndexOf (painted, f.Name) >= 0) {
				layer.AddComponent<RenderTexturePainter> ();
				layer.AddComponent<PaintCompleteChecker> ();
				layer.AddComponent<TextureLoader> ();
			}
			for (int i = 0; f.Name.StartsWith ("hair") && i < 2; i++) {
				var kid = Child ("colour" + i, layer.transform);
				if (f.Name.StartsWith ("hairDefault_")) {
					kid.AddComponent<MeshRenderer> ().sharedMaterial = new Material (Shader.Find ("Hair"));
				} else {
					kid.AddComponent<SpriteRenderer> ();
					kid.AddComponent<DynamicAsset> ();
				}
			}
			f.SetValue (girl, layer);
		}
		return girl;
	}

	/// <summary>A pop-up prefab under Prefabs/: T on an inactive object, a child for each Text or Image field.</summary>
	public static T Prefab<T> (string name) where T : Component
	{
		var go = new GameObject (name);
		go.SetActive (false);
		var pop = go.AddComponent<T> ();
		foreach (FieldInfo f in typeof (T).GetFields ()) {
			if (typeof (Graphic).IsAssignableFrom (f.FieldType)) {
				f.SetValue (pop, Child (f.Name, go.transform).AddComponent (f.FieldType));
			}
		}
		Player.AddResource ("Prefabs/" + name, go);
		return pop;
	}

	/// <summary>A UIButton on go that calls onClick (when given) on a click.</summary>
	public static UIButton Button (GameObject go, UnityAction onClick = null)
	{
		var b = go.AddComponent<UIButton> ();
		if (onClick != null) {
			b.onClick.AddListener (onClick);
		}
		return b;
	}

	/// <summary>A UIButton on a new object (under parent, if given) that calls onClick (when given).</summary>
	public static UIButton Button (string name, UnityAction onClick = null, Transform parent = null)
	{
		return Button (Child (name, parent), onClick);
	}

	/// <summary>A tap on the object, as the event system delivers it.</summary>
	public static void Click (Component c)
	{
		ExecuteEvents.Execute (c.gameObject, new PointerEventData (null), ExecuteEvents.pointerClickHandler);
	}

	/// <summary>The screen point of a world point: (640, 360) is the origin, 72 px a unit.</summary>
	public static Vector2 Px (Vector3 world)
	{
		return new Vector2 (640 + 72 * world.x, 360 + 72 * world.y);
	}

	/// <summary>Writes a tiny grey PNG of that size under StreamingAssets (assets/path).</summary>
	public static void Png (string path, int width = 4, int height = 4)
	{
		string file = Path.Combine (Player.dataPath, "assets", path);
		Directory.CreateDirectory (Path.GetDirectoryName (file));
		using var png = new MemoryStream ();
		png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		var header = new MemoryStream ();
		header.Write (BigEndian (width));
		header.Write (BigEndian (height));
		header.Write (new byte[] { 8, 0, 0, 0, 0 });   // 8-bit greyscale
		Chunk (png, "IHDR", header.ToArray ());
		var raw = new MemoryStream ();
		using (var z = new ZLibStream (raw, CompressionLevel.Fastest, true)) {
			for (int y = 0; y < height; y++) {
				z.WriteByte (0);
				z.Write (new byte[width]);
			}
		}
		Chunk (png, "IDAT", raw.ToArray ());
		Chunk (png, "IEND", new byte[0]);
		File.WriteAllBytes (file, png.ToArray ());
	}

	/// <summary>Fails the test when a script raised an error during the frames run so far.</summary>
	public static void NoErrors ()
	{
		Assert.True (Player.errors.Count == 0, string.Join ("\n", Player.errors));
	}

	static void Chunk (Stream png, string type, byte[] data)
	{
		png.Write (BigEndian (data.Length));
		byte[] body = new byte[4 + data.Length];
		System.Text.Encoding.ASCII.GetBytes (type).CopyTo (body, 0);
		data.CopyTo (body, 4);
		png.Write (body);
		uint crc = 0xffffffff;
		foreach (byte b in body) {
			crc ^= b;
			for (int k = 0; k < 8; k++) {
				crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
		}
		png.Write (BigEndian ((int)~crc));
	}

	static byte[] BigEndian (int v)
	{
		return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
	}
}
