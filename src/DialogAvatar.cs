/*
 * Wraps a dialog portrait sprite that starts hidden, fades through the alpha of a white tint,
 * reports the sprite's width, and swaps sprite and horizontal flip.
 */
using UnityEngine;

public class DialogAvatar : MonoBehaviour {
	private tk2dSprite mSprite;
	private Transform mTransform;

	public Transform transform { get { return mTransform; } }

	public float alpha { set {
			Color col = new Color(1f, 1f, 1f, value);
			mSprite.color = col;
		}
	}

	public float width { get { return mSprite.GetBounds().size.x; } }

	private void Awake() {
		mTransform = GetComponent<Transform>();
		mSprite = GetComponentInChildren<tk2dSprite>();
		gameObject.SetActive(false);
	}

	public void AvatarSet(NPC avatar, bool HFlip) {

		string spriteName = string.Empty;
		
		Renderer meshRenderer = mSprite.GetComponent<Renderer>();
		// Kept and put back after SetSprite so the sprite swap leaves the renderer's shared
		// material unchanged.
		Material mat = meshRenderer.sharedMaterial;

		mSprite.SetSprite(mSprite.GetSpriteIdByName(spriteName));
		mSprite.FlipX = HFlip;
		meshRenderer.sharedMaterial = mat;
	}
}
