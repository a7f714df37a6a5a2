/*
 * Wraps the Facebook SDK for login and logout and reports results through three static delegates.
 * Initialize must run first: it creates a persistent handler object and starts SDK initialization,
 * or only activates the app if the SDK is already initialized. Login requests public_profile and
 * email read permissions. AuthCallback then turns the outcome into a success string or a failure
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;

public class FaceBook_Manager : MonoBehaviour
{
    #region __EventHandler Structure

    public delegate void EventHandler( string arg_Result );
    /// <summary>
    /// These delegates must be assigned before Login, Logout or a login result arrives, because the
    /// wrappers below invoke them without a null check.
    /// </summary>
    public static EventHandler m_eventhandler_LoginSuccessed;
    public static EventHandler m_eventhandler_LoginFailed;
    public static EventHandler m_eventhandler_Logout;

    public static void eventhandler_LoginSuccessed( string arg_Result )
    {
        m_eventhandler_LoginSuccessed( arg_Result );
    }

    public static void eventhandler_LoginFailed( string arg_Result )
    {
        m_eventhandler_LoginFailed( arg_Result );
    }

    public static void eventhandler_Logout( string arg_Result )
    {
        m_eventhandler_Logout( arg_Result );
    }

    #endregion

    #region __Property

    private static List<string> perms = new List<string>();

    #endregion

    public static void Initialize()
    {
        GameObject facebookGameObject = (GameObject)Instantiate( new GameObject(), new Vector3( 0.0f, 0.0f, 0.0f ), Quaternion.identity );
        facebookGameObject.name = "FacebookEventHandler";
        facebookGameObject.AddComponent<FaceBook_Manager>();
        // DontDestroyOnLoad keeps the handler object alive across scene loads.
        DontDestroyOnLoad( facebookGameObject );
        if( !FB.IsInitialized )
        {
            FB.Init( InitCallback, OnHideUnity );
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private static void AuthCallback( ILoginResult result )
    {
        if( FB.IsLoggedIn )
        {
            var aToken = AccessToken.CurrentAccessToken;

            Debug.Log( aToken.UserId );
            foreach( string perm in aToken.Permissions )
            {
                Debug.Log( perm );
            }

            // The success payload is the user id and token joined by '?'. For example, id 42 with
            // token abc gives "42?abc".
            string str = string.Format("{0}?{1}", aToken.UserId, aToken.TokenString);

            eventhandler_LoginSuccessed( str );
        }
        else
        {
            Debug.Log( "User cancelled login" );
            eventhandler_LoginFailed( "LoginFailed" );
        }
    }

    public static void Login()
    {
        Debug.Log( "Facebook Login" );

        // The list is cleared on each call so that repeated logins don't accumulate duplicate
        // permissions in this shared static list.
        perms.Clear();
        perms.Add( "public_profile" );
        perms.Add( "email" );

        FB.LogInWithReadPermissions( perms, AuthCallback );
    }

    public static void Logout()
    {
        FB.LogOut();
        eventhandler_Logout( "Logout" );
    }

    private static void InitCallback()
    {
        if( FB.IsInitialized )
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log( "Failed to Initialize the Facebook SDK" );
        }
    }

    private static void OnHideUnity( bool isGameShown )
    {
        if( !isGameShown )
        {
            // Pauses game time while the SDK's interface hides the game, and restores normal speed
            // once the game is shown again.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
