using UnityEngine;

/// <summary>
/// Shared numeric codes that mirror the server's values; changing a number breaks the match with
/// the server.
/// </summary>
public static class GlobalConsts
{
    public enum ChangeCoolTimeKeyCategoryType
    {
        /// <summary>
        /// Starts at 1, so EXPIRE_TIME is 2 and ITEM_ID_ONLY is 3.
        /// </summary>
        ITEM_ID = 1,
        EXPIRE_TIME,
        ITEM_ID_ONLY
    }

    public enum AccountType
    {
        /// <summary>
        /// Values are implicit: GUEST 0, FACEBOOK 1, SYDEREX 2; inserting a member shifts the later
        /// ones.
        /// </summary>
        GUEST,      // 게스트.
        FACEBOOK,   // 페이스북 연동.
        SYDEREX,
    }

    public enum MandrakeType
    {
        MANDRAKE_TYPE_NORMAL = 0,
        MANDRAKE_TYPE_RARE = 1,
        MANDRAKE_TYPE_MIX = 2,
    }

    public enum MarketType
    {
        /// <summary>
        /// Apple 0, Google 1, TStore 2, NStore 3 by declaration order.
        /// </summary>
        Apple,  //IOS 
        Google, //Google play
        TStore, //KT TStore
        NStore, //네이트 NStore 
    }

    public enum DeviceType
    {
        /// <summary>
        /// IOS is 0 and ANDROID is 1.
        /// </summary>
        IOS,        // 아이폰 IOS
        ANDROID,    // 안드로이드
    }

    public enum EventType
    {
        /// <summary>
        /// None is 0; Max marks the end of the list and is not a real event type.
        /// </summary>
        None,
        CoolTime,
        Explore,
        Max,
    }

    /// <summary>
    /// Upper bounds for short event money and star increases.
    /// </summary>
    public static readonly int MAX_INC_SHORT_EVENT_MONEY = 200;
    public static readonly int MAX_INC_SHORT_EVENT_STAR = 20;
    /// <summary>
    /// The access token is appended directly after the '=' to form the query.
    /// </summary>
    public static readonly string facebookCertifyURL = "https://graph.facebook.com/me/?access_token=";

    /// <summary>
    /// The three chunk sizes are equal, 60, but each is kept separate so they can change
    /// independently.
    /// </summary>
    public static readonly int CHUNK_SIZE_COMPLETE_COLLECT_REWARD_BLOCK = 60;
    public static readonly int CHUNK_SIZE_REWARDSYSTEM_ACQUIRE_BLOCK = 60;
    public static readonly int CHUNK_SIZE_BADGE_INVENTORY_ACQUIRE_BLOCK = 60;

    public enum BadgeSlotNumber
    {
        /// <summary>
        /// Slots are numbered from 1, giving 1, 2 and 3.
        /// </summary>
        BadgeSlot1 = 1,
        BadgeSlot2,
        BadgeSlot3,
    }

    public enum RewardRecordType
    {
        /// <summary>
        /// Starts at 2, so Rare is 3 and Mix is 4.
        /// </summary>
        TwitterShareMandrakeNormal = 2,
        TwitterShareMandrakeRare,
        TwitterShareMandrakeMix,
    }

    public enum SystemConstants
    {
        /// <summary>
        /// SHOP_VERSION is 1, the two access tokens are 2 and 3, DAILYREWARD_VERSION is 4.
        /// </summary>
        SHOP_VERSION = 1,
        ANDROID_ACCESS_TOKEN,
        IOS_ACCESS_TOKEN,
        DAILYREWARD_VERSION
    }

    public enum CoolDownType
    {
        /// <summary>
        /// Starts at 1; Pot_1_Seed to Pot_5_Seed are 5 to 9 and Max_CoolDown is 10, one past the
        /// last real entry.
        /// </summary>
        Sprinkler = 1,
        GainHeart,
        EventWildMandrake,
        CompositeMeterial,
        Pot_1_Seed,
        Pot_2_Seed,
        Pot_3_Seed,
        Pot_4_Seed,
        Pot_5_Seed,
        Max_CoolDown,
    }

