/*
 * Opens share pages in the system browser. Line and Twitter get a caller-escaped message inside a
 * fixed URL, while Facebook gets a feed-dialog URL whose fields are escaped here. GetInstance
 * finds or creates a shared object that carries this component.
 */
using UnityEngine;

namespace Syderex.SnsPost
{
  public class SnsPost : MonoBehaviour {
  
    public string       FacebookAppID { get; set; }
  
    public readonly static string   kFacebookUrl = "http://www.facebook.com/dialog/feed";
  
    void Start() {
      // Start assigns the app id that PostToFacebook puts into the dialog URL.
      FacebookAppID = "YOUR_FACEBOOK_APP_ID";
    }
    
    // 임의의 링크를 포스팅한다.
    public void PostToLine(string message) {
      // The message is inserted as given, so callers must URL-escape it first.
      string url = string.Format("http://line.me/R/msg/text/?{0}", message);
      Application.OpenURL(url) ; 
    }

    public void PostToTwitter(string message) {
      string url = string.Format("https://twitter.com/intent/tweet?text={0}", message);
      Application.OpenURL(url); 
    }

    public void PostToFacebook(string link, string name, string caption, string description, string picture, string redirectURL) {
      // Each field is escaped separately, so callers pass raw text; an empty string simply gives
      // an empty parameter.
      Application.OpenURL(kFacebookUrl +
        "?app_id=" + FacebookAppID +
        "&link=" + WWW.EscapeURL(link) +
        "&name=" + WWW.EscapeURL(name) +
        "&caption=" + WWW.EscapeURL(caption) +
        "&description=" + WWW.EscapeURL(description) +
        "&picture=" + WWW.EscapeURL(picture) +
        "&redirect_uri=" + WWW.EscapeURL(redirectURL)
      );
    }
    
    // 스크립트를 가져온다.
    public static SnsPost GetInstance() {
      // Searches by name, and creates the object with the component if none exists. If an object
      // with that name exists without the component, GetComponent returns null.
      var go = GameObject.Find("SnsPostObject");
      if (go == null) {
        go = new GameObject();
        go.name = "SnsPostObject";
        return go.AddComponent<SnsPost>();
      }
      
      return go.GetComponent<SnsPost>();
    }
  }
}
