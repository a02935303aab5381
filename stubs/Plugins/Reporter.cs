// Stand-in for the in-game log viewer plug-in: it keeps what Debug.Log wrote, and each GUI pass
// prints what is new to the console, which stands for the overlay.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public readonly List<string> logs = new List<string>();
	private int m_shown;

	void Awake()
	{
		Application.RegisterLogCallback((condition, stackTrace, type) => logs.Add(type + ": " + condition));
	}

	public void OnGUIDraw()
	{
		for (; m_shown < logs.Count; m_shown++)
			Console.WriteLine("[Reporter] " + logs[m_shown]);
	}
}
