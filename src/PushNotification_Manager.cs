/*
 * Gets a Firebase push token and manages scheduled local notifications through NPBinding.
 * GetPushtoken either calls back at once when Memory already holds a token, or hooks Firebase
 * events so that OnTokenReceived stores the token, subscribes to two topics and then calls back.
 * For local pushes, SetLocalPush always cancels the previous notification of the same type first,
 * then schedules a new one and saves its id under a key chosen by type. DelLocalPush later loads
 * that id to cancel it. Because of this, both methods must derive the same key for a given type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Messaging;

public class PushNotification_Manager : MonoBehaviour
{
	/// <summary>
	/// Key names for each push type; SetLocalPush and DelLocalPush map a type to its key the same
	/// way, and every type except TAMHUM is passed through msystem.EncryptString first.
	/// </summary>
	static string push_tamhum = "_PUSH_TAMHUM";
	static string push_Sprinkler = "_PUSH_WATER";
	static string push_Flower = "_PUSH_FLOWER";
	static string push_Gacha = "_PUSH_GACHA";

    public delegate void delegate_ResultHandler();


    /// <summary>
    /// Static, so it is shared by every instance; each call to GetPushtoken replaces it, and only
    /// the latest handler is called when the token arrives.
    /// </summary>
    static delegate_ResultHandler m_ResultHandler;
    

    public void InitPush()
    {
    }

    public void GetPushtoken(delegate_ResultHandler a_resulthandler)
    {
        UnityEngine.Debug.Log("_GetPush");
        m_ResultHandler = a_resulthandler;

        // If a token is already cached, the handler runs at once and no Firebase events are
        // hooked.
        if (string.IsNullOrEmpty(Memory.Instance.PushToken) == false)
        {
            m_ResultHandler();
        }
        else
        {
            // Otherwise the handler runs later, from OnTokenReceived.
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
    }

    /// <summary>
    /// Builds a one-off notification whose FireDate is local time now plus _fireAfterSec; for
    /// example, 60 fires one minute after the call.
    /// </summary>
    public static VoxelBusters.NativePlugins.CrossPlatformNotification CreateNotification(int _fireAfterSec, string _msg, VoxelBusters.NativePlugins.eNotificationRepeatInterval _repeatInterval)
    {
        // available only for Android platform
        IDictionary _userInfo = new Dictionary<string, string>();

        _userInfo["data"] = "custom data";


        // iOS specific properties
        VoxelBusters.NativePlugins.CrossPlatformNotification.iOSSpecificProperties _iOSProperties = new VoxelBusters.NativePlugins.CrossPlatformNotification.iOSSpecificProperties();

        _iOSProperties.HasAction = true;
        _iOSProperties.AlertAction = "alert action";


        // Android platform specific properties
        VoxelBusters.NativePlugins.CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new VoxelBusters.NativePlugins.CrossPlatformNotification.AndroidSpecificProperties();

        _androidProperties.ContentTitle = Application.productName;
        _androidProperties.TickerText = "ticker ticks over here";

        return new VoxelBusters.NativePlugins.CrossPlatformNotification()
        {
            AlertBody = _msg,
            FireDate = System.DateTime.Now.AddSeconds(_fireAfterSec),
            RepeatInterval = _repeatInterval,
            UserInfo = _userInfo,
            iOSProperties = _iOSProperties,
            AndroidProperties = _androidProperties,
        };
    }

    public static void SetLocalPush(ClientConsts.PushType a_type, string a_title, string a_msg, int a_sec)
    {
        // Cancels first so each type has at most one pending notification; even when the function
        // returns early below, the old one is already gone.
        DelLocalPush(a_type);

        // If the saved SET_PUSH flag is false, or the delay is zero or negative, nothing is
        // scheduled; for example, a_sec = 0 only clears this type.
        if (Load.LoadBool("SET_PUSH") == false || a_sec <= 0)
        {
            Debug.Log("Push False");
            return;
        }

        // Must match the key logic in DelLocalPush, or the saved id can no longer be found to
        // cancel.
        string key_value = string.Empty;
        if (a_type == ClientConsts.PushType.TAMHUM)
            key_value = push_tamhum;
        else if (a_type == ClientConsts.PushType.SPRINKLER)
            key_value = msystem.EncryptString(push_Sprinkler);
        else if (a_type == ClientConsts.PushType.FLOWER)
            key_value = msystem.EncryptString(push_Flower);
        else if (a_type == ClientConsts.PushType.GACHA)
            key_value = msystem.EncryptString(push_Gacha);

        Debug.Log("Set Schedule Push");
        // The id returned by the scheduler is saved so a later DelLocalPush for this type can
        // cancel exactly this notification.
        var push_id = NPBinding.NotificationService.ScheduleLocalNotification(CreateNotification(a_sec, a_msg, VoxelBusters.NativePlugins.eNotificationRepeatInterval.NONE));
        Save.SaveString(key_value, push_id);
    }

    string ScheduleLocalNotification(VoxelBusters.NativePlugins.CrossPlatformNotification _notification) {
		return NPBinding.NotificationService.ScheduleLocalNotification(_notification);
	}

	public static void DelLocalPush(ClientConsts.PushType a_type)
    {
		string key_value = string.Empty;
		if (a_type == ClientConsts.PushType.TAMHUM)
			key_value = push_tamhum;
		else if (a_type == ClientConsts.PushType.SPRINKLER)
			key_value = msystem.EncryptString(push_Sprinkler);
		else if (a_type == ClientConsts.PushType.FLOWER)
			key_value = msystem.EncryptString(push_Flower);
		else if (a_type == ClientConsts.PushType.GACHA)
			key_value = msystem.EncryptString(push_Gacha);

		// Loads the id saved by SetLocalPush for this type and cancels that notification.
		var push_id = Load.LoadString(key_value);
        NPBinding.NotificationService.CancelLocalNotification(push_id);
    }

    public static void DelLocalPush(string push_id)
    {
        NPBinding.NotificationService.CancelLocalNotification(push_id);
    }

    /// <summary>
    /// Caches the token in Memory, which makes later GetPushtoken calls return immediately, then
    /// subscribes to the GeneralNotice and AndroidNotice topics before calling the stored handler.
    /// </summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        UnityEngine.Debug.Log("_PushLoaded : " + token.Token);
        Memory.Instance.PushToken = token.Token.ToString();

        FirebaseMessaging.Subscribe("GeneralNotice");
        FirebaseMessaging.Subscribe("AndroidNotice");

        UnityEngine.Debug.Log("Subscribe GeneralNotice & AndroidNotice");

        m_ResultHandler();
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        UnityEngine.Debug.Log("Received a new message from: " + e.Message.From);
    }
}
