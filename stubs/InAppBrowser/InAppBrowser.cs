// Stand-in for the InAppBrowser Unity plug-in: headless, no web view; OpenURL logs the address.
using UnityEngine;

public class InAppBrowser
{
    public struct DisplayOptions
    {
        public string pageTitle;
        public bool displayURLAsPageTitle;
    }

    public static void OpenURL(string URL, DisplayOptions displayOptions)
    {
        Debug.Log("InAppBrowser.OpenURL: " + URL + " (" + displayOptions.pageTitle + ")");
    }
}
