/*
 * Turns a tk2d UI item's down and up events into a hold event raised every frame while pressed and
 * one release event. An up with no down before it raises nothing.
 */
using System;
using UnityEngine;

public class Tk2dUiItmHold : MonoBehaviour {
    public event Action<tk2dUIItem> mOnHold;
    public event Action<tk2dUIItem> mOnRelease;

    private tk2dUIItem mUiItm;
    private bool mIsDown;

    private void Awake() {
        mUiItm = GetComponent<tk2dUIItem>();
        mUiItm.OnDown += OnDown;
        mUiItm.OnUp += OnUp;
    }

    private void OnUp() {
        if(mIsDown) {
            if(mOnRelease != null) {
                mOnRelease(mUiItm);
            }
            mIsDown = false;
        }
    }

    private void OnDown() {
        mIsDown = true;
	}

	/// <summary>
	/// Fires on every Update while held, so listeners get one call per frame.
	/// </summary>
	private void Update() {
		if(mIsDown) {
            if(mOnHold != null) {
                mOnHold(mUiItm);
            }
        }
	}
}
