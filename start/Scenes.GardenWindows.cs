// The start: the garden's and the shop's windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void GardenSteps()
		{
			ShowOn("Select_Offerwall(Clone)", "OnClick_OpenTapjoy, CloseWin");
			PlayMakerFSM.AddEventHandler("Select_Offerwall(Clone)", "close_win", fsm => Object.Destroy(fsm.gameObject));
		}

		/// <summary>The window prefabs on the garden's sceneControl.</summary>
		static void GardenWindows(sceneControl scene, GameObject publicControl)
		{
			scene.obj_SelectOfferwall = Fields(Prefab("Select_Offerwall", typeof(PlayMakerFSM)).AddComponent<Select_Offerwall>(),
				"Button_Grid", "Button_Adpopcorn", "Button_Tapjoy").gameObject;
		}
	}
}
