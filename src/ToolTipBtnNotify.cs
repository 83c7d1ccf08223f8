/*
 * Shows the chosen global tooltip at this object's position when its tk2dUIItem is clicked.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class ToolTipBtnNotify : MonoBehaviour 
{
    [SerializeField]
    ToolTipGlobal.TOOLTIP       mToolTip;

    void Awake()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
    }

    void OnClick()
    {
        ToolTipGlobal.Instance.Show(mToolTip, transform.position);
    }
}
