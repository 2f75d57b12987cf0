// Stand-in for the Unity engine's object model: Object (destroyed objects compare equal to null),
// GameObject, Component, Behaviour, MonoBehaviour, Transform (local values under a parent, world
// values through the parent chain) and RectTransform. The loop and the lifecycle live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model. A GameObject owns a list of components whose first entry is
	/// always its Transform. Transforms keep local position, rotation and scale, and work out world
	/// values by walking up the parent chain. Every creation, activation or enable change is passed
	/// to Engine, which runs the lifecycle messages.
	/// </summary>
	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID = NewId();
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID() { return m_InstanceID; }
		internal static int NewId() { return ++s_NextId; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, new Pose(position, rotation)); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }

		// Every object lives until Engine.Reset; there are no scene loads to survive.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
	}

	internal class Pose
	{
		public Vector3 position;
		public Quaternion rotation;
		public Pose(Vector3 p, Quaternion r) { position = p; rotation = r; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Prefab;
		string m_Tag = "Untagged";

		public GameObject(string name) { this.name = name; Engine.Register(this); AddComponentInternal(typeof(Transform)); }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// An undefined tag simply compares false in this stub, whereas Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		internal Component AddComponentInternal(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			if (c is Transform && m_Components.Count > 0) {
				// A RectTransform takes the place of the plain Transform, keeping its place in the tree.
				var old = (Transform)m_Components[0];
				((Transform)c).TakeOver(old);
				old.m_Destroyed = true;
				m_Components[0] = c;
			} else {
				m_Components.Add(c);
			}
			Engine.Register(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return transform;
			if (componentType == typeof(RectTransform) && transform is RectTransform) return transform;
			Component c = AddComponentInternal(componentType);
			Engine.RefreshComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, false); return l.ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(l, true, includeInactive);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			var l = new List<Component>();
			Collect(typeof(T), l, children, includeInactive);
			foreach (Component c in l) list.Add((T)(object)c);
		}

		// Depth first: this object's components, then each child's in order.
		void Collect(Type type, List<Component> list, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			if (!children) return;
			foreach (Transform child in transform.m_Children)
				child.gameObject.Collect(type, list, true, includeInactive);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (!c.m_Destroyed && Engine.Send(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }


		// Whether the lifecycle treats this component as switched on (plain components always are).
		internal virtual bool IsEnabledFlag { get { return true; } }

		// Lifecycle bookkeeping, kept by Engine.
		internal bool m_Awoken, m_Live, m_Started;
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; Engine.RefreshComponent(this); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }

		internal override bool IsEnabledFlag { get { return m_Enabled; } }
		internal void SetEnabledQuiet(bool value) { m_Enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Engine.CallForCoroutine(this, methodName, value);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal virtual void TakeOver(Transform old)
		{
			m_LocalPosition = old.m_LocalPosition;
			m_LocalRotation = old.m_LocalRotation;
			m_LocalScale = old.m_LocalScale;
			m_Parent = old.m_Parent;
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
			m_Children = old.m_Children;
			foreach (Transform c in m_Children) c.m_Parent = this;
		}

		internal virtual void CopyFrom(Transform src)
		{
			m_LocalPosition = src.m_LocalPosition;
			m_LocalRotation = src.m_LocalRotation;
			m_LocalScale = src.m_LocalScale;
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			for (Transform t = p; t != null; t = t.m_Parent)
				if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) {
				p.m_Children.Add(this);
				if (p.gameObject.m_Prefab) Engine.MarkPrefab(gameObject);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Refresh(gameObject);
		}

		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, while
		/// Unity throws a UnityException for a child index out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			var list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		// A name, or a path of names split by '/', below this transform.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.m_Children)
					if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_SizeDelta = new Vector2(100, 100);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);

		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			var r = src as RectTransform;
			if (r != null) { m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot; m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; }
		}

		static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

		Rect ParentRect { get { var p = parent as RectTransform; return p == null ? new Rect(0, 0, 0, 0) : p.rect; } }

		// Where anchoredPosition (0, 0) lies in the parent's local space: the anchors' point
		// (between the two anchors, by the pivot) in the parent's rect. There is no layout pass;
		// the local position is kept, and changing anchors or pivot keeps the anchored position.
		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = new Vector2(pr.width, pr.height);
				Vector2 a = m_AnchorMin + Mul(m_AnchorMax - m_AnchorMin, m_Pivot);
				return new Vector2(pr.x, pr.y) + Mul(size, a);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set { Vector2 p = AnchorReference + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
		public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; } }
		public Vector2 pivot { get { return m_Pivot; } set { Vector2 ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = m_SizeDelta + Mul(new Vector2(pr.width, pr.height), m_AnchorMax - m_AnchorMin);
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
