using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Posts a form to a game-server page whose reply is an XML document and hands the parsed
/// document back. Sits on the "HttpRequesterManager" child of PublicManager beside
/// HttpRequester_ForStructure. An unreachable page or a reply that is not well-formed XML calls
/// the error handler instead.
/// </summary>
public class HttpRequester : MonoBehaviour
{
	public delegate void delegate_RecProc(XmlDocument xml);

	public delegate void delegate_ErrorHandler();

	public void Request_Form(string url, Dictionary<string, string> param, delegate_RecProc onReceive, delegate_ErrorHandler onError)
	{
		StartCoroutine(cor_Request_Form(url, param, onReceive, onError));
	}

	private IEnumerator cor_Request_Form(string url, Dictionary<string, string> param, delegate_RecProc onReceive, delegate_ErrorHandler onError)
	{
		WWW www = HttpRequester_ForStructure.PostForm(url, param);
		yield return www;

		if (www.error != null)
		{
			Debug.Log("HttpRequester: " + url + " : " + www.error);
			if (onError != null)
			{
				onError();
			}
			yield break;
		}

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		try
		{
			doc.LoadXml(www.text);
		}
		catch (XmlException e)
		{
			Debug.Log("HttpRequester: " + url + " : " + e.Message);
			if (onError != null)
			{
				onError();
			}
			yield break;
		}

		if (onReceive != null)
		{
			onReceive(doc);
		}
	}
}
