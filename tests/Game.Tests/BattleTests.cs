// Jobs 8 and 9: the battle controllers MainScript and WarMain2, run through the engine stand-in with
// the objects they look up, and the build shop and formation stepper they call.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
	/// <summary>A touchable object a little in front of the battle area's own collider.</summary>
	static GameObject Box(string path, float x, float y, params Type[] more)
	{
		GameObject g = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D));
		TestScene.Make(path, more);
		// At z -0.1 the box wins Raycast's lowest-z pick over the battle area's collider at z 0
		// whenever both contain the tapped point.
		g.transform.localPosition = new Vector3(x, y, -0.1f);
		return g;
	}

	static void TapAt(float x, float y)
	{
		// A tap takes two frames: the touch begins on one Engine.Step and ends on the next, so
		// each phase is seen in its own frame.
		TestScene.Touch(new Vector3(x, y, 0), TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(new Vector3(x, y, 0), TouchPhase.Ended);
		Engine.Step();
	}

	static GameState State
	{
		get { return Globals.GetInstance().onState; }
	}

	static string Title()
	{
		return GameObject.Find("TextAnimation").GetComponent<Animator>().playing;
	}

	static Vector3 Scale(string path)
	{
		return GameObject.Find(path).transform.localScale;
	}

	static int StepUntil(GameState state)
	{
		int frames = 0;
		for (; State != state && frames < 600; frames++)
			Engine.Step();
		return frames;
	}

	static void Kill(string path)
	{
		// Destroy only queues the object, and the tests then expect the controller to react within
		// the next two frames.
		UnityEngine.Object.Destroy(GameObject.Find(path));
	}

	/// <summary>A saved tank's prefab; a live one runs its TankScript, which needs the map and its parts.</summary>
	static void UnitPrefab(string name, bool live)
	{
		GameObject g = TestScene.Make(name, typeof(SpriteRenderer), typeof(LineRenderer));
		foreach (string part in new[] { "radius_texture", "focus_point", "hp_bar", "hp_bar/ui_hp", "touch_redius" })
			TestScene.Make(name + "/" + part, typeof(SpriteRenderer));
		g.AddComponent<TankScript>().enabled = live;
		// Registered under the Resources path, so Resources.Load returns this prefab rather than a
		// blank object.
		Engine.RegisterPrefab("Object/Tanks/" + name, g);
		// MapScript's sprite tables come from the scene; without them Awake stops after reading the map.
		if (live)
			try { TestScene.Make("BattleArea/Map", typeof(MapScript)); } catch (TargetInvocationException) { }
	}

	static void Items(params string[] names)
	{
		foreach (string n in names)
			TestScene.Make("BattleArea/ResourceItems/" + n).transform.localPosition = new Vector3(3.5f, 1, 0);
	}

	/// <summary>The battle scene: controller on the battle area, base tank, one enemy, the interface, the
	/// hidden build shop (one icon) and the formation stepper with its tank info panel.</summary>
	static void Battle(Type controller)
	{
		// 9.6 by 6.4 world units is the 960 by 640 screen at 100 pixels a unit, so every on-screen
		// tap hits at least the battle area.
		TestScene.Make("BattleArea", controller, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(9.6f, 6.4f);
		// Units are job 13: the base tank's own script stays off, the controller only reads it.
		Box("BattleArea/Tanks/BaseTank", 0, -2.5f, typeof(TankScript)).GetComponent<TankScript>().enabled = false;
		Box("BattleArea/Enemies/Enemy0", 3, 2);
		foreach (string p in new[] { "BattleArea/ResourceItems", "BattleArea/Destroy_icon", "BattleArea/Images/stage_line", "PauseGame" })
			TestScene.Make(p);
		// Zero scale keeps the pause popup hidden, and the tests read its scale back as the
		// visible flag.
		GameObject.Find("PauseGame").transform.localScale = Vector3.zero;
		TestScene.Make("TextAnimation", typeof(Animator));
		foreach (string p in new[] { "BattleArea/Interface/pauseBG", "BattleArea/Images/stage_name", "BattleArea/Images/mode_name" })
			TestScene.Make(p, typeof(SpriteRenderer));
		// The pause button at (4, 2.8) is clear of every other box.
		Box("PauseButton", 4, 2.8f, typeof(ButtonUI)).GetComponent<ButtonUI>().enabled = false;

		GameObject shop = Box("BattleArea/ProducePopup", 0, 1, typeof(ProducePopup), typeof(SpriteManager));
		// Shown at scale one, the 4 by 2 shop covers x -2 to 2 and y 0 to 2 around (0, 1); hidden
		// at scale zero, its half sizes are 0 and Raycast skips it.
		shop.GetComponent<BoxCollider2D>().size = new Vector2(4, 2);
		shop.GetComponent<SpriteManager>().resources = new Sprite[14];
		shop.transform.localScale = Vector3.zero;
		// The icon at (-1, 0) and the confirm button at (1, 0) are 1 by 1 boxes placed relative to
		// the shop, so at world (0, 1) only the shop itself lies under the point.
		Box("BattleArea/ProducePopup/icon_Cannon", -1, 0, typeof(ProduceUnitProp));
		TestScene.Make("BattleArea/ProducePopup/icon_Cannon/lock_icon");
		Box("BattleArea/ProducePopup/_btnConfirm", 1, 0);
		TestScene.Make("BattleArea/ProducePopup/_selection");
		TestScene.Make("BattleArea/ProduceText").transform.localScale = Vector3.zero;
		TestScene.Make("BattleArea/Interface/btnSelect", typeof(SelectTank));
		// The stepper's arrows at (-4, -3) and (4, -3) stay clear of (-3, -1), the point the tests
		// tap as empty battle area.
		Box("BattleArea/Interface/btnSelect/_left", -4, -3);
		Box("BattleArea/Interface/btnSelect/_right", 4, -3);
		foreach (string panel in new[] { "BattleArea/ProducePopup", "BattleArea/Interface/tankinfo" })
		{
			foreach (string n in new[] { "_cost", "_hp", "_speed", "_atk||pow", "_range" })
				Number(panel + "/_text/" + n);
			TestScene.Make(panel + "/_tankimg", typeof(SpriteRenderer));
		}
		foreach (string p in new[] { "BattleArea/ProducePopup/_text/_name", "BattleArea/Interface/tankinfo/_name" })
			TestScene.Make(p, typeof(SpriteRenderer), typeof(SpriteManager)).GetComponent<SpriteManager>().resources = new Sprite[14];
		foreach (string p in new[] { "BattleArea/ProduceText", "BattleArea/Interface/tankinfo" })
		{
			TestScene.Make(p + "/_textinfo/line1", typeof(MeshRenderer), typeof(TextMesh));
			TestScene.Make(p + "/_textinfo/line2", typeof(MeshRenderer), typeof(TextMesh));
		}
		Number("BattleArea/ResouresText");
		Number("BattleArea/Images/stage_number");
	}

	/// <summary>A number readout; the scripts only set it, drawing digits needs sprite sheets left out.</summary>
	static TextNumberUI Number(string path)
	{
		TextNumberUI t = TestScene.Make(path, typeof(TextNumberUI)).GetComponent<TextNumberUI>();
		t.enabled = false;
		return t;
	}

	// ---- MainScript ----

	[Fact]
	public void Job08_MainScript_StartTitle_Income_WinCountsItemsKeepsTanks_LoadsResult()
	{
		Globals g = Globals.GetInstance();
		g.Level = GameStageLevel.NORMAL;
		GameMaps.GetInstance().gameMode(g.Level, 0);
		GameAI.GetInstance().gameMode(g.Level, 0);
		g.GetDataTanks().Add(new GameTankData("Tank01", "Tank01", 50, 30, 60, 2, 10, 5, 14));
		UnitPrefab("Tank01", true);
		Battle(typeof(MainScript));
		Items("gold0", "silver1", "blue2", "shards3");
		// One frame starts the controller: the start title shows and the saved tank is spawned as
		// uTank0.
		Engine.Step();

		string lang = GameText.text().getLanguage();
		Assert.Equal("moji_start_" + lang, Title());
		Assert.Equal(Vector3.one, Scale("TextAnimation"));
		Assert.Equal(1, GameObject.Find("BattleArea/Images/stage_number").GetComponent<TextNumberUI>().TextNumber);
		TankScript unit = GameObject.Find("BattleArea/Tanks/uTank0").GetComponent<TankScript>();
		Assert.True(unit.transform.localPosition == new Vector3(-0.645f, -3.95f, 0));
		// The start title lasts about three seconds, 178 to 181 frames at 60 a second, before play
		// becomes IDLE.
		Assert.InRange(StepUntil(GameState.IDLE), 178, 181);
		Assert.Equal(Vector3.zero, Scale("TextAnimation"));

		int funds = g.GetResources;
		// Income comes on the 61st frame of play: funds are unchanged after 60 steps and up by one
		// after the next, and the readout shows the same number.
		Engine.Step(60);
		Assert.Equal(funds, g.GetResources);
		Engine.Step();
		Assert.Equal(funds + 1, g.GetResources);
		Assert.Equal(funds + 1, GameObject.Find("BattleArea/ResouresText").GetComponent<TextNumberUI>().TextNumber);

		// The hurt hit points are expected back in the saved tank data after the win.
		unit.TankHitPoint = 45;
		Kill("BattleArea/Enemies/Enemy0");
		// The win is seen within two frames of queuing the destroy; funds are read again after
		// that so the next step's item bonus is measured alone.
		Assert.Equal(2, StepUntil(GameState.GAME_WIN));
		funds = g.GetResources;
		Engine.Step();
		Assert.Equal("moji_win_" + lang, Title());
		// Gold, silver and blue are counted into funds and score; an arcade shard is worth nothing.
		Assert.Equal(new[] { funds + 150, 150 }, new[] { g.GetResources, g.getResourceScore });
		Assert.Equal(45, Assert.Single(g.GetDataTanks()).TankHitPoint);
		Assert.Equal(new[] { "mapn2", "ain2" }, new[] { GameMaps.GetInstance().NextStage(), GameAI.GetInstance().NextStage() });

		// Two seconds after the win the Result level loads and the state returns to GAME_START.
		Engine.Step(120);
		Assert.Equal("Result", Application.loadedLevelName);
		Assert.Null(GameObject.Find("BattleArea"));
		Assert.False(GameObject.Find("TextAnimation").GetComponent<Animator>().enabled);
		Assert.Equal(GameState.GAME_START, State);
	}

	[Fact]
	public void MainScript_BaseTankOpensFormationThenShop_EmptyAreaOrEnemyTogglesFormation()
	{
		Battle(typeof(MainScript));
		Globals.GetInstance().onState = GameState.IDLE;
		Engine.Step();
		GameObject baseTank = GameObject.Find("BattleArea/Tanks/BaseTank");

		// From IDLE, the first tap on the base tank selects it and opens formation with the tank
		// info panel, and the second opens the shop.
		TestScene.Tap(baseTank);
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
		Assert.True(baseTank.GetComponent<TankScript>().TankSelect);
		Assert.Equal(Vector3.one, Scale("BattleArea/Interface/tankinfo"));
		TestScene.Tap(baseTank);
		Assert.Equal(GameState.PAUSE_BUILD_TANK, State);
		Assert.Equal(new[] { Vector3.one, Vector3.one }, new[] { Scale("BattleArea/ProducePopup"), Scale("BattleArea/ProduceText") });
		// (0, 1) lies on the shop's own box, so the shop stays open; (-3, -1) is empty battle
		// area, which closes the shop back to formation and, tapped again, resumes play.
		TapAt(0, 1);
		Assert.Equal(GameState.PAUSE_BUILD_TANK, State);
		TapAt(-3, -1);
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
		Assert.Equal(new[] { Vector3.zero, Vector3.zero }, new[] { Scale("BattleArea/ProducePopup"), Scale("BattleArea/ProduceText") });
		TapAt(-3, -1);
		Assert.Equal(GameState.IDLE, State);
		Assert.False(GameObject.Find("BattleArea/Interface/pauseBG").GetComponent<SpriteRenderer>().enabled);
		// Tapping the enemy from IDLE also opens formation and shows the pause background.
		TestScene.Tap(GameObject.Find("BattleArea/Enemies/Enemy0"));
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
		Assert.True(GameObject.Find("BattleArea/Interface/pauseBG").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void MainScript_PauseOnlyDuringPlay_UnpauseGoesBackToFormation()
	{
		Battle(typeof(MainScript));
		GameObject pause = GameObject.Find("PauseButton");
		Engine.Step();
		TestScene.Tap(pause);
		Assert.Equal(GameState.GAME_START, State);
		// A release refused during the start title does not pause the game once play begins.
		StepUntil(GameState.IDLE);
		Engine.Step(2);
		Assert.Equal(GameState.IDLE, State);

		// The empty-area tap first puts play into formation, and the pause taken from there
		// returns to formation on unpause.
		TapAt(-3, -1);
		TestScene.Tap(pause);
		Assert.Equal(GameState.GAME_PAUSE, State);
		Assert.Equal(Vector3.one, Scale("PauseGame"));
		int funds = Globals.GetInstance().GetResources;
		// Two paused seconds add no income.
		Engine.Step(120);
		Assert.Equal(funds, Globals.GetInstance().GetResources);

		// The pause popup's continue sets GAME_UNPAUSE.
		Globals.GetInstance().onState = GameState.GAME_UNPAUSE;
		Engine.Step();
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
	}

	[Fact]
	public void MainScript_BaseTankGoneWithTheLastEnemy_LosesWithoutCountingItems()
	{
		Battle(typeof(MainScript));
		Items("gold0");
		Globals.GetInstance().onState = GameState.IDLE;
		Engine.Step();
		int funds = Globals.GetInstance().GetResources;
		// Both die in the same frame; the loss of the base tank decides the outcome, and no item
		// is counted into funds or score.
		Kill("BattleArea/Tanks/BaseTank");
		Kill("BattleArea/Enemies/Enemy0");

		Assert.Equal(2, StepUntil(GameState.GAME_LOSE));
		Engine.Step();
		Assert.Equal("moji_lose_" + GameText.text().getLanguage(), Title());
		Assert.Equal(new[] { funds, 0 }, new[] { Globals.GetInstance().GetResources, Globals.GetInstance().getResourceScore });
		Engine.Step(120);
		Assert.Equal("Lose", Application.loadedLevelName);
		Assert.Equal(GameState.GAME_START, State);
	}

	[Fact]
	public void MainScript_WarWin_TenthShardUnlocksALockedTank_HurtTanksStayHurt()
	{
		Globals g = Globals.GetInstance();
		g.GameMode = Globals.GAME_WAR_MODE;
		g.WarLevel = WarMap.WAR_NORMAL;
		bool[] unlock = GameStageLevel.GetInstance().getTankUnlock();
		// Every tank but index 9 starts unlocked and nine shards are already counted, so the one
		// shard item on the map is the tenth.
		for (int i = 0; i < 14; i++)
			unlock[i] = i != 9;
		for (int i = 0; i < 9; i++)
			WarManager.manager().countShardExpand();
		WarManager.manager().WarBossStage = true;
		g.GetDataTanks().Add(new GameTankData("Tank01", "Tank01", 50, 20, 60, 2, 10, 5, 14));
		UnitPrefab("Tank01", false);
		Battle(typeof(MainScript));
		Items("shards0");
		g.onState = GameState.IDLE;
		Engine.Step();
		// The first frame clears the boss-stage flag, and the unit is spawned with the saved 20
		// hit points.
		Assert.False(WarManager.manager().WarBossStage);
		Assert.Equal(20, GameObject.Find("BattleArea/Tanks/uTank0").GetComponent<TankScript>().TankHitPoint);

		Kill("BattleArea/Enemies/Enemy0");
		StepUntil(GameState.GAME_WIN);
		Engine.Step();
		Assert.True(unlock[9]);
	}

	// ---- WarMain2 ----

	[Fact]
	public void Job09_WarMain2_StartTitle_Income_WinCountsItems_LoadsResult()
	{
		Globals g = Globals.GetInstance();
		g.Level = GameStageLevel.NORMAL;
		GameMaps.GetInstance().gameMode(g.Level, 0);
		g.GetDataTanks().Add(new GameTankData("Tank01", "Tank01", 50, 30, 60, 2, 10, 5, 14));
		UnitPrefab("Tank01", false);
		Battle(typeof(WarMain2));
		Items("gold0", "silver1", "blue2");
		Engine.Step();

		Assert.Equal("GT_text_start", Title());
		Assert.Equal(Vector3.one, Scale("TextAnimation"));
		// WarMain2 spawns the saved tank at its own spot, (-0.485, -4).
		Assert.True(GameObject.Find("BattleArea/Tanks/uTank0").transform.localPosition == new Vector3(-0.485f, -4f, 0));
		// Pause is refused during the title, and its release is not kept for later.
		TestScene.Tap(GameObject.Find("PauseButton"));
		// WarMain2's title runs 176 to 179 frames.
		Assert.InRange(StepUntil(GameState.IDLE), 176, 179);
		Assert.Equal(Vector3.zero, Scale("TextAnimation"));
		int funds = g.GetResources;
		// After 62 frames of play, funds have grown by exactly one.
		Engine.Step(62);
		Assert.Equal(funds + 1, g.GetResources);

		Kill("BattleArea/Enemies/Enemy0");
		Assert.Equal(2, StepUntil(GameState.GAME_WIN));
		funds = g.GetResources;
		Engine.Step();
		Assert.Equal("GT_text_win", Title());
		Assert.Equal(Vector3.one, Scale("TextAnimation"));
		// Gold, silver and blue add 150 to funds, as under MainScript.
		Assert.Equal(funds + 150, g.GetResources);
		Assert.Equal("mapn2", GameMaps.GetInstance().NextStage());
		Engine.Step(120);
		Assert.Equal("Result", Application.loadedLevelName);
		Assert.Equal(GameState.GAME_START, State);
	}

	[Fact]
	public void WarMain2_BaseTankShopAndFormationTouches_Pause_LoseWhenBaseTankGone()
	{
		Battle(typeof(WarMain2));
		Globals.GetInstance().onState = GameState.IDLE;
		Engine.Step();
		GameObject baseTank = GameObject.Find("BattleArea/Tanks/BaseTank");

		TestScene.Tap(baseTank);
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
		Assert.True(baseTank.GetComponent<TankScript>().TankSelect);
		TestScene.Tap(baseTank);
		Assert.Equal(GameState.PAUSE_BUILD_TANK, State);
		TapAt(0, 1);
		Assert.Equal(Vector3.one, Scale("BattleArea/ProducePopup"));
		TapAt(-3, -1);
		Assert.Equal(GameState.PAUSE_SET_FORMATION, State);
		Assert.Equal(Vector3.zero, Scale("BattleArea/ProducePopup"));
		TapAt(-3, -1);
		Assert.Equal(GameState.IDLE, State);

		TestScene.Tap(GameObject.Find("PauseButton"));
		Assert.Equal(GameState.GAME_PAUSE, State);
		Assert.Equal(Vector3.one, Scale("PauseGame"));
		Globals.GetInstance().onState = GameState.GAME_UNPAUSE;
		// Here the pause was taken from IDLE, and the unpause returns to IDLE.
		Engine.Step();
		Assert.Equal(GameState.IDLE, State);

		// Only the base tank dies and the enemy still lives, yet the game is lost within two
		// frames.
		Kill("BattleArea/Tanks/BaseTank");
		Assert.Equal(2, StepUntil(GameState.GAME_LOSE));
		Engine.Step();
		Assert.Equal("GT_text_lose", Title());
		Engine.Step(120);
		Assert.Equal("Lose", Application.loadedLevelName);
	}
}
