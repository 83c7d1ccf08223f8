/*
 * Rubber-band rectangle selection. The drag start is stored, the rectangle is rebuilt from start
 * and cursor on each update and drawn through a LineDraw2DRect. SelectionGet keeps candidates
 * whose screen position falls inside it. mRect uses a y axis that runs downward from the top, so
 * candidate points are flipped to match.
 */
using System;
using UnityEngine;
using UtilCsharp;

//===========================================================
public class SelectorRect<T> : AbstractGroupSelector<T> 
	where T : ISelectable
//===========================================================
{
	private LineDraw2DRect mLine2DRect;
	private Rect mRect		     = new Rect();
	/// <summary>
	/// Cursor position when the drag began; every update measures the rectangle from here.
	/// </summary>
	private Vector2 mMousePosStart = Vector2.zero;
	
	public SelectorRect(LineDraw2DRect line2d)
	{
		mLine2DRect = line2d;
	}
	
	//------------------------------------------------------
	protected override void OnSelectionBegin(Vector2 cursorPos) 
	//------------------------------------------------------
	{
		mMousePosStart = cursorPos;
		mLine2DRect.DrawStart();
	}	
		
	//------------------------------------------------------
	protected override void OnSelectionUpdate(Vector2 cursorPos) 
	//------------------------------------------------------
	{ 		
		// Min and max make the size positive in any drag direction. For example, start (300,200)
		// and cursor (100,50) give a corner at (100,50) with width 200 and height 150.
		float xMin = Mathf.Min(mMousePosStart.x, cursorPos.x);
		float yMin = Mathf.Min(mMousePosStart.y, cursorPos.y);

		float xMax = Mathf.Max(mMousePosStart.x, cursorPos.x);
		float yMax = Mathf.Max(mMousePosStart.y, cursorPos.y);

		float width   = xMax - xMin;
		float height  = yMax - yMin;

		// When the rectangle is exactly the screen size, mRect keeps its previous value.
		if (width != Screen.width || height != Screen.height) 
		{
			// The y value is flipped to measure from the top. With a screen height of 600 and yMax
			// of 200, the rectangle's y is 400.
			mRect = new Rect(xMin, Screen.height - yMax, width, height);
		}
		
		mLine2DRect.DrawRect(new Rect(xMin, yMax, width, height));
	}
	
	//------------------------------------------------------
	public override void SelectionEnd() 
	//------------------------------------------------------
	{
		mLine2DRect.DrawEnd();
	}
	
	//------------------------------------------------------
	protected override void SelectionGet() 
	//------------------------------------------------------
	{
		foreach (T selectable in mAllList)
		{			
			if (mOnEachItmValidChk != null && !mOnEachItmValidChk(selectable))
			{ 
				continue;
			}
			
			Vector2 ptCheck = Camera.main.WorldToScreenPoint(selectable.position);
			// Flips the point into the same downward-y space as mRect before Contains.
			ptCheck.y = Screen.height - ptCheck.y;
					
			if (mRect.Contains(ptCheck)) ItmAdd(selectable);
			else ItmRemove(selectable);
		}							
	}		
}
