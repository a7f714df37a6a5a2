/*
 * Runs the info window for one flower slot, opened by ShowFlowerInfo and shown and hidden through
 * the PlayMaker events "show_win" and "close_win". While showWin is set, Update counts down to the
 * saved end time and fills a progress bar. About once per second it refreshes the days/h:m:s text
 * and how many watering uses would cover the remaining time. When time runs out, the window closes
 * itself. The touched flower object is handed to the Garden_UseWater component on the same object.
 */
using UnityEngine;
using System;
using Syderex.CodeExtensions;
public class Garden_Flower_info : MonoBehaviour
{
 
    // int Flower_id => 1 부터 시작함
    public int Flower_id;
    private System.DateTime nTime;
    private System.DateTime dTime;
    private System.TimeSpan rTime;
    private string[] loadFtime;
    private float tTime;
    
    public GameObject Object_titleTxt;
    public GameObject Object_timebar;
    public GameObject Object_timeTxt;
    private tk2dSlicedSprite _gagebar;
    private RPGTextMesh _timeTxt;
    public bool showWin;
    private string prevTime;
    public GameObject Object_have_watercount;
    public GameObject Object_need_watercount;
    public GameObject Object_need_label;
    private tk2dTextMesh _need_watercount;
    private RPGTextMesh _need_label;
    public int WaterNeedCount;
    private int WaterHaveCount;
    private double water_time;
    private string get_need_label_text;

    public GameObject jabcho_flower1;
    public GameObject jabcho_flower2;

    /// <summary>
    /// Array of three panel slots.
    /// </summary>
    public GameObject[] hide_panel = new GameObject[3];

    public void ShowFlowerInfo(GameObject get_flower, int flowerid)
    {
        // The touched flower object goes to Garden_UseWater on this same object.
        GetComponent<Garden_UseWater>().Object_flower = get_flower;
        PublicManager.m_SoundController.PlaySE_ID(9);
        
        Flower_id = flowerid;
        showWin = true;
        _gagebar = Object_timebar.GetComponent<tk2dSlicedSprite>();
        _timeTxt = Object_timeTxt.GetComponent<RPGTextMesh>();
        _need_watercount = Object_need_watercount.GetComponent<tk2dTextMesh>();
        _need_label = Object_need_label.GetComponent<RPGTextMesh>();
        get_need_label_text = msystem.TextLoad(76);
        // WateringTime is read as minutes per watering use; Update divides remaining minutes by
        // it.
        water_time = msystem.SettingLoad("WateringTime").ToDouble();

        WaterHaveCount = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID);
        loadFtime = msystem.LoadFlowerTime(Flower_id.ToString());
        dTime = System.DateTime.Parse(loadFtime[2]);
        // nTime has not been refreshed yet at this point; Update recomputes rTime from the current
        // time before drawing anything.
        rTime = dTime - nTime;
        // Field 6 is the cycle's total grow time in seconds, used as the bar's full length.
        tTime = loadFtime[6].ToSingle();

        Object_have_watercount.GetComponent<tk2dTextMesh>().text = WaterHaveCount.ToString();

        // Jabcho records get a fixed title and the first and last jabcho stage sprites; other
        // records take their name from the seed group.
        if (loadFtime[3] == "0")
        {
            jabcho_flower1.GetComponent<tk2dBaseSprite>().SetSprite("flower_jabcho_0");
            jabcho_flower2.GetComponent<tk2dBaseSprite>().SetSprite("flower_jabcho_4");
            Object_titleTxt.GetComponent<RPGTextMesh>().Text = msystem.TextLoad(91);
        }
        else
        {
            Object_titleTxt.GetComponent<RPGTextMesh>().Text = msystem.LoadSeedDataString(msystem.GetMandrakeData(loadFtime[4], loadFtime[3])["group"], "name");
        }
        
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    public void CloseWin()
    {
        PublicManager.m_MainController.CloseEventFocus();
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    // Update is called once per frame
    void Update()
    {
        if (showWin)
        {
            nTime = System.DateTime.Now;
            rTime = dTime - nTime;

            //수확 체크 한다.
            if (rTime.TotalSeconds <= 0)
            {
                // At or past the end time, the text shows zero, showWin stops further updates, and
                // the window closes.
                _timeTxt.Text = "0day 00:00:00";
                prevTime = string.Empty;
                showWin = false;
                PublicManager.m_SoundController.PlaySE_ID(1);
                CloseWin();
            }
            else
            {
                int gsize = 450;
                int gmin = 20;
                // The bar width is 450 - floor(remaining) / total * 450, clamped to 20..450. With
                // a total of 600 s and 150 s left, 150 / 600 * 450 = 112.5 truncates to 112,
                // giving a width of 338.
                int gagebar = (int)((Math.Floor(rTime.TotalSeconds) / tTime) * gsize);
                int targetbar = gsize - gagebar;

                if (targetbar < gmin)
                {
                    targetbar = gmin;
                }
                else if (targetbar > gsize)
                {
                    targetbar = gsize;
                }

                _gagebar.dimensions = new Vector2(targetbar, 20);
                // Text refreshes only when the seconds component changes, so about once a second.
                if (prevTime != string.Format("{0:d2}", rTime.Seconds))
                {
                    // Needed uses = ceil(remaining minutes / WateringTime). With 25 min left and a
                    // WateringTime of 10, that is 3, and the label is filled with 3 * 10 = 30.
                    WaterNeedCount = (int)((Math.Ceiling(rTime.TotalMinutes / water_time) * 1));
                    _need_watercount.text = WaterNeedCount.ToString();
                    _need_label.Text = string.Format(get_need_label_text, (WaterNeedCount * water_time));
                    // Days are shown separately because Hours is only the component below a day.
                    _timeTxt.Text = string.Format("{0}day {1:d2}:{2:d2}:{3:d2}", rTime.Days, rTime.Hours, rTime.Minutes, rTime.Seconds);
                    prevTime = string.Format("{0:d2}", rTime.Seconds);
                }
            }
        }
    }
    
}
