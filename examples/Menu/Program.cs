// The start: plays the engine's part for the first screen, MainMenu. It builds the objects the
// menu looks up, the text art (blank sprites) handed to TextUI by a TextUILoader, adds InputUI and
// MainMenu, touches the battle-mode button, steps frames and prints what the screen shows.
// Progress is kept in PlayerPrefs.txt beside the program.
using System;
using UnityEngine;

/// <summary>
/// Drives the menu scene without the engine's own loop: Make finds or builds objects by slash path,
/// and Main builds the scene, then drives it with Engine.Touch and Engine.Step. Objects whose
/// components read fields in Awake are kept inactive until those fields are set. MainMenu is added
/// last, so every object it looks up already exists. Show and Label only read the scene, judging
/// the notice hidden by a zero scale.
/// </summary>
public static class Program
{
	/// <summary>
	/// The first part is searched with GameObject.Find and later parts among the previous object's
	/// children. Missing parts are created under their parent, and components go only on the last
	/// object. A second call on an existing path returns that object without making copies.
	/// </summary>
	static GameObject Make(string path, params Type[] components)
	{
		GameObject go = null;
		foreach (string part in path.Split('/'))
		{
			Transform child = go == null ? null : go.transform.Find(part);
			GameObject next = go == null ? GameObject.Find(part) : (child == null ? null : child.gameObject);
			if (next == null)
			{
				next = new GameObject(part);
				if (go != null)
					next.transform.parent = go.transform;
			}
			go = next;
		}
		foreach (Type c in components)
			go.AddComponent(c);
		return go;
	}

	static string Label(string button)
	{
		return GameObject.Find("Menu/button/" + button + "/btnText").GetComponent<SpriteRenderer>().sprite.name;
	}

	static void Show(string when)
	{
		GameObject notice = GameObject.Find("Text_lock");
		Console.WriteLine("-- " + when);
		Console.WriteLine("   notice " + (notice.transform.localScale == Vector3.zero ? "hidden" : "shown: \"" +
			notice.transform.Find("_textinfo/line1").GetComponent<TextMesh>().text + "\" / \"" +
			notice.transform.Find("_textinfo/line2").GetComponent<TextMesh>().text + "\""));
		Console.WriteLine("   arcade button " + (GameObject.Find("Menu/button/btn_ArcadeMode").GetComponent<ButtonUI>().LockButton ? "locked" : "open") +
			", battle button " + (GameObject.Find("Menu/button/btn_WarMode").GetComponent<ButtonUI>().LockButton ? "locked" : "open"));
		Console.WriteLine("   battle button label: " + Label("btn_WarMode"));
		Console.WriteLine("   level loaded: " + (Application.loadedLevelName == "" ? "(none)" : Application.loadedLevelName));
	}

	public static void Main()
	{
		Make("InputUI", typeof(InputUI));
		string[] labels = { "arcademode", "warmode", "option" };
		GameObject text = Make("TextUI");
		// Awake runs only on an active object, so TextUILoader waits to read textSprites until
		// SetActive(true) below.
		text.SetActive(false);
		TextUILoader loader = text.AddComponent<TextUILoader>();
		loader.textSprites = new Sprite[labels.Length * 2];
		for (int i = 0; i < labels.Length; i++)
		{
			loader.textSprites[i * 2] = new Sprite { name = labels[i] + "_up" };
			loader.textSprites[i * 2 + 1] = new Sprite { name = labels[i] + "_down" };
		}
		text.SetActive(true);
		Make("Menu/Logo", typeof(SpriteRenderer));
		string[] buttons = { "btn_ArcadeMode", "btn_WarMode", "btn_Option" };
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject b = Make("Menu/button/" + buttons[i], typeof(SpriteRenderer), typeof(BoxCollider2D));
			// ButtonUI likewise waits for textBtnName and LockButton before it wakes.
			b.SetActive(false);
			b.AddComponent<ButtonUI>().textBtnName = labels[i];
			b.GetComponent<ButtonUI>().LockButton = false;
			b.SetActive(true);
		}
		GameObject.Find("Menu/button/btn_WarMode").transform.position = new Vector3(0f, -1f, 0f);
		Make("Menu/button/btn_Option").transform.position = new Vector3(3f, -2.5f, 0f);
		Make("Text_lock/_textinfo/line1", typeof(TextMesh), typeof(MeshRenderer));
		Make("Text_lock/_textinfo/line2", typeof(TextMesh), typeof(MeshRenderer));
		Make("Menu", typeof(MainMenu));

		Engine.Step();
		Show("menu opened");

		Vector3 war = GameObject.Find("Menu/button/btn_WarMode").transform.position;
		// The point is the button's world position times 100, offset by half the screen; for (0,
		// -1) that is (width/2, height/2 - 100).
		Engine.Touch(war.x * 100f + Screen.width / 2f, war.y * 100f + Screen.height / 2f, TouchPhase.Began);
		Engine.Step();
		// The label is read between the press and the release frames, to show the pressed state.
		Console.WriteLine("-- battle-mode button pressed\n   battle button label: " + Label("btn_WarMode"));
		Engine.Touch(war.x * 100f + Screen.width / 2f, war.y * 100f + Screen.height / 2f, TouchPhase.Ended);
		Engine.Step();
		Show("battle-mode button touched");

		Engine.Step(60 * 5);
		Show("five seconds later");
	}
}
