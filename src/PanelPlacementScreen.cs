/*
 * Places a tk2d sliced-sprite panel beside a container point and keeps it on screen. The panel's
 * origin is its top-left corner, since its size extends right (+x) and down (−y) from it. Each
 * PosUpdate applies the anchor offset computed on the previous call and measures the panel's world
 * size. It then picks a new side and anchor, clamps the panel to the camera's screen extents, and
 * shows the arrow sprite that points back at the container.
 */
using UnityEngine;

public class PanelPlacementScreen : MonoBehaviour {

    enum INDICATOR : int {
        TOP=0, BOT, LEFT, RIGHT
    }
	
	[SerializeField]
	tk2dSlicedSprite mSprite;
	
	[SerializeField]
	Transform mContainer;
	
	[SerializeField]
	Vector2 mOffset;
	
	[EnumArrayMapAttribute(typeof(INDICATOR))]
	[SerializeField]
	tk2dSprite[] mIndicators;
	
	Transform mTrans;
	/// <summary>
	/// Offset from the container to the panel's top-left corner; PosUpdate negates it into
	/// localPosition.
	/// </summary>
	Vector3 mPosAnchor;
	Vector2 mSizeInWorld;
	
	public Vector2 sizeInWorldUnits { get { return mSizeInWorld; } }
	
	public Vector3 position {
		set { 
			Vector3 pos = mContainer.position;
			pos.x = value.x;
			pos.y = value.y;
			mContainer.position = pos;
			// PosUpdate writes localPosition from the anchor left by the previous call before
			// recomputing it, so the second call is what applies the anchor chosen for the new
			// position.
			PosUpdate();
			PosUpdate();
		}
	}

	void Awake() {
		mTrans = GetComponent<Transform>();
		
        // The material is cloned so that setting _GlobalTint does not change the shared asset or
        // other users of it.
        var mat = mSprite.GetComponent<Renderer>().sharedMaterial;
        mat = Instantiate(mat);
        mat.SetColor("_GlobalTint", Color.white);

		// Passing true includes inactive children, so hidden indicator arrows get the same
		// material.
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for(int i = 0; i < renderers.Length; ++i) {
			renderers[i].sharedMaterial = mat;
		}
	}

	public void PosUpdate() {
		Vector3 pos = mTrans.localPosition;
		pos.x = -mPosAnchor.x;
		pos.y = -mPosAnchor.y;
		mTrans.localPosition = pos;
		
		Vector2 dimens = mSprite.dimensions;
		Vector2 texelSize = mSprite.CurrentSprite.texelSize;
		// Sprite dimensions are in pixels; for example 200×100 pixels with a texel size of 0.01
		// gives a 2×1 world-unit panel.
		mSizeInWorld = new Vector2(dimens.x * texelSize.x, dimens.y * texelSize.y);
		
		Debug.DrawLine(mTrans.position, mTrans.position + new Vector3(mSizeInWorld.x, 0, 0), Color.red);
		Debug.DrawLine(mTrans.position, mTrans.position + new Vector3(0, -mSizeInWorld.y, 0), Color.yellow);
		
		INDICATOR dir = INDICATOR.TOP;
		
		Rect rect = tk2dCamera.Instance.ScreenExtents;
		Vector3 contPos = mContainer.position;

		var withinVertThreshold = WithinVerticalThreshold();
		// Near the vertical middle of the screen the panel goes beside the container; otherwise it
		// goes above or below.
		if(withinVertThreshold) {
			float distToLeft = Mathf.Abs(rect.x - contPos.x);
			float distToRight = rect.x+rect.width - contPos.x;
			
			Debug.DrawLine(contPos, new Vector3(rect.xMin, 0, 0), Color.white);
			Debug.DrawLine(contPos, new Vector3(rect.xMax, 0, 0), Color.cyan);
			
			float halfHeight = -sizeInWorldUnits.y * 0.5f;
			if(distToLeft > distToRight) {
				// The anchor becomes localPosition (−(width+offset.x), height/2), which puts the
				// panel left of the container and vertically centred, with the arrow on its right
				// edge.
				mPosAnchor = new Vector2(sizeInWorldUnits.x + mOffset.x, halfHeight);
				dir = INDICATOR.RIGHT;								
			} else {
				// localPosition becomes (offset.x, height/2), which puts the panel right of the
				// container, with the arrow on its left.
				mPosAnchor = new Vector2(-mOffset.x, halfHeight);
				dir = INDICATOR.LEFT;							
			}
		} else {

			float distToBot = rect.y + rect.height - contPos.y;
			float distToTop = Mathf.Abs(rect.y - contPos.y);
			
			Debug.DrawLine(contPos, new Vector3(0, rect.yMin, 0), Color.white);
			Debug.DrawLine(contPos, new Vector3(0, rect.yMax, 0), Color.cyan);
			
			float halfWidth = sizeInWorldUnits.x * 0.5f;
			if(distToBot > distToTop) {
				// localPosition becomes (−width/2, height+offset.y), which puts the panel above
				// the container with its bottom edge offset.y above it.
				mPosAnchor = new Vector2(halfWidth, -sizeInWorldUnits.y - mOffset.y);
				dir = INDICATOR.BOT;							
			} else {
				// localPosition becomes (−width/2, −offset.y), which puts the panel below the
				// container.
				mPosAnchor = new Vector2(halfWidth, mOffset.y);
				dir = INDICATOR.TOP;							
			}
			
		}
		
		// Clamping runs after the new anchor is chosen, so it can pull the panel off its anchor
		// offset near the screen edges.
		ClampToScreen();

		ArrowPosSet(dir);
	}
	
