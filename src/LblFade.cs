/*
 * Drives one floating text label. Show sets its text and color, then restarts a coroutine that
 * pops the scale in along a curve, holds, fades the alpha out over two seconds and deactivates the
 * label. Meanwhile Update eases the label's local y toward a target height that the owner can
 * change through MoveUp while the label is showing.
 */
using UnityEngine;
using System.Collections;


public class LblFade : MonoBehaviour
{
    private tk2dTextMesh mLbl;
    private float mElapsedTime;

	private AnimationCurve mCurve;
	private float mDest;
    private Transform mTransform;

    /// <summary>
    /// Hides the inherited transform property behind the Transform cached in Awake, so every
    /// transform use below reads the cached field.
    /// </summary>
    public Transform transform
    {
        get
        {
            return mTransform;
        }
    }

	// Use this for initialization
	void Awake()
    {
        mLbl = GetComponent<tk2dTextMesh>();
        mTransform = GetComponent<Transform>();
	}
	
    public void Show(string msg, AnimationCurve curve, float fadeDur, Color color, float dest)
    {
        gameObject.SetActive(true);

        mLbl.text = msg;
        mLbl.color = color;
		mCurve = curve;
		mDest = dest;

		// The coroutine is started by name so that this name-based StopCoroutine can cancel a
		// running animation before it restarts.
		StopCoroutine("Animate");
        StartCoroutine("Animate", fadeDur);
	}

	public void MoveUp (float moveUp)
	{
		mDest = moveUp;
	}

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		// Moves the label a fraction of the remaining distance each frame, about smoothDeltaTime *
		// 10, so it eases toward mDest.
		pos.y = Mathf.Lerp(pos.y, mDest, Time.smoothDeltaTime * 10.0f);
		transform.localPosition = pos;
	}

    IEnumerator Animate(float fadeDur)
    {
        AlphaSet(1);

        // dt is read once, so both loops below advance by the same fixed step for the whole
        // animation. At 60 fps the 0.3 s scale-in takes about 18 frames.
        float dt = Time.smoothDeltaTime;
		float duration = 0.3f;
		float vel = 1.0f / duration;
        float curRatio = 0;
        while (curRatio < 1)
        {
            float scale = mCurve.Evaluate(curRatio);
            transform.localScale = new Vector3(scale, scale, scale);
            curRatio += vel * dt;
            yield return new WaitForEndOfFrame();
        }

		transform.localScale = Vector3.one;
        yield return new WaitForSeconds(fadeDur);

        duration = 2.0f;
        float alphaVel = 1.0f / duration;
        float curAlpha = 1;
        // Alpha drops by dt / 2 per step from 1 until it goes below 0. The explicit AlphaSet(0)
        // afterward makes sure the label ends fully transparent.
        while (curAlpha >= 0)
        {
            AlphaSet(curAlpha);
            curAlpha -= alphaVel * dt;
            yield return new WaitForEndOfFrame();
        }

        AlphaSet(0);
		gameObject.SetActive(false);
		// Resetting the target height lets the next Show start from the base position.
		mDest = 0;
    }

    private void AlphaSet(float alpha)
    {
        Color c = mLbl.color;
        c.a = alpha;
        mLbl.color = c;
    }
}
