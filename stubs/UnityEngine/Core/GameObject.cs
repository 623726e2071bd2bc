// Stand-in for Unity's GameObject (UnityEngine is not available here): components, activation with
// OnEnable/OnDisable, lookups by type, name and tag, and destruction of a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> _live = new List<GameObject>();
		internal readonly List<Component> ComponentList = new List<Component>();
		private bool _activeSelf = true;
		internal Scene SceneHandle;

		public Transform transform { get; internal set; }
		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		public Scene scene => transform.root.gameObject.SceneHandle;
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Array.Empty<Type>()) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			SceneHandle = SceneManager.SceneForNewObjects;
			_live.Add(this);
			bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			transform = rect ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal static IEnumerable<GameObject> AllLive() => _live.ToArray().Where(g => g);
		internal static void ForgetAll() => _live.Clear();

		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) PropagateActive(activeInHierarchy);
		}

		internal void PropagateActive(bool nowActive)
		{
			if (!nowActive) Engine.StopCoroutinesOf(this);
			foreach (Component c in ComponentList.ToArray())
				if (c is Behaviour b)
				{
					if (nowActive) Lifecycle.Activate(b);
					else Lifecycle.Deactivate(b);
				}
			foreach (Transform child in transform.Children.ToArray())
				if (child.gameObject._activeSelf) child.gameObject.PropagateActive(nowActive);
		}

		internal void SetActiveSilently(bool value) => _activeSelf = value;

		internal void Attach(Component c)
		{
			c.gameObject = this;
			ComponentList.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			if (typeof(RectTransform).IsAssignableFrom(type))
			{
				if (transform is RectTransform existing) return existing;
				var rt = new RectTransform();
				rt.TakeOver(transform);
				ComponentList[ComponentList.IndexOf(transform)] = rt;
				rt.gameObject = this;
				transform = rt;
				return rt;
			}
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			var comp = (Component)Activator.CreateInstance(type, true);
			Serialized.Defaults(comp);
			Attach(comp);
			if (comp is Behaviour b && activeInHierarchy) Lifecycle.Activate(b);
			return comp;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour b) Lifecycle.Deactivate(b);
			Engine.StopCoroutinesOf(c);
			ComponentList.Remove(c);
			c._destroyed = true;
			if (!(c is Behaviour bb) || bb.Awoken) Lifecycle.Send(c, "OnDestroy");
			(c as MonoBehaviour)?.CancelDestroyToken();
		}

		internal void DestroyHierarchy()
		{
			if (_destroyed) return;
			foreach (Component c in ComponentList.ToArray()) if (c is Behaviour b) Lifecycle.Deactivate(b);
			foreach (Transform child in transform.Children.ToArray()) child.gameObject.DestroyHierarchy();
			Engine.StopCoroutinesOf(this);
			foreach (Component c in ComponentList.ToArray())
			{
				c._destroyed = true;
				if (!(c is Behaviour b) || b.Awoken) Lifecycle.Send(c, "OnDestroy");
				(c as MonoBehaviour)?.CancelDestroyToken();
			}
			_destroyed = true;
			transform.DetachFromParentOnDestroy();
			_live.Remove(this);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => ComponentList.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
		public Component GetComponent(string type) => ComponentList.FirstOrDefault(c => c.GetType().Name == type);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => ComponentList.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) => ComponentList.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => (Component)GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		private IEnumerable<object> GetComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in GetComponents(type)) yield return c;
			foreach (Transform child in transform.Children.ToArray())
				foreach (object c in child.gameObject.GetComponentsInChildren(type, includeInactive)) yield return c;
		}

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public bool CompareTag(string tag) => this.tag == tag;
		/// <summary>
		/// The options argument is ignored, so a message with no receiver passes silently here,
		/// while Unity, given RequireReceiver, logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in ComponentList.ToArray()) Lifecycle.Send(c, methodName, value);
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, options);
			foreach (Transform child in transform.Children.ToArray()) child.gameObject.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				return AllLive().Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0])
					.Select(g => g.transform.Find(parts[1])).FirstOrDefault(t => t != null)?.gameObject;
			}
			return AllLive().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => AllLive().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
