/*
 * Shows one unit or structure model at a time for an avatar view. A model is found by casting its
 * enum value to an index into the serialized model arrays. Setup hides the previous model and
 * shows the chosen one. It also hands that model's renderers, including inactive ones, to the
 * NormalizedCam child and picks the matching material. Init runs lazily because setup can be
 * called before Awake. isSilhouette then turns the light and material emission on or off.
 */
using UnityEngine;

public class AvatarUnitInfoSetup : MonoBehaviour {

	[SerializeField]
	[EnumArrayMapAttribute(typeof(UNITS))]
	private GameObject[] mUnitAvatar;

	[SerializeField]
	[Space(10)]
	[EnumArrayMapAttribute(typeof(STRUCTURES))]
	private GameObject[] mStructureAvatar;

	[SerializeField]
	[Space(10)]
	private Light mLight;

	[SerializeField]
	[Space(10)]
	[EnumArrayMapAttribute(typeof(UNITS))]
	private Material[] mMatUnitAvatar;

	[SerializeField]
	[Space(10)]
	[EnumArrayMapAttribute(typeof(STRUCTURES))]
	private Material[] mMatStructureAvatar;

	private GameObject mPrevAvatar;
	private NormalizedCam mCamNormalized;


	Material mMatCur;

	public Quaternion cameraOrientation
	{
		// Unlike the setter, the getter has no null check, so Init must have run first.
		get{ return mCamNormalized.camera.transform.rotation; }
		set{ 
			if (mCamNormalized != null) {
				mCamNormalized.camera.transform.rotation = value;
			}
		}
	}

	public bool isSilhouette
	{
		// Needs mMatCur from an earlier UnitModelSetup call. When true, the light is turned off
		// and emission set to black; when false, the light is on and emission is a grey of 0.2.
		set { 
			mLight.enabled = !value;
			float m = 0.2F;
			mMatCur.SetColor ("_Emission", value ? Color.black : new Color (m, m, m, 1));
		}
	}

	void Awake()
	{
		if (mCamNormalized == null) {
			Init ();
		}
	}

	void Init()
	{
		mCamNormalized = GetComponentInChildren<NormalizedCam> ();

		// Unit entries are deactivated without a null check, so every slot must be assigned, while
		// structure slots may be empty.
		foreach (GameObject g in mUnitAvatar) {
			g.SetActive (false);
		}
		foreach (GameObject g in mStructureAvatar) {
            if (g != null)
            {
                g.SetActive(false);
            }
		}
	}

	public void UnitModelSetup(UNITS unitType)
	{
		if (mCamNormalized == null) {
			Init ();
		}
		
		if (mPrevAvatar != null) {
			mPrevAvatar.SetActive (false);
		}

		// NONE, or an empty slot, leaves no model visible.
		if (unitType == UNITS.NONE) return;

		GameObject avi = mUnitAvatar [(int)unitType];

		if (avi == null)
			return;
		avi.SetActive (true);
		mCamNormalized.renderersForCam = avi.GetComponentsInChildren<Renderer> (true);
		mPrevAvatar = avi;

		//material
		mMatCur = mMatUnitAvatar [(int)unitType];

		isSilhouette = false;

	}

	public void UnitModelSetup(STRUCTURES type)
	{
		if (mCamNormalized == null) {
			Init ();
		}

		if (mPrevAvatar != null) {
			mPrevAvatar.SetActive (false);
		}

		if (type == STRUCTURES.NONE) return;

		GameObject avi = mStructureAvatar [(int)type];

		if (avi == null)
			return;
		avi.SetActive (true);
		mCamNormalized.renderersForCam = avi.GetComponentsInChildren<Renderer> (true);
		mPrevAvatar = avi;

		//material
		mMatCur = mMatStructureAvatar [(int)type];

		isSilhouette = false;

	}
}
