/*
 * Runs once in Awake on a persistent root object, finding fixed child objects by name and caching
 * their components in static fields. Other code then reaches these services through PublicManager
 * without searching the scene. The fields stay null until this Awake has run, so nothing that
 * reads them may run earlier. The HttpRequesterManager child hosts five of the components, and
 * NoticeLoader sits on this object itself.
 */
using UnityEngine;

public class PublicManager : MonoBehaviour
{
	/// <summary>
	/// Child GameObjects found by name in Awake, kept so their components can be fetched from them
	/// below.
	/// </summary>
	public static GameObject m_obj_HttpRequester;
	public static GameObject m_obj_EventManager;
	public static GameObject m_obj_AssetBundle;
	public static GameObject m_obj_Sound;
	public static GameObject m_obj_Main;
	public static GameObject m_obj_ScreenShot;

	/// <summary>
	/// Shared service components read by other scripts; each is assigned only in Awake and is not
	/// changed here afterward.
	/// </summary>
	public static HttpRequester_ForStructure m_HttpRequester;
	public static HttpRequester m_HttpRequesterGet;
	public static EventManager m_EventManager;
	public static AssetBundleLoader m_AssetLoader;
	public static WebImageDownLoader m_WebImageLoader;
	public static VersionChecker m_VersionChecker;
	public static CheckLocalFile m_LocalFileChecker;
	public static System_Sound m_SoundController;
	public static Main_Control m_MainController;
	public static ScreenShotManager m_ScreenShot;
	public static NoticeLoader m_NoticeLoader;

	// Use this for initialization
	void Awake ()
	{
		// Keeps this object, and so every cached child, alive across scene loads, so the static
		// references do not point at destroyed objects.
		DontDestroyOnLoad (transform.gameObject);

		
		// transform.Find returns null when no child has that name, and .gameObject then throws, so
		// renaming a child in the scene breaks startup here.
		m_obj_HttpRequester = transform.Find ("HttpRequesterManager").gameObject;
		m_obj_EventManager = transform.Find ("EventManager").gameObject;
		m_obj_AssetBundle = transform.Find ("AssetBundleLoader").gameObject;
		m_obj_Sound = transform.Find ("SoundControl").gameObject;
		m_obj_Main = transform.Find ("MainControl").gameObject;
		m_obj_ScreenShot = transform.Find ("CaptureAndSave").gameObject;

		// The HTTP, web image, version and local file components are all read from the same
		// HttpRequesterManager object.
		m_HttpRequester = m_obj_HttpRequester.GetComponent<HttpRequester_ForStructure> ();
		m_HttpRequesterGet = m_obj_HttpRequester.GetComponent<HttpRequester> ();
		m_EventManager = m_obj_EventManager.GetComponent<EventManager> ();
		m_AssetLoader = m_obj_AssetBundle.GetComponent<AssetBundleLoader>();
		m_WebImageLoader = m_obj_HttpRequester.GetComponent<WebImageDownLoader> ();
		m_VersionChecker = m_obj_HttpRequester.GetComponent<VersionChecker> ();
		m_LocalFileChecker = m_obj_HttpRequester.GetComponent<CheckLocalFile> ();
		m_SoundController = m_obj_Sound.GetComponent<System_Sound> ();
		m_MainController = m_obj_Main.GetComponent<Main_Control> ();
		m_ScreenShot = m_obj_ScreenShot.GetComponent<ScreenShotManager> ();
		// Read from this object rather than from a child.
		m_NoticeLoader = GetComponent<NoticeLoader>();
	}


}
