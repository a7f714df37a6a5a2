/*
 * Builds and fills the collection-reward window. Awake caches the category toggles, names each
 * toggle by its index, labels it, hides any category with no data rows, and caches the reward
 * slots under Object_Grid. ShowCollectionReward splits the rows of db_collection_reward into
 * claimed rows (endDB) and unclaimed rows that can be claimed, grouped by category, then loads the
 * icon bundle asynchronously. The bundle callback stores the sprite atlas and calls ViewList,
 * which refreshes the counter and fills the slots for set_cate. Category strings are toggle
 * indexes, so data cate "1" is stored under key "0", and "3" selects the claimed list.
 */
using System.Collections.Generic;
using UnityEngine;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class CollectionReward_Panel : MonoBehaviour
{
    public UIGrid cate_grid;
    UIToggle[] cate_tgl;
    /// <summary>
    /// Unclaimed, claimable rows keyed by toggle index "0" to "2"; filled by ShowCollectionReward
    /// and read by ShowMandrakeCollection.
    /// </summary>
    Dictionary<string, List<Dictionary<string, string>>> ingDB = new Dictionary<string, List<Dictionary<string, string>>>();
    List<Dictionary<string, string>> endDB = new List<Dictionary<string, string>>();
    List<Dictionary<string, string>> setDB = new List<Dictionary<string, string>>();
    CollectionReward_SubStory[] SubStoryPlayButton;
    public UIScrollView DragPanel;
    public UIGrid Object_Grid;
    public GameObject btn_Close, List_Panel;
    public GameObject EmptyText;
    public RPGTextMesh Object_Title_Label;
    public tk2dTextMesh Object_Count_Label;
    string set_cate;
    /// <summary>
    /// All rows of db_collection_reward by position, kept so that UpdateCollectCount can count them
    /// again after a reward is taken.
    /// </summary>
    Dictionary<int, Dictionary<string, string>> getDB;
    int load_group_index, load_group_count;
    tk2dSpriteCollectionData get_col;
    int CompleteCount, TotalCount;
    public AssetBundle Asset_RewardIcon;

    void Awake()
    {
        cate_tgl = new UIToggle[cate_grid.transform.childCount];
        for (int i = 0; i < cate_grid.transform.childCount; i++) {
            cate_tgl[i] = cate_grid.transform.GetChild(i).GetComponent<UIToggle>();
            cate_tgl[i].name = string.Format("{0}", i);
            // Label texts come from consecutive text ids, one per toggle in child order.
            cate_tgl[i].transform.Find("Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(546 + i);
        }

        // 각각 컨텐츠 카테고리에 일치한게 없다면 비활성화
        if (OwlDataAssetManager.Instance.FindData("db_collection_reward", "cate", "1") == null)
        {
            cate_tgl[0].gameObject.SetActive(false);
        }
        if (OwlDataAssetManager.Instance.FindData("db_collection_reward", "cate", "2") == null)
        {
            cate_tgl[1].gameObject.SetActive(false);
        }
        if (OwlDataAssetManager.Instance.FindData("db_collection_reward", "cate", "3") == null)
        {
            cate_tgl[2].gameObject.SetActive(false);
        }

        // Repositioning after the hides closes the gaps that hidden categories leave in the grid.
        cate_grid.Reposition();

        // The slots are a fixed pool, so at most this many rows can be shown in one category.
        SubStoryPlayButton = new CollectionReward_SubStory[Object_Grid.transform.childCount];
        for (int i = 0; i < Object_Grid.transform.childCount; i++) {
            SubStoryPlayButton[i] = Object_Grid.transform.GetChild(i).GetComponent<CollectionReward_SubStory>();
        }
    }
    /// <summary>
    /// a_cate is a toggle index string, such as "0" for data cate "1", and it becomes the tab that
    /// opens first.
    /// </summary>
    public void ShowCollectionReward(string a_cate)
    {
        set_cate = a_cate;
        PublicManager.m_MainController.ShowLoading();
        getDB = OwlDataAssetManager.Instance.FindData("db_collection_reward");

        // 완료, 수령 여부로 분류
        List<Dictionary<string, string>> cate1 = new List<Dictionary<string, string>>();
        List<Dictionary<string, string>> cate2 = new List<Dictionary<string, string>>();
        List<Dictionary<string, string>> cate3 = new List<Dictionary<string, string>>();
        for (int i = 0; i < getDB.Count; i++)
        {
            // 수령한 리워드가 아니면
            if (Memory.Instance.LoadCollectionReward[getDB[i]["save_slot"].ToInt() - 1] == false)
            {
                // 바로 수령 가능한 setDB
                if (getDB[i]["get"] == "1")
                {
                    switch (getDB[i]["cate"])
                    {
                        case "1":
                            cate1.Add(getDB[i]);
                            break;
                        case "2":
                            cate2.Add(getDB[i]);
                            break;
                        case "3":
                            cate3.Add(getDB[i]);
                            break;
                    }
                }
                // 확인 후 수령 가능한 setDB
                else if (getDB[i]["get"] == "2" && CheckGetType2(getDB[i]))
                {
                    switch (getDB[i]["cate"])
                    {
                        case "1":
                            cate1.Add(getDB[i]);
                            break;
                        case "2":
                            cate2.Add(getDB[i]);
                            break;
                        case "3":
                            cate3.Add(getDB[i]);
                            break;
                    }
                }
            }
            // 수령한 리워드면
            else {
                endDB.Add(getDB[i]);
            }
        }

        ingDB.Add("0", cate1);
        ingDB.Add("1", cate2);
        ingDB.Add("2", cate3);

        //mandrake icon load
        PublicManager.m_AssetLoader.GetSingleAssetBundle("icon_collection_reward.unity3d", LoadMandrakeIcon);
    }
    void LoadMandrakeIcon(AssetBundle tmp_AssetBundle)
    {
        // The atlas must be stored before ViewList, because every filled slot receives get_col.
        get_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, "atlas_icon_collection_reward");
        Asset_RewardIcon = tmp_AssetBundle;
        PublicManager.m_MainController.CloseLoading();
        ViewList();
    }
    // 달성해야 하는 컨텐츠가 3개일 경우
    bool CheckGetType2(Dictionary<string, string> set_Data)
    {
        int set_Count = 3;
        int complete_Count = 0;
        // 컨텐츠 계산 숫자
        for (int i = 1; i <= 3; i++)
        {
            // 비어있을 경우 체크대상에서 제외
            if (set_Data[string.Format("check_type{0}", i)] == "-")
            {
                set_Count--;
            }
            // check_type이 4 or 5면 씨앗주머니 여부는 msystem 함수 사용
            else if (set_Data[string.Format("check_type{0}", i)] == "4" || set_Data[string.Format("check_type{0}", i)] == "5")
            {
                if (msystem.CheckSeedItem(set_Data[string.Format("check_id{0}", i)]) == true)
                {
                    complete_Count++;
                }
            }
            // check_type이 6이면 탐혼 여부는 msystem 함수 사용
            else if (set_Data[string.Format("check_type{0}", i)] == "6")
            {
                if (msystem.LoadTamhumData(set_Data[string.Format("check_id{0}", i)].ToInt()) > 0)
                {
                    complete_Count++;
                }
            }
            else if (msystem.GetMandCount(set_Data[string.Format("check_type{0}", i)].ToInt(), set_Data[string.Format("check_id{0}", i)].ToInt()) >= 1)
            {
                complete_Count++;
            }
        }

        if (set_Count == complete_Count) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// The toggle's name is its index, set in Awake, and it is compared with set_cate so that
    /// clicking the open tab does nothing.
    /// </summary>
    void ViewCate(GameObject a_btn)
    {
        if(set_cate != a_btn.name)
        {
            PublicManager.m_SoundController.PlaySE_ID(2);
            set_cate = a_btn.name;
            ShowMandrakeCollection();
        }
    }
    /// <summary>
    /// Only rows with get "1" count toward the total. For example, with 10 such rows and 4 claimed
    /// flags the label reads "4/10", and rows with get "2" are left out of both numbers.
    /// </summary>
    public void UpdateCollectCount()
    {
        CompleteCount = 0;
        TotalCount = 0;

        for (int i = 0; i < getDB.Count; i++)
        {
            if (getDB[i]["get"] == "1")
            {
                TotalCount++;
                if (Memory.Instance.LoadCollectionReward[getDB[i]["save_slot"].ToInt() - 1] == true)
                {
                    CompleteCount++;
                }
            }
        }
        Object_Title_Label.Text = msystem.TextLoad(467);//collection completion
        Object_Count_Label.text = string.Format("{0}/{1}", CompleteCount, TotalCount);
    }
    void ViewList()
    {
        UpdateCollectCount();
        ShowMandrakeCollection();
        PublicManager.m_MainController.CloseLoading();
    }
    public void CloseWin()
    {
        btn_Close.SetActive(false);
        List_Panel.SetActive(false);
        
        PublicManager.m_SoundController.PlaySE_ID(2);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
    }
    /// <summary>
    /// Unloading with true also frees the atlas loaded from the bundle, so the slots must no longer
    /// be shown after this.
    /// </summary>
    void ResetBackbutton()
    {
        if (Asset_RewardIcon != null)
        {
            Asset_RewardIcon.Unload(true);
        }
        Memory.Instance.BackButton = false;
    }
    void ShowMandrakeCollection()
    {
        if (set_cate == "3") // 완료탭 전환 시
        {
            // This assigns the endDB list itself, not a copy.
            setDB = endDB;
        }
        else // 수집탭
        {
            setDB = ingDB[set_cate];
        }
        //empty 처리
        if (setDB.Count == 0)
        {
            EmptyText.SetActive(true);
        }
        else
        {
            EmptyText.SetActive(false);
        }

        // Slots past the row count are hidden. Rows past the slot count are not shown.
        for (int i = 0; i < Object_Grid.transform.childCount; i++) {
            if (i < setDB.Count) {
                //set our data
                SubStoryPlayButton[i].set_col = get_col;
                SubStoryPlayButton[i].set_Data = setDB[i];
                SubStoryPlayButton[i].gameObject.SetActive(true);
                SubStoryPlayButton[i].UpdateContent();
            } else {
                SubStoryPlayButton[i].gameObject.SetActive(false);
            }
        }

        // The claimed tab "3" selects toggle index 3, so the grid needs a fourth toggle for it.
        cate_tgl[set_cate.ToInt()].value = true;

        GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
        Object_Grid.repositionNow = true;
        DragPanel.ResetPosition();
    }
}
