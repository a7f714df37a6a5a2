/*
 * Drives one flower slot of a pot. It reads the slot's saved growth record, shows a growth-stage
 * sprite and a remaining-time badge, and reports ripeness to the parent Garden_Harvest_All so the
 * harvest icon can appear. Only slots whose id is within use_flower_count are set up; the others
 * never tick, because m_HarvestAll stays null. Touching a ripe flower hands off to Garden_Harvest,
 * which calls LoadFlower again after the server replies to start the next cycle. Any other touch
 * opens the flower info window.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Flower : MonoBehaviour
{

    // id_1 => 1 부터 시작함
    public int Flower_id;
    /// <summary>
    /// Index into the parent's harvest_check array, which Garden_Harvest_All creates with four
    /// entries, so the index must be 0 to 3.
    /// </summary>
    public int Flower_index;

    /// <summary>
    /// Cleared while a harvest request runs, so further touches open the info window instead of
    /// harvesting again. Garden_Harvest sets it back when the reply or failure arrives.
    /// </summary>
    public bool TouchedEnable = false;

    private Vector3 hide_scale = new Vector3(0, 0, 0);
    private Vector3 show_scale = new Vector3(1, 1, 1);
    public tk2dBaseSprite _time_bg;
    public tk2dBaseSprite _time_show;
    public tk2dTextMesh _time_value;

    private System.DateTime dTime;
    private System.DateTime nTime;
    private System.TimeSpan rTime;
    private float growTime;
    private int nowGrowLevel;
    private string prevSpriteName;
    private string[] loadFtime;
    private bool growComplete = false;

    private tk2dSprite m_Sprite;
    private string prevTimeshow;
    private Garden_Harvest m_Harvest;
    private Garden_Harvest_All m_HarvestAll;

    // Use this for initialization
    void Start()
    {
        // Flower_id starts at 1, so a use_flower_count of 2 sets up ids 1 and 2 only.
        if (Flower_id <= msystem.SettingLoad("use_flower_count").ToInt())
        {
            m_Sprite = GetComponent<tk2dSprite>();
            m_Harvest = GetComponent<Garden_Harvest>();
            m_HarvestAll = transform.parent.GetComponent<Garden_Harvest_All>();

            _time_bg.transform.localScale = show_scale;
            _time_bg.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, 0);
            TouchedEnable = true;

            LoadFlower();
        }
    }

    public void LoadFlower()
    {
        //pod_key,pod_id,end_time,next_id,next_rare,next_seed,next_endTime_scalar
        loadFtime = msystem.LoadFlowerTime(Flower_id.ToString());
        // Without a saved record, nothing is reset and the sprite and badge keep their current
        // state.
        if (loadFtime == null)
        {
            return;
        }
        // Clears this slot's ripe flag before the new cycle, so the pot's harvest icon can hide.
        transform.parent.GetComponent<Garden_Harvest_All>().SetCheck(Flower_index, false);
        
        // Resetting growComplete lets Update resume ticking for the new cycle.
        growComplete = false;

        growTime = System.Convert.ToSingle(loadFtime[6]);
        nTime = System.DateTime.Now;
        dTime = System.DateTime.Parse(loadFtime[2]);
        // Field 3 is the next id; "0" marks a jabcho cycle, which gets no time badge and uses the
        // jabcho sprites.
        if (loadFtime[3] != "0")
        {
            rTime = dTime - nTime;
            if (rTime.TotalHours >= 1)
            {
                _time_bg.transform.localScale = show_scale;
                _time_show.SetSprite("UI_time_h");
            }
            else if (rTime.TotalHours < 1)
            {
                _time_bg.transform.localScale = show_scale;
                _time_show.SetSprite("UI_time_m");
            }
            else if (rTime.TotalSeconds < 0)
            {
                _time_bg.transform.localScale = hide_scale;
            }
            _time_bg.transform.localScale = show_scale;
            // The badge background uses the seed group from the mandrake data looked up by field 4
            // and field 3.
            _time_bg.SetSprite(string.Format("time_seed_{0}", msystem.GetMandrakeData(loadFtime[4], loadFtime[3])["group"]));
        }
        else
        {
            _time_bg.transform.localScale = hide_scale;
        }
        //꽃 이미지 변경
        ShowGrowthSprite();
    }
    private void ShowTimeIcon()
    {
        //꽃 시간 보여주기
        if (loadFtime[3] != "0")
        {
            if (rTime.TotalHours >= 1)
            {
                // "{0:#}" prints a whole number, so subtracting 0.5 before rounding shows whole
                // hours left: 2.7 h gives 2.2, which prints "2".
                string time_show_t = string.Format("{0:#}", rTime.TotalHours - 0.5);
                // Sprite and text are set only when the shown number changes.
                if (prevTimeshow != time_show_t) // 프리프로세스 체크
                {
                    //set _time_sprite H
                    _time_show.SetSprite("UI_time_h");
                    _time_value.text = time_show_t;
                    prevTimeshow = time_show_t;
                }
            }
            else
            {
                // Adding 0.5 rounds minutes up: 12.3 min gives 12.8, which prints "13".
                string time_show_t = string.Format("{0:#}", rTime.TotalMinutes + 0.5);
                if (prevTimeshow != time_show_t) // 프리프로세스 체크
                {
                    //set _time_sprite M
                    _time_show.SetSprite("UI_time_m");
                    _time_value.text = time_show_t;
                    prevTimeshow = time_show_t;
                }
            }
        }
    }
    private void ShowGrowthSprite()
    {
        if (loadFtime == null)
        {
            return;
        }

        //시간 체크
        if (growComplete)
        {
            nowGrowLevel = 4;
        }
        else
        {
            // The stage is 3 - floor(remainingSeconds / growTime * 4), clamped to 0..4. With a
            // growTime of 400, 350 s left gives floor(3.5) = 3, so stage 0. 50 s left gives
            // floor(0.5) = 0, so stage 3. On the ripening frame, time is slightly negative, so
            // floor gives -1 and the stage becomes 4.
            nowGrowLevel = (int)(3 - Mathf.Floor(Mathf.Floor((float)rTime.TotalSeconds) / Mathf.Floor(growTime) * 4));
            if (nowGrowLevel < 0)
            {
                nowGrowLevel = 0;
            }
            else if (nowGrowLevel > 4)
            {
                nowGrowLevel = 4;
            }
        }

        // Jabcho cycles use flower_jabcho_N; the others use flower_{field 4}_{N}.
        if (loadFtime[3] == "0")
        {
            ChangeSprite(string.Format("flower_jabcho_{0}", nowGrowLevel));
        }
        else
        {
            ChangeSprite(string.Format("flower_{0}_{1}", loadFtime[4], nowGrowLevel));
        }
    }
    private void ChangeSprite(string spriteName)
    {
        // Caching the name avoids calling SetSprite every frame with the same sprite.
        if (prevSpriteName != spriteName)
        {
            m_Sprite.SetSprite(spriteName);
            prevSpriteName = spriteName;
        }
    }

    private void Update()
    {
        // m_HarvestAll is set only in Start for slots within use_flower_count, so the other slots
        // never tick.
        if (!growComplete && m_HarvestAll != null)
        {
            nTime = System.DateTime.Now;
            rTime = dTime - nTime;

            //수확 체크 한다.
            if (rTime.TotalSeconds < 0)
            {
                // Marks this slot ripe in the parent. ShowGrowthSprite then runs while
                // growComplete is still false, and the negative remaining time yields stage 4.
                // Setting growComplete stops ticking until LoadFlower runs.
                m_HarvestAll.SetCheck(Flower_index, true);

                //꽃 이미지를 다자란 것으로 변경. / 시간이미지 숨김
                ShowGrowthSprite();
                _time_bg.transform.localScale = hide_scale;
                growComplete = true;
            }
            else
            {	////꽃 시간 보여주기
                ShowTimeIcon();
                //꽃 이미지 변경
                ShowGrowthSprite();
            }
        }
    }

    public void TouchedFlower()
    {
        // Any open windows close first, whichever branch follows.
        PublicControl.m_SceneControl.CloseAllWin();
        if (growComplete && TouchedEnable)
        {
            TouchedEnable = false;
            m_Harvest.GetMandrake(Flower_id);
        }
        else
        {
            ViewFlowerInfo();
        }
    }
    private void ViewFlowerInfo()
    {
        PublicManager.m_MainController.ShowEventFocus(gameObject, transform.position, 0f, 40f, -50f);
        PublicControl.m_SceneControl.Open_FlowerInfo(gameObject, Flower_id);
    }
}