    public enum ItemType
    {
        /// <summary>
        /// Explicit values so the item category sent to the server stays fixed.
        /// </summary>
        UserData = 1,
        Inventory = 2,
        Mandrake_Normal = 3,
        Mandrake_Rare = 4,
        Mandrake_Composite = 5,
        Material = 6,
        Explore = 7,
        BADGE = 8,
        Illust = 9
    }

    public enum ItemType_1_ItemNumber
    {
        /// <summary>
        /// Item numbers under ItemType.UserData; they are not contiguous, Heart is 8.
        /// </summary>
        Money = 1,
        Star = 2,
        Heart = 8
    }

    public enum ItemType_2_ItemNumber
    {
        /// <summary>
        /// Item number under ItemType.Inventory.
        /// </summary>
        Watering = 140
    }

    public enum ErrorNumber
    {
        /// <summary>
        /// Negative codes are server exceptions, 0 is success, positive codes are specific
        /// failures.
        /// </summary>
        ASP_Exception                           = -2,       //[Code] , UnknownException
        SQL_Exception                           = -1,       //[DB]Exception
        Success                                 = 0,        //[Success]
        SQL_Unkown                              = 1,        //[DB]not_Found, Msg
        UnkownFailed                            = 2,        //정의되지 못한 에러

        /***********************************************************************************/
        //UUIDCheckResult
        SQL_NotExist_Owner                      = 10,       //DB 등록 되지 않은 UUID
        /// <summary>
        /// Codes 201 to 204 cover UUID checks and purchase token or payment amount checks.
        /// </summary>
        Invalid_UUID                            = 201,      //Invalid_UUID
        Invalid_InputParammeter                 = 202,      //If input_Param not relevant
        NotAValidPurchaseToken                  = 203,      //DB등록은 되어 있지만, 결제모듈에 최초 전달해 받은 토큰 값이랑 일치하지 않을때
        InsufficientAmountOfPayment             = 204,      //누군가가 구매시 조작한값을 대입하여 실제 결제금액 미달
        /***********************************************************************************/

        //GuestAccount Delete & Create & Login


        NotExistAccountFromID                   = 500,       // Not Exist Account From ID
        /// <summary>
        /// Account lookup results run from 500 to 505.
        /// </summary>
        IsExistAccountFromID                    = 501,       // Is Exist Account From ID
        NotExistAccountFromUUID                 = 502,       // Not Exist Account From UID
        IsExistAccountFromUUID                  = 503,       // Is Exist Account From UUID
        WrongPassword                           = 504,       // Wrong Password
        WrongMandrakeTableKey                   = 505,       // Wrong Mandrake Table Key

        //Sync Info
        NEED_SYNC                               = 510,       //CHECK SYNC PLZ
        /// <summary>
        /// 510 to 522 ask the client to resync one part of its data; 516 is not used.
        /// </summary>
        NEED_SYNC_CURRENCY                      = 511,       //Not Equal UserData
        NEED_SNYC_FLOWERS                       = 512,       //Not Equal Mandrake
        NEED_SNYC_MAIL                          = 513,       //Not Equal Mail
        NEED_SYNC_TUTORIAL                      = 514,       //Not Equal Slot
        NEED_SYNC_INVENTORY                     = 515,       //Not Equal Invnetory
        NEED_SYNC_ILLUST                        = 517,       //Not Equal Illust
        NEED_SYNC_POD_LEVEL                     = 518,       //Not Equal Pod_Level ,TEMP..
        NEED_SYNC_FRIEND                        = 519,       //Not Equal Friend
        NEED_SYNC_SHOP                          = 520,       //Not Equal Shop
        NEED_SYNC_DAILYREWARD                   = 521,       //Not Equal DailyReward
        NEED_SYNC_USERPUBLICDATA                = 522,       //Not Equal UserPublicData
        //Sync_Same_Version
        SHOP_SAME_VERSION                       = 530,       //shop Closing date Change
        /// <summary>
        /// Returned when the version matches but the closing date changed.
        /// </summary>
        DAILYREWARD_SAME_VERSION                = 531,       //dailyreward Closing date Change

