// Stand-in for UnityEngine.Application, WWW, AndroidJavaObject/AndroidJavaClass and Resources: an Android player (Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	/// <summary>The running player: Android, dataPath is the unpacked APK folder the host set.</summary>
	public static class Application
	{
		static readonly string tempRoot = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string dataPath { get; internal set; } = Path.Combine(tempRoot, "data");
		public static string streamingAssetsPath => "jar:file://" + dataPath + "!/assets";
		public static string persistentDataPath { get; } = Path.Combine(tempRoot, "persistent");
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Recorded in Player.openedURLs; nothing is opened.</summary>
		public static void OpenURL(string url) { Player.openedURLs.Add(url); }
		/// <summary>Recorded in Player.quitRequested; the player keeps running.</summary>
		public static void Quit() { Player.quitRequested = true; }
	}

	/// <summary>Reads file://, jar:file://X!/Y (file Y inside folder X) and plain paths at once.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url)
		{
			string path = LocalPath(url);
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}

		public bool isDone => true;
		public byte[] bytes { get; }
		public string error { get; }
		public override bool keepWaiting => !isDone;
		/// <summary>The file was read whole in the constructor, so no request is left to free.</summary>
		public void Dispose() { }

		static string LocalPath(string url)
		{
			if (url.StartsWith("jar:file://"))
			{
				string rest = url.Substring("jar:file://".Length);
				int bang = rest.IndexOf("!/", StringComparison.Ordinal);
				return bang < 0 ? rest : Path.Join(rest.Substring(0, bang), rest.Substring(bang + 2));
			}
			return url.StartsWith("file://") ? url.Substring("file://".Length) : url;
		}
	}

	/// <summary>A Java object; only static fields, kept per class name (SetStatic/GetStatic).</summary>
	public class AndroidJavaObject
	{
		internal static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		Dictionary<string, object> Fields
		{
			get
			{
				if (!statics.TryGetValue(className, out var f)) statics[className] = f = new Dictionary<string, object>();
				return f;
			}
		}

		public FieldType GetStatic<FieldType>(string fieldName) { return Fields.TryGetValue(fieldName, out object v) ? (FieldType)v : default(FieldType); }
		public void SetStatic<FieldType>(string fieldName, FieldType val) { Fields[fieldName] = val; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>Assets the host added with Player.AddResource.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out Object o) ? o as T : null; }
	}
}
