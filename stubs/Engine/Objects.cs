// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy, kept as plain state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get => _name; set => _name = value; }

		// Removes a game object (with its children) from the live set, detaches a component, or retires an asset.
		public static void Destroy(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go) {
				go.transform.parent = null;
				go.Retire();
			} else if (obj is Component c && !(c is Transform)) {
				c.gameObject?.components.Remove(c);
				c.destroyed = true;
			} else if (!(obj is Component)) {
				obj.destroyed = true;
			}
		}

		// Copies a game object with its components and children (placed at the root); other objects are copied field by field.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) {
				GameObject copy = go.Copy();
				copy.name = go.name + "(Clone)";
				return copy;
			}
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		// A blank stand-in for missing art: asking it for a component it lacks adds a blank one.
		internal bool placeholder;
		bool active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			live.Add(this);
		}

		public Transform transform { get; }
		public int layer { get; set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { active = value; }
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform t in transform.children) t.gameObject.SetActiveRecursively(state);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			if (placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				return (T)(object)AddComponent(typeof(T));
			return default(T);
		}

		// Finds a component by its type name.
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		// This object and its active descendants, depth first.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.components)
				if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children)
				if (child.gameObject.activeSelf) Collect(child.gameObject, list);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// The first live, active game object with this name.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in live)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		internal void Retire()
		{
			destroyed = true;
			live.Remove(this);
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Retire();
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name);
			copy.layer = layer;
			copy.active = active;
			copy.placeholder = placeholder;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components) {
				if (c is Transform) continue;
				Component cc = c.Clone();
				copy.Attach(cc);
			}
			foreach (Transform child in transform.children) {
				GameObject cg = child.gameObject.Copy();
				cg.transform.SetParent(copy.transform, false);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }
		// The Camera on this component's game object.
		public Camera camera => gameObject?.GetComponent<Camera>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal virtual Component Clone()
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = null;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine up to its first yield now; Engine.Step resumes it each frame.
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent { get => _parent; set => SetParent(value); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
		}

		Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition);
			set
			{
				if (_parent is null) { localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
				localPosition = new Vector3(s.x != 0 ? p.x / s.x : 0, s.y != 0 ? p.y / s.y : 0, s.z != 0 ? p.z / s.z : 0);
			}
		}
		public Quaternion rotation
		{
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		// The local y axis in world space; setting it turns the object so that y points that way.
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
	}
}
