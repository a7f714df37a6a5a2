/*
 * Downloads asset bundles listed in a server XML update list into Application.persistentDataPath,
 * keeping a local copy of the list so only new or changed entries are fetched. The caller sets
 * paths, progress callbacks and a state observer, then calls Start_Update. That runs
 * Initialize_UpdateList, which fetches the server list, compares each file node's name and version
 * with the local list, drops stale local entries, saves, and starts Process_UpdateList if anything
 * is pending. Process_UpdateList downloads items one by one, writes each to disk, appends its node
 * to the local list and saves periodically. Timeout_Checker runs beside each download and switches
 * to Network_unstable when progress stalls; all state changes reach the observer through
 * StateChanger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;
using System;
using System.Xml.XPath;


public class AssetBundle_Downloader : MonoBehaviour {

	/// <summary>
	/// Refresh_Update restarts only from Server_Connect_Fail, Network_unstable, File_Exception or
	/// XmlException; the other four states make it return false.
	/// </summary>
	public enum UPDATE_STATE
	{
		Idle,
		Init_UpdateList,
		Updating,
		Updating_Complete,
		Server_Connect_Fail,
		Network_unstable,
		File_Exception,
		XmlException,
	}
	public static AssetBundle_Downloader _Instance;
	/// <summary>
	/// Creates a host GameObject on first use; the check uses Unity's object truth test, so a
	/// destroyed instance is replaced too, starting with a 10-second timeout.
	/// </summary>
	public static AssetBundle_Downloader instance {
		get{
			if(!_Instance){
				
				GameObject NewObj = new GameObject("_AssetBundle_Downloader");
				_Instance = NewObj.AddComponent<AssetBundle_Downloader>();
				_Instance.Timeout_value = 10.0f;
			}
			return _Instance;
		}
	}

	private AssetBundle_Downloader() {
	}

	public string Local_path { get; private set; }
	public string Server_path { get; private set; }
	public string UpdateList_FileName { get; private set; }
	public float Timeout_value { get; private set; }
	/// <summary>
	/// These callbacks and State_Observer are invoked without null checks, so Set_ProgressReceiver
	/// and Set_StateObserver must be called before Start_Update.
	/// </summary>
	System.Action<float> Progress_CurrentAssetBundle;
	System.Action<int, int> Progress_AllCounts;
	System.Action<string> Progress_CurrentFile;
	System.Action<UPDATE_STATE, string> State_Observer;
	
			//-----------------------------------------------//
	UPDATE_STATE current_State = UPDATE_STATE.Idle;
	//-----------------------------------------------//
	//TimeOut 체크
	bool Timeout_check = false;
	/// <summary>
	/// Grows only while Timeout_check is set, meaning the current download made no progress since
	/// the last frame; the download loops reset it to 0 whenever progress moves.
	/// </summary>
	float Timeout_elapsed = 0.0f;
	//-----------------------------------------------//
	List<UpdateItem> Update_List;
	/// <summary>
	/// In-memory copy of the local list: stale entries are removed before downloading and each
	/// item's node is appended after its bundle is saved, then written to Local_Update_Path.
	/// </summary>
	XmlDocument XmlDoc_local;
	//-----------------------------------------------//

	public void Set_Paths( string server, string filename )
	{
		Local_path = Application.persistentDataPath;
		Server_path = server;
		UpdateList_FileName = filename;
	}
	public bool Set_TimeOut_Value( float limit_time )
	{
		// Zero or negative limits are rejected and the previous value is kept.
		if( limit_time <= 0.0f ) return false;
		Timeout_value = limit_time;
		return true;
	}
	public void Set_ProgressReceiver( System.Action<float> progress_CurrentAssetBundle,
									 System.Action<int, int> progress_allCounts,
									 System.Action<string> progress_currentFile )
	{
		Progress_CurrentAssetBundle = progress_CurrentAssetBundle;
		Progress_AllCounts = progress_allCounts;
		Progress_CurrentFile = progress_currentFile;
	}

	public void Set_StateObserver( System.Action<UPDATE_STATE, string> state_observer )
	{
		State_Observer = state_observer;
	}

	public string Local_Path( string asset_name )
	{
		return Path.Combine(Local_path, asset_name);
	}

	public string Server_PathForBundle( string asset_name )
	{
		// A random key from 0 to 999 is appended, so repeated requests for the same file usually
		// differ in URL, for example "{server}/ui?key=417".
		return string.Format("{0}/{1}?key={2}", Server_path, asset_name, UnityEngine.Random.Range(0, 1000));
	}
	
	public string Server_Update_Path()
	{
		return string.Format("{0}/{1}?key={2}", Server_path, UpdateList_FileName, UnityEngine.Random.Range(0, 1000));
	}
	
	public string Local_Update_Path()
	{
		return string.Format("{0}/{1}", Local_path, UpdateList_FileName);
	}

	/// <summary>
	/// Returns true only when a list existed and was deleted; without it the next Start_Update
	/// queues every server entry.
	/// </summary>
	public bool Delete_Local_UpdateList()
	{
		try {
			if(File.Exists(Local_Update_Path())){
				File.Delete(Local_Update_Path());
				return true;
			}
			else
				return false;
		
		}
		catch(FileNotFoundException e){
			string data = "Delete_Local_UpdateList()";
			foreach (System.Collections.DictionaryEntry de in e.Data)
				data = data + "\n" + de.Key.ToString() + de.Value;

			return false;
		}
	}
	
	public void Start_Update ()
	{
		XmlDoc_local = new XmlDocument();
		Update_List = new List<UpdateItem>();
		
		Timeout_check = false;
		Timeout_elapsed = 0.0f;
		// Started by name so the StopCoroutine calls in Refresh_Update and Stop_Update can find
		// it.
		StartCoroutine("Initialize_UpdateList");
	}

	public bool Refresh_Update()
	{
		if(current_State == UPDATE_STATE.Idle) return false;
		if(current_State == UPDATE_STATE.Init_UpdateList) return false;
		if(current_State == UPDATE_STATE.Updating) return false;
		if(current_State == UPDATE_STATE.Updating_Complete) return false;

		StopCoroutine("Timeout_Checker");
		StopCoroutine("Initialize_UpdateList");
		StopCoroutine("Process_UpdateList");
		Start_Update();
		return true;
	}

	public bool Stop_Update()
	{
		// Stopping leaves current_State unchanged, so a stopped update still reads as
		// Init_UpdateList or Updating.
		if(current_State == UPDATE_STATE.Idle) return false;
		if(current_State == UPDATE_STATE.Updating_Complete) return false;
		
		StopCoroutine("Timeout_Checker");
		StopCoroutine("Initialize_UpdateList");
		StopCoroutine("Process_UpdateList");
		return true;
	}
	
	void StateChanger ( UPDATE_STATE state, string msg = "" )
	{
		current_State = state;
		State_Observer(current_State, msg);
	}
	
	IEnumerator Timeout_Checker()
	{
		Timeout_elapsed = 0.0f;
		// Each frame adds deltaTime only while the flag is set; with a limit of 10 and a fully
		// stalled download, Network_unstable is reported after about 10 seconds, while a flag
		// cleared at the end exits silently.
		while ( Timeout_elapsed < Timeout_value )
		{
			yield return null;
			if(Timeout_check)
				Timeout_elapsed += Time.deltaTime;
		}

		if(Timeout_check) StateChanger(UPDATE_STATE.Network_unstable);
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	IEnumerator Initialize_UpdateList()
	{
		StateChanger(UPDATE_STATE.Init_UpdateList);
		WWW www_UpdateList = new WWW(Server_Update_Path());

		StartCoroutine("Timeout_Checker");
		
		float prev_progress = 0.0f;
		// A frame with no progress arms the timeout; a frame with progress clears it, resets the
		// clock and reports the new fraction; the loop also ends once the checker has switched to
		// Network_unstable.
		while(!www_UpdateList.isDone && current_State != UPDATE_STATE.Network_unstable){
			if(prev_progress >= www_UpdateList.progress){
				Timeout_check = true;
				yield return null;
			}
			else{
				Timeout_check = false;
				Timeout_elapsed = 0.0f;
				prev_progress = www_UpdateList.progress;
				
				Progress_CurrentAssetBundle(prev_progress);
				yield return null;	
			}
		}

		// The checker has already reported this state, so the coroutine just ends.
		if(current_State == UPDATE_STATE.Network_unstable) {
			yield break;
		}

		StopCoroutine("Timeout_Checker");
		if (!string.IsNullOrEmpty( www_UpdateList.error )){
			StateChanger(UPDATE_STATE.Server_Connect_Fail, www_UpdateList.error);
			yield break;
		}

		XmlDocument XmlDoc_server = new XmlDocument();
		// Without a resolver, DTDs and external entities referenced by the downloaded XML are not
		// fetched.
		XmlDoc_server.XmlResolver = null;
		try{ XmlDoc_server.LoadXml(www_UpdateList.text); }
		catch(XmlException) {
			StateChanger(UPDATE_STATE.XmlException, "Not allow server update list : " + Server_Update_Path());
			yield break;
		}
		
		XmlNodeList Node_Server_files = null;
		try{ Node_Server_files = XmlDoc_server.SelectNodes("//file");      }
		catch(XPathException){ StateChanger(UPDATE_STATE.XmlException, "Not found 'file' node"); yield break;}

		if(File.Exists(Local_Update_Path())) {
			try { XmlDoc_local.Load( Local_Update_Path() ); }
			catch(XmlException) {
				StateChanger(UPDATE_STATE.XmlException, "Not allow local update list : " + Local_Update_Path());
				yield break;
			}
			
			for( int i = 0 ; i < Node_Server_files.Count ; i++ )
			{
				UpdateItem item = new UpdateItem();
				item.node = Node_Server_files.Item(i);
				item.server_name = item.node.Attributes.GetNamedItem("name").Value;
				item.server_version = item.node.Attributes.GetNamedItem("version").Value;
				
				// Lookup uses the trimmed name; versions are compared as strings, so "2" and "2.0"
				// count as different and the item is queued again.
				XmlNode local_file = XmlDoc_local.SelectSingleNode(string.Format("//file[@name='{0}']", item.server_name.Trim()) );
				if(local_file == null){
					Update_List.Add(item);
				}
				else{
					if(!item.server_version.Equals(local_file.Attributes.GetNamedItem("version").Value)){
						Update_List.Add(item);
						
						//일단 지워서 잡고 있다가, 로드 성공하면 다시 추가
						try { local_file.ParentNode.RemoveChild(local_file); }
						catch( ArgumentException ) { StateChanger(UPDATE_STATE.XmlException, "Not Found item in Local. " + item.server_name); yield break;}
					}
				}
			}

			// Saving here writes the removals before any download starts, so an interrupted run
			// leaves those entries missing and fetches them again.
			if(!SaveUpdateListToLocal()) yield break;
		}
		else
		{
			// With no local list, a fresh empty <updatelist> root is built and every server file
			// is queued.
			XmlDoc_local = new XmlDocument();
			
			try { 
				string str = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>
<updatelist>
</updatelist>";
				XmlDoc_local.LoadXml(str);
				} 
			catch(XmlException) {
				StateChanger(UPDATE_STATE.XmlException, "Setting local UpdateList failed.");
				yield break;
			}
			
			for( int i = 0 ; i < Node_Server_files.Count ; i++ )
			{
				UpdateItem item = new UpdateItem();
				item.node = Node_Server_files.Item(i);
				item.server_name = item.node.Attributes.GetNamedItem("name").Value;
				item.server_version = item.node.Attributes.GetNamedItem("version").Value;
				Update_List.Add(item);
			}
			
			if(!SaveUpdateListToLocal()) yield break;
		}
		
		if(Update_List.Count > 0)
			StartCoroutine("Process_UpdateList");
		else
			StateChanger(UPDATE_STATE.Updating_Complete, "Data is aleady recently updated.");
	}
	
	
	
	IEnumerator Process_UpdateList()
	{
		StateChanger(UPDATE_STATE.Updating);
		// count is the 1-based position of the current item and all_count the fixed total,
		// reported as (total, current).
		int count = 1;
		int all_count = Update_List.Count;
		while(Update_List.Count > 0)
		{
			UpdateItem item = Update_List[0];

			Progress_AllCounts( all_count, count );
			Progress_CurrentFile( item.server_name );
			
			WWW www_BundleAsset = new WWW(Server_PathForBundle(item.server_name));
			StartCoroutine("Timeout_Checker");		
			float prev_progress = 0.0f;
			while(!www_BundleAsset.isDone && current_State != UPDATE_STATE.Network_unstable){
				if(prev_progress >= www_BundleAsset.progress){
					Timeout_check = true;
					yield return null;
				}
				else {
					Timeout_check = false;
					Timeout_elapsed = 0.0f;
					prev_progress = www_BundleAsset.progress;
					
					Progress_CurrentAssetBundle(prev_progress);
					yield return null;	
				}
			}

			if(current_State == UPDATE_STATE.Network_unstable) {
				yield break;
			}

			StopCoroutine("Timeout_Checker");

			if (!string.IsNullOrEmpty( www_BundleAsset.error )){
				StateChanger(UPDATE_STATE.Server_Connect_Fail, www_BundleAsset.error + " / " + item.server_name);
				yield break;
			}
			
			if(!SaveAssetBundleHere(item.server_name, www_BundleAsset.bytes)) yield break;

			// ImportNode is needed because the node belongs to the server document; appending it
			// to the root marks the bundle as up to date.
			XmlNode temp = XmlDoc_local.ImportNode(item.node, true);
			XmlDoc_local.DocumentElement.AppendChild(temp);

			// Saves after every third item; with 7 items it saves after 3 and 6, and the save
			// after the loop records the seventh.
			if(count % 3 == 0){
				if(!SaveUpdateListToLocal()) yield break;
			}
			count++;
			// The item leaves the head of the list only after its file and node are stored, so a
			// failure exits with it still first.
			Update_List.RemoveAt(0);
			
			yield return null;
		}
		
		if(!SaveUpdateListToLocal()) yield break;

		Update_Complete();
	}
	
	void Update_Complete()
	{
		StateChanger(UPDATE_STATE.Updating_Complete);
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	bool SaveUpdateListToLocal(){
		try{
			if(!Directory.Exists(Local_path))
				Directory.CreateDirectory(Local_path);
		
			XmlDoc_local.Save( Local_Update_Path());
			return true;
		}
		catch(XmlException e){

			string data = "Save failed the 'Update_List' to local.";
						
			if(e.Data.Count > 0){
				foreach (System.Collections.DictionaryEntry de in e.Data)
					data = data + "\n" + de.Key.ToString() + de.Value;
			}

			StateChanger(UPDATE_STATE.XmlException, data);
			return false;
		}
		catch(IOException){
			StateChanger(UPDATE_STATE.File_Exception, "IOException");
			return false;
		}
		catch(UnauthorizedAccessException){
			StateChanger(UPDATE_STATE.File_Exception, "UnauthorizedAccessException");
			return false;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	bool SaveAssetBundleHere( string file_name, byte[] data )
	{
		string savePath = Local_Path(file_name);
		
		try{
			if(!IsUnderLocalPath(savePath)){
				StateChanger(UPDATE_STATE.File_Exception, "ArgumentException");
				return false;
			}
			// FileMode.Create truncates an existing file, so a replaced bundle keeps none of its
			// old bytes.
			using ( FileStream outStream = new FileStream(savePath, FileMode.Create) ){
				try
				{
					outStream.Seek(0, SeekOrigin.Begin);
					outStream.Write(data, 0, data.Length);
				}
				catch( IOException )		{ StateChanger(UPDATE_STATE.File_Exception, "IOException"); return false; }
				catch( Exception )		{ StateChanger(UPDATE_STATE.File_Exception, "Unkown Exception"); return false;}
				finally {
					if(outStream != null){
						outStream.Flush();
						outStream.Close();
					}
				}
			}
		}
		catch( ArgumentException ){ StateChanger(UPDATE_STATE.File_Exception, "ArgumentException"); return false;}
		catch( Exception ) { StateChanger(UPDATE_STATE.File_Exception, "Unkown Exception"); return false;}
		
		return true;
	}

	private bool IsUnderLocalPath( string path )
	{
		string basePath = Path.GetFullPath(Local_path);
		// The trailing separator stops a sibling folder such as "app2" from matching a base of
		// "app"; the ordinal comparison is also case-sensitive.
		if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			basePath += Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(path);
		return fullPath.StartsWith(basePath, StringComparison.Ordinal);
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	private struct UpdateItem
	{
		/// <summary>
		/// Kept so the server's file node can be copied into the local list once this bundle is
		/// saved.
		/// </summary>
		public XmlNode node;
		public string server_name;
		public string server_version;
	}
}
