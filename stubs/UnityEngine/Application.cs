// Stand-in for the Unity engine (UnityEngine): application, time, input, prefs, settings.
// Values the host may set are plain static members.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English,
		Russian,
		German,
		French,
		Unknown
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		WindowsEditor,
		WindowsPlayer,
		LinuxPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static string loadedLevelName
		{
			get { return Engine.levelName; }
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name);
		}

		// The operation's progress rises to 1 over some frames; then the level loads.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.level = name;
			Engine.AddLoad(op);
			return op;
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public class AsyncOperation
	{
		internal string level;
		public float progress;
		public bool isDone;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Engine.LoadResource(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return Engine.LoadResource(path, systemTypeInstance);
		}

		/// <summary>
		/// Unloads nothing and returns an operation already done, unlike Unity, which frees unused
		/// assets over time.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { progress = 1f, isDone = true };
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class QualitySettings
	{
		internal static int level = 3;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = index;
		}
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}

	public static class Time
	{
		/// <summary>
		/// Always the fixed 0.02 s step, unlike Unity, where deltaTime is the length of the last
		/// frame outside FixedUpdate.
		/// </summary>
		public static float deltaTime
		{
			get { return fixedDeltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float timeSinceLevelLoad
		{
			get { return Engine.now - Engine.levelStartTime; }
		}

		/// <summary>
		/// Simulated seconds, advanced 0.02 per stepped frame, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return Engine.now; }
		}
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public enum KeyCode
	{
		None,
		W,
		A,
		S,
		D,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow
	}

	// What the host set, else zero or false.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static readonly HashSet<string> buttonsDown = new HashSet<string>();

		internal static void Clear()
		{
			touches = new Touch[0];
			acceleration = Vector3.zero;
			keys.Clear();
			keysUp.Clear();
			axes.Clear();
			buttons.Clear();
			buttonsDown.Clear();
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		/// <summary>
		/// Gives the same value as GetAxis; neither smooths here, whereas Unity's GetAxis smooths
		/// keyboard axes.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonsDown.Contains(buttonName);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
