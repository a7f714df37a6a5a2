using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class NoticeLoader : MonoBehaviour
{
    #region __Method Structure

    public delegate void delegate_Result_Notice( List<Dictionary<ClientConsts.NoticeData, string>> Result );

    public void GetNoticeData( delegate_Result_Notice arg_del_Result )
    {
        StartCoroutine( cor_GetNoticeData( arg_del_Result ) );
    }

    private IEnumerator cor_GetNoticeData( delegate_Result_Notice arg_del_Result )
    {
        string URL = string.Format( "{0}/{1}/Notice/notice.cfg?key={2}", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, Random.Range( 0 , 1000 ) );
        WWW www_Notice = new WWW( URL );

        yield return www_Notice;

        if ( www_Notice.error == null )
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.LoadXml( www_Notice.text);
            
            var xmlNodeList = doc.SelectNodes( "//notice" );

            List<Dictionary<ClientConsts.NoticeData, string>> noticeData = new List<Dictionary<ClientConsts.NoticeData, string>>();
            for ( int i = 0 ; i < xmlNodeList.Count ; i++ )
            {
                var compareType = "aos";
#if UNITY_ANDROID
                compareType = "aos";
#elif UNITY_IPHONE
                compareType = "ios";
#endif

                if( xmlNodeList.Item( i ).Attributes.GetNamedItem( "device" ).Value == compareType || 
                    xmlNodeList.Item( i ).Attributes.GetNamedItem( "device" ).Value == "all" )
                {
                    Dictionary<ClientConsts.NoticeData, string> tempNoticeData = new Dictionary<ClientConsts.NoticeData, string>();

                    tempNoticeData.Add( ClientConsts.NoticeData.Device, xmlNodeList.Item( i ).Attributes.GetNamedItem( "device" ).Value
                                                                );
                    tempNoticeData.Add( ClientConsts.NoticeData.No, xmlNodeList.Item( i ).Attributes.GetNamedItem( "no" ).Value
                                                               );
                    tempNoticeData.Add( ClientConsts.NoticeData.File, xmlNodeList.Item( i ).Attributes.GetNamedItem( "file" ).Value
                                                                );
                    tempNoticeData.Add( ClientConsts.NoticeData.Link, xmlNodeList.Item( i ).Attributes.GetNamedItem( "link" ).Value
                                                                );
                    tempNoticeData.Add( ClientConsts.NoticeData.ButtonText, xmlNodeList.Item( i ).Attributes.GetNamedItem( "link_name" ).Value 
                                                                );

                    noticeData.Add( tempNoticeData );
                }
            }

            arg_del_Result( noticeData );
        }
        else
        {
            arg_del_Result( null );
        }
    }

    #endregion
}
