// Stand-in for the Unity engine: objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>A component is gone with its object.</summary>
		static bool IsNull(Object o) { return (object)o == null || o.destroyed || o is Component c && c.gameObject.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>A fresh copy named "name(Clone)"; for a component, the copy's component.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
			GameObject copy = Runtime.Clone(source);
			copy.name = source.name + "(Clone)";
			Runtime.Activate(copy);
			if (original is Component comp)
				return (T)(Object)copy.components[source.components.IndexOf(comp)];
			return (T)(Object)copy;
		}

		/// <summary>Takes an object, with its children, out of the game at once.</summary>
		public static void Destroy(Object obj)
		{
			// Unity only flags a destroyed object here and removes it at the end of the frame.
			// This stub flags the object and every child of it, and at once takes them out of the
			// scene list, so a Find later in the same frame no longer sees them. A destroyed
			// component is only flagged and stays in its object's component list, where Unity
			// takes it out at the end of the frame. GetComponent can therefore still return it,
			// though it compares equal to null.
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Runtime.Deactivate(go);
				foreach (GameObject g in Runtime.Subtree(go)) { g.destroyed = true; Runtime.objects.Remove(g); }
			}
			else if (obj != null) obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity accepts only a root object or a component on one, and for any other it warns
			// and does nothing. This stub climbs to the root and keeps that whole tree.
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, keep, asset;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			asset = Runtime.BuildingAsset;
			transform = AttachNew<Transform>();
			if (!asset) Runtime.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get { return selfActive && !destroyed && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool before = activeInHierarchy;
			selfActive = value;
			if (activeInHierarchy == before || Runtime.Loading) return;
			if (value) Runtime.Activate(this); else Runtime.Deactivate(this);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		internal T AttachNew<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = AttachNew<T>();
			if (c is MonoBehaviour mb && activeInHierarchy && !Runtime.Loading) Runtime.Wake(mb);
			return c;
		}

		/// <summary>The first active scene object of that name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.objects.ToArray())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		/// <summary>Called on a fresh copy made by Instantiate, to unshare what the copy must own.</summary>
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour mb)
					Runtime.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Runtime.coroutines.Add(co);
			co.Step();
			return co;
		}
	}

	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 local;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			// Only the parent's position is added, so a parent's scale and rotation have no effect
			// here. Unity applies both to the local position.
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Keeps the world position, as Unity's default does.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = world;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { done = true; return; }
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Runtime.errors++; Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { LogError(e.InnerException ?? e); }
	}

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// The type is ignored. Unlike Unity, AddComponent here never adds the components a class
	/// requires.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

// Ball.cs imports the engine's UI namespace, whose types the game does not use.
namespace UnityEngine.UI { internal static class Namespace { } }
