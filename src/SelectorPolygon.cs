/*
 * Lasso selection. Cursor positions from the base class are forwarded to a LineDraw2D that draws
 * the path. SelectionGet tests each candidate's screen position against the drawn points as a
 * polygon, adding items inside and removing items outside.
 */
using System;
using UnityEngine;
using UtilCsharp;
using Activate.Unity.Util;

//==============================================================
public class SelectorPolygon<T> : AbstractGroupSelector<T> 
	where T : ISelectable
//==============================================================
{
	private LineDraw2D mLine2D;
	
	public SelectorPolygon(LineDraw2D line2D)
	{
		mLine2D = line2D;
	}
	
	//------------------------------------------------------
	protected override void OnSelectionBegin(Vector2 cursorPos) 
	//------------------------------------------------------
	{
		mLine2D.DrawStart(cursorPos);        
	}	
	
	//------------------------------------------------------
	protected override void OnSelectionUpdate(Vector2 cursorPos) 
	//------------------------------------------------------
	{
		// selection					
		mLine2D.Draw(cursorPos);        	      
	}

	//------------------------------------------------------
	public override void SelectionEnd() 
	//------------------------------------------------------
	{		
		mLine2D.DrawEnd();
	}	
	
	//------------------------------------------------------
	protected override void SelectionGet() 
	//------------------------------------------------------
	{		
		// Null means nothing has been drawn, and the current selection is then left unchanged.
		Vector2[] pts = mLine2D.ptsCur;
		
		if (pts == null)
		{
			return;
		}
						
		foreach (T selectable in mAllList)
		{				
			if (mOnEachItmValidChk != null && !mOnEachItmValidChk(selectable))
			{ 
				continue;
			}
			
			// The z depth from WorldToScreenPoint is dropped when the result becomes a Vector2.
			Vector2 ptCheck = Camera.main.WorldToScreenPoint(selectable.position);            
			bool isIn = Activate.Unity.Util.Math.IsPointInPolygon(pts, ptCheck);
				
			// Items outside are removed on every pass, so the selection always matches the current
			// polygon.
			if (isIn) ItmAdd(selectable);
			else ItmRemove(selectable);
		}							
	}    
}
