/*
 * Blinks an input cursor by switching the text between "-" and empty each time the accumulated
 * time passes mInterval.
 */
using UnityEngine;

/// <summary>
/// Blinking cursor for inputField
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class Tk2dUICursorBlink : MonoBehaviour
{
	//-- Fields ---------------------------------------------------
	//[ Inspector Fields ] -------------
	[SerializeField] private float mInterval = 0.1f;

	//[ Properties ] -------------------
	private tk2dTextMesh mLblCursor;
	private float mElapsedTime = 0f;
	/// <summary>
	/// Starts true, so the first flip clears the text.
	/// </summary>
	private bool mToggle = true;






	//-- Unity Methods ---------------------------------------------
	void Awake()
	{
		mLblCursor = GetComponent<tk2dTextMesh>();
		mElapsedTime = 0f;
	}
	void LateUpdate()
	{
		// The check runs before the increment, so a flip happens on the first frame after the time
		// strictly exceeds the interval.
		if (mElapsedTime > mInterval)
		{
			mToggle = !mToggle;
			mLblCursor.text = mToggle ? "-" : string.Empty;
			mElapsedTime = 0f;
		}

		// Uses smoothDeltaTime, so the blink rate follows smoothed frame time.
		mElapsedTime += Time.smoothDeltaTime;
	}
}
