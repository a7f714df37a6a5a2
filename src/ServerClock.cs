using System;
using System.Collections.Generic;

/// <summary>
/// The server's "now". The first GetInstance asks the game server for its time
/// (ajax_GetServerTime) and keeps the difference to the device clock; until that reply has come,
/// IsSynced is false and Now is the device time. A failed request is sent again by the next
/// GetInstance while not synced.
/// </summary>
public class ServerClock
{
	private static ServerClock instance;

	private TimeSpan offset = TimeSpan.Zero;
	private bool synced = false;
	private bool requesting = false;

	public static ServerClock GetInstance()
	{
		if (instance == null)
		{
			instance = new ServerClock();
		}
		if (!instance.synced)
		{
			instance.RequestServerTime();
		}
		return instance;
	}

	public bool IsSynced
	{
		get { return synced; }
	}

	public DateTime Now
	{
		get { return DateTime.Now + offset; }
	}

	private void RequestServerTime()
	{
		if (requesting || PublicManager.m_HttpRequester == null)
		{
			return;
		}

		requesting = true;
		string url = Memory.Instance.serverUrl + "/ajax_GetServerTime.aspx";
		PublicManager.m_HttpRequester.Request_For_Structured<GetServerTimeResult>(url, new Dictionary<string, string>(), SetServerTime, Fail_Connect);
	}

	private void SetServerTime(GetServerTimeResult result)
	{
		offset = result.server_datetime - DateTime.Now;
		synced = true;
		requesting = false;
	}

	private void Fail_Connect(int result, string message)
	{
		requesting = false;
	}
}
