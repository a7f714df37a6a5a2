using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Posts a form to a game-server page and hands the JSON reply back as a typed object whose public
/// fields carry the reply's keys. Sits on the "HttpRequesterManager" child of PublicManager.
/// The reply's own result code is not inspected here: every success handler checks it itself, so
/// the error delegate is called only when the page cannot be reached or its reply cannot be read.
/// </summary>
public class HttpRequester_ForStructure : MonoBehaviour
{
	public delegate void Response_Success_Function<T>(T result);

	public delegate void Response_Error_Function(int result, string message);

	/// <summary>
	/// Codes given to the error delegate for failures that happen on this side of the wire.
	/// </summary>
	public const int ERROR_CONNECTION = -100;
	public const int ERROR_PARSE = -101;

	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
	{
		IncludeFields = true,
	};

	private class NoneDataReply
	{
		public int result;
		public string message;
	}

	public void Request_For_Structured<T>(string url, Dictionary<string, string> param, Response_Success_Function<T> onSuccess, Response_Error_Function onError)
	{
		StartCoroutine(cor_Request_For_Structured<T>(url, param, onSuccess, onError));
	}

	public void Request_None_Data(string url, Dictionary<string, string> param, Response_Error_Function onResult)
	{
		StartCoroutine(cor_Request_None_Data(url, param, onResult));
	}

	/// <summary>The page at url asked with param as its form fields (a null value sent as "").</summary>
	internal static WWW PostForm(string url, Dictionary<string, string> param)
	{
		WWWForm form = new WWWForm();
		if (param != null)
		{
			foreach (KeyValuePair<string, string> pair in param)
			{
				form.AddField(pair.Key, pair.Value ?? "");
			}
		}
		return new WWW(url, form);
	}

	private IEnumerator cor_Request_For_Structured<T>(string url, Dictionary<string, string> param, Response_Success_Function<T> onSuccess, Response_Error_Function onError)
	{
		WWW www = PostForm(url, param);
		yield return www;

		if (www.error != null)
		{
			Debug.Log("HttpRequester_ForStructure: " + url + " : " + www.error);
			if (onError != null)
			{
				onError(ERROR_CONNECTION, www.error);
			}
			yield break;
		}

		T reply;
		try
		{
			reply = JsonSerializer.Deserialize<T>(www.text, jsonOptions);
		}
		catch (Exception e)
		{
			Debug.Log("HttpRequester_ForStructure: " + url + " : " + e.Message);
			if (onError != null)
			{
				onError(ERROR_PARSE, e.Message);
			}
			yield break;
		}

		if (onSuccess != null)
		{
			onSuccess(reply);
		}
	}

	private IEnumerator cor_Request_None_Data(string url, Dictionary<string, string> param, Response_Error_Function onResult)
	{
		WWW www = PostForm(url, param);
		yield return www;

		int result;
		string message;
		if (www.error != null)
		{
			result = ERROR_CONNECTION;
			message = www.error;
		}
		else
		{
			try
			{
				NoneDataReply reply = JsonSerializer.Deserialize<NoneDataReply>(www.text, jsonOptions);
				result = reply.result;
				message = reply.message;
			}
			catch (Exception e)
			{
				result = ERROR_PARSE;
				message = e.Message;
			}
		}

		if (onResult != null)
		{
			onResult(result, message);
		}
	}
}
