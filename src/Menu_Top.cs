using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Header bar of the main scene (object "main_top"): coin, star and heart balances from the saved
/// user data (slots 1, 2 and 8), the number of mandrakes found, and the unread-mail badge. The
/// collection-reward checker sits on the same object, so the "CheckRewardCollections" message sent
/// to this object reaches it.
/// </summary>
public class Menu_Top : MonoBehaviour {

	public CollectionReward_Check m_CollectionCheck;

	private tk2dTextMesh label_have_coin;
	private tk2dTextMesh label_have_star;
	private tk2dTextMesh label_have_heart;
	private tk2dTextMesh label_mandrake_count;
	private tk2dTextMesh label_mail_count;

	void Awake()
	{
		label_have_coin = transform.Find("label_have_coin").GetComponent<tk2dTextMesh>();
		label_have_star = transform.Find("label_have_star").GetComponent<tk2dTextMesh>();
		label_have_heart = transform.Find("label_have_heart").GetComponent<tk2dTextMesh>();
		label_mandrake_count = transform.Find("label_mandrake_count").GetComponent<tk2dTextMesh>();
		// The count label sits on the badge; the badge is shown only while mail is waiting.
		label_mail_count = transform.Find("mail_badge/label_mail_count").GetComponent<tk2dTextMesh>();

		m_CollectionCheck = GetComponent<CollectionReward_Check>();
	}

	void Start()
	{
		ShowUserInfo();
		MainCheckMail();
	}

	/// <summary>
	/// Shows the saved balances.
	/// </summary>
	public void ShowUserInfo()
	{
		int[] user_data = msystem.LoadUserData();
		label_have_coin.text = user_data[(int)GlobalConsts.ItemType_1_ItemNumber.Money].ToString();
		label_have_star.text = user_data[(int)GlobalConsts.ItemType_1_ItemNumber.Star].ToString();
		label_have_heart.text = user_data[(int)GlobalConsts.ItemType_1_ItemNumber.Heart].ToString();
		label_mandrake_count.text = msystem.GetAllMandrakeCount().ToString();
	}

	// a_inc coins were just added to the saved data: the label shows the saved balance.
	public void ShowUserInfoTypeCoinValue(int a_inc)
	{
		label_have_coin.text = msystem.LoadUserData()[(int)GlobalConsts.ItemType_1_ItemNumber.Money].ToString();
	}

	public void ShowUserInfoTypeStarValue(int a_inc)
	{
		label_have_star.text = msystem.LoadUserData()[(int)GlobalConsts.ItemType_1_ItemNumber.Star].ToString();
	}

	public void ShowUserInfoTypeMandrakeCount(int a_inc)
	{
		label_mandrake_count.text = msystem.GetAllMandrakeCount().ToString();
	}

	/// <summary>
	/// Asks the server for the unread mail count. Unread mail shows the badge and a notice whose
	/// close runs the collection-reward check; otherwise the check runs at once. No loading
	/// overlay is used here.
	/// </summary>
	public void MainCheckMail()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetMailCount_v2.aspx";
		Dictionary<string, string> product = new Dictionary<string, string>();
		product.Add("uuid", Memory.Instance.uuid);
		product.Add("user_key", Memory.Instance.userkey);
		PublicManager.m_HttpRequester.Request_For_Structured<MailInfo>(url, product, CheckMailCount, Fail_MainCheckMail);
	}

	void Fail_MainCheckMail(int result, string message)
	{
		label_mail_count.transform.parent.gameObject.SetActive(false);
	}

	void CheckMailCount(MailInfo mcount)
	{
		if (mcount.item_not_recv_count > 0)
		{
			label_mail_count.transform.parent.gameObject.SetActive(true);
			label_mail_count.text = mcount.item_not_recv_count.ToString();
			PublicManager.m_MainController.Notifi(msystem.TextLoad(310), 0f, gameObject, "CheckRewardCollections");
		}
		else
		{
			label_mail_count.transform.parent.gameObject.SetActive(false);
			m_CollectionCheck.CheckRewardCollections();
		}
	}
}
