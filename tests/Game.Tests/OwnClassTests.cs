using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs that rest on the project's own classes (tables, saves, slot lists, bundle loading), through msystem and the rest.</summary>
	public class OwnClassTests
	{
		[Fact]
		public void ALocalValueIsSavedEncryptedAndReadBackAfterARestart()
		{
			TestGame.NewDevice();
			msystem.SaveLocal_String("KEY-GardenBG_ID", "3");

			Assert.False(PlayerPrefs.HasKey("KEY-GardenBG_ID"));
			Assert.NotEqual("3", Load.LoadString(msystem.EncryptString("KEY-GardenBG_ID")));
			EngineHost.PersistentDataPath = EngineHost.PersistentDataPath;
			Assert.Equal("3", msystem.LoadLocal_String("KEY-GardenBG_ID", "0"));
		}

		[Fact]
		public void AMissingOrEmptyLocalValueGivesTheDefaultAndKeepsIt()
		{
			TestGame.NewDevice();
			Save.SaveString(msystem.EncryptString("KEY-Empty"), string.Empty);

			Assert.Equal("100", msystem.LoadLocal_String("KEY-Empty", "100"));
			Assert.Equal("0", msystem.LoadLocal_String("KEY-Missing", "0"));
			Assert.Equal("0", msystem.DecryptString(Load.LoadString(msystem.EncryptString("KEY-Missing"))));
			Assert.Null(msystem.LoadLocal_String("KEY-None", null));
			Assert.False(PlayerPrefs.HasKey(msystem.EncryptString("KEY-None")));
		}

		[Fact]
		public void AMissingTableOrRowAnswersEmptyOrNull()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			OwlDataAssetManager db = OwlDataAssetManager.Instance;

			Assert.Empty(db.FindData("db_no_such_table"));
			Assert.Null(db.FindData("db_no_such_table", "id", "1"));
			Assert.Null(db.FindData("db_text", "id", "987654"));
			Assert.Null(db.GetDataById("db_equip_item", "skill", "987654"));
			Dictionary<int, Dictionary<string, string>> rows = db.FindData("db_equip_item", "type", "1");
			rows[0]["added"] = "x";
			Assert.False(db.FindData("db_equip_item", "type", "1")[0].ContainsKey("added"));
		}

		[Fact]
		public void CoolTimesAndFlowerTimesReadBackFromTheirStoredStrings()
		{
			msystem.SaveCoolTimeFromServer(5, "200", "600", "1001");
			msystem.SaveCoolTimeFromServer(6, "0", "0", "2");
			msystem.ChangeFlowerTime("1001", "3", DateTime.Now.ToString(), 120, 2, 1, 0, "120");

			string[] random = msystem.LoadCoolTime(5);
			Assert.Equal(new string[] { "COOL#TIME", "1", "1" }, new string[] { random[0], random[3], random[4] });
			Assert.InRange((DateTime.Parse(random[2]) - DateTime.Now).TotalSeconds, 198, 201);
			Assert.Equal(new string[] { "2", "0" }, new string[] { msystem.LoadCoolTime(6)[3], msystem.LoadCoolTime(6)[4] });
			string[] flower = msystem.LoadFlowerTime("3");
			Assert.Equal(new string[] { "1001", "2", "1", "0", "120" }, new string[] { flower[0], flower[3], flower[4], flower[5], flower[6] });
			Assert.Equal(120, (DateTime.Parse(flower[2]) - DateTime.Parse(flower[1])).TotalSeconds);

			Memory.Instance.LoadCoolTime[7] = null;
			Memory.Instance.LoadCoolTime[8] = string.Empty;
			Memory.Instance.LoadFlowerData[4] = null;
			Assert.Null(msystem.LoadCoolTime(7));
			Assert.Null(msystem.LoadCoolTime(8));
			Assert.Null(msystem.LoadFlowerTime("4"));
		}

		[Fact]
		public void BadgesFromTheEquipTableRaiseHarvestCoinsAndShortenTheSprinkler()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			Memory.Instance.LoadBadgeInventory = new List<bool> { false, false, false, false, false };
			Memory.Instance.user_Equip_slot_1_badge = "0";

			Assert.Equal(100, Equip_Skill.GetHarvestCoin(100, "0"));
			msystem.SaveEquipInven("1");
			Assert.Equal(105, Equip_Skill.GetHarvestCoin(100, "0"));
			Memory.Instance.user_Equip_slot_1_badge = "1";
			Assert.Equal(120, Equip_Skill.GetHarvestCoin(100, "1"));
			Assert.Equal(60 * 60 - 10 * 60, Equip_Skill.GetSprinklerCoolTime(60, "2"));
		}

		[Fact]
		public void ShopItemCountsKeepTheirServerKeyAndNeverSellBelowZero()
		{
			Memory.Instance.LoadShopItem = new DataSlotList();
			Memory.Instance.LoadShopItem.Set(140, 3, 777L);

			msystem.ChangeItemCount(140, true, 2);
			Assert.Equal(5, msystem.GetItemHaveCount(140));
			Assert.Equal("777", msystem.GetItemKey(140));
			msystem.ChangeItemCount(140, false, 5);
			msystem.ChangeItemCount(140, false, 1);
			Assert.Equal(0, msystem.GetItemHaveCount(140));
			Assert.Equal(0, msystem.GetItemHaveCount(141));
			Assert.Equal("0", msystem.GetItemKey(141));
		}

		[Fact]
		public void TheBundleLoaderGivesTheBundleTheDownloaderSavedAndNullForAnUnknownOne()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			AssetBundle saved = null, unknown = null;
			bool savedDone = false, unknownDone = false;

			PublicManager.m_AssetLoader.GetSingleAssetBundle("database_v2.unity3d", b => { saved = b; savedDone = true; });
			PublicManager.m_AssetLoader.GetSingleAssetBundle("no_such_bundle.unity3d", b => { unknown = b; unknownDone = true; });
			TestGame.RunUntil(() => savedDone && unknownDone);

			Assert.Contains("id\ttext", saved.LoadAsset<TextAsset>("db_text").text);
			Assert.True(unknown == null);
			saved.Unload(true);
		}
	}
}
