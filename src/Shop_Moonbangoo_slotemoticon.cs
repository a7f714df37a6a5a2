/*
 * Fills one emoticon shop slot from a table row and, when the item has set items, cycles its
 * animation through them once per second. InitSlot sets the sprite library, state icon, set-item
 * count, owned and equipped markers and buy button. Update and ChangeEmoticonClip then rotate the
 * clip through the set list that InitSlot loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shop_Moonbangoo_slotemoticon : MonoBehaviour
{
	public tk2dSpriteAnimator obj_item;
	public tk2dSprite state_icon;
	public tk2dSlicedSprite haveCheck;
	public UnityEngine.GameObject buyButton;
	public tk2dSprite PriceIcon;
	public tk2dTextMesh PriceValue;
	public UnityEngine.GameObject getCheck;
	public UnityEngine.GameObject UseIcon;
	public UnityEngine.GameObject setItem;
	public RPGTextMesh setItemCount;
	private int m_setItemCount;
	private string[] m_getSetItems;
	private int m_nowIndex;
	private bool m_ShowClips;
	private float m_Timer;


	public void InitSlot(Dictionary<string, string> a_dic, object m_set_asset_clip)
    {
		obj_item.Library = (m_set_asset_clip as tk2dSpriteAnimation);
		obj_item.Play(a_dic["clip_name"]);

		// A state of "-" hides the icon; any other value selects the sprite UI_shop_{state}.
		if (a_dic["state"] != "-")
		{
			state_icon.gameObject.SetActive(true);
			state_icon.SetSprite(string.Format("UI_shop_{0}", a_dic["state"]));
		}
		else
        {
			state_icon.gameObject.SetActive(false);
        }

		m_setItemCount = msystem.CheckEquipItemSetItemCount(a_dic["item_id"]);
		m_getSetItems = msystem.GetEquipItemSetItems(a_dic["item_id"], a_dic["clip_name"]);

		if (m_setItemCount < 1)
		{
			setItem.SetActive(false);
			m_ShowClips = false;
		}
		else
		{
			setItem.SetActive(true);
			setItemCount.Text = string.Format("+{0}", m_setItemCount);
			m_ShowClips = true;
		}

		// Owned items hide the buy button and show UseIcon only when equipped in emoticon slot 2.
		// Unowned items show a price unless price_type is "-".
		if (msystem.CheckEquipItemState(a_dic))
		{
			haveCheck.SetSprite("UI_seed_growing");
			buyButton.SetActive(false);
			getCheck.SetActive(true);

			if (a_dic["item_id"] == Memory.Instance.user_Equip_slot_2_emoti)
			{
				UseIcon.SetActive(true);
			}
			else
            {
				UseIcon.SetActive(false);
			}
		}
		else
		{
			haveCheck.SetSprite("UI_seed_select");
			getCheck.SetActive(false);

			if (a_dic["price_type"] == "-")
			{
				buyButton.SetActive(false);
			}
			else
			{
				buyButton.SetActive(true);
				PriceIcon.SetSprite(msystem.GetIconFromPriceType(a_dic["price_type"]));
				PriceValue.text = a_dic["price"];
			}
		}
	}

	private void Update()
	{
		if (m_ShowClips)
        {
			m_Timer += Time.deltaTime;

			if (m_Timer >= 1.0f)
            {
				ChangeEmoticonClip();
				// The timer is reset to zero rather than reduced by one second, so leftover frame
				// time is dropped.
				m_Timer = 0.0f;
            }
        }
	}

	private void ChangeEmoticonClip()
    {
		// The index runs 0..m_setItemCount inclusive, so m_getSetItems needs m_setItemCount + 1
		// entries. With a count of 2, it plays 1, 2, 0, 1, and so on.
		m_nowIndex++;

		if (m_nowIndex > m_setItemCount)
		{
			m_nowIndex = 0;
		}

		obj_item.Play(m_getSetItems[m_nowIndex]);
    }
}
