/*
 * Plays a scale animation every time the object is enabled, reading the curve over normalized time
 * to set the x and y scale with z fixed at 1, and ends at a scale of one.
 */
using UnityEngine;
using System.Collections;

public class Tk2dUIScale : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Inspector Fields ] --------------------
	[SerializeField] private AnimationCurve mCurve;
	[SerializeField] private float mDuration = 1.0f;

	//[ Properties ] -------------------------
	private Transform mTrans;




	//-- Unity Methods ---------------------------------------------
	private void Awake()
	{
		mTrans = GetComponent<Transform>();
	}
	private void OnEnable()
	{
		StartCoroutine(AnimScale());
	}


	
	
	//-- Methods ------------------------------------
	public IEnumerator AnimScale()
	{
		float vel = 1f / mDuration;
		float elapsedTime = 0f;
		while (elapsedTime < mDuration)
		{
			// vel*elapsedTime normalizes time to 0..1 regardless of mDuration.
			float ratio = mCurve.Evaluate(vel * elapsedTime);
			mTrans.localScale = new Vector3(ratio, ratio, 1f);

			elapsedTime += Time.smoothDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		// The scale snaps to one whatever the curve's last value is.
		mTrans.localScale = Vector3.one;
	}
}
