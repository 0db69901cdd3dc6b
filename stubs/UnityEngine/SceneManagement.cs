// Stand-in for UnityEngine.SceneManagement and UnityEngine.AsyncOperation (Unity engine is not on this machine).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		internal string _name;
		public string name => _name;
	}

	/// <summary>Scene loads run at the end of the frame: every object not DontDestroyOnLoad is destroyed, then sceneLoaded is raised.</summary>
	public static class SceneManager
	{
		internal static string activeName = "Launch";
		static readonly List<string> pending = new List<string>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { _name = activeName }; }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			pending.Add(sceneName);
			return new AsyncOperation();
		}

		internal static void LoadPending()
		{
			foreach (string scene in pending.ToArray())
			{
				pending.Remove(scene);
				foreach (GameObject g in GameObject.all.ToArray())
					if (g.transform.parent == null && !g.dontDestroy) Object.DestroyNow(g);
				activeName = scene;
				sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
			}
		}

		internal static void Clear(string scene)
		{
			pending.Clear();
			sceneLoaded = null;
			activeName = scene;
		}
	}
}
