// Stand-in for PlayMaker (Hutong Games) PlayMakerFSM: the graphs are scene data and are not rebuilt; events are recorded and handed to handlers the start registers per object name and event.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	static readonly Dictionary<string, List<Action<PlayMakerFSM>>> handlers = new Dictionary<string, List<Action<PlayMakerFSM>>>();

	Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null) fsm = new Fsm(this);
			return fsm;
		}
	}

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	// Stand-in only: what the missing graph does on that event, for every FSM on objects of that name.
	public static void AddEventHandler(string gameObjectName, string eventName, Action<PlayMakerFSM> handler)
	{
		string key = gameObjectName + "\n" + eventName;
		List<Action<PlayMakerFSM>> list;
		if (!handlers.TryGetValue(key, out list)) handlers[key] = list = new List<Action<PlayMakerFSM>>();
		list.Add(handler);
	}

	// Stand-in only (tests).
	public static void ClearEventHandlers()
	{
		handlers.Clear();
	}

	internal void RaiseHandlers(string eventName)
	{
		List<Action<PlayMakerFSM>> list;
		if (!handlers.TryGetValue(gameObject.name + "\n" + eventName, out list)) return;
		foreach (Action<PlayMakerFSM> h in list.ToArray()) h(this);
	}
}
