// The start: scene 3_tutorial as Unity would build it from the missing scene, and the steps of its missing graphs.
using System;
using UnityEngine;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The tutorial's graph steps.</summary>
		static void TutorialSteps()
		{
		}

		// ---- 3_tutorial: what Start and the first step use ----

		static void Tutorial()
		{
			Debug.Log("[scene] 3_tutorial");
			GameObject pc = Root("PublicControl");
			EffectControl(pc);
			pc.AddComponent<PublicControl>();
			Tutorial_Scene scene = Fields(Root("Tutorial_Scene").AddComponent<Tutorial_Scene>(), "panel_flower_info:fsm", "panel_flower_info_title");
			scene.obj_TouchFocus = Prefab("Tutorial_Focus", typeof(Tutorial_Focus));
			Activate();
		}

	}
}
