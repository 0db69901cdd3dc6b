// Host-side driver of the Unity engine stand-in (not a Unity API): frames, input, resources, reset (Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Plays the engine for a host (example, tests): runs frames, delivers mouse and key input,
	/// holds the Resources assets and empties the world between tests.
	/// </summary>
	public static class Player
	{
		/// <summary>Raised by Reset so other stand-ins (DOTween) drop their static state.</summary>
		public static event Action onReset;
		/// <summary>URLs passed to Application.OpenURL, in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested;
		/// <summary>Messages of Debug.LogError and Debug.LogException (exceptions in scripts are logged, as Unity does).</summary>
		public static readonly List<string> errors = new List<string>();

		static GameObject mouseTarget;

		public static string dataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }

		/// <summary>Destroys every object (DontDestroyOnLoad ones too, without callbacks) and clears all engine state.</summary>
		public static void Reset(string scene = "Launch")
		{
			foreach (GameObject g in GameObject.all.ToArray()) g.Kill();
			GameObject.all.Clear();
			MonoBehaviour.all.Clear();
			foreach (Object asset in Resources.assets.Values) if (asset is GameObject g) foreach (GameObject n in g.Subtree()) n.Kill();
			Resources.assets.Clear();
			Object.pendingDestroys.Clear();
			Coroutine.running.Clear();
			MonoBehaviour.invokes.Clear();
			SceneManager.Clear(scene);
			Input.Clear();
			mouseTarget = null;
			Time.timeD = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			openedURLs.Clear();
			quitRequested = false;
			errors.Clear();
			Screen.width = 1280;
			Screen.height = 720;
			Application.targetFrameRate = -1;
			AndroidJavaObject.statics.Clear();
			onReset?.Invoke();
		}

		/// <summary>Makes asset loadable by Resources.Load. A GameObject becomes a prefab: it leaves the world and its scripts never run (build it inactive so none wake; its root is made active for the copies).</summary>
		public static void AddResource(string path, Object asset)
		{
			if (asset is GameObject g) g.MakeAsset();
			Resources.assets[path] = asset;
		}

		/// <summary>One frame: Start, Update, coroutines, Invokes, end-of-frame coroutines, destroys, scene loads.</summary>
		public static void Frame(float dt = 1f / 60)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.timeD += dt;
			MonoBehaviour[] scripts = MonoBehaviour.all.ToArray();
			foreach (MonoBehaviour mb in scripts)
				if (!mb.destroyed && !mb.started && mb.awoken && mb.isActiveAndEnabled) mb.CallStart();
			foreach (MonoBehaviour mb in scripts)
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) mb.Call("Update");
			Coroutine.ResumeAll();
			MonoBehaviour.RunInvokes();
			Coroutine.EndOfFrame();
			Object[] doomed = Object.pendingDestroys.ToArray();
			Object.pendingDestroys.Clear();
			foreach (Object o in doomed) Object.DestroyNow(o);
			SceneManager.LoadPending();
			Input.EndFrame();
		}

		/// <summary>Runs frames of dt until seconds have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 60)
		{
			int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < frames; i++) Frame(dt);
		}

		// ---- input: state for the next frame, OnMouse* messages at once ----
		public static void MouseDown(Vector2 screenPos)
		{
			Input.mousePosition = screenPos;
			Input.mouseDown = true;
			mouseTarget = HitObject(screenPos);
			if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}

		public static void MouseDrag(Vector2 screenPos)
		{
			Input.mousePosition = screenPos;
			if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
		}

		public static void MouseUp(Vector2 screenPos)
		{
			Input.mousePosition = screenPos;
			Input.mouseUp = true;
			GameObject target = mouseTarget;
			mouseTarget = null;
			if (target == null) return;
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}

		public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

		/// <summary>The object of the topmost active enabled collider under the point: smallest world z, then the latest created.</summary>
		static GameObject HitObject(Vector2 screenPos)
		{
			Camera cam = Camera.main;
			if (cam == null) return null;
			Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
			GameObject best = null;
			foreach (Collider2D c in Physics2D.OverlapPointAll(world))
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				GameObject g = c.gameObject;
				float z = g.transform.position.z;
				if (best == null || z < best.transform.position.z || (z == best.transform.position.z && g.GetInstanceID() > best.GetInstanceID())) best = g;
			}
			return best;
		}
	}
}