        //About User NickName
        SAME_NICK                               = 532,

        //Friend
        FRIEND_FULL                             = 533,      //Client Friend Is Full
        /// <summary>
        /// Friend related codes continue from 533, with other sync codes mixed in.
        /// </summary>
        FRIEND_TARGET_FULL                      = 534,      //Target Friend Is Full
        NEED_SYNC_MATERIAL                      = 535,      //Need Sync Material
        INVALID_TABLE_KEY                       = 536,      //Invalid_Table_Key
        NEED_SYNC_COOLTIME                      = 537,      //Need Sync CoolTime

        NOT_EXIST_REQUEST_FRIEND                = 538,      //신청한 친구가 없다

        NOT_ENOUGH_FRIEND_REMOVE_TIME           = 539,      //친구 삭제 가능 시간이 안 되었다..

        INVITED_FRIEND                          = 540,      //이미 존재하는 친구 

        ALREAY_INVITE_FRIEND                    = 541,      //친구가 이미 요청을 보냈다.

        NOT_EXIST_FRIEND                        = 542,      //친구가 존재하지 않음.

        ALREAY_PRESENT                          = 543,      //오늘 이미 선물 보냈음.

        Failed_DELETE_ACCOUNT                   = 544,
        Duplicated_Nick_Name                    = 545,

        //Exploration.
        InvalidExplorationID                    = 546,      //balse Exploration key.
        /// <summary>
        /// Exploration codes run from 546 to 552.
        /// </summary>
        ExistRunningExplore                     = 547,      //i have activated status Exploration. exception
        NotExistRunningExpore                   = 548,      //임무수행중인 몬스터가 없음. exception or result of member check.
        CannotHelpedExploreFriend               = 549,      //이미 도움을 준 친구이거나 내가 진행중인 탐험에 있는 친구...
        CannotSuccessExplore                    = 550,      //target friend done both callculate pocinado success time.
        AlradyCompletedExplore                  = 551,      //임무 수행상태가 이미 Success 경우.
        NotExistExploreReward                   = 552,      //존재하지 않는 Exploration reward.

        INVALID_REWARD_ITEM                     = 553,      //Not Exist RewardItem

        DUPLICATED_SERVICE_SERIAL               = 554,      //이미 존재하는 갖고 있는 정보. (서버에서 100% 이미 존재함)

        INVALID_ILLUST_ID                       = 555,      //일러스트 테이블에 없는 ID
        EXIST_ILLUST                            = 556,      //이미 해당 일러스트 획득 함. (혹은 없음)

        NOT_EXIST_COOLTIME                      = 557,      //저장되어 있는 쿨타임 데이터가 없음..

        INVALID_EVENT_INFO                      = 558,      // 이벤트 정보 이상.
        NEED_SYNC_EVENT                         = 559,      // EVENT_STATE.
        DUPLICATED_EVENT_TERM                   = 560,      // 이벤트 겹치는 기간.

        REWARD_SYSTEM_ALREADY_ACQUIRE           = 561,      // Already Acquire Reward.
        REWARD_SYSTEM_INVALID_REWARD_RECORD_ID  = 562,      // Invalid Reward Record Id.

        TREASURE_HUNT_FAILED_COMPLETE           = 563,      // Treasure Hunt Failed Complete.
        TREASURE_HUNT_FAILED_RESET              = 564,      // Treasure Hunt Failed Reset.
        
        NEED_SYNC_LOGINREWARD_ITEM              = 565,      // Sync Login Reward Item.
        NEED_SYNC_LOGINREWARD_DAY               = 566,      // Sync Login Reward Day.

        //coupon
        COUPON_INVALID                          = 601,      //[Fail] Coupon  === Not Exist Serial Code
        /// <summary>
        /// Coupon codes run from 601 to 605.
        /// </summary>
        COUPON_NOTEXIST_REWARD                  = 602,      //[Fail] Coupon  === Not Exist Reward
        COUPON_ALREADY_EXPIRED                  = 603,      //[Fail] Coupon  === Already Expired
        COUPON_ALREADY_USED_SAME_EVENT          = 604,
        COUPON_ALREADY_USED                     = 605,      //[Fail] Coupon  === Already Created

