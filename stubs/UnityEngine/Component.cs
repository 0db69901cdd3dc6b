// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine is not on this machine).

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>Something attached to a GameObject; forwards lookups and messages to it.</summary>
	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject => _go;
		public Transform transform => _go.transform;

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _go.SendMessageUpwards(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { _go.SendMessageUpwards(methodName, null, options); }
	}

	/// <summary>A component that can be switched on and off; scripts hear OnEnable/OnDisable.</summary>
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && _go != null && _go.activeInHierarchy)
					mb.Call(value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
	}
}
