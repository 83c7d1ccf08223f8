/*
 * Shears every child mesh sideways in x in proportion to height while squashing the window
 * vertically. Vertices are rebuilt from copies taken at OnInit. OnItmUpdate refreshes a copy when
 * a label or sprite rebuilds its mesh, and SetShear writes the result into each shared mesh.
 */
using UnityEngine;
using Activate.Unity.Util;

public class WndTransitionSkew : WndTransitionEffect 
{
    [SerializeField]
    private float mSkewAmount = 2f;

    [SerializeField]
    private AnimationCurve mCurve;

    private MeshFilter[] mFilters;
    private Vector3[][] mOriVerts;
    private Transform[] mTrans;

    public override void OnInit()
    {
        mFilters = GetComponentsInChildren<MeshFilter>(true);
        
        mOriVerts = new Vector3[mFilters.Length][];
        for (int i = 0; i < mFilters.Length; i++)
        {
            mOriVerts[i] = mFilters[i].sharedMesh.vertices;
        }

        mTrans = new Transform[mFilters.Length];
        for (int i = 0; i < mFilters.Length; i++)
        {
            mTrans[i] = mFilters[i].transform;
        }
    }

    public override void OnTransitionBegin(bool transIn)
    {
        SetShear(0f, true);
    }

    public override void OnTransitionUpdate(bool transIn, float curRatio)
    {
        float ratioEval = mCurve.Evaluate(curRatio);
        // Both follow the curve at the raw ratio. In goes from shear −mSkewAmount and y-scale 0 to
        // shear 0 and y-scale 1. Out goes from shear 0 to +mSkewAmount while y-scale falls from 1
        // to 0.
        float ratioScl = !transIn ? 1f - ratioEval : ratioEval;

        if (!transIn)
        {
            ratioEval = 0 + ratioEval * mSkewAmount;
        }
        else
        {
            ratioEval = -mSkewAmount + ratioEval * mSkewAmount;
        }
        
        SetShear(ratioEval);
        mTransform.localScale = new Vector3(1f, ratioScl, 1f);
    }

    public override void OnTransitionEnd(bool transIn)
    {
        // Only an out-transition forces the shear back to zero, inactive meshes included.
        if (!transIn)
        {
            SetShear(0f, true);
        }
    }

    public override void OnItmUpdate(tk2dTextMesh lbl)
    {
        VertUpdate(lbl.GetComponent<MeshFilter>());
    }

    public override void OnItmUpdate(tk2dBaseSprite sprite)
    {
        VertUpdate(sprite.GetComponent<MeshFilter>());
    }

    public void VertUpdate(MeshFilter curFilter)
    {
        for (int i = 0; i < mFilters.Length; i++)
        {
            if (curFilter == mFilters[i])
            {
                mOriVerts[i] = mFilters[i].sharedMesh.vertices;
                return;
            }
        }
    }

    private void SetShear(float curRatio, bool force = false)
    {
        Vector3 dir = new Vector3(1f, 0f, 0f) * curRatio;

        for (int i = 0; i < mFilters.Length; i++)
        {
            if (!force && !mFilters[i].gameObject.activeInHierarchy) continue;

            Vector3[] verts = mFilters[i].sharedMesh.vertices;
            Vector3 curPos = mTrans[i].position;

            Vector3 localPos = mTransform.InverseTransformPoint(curPos);

            // Each vertex moves in x by the shear times its own y plus its object's height in the
            // window. With shear −2, the object at y 3 and a vertex at y 1, x shifts by −8.
            Vector3 offset = localPos.y * dir;

            for (int j = 0; j < verts.Length; j++)
            {
                verts[j] = (offset + mOriVerts[i][j]) + verts[j].y * dir;
            }

            mFilters[i].sharedMesh.vertices = verts;
        }
    }
}
