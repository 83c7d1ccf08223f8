// Stand-in for Unity's Component, Behaviour and MonoBehaviour: component lookups, enabled state, coroutines, Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject?.transform; } }
		public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) mGameObject.name = value; else base.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public bool CompareTag(string t) { return mGameObject.CompareTag(t); }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return mGameObject.GetComponent(t); }
		public Component GetComponent(string t) { return mGameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type t) { return mGameObject.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return mGameObject.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return mGameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string method) { mGameObject.SendMessage(method); }
		public void SendMessage(string method, object value) { mGameObject.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions opt) { mGameObject.SendMessage(method, value, opt); }
		public void BroadcastMessage(string method, object value = null, SendMessageOptions opt = SendMessageOptions.RequireReceiver) { mGameObject.BroadcastMessage(method, value, opt); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				if (mGameObject != null && mGameObject.activeInHierarchy && UnityHost.IsAwake(this))
					UnityHost.Message(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		internal readonly List<InvokeEntry> mInvokes = new List<InvokeEntry>();
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		//--- coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine");
			Coroutine co = new Coroutine(this, routine);
			mCoroutines.Add(co);
			co.Step();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = (IEnumerator)UnityHost.Call(this, methodName, value, true);
			Coroutine co = StartCoroutine(e);
			co.mMethodName = methodName;
			return co;
		}
		public void StopCoroutine(Coroutine co) { if (co != null) co.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in mCoroutines.ToArray())
				if (co.mRoot == routine)
					co.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in mCoroutines.ToArray())
				if (co.mMethodName == methodName)
					co.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in mCoroutines.ToArray())
				co.Stop();
		}

		//--- Invoke by name
		public void Invoke(string methodName, float time) { mInvokes.Add(new InvokeEntry { mMethod = methodName, mTime = Time.time + time, mRate = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { mInvokes.Add(new InvokeEntry { mMethod = methodName, mTime = Time.time + time, mRate = repeatRate }); }
		public void CancelInvoke() { mInvokes.Clear(); }
		public void CancelInvoke(string methodName) { mInvokes.RemoveAll(i => i.mMethod == methodName); }
		public bool IsInvoking() { return mInvokes.Count > 0; }
		public bool IsInvoking(string methodName) { return mInvokes.Exists(i => i.mMethod == methodName); }
	}

	internal class InvokeEntry
	{
		public string mMethod;
		public float mTime;
		public float mRate;
	}
}
