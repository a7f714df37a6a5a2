using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using GameStart;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// What the tests share: one server stand-in on a free port, and a fresh engine, device folder and set of
	/// scenes per test, built by the start as the program builds them.
	/// </summary>
	public static class TestGame
	{
		public static readonly string DataDir = GameServer.Program.FindDataDir();

		private static GameServer.Server server;

		public static GameServer.Server Server
		{
			get
			{
				if (server == null) server = GameServer.Server.Start(0, DataDir);
				return server;
			}
			set { server = value; }
		}

		/// <summary>A new device: no objects, no saved data; the persistent root and the scene builders of the start.</summary>
		public static void NewDevice()
		{
			NewProcess();
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			EngineHost.FixedTimeStep = 0;
			Scenes.Register(Server.Url);
		}

		/// <summary>Runs steps against a server stand-in of their own on data (which they may stop), then stops it and gives the shared one back.</summary>
		public static void OnOwnServer(string data, Action steps)
		{
			GameServer.Server shared = Server;
			Server = GameServer.Server.Start(0, data);
			try
			{
				steps();
			}
			finally
			{
				Server.Stop();
				Server = shared;
			}
		}

		public static void RunUntil(Func<bool> done, double seconds = 30)
		{
			Assert.True(EngineHost.RunUntil(done, seconds), "timed out");
		}

		/// <summary>Taps lines one frame apart, as a player would.</summary>
		public static void Tap(params string[] lines)
		{
			foreach (string line in lines)
			{
				EngineHost.Tap(line);
				EngineHost.Frame();
			}
		}

		public static bool Shown(string window)
		{
			return GameObject.Find(window + "(Clone)") != null;
		}

		/// <summary>The window is there and its graph was told to show it.</summary>
		public static bool ShownWin(string window)
		{
			GameObject go = GameObject.Find(window + "(Clone)");
			return go != null && go.GetComponent<PlayMakerFSM>().Fsm.Events.Contains("show_win");
		}

		/// <summary>The app started from "0_logo"; on a new device the permission notice and the download consent accepted.</summary>
		public static void Boot()
		{
			EngineHost.LoadScene("0_logo");
			if (Load.LoadString("UUID") == string.Empty)
			{
				RunUntil(() => Shown("Server_State"));
				Tap("Server_State(Clone) CloseWin");
				RunUntil(() => Shown("Confirm_Win"));
				Tap("Confirm_Win(Clone) Confirm");
			}
		}

		/// <summary>Boot, on to the title.</summary>
		public static void BootToTitle()
		{
			Boot();
			RunUntil(() => EngineHost.CurrentScene == "2_title" && GameObject.Find("TitlePanel") != null);
		}

		/// <summary>A guest account made through the title (nick typed and checked, guest start confirmed); the game goes on to the tutorial.</summary>
		public static void NewGuest(string nick)
		{
			BootToTitle();
			Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert " + nick, "NickName(Clone) Check_NickName");
			RunUntil(() => GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name == "UI_check_nick_1");
			Tap("NickName(Clone) Start_Guest", "Confirm_Win(Clone) Confirm");
		}

		/// <summary>A new device with a guest made through the title, at the tutorial; the server's record of it.</summary>
		public static GameServer.User NewPlayer(string nick)
		{
			NewDevice();
			NewGuest(nick);
			RunUntil(() => EngineHost.CurrentScene == "3_tutorial");
			return Server.World.Users[Load.LoadString("UUID")];
		}

		/// <summary>The name of the sprite at path.</summary>
		public static string Sprite(string path)
		{
			return GameObject.Find(path).GetComponent<tk2dBaseSprite>().CurrentSprite.name;
		}

		/// <summary>The garden's main menu opened by the line its graph calls; its mail check done.</summary>
		public static void OpenMenu()
		{
			Tap("PublicControl/sceneControl Open_Menu_Panel");
			RunUntil(Loaded);
		}

		/// <summary>The text of the open alert.</summary>
		public static string AlertText()
		{
			return Text("Alert_Win(Clone)/Label_Content");
		}

		/// <summary>Types text into the input at path.</summary>
		public static void Type(string path, string text)
		{
			Tap(path + " Insert " + text);
		}

		/// <summary>No loading overlay is up: the window's requests are done.</summary>
		public static bool Loaded()
		{
			return GameObject.Find("Loading(Clone)") == null;
		}

		/// <summary>A guest made through the title, its server state set up, then back in the garden.</summary>
		public static GameServer.User Player(string nick, Action<GameServer.User> setup)
		{
			GameServer.User user = NewPlayer(nick);
			if (setup != null) setup(user);
			ToGarden();
			return user;
		}

		/// <summary>The collection rewards opened by the line their graph calls, on the first category.</summary>
		public static void OpenRewards()
		{
			Tap("PublicControl/sceneControl Open_CollectionReward_Panel 0");
			RunUntil(() => ShownWin("CollectionReward_Panel") && Loaded());
		}

		/// <summary>The text of the label at path; null when there is no such object.</summary>
		public static string Text(string path)
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<RPGTextMesh>().Text;
		}

		/// <summary>The app started again on the same device: saved data and server kept, the start's root and scenes anew.</summary>
		public static void Restart()
		{
			NewProcess();
			Scenes.Register(Server.Url);
		}

		/// <summary>What a new process starts with: no objects, no FSM handlers, and the game's singletons (Memory, the tables, the server clock) new.</summary>
		private static void NewProcess()
		{
			EngineHost.Reset();
			PlayMakerFSM.ClearEventHandlers();
			object fresh = Activator.CreateInstance(typeof(Memory), true);
			foreach (FieldInfo f in typeof(Memory).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(Memory.Instance, f.GetValue(fresh));
			typeof(OwlDataAssetComponent.OwlDataAssetManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(ServerClock).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>The saved player starts the app again and taps start on the title: the garden, one frame after "main_top" is there.</summary>
		public static void ToGarden()
		{
			Restart();
			BootToTitle();
			Tap("TitlePanel GameStart");
			RunUntil(() => EngineHost.CurrentScene == "4_main" && GameObject.Find("main_top") != null);
			EngineHost.Frame();
		}
	}
}
