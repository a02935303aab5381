// Stand-in for the Unity engine: the host calls that play the engine's part (step a frame, feed a
// touch or a key, register a prefab), and the frame loop behind them. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<Touch> s_fedTouches = new List<Touch>();
		internal static readonly List<string> s_fedKeys = new List<string>();
		internal static string s_pendingLevel;

		/// <summary>Where Resources.Load finds its data files (a path plus ".txt").</summary>
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Empties the scene, the pending work, the fed input and the prefabs; time starts at 0.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				go.m_destroyed = true;
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroyQueue.Clear();
			s_prefabs.Clear();
			s_fedTouches.Clear();
			s_fedKeys.Clear();
			s_pendingLevel = null;
			Application.loadedLevelName = "";
			Time.time = 0f;
			Random.s_random = new System.Random(0);
		}

		/// <summary>Makes Resources.Load(path) answer this object, kept out of the scene as an asset.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakeAsset(prefab);
			s_prefabs[path] = prefab;
		}

		/// <summary>A new prefab kept out of the scene: components added to it (and to children parented
		/// under it) get no Awake until Instantiate copies them, fields included.</summary>
		public static GameObject Prefab(string path)
		{
			GameObject prefab = new GameObject(Path.GetFileName(path));
			RegisterPrefab(path, prefab);
			return prefab;
		}

		/// <summary>A touch in screen pixels, seen by Input during the next frame only.</summary>
		public static void Touch(float x, float y, TouchPhase phase)
		{
			s_fedTouches.Add(new Touch { position = new Vector2(x, y), phase = phase });
		}

		/// <summary>A key, seen by Input.GetKeyDown during the next frame only.</summary>
		public static void Key(string key)
		{
			s_fedKeys.Add(key);
		}

		/// <summary>Runs frames: Start, Update and OnGUI, coroutines, time, then Destroy and LoadLevel.</summary>
		public static void Step(int frames = 1)
		{
			for (int f = 0; f < frames; f++)
			{
				Input.s_touches = s_fedTouches.ToArray();
				Input.s_keys = s_fedKeys.ToArray();
				s_fedTouches.Clear();
				s_fedKeys.Clear();
				MonoBehaviour[] live = s_behaviours.ToArray();
				foreach (MonoBehaviour mb in live)
				{
					if (Runs(mb) && !mb.m_started)
					{
						mb.m_started = true;
						Call(mb, "Start");
					}
				}
				foreach (MonoBehaviour mb in live)
				{
					if (Runs(mb) && mb.m_started)
						Call(mb, "Update");
				}
				foreach (MonoBehaviour mb in live)
				{
					if (Runs(mb) && mb.m_started)
						Call(mb, "OnGUI");
				}
				foreach (MonoBehaviour mb in live)
				{
					if (mb.m_destroyed || !mb.gameObject.activeInHierarchy)
						continue;
					foreach (IEnumerator routine in mb.m_coroutines.ToArray())
					{
						WaitForSeconds wait = routine.Current as WaitForSeconds;
						if (wait != null && Time.time < wait.m_until)
							continue;
						if (!Advance(routine))
							mb.m_coroutines.Remove(routine);
					}
				}
				Time.time += Time.deltaTime;
				Input.s_touches = new Touch[0];
				Input.s_keys = new string[0];
				ApplyDestroy();
				if (s_pendingLevel != null)
				{
					foreach (GameObject go in s_objects.ToArray())
					{
						if (go.transform.parent == null && !go.m_keep)
							DestroyTree(go);
					}
					Application.loadedLevelName = s_pendingLevel;
					s_pendingLevel = null;
				}
			}
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void ApplyDestroy()
		{
			Object[] queue = s_destroyQueue.ToArray();
			s_destroyQueue.Clear();
			foreach (Object obj in queue)
			{
				GameObject go = obj as GameObject;
				if (go != null)
				{
					DestroyTree(go);
					continue;
				}
				Component c = obj as Component;
				if (c != null && !c.m_destroyed)
				{
					c.m_destroyed = true;
					c.gameObject.m_components.Remove(c);
					s_behaviours.Remove(c as MonoBehaviour);
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			go.transform.SetParentInternal(null);
			MakeAsset(go);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
				c.m_destroyed = true;
			foreach (Transform child in go.transform.m_children)
				MarkDestroyed(child.gameObject);
		}

		internal static void MakeAsset(GameObject go)
		{
			s_objects.Remove(go);
			foreach (Component c in go.m_components)
				s_behaviours.Remove(c as MonoBehaviour);
			foreach (Transform child in go.transform.m_children)
				MakeAsset(child.gameObject);
		}

		internal static bool Advance(IEnumerator routine)
		{
			if (!routine.MoveNext())
				return false;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			if (wait != null)
				wait.m_until = Time.time + wait.m_seconds;
			return true;
		}

		internal static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null)
				return;
			object result = m.Invoke(mb, null);
			if (result is IEnumerator)
				mb.StartCoroutine((IEnumerator)result);
		}

		/// <summary>As Unity: once, and only when the object is in the scene and active (else on SetActive).</summary>
		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.m_awoken || !s_objects.Contains(mb.gameObject) || !mb.gameObject.activeInHierarchy)
				return;
			mb.m_awoken = true;
			s_behaviours.Add(mb);
			Call(mb, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour)
					Awake((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				AwakeTree(child.gameObject);
		}

		internal static Type FindType(string name)
		{
			foreach (Type t in typeof(Engine).Assembly.GetTypes())
			{
				if (t.Name == name && typeof(Component).IsAssignableFrom(t))
					return t;
			}
			throw new ArgumentException("No component type " + name);
		}

		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null)
				((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o))
						v = map[o];
					else if (v is Array)
						v = ((Array)v).Clone();
					f.SetValue(to, v);
				}
			}
		}
	}
}
