/*
 * Shortens and lengthens a segmented physics rope by scaling the local Y of each child whose name
 * contains "Seg". Awake collects those transforms and their Rigidbodies into parallel arrays.
 * Start collapses the rope to scale 0.1, resets it and hides it. Pull waits one second, then moves
 * the scale toward 1 for down or 0.1 for up on each fixed step, and a finished pull up hides and
 * resets the rope.
 */
using System;
using System.Collections;
using UnityEngine;

public class RopeJointScale : MonoBehaviour
{
	[SerializeField]
	private GameObject mJointParent;
	[SerializeField]
	private Transform mBottomLoad;
	[SerializeField]
	private Rigidbody mBottomBody;
	[SerializeField]
	private Rigidbody mParentBody;

	private Transform[] mJoints;
	private Rigidbody[] mJointBodies;
	private Rigidbody mBase;

	[SerializeField]
	private Vector3 mScaleDefault = Vector3.one;
	[SerializeField]
	private float mPullDuration = 1;
	private float mScale = 1;
	public float scaleY
	{
		get { return mScale; }
		// Setting an equal value returns early. The joint parent is switched off while the scales
		// change and switched back on only if it was on before, and mBottomLoad keeps its own
		// scale. With mScaleDefault (1,1,1) and a value of 0.5, each segment becomes (1, 0.5, 1).
		set
		{
			if (mScale == value)
				return;
			mScale = value;

			bool isActive = mJointParent.activeInHierarchy;

			if (isActive)
			{
				mJointParent.SetActive(false);
			}

			for (int i = 0; i < mJoints.Length; ++i)
			{
				if (mBottomLoad != mJoints[i])
				{
					Vector3 tempScale = new Vector3(mScaleDefault.x, mScaleDefault.y * mScale, mScaleDefault.z);
					mJoints[i].localScale = tempScale;
				}
			}

			if (isActive)
			{
				mJointParent.SetActive(true);
			}
		}
	}
	public Rigidbody ropeBase { get { return mBase; } }

	private void Awake()
	{
		Transform[] tempAll = mJointParent.GetComponentsInChildren<Transform>();
		var tempJoints = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < tempAll.Length; ++i)
		{
			if (tempAll[i].name.Contains("Seg"))
			{
				tempJoints.Add(tempAll[i]);
			}
		}

		mJoints = tempJoints.ToArray();

		mJointBodies = new Rigidbody[mJoints.Length];
		for (int i = 0; i < mJoints.Length; ++i)
		{
			mJointBodies[i] = mJoints[i].GetComponent<Rigidbody>();
		}

		mBase = mBottomLoad.GetComponent<Rigidbody>();
	}

	private void Start()
	{
		scaleY = 0.1f;
		RopeReset();
		mJointParent.SetActive(false);
	}

	public void Pull(bool pullUp)
	{
		StopAllCoroutines();
		StartCoroutine(AnimatePull(pullUp));
	}

	IEnumerator AnimatePull(bool pullUp)
	{
		yield return new WaitForSeconds(1);

		float targetScale = pullUp ? 0.1f : 1;
		// Speed in scale units per second: with mPullDuration 1, going from 0.1 to 1 takes 0.9 s,
		// about 45 steps at Unity's default 0.02 s fixed step.
		float vel = 1 / mPullDuration;

		if (!pullUp)
		{
			mJointParent.SetActive(true);
		}

		while (mScale != targetScale)
		{
			scaleY = Mathf.MoveTowards(scaleY, targetScale, vel * Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}

		print("PULL DONE");

		if (pullUp)
		{
			scaleY = 0;
			mJointParent.SetActive(false);
			RopeReset();
		}
	}

	void RopeDragSet(float drag)
	{
		for (int i = 0; i < mJoints.Length; ++i)
		{
			mJointBodies[i].drag = drag;
			mJointBodies[i].angularDrag = drag;
		}
	}

	void RopeReset()
	{
		Quaternion rotation = Quaternion.Euler(270, 180, 0);
		for (int i = 0; i < mJoints.Length; ++i)
		{
			mJoints[i].localRotation = rotation;

			mJoints[i].localPosition = Vector3.zero;

			mJointBodies[i].velocity = Vector3.zero;
			mJointBodies[i].angularVelocity = Vector3.zero;
		}

		mParentBody.velocity = Vector3.zero;
		mParentBody.angularVelocity = Vector3.zero;
	}
}
