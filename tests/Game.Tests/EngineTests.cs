using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EngineTests
	{
		[Fact]
		public void PublicManagerFindsItsNamedChildrenAndSurvivesASceneLoad()
		{
			TestGame.NewDevice();

			GameObject requester = GameObject.Find("PublicManager/HttpRequesterManager");
			Assert.Same(requester, PublicManager.m_obj_HttpRequester);
			Assert.Same(requester.GetComponent<HttpRequester>(), PublicManager.m_HttpRequesterGet);
			Assert.Same(GameObject.Find("PublicManager/MainControl").GetComponent<Main_Control>(), PublicManager.m_MainController);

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
