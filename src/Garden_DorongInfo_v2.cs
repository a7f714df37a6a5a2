/*
 * Runs a window offering an ad, opened and closed through the PlayMaker events "show_win" and
 * "close_win". Each fixed step it counts down to the ad cool time, showing a wait line and an
 * mm:ss timer. Once the cool time has passed, it shows the ad button only while plays remain, then
 * stops updating. ShowDorongInfo must set the Dorong before OnClick_Ads runs, because the click
 * calls back into it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garden_DorongInfo_v2 : MonoBehaviour
{
    public RPGTextMesh lbl_DorongTalk;
    public GameObject btn_ShowAds;
    public RPGTextMesh lbl_Timer;

    private System.TimeSpan ts;
    private Garden_Dorong_v2 m_Dorong;
    private bool m_showTimer = true;

    public void ShowDorongInfo(Garden_Dorong_v2 a_Dorong)
    {
        m_Dorong = a_Dorong;
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
    void FixedUpdate()
    {
        if (!m_showTimer) return;

        ts = Memory.Instance.Ads_CoolTime - System.DateTime.Now;

        if (ts.TotalSeconds <= 0)
        {
            lbl_Timer.gameObject.SetActive(false);
            if (Memory.Instance.Ads_PlayCount_Left > 0)
            {
                btn_ShowAds.SetActive(true);
                // Table text uses the literal "/n", which is turned into real line breaks here and
                // in the two other branches.
                lbl_DorongTalk.Text = msystem.GetUnityAdsDB("Doroing_v2_Text").Replace("/n", System.Environment.NewLine);
            }
            else
            {
                btn_ShowAds.SetActive(false);
                lbl_DorongTalk.Text = msystem.GetUnityAdsDB("Doroing_v2_Enpty").Replace("/n", System.Environment.NewLine);
            }
            // After the expired state is drawn once, FixedUpdate returns at its first line from
            // then on.
            m_showTimer = false;
        }
        else
        {
            lbl_Timer.gameObject.SetActive(true);
            btn_ShowAds.SetActive(false);
            lbl_DorongTalk.Text = msystem.GetUnityAdsDB("Doroing_v2_Wait").Replace("/n", System.Environment.NewLine);
            // Minutes and Seconds are components, not totals, so a wait of 1h05m30s shows as
            // 05:30.
            lbl_Timer.Text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }
    }
    void OnClick_Ads()
    {
        m_Dorong.ShowAds();
        CloseWin();
    }
    public void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }
}
