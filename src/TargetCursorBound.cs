/*
 * Fits the four-corner target cursor to a collider: the corners go to the collider's unrotated
 * bounds, expressed in the cursor's local space, sized from the bounds' diagonal, and the cursor
 * then takes the collider's rotation.
 */
using UnityEngine;

[SelectionBase]
public class TargetCursorBound : TargetCursor {
    [SerializeField] private Collider mColl;
    [SerializeField] private Material mMatReplacement;
    [SerializeField, Range(-1f, 1f)] private float mYOffset = 1f;
    [SerializeField, Range(0, 1f)] private float mBoundScale = 1f;


    void Start()
	{
		if( mMatReplacement != null )
		{
	        // Each corner sprite's renderer gets the replacement material, when one is assigned.
	        for (int i = 0; i < mSprites.Length; i++)
	        {
	            mSprites[i].GetComponent<Renderer>().material = mMatReplacement;
	        }
        }
    }

    public void BoundSet(Collider coll)
    {
        mColl = coll;

        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        else
        {
            StartAnim();
        }

        mTransform.position = coll.transform.position;
        // The cursor is unrotated while BoundLocalGet converts world points, so the local corners
        // line up with the collider's axes once its rotation is applied at the end.
        mTransform.rotation = Quaternion.identity;

		Vector3[] cornersPosStart = BoundLocalGet(100f);
		Vector3[] cornersPosEnd = BoundLocalGet();

        float boundSize = mColl.bounds.size.magnitude;
        float sizeRatio = 0.1f;
        // Corner size is a tenth of the bounds' diagonal times mBoundScale, capped at 40: a 30 by
        // 40 by 0 collider gives a diagonal of 50 and a size of 5.
        float size = sizeRatio * boundSize * mBoundScale;

        if (size > 40)
        {
            size = 40;
        }
        for (int i = 0; i < mSprites.Length; i++)
        {
            mCorners[i].SizeSet(size);
            mCorners[i].PosSet(cornersPosStart[i], cornersPosEnd[i]);
        }

        mTransform.rotation = coll.transform.rotation;
    }

	/// <summary>
	/// Measures the collider with its rotation briefly cleared, so its world bounds match its own
	/// shape, then restores the rotation. Corner height is the local minimum y times mYOffset, and
	/// every corner is multiplied by mBoundScale.
	/// </summary>
	protected override Vector3[] BoundLocalGet(float expand = 0)
	{
        Transform transColl = mColl.transform;
        Quaternion rotPrev = transColl.rotation;
        transColl.rotation = Quaternion.identity;

        Bounds tempBound = mColl.bounds;
        Vector3 min2 = mTransform.InverseTransformPoint(tempBound.min);
        float minY = min2.y * mYOffset;

        if (expand != 0)
        {
            tempBound.Expand(expand);
        }

        Vector3 min = mTransform.InverseTransformPoint(tempBound.min);
        Vector3 max = mTransform.InverseTransformPoint(tempBound.max);

        min.y = minY;
        max.y = minY;
        tempBound.min = min;
        tempBound.max = max;

        Vector3[] ret = new Vector3[(int)CORNER.MAX];
        ret[(int)CORNER.TOP_L] = new Vector3(min.x, minY, max.z) * mBoundScale;
        ret[(int)CORNER.TOP_R] = max * mBoundScale;
        ret[(int)CORNER.BOT_L] = min * mBoundScale;
        ret[(int)CORNER.BOT_R] = new Vector3(max.x, minY, min.z) * mBoundScale;

        transColl.rotation = rotPrev;
        return ret;
	}
}
