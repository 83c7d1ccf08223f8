// Stand-in for Unity's GameObject: a named holder of components, active state, layer and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> sAll = new List<GameObject>();
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mKeepOnLoad;
		internal bool mIsAsset;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}
		internal GameObject(string name, bool register)
		{
			this.name = name;
			mTransform = new Transform();
			AttachComponent(mTransform);
			mIsAsset = UnityHost.sBuildingAsset;
			sAll.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; t != null; t = t.parent)
					if (!t.gameObject.mActiveSelf)
						return false;
				return !mDestroyed;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == mActiveSelf)
				return;
			if (value)
			{
				mActiveSelf = true;
				if (activeInHierarchy)
					UnityHost.ActivateTree(this);
			}
			else
			{
				bool was = activeInHierarchy;
				if (was)
					UnityHost.DeactivateTree(this);
				mActiveSelf = false;
			}
		}

		internal void AttachComponent(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			AttachComponent(c);
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null)
						AddComponent(req);
			if (activeInHierarchy)
				UnityHost.ComponentAwake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in mComponents)
				if (!c.mDestroyed && t.IsInstanceOfType(c))
					return c;
			return null;
		}
		public Component GetComponent(string type) { return mComponents.FirstOrDefault(c => !c.mDestroyed && c.GetType().Name == type); }
		public T[] GetComponents<T>() { return mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type t) { return GetComponentInChildren(t, false); }
		public Component GetComponentInChildren(Type t, bool includeInactive)
		{
			foreach (GameObject go in Tree(includeInactive))
			{
				Component c = go.GetComponent(t);
				if (c != null)
					return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type t)
		{
			for (Transform tr = mTransform; tr != null; tr = tr.parent)
			{
				Component c = tr.gameObject.GetComponent(t);
				if (c != null && tr.gameObject.activeInHierarchy)
					return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			for (Transform tr = mTransform; tr != null; tr = tr.parent)
				if (includeInactive || tr.gameObject.activeInHierarchy)
					l.AddRange(tr.gameObject.GetComponents<T>());
			return l.ToArray();
		}

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in mTransform.mChildren.ToArray())
				foreach (GameObject g in child.gameObject.Tree(includeInactive))
					yield return g;
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// opt is never used here, unlike Unity, where RequireReceiver logs an error when no
		/// component on the object has the method. BroadcastMessage passes opt on to this overload.
		/// </summary>
		public void SendMessage(string method, object value, SendMessageOptions opt)
		{
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour)
					UnityHost.Message(c, method, value);
		}
		public void BroadcastMessage(string method, object value = null, SendMessageOptions opt = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in Tree(false).ToArray())
				g.SendMessage(method, value, opt);
		}

		/// <summary>
		/// The name is compared whole, unlike Unity, which also accepts a slash-separated hierarchy
		/// path such as a parent name, a slash and a child name.
		/// </summary>
		public static GameObject Find(string name) { return sAll.FirstOrDefault(g => !g.mDestroyed && !g.mIsAsset && g.name == name && g.activeInHierarchy); }
		/// <summary>
		/// A tag that is not defined just finds nothing here, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return sAll.FirstOrDefault(g => !g.mDestroyed && !g.mIsAsset && g.tag == tag && g.activeInHierarchy); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
