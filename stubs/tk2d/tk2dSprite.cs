// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite) and the sprite
// definition they show: they hold colour, scale, size and the current sprite; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

// The part of a sprite collection's entry that the callers read.
public class tk2dSpriteDefinition
{
	public string name = "";
	// World units per texel: with the stand-in tk2dCamera one texel is one screen pixel.
	public Vector2 texelSize = Vector2.one;
}

// A sprite is drawn by a MeshRenderer on its object, which callers fetch.
[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	// The sprite collection's names, in id order: a name gets the next id the first time it is asked for.
	List<string> mNames = new List<string>();
	[SerializeField] int mSpriteId;
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Vector3 mScale = Vector3.one;
	[SerializeField] bool mFlipX;

	public Color color { get { return mColor; } set { mColor = value; } }
	public Vector3 scale { get { return mScale; } set { mScale = value; } }
	public bool FlipX { get { return mFlipX; } set { mFlipX = value; } }
	public int spriteId { get { return mSpriteId; } set { mSpriteId = Mathf.Max(0, value); } }

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { name = mSpriteId < mNames.Count ? mNames[mSpriteId] : "" }; }
	}

	public int GetSpriteIdByName(string name)
	{
		int id = mNames.IndexOf(name ?? "");
		if (id < 0)
		{
			id = mNames.Count;
			mNames.Add(name ?? "");
		}
		return id;
	}

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public bool SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
		return true;
	}

	// Local bounds; a plain sprite has no art here, so it has no extent.
	public virtual Bounds GetBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

	// Local bounds of a w x h box placed by an anchor.
	protected static Bounds AnchoredBounds(Anchor anchor, Vector2 size)
	{
		int col = (int)anchor % 3, row = (int)anchor / 3;
		Vector3 center = new Vector3((1 - col) * size.x * 0.5f, (1 - row) * size.y * 0.5f, 0f);
		return new Bounds(center, new Vector3(size.x, size.y, 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 mDimensions = new Vector2(50f, 50f);
	[SerializeField] Anchor mAnchor = Anchor.LowerLeft;

	// Size in texels.
	public Vector2 dimensions { get { return mDimensions; } set { mDimensions = value; } }
	public Anchor anchor { get { return mAnchor; } set { mAnchor = value; } }

	public override Bounds GetBounds()
	{
		Vector2 t = CurrentSprite.texelSize;
		return AnchoredBounds(mAnchor, new Vector2(mDimensions.x * t.x * scale.x, mDimensions.y * t.y * scale.y));
	}
}

public class tk2dClippedSprite : tk2dBaseSprite { }
