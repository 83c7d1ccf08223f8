/*
 * Renders several subjects, one after another, into their own small textures with a single camera.
 * Init gives each Attr a copy of the material prefab and a 128 by 128 texture bound to it. Update
 * then handles every Attr with render on: it moves the camera to the subject position, hands the
 * subject's renderers to NormalizedCam, reorients and renders into that texture. Init must run
 * before the first Update.
 */
using UnityEngine;

/// <summary>
/// assign render texture by context. use custom shader to show multiple kind of texture by 3Dmodel
/// </summary>
public class RenderTextureAssign : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************
    public RenderTexture    mRendTexture;
    public Material         mTargetMatPrefab;

    Camera  mCam;
    NormalizedCam   mNormalizedCam;

    [System.Serializable]
    public class Attr
    {
        public  bool            render      = true;
        public  Vector3         mSubjectPos;
        public  Renderer[]      mSubjectRends;

        Material                mTargetMat;
        RenderTexture           mRenTex;

        public Material          targetMat{get{return mTargetMat;}set{mTargetMat = value;}}
        public RenderTexture     renTex{get{return mRenTex;}set{mRenTex = value;}}
    }
    /// <summary>
    /// Holds the caller's array itself, so the materials and textures written in Init show up on
    /// the caller's Attr objects.
    /// </summary>
    Attr[]  mTargets;


    //********************************************************************************
    // FUNCS:
    //********************************************************************************
	public void Init (Attr[] attrs)
    {
        mCam            = GetComponent<Camera>();
        mNormalizedCam  = GetComponent<NormalizedCam>();

        mTargets    = attrs;

        for(int ii = 0; ii < mTargets.Length; ++ii)
        {
            
            // Each target gets its own material instance, so the textures do not share one
            // mainTexture.
            Material        matTmp  = new Material(mTargetMatPrefab);
            RenderTexture   texTmp  = new RenderTexture(128, 128, 8, RenderTextureFormat.RGB565);

            matTmp.mainTexture      = texTmp;
            mTargets[ii].targetMat  = matTmp;
            mTargets[ii].renTex     = texTmp;
        }
		
	}

    //--------------------------------------------------------------------------------
    void    Update()
    {
        for(int ii = 0; ii < mTargets.Length; ++ii)
        {
            RenderTarget(mTargets[ii]);
        }
    }

    public Attr TargetAttrGet(int idx)
    {
        // idx must lie within the array passed to Init.
        return mTargets[idx];
    }

    void RenderTarget(Attr attr)
    {
        // Skipped targets keep the last image rendered into their texture.
        if(attr.render == false){return;}

        transform.localPosition     = attr.mSubjectPos;
        mNormalizedCam.renderersForCam  = attr.mSubjectRends;
        mNormalizedCam.UpdateOrient();
        RenderTextureApply(attr.renTex);
    }

    void RenderTextureApply(RenderTexture tex)
    {
        // After Update, the camera is left pointing at the last rendered texture.
        mCam.targetTexture = tex;
        mCam.Render();
    }
}
