/*
 * Compares a remote XML version file with a current version string and reports an integer code
 * through a callback. Each public method starts a coroutine that downloads the file with a random
 * query key. The coroutine then reads the value attribute of the first version element.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class VersionChecker : MonoBehaviour
{
	public delegate void delegate_Result(int arg_Result);

	public delegate void delegate_ConResult(int arg_Result, string arg_Version);

	/// <summary>
	/// Fixed at "Android" and used as a path segment in the version URL.
	/// </summary>
	private string diviceType = "Android";

	public void IsAvailableVersion(string arg_CurrentVersion, delegate_Result arg_del_Result)
	{
		string arg_BaseUrl = string.Format("{0}/{1}/{2}/{3}/", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, diviceType, Memory.Instance.Check_Version_folder);
		StartCoroutine(cor_IsAvailableVersion(arg_BaseUrl, arg_CurrentVersion, arg_del_Result));
	}

	private IEnumerator cor_IsAvailableVersion(string arg_BaseUrl, string arg_CurrentVersion, delegate_Result arg_del_Result)
	{
		// The random key changes the URL on each request, for example Version.cfg?key=4821, so a
		// cached copy is not reused.
		WWW www_Version = new WWW(arg_BaseUrl + "Version.cfg" + "?key=" + UnityEngine.Random.Range(0, 10000));
		yield return www_Version;
		if (www_Version.error == null)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, the parser does not fetch external resources such as DTDs while
			// loading the text.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(www_Version.text);
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//version");
			string value = xmlNodeList.Item(0).Attributes.GetNamedItem("value").Value;
			// "0" maps to 2 and "1" maps to 3, and both are tested before the match. So a current
			// version of "1" still yields 3, "1.2.0" against "1.2.0" yields 1, and any other value
			// or a download error yields 0.
			if (value.Equals("0"))
			{
				arg_del_Result(2);
			}
			else if (value.Equals("1"))
			{
				arg_del_Result(3);
			}
			else if (arg_CurrentVersion.Equals(value))
			{
				arg_del_Result(1);
			}
			else
			{
				arg_del_Result(0);
			}
		}
		else
		{
			arg_del_Result(0);
		}
	}

	public void IsAvailableConVersion(string arg_BaseUrl, string arg_cfg, string arg_CurrentVersion, delegate_ConResult arg_del_Result)
	{
		StartCoroutine(cor_IsAvailableConVersion(arg_BaseUrl, arg_cfg, arg_CurrentVersion, arg_del_Result));
	}

	private IEnumerator cor_IsAvailableConVersion(string arg_BaseUrl, string arg_cfg, string arg_CurrentVersion, delegate_ConResult arg_del_Result)
	{
		// Unlike the other check, arg_BaseUrl must already end with a separator because no slash is
		// inserted before arg_cfg.
		string set_url = string.Format("{0}{1}?key={2}", arg_BaseUrl, arg_cfg, UnityEngine.Random.Range(0, 1000000000));
		WWW www_Version = new WWW(set_url);
		yield return www_Version;
		if (www_Version.error == null)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(www_Version.text);
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//version");
			string value = xmlNodeList.Item(0).Attributes.GetNamedItem("value").Value;
			// The file's value is passed back with the code: 1 on a match and 0 on a mismatch. A
			// download error gives 2 with a null version.
			if (arg_CurrentVersion.Equals(value))
			{
				arg_del_Result(1, value);
			}
			else
			{
				arg_del_Result(0, value);
			}
		}
		else
		{
			arg_del_Result(2, null);
		}
	}
}
