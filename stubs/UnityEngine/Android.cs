// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Android JNI bridge: no Android here, so each call is logged and gives the default value.
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			Debug.Log("AndroidJNI.AttachCurrentThread(): no Android here");
			return 0;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal string m_ClassName;

		internal AndroidJavaObject() { }

		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("AndroidJavaObject.GetStatic(" + m_ClassName + "." + fieldName + "): no Android here");
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject.Call(" + m_ClassName + "." + methodName + ", " + (args == null ? 0 : args.Length) + " args): no Android here");
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			m_ClassName = className;
			Debug.Log("new AndroidJavaClass(" + className + "): no Android here");
		}
	}
}
