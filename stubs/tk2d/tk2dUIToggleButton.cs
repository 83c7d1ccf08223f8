// Stand-in for 2D Toolkit's tk2dUIToggleButton and tk2dUIToggleButtonGroup: a click on the button's tk2dUIItem flips
// it; a group keeps exactly one of its buttons on and raises OnChange when that one changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
	[SerializeField] bool mIsOn;
	tk2dUIItem mItem;
	internal tk2dUIToggleButtonGroup mGroup;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return mIsOn; }
		set
		{
			if (mIsOn == value)
				return;
			mIsOn = value;
			OnToggle?.Invoke(this);
			if (mIsOn && mGroup != null)
				mGroup.ButtonOn(this);
		}
	}

	void Awake()
	{
		mItem = GetComponent<tk2dUIItem>();
		if (mItem == null)
			mItem = gameObject.AddComponent<tk2dUIItem>();
		mItem.OnClick += OnItemClick;
	}

	void OnDestroy()
	{
		if (mItem != null)
			mItem.OnClick -= OnItemClick;
	}

	// In a group a click only turns a button on; the group turns the others off.
	void OnItemClick()
	{
		if (mGroup != null)
			IsOn = true;
		else
			IsOn = !IsOn;
	}
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	[SerializeField] tk2dUIToggleButton[] mToggleBtns = new tk2dUIToggleButton[0];
	[SerializeField] int mSelectedIndex;

	public event Action<tk2dUIToggleButtonGroup> OnChange;

	public tk2dUIToggleButton[] ToggleBtns { get { return mToggleBtns; } }

	public int SelectedIndex
	{
		get { return mSelectedIndex; }
		set
		{
			if (value == mSelectedIndex)
				return;
			mSelectedIndex = value;
			Apply();
			OnChange?.Invoke(this);
		}
	}

	public tk2dUIToggleButton SelectedToggleButton
	{
		get { return mSelectedIndex >= 0 && mSelectedIndex < mToggleBtns.Length ? mToggleBtns[mSelectedIndex] : null; }
	}

	void Awake() { Setup(); }

	public void AddNewToggleButtons(tk2dUIToggleButton[] newToggleBtns)
	{
		foreach (tk2dUIToggleButton b in mToggleBtns)
			if (b != null && b.mGroup == this)
				b.mGroup = null;
		mToggleBtns = newToggleBtns ?? new tk2dUIToggleButton[0];
		Setup();
	}

	void Setup()
	{
		foreach (tk2dUIToggleButton b in mToggleBtns)
			if (b != null)
				b.mGroup = this;
		Apply();
	}

	// The selected button on, every other off.
	void Apply()
	{
		for (int i = 0; i < mToggleBtns.Length; i++)
			if (mToggleBtns[i] != null && i != mSelectedIndex)
				mToggleBtns[i].IsOn = false;
		tk2dUIToggleButton sel = SelectedToggleButton;
		if (sel != null)
			sel.IsOn = true;
	}

	internal void ButtonOn(tk2dUIToggleButton btn)
	{
		int idx = Array.IndexOf(mToggleBtns, btn);
		if (idx >= 0)
			SelectedIndex = idx;
	}
}
