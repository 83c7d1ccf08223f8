/*
 * Generic base for input sources that reduce device state to a current context value of enum type
 * T, which subclasses set in Evaluate alongside screen position, movement and acceleration
 * readings.
 */
using UnityEngine;

public abstract class InputContext<T>
{
    protected T mContextCur = default(T);

    public virtual Vector2 swipeVel { get { return Vector2.zero; } set {} }

	// Use this for initialization
	public InputContext()
	{
		// Only logs when T is not an enum; construction still goes ahead.
		if( !typeof( T ).IsEnum )
		{
			Debug.LogError( "T must be an enumerated type" );
		}
	}

	public T curContext{ get{ return mContextCur; } }

    public abstract Vector2 scrnPosCur { get; }
    public abstract Vector2 scrnPosCurNormalized { get; }
    public abstract Vector2 scrnPosCurNormalizedAvg { get; }
    public abstract Vector2 deltaMove { get;}
    public abstract float deltaRange { get;}
    public abstract Vector3 accelCur{ get; }
    public abstract void Evaluate();
    public abstract void Reset();

	public virtual void OnGUIDebug()
	{
		if( Event.current.type != EventType.Repaint ) return;
		
		GUI.Label( new Rect(0, 0, 400, 50 ), "INPUT CONTEXT:"+ mContextCur.ToString() );
	}

}
