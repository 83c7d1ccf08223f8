/*
 * On every enable, starts the entrance of each child animator with a shared duration and curve,
 * staggering the delays by index and passing no move offset.
 */
using UnityEngine;

public class Tk2dUIAnimatorGroup : MonoBehaviour
{
    [SerializeField] AnimationCurve mCurve;
    public AnimationCurve curve { get { return mCurve; } }

    [SerializeField] private float mDelay = 0.1f;
    [SerializeField] private float mDuration = 1.0f;

    private Tk2dUIAnimator[] mAnims;

    void Awake()
    {
        mAnims = GetComponentsInChildren<Tk2dUIAnimator>();
    }

    void OnEnable()
    {
        for( int i = 0; i < mAnims.Length; ++i )
        {
            // The delay grows with position; with mDelay 0.1, the third animator waits 0.2 s.
            mAnims[ i ].AnimateIn( mDuration, i * mDelay, Vector3.zero, mCurve );
        }

    }
}
