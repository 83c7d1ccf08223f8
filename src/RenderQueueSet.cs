/*
 * Sets one render queue value on the materials of this object's renderers and its children's
 * renderers when the object wakes.
 */
using UnityEngine;

/// <summary>
/// render queue setting for test
/// </summary>
public class RenderQueueSet : MonoBehaviour
{
    //********************************************************************************
    // VARS:
    //********************************************************************************

    [SerializeField, Tooltip("Background is 1000, Geometry is 2000, AlphaTest is 2450, Transparent is 3000 and Overlay is 4000.")]int   mQueue;

    //********************************************************************************
    // FUNCS:
    //********************************************************************************
    //--------------------------------------------------------------------------------
	void    Awake()
    {
		// Inactive children are not included.
		Renderer[]  rendArray   = GetComponentsInChildren<Renderer>();

		for(int ii = 0; ii < rendArray.Length; ii++)
		{
			// sharedMaterial is the material asset itself, so every renderer using it, here or
			// elsewhere, gets the new queue.
			rendArray[ii].sharedMaterial.renderQueue    = mQueue;
		}
    }
}
