/*
 * Sets a child Animator's Deploy bool to play the deploy and withdraw animations, and lets callers
 * poll layer 0 for when each one has finished.
 */
using UnityEngine;

public class DeployableState : MonoBehaviour {
    Animator mAnim;

    private void Awake() {
        mAnim = GetComponentInChildren<Animator>();
    }

    private void Start () {
	
	}

    public void Deploy() {
        mAnim.SetBool("Deploy", true);
    }

    public void Withdraw() {
        mAnim.SetBool("Deploy", false);
    }

    public bool IsDeployDone() {
        AnimatorStateInfo stateInfo = mAnim.GetCurrentAnimatorStateInfo(0);
        // True only once the Deploy state has played to its end (normalizedTime of 1 or more).
        if(stateInfo.IsName("Deploy") && stateInfo.normalizedTime >= 1) {
            return true;
        }
        return false;
    }

    public bool IsWithdrawDone() {
        AnimatorStateInfo stateInfo = mAnim.GetCurrentAnimatorStateInfo(0);
        if(stateInfo.IsName("Idle") && stateInfo.normalizedTime >= 1) {
            return true;
        }
        return false;
    }
}
