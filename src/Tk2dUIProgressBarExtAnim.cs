/*
 * Animates a tk2dUIProgressBar toward a new value. The Value setter starts a linear move from the
 * current value to the target over mDuration, while ValueSet jumps straight to a value.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(tk2dUIProgressBar))]
public class Tk2dUIProgressBarExtAnim : MonoBehaviour
{

	//-- Fields ---------------------------------------------------
	//[ Properties ] -----------------
	private tk2dUIProgressBar mProgressBar;

	//[ Inspector Fields ] -------------
	[SerializeField] private float mDuration = 1.0f;





	//-- Properties ------------------------------------------------------------
	public float Value
	{
		set
		{
			// Setting the current value again starts no animation.
			if (mProgressBar.Value == value) return;
			StartCoroutine(ProgressAnimate(mProgressBar.Value, value, mDuration));
		}
	}
	public float duration { get { return mDuration; } }




	//-- Unity Methods ---------------------------------------------
	private void Awake()
	{
		mProgressBar = GetComponent<tk2dUIProgressBar>();
	}




	//-- Methods ------------------------------------
	public void ValueSet(float val)
	{
		mProgressBar.Value = val;
	}




	//-- Private Methods ------------------------------
	IEnumerator ProgressAnimate(float start, float end, float duration)
	{
		// The rate is constant, for example 0.2 to 0.8 over 1 s is 0.6 per second, or about 0.01
		// per frame at 60 fps.
		float vel = (end - start) / duration;
		float elapsedTime = 0f;
		float result = start;
		while (elapsedTime < duration)
		{
			float t = Time.smoothDeltaTime;
			result += (vel * t);
			elapsedTime += t;

			mProgressBar.Value = result;
			yield return new WaitForEndOfFrame();
		}
		// The last step can overshoot, so the value is snapped to end.
		result = end;
		mProgressBar.Value = result;
	}
}
