using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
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
