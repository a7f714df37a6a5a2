// The start: the collection, combining, house, story and exploration windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using UnityEngine;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void CollectionSteps()
		{
		}

		/// <summary>The window prefabs on the garden's sceneControl.</summary>
		static void CollectionWindows(sceneControl scene, GameObject publicControl)
		{
		}
	}
}
