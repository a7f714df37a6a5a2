/*
 * Shows the detail window for one mandrake entry and, on request, a playable animation of it.
 * ViewMandrakeStart reads the entry's record into getDB and prepares the share settings and
 * background. It then chains asset-bundle loads through callbacks: an optional harvest-voice
 * bundle, then the sprite bundle. The chain ends in ChangeMandrakeInfo or ChangeMandrakeMixInfo,
 * which fill the labels and fire "show_win" on the window's PlayMakerFSM. A second chain starts in
 * PlayAnimation: it takes the animation bundle from the caches in Memory or loads it, then an
 * optional dot-voice bundle, and fires "show_clip". Posting to Twitter first checks the storage
 * permission, then a cooldown kept encrypted in Memory and in saved storage, before
 * TwitterImageCommitter receives the screenshot settings. getDB and get_mandrake_type are read by
 * almost every method, so ViewMandrakeStart has to run before any loading, posting or animation
 * method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Syderex.CodeExtensions;

public class mandrakeDetail : MonoBehaviour
{
    /// <summary>
    /// The sprite is swapped to the entry's own sprite once its bundle loads. The same component is
    /// handed to the share settings as the image to post.
    /// </summary>
    public tk2dBaseSprite mandrake_panel;
    /// <summary>
    /// Each child of this panel is one grade mark; the first "grade" children are shown and the
    /// rest are hidden.
    /// </summary>
    public GameObject grid_panel;
    public GameObject rare_icon;
    public GameObject normal_only;
    public RPGTextMesh label_no_group;
    public RPGTextMesh label_title;
    public RPGTextMesh label_name;
    public RPGTextMesh label_time;
    public RPGTextMesh label_coin_harvest;
    public RPGTextMesh label_master;
    public tk2dSlicedSprite gauge_master;
    public RPGTextMesh label_info1;
    public RPGTextMesh label_info2;
    public tk2dBaseSprite background;

    //voice
    public GameObject obj_voice_actor;
    public RPGTextMesh label_voice_actor;

    public GameObject logo_image;
    public GameObject sprite_twitter_check;
    public GameObject btn_play_animation; // playAnimation
    public PlayMakerFSM obj_play_animation;

    public GameObject obj_SKillText;

    /// <summary>
    /// Together with the next field, this holds the sprite collection and animation library for the
    /// play-animation view. Both are kept as object and cast where they are used, and
    /// AniClipAssetUnload clears them.
    /// </summary>
    private object Asset_Tamhum_Group_col;
    private object Asset_Tamhum_Group_clip;
    private AudioClip Asset_AudioClip;

    /// <summary>
    /// Set only when the animation bundle was loaded fresh, not when it was taken from Memory's
    /// caches. AniClipAssetUnload therefore unloads only bundles this component loaded.
    /// </summary>
    private AssetBundle AssetBundle_AniClip; // mandrake animationclip load
    private AssetBundle AssetBundle_AudioClip; // dot animationclip audioclip load

    /// <summary>
    /// Set true when the animation bundle comes from Memory's cache. This keeps LoadAssetAnimation
    /// and LoadMixMandAssetEnd from storing it in AssetBundle_AniClip.
    /// </summary>
    private bool AleadyLoadAsset = false; //已载入动画素材

    /// <summary>
    /// Groups the share button's collider and sprite. The Enabled setter only swaps the sprite
    /// between the on and off names and leaves the collider untouched; PostTwitterProcess reads
    /// Enabled as the button state.
    /// </summary>
    [Serializable]
    public class PostTwitterButtonUIGroup
    {
        public BoxCollider2D m_Collider;
        public tk2dSlicedSprite m_Sprite;
        private bool m_Enable;

        public bool Enabled
        {
            get
            {
                return m_Enable;
            }
            set
            {
                m_Enable = value;
                m_Sprite.SetSprite(value ? "UI_Btn_SNS_twitter" : "UI_Btn_SNS_twitter_off");
            }
        }
    }
    public PostTwitterButtonUIGroup m_UI_PostToTwitterButtonGroup;
    /// <summary>
    /// Compared against the GlobalConsts.MandrakeType values to choose between the normal, rare and
    /// mix paths.
    /// </summary>
    int get_mandrake_type;
    /// <summary>
    /// Entry record keyed by column name. The strings "-" and "null" mark absent values and are
    /// compared literally throughout.
    /// </summary>
    Dictionary<string, string> getDB;
    AudioClip voice_clip;
    AudioClip harvest_clip;

    private TwitterImageCommitter.SettingGroup twitterImageCommitSettings;
    /// <summary>
    /// True while the animation view is closed. PlayAnimation runs only while it is true and
    /// CloseAniClip only while it is false, so repeated taps cannot open or close the view twice.
    /// </summary>
    private bool close_aniclip = true; // mandrake animationclip close

    /// <summary>
    /// Prepares the share button: it hides the button when the setting is off, shows the check mark
    /// when this entry was already shared, and starts polling for server time.
    /// </summary>
    void CheckTwitterBtn(int mandrake_type, int mandrake_id)
    {

        // The button is moved far below the screen rather than deactivated, so it stays active but
        // out of view.
        if (msystem.SettingLoad("twitter_post_system_open") == "0")
            m_UI_PostToTwitterButtonGroup.m_Sprite.transform.localPosition = new Vector3(0f, -2000f, 0f);

        if (msystem.CheckSNSResult(mandrake_type, mandrake_id)) // 이미지 TW 기록 여부에 따라 표시
        {
            sprite_twitter_check.SetActive(true);
        }
        else
        {
            sprite_twitter_check.SetActive(false);
        }

        // Started by name, so it can only be stopped with StopCoroutine by the same string.
        StartCoroutine("CheckTwitterButton");
    }

    /// <summary>
    /// Polls every 0.5 s until ServerClock is synced, then sets the button state once. The wait
    /// also runs after that last check, so the coroutine ends half a second after setting it.
    /// </summary>
    IEnumerator CheckTwitterButton()
    {
        bool loop = true;

        while (loop)
        {
            if (ServerClock.GetInstance().IsSynced)
            {
                double past = 0;

                // The elapsed minutes written to past are not needed here, only the yes/no result.
                m_UI_PostToTwitterButtonGroup.Enabled = CanPostToTwitter(ref past);
                loop = false;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }


    // 배경 변경
    void ChangeBackground()
    {
        // Day runs from day_start_time up to, but not including, night_start_time in server hours.
        // For example, with 6 and 18, hours 6 to 17 give the day garden and hours 18 to 23 and 0
        // to 5 give the night one. If day_start_time is not below night_start_time, every hour
        // takes the night branch.
        if (msystem.SettingLoad("day_start_time").ToInt() <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < msystem.SettingLoad("night_start_time").ToInt())
        {
            // Only the BGM id is recorded here; nothing in this method starts playback.
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NORMAL;
            background.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_0");
        }
        else
        {
            Memory.Instance.MainBGM_Play_ID = (int)BGM_MAIN.HOUSE_NIGHT;
            background.SetSprite(Memory.Instance.Asset_garden_bg_col, "Garden_BG_1");
        }
    }

    // 만드라고라 데이타 읽어옴
    public void ViewMandrakeStart(int mandrake_type, int mandrake_id)
    {
        CheckTwitterBtn(mandrake_type, mandrake_id);
        ChangeBackground();
        get_mandrake_type = mandrake_type;
        // getDB must be filled before the branches below and before any asset callback, since each
        // of them reads it.
        getDB = msystem.GetMandrakeData(mandrake_type.ToString(), mandrake_id.ToString());

        // A fresh settings object is made on each call. A type other than the three checked leaves
        // MandrakeType and BackgroundImageName at their defaults.
        twitterImageCommitSettings = new TwitterImageCommitter.SettingGroup();
        twitterImageCommitSettings.MandrakeID = mandrake_id.ToString();
        if (mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL)
        {
            twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeNormal;
            twitterImageCommitSettings.BackgroundImageName = "sns_frame_01";
        }
        else if (mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_RARE)
        {
            twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeRare;
            twitterImageCommitSettings.BackgroundImageName = "sns_frame_02";
        }
        else if (mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX)
        {
            twitterImageCommitSettings.MandrakeType = GlobalConsts.RewardRecordType.TwitterShareMandrakeMix;
            twitterImageCommitSettings.BackgroundImageName = "sns_frame_03";
        }

        // "-" means there is no harvest-voice bundle, so the sprite load starts at once. Otherwise
        // CheckMandrakeType runs from the load callback, and the sprite load waits for the voice
        // bundle.
        if (getDB["voice_asset"] == "-")
        {
            CheckMandrakeType();
        }
        else
        {
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", getDB["voice_asset"]), new AssetBundleLoader.dlg_LoadAB(GetAssetBundleVoiceHarvest));
        }
    }
    /// <summary>
    /// Loads the harvest clip named by "voice", then calls Unload(false), which releases the bundle
    /// but keeps already loaded objects, so harvest_clip stays usable. The chain continues even
    /// when no bundle arrived.
    /// </summary>
    void GetAssetBundleVoiceHarvest(AssetBundle tmp_AssetBundle)
    {
        if (tmp_AssetBundle != null)
        {
            this.harvest_clip = Memory.LoadAsset(tmp_AssetBundle, getDB["voice"]);
            tmp_AssetBundle.Unload(false);
        }
        CheckMandrakeType();
    }

    /// <summary>
    /// Mix entries load the bundle named by "asset". Other types load a group bundle, for example
    /// group "3" gives mand_group_3.unity3d.
    /// </summary>
    void CheckMandrakeType()
    {
        CheckPlayAnimation_Button();
        if (get_mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX)
        {
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", getDB["asset"]), new AssetBundleLoader.dlg_LoadAB(ShowMandrakeMix));
        }
        else
        {
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("mand_group_{0}.unity3d", getDB["group"]), new AssetBundleLoader.dlg_LoadAB(ShowMandrake));
        }
    }

    // 만드라고라 Sprite 넣기
    void ShowMandrakeMix(AssetBundle tmp_AssetBundle)
    {
        if (getDB["voice_detail"] != "-" && tmp_AssetBundle != null)
        {
            this.voice_clip = Memory.LoadAsset(tmp_AssetBundle, getDB["voice_detail"]);
        }

        if (tmp_AssetBundle != null)
        {
            // Loaded as object and cast with "as", so a result that is not a sprite collection
            // ends up as a null atlas.
            object tempload = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("{0}", getDB["asset"]));
            tk2dSpriteCollectionData atlas = tempload as tk2dSpriteCollectionData;
            this.mandrake_panel.SetSprite(atlas, getDB["sprite"]);
        }

        if (this.twitterImageCommitSettings != null)
        {
            this.twitterImageCommitSettings.MandrakeImage = this.mandrake_panel;
            this.twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
        }

        // Kept in Memory, even when null, so that UnloadAsset can unload it with true later. The
        // bundle stays loaded while the window is shown because mandrake_panel draws from its
        // atlas.
        Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;

        ChangeMandrakeMixInfo();
    }

    // 만드라고라 Sprite 넣기
    void ShowMandrake(AssetBundle tmp_AssetBundle)
    {
        if (getDB["voice_detail"] != "-" && tmp_AssetBundle != null)
        {
            this.voice_clip = Memory.LoadAsset(tmp_AssetBundle, getDB["voice_detail"]);
        }

        if (tmp_AssetBundle != null)
        {
            string[] tempst = tmp_AssetBundle.GetAllAssetNames();
            tk2dSpriteCollectionData atlas = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_mand_group{0}", getDB["group"]));
            this.mandrake_panel.SetSprite(atlas, getDB["sprite"]);
        }

        if (this.twitterImageCommitSettings != null)
        {
            this.twitterImageCommitSettings.MandrakeImage = this.mandrake_panel;
            this.twitterImageCommitSettings.MandrakeImageName = getDB["sprite"];
        }

        Memory.Instance.get_AssetBundle_MandrakeDetail = tmp_AssetBundle;

        ChangeMandrakeInfo();
    }

    // 만드라고라 데이터 채우고 애니메이션 재생
    void ChangeMandrakeInfo()
    {
        if (getDB["grade"] == "0")
        {
            grid_panel.SetActive(false);
        }
        else
        {
            // The loop is 1-based and child i-1 is shown when i is at most the grade. With 5
            // children and grade 3, children 0 to 2 are shown and 3 to 4 are hidden; a grade above
            // the child count shows them all.
            for (int i = 1; i <= grid_panel.transform.childCount; i++)
            {
                if (i <= getDB["grade"].ToInt())
                {
                    grid_panel.transform.GetChild(i - 1).gameObject.SetActive(true);
                }
                else
                {
                    grid_panel.transform.GetChild(i - 1).gameObject.SetActive(false);
                }
            }
            // Asks UIGrid to lay out again so the visible marks close up without gaps.
            grid_panel.GetComponent<UIGrid>().repositionNow = true;
        }

        // Text 107 is a format string taking the entry number and category name. PostToTwitter
        // uses it again for the shared group text.
        string text_no_category = string.Format(msystem.TextLoad(107), getDB["no"], getDB["category_name"]);
        string text_discript_1 = msystem.LoadSeedDataString(getDB["group"], "discript_1");
        label_no_group.Text = string.Format("{0}{1}{2}", text_no_category, Environment.NewLine, text_discript_1);
        this.label_title.Text = getDB["character_title"];
        label_name.Text = getDB["character_name"];
        label_coin_harvest.Text = string.Format(msystem.TextLoad(148), getDB["coin"], msystem.GetMandCount(get_mandrake_type, getDB["id"].ToInt()));
        // Entry descriptions use the literal two characters "/n" as a line-break marker.
        label_info1.Text = getDB["dis1"].Replace("/n", Environment.NewLine);
        label_info2.Text = getDB["dis2"].Replace("/n", Environment.NewLine);

        // Values of 60 or more are divided by 60 and rounded up, then shown with text 150; for
        // example 90 becomes 1.5 and is shown as 2. Smaller values are shown unchanged with text
        // 149.
        if (getDB["time"].ToInt() >= 60)
        {
            label_time.Text = string.Format(msystem.TextLoad(150), Mathf.CeilToInt(getDB["time"].ToSingle() / 60));
        }
        else
        {
            label_time.Text = string.Format(msystem.TextLoad(149), getDB["time"]);
        }

        if (get_mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_NORMAL)
        {
            normal_only.SetActive(true);
            rare_icon.SetActive(false);
            // currCount is an int but maxCount is a float, so the division below is a float
            // division, not an integer one.
            int currCount = msystem.GetMandCount(get_mandrake_type, getDB["id"].ToInt());
            float maxCount = getDB["master_count"].ToSingle();
            label_master.Text = string.Format(msystem.TextLoad(151), currCount, maxCount);

            // 마스터 바 길이 조정
            if (currCount >= maxCount)
                gauge_master.dimensions = new Vector2(150f, 18f);
            else
                gauge_master.dimensions = new Vector2(((currCount / maxCount) * 130f) + 20f, 18f);
        }
        else
        {
            normal_only.SetActive(false);
            rare_icon.SetActive(true);
        }

        // 이벤트 / 스페셜 표식
        if (getDB["no"] == "event")
        {
            rare_icon.GetComponent<tk2dBaseSprite>().SetSprite("UI_event_icon");
        }
        else if (getDB["no"] == "special")
        {
            rare_icon.GetComponent<tk2dBaseSprite>().SetSprite("UI_detail_icon_special");
        }

        // 제휴 로고 reload
        if (getDB["ci_logo"] != "null")
        {
            ReloadTexture(getDB["ci_logo"]);
        }
        else
        {
            Destroy(logo_image);
        }

        // 성우명
        if (getDB["voice_detail"] != "-")
        {
            obj_voice_actor.SetActive(true);
            label_voice_actor.Text = getDB["voice_actor"];
        }
        else
        {
            obj_voice_actor.SetActive(false);
        }

        // The skill text shows only when the badge in equip slot 1 is a harvest skill.
        obj_SKillText.SetActive(Equip_Skill.IsHarvestSkill(Memory.Instance.user_Equip_slot_1_badge));

        // Fired last, so every label is already set when the FSM shows the window.
        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Fills the window for mix entries. It has no time, coin, mastery, skill text or icon
    /// toggling, and it does not activate or hide rare_icon.
    /// </summary>
    void ChangeMandrakeMixInfo()
    {
        if (getDB["grade"] == "0")
        {
            grid_panel.SetActive(false);
        }
        else
        {
            for (int i = 1; i <= grid_panel.transform.childCount; i++)
            {
                if (i <= getDB["grade"].ToInt())
                {
                    grid_panel.transform.GetChild(i - 1).gameObject.SetActive(true);
                }
                else
                {
                    grid_panel.transform.GetChild(i - 1).gameObject.SetActive(false);
                }
            }
            grid_panel.GetComponent<UIGrid>().repositionNow = true;
        }

        string text_no_category = string.Format(msystem.TextLoad(107), getDB["no"], getDB["category_name"]);
        string text_discript_1 = msystem.LoadSeedDataString(getDB["group"], "discript_1");
        label_no_group.Text = string.Format("{0}{1}{2}", text_no_category, Environment.NewLine, text_discript_1);
        this.label_title.Text = getDB["character_title"];
        label_name.Text = getDB["character_name"];
        label_info1.Text = getDB["dis1"].Replace("/n", Environment.NewLine);
        label_info2.Text = getDB["dis2"].Replace("/n", Environment.NewLine);

        // 제휴 로고 reload
        if (getDB["ci_logo"] != "null")
        {
            ReloadTexture(getDB["ci_logo"]);
        }
        else
        {
            Destroy(logo_image);
        }

        // 이벤트 / 스페셜 표식
        if (getDB["no"] == "event")
        {
            rare_icon.GetComponent<tk2dBaseSprite>().SetSprite("UI_event_icon");
        }
        else if (getDB["no"] == "special")
        {
            rare_icon.GetComponent<tk2dBaseSprite>().SetSprite("UI_detail_icon_special");
        }

        // 성우명
        if (getDB["voice_detail"] != "-")
        {
            obj_voice_actor.SetActive(true);
            label_voice_actor.Text = getDB["voice_actor"];
        }
        else
        {
            obj_voice_actor.SetActive(false);
        }

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    /// <summary>
    /// Set once and never cleared in this class, so the close sound and the "close_win" event fire
    /// only once per instance.
    /// </summary>
    bool isCloseWin;
    void CloseWin()
    {
        if (isCloseWin)
            return;

        isCloseWin = true;
        // Sound id 1 is played on closing here and in CloseAniClip; PlayAnimation uses id 2 on
        // opening.
        PublicManager.m_SoundController.PlaySE_ID(1);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    void ResetBackbutton()
    {
        Memory.Instance.BackButton = false;
    }

    /// <summary>
    /// Unload(true) also destroys the objects loaded from the detail bundle, including the atlas
    /// that mandrake_panel draws from.
    /// </summary>
    void UnloadAsset()
    {
        AniClipAssetUnload();
        if (Memory.Instance.get_AssetBundle_MandrakeDetail != null)
        {
            Memory.Instance.get_AssetBundle_MandrakeDetail.Unload(true);
        }
    }

    public void ReloadTexture(string load_logo)
    {
        // Builds {serverUrl_Resource}/{AssetBundlesFolder}/Logo/{name}.png from the "ci_logo"
        // value.
        string url = string.Format("{0}/{1}/Logo/{2}.png", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, load_logo);

        PublicManager.m_WebImageLoader.Load(url, new WebImageDownLoader.delegate_RecProc(dlg_ReloadTexture), new WebImageDownLoader.delegate_Fail(dlg_Fail));
    }

    /// <summary>
    /// A failed download ends the same way as an entry without a logo: the logo object is
    /// destroyed.
    /// </summary>
    void dlg_Fail(string arg_error)
    {
        Destroy(logo_image);
    }

    void dlg_ReloadTexture(Texture2D arg_Texture)
    {
        // The texture is passed in through the FSM variable "Texture", and the "set_texture" event
        // then applies it. The variable has to be set before the event fires.
        logo_image.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value = arg_Texture;
        logo_image.GetComponent<PlayMakerFSM>().Fsm.Event("set_texture");
    }

    void OpenLogoLink()
    {
        // The string "null" marks an entry without a link, and nothing is opened then.
        if (getDB["url"] != "null")
        {
            Application.OpenURL(getDB["url"]);
        }

    }

    void VoiceHarvest()
    {
        // Plays only when the entry has a "voice" value and the clip actually loaded. The volume
        // is applied to the channel index that PlayClip returns.
        if (getDB["voice"] != "-" && harvest_clip != null)
        {
            int eIndex = SoundManager.GetSingleton().PlayClip(harvest_clip, false);
            SoundManager.GetSingleton().SetVolume(eIndex, Memory.Instance.VolumeVOICE);
        }
    }
    void VoicePlay()
    {
        if (voice_clip != null)
        {
            int eIndex = SoundManager.GetSingleton().PlayClip(voice_clip, false);
            SoundManager.GetSingleton().SetVolume(eIndex, Memory.Instance.VolumeVOICE);
        }
    }

    /// <summary>
    /// Checks the share cooldown. It reads the encrypted last post time from Memory, falling back
    /// to saved storage. With nothing stored it returns true and leaves past untouched. Otherwise
    /// it sets past to the minutes since that time and compares it with minimum_twitter_post_mins.
    /// For example, a minimum of 60 and a post 45 minutes ago gives past 45 and false.
    /// </summary>
    bool CanPostToTwitter(ref double past)
    {
        double min = msystem.SettingLoad("minimum_twitter_post_mins").ToDouble();
        DateTime last = new DateTime();
        if (string.IsNullOrEmpty(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost))
        {
            Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost = Load.LoadString("EncryptedLastTimeOfRewardingTwitterPost");
        }

        if (string.IsNullOrEmpty(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost))
        {
            return true;
        }
        else
        {
            // The stored value is DateTime.ToBinary of server time, written as a string and
            // encrypted with SimpleAES, the same form PostToTwitter saves.
            last = DateTime.FromBinary(new SimpleAES().Decrypt(Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost).ToInt64());
        }
        if (ServerClock.GetInstance().IsSynced)
        {
            TimeSpan diff = ServerClock.GetInstance().Now - last;
            past = diff.TotalMinutes;
            if (past >= min)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            Debug.Log("please try later...");
            return false;
        }
    }

    /// <summary>
    /// When the app is available, the button is disabled, the screenshot screen is shown and the
    /// texts are filled before the commit. On success the button stays off and the current server
    /// time is saved as the new cooldown start. On failure the button is enabled again. Otherwise a
    /// confirm dialog calls OnInstallTwitterConfirm or OnInstallTwitterCancel on this object by
    /// name.
    /// </summary>
    void PostToTwitter(bool IsInstalled)
    {
        if (IsInstalled)
        {
            // In Progress
            m_UI_PostToTwitterButtonGroup.Enabled = false;
            PublicManager.m_MainController.ShowSnsScreenShot(true);

            GameObject snsScreenShotObject = PublicManager.m_MainController.GetSnsScreenShotObject();
            TwitterImageCommitter committer = snsScreenShotObject.GetComponent<TwitterImageCommitter>();
            this.twitterImageCommitSettings.GroupText = string.Format(msystem.TextLoad(107), getDB["no"], getDB["category_name"]);
            this.twitterImageCommitSettings.CategoryText = getDB["character_title"];
            this.twitterImageCommitSettings.NameText = getDB["character_name"];

            committer.Do(this.twitterImageCommitSettings, ()=> {
                // Update Timer
                m_UI_PostToTwitterButtonGroup.Enabled = false;
                Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost = new SimpleAES().Encrypt(ServerClock.GetInstance().Now.ToBinary().ToString());
                Save.SaveString("EncryptedLastTimeOfRewardingTwitterPost", Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost);
            }, ()=> {
                m_UI_PostToTwitterButtonGroup.Enabled = true;
            });
        }
        else
        {
            PublicManager.m_MainController.Confirm(msystem.TextLoad(460), msystem.TextLoad(3), gameObject, "OnInstallTwitterConfirm", "OnInstallTwitterCancel");
        }
    }

    void ShowGetAccountPermissionConfirm()
    {
        // Reached by name from the confirm dialog in OnTouchPostTwitter. Both non-granting
        // callbacks lead to the same cancel alert, and only a grant continues the post.
        UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, HandleActionPermissionsRequestCompleted, ShowGetAccountPermissionCancel, ShowGetAccountPermissionCancel);
    }

    void HandleActionPermissionsRequestCompleted()
    {
        PostTwitterProcess();
    }

    void ShowGetAccountPermissionCancel()
    {
        PublicManager.m_MainController.Alert(msystem.TextLoad(561), msystem.TextLoad(3));
    }

    /// <summary>
    /// The storage permission is checked first. When it is missing, the method asks through a
    /// confirm dialog and returns, and the post goes on only from
    /// HandleActionPermissionsRequestCompleted.
    /// </summary>
    public void OnTouchPostTwitter()
    {
        bool isPermitted = UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE);

        if (!isPermitted)
        {
            PublicManager.m_MainController.Confirm
            (
               msystem.TextLoad(560),
               msystem.TextLoad(3),
               gameObject,
               "ShowGetAccountPermissionConfirm",
               "ShowGetAccountPermissionCancel"
            );

            return;
        }

        PostTwitterProcess();
    }

    /// <summary>
    /// Posts only when both the cooldown has passed and the button is enabled. If the cooldown has
    /// passed but the button is off, a message is shown and the button is enabled again, so the
    /// next tap goes through.
    /// </summary>
    void PostTwitterProcess()
    {
        double min = msystem.SettingLoad("minimum_twitter_post_mins").ToDouble();
        double past = 0;
        if (CanPostToTwitter(ref past))
        {
            if (m_UI_PostToTwitterButtonGroup.Enabled)
            {
                PostToTwitter(NPBinding.Sharing.IsTwitterShareServiceAvailable());
            }
            else
            {
                Debug.Log("OnTouchPostTwitter : try again.");
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(462), msystem.TextLoad(3));
                m_UI_PostToTwitterButtonGroup.Enabled = true;
            }
        }
        else
        {
            // Minutes left are shown in whole hours from 60 up and in minutes below that. For
            // example, a minimum of 180 and 50 past leaves 130, shown as 2 hours. 15.4 left is
            // shown as 16 minutes, so this message never shows 0.
            double left = min - past;
            Debug.Log(string.Format("OnTouchPostTwitter : not yet = {0} min left.", left));
            if (left >= 60)
            {
                PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(458), (int)(left / 60)), msystem.TextLoad(3));
            }
            else
            {
                PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(459), (int)left + 1), msystem.TextLoad(3));
            }
        }
    }

    public void OnInstallTwitterConfirm()
    {
        Application.OpenURL(msystem.SettingLoad("url_twitter_android"));
    }

    /// <summary>
    /// Named as the cancel target in PostToTwitter's dialog; dismissing it does nothing further.
    /// </summary>
    public void OnInstallTwitterCancel()
    {

    }


    /////////////// Play Animation
    ///
    void CheckPlayAnimation_Button()
    {
        if (get_mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX && getDB["anime_asset"] == "-")
            btn_play_animation.SetActive(false);
    }

    /// <summary>
    /// Clears the animation references and unloads with true only the bundles this instance stored.
    /// Bundles taken from Memory's caches were never stored here and stay loaded.
    /// </summary>
    void AniClipAssetUnload()
    {
        Asset_Tamhum_Group_col = null;
        Asset_Tamhum_Group_clip = null;
        if (AssetBundle_AniClip != null )
            AssetBundle_AniClip.Unload(true);

        if (AssetBundle_AudioClip != null)
            AssetBundle_AudioClip.Unload(true);

    }

    /// <summary>
    /// Stops the animation, closes the clip view through the FSM and releases the animation assets.
    /// </summary>
    void CloseAniClip()
    {
        if (close_aniclip)
            return;

        close_aniclip = true;
        PublicManager.m_SoundController.PlaySE_ID(1);
        obj_play_animation.Fsm.Event("stop_anime");
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_clip");
        AniClipAssetUnload();
    }

    /// <summary>
    /// Shows the loading screen, then gets the animation bundle either from Memory's cache or by
    /// loading it. The loading screen is closed in CompleteDotAnime at the end of the chain.
    /// </summary>
    void PlayAnimation()
    {
        if (!close_aniclip)
            return;

        close_aniclip = false;
        PublicManager.m_SoundController.PlaySE_ID(2);
        PublicManager.m_MainController.ShowLoading();

        if (get_mandrake_type == (int)GlobalConsts.MandrakeType.MANDRAKE_TYPE_MIX)
        {
            if (getDB["anime_asset"] != "-")
            {
                // The mix cache is keyed by "anime_asset", while the group cache used below is
                // keyed by "group".
                if (!Memory.Instance.get_AniAssetBundleMix.ContainsKey(getDB["anime_asset"]))
                {
                    PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", getDB["anime_asset"]), new AssetBundleLoader.dlg_LoadAB(LoadMixMandAssetEnd));
                }
                else
                {
                    // The flag is set before the callback runs, so the cached bundle is not stored
                    // as one this instance owns.
                    AleadyLoadAsset = true;
                    LoadMixMandAssetEnd(Memory.Instance.get_AniAssetBundleMix[getDB["anime_asset"]]);
                }
            }
        }
        else
        {
            if (!Memory.Instance.get_AniAssetBundle.ContainsKey(getDB["group"]))
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("ani_group_{0}.unity3d", getDB["group"]), new AssetBundleLoader.dlg_LoadAB(LoadAssetAnimation));
            }
            else
            {
                AleadyLoadAsset = true;
                LoadAssetAnimation(Memory.Instance.get_AniAssetBundle[getDB["group"]]);
            }    
        }
    }

    /// <summary>
    /// Loads the sprite collection named ani_group_{group} and the animation library named "clip"
    /// from the bundle.
    /// </summary>
    void LoadAssetAnimation(AssetBundle tmp_AssetBundle)
    {
        Asset_Tamhum_Group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle,string.Format("ani_group_{0}",getDB["group"]));
        Asset_Tamhum_Group_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle,"clip");

        if (!AleadyLoadAsset)
            AssetBundle_AniClip = tmp_AssetBundle;
        
        SetAniGroupAsset();
    }

    void LoadMixMandAssetEnd(AssetBundle tmp_AssetBundle)
    {
        Asset_Tamhum_Group_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("{0}", getDB["anime_asset"]));
        Asset_Tamhum_Group_clip = Memory.LoadAsset<tk2dSpriteAnimation>(tmp_AssetBundle, "clip");

        if (!AleadyLoadAsset)
            AssetBundle_AniClip = tmp_AssetBundle;

        SetMixAniGroupAsset();
    }

    void SetAniGroupAsset()
    {
        // The clip names come from "anime_clip" with _1 for standing, _2 for moving and _3 for
        // touch; for example "m5" gives m5_1, m5_2 and m5_3.
        obj_play_animation.GetComponent<tk2dSpriteAnimator>().Library = Asset_Tamhum_Group_clip as tk2dSpriteAnimation;
        obj_play_animation.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("ani_group_{0}", getDB["group"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_stand").Value = string.Format("{0}_1", getDB["anime_clip"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", getDB["anime_clip"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", getDB["anime_clip"]);
        LoadVoiceDotAsset();
    }

    void SetMixAniGroupAsset()
    {
        obj_play_animation.GetComponent<tk2dSpriteAnimator>().Library = Asset_Tamhum_Group_clip as tk2dSpriteAnimation;
        obj_play_animation.Fsm.Variables.GetFsmString("ani_lib").Value = string.Format("{0}", getDB["anime_asset"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_stand").Value = string.Format("{0}_1", getDB["anime_clip"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_move").Value = string.Format("{0}_2", getDB["anime_clip"]);
        obj_play_animation.Fsm.Variables.GetFsmString("ani_touch").Value = string.Format("{0}_3", getDB["anime_clip"]);
        LoadVoiceDotAsset();
    }

    /// <summary>
    /// The dot voice is optional, and both paths end in CompleteDotAnime.
    /// </summary>
    void LoadVoiceDotAsset()
    {
        if (getDB["voice_dot_asset"] != "-")
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", getDB["voice_dot_asset"]), new AssetBundleLoader.dlg_LoadAB(LoadVoiceDot));
        else
            CompleteDotAnime();
    }

    void LoadVoiceDot(AssetBundle tmp_AssetBundle)
    {
        if (tmp_AssetBundle != null)
        {
            Asset_AudioClip = Memory.LoadAsset(tmp_AssetBundle, getDB["voice_dot"]);
            // Kept so that AniClipAssetUnload can unload it with true when the view closes.
            AssetBundle_AudioClip = tmp_AssetBundle;
        }

        CompleteDotAnime();
    }

    /// <summary>
    /// Closes the loading screen opened by PlayAnimation and lets the FSM show the clip.
    /// </summary>
    void CompleteDotAnime()
    {
        PublicManager.m_MainController.CloseLoading();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_clip");
    }

    void TouchedChara()
    {
        // The dot voice plays only if it loaded, but the touch animation event always fires.
        if (Asset_AudioClip != null)
        {
            PublicManager.m_SoundController.PlaySE_VoiceDot(Asset_AudioClip);
        }
        obj_play_animation.Fsm.Event("touched_anime");
    }
}
