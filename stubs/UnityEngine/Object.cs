// Stand-in for the Unity engine (UnityEngine): a plain in-memory scene graph, not Unity itself.
// Only the members the game's scripts call, plus the host calls of Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's object lifetime and scene tree in memory: ==, != and the bool conversion
	/// treat destroyed objects as null, a GameObject keeps its Transform first in its component
	/// list, and Transform holds the parent and child links that Find, activeInHierarchy and world
	/// position walk. Instantiate clones a tree, copies fields through Engine, then awakes the
	/// clones' scripts, while Destroy only queues the object.
	/// </summary>
	public class Object
	{
		internal bool m_destroyed;
		private string m_name = "";

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object o)
		{
			return this == (o as Object);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Gives the bare name, where Unity appends the type in brackets.
			return name;
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here, and passing a component throws
			// InvalidCastException, while Unity clones the component's whole object.
			GameObject go = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = go.CloneTree(map);
			foreach (var pair in map)
			{
				Component c = pair.Value as Component;
				if (c != null && !(c is Transform))
					Engine.CopyFields((Component)pair.Key, c, map);
			}
			copy.name = go.name + "(Clone)";
			foreach (var pair in map)
			{
				MonoBehaviour mb = pair.Value as MonoBehaviour;
				if (mb != null)
					Engine.Awake(mb);
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				Engine.s_destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.m_keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keep;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.s_objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (value)
				Engine.AwakeTree(this);
		}

		internal Component Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(Engine.FindType(className));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				Engine.Awake(mb);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_components.FindAll(c => !c.m_destroyed && c is T).ConvertAll(c => (T)c).ToArray();
		}

		public Collider2D collider2D
		{
			get { return GetComponent<Collider2D>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_components.ToArray())
			{
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A component without the method is skipped silently, while Unity's default
				// SendMessage logs an error when no component receives the message.
				if (m == null || c.m_destroyed)
					continue;
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.s_objects)
			{
				if (go.m_destroyed || go.name != parts[0] || !go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.FindDirect(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.m_activeSelf = m_activeSelf;
			map[this] = copy;
			map[transform] = copy.transform;
			Transform t = copy.transform;
			t.m_localPosition = transform.m_localPosition;
			t.m_localScale = transform.m_localScale;
			t.m_localRotation = transform.m_localRotation;
			for (int i = 1; i < m_components.Count; i++)
			{
				Component c = m_components[i];
				Component cc = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
				map[c] = cc;
			}
			foreach (Transform child in transform.m_children)
				child.gameObject.CloneTree(map).transform.SetParentInternal(t);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public Collider2D collider2D
		{
			get { return m_gameObject.collider2D; }
		}

		public Renderer renderer
		{
			get { return m_gameObject.renderer; }
		}

		public void SendMessage(string methodName, object value = null)
		{
			m_gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal readonly List<IEnumerator> m_coroutines = new List<IEnumerator>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (Engine.Advance(routine))
				m_coroutines.Add(routine);
			return new Coroutine();
		}

	}

	public sealed class Coroutine
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		internal float m_until = -1f;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Vector3 m_localScale = Vector3.one;
		internal Quaternion m_localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// Only the world position is kept across the reparenting, while Unity also keeps
				// the world rotation and scale.
				Vector3 world = position;
				SetParentInternal(value);
				position = world;
			}
		}

		internal void SetParentInternal(Transform value)
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = value;
			if (value != null)
			{
				value.m_children.Add(this);
				if (!Engine.s_objects.Contains(value.gameObject))
					Engine.MakeAsset(gameObject);
			}
		}

		public Transform root
		{
			get { return m_parent == null ? this : m_parent.root; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		internal Transform FindDirect(string childName)
		{
			return m_children.Find(c => !c.m_destroyed && c.name == childName);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.FindDirect(part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 position
		{
			// World position ignores the parents' rotations, which Unity applies.
			get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
			set
			{
				if (m_parent == null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
				m_localPosition = new Vector3(s.x == 0 ? d.x : d.x / s.x, s.y == 0 ? d.y : d.y / s.y, s.z == 0 ? d.z : d.z / s.z);
			}
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
	}
}
