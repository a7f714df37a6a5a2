/*
 * Queues display actions and runs them one at a time, holding later ones until SetMessageBoxClosed
 * clears IsShown. GetInstance finds or creates the persistent GameObject "_MessageBoxBroker" that
 * carries the broker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System; //Action

public sealed class MessageBoxBroker : MonoBehaviour
{
	private object lockObject = new object();
	public bool IsShown { get; private set; }

	public void SetMessageBoxClosed()
	{
		lock ( lockObject )
		{
			IsShown = false;
		}
	}

	private Queue<Action> queue;

	public static MessageBoxBroker GetInstance()
	{
		var obj = GameObject.Find( "_MessageBoxBroker" );
		if( obj == null )
		{
			obj = new GameObject( "_MessageBoxBroker" );
			return obj.AddComponent<MessageBoxBroker>();
		}
		return obj.GetComponent<MessageBoxBroker>() ;
	}

	public void SetMessageBoxShow( Action onShowAction )
	{
		this.queue.Enqueue ( onShowAction );
	}

	void Start()
	{

	}

	void Update()
	{
		if ( this.queue.Count > 0 )
		{
			if ( this.IsShown == false )
			{
				// IsShown is set before the action runs, so an action that closes its box at once
				// frees the slot for the next one.
				this.IsShown = true;
				Action action = this.queue.Dequeue();
				action();
			}
		}
	}
	void OnEnable()
	{
		GameObject.DontDestroyOnLoad ( this.gameObject );
		this.queue = new Queue<Action>();
	}

	void OnDisable()
	{

	}
}
