// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Component, Behaviour, MonoBehaviour (coroutines).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public Component()
		{
			// Set before the subclass constructor body runs, as AddComponent makes it.
			m_GameObject = EngineHost.s_Constructing;
		}

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.name : base.GetName(); }

		internal override void SetName(string value)
		{
			if ((object)m_GameObject != null) m_GameObject.name = value;
			else base.SetName(value);
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
	}

	/// <summary>
	/// Unlike Unity's Behaviour, this stub has no isActiveAndEnabled property.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Turning it on or off calls OnEnable / OnDisable when the object is active.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { EngineHost.SetEnabled(this, value); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>Calls the named method (any visibility) and runs the IEnumerator it gives; StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			MethodInfo method = EngineHost.FindMethod(GetType(), methodName, value, true);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object result;
			try
			{
				result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine == null) return null;
			return EngineHost.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			EngineHost.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutines(this, c => ReferenceEquals(c.m_Routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineHost.StopCoroutines(this, c => ReferenceEquals(c, routine));
		}

		public void StopAllCoroutines()
		{
			EngineHost.StopCoroutines(this, c => true);
		}
	}
}
