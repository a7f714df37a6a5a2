// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. GameObject (components, active state, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		private readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		// True for a prefab asset (from an asset bundle or EngineHost.CreatePrefab): outside every scene, never awake.
		internal bool m_IsAssetRoot;

		public GameObject() : this("New Game Object", false) { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAssetRoot = asset;
			m_Transform = new Transform(this);
			m_Components.Add(m_Transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, whose setter throws a
		/// UnityException for a tag not defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		/// <summary>Part of a prefab asset rather than of the scene.</summary>
		internal bool IsAsset { get { return m_Transform.root.m_GameObject.m_IsAssetRoot; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			EngineHost.ActiveChanged(this, wasActive);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		/// <summary>This object's component, else the first one found depth first among active children.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && c is T) result.Add((T)(object)c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				CollectInChildren(child.m_GameObject, includeInactive, result);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineHost.AddComponent(this, componentType, true);
		}

		/// <summary>
		/// An active object of the scene by name; a name with '/' is a path of names down the hierarchy (a leading '/'
		/// means the first name is a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			string last = path[path.Length - 1];
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.name != last || !go.activeInHierarchy) continue;
				Transform t = go.m_Transform;
				int i = path.Length - 2;
				for (; i >= (fromRoot ? 1 : 0); i--)
				{
					t = t.m_Parent;
					if ((object)t == null || t.m_GameObject.name != path[i]) break;
				}
				if (i >= (fromRoot ? 1 : 0)) continue;
				if (fromRoot && (object)t.m_Parent != null) continue;
				return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that no object carries, defined or not, gives an empty array in this stub, unlike
		/// Unity, which throws a UnityException when the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy) result.Add(go);
			}
			return result.ToArray();
		}

		public void SendMessage(string methodName)
		{
			EngineHost.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineHost.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineHost.SendMessage(this, methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineHost.SendMessage(this, methodName, value, options);
		}
	}
}
