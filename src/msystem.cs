/*
 * Static helper layer over the game's shared Memory singleton, the OwlDataAssetManager tables and
 * the Save/Load string store, used by screens that need player progress or table rows. Most
 * progress values are kept as underscore-joined strings whose element 0 is a tag, such as
 * USER#DATA, SEED#ITEM, TAMHUM, MANDRAKE3 or COOL#TIME. Readers split these strings by '_', and
 * writers rebuild them from index 1 with the tag in front, so element positions double as ids.
 * Table lookups return rows as string dictionaries, and several helpers add keys such as mandType,
 * m_type or slot_idx to those rows before handing them on. The file also holds input checks for
 * player text, local encrypted storage, cooldown and flower timers, unlock rules, and the chunking
 * of lists into grid rows.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Text;
using System.Security.Cryptography;
using UnityEngine.UI;

using Tapjoy;

using Firebase.Messaging;
using Facebook.Unity;
using System;

using Syderex;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;



public static class msystem
{
	/// <summary>
	/// Area id that CheckJoGun treats as exploration: rows in this area skip every progress check
	/// and are decided only by the event manager.
	/// </summary>
	public static int AREA_ID_EXPLORATION = 10;

	/// <summary>
	/// Returns false when the normalized input contains any entry of Memory.Instance.NGWords as a
	/// substring, and true otherwise, including for an empty list.
	/// </summary>
	public static bool IsApprovedWord(string arg_srt)
	{
		// The input is upper-cased before matching and IndexOf(string) compares case-sensitively,
		// so only NGWords entries written in upper case can ever match.
		arg_srt = arg_srt.ToReplaceNoneSpace().Trim().ToUpper();                                                      // Delete Space

		// Any single hit ends the scan, so the order of the list does not change the result.
		for (int i = 0; i < Memory.Instance.NGWords.Count; i++)
		{
			if (arg_srt.IndexOf(Memory.Instance.NGWords[i]) != -1)
			{
				return false;
			}
		}

		return true;
	}

	// 영문 포함 체크
	public static bool IsCheckEnglish(string arg_String, string arg_AllowedCharacters)
	{
		// Returns true as soon as one ASCII letter is found, so "12a" passes and "123" or an empty
		// string fails; the allowed-characters argument plays no part in the result.
		for (int i = 0; i < arg_String.Length; i++)
		{
			if (IsEnglish(arg_String[i]))
				return true;
		}

		return false;
	}

	//허용된 문자인지 검사.
	public static bool IsEnableString(string arg_String, string arg_AllowedCharacters)
	{
		// Checks each character in turn: any Hangul character rejects the whole string, ASCII
		// letters and digits pass, and every other character must appear in arg_AllowedCharacters.
		// An empty string returns true.
		for (int i = 0; i < arg_String.Length; i++)
		{
			// Hangul is tested before the allowed list, so placing a Hangul character in
			// arg_AllowedCharacters still does not let it through.
			if (IsKorean(arg_String[i]))
				return false;

			if (IsEnglish(arg_String[i]))
				continue;

			if (IsNumeric(arg_String[i]))
				continue;

			if (!IsAllowedCharacter(arg_String[i], arg_AllowedCharacters))
				return false;
		}

		return true;
	}

	private static bool IsKorean(char ch)
	{
		// Covers the precomposed Hangul syllable block and the Hangul Compatibility Jamo block, so
		// single consonants or vowels such as 'ㄱ' count as Korean as well.
		if ((ch >= '가' && ch <= '힣') || (ch >= 'ㄱ' && ch <= '\u318E'))
		{
			return true;
		}
		return false;
	}

	private static bool IsEnglish(char ch)
	{
		// Only ASCII letters count; accented or full-width Latin letters fall through to the
		// allowed-characters check.
		if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
		{
			return true;
		}
		return false;
	}

	private static bool IsNumeric(char ch)
	{
		if ((ch >= '0' && ch <= '9'))
		{
			return true;
		}
		return false;
	}

	private static bool IsAllowedCharacter(char ch, string allowedCharacters)
	{
		// Plain substring test on a one-character string, so an empty allowed string rejects every
		// symbol.
		return allowedCharacters.Contains(ch.ToString());
	}

	// Create SHA1 Cord
	private static string GetSHA1(string data)
	{

		// Hashes the input with Memory.Instance.CryptOcode appended, so the same text gives a
		// different hash whenever that value differs.
		SHA1 sha_Obj = SHA1.Create();


		// The suffix is added before encoding, so it becomes part of the hashed bytes.
		data += Memory.Instance.CryptOcode;

		// Hash Castings
		byte[] hash_buffer = sha_Obj.ComputeHash(Encoding.Default.GetBytes(data));

		// String SHA1 
		StringBuilder sb = new StringBuilder();
		// Each of the 20 hash bytes is written as an unpadded decimal number with no separator, so
		// the result is 20 to 60 digits long and cannot be split back into bytes.
		for (int i = 0; i < hash_buffer.Length; i++)
		{

			// Byte 5 becomes "5" and byte 200 becomes "200", which is why the length varies from
			// hash to hash.
			sb.Append(hash_buffer[i].ToString());                         // 10 진수 표시

		}


		return sb.ToString();

	}

	/// <summary>
	/// LocalDB : Local Encryption String.
	/// </summary>		
	public static string EncryptString(string a_str)
	{
		// Builds a new SimpleAES for every call; SaveLocal_String, LoadLocal_String and the
		// combine try-count helpers all pass through this pair.
		return new SimpleAES().Encrypt(a_str);
	}

	/// <summary>
	/// LocalDB : Local Decryption String.
	/// </summary>		
	public static string DecryptString(string a_str)
	{
		// Counterpart of EncryptString; the input must be text that EncryptString produced.
		return new SimpleAES().Decrypt(a_str);
	}

	// Reset Game Data
	public static void ResetGameData()
	{



		// Drops the references to the three UI layers before the bundles below are unloaded.
		Memory.Instance.UI_Layer_1 = null;
		Memory.Instance.UI_Layer_2 = null;
		Memory.Instance.UI_Layer_3 = null;

		// Stops other sounds before the sound bundles are unloaded.
		SoundManager.GetSingleton().StopOthers();

		// Every bundle is unloaded with true, which in Unity also destroys the assets already
		// loaded from it, so nothing loaded from these bundles may still be in use afterwards.
		if (Memory.Instance.get_AssetBundle_MandIcon != null)
		{
			Memory.Instance.get_AssetBundle_MandIcon.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_MixIcon != null)
		{
			Memory.Instance.get_AssetBundle_MixIcon.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_HouseBG != null)
		{
			Memory.Instance.get_AssetBundle_HouseBG.Unload(true);

		}

		if (Memory.Instance.get_AssetBundle_HouseBlock != null)
		{
			Memory.Instance.get_AssetBundle_HouseBlock.Unload(true);
		}
		if (Memory.Instance.get_AssetBundle_MandrakeDetail != null)
		{
			Memory.Instance.get_AssetBundle_MandrakeDetail.Unload(true);
		}
		if (Memory.Instance.get_AssetBundle_StoryBG != null)
		{
			Memory.Instance.get_AssetBundle_StoryBG.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_StoryMand != null)
		{
			Memory.Instance.get_AssetBundle_StoryMand.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_StoryVoice != null)
		{
			Memory.Instance.get_AssetBundle_StoryVoice.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_TamhumBG != null)
		{
			Memory.Instance.get_AssetBundle_TamhumBG.Unload(true);
		}



		if (Memory.Instance.get_AssetBundle_AniGroup_1 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_1.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_AniGroup_2 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_2.Unload(true);
		}


		if (Memory.Instance.get_AssetBundle_AniGroup_3 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_3.Unload(true);
		}


		if (Memory.Instance.get_AssetBundle_AniGroup_4 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_4.Unload(true);
		}


		if (Memory.Instance.get_AssetBundle_AniGroup_5 != null)
		{
			Memory.Instance.get_AssetBundle_AniGroup_5.Unload(true);
		}
		if (Memory.Instance.get_AssetBundle_TutoVoice_1 != null)
		{
			Memory.Instance.get_AssetBundle_TutoVoice_1.Unload(true);
		}
		if (Memory.Instance.get_AssetBundle_TutoVoice_2 != null)
		{
			Memory.Instance.get_AssetBundle_TutoVoice_2.Unload(true);
		}
		if (Memory.Instance.get_AssetBundle_TutoVoice_3 != null)
		{
			Memory.Instance.get_AssetBundle_TutoVoice_3.Unload(true);
		}
		// This list is read without a null check, so it must already exist; it is emptied after
		// unloading so the next load starts from a fresh list.
		if (Memory.Instance.get_AssetBundle_VoiceDot.Count > 0)
		{
			for (int i = 0; i < Memory.Instance.get_AssetBundle_VoiceDot.Count; i++)
			{
				Memory.Instance.get_AssetBundle_VoiceDot[i].Unload(true);
			}
			Memory.Instance.get_AssetBundle_VoiceDot.Clear();
		}


		// Unlike the voice list above, this list is only unloaded here and its entries stay in
		// place.
		if (Memory.Instance.get_AssetBundle_Tamhum != null)
		{
			for (int i = 0; i < Memory.Instance.get_AssetBundle_Tamhum.Count; i++)
			{
				Memory.Instance.get_AssetBundle_Tamhum[i].Unload(true);
			}
		}




		// Clears the cached voice collections that belong to the unloaded voice bundles.
		Memory.Instance.VoiceHarvest.Clear();
		Memory.Instance.VoiceDot.Clear();



		if (Memory.Instance.get_AssetBundle_Ladybug != null)
		{
			Memory.Instance.get_AssetBundle_Ladybug.Unload(true);
		}


		if (Memory.Instance.get_AssetBundle_Garden_BG != null)
		{
			Memory.Instance.get_AssetBundle_Garden_BG.Unload(true);
		}

		if (Memory.Instance.get_AssetBundle_Garden_Table != null)
		{
			Memory.Instance.get_AssetBundle_Garden_Table.Unload(true);
		}





		// Review mode is switched off as part of the reset.
		Memory.Instance.ReviewMode = false;



		if (Memory.Instance.get_AssetBundle_TitleSound != null)
		{
			Memory.Instance.get_AssetBundle_TitleSound.Unload(true);
		}

	}

	// Reset Save Data
	public static void ResetSaveData()
	{
		// Clears in-memory progress only; nothing here writes to or deletes from local storage.
		Memory.Instance.LoadUserData = null;

		Memory.Instance.LoadBookDataNormal.list.Clear();
		Memory.Instance.LoadBookDataRare.list.Clear();

		Memory.Instance.LoadIllustData = null;
		Memory.Instance.LoadShopItem.list.Clear();
		Memory.Instance.LoadTutoData.list.Clear();
		Memory.Instance.MaterialData.list.Clear();

		Memory.Instance.LoadMandrake3 = null;
	}

	// Load TextTable In Local DB.
	public static string TextLoad(int id)
	{
		// Text rows that hold "-" mean no text, so both that marker and a missing id give
		// string.Empty.
		if (Memory.Instance.LocalDB_Text.ContainsKey(id))
		{
			if (Memory.Instance.LocalDB_Text[id] == "-")
				return string.Empty;
			else
				return Memory.Instance.LocalDB_Text[id];

		}
		else
		{
			return string.Empty;
		}

	}

	// Load Setting In Local DB.
	public static string SettingLoad(string key)
	{
		// A missing key returns "-", the same marker the tables use for "no value", so callers
		// compare the result against "-" or against a real value.
		if (Memory.Instance.LocalDB_Setting.ContainsKey(key))
		{
			return Memory.Instance.LocalDB_Setting[key];
		}
		else
		{
			return "-";
		}
	}

	// Load Setting In Local DB.
	public static string GetUnityAdsDB(string id)
	{
		// Uses the indexer directly, so an id that is not present throws KeyNotFoundException
		// instead of returning a default.
		return Memory.Instance.LocalDB_Unity[id];
	}

	//  LocalSave ToString
	public static void SaveLocal_String(string a_key, string a_value)
	{
		// Both the key and the value are encrypted, so LoadLocal_String and DeleteLocal_String
		// must encrypt the key the same way to find the entry.
		Save.SaveString(EncryptString(a_key), EncryptString(a_value));
	}

	// LocalSave Delete
	public static void DeleteLocal_String(string a_key)
	{
		// The key is encrypted in the same way as in SaveLocal_String so that it names the same
		// stored entry.
		Save.Delete(EncryptString(a_key));
	}

	//  LocalLoad ToString
	public static string LoadLocal_String(string a_key, string default_value)
	{
		// A missing or empty stored value falls through to the default branch.
		string Get_value = Load.LoadString(EncryptString(a_key));

		if (!string.IsNullOrEmpty(Get_value))
		{
			return DecryptString(Get_value);
		}
		else
		{
			// When a default is given it is also written back, so the next load finds a stored
			// value; with a null default nothing is saved and null is returned.
			if (default_value != null)
			{
				SaveLocal_String(a_key, default_value);
				return default_value;
			}
		}

		return null;
	}

	// 상품 타입에 따른 아이콘 이름 리턴
	public static string GetIconFromPriceType(string a_type)
	{
		// Price type "0" gives the cash icon, "2" the eru icon, and every other value, including
		// "1" or null, the coin icon.
		string ret_str = "UI_coin_icon";


		if (a_type == "0")
		{
			ret_str = "UI_cash_icon";
		}
		else if (a_type == "2")
		{
			ret_str = "UI_eru_icon";
		}

		return ret_str;
	}

	// 0 또는 1 Sting Value To Bool Type.
	public static bool GetBoolFromType(string a_type)
	{
		// Only the exact string "1" is true; "0", "true", null or any other text gives false.
		bool ret_bool = false;


		if (a_type == "1")
		{
			ret_bool = true;
		}


		return ret_bool;
	}

	// 마스터 목표 수 확인
	public static int GetMandMasterCount(int a_mid)
	{
		// Reads master_count from the normal mandrake table row for a_mid; ids only appear in that
		// table, so this is for normal mandrakes.
		Dictionary<string, string> mand_list = OwlDataAssetManager.Instance.GetDataRow("db_mand_list_normal", a_mid.ToString());
		return mand_list["master_count"].ToInt();
	}

	// 마스터 체크
	public static bool GetMandMasterCheck(int a_mid)
	{
		// A normal mandrake counts as mastered once its collected count reaches master_count; for
		// example a count of 10 with master_count 10 returns true.
		if (msystem.GetMandCount(0, a_mid) >= msystem.GetMandMasterCount(a_mid))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	// 획득한 만드레이크의 종류에 따라서 카운트를 언어와 저장
	public static void SaveMandrakeCount(int type, int id, int count = 1)
	{
		// Type 0 and type 1 add to the normal and rare book counters, type 2 goes to the packed
		// mix string, and any other type is ignored.
		if (type == 0)
		{
			Memory.Instance.LoadBookDataNormal.Inc(id, count);
		}
		else if (type == 1)
		{
			Memory.Instance.LoadBookDataRare.Inc(id, count);
		}
		else if (type == 2)
		{
			SaveMandrake3(id, count);
		}
	}

	// 만드레이크 스프라이트 이름 로드
	public static string LoadMandrakeSpriteName(int type, int id)
	{
		// Each type reads the sprite column from its own table; an unknown type returns null.
		if (type == 0)
		{
			return OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_mand_list_normal", "sprite", id.ToString());
		}
		else if (type == 1)
		{
			return OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_mand_list_rare", "sprite", id.ToString());
		}
		else if (type == 2)
		{
			return OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_mand_list_mix", "sprite", id.ToString());
		}
		return null;
	}

	//groupID로 묶인 마드레이크 집합을 받아옵니다.
	//type : all normal rare
	public static Dictionary<int, Dictionary<string, string>> GetMandGroupList(string g_id, string type = "all")
	{
		// Both tables are always queried, even when only one type is asked for.
		Dictionary<int, Dictionary<string, string>> normal_base = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", g_id);
		Dictionary<int, Dictionary<string, string>> rare_base = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", g_id);

		Dictionary<int, Dictionary<string, string>> ReturnDic = new Dictionary<int, Dictionary<string, string>>();

		// i numbers the kept rows continuously, so normal rows take keys 0 to n-1 and rare rows
		// follow; with 2 normal and 1 rare obtainable rows the keys are 0, 1 and 2.
		int i = 0;

		if (type == "all" || type == "normal")
		{
			for (int j = 0; j < normal_base.Count; j++)
			{
				// Only rows whose get column is "1" are kept.
				if (normal_base[j]["get"] == "1")
				{
					// The m_type key is added to the row dictionary returned by FindData itself
					// rather than to a copy.
					normal_base[j].Add("m_type", "0");
					ReturnDic.Add(i, normal_base[j]);
					i++;
				}

			}
		}

		if (type == "all" || type == "rare")
		{
			for (int j = 0; j < rare_base.Count; j++)
			{
				if (rare_base[j]["get"] == "1")
				{
					rare_base[j].Add("m_type", "1");
					ReturnDic.Add(i, rare_base[j]);
					i++;
				}
			}
		}

		return ReturnDic;
	}

	// 조합 만드레이크 획득 횟수 저장
	public static void SaveMandrake3(int ItemID, int count = 1)
	{
		// When no packed string is loaded nothing is recorded.
		if (!string.IsNullOrEmpty(Memory.Instance.LoadMandrake3))
		{
			// Element 0 is the MANDRAKE3 tag, so mix ids map directly onto indexes from 1 upward.
			string[] value = Memory.Instance.LoadMandrake3.Split('_');
			// Example: with "MANDRAKE3_0_2_1", ItemID 2 and count 1 give element 2 = "3".
			value[ItemID] = (value[ItemID].ToInt() + count).ToString();

			string tmp_Str = string.Empty;

			// Rebuilds the string from index 1 and puts the tag back in front, keeping the same
			// element count.
			for (int i = 1; i < value.GetLength(0); i++)
			{
				tmp_Str = tmp_Str + "_" + value[i];
			}

			Memory.Instance.LoadMandrake3 = string.Format("{0}{1}", "MANDRAKE3", tmp_Str);
		}

	}

	// 유저가 설정한 아바타의 유효기간을 가져옵니다
	public static int GetMyAvataTamhumReduce()
	{
		// Takes the first avatar row for the current avatar id, resolves the mandrake it points
		// at, and returns that mandrake's tamhum_reduce value.
		Dictionary<string, string> avata_base = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];
		Dictionary<string, string> mand = GetMandrakeData(avata_base["m_type"], avata_base["m_id"]);

		return mand["tamhum_reduce"].ToInt();
	}

	// 아바타 아이디에 해당하는 일반만드레이크의 아이디를 가져옵니다.
	public static string GetNormalMandIDfromAvata(string avata_id)
	{
		// Avatar id "0" is read as avatar "1".
		if (avata_id == "0")
		{
			avata_id = "1";
		}

		Dictionary<int, Dictionary<string, string>> avata_base = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id);

		// A normal avatar maps straight to its m_id; for rare or mix avatars the mandrake's
		// parent_id column is returned as the normal id.
		if (avata_base[0]["m_type"] == "0")
		{
			return avata_base[0]["m_id"];
		}
		else
		{
			return GetMandrakeData(avata_base[0]["m_type"], avata_base[0]["m_id"])["parent_id"];
		}
	}

	// 아바타 아이디에 해당하는 만드레이크의 그룹을 가져옵니다.
	public static string GetMandGroupfromAvata(string avata_id)
	{
		Dictionary<int, Dictionary<string, string>> result = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id);

		// Returns the group of whatever mandrake the avatar points at, whether normal, rare or
		// mix.
		return GetMandrakeData(result[0]["m_type"], result[0]["m_id"])["group"];
	}

	// 아바타 아이디에 해당하는 일반만드레이크의 그룹을 가져옵니다.
	public static string GetNormalMandGroupfromAvata(string avata_id)
	{
		Dictionary<int, Dictionary<string, string>> result = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id);

		// For a normal avatar the group comes from its own row; otherwise the lookup goes from the
		// avatar's mandrake to its parent_id and then to that normal mandrake's group.
		if (result[0]["m_type"] == "0")
		{
			return GetMandrakeData(result[0]["m_type"], result[0]["m_id"])["group"];
		}
		else
		{
			return GetMandrakeData("0", GetMandrakeData(result[0]["m_type"], result[0]["m_id"])["parent_id"])["group"];
		}
	}

	// 아바타 아이디에 해당하는 만드레이크 데이터를 가져옵니다.
	public static Dictionary<string, string> GetMandDatafromAvata(string avata_id)
	{
		// Uses only the first matching avatar row.
		Dictionary<string, string> result = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", avata_id)[0];

		return GetMandrakeData(result["m_type"], result["m_id"]);
	}

	// 만드레이크 타입과 ID에 해당하는 만드레이크 정보를 반환합니다. 
	public static Dictionary<string, string> GetMandrakeData(string a_type, string a_mandID)
	{
		// An unknown type returns this empty dictionary, so a caller that indexes into the result
		// then gets KeyNotFoundException.
		Dictionary<string, string> result = new Dictionary<string, string>();

		if (a_type == "0")
		{
			result = OwlDataAssetManager.Instance.GetDataRow("db_mand_list_normal", a_mandID);
			// mandType is added to the row as returned by GetDataRow; Dictionary.Add throws if
			// that row already carries the key.
			result.Add("mandType", "0");
		}
		else if (a_type == "1")
		{
			result = OwlDataAssetManager.Instance.GetDataRow("db_mand_list_rare", a_mandID);
			result.Add("mandType", "1");
		}
		else if (a_type == "2")
		{
			result = OwlDataAssetManager.Instance.GetDataRow("db_mand_list_mix", a_mandID);
			result.Add("mandType", "2");
		}

		return result;
	}

	// 만드레이크 테이블 키 값 찾기
	public static string GetMandrakeTableKey(int type, int id)
	{
		// Mix mandrakes and unknown types have no table key here and return string.Empty.
		string Str = string.Empty;

		if (type == 0)
		{
			Str = Memory.Instance.LoadBookDataNormal.GetTableKey(id).ToString();
		}
		else if (type == 1)
		{
			Str = Memory.Instance.LoadBookDataRare.GetTableKey(id).ToString();
		}


		return Str;
	}

	// 도감 카운트 가져오기
	public static int GetMandCount(int a_type, int a_mid)
	{
		// Normal and rare counts come from the book data objects; mix counts come from the packed
		// MANDRAKE3 string, and any other type gives 0.
		if (a_type == 0)
		{
			return Memory.Instance.LoadBookDataNormal.Get(a_mid);
		}
		else if (a_type == 1)
		{
			return Memory.Instance.LoadBookDataRare.Get(a_mid);
		}
		else if (a_type == 2)
		{
			// Index 0 of the split string is the tag, so mix ids start at 1; this needs
			// LoadMandrake3 to be loaded.
			return Memory.Instance.LoadMandrake3.Split('_')[a_mid].ToInt();
		}

		return 0;
	}

	// 만드레이크 보유갯수
	public static int GetAllMandrakeCount()
	{
		// Counts distinct kinds owned rather than copies: each countable normal or rare row adds
		// at most one, and obtainable mix kinds are added afterwards.
		Dictionary<int, Dictionary<string, string>> ListData_normal = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "get_count", "1");
		Dictionary<int, Dictionary<string, string>> ListData_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "get_count", "1");

		int count = 0;

		for (int i = 0; i < ListData_normal.Count; i++)
		{
			if (GetMandCount(0, ListData_normal[i]["id"].ToInt()) > 0)
			{
				count++;
			}
		}

		for (int i = 0; i < ListData_rare.Count; i++)
		{
			if (GetMandCount(1, ListData_rare[i]["id"].ToInt()) > 0)
			{
				count++;
			}
		}

		count += GetMixMandrakeHaveCount();

		return count;
	}

	/// <summary>
	/// Denominator for GetAllMandrakeCount: it uses the same row filters and counts each row
	/// without checking ownership.
	/// </summary>
	public static int GetAllMandrakeTotalCount()
	{
		int count = 0;

		Dictionary<int, Dictionary<string, string>> ListData_normal = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "get_count", "1");
		Dictionary<int, Dictionary<string, string>> ListData_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "get_count", "1");
		Dictionary<int, Dictionary<string, string>> ListData_mix = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "get", "1");

		count = ListData_normal.Count + ListData_rare.Count + ListData_mix.Count;

		return count;
	}

	/// <summary>
	/// Number of mix rows whose get column is "1", which is the same set GetMixMandrakeHaveCount
	/// checks.
	/// </summary>
	public static int GetMixMandrakeTotalCount()
	{
		Dictionary<int, Dictionary<string, string>> ListData_mix = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "get", "1");

		return ListData_mix.Count;
	}

	// 합성 만드레이크 보유카운트 확인
	public static int GetMixMandrakeHaveCount()
	{
		// Counts obtainable mix kinds whose packed count is above zero.
		Dictionary<int, Dictionary<string, string>> ListData = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "get", "1");

		int count = 0;

		for (int i = 0; i < ListData.Count; i++)
		{
			if (GetMandCount(2, ListData[i]["id"].ToInt()) > 0)
			{
				count++;
			}
		}

		return count;
	}

	//꽃밭에 만드레이크를 등록합니다. <flower_id,potkey,start_time,end_time,m_id,m_rare,flowe_type> 
	public static void SaveFlowerTime(string potkey, string flowerId, string dtime, int mandrake, int rare, int FlowerType, string totalTime)
	{
		// Local time is stored as text in the current culture, and ChangeFlowerTime parses it back
		// with DateTime.Parse, so both must run under the same culture.
		string nowTime = DateTime.Now.ToString();

		// Stored order is potkey, start, dtime, mandrake, rare, FlowerType, totalTime; the flower
		// id is the array index and is not part of the string. LoadFlowerTime splits on '_', so
		// none of these values may contain '_'.
		Memory.Instance.LoadFlowerData[flowerId.ToInt()] = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", potkey, nowTime, dtime, mandrake, rare, FlowerType, totalTime);

	}

	//꽃밭에 등록된 만드레이크의 시간을 재설정합니다. <flower_id,potkey,start_time,end_time,m_id,m_rare,flowe_type>  
	public static void ChangeFlowerTime(string potkey, string flowerId, string start_time, int endtime_scalar, int mandrake, int rare, int FlowerType, string totalTime)
	{
		// Keeps the given start time and moves the end to start plus endtime_scalar seconds; for
		// example a start of 10:00:00 with 300 gives an end of 10:05:00.
		DateTime nowparse = System.DateTime.Parse(start_time);

		DateTime endTime = nowparse.AddSeconds(endtime_scalar);

		string str_starttime = nowparse.ToString();

		string tmp_Str = potkey + "_" + str_starttime + "_" + endTime.ToString() + "_" + mandrake + "_" + rare + "_" + FlowerType + "_" + totalTime;

		Memory.Instance.LoadFlowerData[flowerId.ToInt()] = string.Format("{0}", tmp_Str);

	}

	// 쿨타임 저장
	public static void SetCoolTime(int coolid, string item_id)
	{
		// Start and end are both now, so the cooldown is stored as already finished.
		string nowTime = System.DateTime.Now.ToString();

		string tmp_Str = string.Format("{0}_{1}_{2}", nowTime, nowTime, item_id);

		// Stored as "COOL#TIME_start_end_itemid"; LoadCoolTime reads the item id back from element
		// 3.
		Memory.Instance.LoadCoolTime[coolid] = string.Format("{0}_{1}", "COOL#TIME", tmp_Str);
	}

	// 쿨타임 읽어옴
	public static string[] LoadCoolTime(int coolid)
	{
		// An unset slot returns null instead of an array.
		if (string.IsNullOrEmpty(Memory.Instance.LoadCoolTime[coolid]))
		{
			return null;
		}

		string[] cooltime = Memory.Instance.LoadCoolTime[coolid].Split('_');

		if (cooltime[0] == string.Empty)
		{
			return null;
		}

		// Two extra slots are added: element 4 receives the seed-kind flag and element 5 stays
		// null.
		string[] returnString = new string[cooltime.GetLength(0) + 2];


		for (int i = 0; i < cooltime.GetLength(0); i++)
		{
			returnString[i] = cooltime[i];
		}

		// Element 3 holds the item id; its thousands group (itemId / 1000) is cast to
		// Seed.SEED_TYPE.
		int itemId = cooltime[3].ToInt();
		//returnstring체크
		switch ((Seed.SEED_TYPE)(itemId / 1000))
		{
			case Seed.SEED_TYPE.NormalSeed:
				returnString[4] = "0";
				break;
			case Seed.SEED_TYPE.RandomeSeed:
				// Random and event seeds have their prefix subtracted so element 3 holds the base
				// id, and element 4 is set to "1"; normal seeds keep their id and get "0". Groups
				// that match no case leave element 4 null.
				returnString[3] = (itemId - Seed.RANDOM_SEED_PREFIX).ToString();
				returnString[4] = "1";
				break;
			case Seed.SEED_TYPE.EventSeed:
				returnString[3] = (itemId - Seed.EVENT_SEED_PREFIX).ToString();
				returnString[4] = "1";
				break;

		}


		return returnString;
	}

	// 쿨타임 저장
	public static void ResetCoolTime(int coolid, int install_item_id)
	{
		string nowTime = System.DateTime.Now.ToString();

		// Reads the base regen time in seconds from the garden item row for the installed item.
		int cool_time = OwlDataAssetManager.Instance.GetDataById("db_garden_items", "regen_time", install_item_id.ToString()).ToInt();

		//쿨타임 계산
		double apply_cool_time = Equip_Skill.GetSprinklerCoolTime(cool_time, Memory.Instance.user_Equip_slot_1_badge);

		// The end time is now plus the cooldown as adjusted for the badge in equip slot 1.
		string endTime = System.DateTime.Now.AddSeconds(apply_cool_time).ToString();




		// The installed item id is stored, so an entry is made when none exists yet.
		string tmp_Str = string.Format("{0}_{1}_{2}", nowTime, endTime, install_item_id);



		// Same "COOL#TIME_start_end_itemid" layout that SetCoolTime writes.
		Memory.Instance.LoadCoolTime[coolid] = string.Format("{0}_{1}", "COOL#TIME", tmp_Str);
	}


	// 쿨타임(현기증) 서버에서 시간 가져와 세팅 >> 로컬 시간 밀려 쿨타임 초기화 버그
	public static void SaveCoolTimeFromServer(int coolid, string resttime_scalar, string endtime_scalar, string itemid)
	{
		// endtime_scalar is the full cooldown and resttime_scalar the seconds left, so their
		// difference is the time already passed; for 600 and 200 that is 400.
		int delayTime = Convert.ToInt32(endtime_scalar) - Convert.ToInt32(resttime_scalar);
		// The start is moved back by the time already passed, then the end is set to start plus
		// the full length; with the numbers above the end lands 200 seconds from now, matching the
		// server's remaining time.
		DateTime startTime = DateTime.Now.AddSeconds((double)(delayTime * -1));    //현기증 넣으면 -값으로 들어옴
		string endTime = startTime.AddSeconds((double)(Convert.ToInt32(endtime_scalar))).ToString();

		string tmp_Str = string.Format("{0}_{1}_{2}", startTime.ToString(), endTime, itemid);

		Memory.Instance.LoadCoolTime[coolid] = string.Format("{0}_{1}", "COOL#TIME", tmp_Str);
	}

	// 쿨타임 서버에서 시간 가져왔을때 아이디 값 씌우기
	public static void SaveCoolTimeIdFromServer(int coolid, string itemid)
	{
		// Reloads the slot, keeps its tag, start and end, and replaces only the item id; the slot
		// must already hold an entry because LoadCoolTime returns null otherwise.
		string[] cooltime = msystem.LoadCoolTime(coolid);
		Memory.Instance.LoadCoolTime[coolid] = string.Format("{0}_{1}_{2}_{3}", cooltime[0], cooltime[1], cooltime[2], itemid);
	}

	//각 꽃밭에 등록된 정보를 로드합니다. <potkey,start_time,end_time,m_id,m_rare,flowe_type>   쿨타임
	public static string[] LoadFlowerTime(string flowerId)
	{
		// A slot with no registration returns null; otherwise the seven fields are returned in the
		// order SaveFlowerTime wrote them.
		if (Memory.Instance.LoadFlowerData[flowerId.ToInt()] == null)
		{
			return null;
		}

		return Memory.Instance.LoadFlowerData[flowerId.ToInt()].Split('_');
	}

	//유저 데이터를 로드합니다.
	public static int[] LoadUserData()
	{
		// Returns null when no user data is loaded, so callers such as ChangeUserData need it
		// loaded first.
		if (Memory.Instance.LoadUserData == null)
		{
			return null;
		}
		string[] value = Memory.Instance.LoadUserData.Split('_');

		// Element 0 is the USER#DATA tag and is left as 0, so values stay at the same indexes as
		// in the string.
		int[] returnValue = new int[value.GetLength(0)];

		for (int i = 1; i < value.GetLength(0); i++)
		{
			returnValue[i] = value[i].ToInt();
		}

		return returnValue;
	}

	//유저데이터를 저장합니다.
	public static void SaveUserData(int[] getData)
	{
		string tmp_Str = string.Empty;

		// Writes from index 1 only, so whatever is in element 0 is dropped and replaced by the
		// tag.
		for (int i = 1; i < getData.GetLength(0); i++)
		{
			tmp_Str = tmp_Str + "_" + getData[i];
		}

		Memory.Instance.LoadUserData = string.Format("{0}{1}", "USER#DATA", tmp_Str);
	}

	public static void ChangeUserData(int a_m_type, int a_m_count, bool a_plus_type)
	{
		int[] seedData = LoadUserData();

		// No bounds are applied, so subtracting more than the stored value leaves a negative
		// number; for example 3 minus 5 saves -2.
		if (a_plus_type)
		{
			seedData[a_m_type] = seedData[a_m_type] + a_m_count;
		}
		else
		{
			seedData[a_m_type] = seedData[a_m_type] - a_m_count;
		}

		SaveUserData(seedData);

	}

	//씨앗상점 정보를 로드합니다.
	public static string[] LoadSeedShopData()
	{

		// Returns the raw split with element 0 being the SEED#ITEM tag and later elements being
		// "0" or "1" open flags indexed by seed id.
		string[] value = Memory.Instance.LoadIllustData.Split('_');



		return value;
	}

	//씨앗상점정보를 저장합니다.
	public static void SaveSeedShopData(int seed_id)
	{
		string[] prevData = LoadSeedShopData();

		string tmp_Str = string.Empty;

		// Rewrites every flag from index 1 and sets seed_id's flag to "1"; an id outside the array
		// leaves the string unchanged.
		for (int i = 1; i < prevData.GetLength(0); i++)
		{
			if (i == seed_id)
			{
				prevData[i] = "1";
			}

			tmp_Str = tmp_Str + "_" + prevData[i];
		}

		Memory.Instance.LoadIllustData = string.Format("{0}{1}", "SEED#ITEM", tmp_Str);
	}

	public static string LoadSeedDataString(string item_id, string value)
	{
		Dictionary<string, string> itemdata = OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "item_id", item_id)[0];
		return itemdata[value];
	}

	public static Dictionary<string, string> LoadSeedDataTypeDictionary(string item_id)
	{
		return OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "item_id", item_id)[0];
	}
	public static Dictionary<int, Dictionary<string, string>> LoadSeedDataTypeDictionaryAllLows(string item_id)
	{
		return OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "item_id", item_id);
	}

	public static Dictionary<string, string> LoadSeedDataTypeDictionaryFromID(string a_id)
	{
		return OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "id", a_id)[0];
	}

	//상점에서 구매한 정보를 로드합니다.
	public static int GetItemHaveCount(int shopItemId)
	{
		return Memory.Instance.LoadShopItem.Get(shopItemId);
	}


	//상점에서 구매한 정보를 로드합니다.
	public static void ChangeItemCount(int shopItemID, bool buy, int count)
	{
		if (buy)
		{
			Memory.Instance.LoadShopItem.Set(shopItemID, Memory.Instance.LoadShopItem.Get(shopItemID) + count);
		}
		else
		{
			if (Memory.Instance.LoadShopItem.Get(shopItemID) > 0)
			{
				Memory.Instance.LoadShopItem.Set(shopItemID, Memory.Instance.LoadShopItem.Get(shopItemID) - count);
			}

		}

	}


	//상점에서 구매한 정보를 로드합니다.
	public static void SetItemCount(int shopItemID, int count)
	{
		Memory.Instance.LoadShopItem.Set(shopItemID, count);
	}

	//테이블 키 찾기
	public static string GetItemKey(int shopItemId)
	{
		return Memory.Instance.LoadShopItem.GetTableKey(shopItemId).ToString();
	}

	//씨앗상점에서 열려있는지 체크합니다.
	public static bool CheckSeedItem(string item_id)
	{
		// Item "0" always counts as open, even when no shop data is loaded.
		if (item_id == "0")
		{
			return true;
		}

		if (string.IsNullOrEmpty(Memory.Instance.LoadIllustData) || Memory.Instance.LoadIllustData == string.Empty)
		{
			return false;
		}

		// Any flag other than "0" counts as open; this needs item_id to fall inside the stored
		// array.
		if (msystem.LoadSeedShopData()[item_id.ToInt()] != "0")
		{
			return true;
		}

		return false;

	}

	//해당씨앗으로 얻을수 있는 만드레이크들을 검색합니다, normal,rare 순서로 정렬된됩니다, <type, ID>
	public static Dictionary<int, Dictionary<string, string>> MandrakeListCreate(string seed_id)
	{
		// Uses only the first seed row for the id and its three mid columns; a mid of "0" means an
		// empty slot.
		Dictionary<int, Dictionary<string, string>> seed_item = msystem.LoadSeedDataTypeDictionaryAllLows(seed_id);

		string[] idList = new string[3];

		idList[0] = seed_item[0]["mid_1"];
		idList[1] = seed_item[0]["mid_2"];
		idList[2] = seed_item[0]["mid_3"];

		Dictionary<int, Dictionary<string, string>> returnList = new Dictionary<int, Dictionary<string, string>>();

		int num = 0;

		Dictionary<string, string> tmpDB = null;
		Dictionary<int, Dictionary<string, string>> rare_mand;
		for (int i = 0; i < idList.Length; i++)
		{
			// Each normal mandrake is followed directly by its obtainable rare children; for
			// example mid_1=5, mid_2=0 and mid_3=7, with one obtainable rare child of 5, give
			// 0:(0,5), 1:(1,child), 2:(0,7).
			if (idList[i] != "0")
			{

				tmpDB = new Dictionary<string, string>();
				tmpDB.Add("type", "0");
				tmpDB.Add("id", idList[i]);
				returnList.Add(num, tmpDB);
				num++;

				if (OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "parent_id", idList[i]) != null)
				{
					rare_mand = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "parent_id", idList[i]);

					for (int j = 0; j < rare_mand.Count; j++)
					{
						if (rare_mand[j]["get"] == "1")
						{
							tmpDB = new Dictionary<string, string>();
							tmpDB.Add("type", "1");
							tmpDB.Add("id", rare_mand[j]["id"]);
							returnList.Add(num, tmpDB);
							num++;
						}

					}
				}


			}
		}



		return returnList;
	}

	//씨앗상점에서 구해진것 체킹
	public static void SetInventory(int shopItemID, int count)
	{
		// Writes the count directly; it does the same as SetItemCount.
		Memory.Instance.LoadShopItem.Set(shopItemID, count);
	}


	//탐험도감 정보를 저장합니다.
	public static void SaveTamhumData(int tamhum_id)
	{
		// Same flag layout as the seed shop: element 0 is the TAMHUM tag and each later element is
		// "0" or "1" for that exploration id.
		string[] prevData = Memory.Instance.LoadTamhumData.Split('_');

		string tmp_Str = string.Empty;

		for (int i = 1; i < prevData.GetLength(0); i++)
		{
			if (i == tamhum_id)
			{
				prevData[i] = "1";
			}

			tmp_Str = tmp_Str + "_" + prevData[i];
		}

		Memory.Instance.LoadTamhumData = string.Format("{0}{1}", "TAMHUM", tmp_Str);
	}

	public static int LoadTamhumData(int tamhum_id)
	{
		string[] value = Memory.Instance.LoadTamhumData.Split('_');

		// Returns the flag for tamhum_id as an int, with 1 meaning completed.
		return value[tamhum_id].ToInt();
	}

	//쉘에서 최신이 아닌 도움말의 카운트를 보냅니다
	public static int GetHelpCount()
	{
		int count = 0;

		// Help ids are 1-based, so help id n reads element n-1 of the stored bool array.
		bool[] helplist = Load.LoadBoolArray("HELPCHECKED");
		Dictionary<int, Dictionary<string, string>> helpdb = OwlDataAssetManager.Instance.FindData("db_help", "show", "1");

		for (int i = 0; i < helpdb.Count; i++)
		{
			// Only rows with show "1" are counted, and each one not yet marked as checked adds 1.
			if (helplist[helpdb[i]["id"].ToInt() - 1] == false)
			{
				count++;
			}
		}

		return count;
	}

	//Q.만드레이크 체크 True면 켜도 돼
	public static bool CheckJoGun(Dictionary<string, string> set_db)
	{
		int itemId = set_db["id"].ToInt();
		int areaId = set_db["area_id"].ToInt();

		//탐색이면 탐색권으로만 체크
		if(areaId == AREA_ID_EXPLORATION)
		{
			// Exploration rows return right here, so none of the mandrake or exploration
			// prerequisites below apply to them.
			if(PublicManager.m_EventManager.IsItEnabledExploration(itemId))
				return true;
			return false;
		}

		// Each prerequisite column uses "-" for none; a required mandrake must have a count above
		// zero.
		if (set_db["check_mand_type"] != "-" && set_db["check_mand_id"] != "-" && GetMandCount(set_db["check_mand_type"].ToInt(), set_db["check_mand_id"].ToInt()) <= 0)
		{
			return false;
		}

		// Up to three earlier explorations must already be completed.
		if (set_db["check_tam_1"] != "-" && LoadTamhumData(set_db["check_tam_1"].ToInt()) <= 0)
		{
			return false;
		}

		if (set_db["check_tam_2"] != "-" && LoadTamhumData(set_db["check_tam_2"].ToInt()) <= 0)
		{
			return false;
		}

		if (set_db["check_tam_3"] != "-" && LoadTamhumData(set_db["check_tam_3"].ToInt()) <= 0)
		{
			return false;
		}

		// A row that is already completed is not offered again, so true means every prerequisite
		// is met and this one is still open.
		if (LoadTamhumData(set_db["id"].ToInt()) > 0)
		{
			return false;
		}

		return true;
	}

	public static Color SetColor(int r, int g, int b, float a = 1.0f)
	{
		// Converts 0 to 255 channel values to Unity's 0 to 1 range; for example (255, 128, 0)
		// gives (1, about 0.502, 0). Alpha is passed through unchanged.
		float newr = r / 255.0f;
		float newg = g / 255.0f;
		float newb = b / 255.0f;

		return new Color(newr, newg, newb, a);
	}

	//일러스트 수 체크
	public static int GetIllustHaveCount()
	{
		// Sum over the two illustration types, "1" and "2", of the info2 column.
		return GetIllustHaveCountType("1") + GetIllustHaveCountType("2");
	}

	public static int GetFullIllustCount()
	{
		return GetFullIllustCountType("1") + GetFullIllustCountType("2");
	}

	//일러스트 타입에 따른 개수 체크
	public static int GetIllustHaveCountType(string a_type)
	{
		// An illustration counts as owned when it is shown and the exploration in its
		// check_tamhurm column is completed.
		Dictionary<int, Dictionary<string, string>> illust_base = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "info2", a_type);
		int have_count = 0;
		for (int i = 0; i < illust_base.Count; i++)
		{
			if (msystem.LoadTamhumData(illust_base[i]["check_tamhurm"].ToInt()) > 0 && illust_base[i]["show"] == "1")
			{
				have_count++;
			}
		}
		return have_count;
	}

	//일러스트 타입에 따른 개수 체크
	public static int GetFullIllustCountType(string a_type)
	{
		// Total of shown illustrations of the type, used as the denominator for
		// GetIllustHaveCountType.
		Dictionary<int, Dictionary<string, string>> illust_base = OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "info2", a_type);
		int shown_count = 0;
		for (int i = 0; i < illust_base.Count; i++)
		{
			if (illust_base[i]["show"] == "1")
			{
				shown_count++;
			}
		}
		return shown_count;
	}

	public static int GetStoryCount()
	{
		// Only shown stories are considered; a story counts once its check_tamhurm exploration is
		// completed.
		Dictionary<int, Dictionary<string, string>> story_base = OwlDataAssetManager.Instance.FindData("db_story_list", "show", "1");
		int have_count = 0;
		for (int i = 0; i < story_base.Count; i++)
		{
			if (msystem.LoadTamhumData(story_base[i]["check_tamhurm"].ToInt()) > 0)
			{
				have_count++;
			}
		}
		return have_count;
	}
	public static int GetFullStoryCount()
	{
		Dictionary<int, Dictionary<string, string>> story_base = OwlDataAssetManager.Instance.FindData("db_story_list", "show", "1");

		return story_base.Count;
	}

	//튜토리얼 갯수 저장
	public static void SetTutorialData(int tid, int count)
	{
		// Tutorial progress lives in LoadTutoData keyed by tutorial id; GetTutorialData reads the
		// same entry back.
		Memory.Instance.LoadTutoData.Set(tid, count);
	}

	//튜토리얼 갯수 저장
	public static int GetTutorialData(int tid)
	{
		return Memory.Instance.LoadTutoData.Get(tid);
	}

	//조합의 집 레벨
	public static int GetHouseLevel(string g_id)
	{
		Dictionary<int, Dictionary<string, string>> normal_base = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", g_id);
		Dictionary<int, Dictionary<string, string>> rare_base = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", g_id);
		int rare_count = 0;
		int normal_count = 0;

		// Rare kinds are checked first: three or more owned obtainable rare kinds in the group
		// give level 3 whatever the normal count is.
		for (int i = 0; i < rare_base.Count; i++)
		{
			if (msystem.GetMandCount(1, rare_base[i]["id"].ToInt()) > 0 && rare_base[i]["get"] == "1")
			{
				rare_count++;
			}
		}
		if (rare_count >= 3)
		{
			return 3;
		}

		for (int i = 0; i < normal_base.Count; i++)
		{
			if (msystem.GetMandCount(0, normal_base[i]["id"].ToInt()) > 0 && normal_base[i]["get"] == "1")
			{
				normal_count++;
			}
		}
		// Otherwise three or more owned obtainable normal kinds give level 2, and anything less
		// gives level 1.
		if (normal_count >= 3)
		{
			return 2;
		}
		return 1;
	}

	// UUID 가 있는지 체크
	public static bool CheckUUID()
	{
		// Only the UUID entry is checked; the user key and server key are not looked at here.
		if (string.IsNullOrEmpty(Load.LoadString("UUID")))
			return false;
		else
			return true;
	}

	// UUID 로드
	public static void LoadUUID()
	{
		// Loads all three identity values into Memory before checking them, then stops at the
		// first empty one.
		Memory.Instance.uuid = Load.LoadString("UUID");
		Memory.Instance.userkey = Load.LoadString("USERKEY");
		Memory.Instance.svkey = Load.LoadString("SVKEY");

		if (string.IsNullOrEmpty(Memory.Instance.uuid))
		{
			// Shows the load-failure text formatted with code L01, L02 or L03 for uuid, userkey or
			// svkey, then throws so the caller's flow ends here.
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(314), "L01"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}

		if (string.IsNullOrEmpty(Memory.Instance.userkey))
		{
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(314), "L02"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}

		if (string.IsNullOrEmpty(Memory.Instance.svkey))
		{
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(314), "L03"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}
	}

	// UUID 저장
	public static void SaveUUID(string uuid, string userkey, string svkey)
	{
		// All three values are checked before anything is written, so a failure leaves the stored
		// identity untouched.
		if (string.IsNullOrEmpty(uuid))
		{
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(315), "L01"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}

		if (string.IsNullOrEmpty(userkey))
		{
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(315), "L02"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}

		if (string.IsNullOrEmpty(svkey))
		{
			PublicManager.m_MainController.Alert(string.Format(msystem.TextLoad(315), "L03"), msystem.TextLoad(3), (int)Jaldelin.AlertAction.Ok_Type, string.Empty);
			throw new Exception("OUT!");
		}

		// These keys and values are written as given, without the encryption that SaveLocal_String
		// applies.
		Save.SaveString("UUID", uuid);
		Save.SaveString("USERKEY", userkey);
		Save.SaveString("SVKEY", svkey);
	}

	// CheckHaveMandrake_From_Seed
	public static bool CheckHaveMandrake_From_Seed(Dictionary<string, string> a_DB)
	{
		// True as soon as any of mid_1 to mid_3 names a normal mandrake with a count above zero; a
		// mid of 0 is skipped.
		for (int i = 1; i <= 3; i++)
		{
			int mid = a_DB[string.Format("mid_{0}", i)].ToInt();

			if (mid != 0 && msystem.GetMandCount(0, mid) > 0)
			{
				return true;
			}
		}

		return false;
	}

	// Create HaveSeedList
	public static List<Dictionary<string, string>> CreateHaveSeedList(bool reverseTableOrder = true)
	{
		// Starts from seed rows whose get_min is "-" and keeps those with a house value and at
		// least one owned normal mandrake.
		Dictionary<int, Dictionary<string, string>> base_seed_data = OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "get_min", "-");
		List<Dictionary<string, string>> have_seed_list = new List<Dictionary<string, string>>();

		// By default the rows are walked from last to first, so the list comes out in reverse
		// table order.
		if (reverseTableOrder)
		{
			for (int i = base_seed_data.Count - 1; i >= 0; i--)
			{
				if (base_seed_data[i]["house"] != "-")
				{
					if (CheckHaveMandrake_From_Seed(base_seed_data[i]))
					{
						have_seed_list.Add(base_seed_data[i]);
					}
				}
			}

		}
		else
		{
			for (int i = 0; i < base_seed_data.Count; i++)
			{
				if (base_seed_data[i]["house"] != "-")
				{
					if (CheckHaveMandrake_From_Seed(base_seed_data[i]))
					{
						have_seed_list.Add(base_seed_data[i]);
					}
				}
			}

		}

		return have_seed_list;

	}


	//string배열의 null이 아닌 갯수를 리턴합니다.
	public static int StringArrayCount(string[] a_array)
	{
		int result1 = 0;
		for (int i = 0; i < a_array.Length; i++)
		{
			// Null and empty strings are both skipped, so { "a", "", null } gives 1.
			if (!string.IsNullOrEmpty(a_array[i]))
			{
				result1++;
			}
		}
		return result1;
	}

	//특정 랭크에 들어가 있는 만드레이크를 가져옵니다
	public static List<Dictionary<string, string>> GetRandomMandrakeDataAll(int grade)
	{
		// Normal rows of the grade are kept when both get_count and get are "1".
		Dictionary<int, Dictionary<string, string>> parse_normal = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "grade", grade.ToString());
		Dictionary<int, Dictionary<string, string>> parse_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "grade", grade.ToString());

		List<Dictionary<string, string>> returnlist = new List<Dictionary<string, string>>();

		for (int i = 0; i < parse_normal.Count; i++)
		{
			if (parse_normal[i]["get_count"] == "1" && parse_normal[i]["get"] == "1")
			{
				parse_normal[i].Add("mandType", "0");
				returnlist.Add(parse_normal[i]);
			}

		}
		for (int i = 0; i < parse_rare.Count; i++)
		{
			// With this setting at "0", rare rows whose check_rare_id is not "0" are left out; a
			// missing setting reads as "-" and so every countable rare row is included.
			if (msystem.SettingLoad("treasure_system_entry_not_rareplus") == "0")
			{
				if (parse_rare[i]["get_count"] == "1" && parse_rare[i]["get"] == "1" && parse_rare[i]["check_rare_id"] == "0")
				{
					// mandType is added to the table row itself so the slot builder can tell
					// normal from rare.
					parse_rare[i].Add("mandType", "1");
					returnlist.Add(parse_rare[i]);
				}
			}
			else
			{
				if (parse_rare[i]["get_count"] == "1" && parse_rare[i]["get"] == "1")
				{
					parse_rare[i].Add("mandType", "1");
					returnlist.Add(parse_rare[i]);
				}
			}
		}

		return returnlist;
	}

	//보물찾기 일반 슬롯 생성을 돕기위한 함수!
	public static List<Dictionary<string, string>> TreasureMandrakeList()
	{
		List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();

		// Slot 1 is always the mandrake behind the player's current avatar.
		Dictionary<string, string> AvataMand = msystem.GetMandDatafromAvata(Memory.Instance.user_avataid); //선택된 아바타를 얻어옵니다(항상 1)
		List<Dictionary<string, string>> parse = new List<Dictionary<string, string>>();

		// Grade 4 must have at least two candidates: the first pick is removed from the list so
		// the second one differs from it.
		parse = msystem.GetRandomMandrakeDataAll(4);
		Dictionary<string, string> randomrank4first = parse[UnityEngine.Random.Range(0, parse.Count)];
		parse.Remove(randomrank4first);

		Dictionary<string, string> randomrank4second = parse[UnityEngine.Random.Range(0, parse.Count)];

		parse = msystem.GetRandomMandrakeDataAll(3);
		Dictionary<string, string> randomrank3 = parse[UnityEngine.Random.Range(0, parse.Count)];

		Dictionary<string, string> xrankrandom = new Dictionary<string, string>();
		// Random.Range with ints excludes the upper bound, so values 0 to 500 (501 of 1000) pick
		// grade 2 and the rest pick grade 1.
		if (UnityEngine.Random.Range(0, 1000) <= 500)
		{
			parse = msystem.GetRandomMandrakeDataAll(2);
			xrankrandom = parse[UnityEngine.Random.Range(0, parse.Count)];
		}
		else
		{
			parse = msystem.GetRandomMandrakeDataAll(1);
			xrankrandom = parse[UnityEngine.Random.Range(0, parse.Count)];
		}

		List<string> mix = new List<string>();
		Dictionary<int, Dictionary<string, string>> mixList = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "get", "1");
		for (int i = 0; i < mixList.Count; i++)
		{
			mix.Add(mixList[i]["id"]);
		}
		// The mix slot takes the first id after shuffling, which is one obtainable mix kind chosen
		// at random.
		mix = msystem.ListShuffle(mix);
		Dictionary<string, string> mixMand = OwlDataAssetManager.Instance.FindData("db_mand_list_mix", "id", mix[0])[0];
		mixMand.Add("mandType", "2");



		// Every slot starts as not complete, and slot_idx numbers the six picks 1 to 6 in the
		// order they are added to the result.
		AvataMand.Add("is_complete", "False");
		randomrank4first.Add("is_complete", "False");
		randomrank4second.Add("is_complete", "False");
		randomrank3.Add("is_complete", "False");
		xrankrandom.Add("is_complete", "False");
		mixMand.Add("is_complete", "False");

		AvataMand.Add("slot_idx", "1");
		randomrank4first.Add("slot_idx", "2");
		randomrank4second.Add("slot_idx", "3");
		randomrank3.Add("slot_idx", "4");
		xrankrandom.Add("slot_idx", "5");
		mixMand.Add("slot_idx", "6");

		result.Add(AvataMand);
		result.Add(randomrank4first);
		result.Add(randomrank4second);
		result.Add(randomrank3);
		result.Add(xrankrandom);
		result.Add(mixMand);

		return result;

	}
	//리스트를 섞고 리턴합니다.
	public static List<T> ListShuffle<T>(this List<T> list)
	{
		// Fisher-Yates shuffle done in place; the same list is returned, and each call seeds a new
		// System.Random from the clock.
		System.Random ran = new System.Random();
		int length = list.Count;

		while (length > 1)
		{
			length--;
			// Swaps the last unshuffled position with a random index from 0 up to and including
			// it, so every order is equally likely.
			int NextIndex = ran.Next(length + 1);
			T value = list[NextIndex];
			list[NextIndex] = list[length];
			list[length] = value;
		}
		return list;

	}



	//조합체크 마지막으로 실패한 조합
	public static int LoadCombineMateTryCount(int a_item_id)
	{
		// Stored as one encrypted string of 31 '#'-terminated counts; when nothing is stored every
		// id reads as 0.
		string cm_try_count = Load.LoadString("LastTryCountCombineMaterials");
		string[] cm_try_count_split = null;
		if (string.IsNullOrEmpty(cm_try_count))
		{
			// A fresh array only fills a_item_id, which ToInt then reads as 0; a_item_id must be
			// between 0 and 30.
			cm_try_count_split = new string[31];
			cm_try_count_split[a_item_id] = "0";
		}
		else
		{
			cm_try_count_split = DecryptString(cm_try_count).Split('#');
		}

		return cm_try_count_split[a_item_id].ToInt();
	}

	//조합체크 마지막으로 실패한 조합
	public static void SaveCombineMateTryCount(int a_item_id, int a_count)
	{
		string cm_try_count = Load.LoadString("LastTryCountCombineMaterials");
		string[] cm_try_count_split = null;
		if (string.IsNullOrEmpty(cm_try_count))
		{
			// With nothing stored, a blank 31-slot array is used and filled with zeros below.
			cm_try_count_split = new string[31];
		}
		else
		{
			cm_try_count_split = DecryptString(cm_try_count).Split('#');
		}

		cm_try_count_split[a_item_id] = a_count.ToString();

		string str = null;
		// Writes exactly 31 entries, each followed by '#'; for example id 3 with count 2 gives
		// "0#0#0#2#0#...". Splitting that text gives a 32nd empty element, which is never read.
		for (int i = 0; i < 31; i++)
		{
			if (string.IsNullOrEmpty(cm_try_count_split[i]))
				cm_try_count_split[i] = "0";

			str += string.Format("{0}#", cm_try_count_split[i]);
		}
		Save.SaveString("LastTryCountCombineMaterials", EncryptString(str));
	}

	//이미 체크한 조합인지 체크하는 함수입니다.
	public static bool CheckSNSResult(int a_type, int a_mid)
	{
		// Mandrake ids are 1-based and the flag arrays are 0-based, so id 1 reads element 0; an
		// unknown type returns false.
		int index = a_mid - 1;

		if (a_type == 0)
		{
			return Memory.Instance.SNSResultNormal[index];
		}
		else if (a_type == 1)
		{
			return Memory.Instance.SNSResultRare[index];
		}
		else if (a_type == 2)
		{
			return Memory.Instance.SNSResultMix[index];
		}
		else
			return false;
	}

	//이미 체크한 조합을 체크하는 함수. a_type:0일반 1레어 2조합입니다.
	public static void SaveSNSResult(int a_type, string a_mid)
	{
		int temp_mid = a_mid.ToInt();
		// Same 1-based to 0-based mapping as CheckSNSResult; an unknown type changes nothing.
		int index = temp_mid - 1;

		if (a_type == 0)
		{
			Memory.Instance.SNSResultNormal[index] = true;
		}
		else if (a_type == 1)
		{
			Memory.Instance.SNSResultRare[index] = true;
		}
		else if (a_type == 2)
		{
			Memory.Instance.SNSResultMix[index] = true;
		}
	}

	//슬롯해금 조건에 해당하는지 체크
	public static bool CheckSlotUnLock(string a_condi, string a_value)
	{
		// "0" is always unlocked, "1" needs enough owned mandrake kinds, "2" enough owned
		// illustrations, "3" a collection reward flag read 1-based, and "4" or "5" an open seed;
		// any other code stays locked.
		switch (a_condi)
		{
			case "0":
				return true;
			case "1":
				if (msystem.GetAllMandrakeCount() >= a_value.ToInt())
				{
					return true;
				}
				return false;
			case "2":
				if (msystem.GetIllustHaveCount() >= a_value.ToInt())
				{
					return true;
				}
				return false;
			case "3":
				return Memory.Instance.LoadCollectionReward[a_value.ToInt() - 1];
			case "4":
				return msystem.CheckSeedItem(a_value);
			case "5":
				return msystem.CheckSeedItem(a_value);
		}

		return false;
	}

	//슬롯해금 조건에 해당하는지 스트링치환
	public static string SlotUnlockConditionString(string a_condi, string a_value)
	{
		// Builds the text for the same condition codes; "0" and unknown codes return an empty
		// string.
		switch (a_condi)
		{
			case "1":
				return string.Format(TextLoad(483), a_value);
			case "2":
				return string.Format(TextLoad(484), a_value);
			case "3":
				return string.Format(TextLoad(485), a_value);
			case "4":
				return string.Format(TextLoad(495), msystem.LoadSeedDataString(a_value, "name"));
			case "5":
				return string.Format(TextLoad(496),"New Item List DB");
		}

		return string.Empty;
	}

	//씨앗 상품이 Hot - New 이면 아이콘 타입 리턴
	public static string Hot_icon_name(string a_str)
	{
		switch (a_str)
		{
			case "update":
				return "UI_shop_update";
			case "new":
				return "UI_shop_new";
			case "best":
				return "UI_shop_best";
			case "hot":
				return "UI_shop_hot";
			case "event":
				return "UI_shop_event";
			case "sale":
				return "UI_shop_sale";
		}

		// Tags without an icon return the "-" marker.
		return "-";
	}

	//홈 치장 상자에 있는 아이템에 대한 판단
	//0 아바타 1 탭 2 정원치장 3 집치장 4 바닥치장.
	public static bool LoadEquipInven(string a_item_id)
	{
		// Badge ids are 1-based, so id 1 reads element 0 of the inventory flags.
		return Memory.Instance.LoadBadgeInventory[a_item_id.ToInt() - 1];
	}

	//각 뱃지가 집에 놓여 잇는지 체크해주는 함수.
	public static void SaveEquipInven(string a_item_id)
	{
		// Only sets the flag; nothing here ever clears it again.
		Memory.Instance.LoadBadgeInventory[a_item_id.ToInt() - 1] = true;
	}

	//치장에서 사용할 수 있는 상태인지 체크입니다.
	public static bool CheckEquipItemState(Dictionary<string, string> a_dic)
	{
		//세트아이템 혹은 개별 아이템 체크
		//세트와 개별은 다른 것이므로 혼동이 없게하자!!
		if (a_dic["item_id"].ToInt() < 1000)
		{
			// Ids below 1000 are single items checked against their own inventory flag.
			return LoadEquipInven(a_dic["item_id"]);
		}
		else
		{
			// Ids of 1000 and above are usable when they are floor items ("1") or belong to no
			// set; otherwise the owning set's flag decides.
			if (a_dic["type"] == "1")  //바닥
			{
				return true;
			}
			if (a_dic["set_id"] == "-")
			{
				return true;
			}

			return LoadEquipInven(a_dic["set_id"]);
		}
	}

	public static int GetEquipItemHaveCount(string a_type)
	{
		//a_type == 1>>바닥 a_type == 2>>개별
		Dictionary<int, Dictionary<string, string>> base_db = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", a_type);

		// A missing table result counts as zero owned items.
		if (base_db == null)
		{
			return 0;
		}

		int result = 0;

		if (a_type == "1")
		{
			for (int i = 0; i < base_db.Count; i++)
			{
				// Floor items count when their get value is "1" or "2" and their inventory flag is
				// set.
				if (base_db[i]["get"] == "1" || base_db[i]["get"] == "2")
				{
					if (msystem.LoadEquipInven(base_db[i]["item_id"]))
					{
						result++;
					}
				}
			}
		}
		else if (a_type == "2")
		{
			for (int i = 0; i < base_db.Count; i++)
			{
				// For type "2" only single items with ids below 1000 count, which leaves set
				// members out; other types return 0.
				if (base_db[i]["item_id"].ToInt() < 1000)
				{
					if (base_db[i]["get"] == "1" || base_db[i]["get"] == "2")
					{
						if (msystem.LoadEquipInven(base_db[i]["item_id"]))
						{
							result++;
						}
					}
				}
			}
		}

		return result;
	}

	//a_item_id == 장비DB의 ID값 혹은 세트아이템 ID값
	public static int CheckEquipItemSetItemCount(string a_item_id)
	{
		// Number of equipment rows that name a_item_id as their set, or 0 when there are none.
		Dictionary<int, Dictionary<string, string>> base_db = OwlDataAssetManager.Instance.FindData("db_equip_item", "set_id", a_item_id);
		if (base_db == null)
		{
			return 0;
		}

		return base_db.Count;
	}
	//a_item_id == 장비DB의 ID값 혹은 세트아이템 ID값	
	public static string[] GetEquipItemSetItems(string a_item_id, string a_parent_clip)
	{
		Dictionary<int, Dictionary<string, string>> base_db = OwlDataAssetManager.Instance.FindData("db_equip_item", "set_id", a_item_id);
		if (base_db == null)
		{
			return null;
		}

		// One slot more than the set members, so the parent clip always sits at the last index;
		// three members give a length of 4 with the parent at index 3.
		string[] result = new string[base_db.Count + 1];
		for (int i = 0; i < base_db.Count; i++)
		{
			result[i] = base_db[i]["clip_name"];
		}
		result[base_db.Count] = a_parent_clip;

		return result;
	}

	//완성한 씨앗 갯수 얻어옴.
	public static int GetCompleteSeedCount()
	{
		Dictionary<int, Dictionary<string, string>> seed_db_complete = OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "show", "1");

		int count = 0;

		for (int i = 0; i < seed_db_complete.Count; i++)
		{
			// Only shown seeds with a real random_set, not "-" and not "0", are checked.
			if (seed_db_complete[i]["random_set"] != "-" && seed_db_complete[i]["random_set"] != "0")
			{
				Dictionary<int, Dictionary<string, string>> seed_created = msystem.MandrakeListCreate(seed_db_complete[i]["item_id"]);

				int has = 0;
				for (int j = 0; j < seed_created.Count; j++)
				{
					int mandcount = msystem.GetMandCount(seed_created[j]["type"].ToInt(), seed_created[j]["id"].ToInt());
					if (mandcount > 0)
					{
						has++;
					}
				}

				// A seed counts as complete when every mandrake in its MandrakeListCreate list is
				// owned; a seed whose list is empty also passes, since 0 equals 0.
				if (seed_created.Count == has)
				{
					count++;
				}
			}
		}

		return count;
	}


	//그리드 리스트를 생성 합니다.
	public static List<List<Dictionary<string, string>>> GenerateGroupList(GameObject grid_List, Dictionary<int, Dictionary<string, string>> DataList)
	{
		List<List<Dictionary<string, string>>> returnList = new List<List<Dictionary<string, string>>>();

		// The number of slots per row is taken from the child count of the grid's first child.
		int SlotCountFromLine = grid_List.transform.GetChild(0).transform.childCount;

		// Rows are filled in full first and any remainder goes into one shorter last row; a row
		// width of 0 makes the modulo throw DivideByZeroException.
		int module = DataList.Count % SlotCountFromLine;
		int div = Mathf.FloorToInt((float)DataList.Count / (float)SlotCountFromLine);

		int num = 0;

		// The dictionary must use keys 0 to Count-1, because rows read it by position.
		for (int i = 0; i < div; i++)
		{
			List<Dictionary<string, string>> tmp1 = new List<Dictionary<string, string>>();
			for (int j = 0; j < SlotCountFromLine; j++)
			{
				num = (i * SlotCountFromLine) + j;
				tmp1.Add(DataList[num]);
			}

			returnList.Add(tmp1);
		}

		// After the full rows num is the last index used, so one is added to reach the first
		// remainder item; with 7 items and 3 per row num goes from 5 to 6, giving rows [0,1,2],
		// [3,4,5] and [6].
		if (div > 0)
		{
			num++;
		}
		else
		{
			// With no full row the remainder starts at index 0; for example 2 items with 3 per row
			// give a single row [0,1].
			num = 0;
		}

		if (module > 0)
		{
			List<Dictionary<string, string>> restTMP = new List<Dictionary<string, string>>();

			for (int i = 0; i < module; i++)
			{
				int c_num = num + i;
				restTMP.Add(DataList[c_num]);
			}

			returnList.Add(restTMP);
		}

		return returnList;
	}
	//그리드 리스트를 생성 합니다.
	public static List<List<Dictionary<string, string>>> GenerateGroupList(GameObject grid_List, List<Dictionary<string,string>> DataList)
	{
		List<List<Dictionary<string, string>>> returnList = new List<List<Dictionary<string, string>>>();

		// Same chunking as the dictionary overload, reading the row width from the grid and the
		// items by list index.
		int SlotCountFromLine = grid_List.transform.GetChild(0).transform.childCount;

		int module = DataList.Count % SlotCountFromLine;
		int div = Mathf.FloorToInt((float)DataList.Count / (float)SlotCountFromLine);

		int num = 0;

		for (int i = 0; i < div; i++)
		{
			List<Dictionary<string, string>> tmp1 = new List<Dictionary<string, string>>();
			for (int j = 0; j < SlotCountFromLine; j++)
			{
				num = (i * SlotCountFromLine) + j;
				tmp1.Add(DataList[num]);
			}

			returnList.Add(tmp1);
		}

		// num moves from the last full-row index to the first remainder index; 8 items with 3 per
		// row give rows [0..2], [3..5] and [6,7].
		if (div > 0)
		{
			num++;
		}
		else
		{
			num = 0;
		}

		if (module > 0)
		{
			List<Dictionary<string, string>> restTMP = new List<Dictionary<string, string>>();

			for (int i = 0; i < module; i++)
			{
				int c_num = num + i;
				restTMP.Add(DataList[c_num]);
			}

			returnList.Add(restTMP);
		}

		return returnList;
	}
	//넘겨받은 줄당 갯수로 리스트를 생성합니다.
	public static List<List<Dictionary<string, string>>> GenerateGroupList(int SlotCountFromLine, Dictionary<int, Dictionary<string, string>> DataList)
	{
		List<List<Dictionary<string, string>>> returnList = new List<List<Dictionary<string, string>>>();

		// The row width is passed in here instead of read from a grid; 0 throws
		// DivideByZeroException, and the dictionary needs keys 0 to Count-1.
		int module = DataList.Count % SlotCountFromLine;
		int div = Mathf.FloorToInt((float)DataList.Count / (float)SlotCountFromLine);

		int num = 0;

		for (int i = 0; i < div; i++)
		{
			List<Dictionary<string, string>> tmp1 = new List<Dictionary<string, string>>();
			for (int j = 0; j < SlotCountFromLine; j++)
			{
				num = (i * SlotCountFromLine) + j;
				tmp1.Add(DataList[num]);
			}

			returnList.Add(tmp1);
		}

		// Same remainder handling as the other overloads: 5 items with 2 per row give [0,1], [2,3]
		// and [4].
		if (div > 0)
		{
			num++;
		}
		else
		{
			num = 0;
		}

		if (module > 0)
		{
			List<Dictionary<string, string>> restTMP = new List<Dictionary<string, string>>();

			for (int i = 0; i < module; i++)
			{
				int c_num = num + i;
				restTMP.Add(DataList[c_num]);
			}

			returnList.Add(restTMP);
		}

		return returnList;
	}

	//넘겨받은 줄당 갯수로 리스트를 생성합니다.
	public static List<List<Dictionary<string, string>>> GenerateGroupList(int SlotCountFromLine, List<Dictionary<string,string>> DataList)
	{
		List<List<Dictionary<string, string>>> returnList = new List<List<Dictionary<string, string>>>();

		// List version with a given row width; 4 items with 4 per row give one full row and no
		// remainder, since module is 0.
		int module = DataList.Count % SlotCountFromLine;
		int div = Mathf.FloorToInt((float)DataList.Count / (float)SlotCountFromLine);

		int num = 0;

		for (int i = 0; i < div; i++)
		{
			List<Dictionary<string, string>> tmp1 = new List<Dictionary<string, string>>();
			for (int j = 0; j < SlotCountFromLine; j++)
			{
				num = (i * SlotCountFromLine) + j;
				tmp1.Add(DataList[num]);
			}

			returnList.Add(tmp1);
		}

		if (div > 0)
		{
			num++;
		}
		else
		{
			num = 0;
		}

		if (module > 0)
		{
			List<Dictionary<string, string>> restTMP = new List<Dictionary<string, string>>();

			for (int i = 0; i < module; i++)
			{
				int c_num = num + i;
				restTMP.Add(DataList[c_num]);
			}

			returnList.Add(restTMP);
		}

		return returnList;
	}

	// 인코딩
	static public string Base64Encoding(string EncodingText, Encoding oEncoding = null)
	{
		// Defaults to UTF-8, and Base64Decoding must use the same encoding to get the text back.
		if (oEncoding == null)
			oEncoding = Encoding.UTF8;

		byte[] bToEncode = oEncoding.GetBytes(EncodingText);

		return Convert.ToBase64String(bToEncode);
	}


	// 디코딩
	static public string Base64Decoding(string DecodingText, Encoding oEncoding = null)
	{
		if (oEncoding == null)
			oEncoding = Encoding.UTF8;

		// Text that is not valid Base64 makes Convert.FromBase64String throw FormatException.
		byte[] bToDecode = Convert.FromBase64String(DecodingText);

		return oEncoding.GetString(bToDecode);
	}
}
