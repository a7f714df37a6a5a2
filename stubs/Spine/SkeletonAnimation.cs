// Stand-in for the Spine runtime (Esoteric Software, Spine.Unity): SkeletonRenderer/SkeletonAnimation keep the data asset, skin and animation they are given and put the atlas materials on the renderer; no skeleton is built or drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class AtlasAsset : ScriptableObject
	{
		public Material[] materials;
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset[] atlasAssets = new AtlasAsset[0];
	}

	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;

		public bool valid;

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;
			valid = false;
			if (skeletonDataAsset == null)
			{
				Debug.LogError("Missing SkeletonData asset.");
				return;
			}
			List<Material> mats = new List<Material>();
			foreach (AtlasAsset atlas in skeletonDataAsset.atlasAssets)
				if (atlas != null && atlas.materials != null) mats.AddRange(atlas.materials);
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer != null) meshRenderer.sharedMaterials = mats.ToArray();
			valid = true;
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public bool loop;

		string _animationName;

		public string AnimationName { get { return _animationName; } set { _animationName = value; } }
	}
}
