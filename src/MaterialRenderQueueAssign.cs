/*
 * Sets each listed material's render queue from the serialized pairs during Awake; ApplyQueue can
 * be called again, and entries without a material are skipped.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Render Queue Assignment.  Applied in Awake() of the MonoBehaviour
/// </summary>
public class MaterialRenderQueueAssign : MonoBehaviour {

	[SerializeField]
	private MatQueue[] mMats;

    void Awake()
    {
        ApplyQueue();
    }

    public void ApplyQueue()
    {
        for (int im = 0; im < mMats.Length; im++)
        {
            if (mMats[im].mMat != null)
                mMats[im].mMat.renderQueue = mMats[im].mQueue;
        }
    }
}

[System.Serializable]
public class MatQueue
{
    public Material mMat;
    public int mQueue;

    public MatQueue(Material mat, int queue)
    {
        this.mMat = mat;
        this.mQueue = queue;
    }
}
