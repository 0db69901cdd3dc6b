// Stand-in for UnityEngine.Time, Debug, Input, KeyCode, Screen and the inspector attributes (Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		public static float time => (float)timeD;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	/// <summary>Writes to the console; errors and exceptions are also kept in Player.errors.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Player.errors.Add(Convert.ToString(message)); Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Player.errors.Add(exception.ToString()); Console.Error.WriteLine(exception); }
	}

	public enum KeyCode { Escape = 27 }

	/// <summary>Mouse and key state of the current frame, set by the host through Player.</summary>
	public static class Input
	{
		internal static bool mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void EndFrame() { mouseDown = mouseUp = false; keysUp.Clear(); }
		internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; multiTouchEnabled = true; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public class PropertyAttribute : Attribute { }

	// Inspector marks only: nothing reads what they say.
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

	/// <summary>AddComponent adds the required components first (a RectTransform replaces the Transform).</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
