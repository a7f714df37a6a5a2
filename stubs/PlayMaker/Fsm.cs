// Stand-in for PlayMaker's HutongGames.PlayMaker Fsm, FsmVariables and the Fsm* variable types: variables keep their values; Event records the event and calls the handlers of PlayMakerFSM.AddEventHandler.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		readonly PlayMakerFSM owner;
		FsmVariables variables = new FsmVariables();
		readonly List<string> events = new List<string>();

		internal Fsm(PlayMakerFSM owner)
		{
			this.owner = owner;
		}

		public FsmVariables Variables { get { return variables; } set { variables = value; } }

		// Stand-in only: every event sent to this FSM, oldest first, and the last one.
		public IList<string> Events { get { return events; } }

		public string LastEvent { get { return events.Count > 0 ? events[events.Count - 1] : null; } }

		/// <summary>
		/// Unlike PlayMaker, where the event fires a transition out of the active state, no state
		/// changes here; the event is appended to Events and the owner's matching handlers run
		/// before Event returns.
		/// </summary>
		public void Event(string fsmEventName)
		{
			events.Add(fsmEventName);
			owner.RaiseHandlers(fsmEventName);
		}
	}

	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> vars = new Dictionary<string, NamedVariable>();

		T Get<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable v;
			if (vars.TryGetValue(typeof(T).Name + "\n" + name, out v)) return (T)v;
			T made = new T { Name = name };
			vars[typeof(T).Name + "\n" + name] = made;
			return made;
		}

		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }

		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }

		public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }

		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

		public FsmTexture GetFsmTexture(string name) { return Get<FsmTexture>(name); }
	}

	public abstract class NamedVariable
	{
		public string Name { get; set; }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; } = "";
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
	}

	public class FsmObject : NamedVariable
	{
		public Object Value { get; set; }
	}

	public class FsmTexture : FsmObject
	{
		public new Texture Value { get { return base.Value as Texture; } set { base.Value = value; } }
	}
}
