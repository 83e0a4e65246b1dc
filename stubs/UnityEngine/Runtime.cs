// Stand-in for the Unity engine: the player loop (life cycle, frames, fixed steps, coroutines, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool Loading, BuildingAsset, QuitRequested;
		internal static int errors;
		internal static string pendingScene;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(name, Flags | BindingFlags.DeclaredOnly);
			return methods[(type, name)] = m;
		}

		/// <summary>Calls the message NAME on one behaviour, as Unity does: an exception is logged and play goes on.</summary>
		internal static bool Send(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return false;
			try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		/// <summary>Sends a message to every enabled behaviour on an active object.</summary>
		internal static void SendToObject(GameObject go, string name, object arg = null)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy) Send(mb, name, arg);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		/// <summary>Awake and OnEnable for every behaviour that an activation brought into the hierarchy.</summary>
		internal static void Activate(GameObject root)
		{
			foreach (GameObject go in Subtree(root).ToList())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled) Send(mb, "OnDisable");
					StopCoroutines(mb);
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.selfActive) Deactivate(child.gameObject);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
		}

		/// <summary>A deep copy of an object tree; references inside the tree point at the copies.</summary>
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, null, map);
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
						{
							object v = f.GetValue(c);
							// Every field that holds an Object of the tree is pointed at its copy,
							// private non-serialized fields too, whereas Unity's Instantiate
							// remaps only serialized references.
							if (v is Object ov && map.TryGetValue(ov, out Object mapped)) f.SetValue(c, mapped);
						}
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, selfActive = source.selfActive };
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, serialized or not, and leaves lists and
				// arrays shared between original and copy, whereas Unity's Instantiate copies only
				// serialized fields and gives the copy its own lists.
				Component cc = (Component)typeof(object).GetMethod("MemberwiseClone", Flags).Invoke(c, null);
				cc.gameObject = copy;
				if (cc is Behaviour b) { b.awoken = false; b.started = false; }
				cc.OnCloned();
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.enabled && mb.awoken) list.Add(mb);
			return list;
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy && mb != null) Send(mb, message);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Live())
				if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
		}

		static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.owner != null && co.owner.gameObject.activeInHierarchy && ready(co)) co.Step();
			coroutines.RemoveAll(co => co.done || co.owner == null);
		}

		/// <summary>One frame of the given real length.</summary>
		internal static void Frame(float seconds)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			float frameTime = Time.time;
			// Unity clamps a frame's time to Time.maximumDeltaTime, which bounds the fixed steps
			// in one frame; this loop has no such cap, so a long frame runs every fixed step its
			// length covers.
			while (Time.fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunStarts();
				Call("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.time = frameTime;
			Time.deltaTime = seconds * Time.timeScale;
			RunStarts();
			Call("Update");
			RunCoroutines(co => co.wait == null || (co.wait is WaitForSeconds && Time.time >= co.resumeAt - 1e-6f));
			Call("LateUpdate");
			RunCoroutines(co => co.wait is WaitForEndOfFrame);
			Input.EndFrame();
			if (pendingScene != null) LoadSceneNow();
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			Physics2D.Reset();
			Input.Reset();
			Time.Reset();
			pendingScene = null;
			QuitRequested = false;
			errors = 0;
		}

		/// <summary>All but DontDestroyOnLoad objects go, then the scene is built and woken before any Start.</summary>
		internal static void LoadSceneNow()
		{
			string scene = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
			{
				GameObject root = go;
				while (root.transform.parent != null) root = root.transform.parent.gameObject;
				if (!root.keep) { go.destroyed = true; objects.Remove(go); }
			}
			coroutines.RemoveAll(co => co.owner == null);
			int first = objects.Count;
			Loading = true;
			try { Scenes.SceneBuilder.Build(scene); }
			finally { Loading = false; }
			foreach (GameObject go in objects.Skip(first).ToList())
				if (go.transform.parent == null) Activate(go);
		}
	}
}
