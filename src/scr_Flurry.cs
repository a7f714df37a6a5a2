/*
 * Passes an analytics log string to the current Android activity's Java method
 * Flurry_WriteLogEvent through Unity's Android bridge.
 */
using UnityEngine;

public class scr_Flurry : MonoBehaviour 
{
    public static void WriteLogEvent(string arg_Log)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Flurry_WriteLogEvent", arg_Log);
        }
    }
    	
}
