/*
 * Name entry window. The done button is enabled only while the text input is non-empty, and each
 * late update strips from the input any character outside an allowed set.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class WndEnterName : WndModalTransitionBase<WndEnterName.BTN>
{
    public enum BTN
    {
        DONE
    }

    [SerializeField] [EnumArrayMapAttribute(typeof(BTN))] private tk2dUIItem[] mBtns;

    public string playerName
    {
        get { return mTxtInput.Text; }
    }

    [SerializeField]private tk2dTextMesh mLblTitle;
    [SerializeField] private tk2dUITextInput mTxtInput;

    private string mNameCur;

    protected override void OnAwake()
    {
        mLblTitle.text = "Welcome to One Force: Reloaded!";
    }

    protected override tk2dUIItem[] BtnsGet()
    {
        return mBtns;
    }

    void LateUpdate()
    {
        mBtns[(int)BTN.DONE].enabled = !string.IsNullOrEmpty(mTxtInput.Text);

        // check for unallowed characters
        if (mNameCur != mTxtInput.Text)
        {
            // Runs only when the text has changed since the last filtering, which mNameCur
            // remembers. Every character not matched by the bracketed class is removed.
            mTxtInput.Text = Regex.Replace(mTxtInput.Text, @"[^a-zA-Z0-9 ~!@#$%^&*()-_+=\{\}\[\]|\\:;'\<\>,./?"""+ "]", string.Empty);
            mNameCur = mTxtInput.Text;
        }
    }
}
