/*
 * Sets up a circular trigger area. On Start, the sphere collider radius and the drawn range
 * outline both take mRange, and the outline gets mColor. The trigger component carries this circle
 * as its data so collision handlers can reach it, and the editor draws a matching yellow wire
 * sphere.
 */
using UnityEngine;
using Vectrosity;

[RequireComponent(typeof(LineRangeDisplay))]
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(CollisionTriggerEvent))]
public class AreaCircle : MonoBehaviour {

	private SphereCollider mColl;
	private LineRangeDisplay mDisplay;
	private CollisionTriggerEvent mTriggerEvent;
	private Transform mTrans;

	[SerializeField] private float mRange = 200f;
	[SerializeField] private Color mColor = new Color(0.8f, 0.8f, 0f);

	public CollisionTriggerEvent collisionEvent { get { return mTriggerEvent; } }
	/// <summary>
	/// Changes only the drawn outline. mColor is applied once in Start, so a colour set here before
	/// Start is overwritten.
	/// </summary>
	public Color color { set { mDisplay.color = value; } }
	public Vector3 position { get { return mTrans.position; } }

	private void Awake() {
		mTriggerEvent = GetComponent<CollisionTriggerEvent>();
		mColl = GetComponent<SphereCollider>();
		mDisplay = GetComponent<LineRangeDisplay>();
		mTrans = transform;
		mTriggerEvent.data = this;
	}

	private void Start() {
		mColl.radius = mRange;
		mDisplay.Draw(transform.position, mRange);
		mDisplay.color = mColor;
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, mRange);
	}
}
