/*
 * Fills a popup describing a mandrake or an illustration. The Show methods read the data tables,
 * set the text labels and the seed icon right away, and request an asset bundle for the main icon
 * while the loading indicator is shown. The bundle callback loads the atlas, sets the icon,
 * unloads the bundle, closes the loading indicator and sends the PlayMakerFSM show_win event. The
 * sprite name and mandrake row pass from the Show call to the callback through two private fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class Friend_AvataInfo : MonoBehaviour
{
    public tk2dBaseSprite Object_SeedIcon;
    public tk2dBaseSprite Object_SeedGrade;
    public tk2dBaseSprite Object_MandIcon;

    public RPGTextMesh Lbl_GroupName;       // 그룹 이름        // 프로젝터는 discript_1
    public RPGTextMesh Lbl_SeedName;        // 씨앗 이름        // 프로젝터는 name
    public RPGTextMesh Lbl_MandName;       // 만드레이크 이름   // illust은  info1
    public RPGTextMesh Lbl_Info1;

    /// <summary>
    /// Written by the Show methods and read later by the bundle callbacks, so both fields must be
    /// set before the bundle request is made.
    /// </summary>
    private string set_icon_sprite;
    private Dictionary<string, string> load_mand = new Dictionary<string, string>();

    /// <summary>
    /// a_type "illust" reads db_illust_list_v2 and loads the illustration bundle; any other value
    /// treats the id as a db_avata_icon_list row that points at a mandrake.
    /// </summary>
    public void ShowWin(string a_avata_id, string a_type)
    {
        PublicManager.m_MainController.ShowLoading();

        if (a_avata_id == "0") a_avata_id = "1";    // 조사연구소에서 열지 않았을 경우 db에 값이 없어서 그렇다. 1로 바꿔주기.
        string tmp_group = null;
        if (a_type == "illust")
        {
            Dictionary<string, string> illustData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", a_avata_id)[0];
            set_icon_sprite = illustData["file_name"];
            tmp_group = illustData["group"];
            Lbl_MandName.Text = illustData["info1"];
            PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_illust.unity3d", LoadIllustIcon);
        }
        else
        {
            Dictionary<string, string> avataData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", a_avata_id)[0];
            set_icon_sprite = avataData["icon"];

            load_mand = msystem.GetMandrakeData(avataData["m_type"], avataData["m_id"]);
            tmp_group = load_mand["group"];
            // Category name goes on the first line, then the title and the name separated by a
            // space.
            Lbl_MandName.Text = string.Format("{0}{1}{2} {3}", load_mand["category_name"], System.Environment.NewLine, load_mand["character_title"], load_mand["character_name"]);

            // mandType "2" uses the mix bundle. LoadMandrakeIcon checks the same field to choose
            // the matching atlas, so the two places must agree.
            if (load_mand["mandType"] == "2")
            {
                PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
            }
            else
            { // 만드레이크일 때
                // For group "3" this requests icon_mand_group3.unity3d, and the callback then
                // opens atlas_icon_mand_group3.
                PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mand_group" + load_mand["group"] + ".unity3d", LoadMandrakeIcon);
            }
        }

        // The seed labels and seed icon come from the already loaded collection and are set
        // immediately, while the main icon waits for the bundle.
        Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionary(tmp_group);
        Lbl_SeedName.Text = seedData["name"];
        Lbl_GroupName.Text = seedData["discript_1"];
        Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedData["sprite"]);

        // Grade "0" or "-" hides the star; otherwise, for example, grade "2" shows sprite
        // UI_grade_star_2.
        if (seedData["seed_grade"] == "0" || seedData["seed_grade"] == "-")
        {
            Object_SeedGrade.gameObject.SetActive(false);
        }
        else
        {
            Object_SeedGrade.gameObject.SetActive(true);
            Object_SeedGrade.SetSprite("UI_grade_star_"+seedData["seed_grade"]);
        }
    }

    /// <summary>
    /// Works like the non-illustration path of ShowWin but is keyed directly by mandrake type and
    /// id, and takes the icon sprite from the mandrake row's sprite field.
    /// </summary>
    public void ShowWinByMandId(string a_mand_type, string a_mand_id, string a_info1)
    {
        PublicManager.m_MainController.ShowLoading();

        string tmp_group = null;
        load_mand = msystem.GetMandrakeData(a_mand_type, a_mand_id);
        set_icon_sprite = load_mand["sprite"];
        tmp_group = load_mand["group"];
        Lbl_MandName.Text = string.Format("{0}{1}{2} {3}", load_mand["category_name"], System.Environment.NewLine, load_mand["character_title"], load_mand["character_name"]);

        if (load_mand["mandType"] == "2")
        {
            PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mix.unity3d", LoadMandrakeIcon);
        }
        else
        { // 만드레이크일 때
            PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_mand_group" + load_mand["group"] + ".unity3d", LoadMandrakeIcon);
        }

        Dictionary<string, string> seedData = msystem.LoadSeedDataTypeDictionary(tmp_group);
        Lbl_SeedName.Text = seedData["name"];
        Lbl_GroupName.Text = seedData["discript_1"];
        Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, seedData["sprite"]);

        if (seedData["seed_grade"] == "0" || seedData["seed_grade"] == "-")
        {
            Object_SeedGrade.gameObject.SetActive(false);
        }
        else
        {
            Object_SeedGrade.gameObject.SetActive(true);
            Object_SeedGrade.SetSprite("UI_grade_star_" + seedData["seed_grade"]);
        }

        // Lbl_Info1 may be left unassigned, and a null a_info1 hides it.
        if (Lbl_Info1 != null)
        {
            if (a_info1 == null)
            {
                Lbl_Info1.gameObject.SetActive(false);
            }
            else
            {
                Lbl_Info1.Text = a_info1;
            }
        }
    }

    /// <summary>
    /// Sets the labels directly with no bundle load, so it shows no loading indicator and sends no
    /// show_win event.
    /// </summary>
    public void ShowCollectionRewardInfo(string a_type, string a_mand_id, string a_info1 = null)
    {
        PublicManager.m_SoundController.PlaySE_ID(9);

        string group = null;
        string sprite_id = null;

        if (a_type == "4")
        {
            group = "";
            sprite_id = "";
        }
        else if (a_type == "5")
        {
            group = "";
            sprite_id = "";
        }

        Lbl_GroupName.Text = group;
        Object_SeedIcon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, sprite_id);

        Lbl_SeedName.Text = a_info1;
    }

    private void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
    {
        // -- 아틀라스 불러오기
        tk2dSpriteCollectionData atlasData = null;
        if (load_mand["mandType"] == "2")
        {
            atlasData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mix");
        }
        else
        {
            atlasData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_mand_group" + load_mand["group"]);
        }
        Object_MandIcon.SetSprite(atlasData, set_icon_sprite);

        // Unload(false) releases the bundle but keeps the loaded atlas, so the sprite set above
        // remains valid.
        tmp_AssetBundle.Unload(false);

        // Closes the loading indicator opened by the Show method, and only then lets the FSM open
        // the window.
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_SoundController.PlaySE_ID(9);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    private void LoadIllustIcon(AssetBundle tmp_AssetBundle)
    {
        // -- 아틀라스 불러오기
        tk2dSpriteCollectionData atlasData = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_illust");
        Object_MandIcon.SetSprite(atlasData, set_icon_sprite);

        tmp_AssetBundle.Unload(false);

        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_SoundController.PlaySE_ID(9);
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    public void CloseWin()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        // Closing is handled by the FSM's close_win event.
        this.GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }

    private void ResetBackbutton()
    { // 뒤로 가기 버튼 상태 초기화
        Memory.Instance.BackButton = false;
    }
}
