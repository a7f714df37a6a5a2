// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. EngineHost: the frame loop, lifecycle, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The headless host (stand-in-only API). A frame: Start for the behaviours not started yet, FixedUpdate, Update,
	/// the coroutines that may go on, LateUpdate, then the objects given to Destroy are destroyed and a scene asked
	/// for by Application.LoadLevelAsync is loaded. An exception from a callback or a coroutine step is logged with
	/// its stack trace and the frame goes on.
	/// </summary>
	public static class EngineHost
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<Object> s_DestroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<string, AsyncOperation>> s_SceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Callbacks = new Dictionary<(Type, string), MethodInfo>();
		private static string s_PersistentDataPath;
		private static double s_LastFrameTime;
		internal static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		internal static bool s_QuitRequested;
		[ThreadStatic] internal static GameObject s_Constructing;
		private static readonly System.Collections.Concurrent.ConcurrentQueue<string> s_Taps = new System.Collections.Concurrent.ConcurrentQueue<string>();
		private static Thread s_TapReader;

		/// <summary>When &gt; 0, each frame advances Time.time by this many seconds and Run does not sleep (tests).</summary>
		public static double FixedTimeStep { get; set; }

		/// <summary>Application.version.</summary>
		public static string Version { get; set; } = "1.0";

		/// <summary>Application.productName.</summary>
		public static string ProductName { get; set; } = "Game";

		/// <summary>The scene loaded last, null before any.</summary>
		public static string CurrentScene { get; private set; }

		/// <summary>
		/// Application.persistentDataPath: the environment variable GAME_PERSISTENT_DATA_PATH, else a folder under the
		/// user's local application data. Setting it makes PlayerPrefs read their file from the new place.
		/// </summary>
		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string fromEnv = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
					s_PersistentDataPath = !string.IsNullOrEmpty(fromEnv) ? fromEnv
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-headless", "persistent");
				}
				return s_PersistentDataPath;
			}
			set
			{
				s_PersistentDataPath = value;
				PlayerPrefs.Forget();
			}
		}

		/// <summary>The builder of a scene: it makes the scene's objects when the scene is loaded.</summary>
		public static void RegisterScene(string sceneName, Action build)
		{
			s_Scenes[sceneName] = build;
		}

		/// <summary>Loads a scene now: destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
		public static void LoadScene(string name)
		{
			LoadSceneNow(name);
		}

		/// <summary>A prefab asset: a GameObject outside the scene (not found, not updated, not destroyed by scene
		/// loads; its components get no callbacks). Instantiate gives a live copy.</summary>
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		public static void Frame()
		{
			AdvanceTime();

			string tap;
			while (s_Taps.TryDequeue(out tap)) DoTap(tap);

			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started || !IsLive(mb)) continue;
				mb.m_Started = true;
				object result = Call(mb, "Start");
				IEnumerator routine = result as IEnumerator;
				if (routine != null && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, routine, null);
			}

			CallAll("FixedUpdate");
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");

			while (s_DestroyQueue.Count > 0)
			{
				Object[] queued = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object obj in queued) DestroyNow(obj);
			}

			while (s_SceneLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_SceneLoads[0];
				s_SceneLoads.RemoveAt(0);
				LoadSceneNow(load.Key);
				load.Value.m_IsDone = true;
			}

			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		/// <summary>Frames until Application.Quit, paced to Application.targetFrameRate (60 when unset).</summary>
		public static void Run()
		{
			if (s_TapReader == null)
			{
				s_TapReader = new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) Tap(line); });
				s_TapReader.IsBackground = true;
				s_TapReader.Start();
			}
			while (!s_QuitRequested)
			{
				double start = s_Clock.Elapsed.TotalSeconds;
				Frame();
				Pace(start);
			}
		}

		/// <summary>Frames until done() is true (then true), or Application.Quit or timeoutSeconds of real time (then false).</summary>
		public static bool RunUntil(Func<bool> done, double timeoutSeconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				if (done()) return true;
				if (s_QuitRequested || watch.Elapsed.TotalSeconds >= timeoutSeconds) return false;
				double start = s_Clock.Elapsed.TotalSeconds;
				Frame();
				Pace(start);
			}
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy), forgets scenes, loads, time and the PlayerPrefs read.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if ((object)go.transform.parent == null) DestroyNow(go);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_SceneLoads.Clear();
			s_Scenes.Clear();
			s_Taps.Clear();
			s_QuitRequested = false;
			CurrentScene = null;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			s_Clock.Restart();
			s_LastFrameTime = 0;
			PlayerPrefs.Forget();
		}

		private static void Pace(double frameStart)
		{
			if (FixedTimeStep > 0) return;
			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			double left = 1.0 / fps - (s_Clock.Elapsed.TotalSeconds - frameStart);
			if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
		}

		private static void AdvanceTime()
		{
			double now = s_Clock.Elapsed.TotalSeconds;
			float step = FixedTimeStep > 0 ? (float)FixedTimeStep : (float)Math.Min(now - s_LastFrameTime, 1.0 / 3.0);
			s_LastFrameTime = now;
			Time.frameCount++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
		}

		// ---- taps ----

		/// <summary>
		/// No touch screen: a tap is a line "object Method [value]" (object by name or path), done at the start of the
		/// next frame as the button would: GameObject.Find(object).SendMessage(Method[, value], DontRequireReceiver).
		/// Run reads these lines from standard input.
		/// </summary>
		public static void Tap(string line)
		{
			s_Taps.Enqueue(line);
		}

		/// <summary>Typed lines that are not taps: the first word names the command, the rest is its argument (the start's "look").</summary>
		public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();

		private static void DoTap(string line)
		{
			string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
			Action<string> command;
			if (parts.Length > 0 && Commands.TryGetValue(parts[0], out command))
			{
				command(line.Trim().Substring(parts[0].Length).Trim());
				return;
			}
			if (parts.Length < 2) return;
			GameObject go = GameObject.Find(parts[0]);
			object value = (object)go != null && parts.Length == 3 ? TapValue(go, parts[1], parts[2]) : null;
			if ((object)go == null) Debug.Log("Tap: no active object named '" + parts[0] + "'");
			else if (parts.Length == 2) go.SendMessage(parts[1], SendMessageOptions.DontRequireReceiver);
			else if (value == null) Debug.Log("Tap: no active object named '" + parts[2] + "'");
			else go.SendMessage(parts[1], value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>A typed value in the type of the receiver's parameter: a number as a number, a path as that object (as a button passes itself; null when there is none).</summary>
		private static object TapValue(GameObject go, string methodName, string value)
		{
			foreach (Component c in go.m_Components)
			{
				MethodInfo method = c is MonoBehaviour ? FindMethod(c.GetType(), methodName, null, true) : null;
				if (method == null || method.GetParameters().Length != 1) continue;
				Type type = method.GetParameters()[0].ParameterType;
				if (type == typeof(string)) return value;
				if (type == typeof(GameObject)) return GameObject.Find(value);
				if (typeof(Component).IsAssignableFrom(type))
				{
					GameObject target = GameObject.Find(value);
					return target == null ? null : target.GetComponent(type);
				}
				try
				{
					return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					return value;
				}
			}
			return value;
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		/// <summary>Live GameObjects of the scene (prefab assets left out), in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				GameObject go = s_Objects[i];
				if (!go.m_Destroyed && !go.IsAsset) yield return go;
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && (object)go.GetComponent(required) == null) AddComponent(go, required, lifecycle);
				}
			}
			return CreateComponent(go, type, lifecycle);
		}

		private static Component CreateComponent(GameObject go, Type type, bool lifecycle)
		{
			GameObject previous = s_Constructing;
			s_Constructing = go;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			finally
			{
				s_Constructing = previous;
			}
			component.m_GameObject = go;
			go.m_Components.Add(component);
			MonoBehaviour mb = component as MonoBehaviour;
			if (lifecycle && mb != null && !go.IsAsset && go.activeInHierarchy) Awaken(mb);
			return component;
		}

		private static void Awaken(MonoBehaviour mb)
		{
			mb.m_Awoken = true;
			s_Behaviours.Add(mb);
			Call(mb, "Awake");
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		/// <summary>After a change of activeSelf or parent: Awake/OnEnable or OnDisable down the subtree as it turned.</summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active == wasActive || go.IsAsset) return;
			Walk(go, active, true);
		}

		private static void Walk(GameObject go, bool activate, bool top)
		{
			if ((!top && !go.m_ActiveSelf) || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (activate)
				{
					if (!go.activeInHierarchy) return;
					if (!mb.m_Awoken) Awaken(mb);
					else if (mb.m_Enabled) Call(mb, "OnEnable");
				}
				else
				{
					if (go.activeInHierarchy) return;
					StopCoroutines(mb, co => true);
					if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) Walk(child.m_GameObject, activate, false);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_Enabled == value) return;
			b.m_Enabled = value;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			Call(mb, value ? "OnEnable" : "OnDisable");
		}

		internal static void QueueDestroy(Object obj)
		{
			s_DestroyQueue.Add(obj);
		}

		/// <summary>Destroys now: OnDisable and OnDestroy for the behaviours that were awake, then the object is null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
				{
					bool active = g.activeInHierarchy;
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Awoken && mb.m_Enabled && active && !mb.m_Destroyed) Call(mb, "OnDisable");
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
				}
				go.transform.Detach();
				return;
			}
			Component component = obj as Component;
			if ((object)component != null)
			{
				MonoBehaviour mb = component as MonoBehaviour;
				if (mb != null && mb.m_Awoken)
				{
					if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				component.m_Destroyed = true;
				component.m_GameObject.m_Components.Remove(component);
				return;
			}
			obj.m_Destroyed = true;
		}

		private static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children) CollectTree(child.m_GameObject, tree);
		}

		// ---- scenes ----

		internal static AsyncOperation QueueSceneLoad(string name)
		{
			AsyncOperation op = new AsyncOperation();
			s_SceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		private static void LoadSceneNow(string name)
		{
			Action build;
			if (!s_Scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAssetRoot) DestroyNow(go);
			}
			CurrentScene = name;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// ---- callbacks and messages ----

		private static bool IsLive(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
		}

		private static void CallAll(string message)
		{
			int count = s_Behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && IsLive(mb)) Call(mb, message);
			}
		}

		/// <summary>Calls the parameterless method of that name (any visibility) if the behaviour has one.</summary>
		private static object Call(MonoBehaviour mb, string message)
		{
			Type type = mb.GetType();
			(Type, string) key = (type, message);
			MethodInfo method;
			if (!s_Callbacks.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (method != null) break;
				}
				s_Callbacks[key] = method;
			}
			if (method == null) return null;
			try
			{
				return method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// A method by name (any visibility, nearest class first) with no parameter or one that takes the value;
		/// with anyArity, the first one of that name with at most one parameter.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, object value, bool anyArity)
		{
			MethodInfo withValue = null, withoutValue = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && withoutValue == null) withoutValue = m;
					else if (ps.Length == 1 && withValue == null
						&& (anyArity || (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) withValue = m;
				}
				if (withValue != null || withoutValue != null) break;
			}
			if (value != null) return withValue ?? withoutValue;
			return withoutValue ?? withValue;
		}

		/// <summary>
		/// Calls the method of that name on every MonoBehaviour of an active object (disabled ones too); a method
		/// that gives an IEnumerator runs as a coroutine.
		/// </summary>
		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					MethodInfo method = FindMethod(mb.GetType(), methodName, value, false);
					if (method == null)
					{
						if (FindMethod(mb.GetType(), methodName, value, true) != null)
						{
							received = true;
							Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name
								+ ": the function does not take " + (value == null ? "null" : "a value of type " + value.GetType().Name));
						}
						continue;
					}
					received = true;
					try
					{
						object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { value });
						IEnumerator routine = result as IEnumerator;
						if (routine != null) StartCoroutine(mb, routine, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && which(co)) co.m_Done = true;
			}
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		private static void Step(Coroutine co)
		{
			object current;
			try
			{
				if (!co.m_Routine.MoveNext())
				{
					Finish(co);
					return;
				}
				current = co.m_Routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(co);
				return;
			}
			if (co.m_Done) return;
			co.m_YieldFrame = Time.frameCount;
			co.m_Wait = current;
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null) co.m_ResumeTime = Time.time + seconds.m_Seconds;
			IEnumerator nested = current as IEnumerator;
			if (nested != null && !(current is CustomYieldInstruction)) co.m_Wait = StartCoroutine(co.m_Owner, nested, null);
			Coroutine waitFor = co.m_Wait as Coroutine;
			if (waitFor != null)
			{
				if (waitFor.m_Done) co.m_Wait = null;
				else waitFor.m_Waiter = co;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.m_Done = true;
			Coroutine waiter = co.m_Waiter;
			if (waiter != null && !waiter.m_Done && ReferenceEquals(waiter.m_Wait, co)) Step(waiter);
		}

		private static void RunCoroutines()
		{
			int count = s_Coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = s_Coroutines[i];
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co)) Step(co);
			}
		}

		private static bool Ready(Coroutine co)
		{
			object wait = co.m_Wait;
			if (wait is Coroutine) return ((Coroutine)wait).m_Done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (Time.frameCount <= co.m_YieldFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= co.m_ResumeTime;
			CustomYieldInstruction custom = wait as CustomYieldInstruction;
			if (custom != null)
			{
				try
				{
					return !custom.keepWaiting;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					return true;
				}
			}
			return true;
		}

		// ---- Instantiate ----

		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children and components; field values are
		/// copied, and references to objects inside the copied tree point at their copies. The copy is named
		/// "&lt;name&gt;(Clone)", lives in the scene and gets Awake/OnEnable if active. Other objects are copied field by field.
		/// </summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component) source = ((Component)original).m_GameObject;
			if ((object)source == null)
			{
				Object copy = original.CloneMemberwise();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component c in sources) CopyFields(c, map[c], typeof(Component), map);
			root.transform.localScale = source.transform.localScale;
			root.transform.position = place ? position : source.transform.position;
			root.transform.rotation = place ? rotation : source.transform.rotation;
			if (root.activeInHierarchy) Walk(root, true, true);
			return original is GameObject ? root : (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			if ((object)parent != null) copy.transform.Attach(parent);
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = CreateComponent(copy, c.GetType(), false);
				if ((object)cc == null) continue;
				if (c is Behaviour) ((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = cc;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.m_Children) CloneTree(child.m_GameObject, copy.transform, map, sources);
			return copy;
		}

		/// <summary>Copies the instance fields declared below stopAt, except readonly and [NonSerialized] ones.</summary>
		private static void CopyFields(object source, object target, Type stopAt, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != stopAt && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object value;
					if (CopyValue(f.GetValue(source), map, out value)) f.SetValue(target, value);
				}
			}
		}

		/// <summary>
		/// The value as Unity's copy would hold it: engine objects remapped into the copy, arrays, lists and
		/// [Serializable] classes copied deep, plain values as they are. False for what Unity does not copy
		/// (delegates, dictionaries and other classes), which keep the new component's own value.
		/// </summary>
		private static bool CopyValue(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string) return true;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				object mapped;
				if (map.TryGetValue(obj, out mapped)) copy = mapped;
				return true;
			}
			Type type = value.GetType();
			if (type.IsValueType) return true;
			if (value is Delegate) return false;
			object done;
			if (map.TryGetValue(value, out done))
			{
				copy = done;
				return true;
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1) return false;
				Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = newArray;
				for (int i = 0; i < array.Length; i++)
				{
					object item;
					newArray.SetValue(CopyValue(array.GetValue(i), map, out item) ? item : array.GetValue(i), i);
				}
				copy = newArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object element in (IList)value)
				{
					object item;
					list.Add(CopyValue(element, map, out item) ? item : element);
				}
				copy = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
			{
				object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				map[value] = instance;
				CopyFields(value, instance, typeof(object), map);
				copy = instance;
				return true;
			}
			return false;
		}
	}
}
