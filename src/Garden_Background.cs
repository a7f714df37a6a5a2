/*
 * Picks the garden's day or night look and main background music by comparing the server hour with
 * the configured day and night start hours. It then starts the matching track only when it differs
 * from the one last played. ChangeBackground runs once from Start and is public, so it can be
 * called again later. The previous-track value kept in Memory stops a repeat call from restarting
 * music that is already playing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Syderex.CodeExtensions;

public class Garden_Background : MonoBehaviour
{
    public GameObject Fx_Garden_Sunshine;
    public GameObject Fx_Garden_BugFly;
    public tk2dSprite obj_bg;
    public tk2dSprite obj_table_1;
    public tk2dTiledSprite obj_table_2;


    // Use this for initialization
    void Start()
    {
        ChangeBackground();
    }
    public void ChangeBackground()
    {
        obj_table_1.SetSprite(Memory.Instance.Asset_garden_table_col, "Garden_BG_Table");
        obj_table_2.SetSprite(Memory.Instance.Asset_garden_table_col, "Garden_BG_Table");
        // Day is the half-open range day_start_time <= hour < night_start_time. With settings 6
        // and 18, hour 18 already counts as night. If night start is not above day start, every
        // hour falls to the night branch.
        if (msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt())
        {
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
            obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_0");
            Fx_Garden_Sunshine.SetActive(true);
            Fx_Garden_BugFly.SetActive(false);
        }
        else
        {
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
            obj_bg.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_1");
            Fx_Garden_Sunshine.SetActive(false);
            Fx_Garden_BugFly.SetActive(true);
        }
        if (Memory.Instance.MainBGM_Prev != Memory.Instance.MainBGM_Play_ID)
        {
            PublicManager.m_SoundController.PlayBGM_Main(Memory.Instance.MainBGM_Play_ID);
            Memory.Instance.MainBGM_Prev = Memory.Instance.MainBGM_Play_ID;
        }
    }
}
