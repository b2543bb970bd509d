// Stand-in for the Unity engine (UnityEngine): the host side, which the real engine hides.
// It holds the scene, runs the frame loop (Awake, Start, FixedUpdate, physics step, Update,
// destroys, level load), loads levels through registered builders and keeps assets and
// Resources paths. Not part of the real engine's API.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static bool inFrame;

		internal static float levelStartTime;
		internal static float now;
		internal static string levelName = "";

		// Set by Application.Quit, for the host to read.
		public static bool QuitRequested;

		public static int FrameCount { get; private set; }

		// Clears the scene, levels, assets, prefs, input and time, as a fresh start of the game.
		public static void Reset()
		{
			ClearScene();
			levels.Clear();
			resources.Clear();
			pendingLevel = null;
			inFrame = false;
			now = 0f;
			levelStartTime = 0f;
			levelName = "";
			FrameCount = 0;
			QuitRequested = false;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.values.Clear();
			HeyzapAds.Started = false;
			HZInterstitialAd.Shows = 0;
			Input.Clear();
			Application.platform = RuntimePlatform.Android;
			Application.systemLanguage = SystemLanguage.English;
			QualitySettings.level = 3;
			RenderSettings.fog = false;
			RenderSettings.fogColor = Color.gray;
			RenderSettings.fogStartDistance = 0f;
			RenderSettings.fogEndDistance = 300f;
			Graphics.LastMaterial = null;
			Random.InitState(12345);
		}

		public static void RegisterLevel(string name, Action builder)
		{
			levels[name] = builder;
		}

		// Loads a level now: the scene's objects go and the level's builder runs. Its objects
		// get Awake on the next frame.
		public static void LoadLevel(string name)
		{
			ClearScene();
			levelName = name;
			levelStartTime = now;
			Action builder;
			if (levels.TryGetValue(name, out builder)) builder();
		}

		// The scene's objects go, with their pending destroys and loads.
		static void ClearScene()
		{
			foreach (GameObject go in scene.ToArray()) Kill(go);
			scene.Clear();
			timedDestroys.Clear();
			loads.Clear();
		}

		// Keeps a built tree out of the scene as an asset (a prefab): not found, no messages.
		public static GameObject MakeAsset(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren(typeof(Transform), true))
			{
				t.gameObject.isAsset = true;
				scene.Remove(t.gameObject);
			}
			return root;
		}

		public static void AddResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		internal static Object LoadResource(string path, Type type)
		{
			Object o;
			if (resources.TryGetValue(path, out o) && (type == null || type.IsInstanceOfType(o))) return o;
			return null;
		}

		// Steps the frame loop; each frame advances time by a fixed 0.02 s.
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		// Steps until the condition holds, at most maxFrames; returns whether it held.
		public static bool StepUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		static void Frame()
		{
			inFrame = true;
			AwakeNew();
			bool more = true;
			while (more)
			{
				more = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.awoken && !b.started && b.enabled && Live(b))
					{
						b.started = true;
						Call(b, "Start");
						more = true;
					}
				}
			}
			foreach (MonoBehaviour b in Behaviours()) if (Ready(b)) Call(b, "FixedUpdate");
			PhysicsStep();
			foreach (MonoBehaviour b in Behaviours()) if (Ready(b)) Call(b, "Update");
			now += Time.fixedDeltaTime;
			FrameCount++;
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.progress = Mathf.Min(1f, op.progress + 0.1f);
				if (op.progress >= 1f && !op.isDone)
				{
					op.isDone = true;
					pendingLevel = op.level;
				}
			}
			foreach (KeyValuePair<Object, float> d in timedDestroys.ToArray())
			{
				if (d.Value <= now + 1e-4f)
				{
					timedDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			inFrame = false;
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				LoadLevel(name);
			}
		}

		static bool Live(Component c)
		{
			return !c.destroyed && !c.gameObject.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy;
		}

		static bool Ready(MonoBehaviour b)
		{
			return b.started && b.enabled && Live(b);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in scene.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null) list.Add(b);
				}
			}
			return list;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return scene.ToArray();
		}

		internal static void AddToScene(GameObject go)
		{
			scene.Add(go);
		}

		// During a frame, new and newly active behaviours get Awake at once; outside a frame, on
		// the next frame, after the host has set their fields.
		internal static void AwakeNew()
		{
			if (!inFrame) return;
			bool more = true;
			while (more)
			{
				more = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (!b.awoken && Live(b))
					{
						b.awoken = true;
						Call(b, "Awake");
						more = true;
					}
				}
			}
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && (m.GetParameters().Length == args || (args > 0 && m.GetParameters().Length == 0)))
					{
						if (found == null || m.GetParameters().Length == args) found = m;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Calls the method, private or not, on every behaviour of an active object: the host
		// delivers OnClick, OnPress, OnTriggerEnter, OnCollisionEnter and OnRenderImage so.
		public static void Send(GameObject go, string method, params object[] args)
		{
			if (go == null || !go.activeInHierarchy || go.isAsset) return;
			bool outside = !inFrame;
			inFrame = true;
			try
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed) Call(b, method, args);
				}
			}
			finally
			{
				if (outside) inFrame = false;
			}
		}

		internal static void PhysicsStep()
		{
			float dt = Time.fixedDeltaTime;
			foreach (GameObject go in scene.ToArray())
			{
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null && go.activeInHierarchy)
				{
					go.transform.position += rb.velocity * dt;
					rb.velocity *= Mathf.Max(0f, 1f - rb.drag * dt);
				}
			}
		}

		internal static void AddLoad(AsyncOperation op)
		{
			loads.Add(op);
		}

		internal static void RequestLevel(string name)
		{
			pendingLevel = name;
		}

		// ---------- destroying ----------

		internal static void DestroyLater(Object obj, float t)
		{
			if (obj == null) return;
			timedDestroys.Add(new KeyValuePair<Object, float>(obj, now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.Detach();
				Kill(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform) DestroyNow(c.gameObject);
				else
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				return;
			}
			obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			scene.Remove(go);
		}

		// ---------- Instantiate ----------

		// Clones a GameObject (or a component's GameObject, returning the matching component of
		// the clone) with children and components; references into the original tree point into
		// the clone.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject;
			Component comp = original as Component;
			if (comp != null) src = comp.gameObject;
			if (src == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new Same());
			GameObject copy = CopyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			else copy.transform.position = src.transform.position;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			else copy.transform.rotation = src.transform.rotation;
			copy.transform.localScale = src.transform.localScale;
			AwakeNew();
			if (comp != null) return map[comp];
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
			{
				go.transform.SetParent(parent);
				go.transform.localPosition = src.transform.localPosition;
				go.transform.localRotation = src.transform.localRotation;
				go.transform.localScale = src.transform.localScale;
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
			to.OnCloned();
		}

		// As the engine's serializer does, a new component's public arrays start empty and its
		// public strings start as "".
		internal static void InitSerialized(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null) continue;
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType == typeof(string)) f.SetValue(c, "");
				}
			}
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Arrays and plain serializable classes are copied, as the engine does; references into
		// the cloned tree are remapped.
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			Type t = v.GetType();
			if (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace == null)
			{
				object copy = memberwise.Invoke(v, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					f.SetValue(copy, CopyValue(f.GetValue(v), map));
				}
				return copy;
			}
			return v;
		}

		class Same : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
