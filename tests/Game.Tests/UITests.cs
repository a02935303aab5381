using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class UITests : GameTest
{
	/// <summary>A touch at a world point, then one frame.</summary>
	static void At(float x, float y, TouchPhase phase)
	{
		TestScene.Touch(new Vector3(x, y, 0), phase);
		// Stepping here makes each At call one touch in one frame, so a drag takes three calls:
		// Began, Moved, Ended.
		Engine.Step();
	}

	/// <summary>The sound screen: two sliders (bar origin 0.99 left of centre) and the back button.</summary>
	static Sprite SoundScreen()
	{
		foreach (string name in new[] { "SoundBGMValue", "SoundEFXValue" })
		{
			GameObject s = TestScene.Make("Sound/" + name, typeof(BoxCollider2D));
			// BGM sits at y 0 and EFX at y -1, so the touch's y alone picks the slider; the tests
			// touch at x from -1.1 to 1.1, inside the 2.4-wide collider.
			s.transform.position = new Vector3(0, name == "SoundBGMValue" ? 0 : -1, 0);
			s.GetComponent<BoxCollider2D>().size = new Vector2(2.4f, 0.5f);
			TestScene.Make("Sound/" + name + "/ui_window", typeof(SpriteRenderer));
			// The bar starts 0.99 left of the slider's centre. The asserted values fit (x + 0.99)
			// / 1.98 clamped to 0..1: x 0 gives 0.5, and x 0.495 gives 1.485 / 1.98 = 0.75.
			TestScene.Make("Sound/" + name + "/ui_bar").transform.localPosition = new Vector3(-0.99f, 0, 0);
		}
		TestScene.Make("Sound/btn_back", typeof(BoxCollider2D)).transform.position = new Vector3(-3, 2, 0);
		// The chained assignment returns the new sprite, so a caller can check by reference that a
		// touched slider's window shows it.
		return TestScene.Make("Sound", typeof(SoundSetting)).GetComponent<SoundSetting>().UISelection = new Sprite();
	}

	static float Bar(string name)
	{
		return GameObject.Find("Sound/" + name + "/ui_bar").transform.localScale.x;
	}

	[Fact]
	public void Job21_SoundSetting_DragSetsVolumesAndBackSavesThem()
	{
		// Both volumes are saved before the screen exists, and the first frame must show them: the
		// bar and the BGM speaker both read 0.25.
		PlayerPrefs.SetInt("_BeginSaveSound", 1);
		PlayerPrefs.SetFloat("SoundBGM", 0.25f);
		PlayerPrefs.SetFloat("SoundEFX", 1f);
		Sprite selected = SoundScreen();
		Engine.Step();
		Assert.Equal(0.25f, Bar("SoundBGMValue"));
		// The first AudioSource on GameSound carries the music volume; the second carries sound
		// effects, as checked after StartSFX.
		AudioSource[] speaker = GameObject.Find("GameSound").GetComponents<AudioSource>();
		Assert.Equal(0.25f, speaker[0].volume);

		// Pressing on the BGM slider shows the selection sprite in its window, and releasing sets
		// the window sprite back to null.
		At(0, 0, TouchPhase.Began);
		Assert.Same(selected, GameObject.Find("Sound/SoundBGMValue/ui_window").GetComponent<SpriteRenderer>().sprite);
		// A drag that stays at x 0 still sets BGM: (0 + 0.99) / 1.98 = 0.5.
		At(0, 0, TouchPhase.Moved);
		At(0, 0, TouchPhase.Ended);
		Assert.Null(GameObject.Find("Sound/SoundBGMValue/ui_window").GetComponent<SpriteRenderer>().sprite);
		At(0, -1, TouchPhase.Began);
		At(0.495f, -1, TouchPhase.Moved);
		At(0.495f, -1, TouchPhase.Ended);
		Assert.Equal(0.5f, Bar("SoundBGMValue"), 4);
		Assert.Equal(0.5f, speaker[0].volume, 4);
		Assert.Equal(0.75f, Bar("SoundEFXValue"), 4);
		GameSound.StartSFX("fire");
		Assert.Equal(0.75f, GameObject.Find("GameSound").GetComponents<AudioSource>()[1].volume, 4);
		// Dragging alone leaves PlayerPrefs at the old 0.25; only the back tap below writes the
		// new values.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundBGM"));

		TestScene.Tap(GameObject.Find("Sound/btn_back"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("SoundBGM"), 4);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("SoundEFX"), 4);
	}

	[Fact]
	public void Job21_SoundSetting_DragClampsAndChangesOnlyTheSliderItStartedOn()
	{
		SoundScreen();
		Engine.Step();
		// The drag begins on EFX and moves onto BGM. Neither slider changes: the move left the
		// slider it started on, and BGM was not where the drag began.
		At(0, -1, TouchPhase.Began);
		At(0, 0, TouchPhase.Moved);
		Assert.Equal(1f, Bar("SoundBGMValue"));
		Assert.Equal(1f, Bar("SoundEFXValue"));
		At(0, 0, TouchPhase.Ended);
		// On BGM, -1.1 gives -0.11 / 1.98, below 0, and 1.1 gives 2.09 / 1.98, above 1; both clamp
		// to the ends.
		At(0, 0, TouchPhase.Began);
		At(-1.1f, 0, TouchPhase.Moved);
		Assert.Equal(0f, Bar("SoundBGMValue"));
		At(1.1f, 0, TouchPhase.Moved);
		Assert.Equal(1f, Bar("SoundBGMValue"));
	}

	static void Swipe(float dx)
	{
		At(0, 0, TouchPhase.Began);
		At(dx, 0, TouchPhase.Moved);
		At(dx, 0, TouchPhase.Ended);
	}

	/// <summary>A strip of three pages, started.</summary>
	static GameObject Strip(float horizontal)
	{
		GameObject strip = TestScene.Make("Strip");
		TouchSlider slider = strip.AddComponent<TouchSlider>();
		slider.Images = new Sprite[3];
		slider.Horizontal = horizontal;
		slider.Speed = 1;
		// The arrows must exist before the first Step, because the strip sets their scales in that
		// frame.
		TestScene.Make("Arrow/Left");
		TestScene.Make("Arrow/Right");
		Engine.Step();
		return strip;
	}

	[Fact]
	public void Job22_TouchSlider_SwipeSnapsToPagesAndHidesArrowsAtTheEnds()
	{
		GameObject strip = Strip(10);
		Transform left = GameObject.Find("Arrow/Left").transform, right = GameObject.Find("Arrow/Right").transform;
		Assert.Equal(new Vector3(20, 0, 0), strip.transform.GetChild(2).localPosition);
		// On the first page the left arrow is hidden by a zero scale, and the right one is shown
		// mirrored with x -1.
		Assert.Equal(Vector3.zero, left.localScale);
		Assert.Equal(new Vector3(-1, 1, 1), right.localScale);

		// -6 is past half of the page width 10, so after 60 frames of snapping the strip rests on
		// the second page at -10.
		Swipe(-6);
		Engine.Step(60);
		Assert.Equal(-10f, strip.transform.localPosition.x);
		Assert.Equal(Vector3.one, left.localScale);
		Assert.Equal(new Vector3(-1, 1, 1), right.localScale);
		// -3 is less than half a page: the strip follows the finger past -10 and then springs
		// back.
		Swipe(-3);
		Assert.True(strip.transform.localPosition.x < -10f);
		Engine.Step(60);
		Assert.Equal(-10f, strip.transform.localPosition.x);

		// -30 would go beyond the last page, so the strip stops at -20 with the right arrow
		// hidden; +30 likewise stops at 0.
		Swipe(-30);
		Engine.Step(60);
		Assert.Equal(-20f, strip.transform.localPosition.x);
		Assert.Equal(Vector3.zero, right.localScale);
		Swipe(30);
		Engine.Step(60);
		Assert.Equal(0f, strip.transform.localPosition.x);
		Assert.Equal(Vector3.zero, left.localScale);

		// An odd page width: a swipe past half a page snaps to the next one.
		TestScene.Fresh();
		// A fresh scene is needed: Make would find the old Strip object, and a second TouchSlider
		// would be added to it.
		strip = Strip(5);
		// With width 5, half a page is 2.5, so -4 moves on to -5.
		Swipe(-4);
		Engine.Step(60);
		Assert.Equal(-5f, strip.transform.localPosition.x);
	}

	[Fact]
	public void Job23_ResourceScript_ExpiresAfter780IdleFramesFlashingNearTheEnd()
	{
		Globals.GetInstance().onState = GameState.IDLE;
		GameObject item = TestScene.Make("Item", typeof(SpriteRenderer), typeof(ResourceScript));
		SpriteRenderer sprite = item.GetComponent<SpriteRenderer>();
		Engine.Step(540);
		Assert.Equal(1f, sprite.color.a);
		// The 100 paused frames do not count. If they did, 540 + 100 would reach 780 during the
		// loop below, and the item would be gone before the end.
		Globals.GetInstance().onState = GameState.GAME_PAUSE;
		Engine.Step(100);
		Globals.GetInstance().onState = GameState.IDLE;
		List<float> alphas = new List<float>();
		// 240 more idle frames bring the total to 780, and alphas records the flashing near the
		// end.
		for (int i = 0; i < 240; i++)
		{
			Engine.Step();
			alphas.Add(sprite.color.a);
		}
		// Unity's overloaded == treats a destroyed object as null. The item still exists after
		// exactly 780 idle frames, and the next frame removes it.
		Assert.True(item != null);
		Assert.Contains(alphas, a => a > 0.9f);
		Assert.Contains(alphas, a => a > 0.45f && a < 0.5f);
		Assert.True(alphas[239] < 0.25f);
		Engine.Step();
		Assert.True(item == null);
	}

	static TextNumberUI Number(int value, bool staticText, Sprite[] digits)
	{
		// Ten distinct sprites, so the index of a slot's sprite in the array is the digit it
		// shows.
		for (int i = 0; i < 10; i++)
			digits[i] = new Sprite();
		TestScene.Make("TextUI/Digits", typeof(SpriteManager)).GetComponent<SpriteManager>().resources = digits;
		TextNumberUI number = TestScene.Make("Number").AddComponent<TextNumberUI>();
		number.MaxDigits = 3;
		number.TextNumber = value;
		number.LetterSpace = 10;
		number.TypeImages = "Digits";
		number.StaticText = staticText;
		Engine.Step();
		return number;
	}

	/// <summary>The digits shown, left to right, "_" for a hidden slot.</summary>
	static string Shown(TextNumberUI number, Sprite[] digits)
	{
		string shown = "";
		// Children 0, 1 and 2 are read left to right, and a disabled slot adds an underscore.
		for (int i = 2; i >= 0; i--)
		{
			SpriteRenderer slot = number.transform.GetChild(2 - i).GetComponent<SpriteRenderer>();
			shown += slot.enabled ? Array.IndexOf(digits, slot.sprite).ToString() : "_";
		}
		return shown;
	}

	[Fact]
	public void Job24_TextNumberUI_DrawsDigitsAndRedrawsOnChange()
	{
		Sprite[] digits = new Sprite[10];
		TextNumberUI number = Number(42, false, digits);
		Assert.Equal("042", Shown(number, digits));
		Assert.Equal(-0.5f, number.transform.Find("text1_4").localPosition.x, 4);
		number.TextNumber = 7;
		Engine.Step();
		Assert.Equal("007", Shown(number, digits));
	}

	[Fact]
	public void Job24_TextNumberUI_StaticTextHidesLeadingSlotsFromTheFirstDraw()
	{
		Sprite[] digits = new Sprite[10];
		TextNumberUI number = Number(42, true, digits);
		// With StaticText the unused leading slot is disabled from the first draw; 105 then fills
		// all three slots.
		Assert.Equal("_42", Shown(number, digits));
		number.TextNumber = 105;
		Engine.Step();
		Assert.Equal("105", Shown(number, digits));
	}

	[Fact]
	public void Job25_UIHelpers_SpriteSwapCornersSpinAndTouchPoint()
	{
		Sprite title = new Sprite();
		// The TextUI singleton's dictionary supplies the sprite that SpriteManager swaps in under
		// TextUIName during the first frame.
		TextUI.GetInstance().setTextSprites = new Dictionary<string, Sprite> { { "title", title } };
		SpriteManager manager = TestScene.Make("Title", typeof(SpriteRenderer)).AddComponent<SpriteManager>();
		manager.ChangeTextUI = true;
		manager.TextUIName = "title";

		GameObject corner = new GameObject("Corner");
		// The object is made inactive so that its fields are set before activation. Its position
		// is already set right after SetActive(true), with no Step.
		corner.SetActive(false);
		SetScreenPointUI point = corner.AddComponent<SetScreenPointUI>();
		point.PointX = 1;
		point.PointY = 0.5f;
		point.StartRight = true;
		corner.SetActive(true);
		Assert.True(new Vector3(3.8f, 2.7f, 0) == corner.transform.position);

		TestScene.Make("BattleArea/_screenDownRight").transform.position = new Vector3(4.8f, -3.2f, 0);
		TestScene.Make("BattleArea/_screenTopLeft").transform.position = new Vector3(-4.8f, 3.2f, 0);
		// Adding BackgroundUI reads both corner markers into its statics at once; after the next
		// frame the top-left marker is gone.
		TestScene.Make("Background", typeof(BackgroundUI));
		Assert.True(new Vector2(4.8f, -3.2f) == BackgroundUI.getScreenDownRight);
		Assert.True(new Vector2(-4.8f, 3.2f) == BackgroundUI.getScreenUpLeft);

		GameObject spinner = TestScene.Make("Spinner", typeof(Rotate));
		// Raw pixels rather than a world point. With TestScene.Touch's 100 pixels per unit,
		// 580,420 is one unit right of and above 480,320, which matches point (1,1).
		Engine.Touch(580, 420, TouchPhase.Began);
		Engine.Step();
		Assert.Same(title, manager.GetComponent<SpriteRenderer>().sprite);
		Assert.Null(GameObject.Find("BattleArea/_screenTopLeft"));
		InputUIData data = InputUI.GetData();
		Assert.True(data.touched && !data.moved && !data.ended);
		Assert.True(new Vector2(1, 1) == data.point);
		Assert.Equal(580f, data.x);
		Engine.Touch(480, 320, TouchPhase.Canceled);
		// These 59 frames and the one before make 60 frames of spinning, after which the y angle
		// is 100 degrees.
		Engine.Step(59);
		Assert.True(data.ended && !data.touched);
		Assert.True(Vector2.zero == data.point);
		Assert.Equal(100f, spinner.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void Job26_AILeyoutEditor_SKeyWritesTheLayoutAndLogsItBack()
	{
		TestScene.Make("BattleArea/Enemies/Enemy_1").transform.localPosition = new Vector3(1.5f, -2, 0);
		TestScene.Make("BattleArea/Enemies/Enemy_2").transform.localPosition = new Vector3(0.25f, 3, 0);
		TestScene.Make("Editor", typeof(AILeyoutEditor));
		List<string> logs = new List<string>();
		// The working folder is process-wide. It is restored in finally, and test parallelisation
		// is off for the assembly.
		string cwd = Directory.GetCurrentDirectory();
		string temp = Directory.CreateTempSubdirectory("ai-layout-").FullName;
		try
		{
			// The editor writes to a fixed Windows folder, which here is relative to the working folder
			// and does not exist yet.
			Directory.SetCurrentDirectory(temp);
			Application.RegisterLogCallback((text, stack, type) => logs.Add(text));
			Engine.Step();
			Assert.Empty(Directory.GetFiles(temp, "*.txt", SearchOption.AllDirectories));
			// The key is read in the next frame, which writes one line per enemy in the order of
			// the Enemies children.
			Engine.Key("s");
			Engine.Step();
			Assert.Equal("{Type}Enemy_1{X}1.5{Y}-2\n{Type}Enemy_2{X}0.25{Y}3\n",
				File.ReadAllText(Path.Combine(temp, "C:/Users/sampleuser/Documents/ai_susume/aiwn5.txt")));
			Assert.Equal(new[] { "type : Enemy_1, x : 1.5, y : -2", "type : Enemy_2, x : 0.25, y : 3" },
				logs.FindAll(l => l.StartsWith("type")));
		}
		finally
		{
			// This runs in finally, so a failed assertion does not leave the log callback, the
			// working folder or the temp files behind for later tests.
			Application.RegisterLogCallback(null);
			Directory.SetCurrentDirectory(cwd);
			Directory.Delete(temp, true);
		}
	}
}
