/*
 * Holds a serialized list of animation curves that can be read back by index.
 */
using UnityEngine;

public class CurveCollection : MonoBehaviour
{
    [SerializeField] AnimationCurve[] mList;
    public int count { get { return mList.Length; } }
    public AnimationCurve CurveGet(int idx){ return mList[idx];}
}
