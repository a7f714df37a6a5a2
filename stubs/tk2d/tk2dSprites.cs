// Stand-in for 2D Toolkit (Unikron) sprites: tk2dBaseSprite and its kinds keep collection, sprite, colour, scale and size; nothing is drawn.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData collection;
	int spriteId = 0;
	tk2dSpriteDefinition current = new tk2dSpriteDefinition();
	Color _color = Color.white;
	Vector3 _scale = Vector3.one;

	public Color color { get { return _color; } set { _color = value; } }

	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	public tk2dSpriteDefinition CurrentSprite { get { return current; } }

	public bool SetSprite(string spriteName)
	{
		return SetSprite(collection, spriteName);
	}

	// The callers never check the result and later read CurrentSprite.name back (the pot and
	// sprinkler skins), so a name the collection (the data's placeholder) lacks is still taken:
	// it is logged (once while it stays the current one), kept as the current sprite, and the call answers false as tk2d does.
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		int id = newCollection != null ? newCollection.GetSpriteIdByName(spriteName) : -1;
		if (id != -1)
		{
			spriteId = id;
			current = newCollection.GetDefinition(id);
			return true;
		}
		if (current == null || current.name != spriteName) Debug.Log("SetSprite - Sprite not found in collection: " + spriteName + " (kept by name)");
		spriteId = -1;
		current = new tk2dSpriteDefinition { name = spriteName };
		return false;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		bool switched = collection != newCollection;
		collection = newCollection;
		spriteId = newSpriteId;
		tk2dSpriteDefinition def = newCollection != null ? newCollection.GetDefinition(newSpriteId) : null;
		current = def ?? new tk2dSpriteDefinition();
		return switched;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	Rect _clipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }
}

public class tk2dTextMesh : MonoBehaviour
{
	string _text = "";
	Color _color = Color.white;

	public string text { get { return _text; } set { _text = value; } }

	public Color color { get { return _color; } set { _color = value; } }
}
