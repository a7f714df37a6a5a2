using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using OwlDataAssetComponent;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shipped tables as start-up loads them and the jobs read them.</summary>
	public class DataTests
	{
		private static string[][] Rows(string table)
		{
			return File.ReadAllLines(Path.Combine(TestGame.DataDir, "bundles", "database_v2", table + ".tsv"))
				.Skip(1).Where(line => line != "").Select(line => line.Split('\t')).ToArray();
		}

		[Fact]
		public void StartUpFillsSettingsTextsAdsAndNgWordsFromTheShippedBundleAndTheLookupsReadThem()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			string[][] settings = Rows("db_setting");
			Assert.Equal(settings.Length, Memory.Instance.LocalDB_Setting.Count);
			foreach (string[] row in settings) Assert.Equal(row[1], Memory.Instance.LocalDB_Setting[row[0]]);
			foreach (string[] row in Rows("db_text")) Assert.Equal(row[1].Replace("/n", Environment.NewLine), Memory.Instance.LocalDB_Text[int.Parse(row[0])]);
			foreach (string[] row in Rows("db_unityads")) Assert.Equal(row[1], Memory.Instance.LocalDB_Unity[row[0]]);
			Assert.Equal(new[] { "BADWORD", "BADWORDTWO" }, Memory.Instance.NGWords);
			Assert.Equal(new List<string> { "star_10", "star_60" }, Memory.Instance.IAPID_List);

			Assert.False(msystem.IsApprovedWord("my Bad Word Two!"));
			Assert.True(msystem.IsApprovedWord("Sprout"));
			Assert.Equal(string.Empty, msystem.TextLoad(987654));
			Assert.Equal("-", msystem.SettingLoad("no_such_setting"));
		}

		[Fact]
		public void AnExplorationOpensOnceItsMandrakeAndEarlierExplorationAreHadAndClosesWhenDone()
		{
			TestGame.NewPlayer("Thyme");
			Dictionary<string, string> pond = OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", "1")[0];
			Dictionary<string, string> hill = OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", "2")[0];

			Assert.True(msystem.CheckJoGun(pond));
			Assert.False(msystem.CheckJoGun(hill));
			msystem.SaveMandrakeCount(0, 1);
			Assert.False(msystem.CheckJoGun(hill));
			msystem.SaveTamhumData(1);
			Assert.True(msystem.CheckJoGun(hill));
			Assert.False(msystem.CheckJoGun(pond));
		}
	}
}
