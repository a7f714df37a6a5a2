using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class EngineTests
	{
		public EngineTests()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests").FullName;
		}

		private static GameObject Child(GameObject root, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = root.transform;
			return child;
		}

		[Fact]
		public void PublicManagerFindsItsNamedChildrenAndSurvivesASceneLoad()
		{
			GameObject root = new GameObject("PublicManager");
			root.SetActive(false);
			GameObject requester = Child(root, "HttpRequesterManager");
			requester.AddComponent<HttpRequester_ForStructure>();
			requester.AddComponent<HttpRequester>();
			Child(root, "EventManager").AddComponent<EventManager>();
			Child(root, "AssetBundleLoader").AddComponent<AssetBundleLoader>();
			Child(root, "SoundControl").AddComponent<System_Sound>();
			Child(root, "MainControl").AddComponent<Main_Control>();
			Child(root, "CaptureAndSave");
			root.AddComponent<PublicManager>();
			root.SetActive(true);

			Assert.Same(requester, PublicManager.m_obj_HttpRequester);
			Assert.Same(requester.GetComponent<HttpRequester>(), PublicManager.m_HttpRequesterGet);
			Assert.NotNull(PublicManager.m_MainController);

			GameObject sceneObject = new GameObject("Garden_Pot");
			EngineHost.RegisterScene("2_title", () => new GameObject("TitlePanel"));
			Application.LoadLevelAsync("2_title");
			EngineHost.Frame();

			Assert.True(sceneObject == null);
			Assert.NotNull(GameObject.Find("TitlePanel"));
			Assert.True(PublicManager.m_MainController != null);
		}
	}
}
