/*
 * Keeps a list of copies of one prefab under this object and hands them out by activating them; a
 * copy that is inactive in the hierarchy counts as free. Awake fills the list with mPoolAmount
 * copies. Claim reuses the first free copy or, when mExpandPool is set, grows the list. Release
 * and ReleaseAll return copies by deactivating them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler<T> : MonoBehaviour where T : Component
{

	[SerializeField]
	private int mPoolAmount = 10;
	[SerializeField]
	private bool mExpandPool;
	[SerializeField]
	private T mGameObjectToPool;

	private Transform mTransform;
	private List<GameObject> mPooledObjects = new List<GameObject>();

	void Awake()
	{
		if (mGameObjectToPool == null)
		{
			Debug.LogError("Prefab for pooling not set for " + name);
		}

		mTransform = GetComponent<Transform>();

		for (int i = 0; i < mPoolAmount; i++)
		{
			InstantiateAndAddToPool();
		}
	}

    /// <summary>
    /// Destroyed entries read as null and are skipped. When every copy is busy and expansion is
    /// off, it logs a warning and returns null.
    /// </summary>
    public T Claim()
	{
		for (int i = 0; i < mPooledObjects.Count; i++)
		{
			var obj = mPooledObjects[i];
			if (obj == null)
			{
				continue;
			}
			if (!obj.activeInHierarchy)
			{
				obj.SetActive(true);
				return obj.GetComponent<T>();
			}
		}

		if (mExpandPool)
		{
			GameObject obj = InstantiateAndAddToPool();
			obj.SetActive(true);
			return obj.GetComponent<T>();
		}

		Debug.LogWarning("Exceed object pool, try increasing pool size or set it to expandPool");
		return null;
	}

	/// <summary>
	/// An item that this pool did not create is ignored rather than deactivated.
	/// </summary>
	public void Release(T curItm)
	{
		if (!mPooledObjects.Contains(curItm.gameObject))
		{
			return;
		}
		curItm.gameObject.SetActive(false);
	}

	public void Release(T curItm, float duration)
	{
		StartCoroutine(ReleaseAfterDuration(curItm, duration));
	}

	public void ReleaseAll()
	{
		for (int i = 0; i < mPooledObjects.Count; i++)
		{
			mPooledObjects[i].SetActive(false);
		}
	}

	GameObject InstantiateAndAddToPool()
	{
		var obj = GameObject.Instantiate(mGameObjectToPool.gameObject);
		obj.SetActive(false);
		mPooledObjects.Add(obj);

		// A copy with an IPooledObject<T> component gets this pooler assigned as its pooler.
		var comp = obj.GetComponent(typeof(IPooledObject<T>)) as IPooledObject<T>;
		if (comp != null)
		{
			comp.pooler = this;
		}
		obj.transform.parent = mTransform;

		obj.transform.localPosition = Vector3.zero;
		
		return obj;
	}

	IEnumerator ReleaseAfterDuration(T curItm, float duration)
	{
		yield return new WaitForSeconds(duration);
		Release(curItm);
	}
}
