/*
 * Hides a tooltip when the user presses anywhere outside it. A press handler flags dismissal when
 * no tk2d UI item was pressed or the pressed item is not one of the tooltip's children. LateUpdate
 * plays the out-transition on the next left-button release and clears the flag on every release.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof(WndTransition))]
public class WndTooltip : MonoBehaviour
{
    private bool mDismiss;
    private WndTransition mTransition;
    private tk2dUIItem[] mUiItms;

	private void Awake()
	{
        mTransition = GetComponent<WndTransition>();
        mUiItms = GetComponentsInChildren<tk2dUIItem>();
        tk2dUIManager.Instance.OnAnyPress += OnAnyPress;
	}

    private void OnAnyPress()
    {
        tk2dUIItem curItem = tk2dUIManager.Instance.PressedUIItem;
        if (curItem == null || !IsContain(curItem))
        {
            mDismiss = true;
        }
    }

    private void LateUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (mDismiss)
            {
                mTransition.StartTransition(false);
            }
            mDismiss = false;
        }
    }

    public void Dismiss()
    {
        // StartTransition activates the object first, so without this check an inactive tooltip
        // would be shown just to play its out-transition.
        if (!gameObject.activeInHierarchy) return;
        mTransition.StartTransition(false);
        mDismiss = false;
    }

    private bool IsContain(tk2dUIItem curItm)
    {
        for (int i = 0; i < mUiItms.Length; i++)
        {
            if (mUiItms[i] == curItm) return true;
        }
        return false;
    }
}
