/*
 * Modal altitude HUD that moves an indicator and arrow to show a 2D orientation, and opens, closes
 * or updates from game messages. ProcessMsg is the entry point: update messages feed
 * OrientationSet each time they arrive, and show messages open or close the window. Clicking the
 * close button broadcasts a done message back through contextParent.
 */
using UnityEngine;
using Activate.Unity.Util;
public class HUDAltitude : WndModalTransitionBase<HUDAltitude.BTN>, ContextRtsGameMission3
{
	public enum BTN
	{
		CLOSE
	}
	#region context
	public ContextRtsGameMission3Parent contextParent{get; set;}
	#endregion
	#region slots
	[SerializeField]
	private Transform mIndicator;

	[SerializeField]
	private Transform mArrow;

	[SerializeField]
	private float mMaxRangeX;

	[SerializeField]
	private float mMaxRangeY;

	[SerializeField]
	[EnumArrayMapAttribute(typeof(BTN))]
	private tk2dUIItem[] mBtns;
	#endregion


	private tk2dBaseSprite[] mSprites;

	protected override void OnAwake()
	{
		mSprites = GetComponentsInChildren<tk2dBaseSprite>();
	}


	protected override tk2dUIItem[] BtnsGet()
	{
		return mBtns;
	}

	/// <summary>
	/// There is only one button, so btnId is not checked.
	/// </summary>
	protected override void OnBtnClicked(BTN btnId)
	{

		contextParent.BroadcastMsgToAll(RtsGameMission3.GAME_MSG.HUD_ALTITUDE_DONE, false);
	}
	
	/// <summary>
	/// Eases the indicator toward the target pose at 3 × deltaTime per call, so it must be called
	/// every frame to settle.
	/// </summary>
	public void OrientationSet(Vector2 orient)
	{
		float delta = Time.deltaTime * 3f;

		Quaternion curRotHori = mIndicator.localRotation;
		// orient.x scales mMaxRangeX into a roll in degrees; orient.x = 0.5 with a range of 40
		// targets 20°.
		Quaternion toRotHori = Quaternion.Euler(0f, 0f, orient.x * mMaxRangeX);

		mIndicator.localRotation = Quaternion.Slerp(curRotHori, toRotHori, delta);


		Vector3 curPos = mIndicator.localPosition;

		// The offset direction is the indicator's current up axis, so the target position follows
		// its rotation.
		Vector3 toPos = mIndicator.TransformDirection(Vector3.up * (orient.y * mMaxRangeY));
		mIndicator.localPosition = Vector3.Lerp(curPos, toPos, delta);

		// The arrow copies the indicator's rotation but not its position.
		mArrow.localRotation = mIndicator.localRotation;
	}
		
	public object ProcessMsg(RtsGameMission3.GAME_MSG msg, params object[] param)
	{
		switch(msg)
		{
		case RtsGameMission3.GAME_MSG.HUD_ALTITUDE_UPDATE:
			// param[0] must be a boxed Vector3; unboxing anything else throws
			// InvalidCastException, and the Vector2 cast drops z.
			OrientationSet((Vector2)((Vector3)param[0]));
			break;
		
		case RtsGameMission3.GAME_MSG.HUD_ALTITUDE_SHOW:

			// param[0] must be a boxed bool here.
			if((bool)param[0])
			{
				WndOpen();
			}
			else
			{
				WndClose();
			}
			break;
		}
	
		
		return null;
	}
}
