// Stand-in for 2D Toolkit's tk2dUIItem: a pressable UI item. tk2dUIManager raises its events when the first mouse
// button goes down and up over it; SimulateClick() raises them as a press and release over it would.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnClickUIItem;

	internal void Press()
	{
		OnDown?.Invoke();
		OnDownUIItem?.Invoke(this);
	}

	// The press ends: OnUp always, OnClick when it ends over this item.
	internal void Release(bool overItem)
	{
		OnUp?.Invoke();
		if (overItem)
		{
			OnClick?.Invoke();
			OnClickUIItem?.Invoke(this);
		}
	}

	// A press and release over this item, for play/ and tests. A disabled or inactive item takes no press.
	public void SimulateClick()
	{
		if (!isActiveAndEnabled)
			return;
		Press();
		Release(true);
	}
}
