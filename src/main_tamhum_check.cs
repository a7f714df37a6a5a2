/*
 * Asks the server for the user's running explore state and shows a countdown to its finish. A
 * reply of 0 stores a local finish time, sends show_win and enables the countdown. A
 * no-running-explore reply, or any failure, sends close_win. Update then refreshes the label each
 * frame and sends complete once the finish time passes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class main_tamhum_check : MonoBehaviour
{
    public tk2dTextMesh label_time;
    private DateTime Finish_Time;
    private TimeSpan Check_Time;
    private bool ShowTamhumTime;
    private int PrevTamhumTime;

    private PlayMakerFSM m_FSM;

    void Start()
    {
        m_FSM = GetComponent<PlayMakerFSM>();
        ShowWindow();
    }

    public void ShowWindow()
    {
        // Stops any earlier countdown until the new reply arrives.
        ShowTamhumTime = false;

        string url = Memory.Instance.serverUrl + "/ajax_GetRunningExploreState.aspx";

        Dictionary<string, string> p_arg_col = new Dictionary<string, string>();
        p_arg_col.Add("uuid", Memory.Instance.uuid);
        p_arg_col.Add("user_key", Memory.Instance.userkey);


        PublicManager.m_HttpRequester.Request_For_Structured<GetRunningExploreResult>(url, p_arg_col,
            TamhumState, Fail_LoadState);
    }

    void Fail_LoadState(int result, string message)
    {

        m_FSM.Fsm.Event("close_win");
    }
    void TamhumState(GetRunningExploreResult result)
    {
        if( result.result == 0 )
        {
            // Finish time is measured from the local clock, e.g. 3725 seconds left displays
            // 01:02:05.
            Finish_Time = DateTime.Now.AddSeconds((double)result.left_complete_in_second);


            m_FSM.Fsm.Event("show_win");
            ShowTamhumTime = true;
        }
        else if( result.result == (int)GlobalConsts.ErrorNumber.NotExistRunningExpore )
        {
            m_FSM.Fsm.Event("close_win");
        }
        else
        {
            // Any other result code is handled as a request failure and closes the window.
            Fail_LoadState(0, "error");        
        }
    }

    void Update()
    {
        if (ShowTamhumTime)
        {
            Check_Time = Finish_Time - DateTime.Now;

            if (Check_Time.TotalSeconds < 0)
            {
                // The flag is cleared right after, so complete is sent only once per reply.
                m_FSM.Fsm.Event("complete");
                label_time.text = "00:00:00";
                ShowTamhumTime = false;
            }
            else if(PrevTamhumTime != Check_Time.Seconds)
            {
                label_time.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                Check_Time.Hours,
                Check_Time.Minutes,
                Check_Time.Seconds);
                PrevTamhumTime = Check_Time.Seconds;
            }
                       
        }
    }

}