        //recommand
        RECOMMAND_FAILED_REGISTER_PUBLIC_SERIAL                     = 611,      //공개코드. foreach member exception.
        /// <summary>
        /// Recommendation codes run from 611 to 613.
        /// </summary>
        RECOMMAND_FAIELD_REGISTER_TARGET_NOT_EXISTS                 = 612,      //추천하는 사람이 DB 에 존재하지 않는다.
        RECOMMEND_FAIELD_REGISTER_TARGET_ALREADY_RECOMMENDED        = 613,      //상대방이 이미 추천함.

        //eventRewardMail
        EVENT_REWARD_MAIL_NOT_ENOUGH_MAIL       = 621,      //이벤트 리워드 메일 갯수 부족
        /// <summary>
        /// Event reward mail codes run from 621 to 625.
        /// </summary>
        EVENT_REWARD_MAIL_ACQUIRE_FAILED        = 622,      //이벤트 리워드 메일 받기 실패
        EVENT_REWARD_MAIL_ALREAY_ACQUIRE        = 623,      //이벤트 리워드 메일 이미 받았음
        EVENT_REWARD_MAIL_NOT_EXIST             = 624,
        EVENT_REWARD_MAIL_SEND_FAILED           = 625,      //이벤트 리워드 메일 보내기 실패

        //CollectQuest
        COLLECTQUEST_WRONG_ID                   = 631,      //엉터리 정보 들어옴
        /// <summary>
        /// Collect quest codes run from 631 to 634.
        /// </summary>
        COLLECTQUEST_NOT_ENOUGH_CONDITION       = 632,      //재료 갯수 부족
        COLLECTQUEST_ALREADY_COMPLETE           = 633,      //이미 리워드 받은 건
        COLLECTQUEST_WRONG_REWARD               = 634,      //보상 테이블에 ID 없음

        //Unity Ads
        UNITY_ADS_NOT_EXPIRE_COOLDOWN           = 641,      //쿨다임이 아직 안 돌았다
        /// <summary>
        /// Ad cooldown and daily limit codes are 641 and 642; 643 asks for a resync.
        /// </summary>
        UNITY_ADS_NOT_ENOUGH_DAILY_PLAY_COUNT   = 642,      //하루 동영상 제한 갯수 초과했다
        
        NEED_SYNC_UNITY_ADS                     = 643,      //동기화 오류.

        /// <summary>
        /// Badge codes run from 644 to 646.
        /// </summary>
        BADGE_NOT_ENOUGH_MONEY                  = 644,      // 구매시 돈 부족 함.
        BADGE_ALREADY_EXIST                     = 645,      // 해당 ID 로 이미 뱃지가 설정되어 있음.
        BADGE_NOT_EXIST                         = 646,      // 뱃지가 서버에 존재하지 않음.

        //Exception_error.
        UnkownException                         = 1300,     //Method Code Exception
        /// <summary>
        /// Codes from 1300 upward are request or server exceptions, and the list is not in numeric
        /// order: 1302 comes before 1033 to 1040.
        /// </summary>
        WrongRequest_WrongBrower                = 1302,     //앱으로부터의 이상한 접근 brower request exception.
        WrongRequest_GET                        = 1033,     //웹뷰로부터의 Get 방식 접근 exception..
        Failed_IOSPush                          = 1034,
        Failed_AndroidPush                      = 1035,
        Failed_Regist_Facebook                  = 1036,
        INSERT_BLOCK_USER                       = 1037,     //블럭 유저 추가
        REQUEST_FROM_BLOCK_USER                 = 1038,     //블럭 유저로부터 통신 요청이 옴
        FAILED_CERTIFY_FACEBOOK                 = 1039,
        Failed_Excute_SQL                       = 1040,
    }

    public enum VerifyReceiptErrorCode
    {
        /// <summary>
        /// Implicit values from Success 0 to InvalidReceiptData 4.
        /// </summary>
        Success,
        Unknown,
        NotExistConfigInfo,
        InvalidReceiveData,
        InvalidReceiptData,

    }
}
