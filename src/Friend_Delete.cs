/*
 * Removes a friend through a server request, then rebuilds the friend list and shows a message for
 * the outcome. RemoveFriend shows the loading overlay and sends the player and friend ids.
 * DelFriendData reads a numeric code, and each of its paths closes the overlay, alerts and
 * rebuilds the list. Fail_RemoveFriend only closes the overlay and alerts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Friend_Delete : MonoBehaviour {
    public void RemoveFriend(string fuuid)
    {
        PublicManager.m_MainController.ShowLoading();
        string requestUri = Memory.Instance.serverUrl + "/ajax_RemoveFriend.aspx";

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("user_key", Memory.Instance.userkey);
        parameters.Add("UUID_Player", Memory.Instance.uuid);
        parameters.Add("UUID_Friend", fuuid);

        PublicManager.m_HttpRequesterGet.Request_Form(requestUri, parameters,
            this.DelFriendData,
            this.Fail_RemoveFriend);
    }

    /// <summary>
    /// On a connection failure the friend list is left as it was.
    /// </summary>
    private void Fail_RemoveFriend() {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    private void DelFriendData(XmlDocument xml)
    {
        // Only the value attribute of the first return node is read. The reply must contain that
        // attribute, and it must parse as an integer.
        XmlNodeList returnValue_nodes = xml.SelectNodes("//return");

        string return_value = returnValue_nodes.Item(0).Attributes.GetNamedItem("value").Value;
        int remove_error = System.Convert.ToInt32(return_value);

        // Code 0 shows the success text and rebuilds the open list without the friend.
        if (remove_error == 0)
        {
            PublicManager.m_MainController.CloseLoading();
            PublicManager.m_MainController.Alert(msystem.TextLoad(124), msystem.TextLoad(3), 0, string.Empty);
            GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
        }
        else if (remove_error == 2)
        {
            // Code 2 is handled exactly like 0, with the same text 124 and the same list rebuild.
            PublicManager.m_MainController.CloseLoading();
            PublicManager.m_MainController.Alert(msystem.TextLoad(124), msystem.TextLoad(3), 0, string.Empty); 
            GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
        }
        else
        {
            // Any other code shows text 125 but still rebuilds the list.
            PublicManager.m_MainController.CloseLoading();
            PublicManager.m_MainController.Alert(msystem.TextLoad(125), msystem.TextLoad(3), 0, string.Empty); 
            GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>().ShowFriendList();
        }
    }
}
