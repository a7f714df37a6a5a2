/*
 * Drives a friend-invite window. On Start it shows a loading overlay, greys out the share buttons
 * behind a cover, asks the server for the player's recommend state, and fills the reward grid from
 * the "db_friend_invite" data rows. The state reply turns sharing on when a public serial comes
 * back, keeps that serial for share messages and refreshes the check marks for rewards already
 * earned. It then chains a reward-list request, whose reply closes the overlay. Entering a
 * friend's serial sends a register request unless it matches the player's own serial. Share
 * buttons hand a formatted message to SnsPost, and the window opens and closes through PlayMaker
 * events.
 */
using System;
using Syderex.SnsPost;
using UnityEngine;
using OwlDataAssetComponent;
using Veltalor;

public class Friend_Invite : MonoBehaviour {
  [Serializable]
  public class UILinker {
    public UIInput                     FriendPublicSerialInput;
    public RPGTextMesh                 MyPublicSerialInput;

    public GameObject                  SnsPostCoverObject;
    public tk2dSlicedSprite            CopyButtonImage;
    public tk2dSlicedSprite            FacebookButtonImage;
    public tk2dSlicedSprite            LineButtonImage;
    public tk2dSlicedSprite            TwitterButtonImage;
    public BoxCollider2D               CopyButtonCollider;
    public BoxCollider2D               FacebookButtonCollider;
    public BoxCollider2D               LineButtonCollider;
    public BoxCollider2D               TwitterButtonCollider;
    public GameObject                  RewardItemGrid;
  }
  /// <summary>
  /// The scene assigns these references; Start and the server callbacks use them without null
  /// checks.
  /// </summary>
  public UILinker                    UI;

  /// <summary>
  /// Start fills this with one entry per child of the reward grid, in child order.
  /// </summary>
  public GameObject[]                Item;

  /// <summary>
  /// Holds the player's own serial once the state reply supplies a non-empty one. The share
  /// messages and the self-invite check both read it.
  /// </summary>
  private string                     myPublicSerialText;
  /// <summary>
  /// Number of invites already counted. Entries whose index is below this value show their check
  /// mark.
  /// </summary>
  private int                        recommended_count;

  private string                     storeLink;
  /// <summary>
  /// In each pair, index 0 is the enabled sprite and index 1 the disabled one; setButtonImageActive
  /// chooses between them by its flag.
  /// </summary>
  private static readonly string[]   kCopyButtonImage     = {"UI_Btn_small","UI_Btn_small",};
  private static readonly string[]   kFacebookButtonImage = {"UI_Btn_Login_FB","UI_Btn_Login_FB_off",};
  private static readonly string[]   kLineButtonImage     = {"UI_Btn_SNS_LINE","UI_Btn_SNS_LINE_off",};
  private static readonly string[]   kTwitterButtonImage  = {"UI_Btn_SNS_twitter","UI_Btn_SNS_twitter_off",};
  
  private static readonly string     kRequestRecommendStatePage = "ajax_UpdateRecommendState.aspx";
  private static readonly string     kRequestGetRecommendRewardInfoListPage = "ajax_GetRecommendRewardInfoList.aspx";
  private static readonly string     kRegisterRecommendTargetPage = "ajax_RegisterRecommendTarget.aspx";

  /// <summary>
  /// Each of these properties calls GetComponent on every access, so it returns null if that
  /// component is not on the same GameObject.
  /// </summary>
  public HttpRequester               Http { get { return gameObject.GetComponent<HttpRequester>(); } }
  public PlayMakerFSM                FSM  { get { return gameObject.GetComponent<PlayMakerFSM>();  } }
  public SnsPost                     SNS  { get { return gameObject.GetComponent<SnsPost>();       } }
  
