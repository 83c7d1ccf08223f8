/*
 * Sends a NavMeshAgent to the point where a left-click release hits a collider within 50 units.
 * When path checking is on, clicks without a complete path are ignored. A registered evaluator may
 * move the destination or reject the click; if it accepts a point already within stopping
 * distance, the reached event fires without moving. Update raises the reached event once per move,
 * when the remaining distance falls within stopping distance. Nothing runs while time scale is
 * zero.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class MoveClick : MonoBehaviour {
	/// <summary>
	/// The handler may rewrite dest; returning false cancels the click.
	/// </summary>
	public delegate bool OnDestSet(ref Vector3 dest, RaycastHit rayHit);

	public event Action mOnDestReachedEvent;
    
    public event Action mOnMoveEvent;

    [SerializeField]
    private bool mCheckPath = true;
    
    private OnDestSet mOnDestSetEvaluateHandler;
    
    private NavMeshAgent mAgent;
	
    private bool mReached;
    
    public bool stopMove
    {
        set
        {
            if (value)
                mAgent.Stop();
            else 
                mAgent.Resume();
        }
    }
    
    public void OnDestEvalHandlerSet(OnDestSet handler)
    {
        this.mOnDestSetEvaluateHandler = handler;
    }

    void Awake()
    {
        mAgent = GetComponent<NavMeshAgent>();
    }
    
    void Update() 
	{
        if (Time.timeScale == 0)
            return;

        if (!mReached)
        {
            float remainDist = mAgent.remainingDistance;
            // An Infinity remaining distance is not treated as arrival.
            if (remainDist != Mathf.Infinity && 
                remainDist <= mAgent.stoppingDistance)
            {
                mReached = true;
                if (mOnDestReachedEvent != null)    
                    mOnDestReachedEvent();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 scrnPos = Input.mousePosition;
            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(scrnPos);
            if (!Physics.Raycast(ray, out rayHit, 50)) 
                return;

            if (!rayHit.transform)
                return;

            if (mCheckPath)
            {
                NavMeshPath path = new NavMeshPath();
                
                bool isPathValid = NavMesh.CalculatePath(
                    transform.position,
                    rayHit.point,
                    mAgent.areaMask,
                    path);
                
                if (!isPathValid || path.status != NavMeshPathStatus.PathComplete)
                    return;
            }

            if (mOnDestSetEvaluateHandler != null)
            {
                Vector3 dest = rayHit.point;
                
                if (mOnDestSetEvaluateHandler(ref dest, rayHit))
                {
                    float distToDest = (dest - transform.position).magnitude;
                    // A destination already within stopping distance counts as reached at once and
                    // leaves the agent's target unchanged.
                    if (distToDest <= mAgent.stoppingDistance)
                    {
                        if (mOnDestReachedEvent != null)
                            mOnDestReachedEvent();
                    }
                    else 
                    {
                        mReached = false;
                        mAgent.destination = dest;
                        if (mOnMoveEvent != null)
                            mOnMoveEvent();
                    }
                }
            }
            else
            {
                // Without an evaluator the agent moves, but the move event is not raised.
                mReached = false;
                mAgent.destination = rayHit.point;
            }
        }

        Debug.DrawLine(transform.position, mAgent.destination);
	}
}
