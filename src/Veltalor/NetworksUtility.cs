/*
 * Prefixes arg_URL with Memory.Instance.serverUrl and "/", pairs arg_Params into form fields as
 * key then value, and passes them with both callbacks to Request_For_Structured.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Veltalor
{
	public class NetworksUtility : MonoBehaviour
	{
		public static void QueryToServer<Result>(string arg_URL, HttpRequester_ForStructure.Response_Success_Function<Result> arg_Complete, HttpRequester_ForStructure.Response_Error_Function arg_Failed, params string[] arg_Params)
		{
			arg_URL = Memory.Instance.serverUrl + "/" + arg_URL;

			Dictionary<string, string> parameterList = new Dictionary<string,string>();
			// Reads the parameters in pairs and ignores an odd trailing one: ("id", "7", "type")
			// sends only id=7. A repeated key makes Dictionary.Add throw.
			for(int i = 0; i < arg_Params.Length / 2; i++)
			{
				int origin = i * 2;
				parameterList.Add(arg_Params[origin], arg_Params[origin + 1]);
			}

			PublicManager.m_HttpRequester.Request_For_Structured(
				arg_URL,
				parameterList,
				arg_Complete,
				arg_Failed
				);
		}
	}
}