  void Start () {
    // The store link is loaded once here and then inserted into every share message.
    storeLink = msystem.SettingLoad("ShareImageURL_AOS"); 

    PublicManager.m_MainController.ShowLoading();
    
    // Sharing stays blocked under the cover, with grey sprites and no colliders, until the state
    // reply shows that a serial exists.
    UI.SnsPostCoverObject.SetActive(true);
    setButtonImageActive(false);
    setButtonColliderActive(false);

    // The request is only started here. Its callback can run after the grid below is built, which
    // is why it updates the check marks again.
    requestRecommendState(Memory.Instance.userkey, Memory.Instance.uuid);

    //init
    var invite_rewards = OwlDataAssetManager.Instance.FindData("db_friend_invite");

    // The data rows are read with the same index as the grid children, so the data table needs at
    // least as many rows as the grid has children.
    Item = new GameObject[UI.RewardItemGrid.transform.childCount];

    tk2dSprite item_icon = null;

    for (int i = 0; i < UI.RewardItemGrid.transform.childCount; i++) {
      Item[i] = UI.RewardItemGrid.transform.GetChild(i).gameObject;

      //전부 가져온다.
      Item[i].transform.Find("text_reward_value").GetComponent<RPGTextMesh>().Text = string.Format("+{0}",invite_rewards[i]["value"]); //daia value
      Item[i].transform.Find("text_reward_day")  .GetComponent<RPGTextMesh>().Text = invite_rewards[i]["text"]; //count text

      // This uses whatever recommended_count holds at this moment. The state reply applies the
      // same rule again once it arrives.
      if(i < recommended_count){
        Item[i].transform.Find("sprite_check").transform.localScale = Vector3.one; //check 보이게 수정
      }
      else{
        Item[i].transform.Find("sprite_check").transform.localScale = Vector3.zero;
      }

      item_icon = Item[i].transform.Find("sprite_item").GetComponent<tk2dSprite>();
      item_icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, invite_rewards[i]["icon"]);
      // Position and scale come from string columns parsed as floats; z is fixed at 0 for position
      // and 1 for scale.
      item_icon.transform.localPosition = new Vector3(float.Parse(invite_rewards[i]["pos_x"]),float.Parse(invite_rewards[i]["pos_y"]),0.0f);
      item_icon.scale = new Vector3(float.Parse(invite_rewards[i]["scale_x"]),float.Parse(invite_rewards[i]["scale_y"]),1.0f);
    }
  }

  public void OnInputPublicSerialClicked() {
    PublicManager.m_MainController.ShowLoading();
    // The input is upper-cased before it is compared and sent, so "ab12" and "AB12" are treated as
    // the same serial.
    registerRecommendTarget(Memory.Instance.userkey, Memory.Instance.uuid, UI.FriendPublicSerialInput.value.ToUpper());
  }

  // Copy To Clipboard Clicked
  public void OnCopyToClipboardClicked() {
    // Only shows a message box built from loaded text entries.
    PublicManager.m_MainController.MsgBox(msystem.TextLoad(1036), msystem.TextLoad(3));
  }

  // Close Button Clicked
  public void OnCloseButtonClicked() {
    PublicManager.m_SoundController.PlaySE_ID(1);
    // The PlayMaker state machine on this object handles "close_win"; ShowWindow sends "show_win"
    // the same way.
    FSM.SendEvent("close_win");
  }

  // Facebook Post Clicked
  public void OnFacebookPostClicked() {
    // The caption holds the formatted message with the serial and store link. SnsPost escapes each
    // field itself, so the text is passed unescaped.
    SNS.PostToFacebook(storeLink, Application.productName, string.Format(msystem.TextLoad(1026), myPublicSerialText, storeLink), string.Empty, string.Empty, "http://www.facebook.com");
  }

  // Line Post Clicked
  public void OnLinePostClicked() {
    // The message is URL-escaped here because PostToLine puts it into its URL as is.
    // OnTwitterPostClicked does the same for PostToTwitter.
    var message = WWW.EscapeURL(string.Format(msystem.TextLoad(1027), myPublicSerialText, storeLink));
    SNS.PostToLine(message);
  }

  // Twitter Post Clicked
  public void OnTwitterPostClicked() {
    Debug.Log("OnTwitterPostClicked");
    var message = WWW.EscapeURL(string.Format(msystem.TextLoad(1028), myPublicSerialText, storeLink));
    SNS.PostToTwitter(message);
  }
  
  public void ShowWindow() {
    FSM.SendEvent("show_win");
  }
          
  private void setButtonImageActive(bool flag) {
    UI.CopyButtonImage.SetSprite(kCopyButtonImage[flag ? 0 : 1]);
    UI.FacebookButtonImage.SetSprite(kFacebookButtonImage[flag ? 0 : 1]);
    UI.LineButtonImage.SetSprite(kLineButtonImage[flag ? 0 : 1]);
    UI.TwitterButtonImage.SetSprite(kTwitterButtonImage[flag ? 0 : 1]);
  }
  
  private void setButtonColliderActive(bool flag) {
    UI.CopyButtonCollider.enabled = flag;
    UI.FacebookButtonCollider.enabled = flag;
    UI.LineButtonCollider.enabled = flag;
    UI.TwitterButtonCollider.enabled = flag;
  }
  
  /// <summary>
  /// Sends the user key and uuid. A result of 0 applies the returned serial and count and then
  /// chains the reward-list request. A missing-account result logs the player out to the update
  /// scene, and any other result or a request failure shows an alert and closes the loading
  /// overlay.
  /// </summary>
  private void requestRecommendState(string my_user_key, string my_uuid) {
    NetworksUtility.QueryToServer<RecommendStateResult>(
      kRequestRecommendStatePage,
      packet => {
        // 추천 및 추천코드를 허용함
        if (packet.result == 0) {
          // An empty or null serial keeps every share button disabled and the cover shown; a
          // non-empty one enables them and hides the cover.
          var isEnabled = !string.IsNullOrEmpty(packet.recommend_public_serial);
          setButtonImageActive(isEnabled);
          setButtonColliderActive(isEnabled);
          UI.SnsPostCoverObject.SetActive(!isEnabled);

          if (isEnabled) {
            myPublicSerialText = packet.recommend_public_serial;
            UI.MyPublicSerialInput.Text = packet.recommend_public_serial;
          }

          recommended_count = packet.recommended_count;
          // Item is null only if this reply arrives before Start has built the grid. For example,
          // with a count of 2 the first two entries show their check and the rest are hidden.
          if (Item != null) {
            for (int i = 0; i < Item.Length; i++) {
              Item[i].transform.Find("sprite_check").transform.localScale = (i < recommended_count) ? Vector3.one : Vector3.zero;
            }
          }

          // 네트워킹에 성공한 경우
          requestGetRecommendRewardInfoList(Memory.Instance.userkey, Memory.Instance.uuid);
        } else
        if (packet.result == (int)GlobalConsts.ErrorNumber.NotExistAccountFromUUID) {
          // Clears the stored identity and account, then loads the "1_update" scene
          // asynchronously.
          Debug.Log("critical error : return to update scene.");
          PublicManager.m_MainController.CloseLoading();
          Memory.Instance.BackButton = false;
          Memory.Instance.userid = null;
          Memory.Instance.userkey = null;
          Memory.Instance.user_nick = null;
          Memory.Instance.Account = 0;
          Application.LoadLevelAsync("1_update"); // 업데이트씬으로 이동
        } else {
          Debug.Log("requestRecommendState.error");
          PublicManager.m_MainController.CloseLoading();
          PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
          PublicManager.m_MainController.CloseLoading();
        }
      },
      (result, message) => {
        Debug.Log("requestRecommendState.error");
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
        PublicManager.m_MainController.CloseLoading();
      },
      new string[] {
        "user_key", my_user_key,
        "uuid", my_uuid,
      });
  }

  private void requestGetRecommendRewardInfoList(string my_user_key, string my_uuid) {
    NetworksUtility.QueryToServer<RecommendRewardInfoListResult>(
      kRequestGetRecommendRewardInfoListPage,
      packet => {
        // The reply content is not used; a successful reply only ends the loading state that Start
        // began.
        PublicManager.m_MainController.CloseLoading();
      },
      (result,message) => {
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
        PublicManager.m_MainController.CloseLoading();
      },
      new string[] {
        "user_key", my_user_key,
        "uuid", my_uuid,
      });
  }
  
    /// <summary>
    /// Called with loading already shown, so every path, including the early return, closes it.
    /// </summary>
    private void registerRecommendTarget(string my_user_key, string my_uuid, string target_user_public_serial) {
    // 내가 입력했니?
    if (target_user_public_serial == myPublicSerialText) {
            PublicManager.m_MainController.Alert(msystem.TextLoad(1016), msystem.TextLoad(3));
            PublicManager.m_MainController.CloseLoading();
            return;
    }
    
    NetworksUtility.QueryToServer<RecommendRegisterTargetResult>(
      kRegisterRecommendTargetPage,
      packet => {
        Debug.Log(string.Format("registerRecommendTarget.{0}",packet.result));

        // 성공!
        if (packet.result == 0) {
          PublicManager.m_MainController.MsgBox(msystem.TextLoad(1019), msystem.TextLoad(3));
        } else
        // 이미 당신은 친구 추천을 한 이력이 있음!
        if (packet.result == 612) {
           PublicManager.m_MainController.Alert(msystem.TextLoad(1018), msystem.TextLoad(3));
        } else
        // 당신은 추천을 허가하지 않은 상태임!
        if (packet.result == 613) {
           PublicManager.m_MainController.Alert(msystem.TextLoad(1017), msystem.TextLoad(3));
        } else
        if (packet.result == (int)GlobalConsts.ErrorNumber.NotExistAccountFromUUID) {
          Debug.Log("critical error : return to update scene.");
          PublicManager.m_MainController.CloseLoading();
          Memory.Instance.BackButton = false;
          Memory.Instance.userid = null;
          Memory.Instance.userkey = null;
          Memory.Instance.user_nick = null;
          Memory.Instance.Account = 0;
          Application.LoadLevelAsync("1_update"); // 업데이트씬으로 이동
        } else {
          Debug.Log("registerRecommendTarget.error");
          PublicManager.m_MainController.CloseLoading();
          PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
          PublicManager.m_MainController.CloseLoading();
        }

        // This runs after every branch above, so loading is closed whatever the result was.
        PublicManager.m_MainController.CloseLoading();
      },
      (result,message) => {
        Debug.Log("registerRecommendTarget.error");
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
        PublicManager.m_MainController.CloseLoading();
      },
      new string[] {
        "user_key", my_user_key,
        "uuid", my_uuid,
        "target_user_public_serial", target_user_public_serial,
        });
  }
}