	void ArrowPosSet(INDICATOR indicator) {
		// With no indicators assigned, arrow handling is skipped entirely.
		if(mIndicators.Length == 0) return;
		
		for(int i = 0; i < mIndicators.Length; ++i) {
			mIndicators[i].gameObject.SetActive(false);
		}
		
		tk2dSprite ind = mIndicators[(int)indicator];
		ind.gameObject.SetActive(true);
		
		Transform trans = ind.transform;
		Vector3 pos = ind.transform.position;
		switch(indicator) {
		case INDICATOR.TOP:
		case INDICATOR.BOT:{
				if(indicator == INDICATOR.BOT) {
					// Only the bottom arrow is moved vertically, to the panel's bottom edge plus a
					// small 0.005 overlap.
					pos.y = mTrans.position.y - mSizeInWorld.y + 0.005f;
				}
				pos.x = mContainer.transform.position.x;
			} break;
		case INDICATOR.LEFT:
		case INDICATOR.RIGHT:
			pos.y = mContainer.transform.position.y;
			break;
		}
		
		trans.position = pos;
	}
	
	bool WithinVerticalThreshold() {
		// For a screen extent 10 units high, the side layout is used while the container's y is
		// within ±1 of zero.
		return Mathf.Abs(mContainer.position.y) < 0.1f * tk2dCamera.Instance.ScreenExtents.height;
	}
	
	void ClampToScreen() {
		tk2dCamera cam = tk2dCamera.Instance;
		Rect rect = cam.ScreenExtents;
		// The extents' origin is turned into world space so it can be compared with the panel's
		// world position.
		Vector2 topLeft = cam.transform.TransformPoint(new Vector2(rect.x, rect.y));
		rect.x = topLeft.x;
		rect.y = topLeft.y;
		
		Vector3 pos = mTrans.position;
        pos.x = Mathf.Clamp(pos.x, rect.xMin, rect.xMax - mSizeInWorld.x);
        // Because the panel extends downward from its origin, the lowest allowed origin is yMin
        // plus the panel height.
        pos.y = Mathf.Clamp(pos.y, rect.yMin + mSizeInWorld.y, rect.yMax);
		mTrans.position = pos;
	}
	
	void OnDrawGizmos() {
		Rect rect = tk2dCamera.Instance.ScreenExtents;
		Gizmos.DrawSphere(new Vector3(rect.xMin, 0, 0), 0.1f);
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(new Vector3(rect.xMax, 0, 0), 0.1f);
	}
}
