/*
 * Opens a detail view for a reward slot. Types "4", "5" and "6" show string_info1 as a plain
 * message, and every other type opens the mandrake info view.
 */
using UnityEngine;

using OwlDataAssetComponent;

public class CollectionReward_Slot : MonoBehaviour
{
    public string mand_type;
    public string mand_id;
    public string string_info1;

    private void ShowDetail()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        if (mand_type == "4" || // 씨앗주머니, 탐혼, 랜덤 코스튬 뽑기권 예외처리
            mand_type == "5" || // 이유는 마땅한 사전 UI가 없음
            mand_type == "6")
        {
            PublicManager.m_MainController.ViewMsg(string_info1, msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
            PublicManager.m_MainController.MandrakeInfo(mand_type, mand_id, string_info1);
        }
    }
}
