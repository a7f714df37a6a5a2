// The start: the account, friend, mail, menu, option and help windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using UnityEngine;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void SocialSteps()
		{
		}

		/// <summary>The window prefabs on the garden's sceneControl.</summary>
		static void SocialWindows(sceneControl scene, GameObject publicControl)
		{
		}

		/// <summary>The title's account and privacy windows.</summary>
		static void SocialTitle(title_main title)
		{
			title.PrivacyObj = Prefab("Privacy");
		}
	}
}
