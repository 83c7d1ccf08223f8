// Stand-in for 2D Toolkit's tk2dSpriteFromTexture and tk2dSpriteCollectionSize: makes a sprite of a texture at run time
// (it holds the texture, size and anchor it was given and carries a tk2dSprite); nothing is drawn.
using UnityEngine;

public class tk2dSpriteCollectionSize
{
	public float orthoSize;
	public float targetHeight;

	// A size given outright: the camera's orthographic size and the screen height the art was made for.
	public static tk2dSpriteCollectionSize Explicit(float orthographicSize, float targetHeight)
	{
		return new tk2dSpriteCollectionSize { orthoSize = orthographicSize, targetHeight = targetHeight };
	}
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public tk2dSpriteCollectionSize spriteCollectionSize;
	public Texture texture;
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		this.spriteCollectionSize = spriteCollectionSize;
		this.texture = texture;
		this.anchor = anchor;
		if (GetComponent<tk2dBaseSprite>() == null)
			gameObject.AddComponent<tk2dSprite>();
	}
}
