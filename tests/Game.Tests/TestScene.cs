// Test helper: plays the engine's part for a test: a fresh scene, singletons and PlayerPrefs, object
// paths built on demand, and taps fed through the Input stand-in.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest()
	{
		TestScene.Fresh();
	}
}

public static class TestScene
{
	static readonly string s_prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");

	/// <summary>An empty scene holding only the input poller, fresh singletons, empty PlayerPrefs.</summary>
	public static void Fresh()
	{
		PlayerPrefs.FilePath = s_prefs;
		PlayerPrefs.DeleteAll();
		Relaunch();
	}

	/// <summary>As a restart of the game: the same, but PlayerPrefs kept.</summary>
	public static void Relaunch()
	{
		PlayerPrefs.FilePath = s_prefs;
		Engine.Reset();
		foreach (Type t in typeof(Globals).Assembly.GetTypes())
		{
			if (t.Namespace != null || t.ContainsGenericParameters)
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || f.FieldType == typeof(InputUIData)))
					f.SetValue(null, f.FieldType == t ? null : new InputUIData());
			}
		}
		Make("InputUI", typeof(InputUI));
	}

	/// <summary>The object at "A/B/C", made where missing, with the components added that it lacks.</summary>
	public static GameObject Make(string path, params Type[] components)
	{
		string[] parts = path.Split('/');
		GameObject go = GameObject.Find(parts[0]) ?? new GameObject(parts[0]);
		for (int i = 1; i < parts.Length; i++)
		{
			Transform child = go.transform.Find(parts[i]);
			if (child == null)
			{
				child = new GameObject(parts[i]).transform;
				child.parent = go.transform;
			}
			go = child.gameObject;
		}
		foreach (Type c in components)
		{
			if (go.GetComponent(c) == null)
				go.AddComponent(c);
		}
		return go;
	}

	/// <summary>A touch at a world point, seen in the next frame.</summary>
	public static void Touch(Vector3 world, TouchPhase phase)
	{
		Engine.Touch(world.x * 100f + Screen.width / 2f, world.y * 100f + Screen.height / 2f, phase);
	}

	/// <summary>Press and release on the object: two frames.</summary>
	public static void Tap(GameObject target)
	{
		Touch(target.transform.position, TouchPhase.Began);
		Engine.Step();
		Touch(target.transform.position, TouchPhase.Ended);
		Engine.Step();
	}
}
