/*
 * Plays one of several per-state mesh animations, each with a default and a low-detail mesh, and
 * shows the current frame of each in its own MeshFilter. Awake resolves the serialized type name
 * and builds one AnimMeshAttr per entry of mMeshAssets, pairing it with the same index in
 * mMeshAssetsLow. StateSet picks which entry is current, and LateUpdate advances that entry's two
 * animations every frame. A filter's mesh is only reassigned when its FrameUpdate returns true.
 */
using UnityEngine;
using System;
using System.Linq;



public class AnimMeshLODBase : MonoBehaviour
{
    //  Editor enum values
	public enum PLACEHOLDER
	{
        TEST_1,
        TEST_2,

		MAX
	}

    
    /// <summary>
    /// Assembly-qualified-style name resolved with Type.GetType; the nested enum is written with
    /// '+'.
    /// </summary>
    [SerializeField]
    private String mType = "AnimMeshLODBase+PLACEHOLDER";
	public System.Type enumState
	{
        get { return Type.GetType(mType); }
	}

	/// <summary>
	/// Parallel to mMeshAssetsLow: index i of both forms state i, so the low array needs at least
	/// as many entries.
	/// </summary>
	[HideInInspector]
	public AnimMeshAsset[] mMeshAssets = null;
    [HideInInspector]
    public AnimMeshAsset[] mMeshAssetsLow = null;
    [SerializeField] MeshFilter mFilter = null;
    [SerializeField] MeshFilter mFilterLow = null;
    
	AnimMeshAttr[] mAnimLODs = null;
	AnimMeshAttr mAnimLODcur = null;
    

    System.Type mEnumState = null;


	/// <summary>
	/// Starts at -1 so that the first StateSet call with any valid index switches state.
	/// </summary>
	int mCurState = -1;
	int mLoopStartFrame = 0;
	public int loopStartFrame { get { return mLoopStartFrame; } set{ mLoopStartFrame = value; } }


	public TransformHolder nodeRefCur { get { return mAnimLODcur.nodeRefCur;} }


    // ---------------------------------------------------------------------------------------------------------
    private void Awake()
    {
        mEnumState = Type.GetType( mType );
        
        // A missing or non-enum type is only logged; Awake continues and builds the animations
        // anyway.
        if (mEnumState == null)
	        Debug.LogError("Type not defined or found");
        else if (!mEnumState.IsEnum)
            Debug.LogError("T must be an enumerated type");

        mAnimLODs = new AnimMeshAttr[ mMeshAssets.Length ];
		for (int i = 0; i < mMeshAssets.Length; i++)
			mAnimLODs[i] = new AnimMeshAttr( mMeshAssets[i], mMeshAssetsLow[i] );

		// State 0 is shown until StateSet is called, so mMeshAssets must not be empty.
		mAnimLODcur = mAnimLODs[0];
    }

    // ---------------------------------------------------------------------------------------------------------
	private void LateUpdate ()
	{
        if (mAnimLODcur.FrameUpdate(mLoopStartFrame))
            mFilter. mesh = mAnimLODcur.meshCur;
        if (mAnimLODcur.FrameUpdateLow(mLoopStartFrame))
            mFilterLow.mesh = mAnimLODcur.meshCurLow;
    }

	/// <summary>
	/// curState indexes mAnimLODs directly. Calling again with the current state does nothing, so
	/// neither the animation nor the speed is reset.
	/// </summary>
	public void StateSet (int curState,float spd = 1)
	{
        if (mCurState != curState)
        {
			mCurState = curState;
			mAnimLODcur = mAnimLODs[mCurState];
			mAnimLODcur.Reset();
			mAnimLODcur.spdMultiplier = spd;
		}
	}

	private static TEnum GetHighestValue<TEnum>()
	{
		return System.Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Max();
	}

    /// <summary>
    /// Acts only on the current state; after a switch, StateSet's spd argument replaces it.
    /// </summary>
    public float spdMultiplier { get { return mAnimLODcur.spdMultiplier; } set { mAnimLODcur.spdMultiplier = value; } }
}

/// <summary>
/// Steps a default and a low-detail AnimMesh with the same scaled time, so both stay on the same
/// frame.
/// </summary>
class AnimMeshAttr
{
	AnimMesh mAssetDefault = null;
    AnimMesh mAssetLow = null;
	float mMultiplier = 1;
	

	public AnimMeshAttr (AnimMeshAsset asset, AnimMeshAsset assetLow, float spdMult = 1) 
	{
		mAssetDefault = new AnimMesh(asset);
        mAssetLow = new AnimMesh(assetLow);
		mMultiplier = spdMult;
	}

	public float spdMultiplier { get { return mMultiplier; } set { mMultiplier = value; } }

	/// <summary>Mesh of current state animation frame, this mesh needs to be assigned to a mesh filter to be rendered. See <see cref="AnimMesh"/>.</summary>
	public Mesh meshCur { get { return mAssetDefault.meshCur;} }
    public Mesh meshCurLow { get { return mAssetLow.meshCur; } }
    public TransformHolder nodeRefCur { get { return mAssetDefault.nodeRefCur;} }
	
    // ---------------------------------------------------------------------------------------------------------
	public void Reset ()
	{
		mAssetDefault.Reset();
        mAssetLow.Reset();
	}
	/// <summary>
	/// Scales frame time by the multiplier, e.g. deltaTime 0.02 with multiplier 2 advances the
	/// animation by 0.04.
	/// </summary>
	public bool FrameUpdate (int loopStartFrame)
	{ return mAssetDefault.FrameUpdate (Time.deltaTime * mMultiplier, loopStartFrame); }
    public bool FrameUpdateLow(int loopStartFrame)
    { return mAssetLow.FrameUpdate(Time.deltaTime * mMultiplier, loopStartFrame); }
}
