// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a collection loaded from a bundle .prefab line names its sprites in spriteNames; no textures.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public Material material;
	public Material[] materials = new Material[0];
	// Stand-in only: the sprite names in id order (prefab: spriteNames=a,b,c).
	public string[] spriteNames = new string[0];

	string[] builtFrom;
	List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();

	void Build()
	{
		if (builtFrom == spriteNames) return;
		builtFrom = spriteNames;
		definitions.Clear();
		if (spriteNames != null)
			foreach (string n in spriteNames) definitions.Add(new tk2dSpriteDefinition { name = n });
	}

	internal int GetSpriteIdByName(string name)
	{
		Build();
		for (int i = 0; i < definitions.Count; ++i)
			if (definitions[i].name == name) return i;
		return -1;
	}

	internal tk2dSpriteDefinition GetDefinition(int id)
	{
		Build();
		return id >= 0 && id < definitions.Count ? definitions[id] : null;
	}
}
