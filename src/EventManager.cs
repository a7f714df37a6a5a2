/*
 * Keeps the client's active events, fetched from the server, in two lists: seed and exploration.
 * GetEventListFromServer sends the stored user key and uuid. On success, Deploy replaces both
 * lists. The lookup and removal methods then scan those lists by excute_id or event_key.
 */
using Veltalor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventManager : MonoBehaviour
{
    #region __Structure : Method

    public void GetEventListFromServer()
    {
        // The failure callback is empty, so an error leaves both lists as the previous successful
        // call deployed them, or empty before the first one.
        NetworksUtility.QueryToServer<EventEnableListResult>(
                  "ajax_GetEventEnableList.aspx",
                  (EventEnableListResult arg_Result) =>
                  {
                      Deploy( arg_Result.event_state_list );
                  }, 
                  (int arg_Result, string arg_Msg) =>
                  {
                  },
                  new string[] { "user_key", Memory.Instance.userkey,
                                 "uuid", Memory.Instance.uuid });
    }

    // Event check method.
    public bool IsItEventSeed( int arg_ID )
    {
        // This is a linear scan that returns true at the first entry whose excute_id matches. It
        // returns false for an empty list or when nothing matches.
        for( int i = 0; i < m_list_evtstate_Seed.Count; i++ )
        {
            if( m_list_evtstate_Seed[i].excute_id == arg_ID )
                return true;
        }

        return false;
    }

    // Exploration check method.
    public bool IsItEnabledExploration( int arg_ID )
    {
        for( int i = 0; i < m_list_evtstate_Explore.Count; i++ )
        {
            if( m_list_evtstate_Explore[i].excute_id == arg_ID )
                return true;
        }

        return false;
    }

    // Gets an event identification key from the Event state list.
    public int GetEventKey_Seed( int arg_ID )
    {
        for( int i = 0; i < m_list_evtstate_Seed.Count; i++ )
        {
            if( m_list_evtstate_Seed[i].excute_id == arg_ID )
                return m_list_evtstate_Seed[i].event_key;
        }

        // A result of 0 means no seed entry had this excute_id.
        return 0;
    }

    public int GetEventKey_Explore( int arg_ID )
    {
        for( int i = 0; i < m_list_evtstate_Explore.Count; i++ )
        {
            if( m_list_evtstate_Explore[i].excute_id == arg_ID )
                return m_list_evtstate_Explore[i].event_key;
        }

        return 0;
    }

    public void RemoveEvent( TYPE arg_Type, int arg_EventKey )
    {
        List<EventState> list = null;
        // Any value other than Seed selects the Explore list.
        if( arg_Type == TYPE.Seed )
            list = m_list_evtstate_Seed;
        else
            list = m_list_evtstate_Explore;

        for( int i = 0; i < list.Count; i++ )
        {
            if( list[i].event_key == arg_EventKey )
            {
                // Only the first entry with this event_key is removed, and the method returns at
                // once. Later entries with the same key stay in the list.
                list.RemoveAt( i );
                return;
            }
        }
    }

    private void Deploy( List<EventState> arg_EventStateList )
    {
        // Both lists are cleared first, so each deploy replaces the previous state instead of
        // appending to it.
        m_list_evtstate_Seed.Clear();
        m_list_evtstate_Explore.Clear();

        for( int i = 0; i < arg_EventStateList.Count; i++ )
        {
            // An event_type of 1 goes to the seed list and 2 to the exploration list. Any other
            // type is dropped; for example, a type 3 entry ends up in neither list.
            switch( arg_EventStateList[i].event_type )
            {
                case 1: m_list_evtstate_Seed.Add( arg_EventStateList[i] ); break;
                case 2: m_list_evtstate_Explore.Add( arg_EventStateList[i] ); break;
            }
        }
    }

    #endregion

    #region __Structure : Propertys

    public List<EventState> m_list_evtstate_Seed = new List<EventState>();
    public List<EventState> m_list_evtstate_Explore = new List<EventState>();

    #endregion

    public enum TYPE
    {
        Seed,
        Explore
    }
}
