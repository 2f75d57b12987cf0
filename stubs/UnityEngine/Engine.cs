// Stand-in for the Unity engine's player loop: the registry of objects, the lifecycle messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) found by name,
// coroutines, deferred Destroy, Instantiate's deep clone, and the control surface the host and the
// tests drive (Reset, Building, MarkPrefab, LoadScene, Frame, SetKey, SetTouches ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the imitation player loop. It keeps every created object and component in creation
	/// order, calls lifecycle and message methods found by reflection, and runs coroutines one
	/// yield per frame. It also applies delayed destroys at the end of the frame and clones whole
	/// hierarchies for Instantiate. While Building is set, or for prefab objects, no messages run;
	/// LoadScene then awakens and enables everything at once. Each Frame runs, in order: Start,
	/// FixedUpdate with the physics step, Start again for newly live components, Update,
	/// LateUpdate, coroutines, then due destroys.
	/// </summary>
	public static class Engine
	{
		static List<GameObject> s_Objects = new List<GameObject>();
		static List<Component> s_Components = new List<Component>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static string s_DataPath = "./save";

		public static bool Building { get; set; }
		public static bool QuitRequested { get; internal set; }
		public static string DataPath { get { return s_DataPath; } set { s_DataPath = value; } }

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject go in s_Objects.ToArray())
					if (!go.m_Destroyed && !go.m_Prefab) yield return go;
			}
		}

		public static void Reset()
		{
			foreach (Component c in s_Components.ToArray())
				if (!c.m_Destroyed && c.m_Awoken && !c.m_GameObject.m_Prefab) Call(c, "OnDestroy", null, false);
			foreach (GameObject go in s_Objects) go.m_Destroyed = true;
			foreach (Component c in s_Components) c.m_Destroyed = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_PendingDestroys.Clear();
			Time.Reset();
			Screen.Reset();
			Input.Reset();
			Random.Reset();
			QuitRequested = false;
			Building = false;
			Physics2D.ResetStandIn();
			Shader.ResetGlobals();
			RenderSettings.ambientLight = default(Color);
			QualitySettings.antiAliasing = 0;
		}

		public static void MarkPrefab(GameObject root)
		{
			root.m_Prefab = true;
			foreach (Transform child in root.transform.m_Children) MarkPrefab(child.gameObject);
		}

		public static void LoadScene()
		{
			Building = false;
			foreach (Component c in s_Components.ToArray()) RefreshComponent(c);
			// What Awake destroyed is gone before the first frame (it never gets Start).
			ProcessDestroys();
		}

		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetTouches(params Vector2[] fingers) { Input.SetTouches(fingers); }

		// ---- the frame ----

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			if (Time.timeScale > 0) {
				Time.s_InFixedStep = true;
				try {
					// FixedUpdate and the physics step run exactly once per frame whenever
					// timeScale is above zero, unlike Unity, which runs as many fixed steps as the
					// elapsed time calls for, possibly none.
					foreach (Component c in Running()) Call(c, "FixedUpdate", null, false);
					Physics2D.Simulate(Time.fixedDeltaTime);
				} finally {
					Time.s_InFixedStep = false;
				}
			}
			RunStarts();
			foreach (Component c in Running()) Call(c, "Update", null, false);
			foreach (Component c in Running()) Call(c, "LateUpdate", null, false);
			// Coroutines resume after LateUpdate in this stub, whereas Unity resumes those waiting
			// on yield null after Update and before LateUpdate.
			StepCoroutines();
			ProcessDestroys();
		}

		static bool IsLive(Component c) { return !c.m_Destroyed && c.m_Live && !c.m_GameObject.m_Destroyed; }

		// Started, live components in creation order, each checked again just before its call.
		static IEnumerable<Component> Running()
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Started && IsLive(c)) yield return c;
		}

		static void RunStarts()
		{
			foreach (Component c in s_Components.ToArray()) {
				if (c.m_Started || !IsLive(c)) continue;
				c.m_Started = true;
				Call(c, "Start", null, false);
			}
		}

		// ---- registry and lifecycle ----

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static void Register(Component c) { s_Components.Add(c); }

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (Component c in s_Components.ToArray())
				if (!c.m_Destroyed && !c.m_GameObject.m_Prefab && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in SceneObjects)
					if (go.activeInHierarchy) yield return go;
		}

		// Brings every component of go and its descendants in line with their active state.
		internal static void Refresh(GameObject go)
		{
			if (Building || go.m_Prefab || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		// Awake the first time the object is active; OnEnable / OnDisable when the component's
		// active-and-enabled state changes. Coroutines stop when the object goes inactive.
		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if (Building || go.m_Prefab || c.m_Destroyed || go.m_Destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !c.m_Awoken) {
				c.m_Awoken = true;
				Call(c, "Awake", null, false);
				if (c.m_Destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && c.IsEnabledFlag;
			if (want && !c.m_Live) {
				c.m_Live = true;
				Call(c, "OnEnable", null, false);
			} else if (!want && c.m_Live) {
				c.m_Live = false;
				Call(c, "OnDisable", null, false);
			}
			if (!active && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) list.Add(m);
			found = list.ToArray();
			s_Methods[key] = found;
			return found;
		}

		static MethodInfo Pick(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(c.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		// Calls the message if the component has it; an exception is logged and the loop goes on.
		// A message written as a coroutine (IEnumerator Start ...) runs as one.
		static bool Call(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(c, name, arg, hasArg);
			if (m == null) return false;
			try {
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
				var routine = r as IEnumerator;
				if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine, null);
			} catch (TargetInvocationException e) {
				Debug.LogError("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException);
			}
			return true;
		}

		internal static bool Send(Component c, string name, object arg)
		{
			if (Building || c.m_GameObject.m_Prefab) return false;
			return Call(c, name, arg, true);
		}

		internal static IEnumerator CallForCoroutine(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Pick(b, name, arg, arg != null);
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg }) as IEnumerator;
			} catch (TargetInvocationException e) {
				Debug.LogError("Exception in " + b.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && match(co)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		// Runs the routine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			bool more;
			try {
				more = co.m_Routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError("Exception in coroutine of " + co.m_Owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { Finish(co); return; }
			co.m_YieldFrame = Time.frameCount;
			object y = co.m_Routine.Current;
			co.m_WaitFor = null;

			// Any other yielded value, null included, resumes on the next frame. So a wait
			// instruction that Unity would hold for some seconds, or to the end of the frame,
			// lasts just one frame in this stub.
			if (y is Coroutine) co.m_WaitFor = (Coroutine)y;
			else if (y is IEnumerator) co.m_WaitFor = StartCoroutine(co.m_Owner, (IEnumerator)y, null);
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) {
				if (co.m_Done) continue;
				MonoBehaviour b = co.m_Owner;
				if (b.m_Destroyed || b.m_GameObject.m_Destroyed || !b.m_GameObject.activeInHierarchy) { Finish(co); continue; }
				if (co.m_YieldFrame >= Time.frameCount) continue;
				if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
				Step(co);
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			var due = new List<Object>();
			s_PendingDestroys.RemoveAll(p => {
				if (p.Value > Time.time) return false;
				due.Add(p.Key);
				return true;
			});
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (go != null) {
				var all = new List<GameObject>();
				Gather(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray()) Retire(c);
				Transform parent = go.transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				foreach (GameObject g in all) g.m_Destroyed = true;
				s_Objects.RemoveAll(g => g.m_Destroyed);
				s_Components.RemoveAll(c => c.m_Destroyed);
			} else if (comp != null) {
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				Retire(comp);
				comp.m_GameObject.m_Components.Remove(comp);
				s_Components.Remove(comp);
			} else {
				obj.m_Destroyed = true;
			}
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_Children) Gather(child.gameObject, all);
		}

		static void Retire(Component c)
		{
			if (c.m_Destroyed) return;
			if (c.m_Live) { c.m_Live = false; Call(c, "OnDisable", null, false); }
			if (c.m_Awoken) Call(c, "OnDestroy", null, false);
			c.m_Destroyed = true;
			if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Pose pose)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var sourceGo = original as GameObject ?? ((Component)original).gameObject;

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneObject(sourceGo, map);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component) pairs.Add(new KeyValuePair<Component, Component>((Component)kv.Key, (Component)kv.Value));
			foreach (KeyValuePair<Component, Component> p in pairs) CopyComponent(p.Key, p.Value, map);

			clone.name = sourceGo.name + "(Clone)";
			// The clone is a root object, placed where the original is or at the pose given.
			Transform t = clone.transform, st = sourceGo.transform;
			t.position = pose == null ? st.position : pose.position;
			t.rotation = pose == null ? st.rotation : pose.rotation;

			Refresh(clone);
			return (Object)map[original];
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
		{
			bool building = Building;
			Building = true;
			GameObject go;
			try {
				go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			} finally {
				Building = building;
			}
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyFrom(src.transform);
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				var nc = go.AddComponentInternal(c.GetType());
				map[c] = nc;
			}
			foreach (Transform child in src.transform.m_Children) {
				GameObject cc = CloneObject(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Engine).Assembly; }

		// Fields the engine itself keeps (identity, lifecycle, hierarchy) are never copied.
		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(RectTransform);
		}

		static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			if (src is Transform) return;
			if (src is Behaviour) ((Behaviour)dst).SetEnabledQuiet(((Behaviour)src).enabled);
			for (Type t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType) {
				bool standIn = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!standIn && !IsSerializedField(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
			return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Objects inside the cloned hierarchy map to their clones; lists, arrays, dictionaries and
		// plain serializable class instances are copied deeply; everything else is kept as it is.
		// Delegates (runtime listeners) are not carried over, as the engine does not serialize them.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null reference stays null in the clone, whereas Unity's serializer gives a
			// serialized field of a plain serializable class a fresh instance.
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
			if (t.IsValueType) return HasReferences(t) ? CloneFields(v, map) : v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object || v is Delegate) return v;
			if (t.IsArray) {
				var a = (Array)v;
				Type et = t.GetElementType();
				bool drop = typeof(Delegate).IsAssignableFrom(et);
				var na = Array.CreateInstance(et, drop ? 0 : a.Length);
				map[v] = na;
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
				object n = Activator.CreateInstance(t);
				map[v] = n;
				if (v is IDictionary)
					foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = CopyValue(e.Value, map);
				else if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
					foreach (object e in (IList)v) ((IList)n).Add(CopyValue(e, map));
				return n;
			}
			if (IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) return CloneFields(v, map);
			return v;
		}

		static Dictionary<Type, bool> s_HasReferences = new Dictionary<Type, bool>();

		static bool HasReferences(Type t)
		{
			bool r;
			if (s_HasReferences.TryGetValue(t, out r)) return r;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) r = true;
			return s_HasReferences[t] = r;
		}

		// A new instance (its constructor runs when it has a parameterless one) with every field
		// copied, except delegates, which keep what the constructor gave them.
		static object CloneFields(object v, Dictionary<object, object> map)
		{
			Type t = v.GetType();
			object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)
				: Activator.CreateInstance(t, true);
			// The map keeps one copy per source instance, so shared references among plain
			// serializable objects stay shared in the clone. Unity's serializer instead stores
			// such objects inline, giving each field its own copy.
			if (!t.IsValueType) map[v] = n;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal int m_YieldFrame;
		internal Coroutine m_WaitFor;
	}
}
