/*
 * Drives the war start, difficulty-select and map screens through real touch input and engine
 * steps, then checks what each screen leaves in the shared singletons. Globals, WarManager,
 * GameStageLevel and GameSave hold the campaign state, so most tests seed it with Campaign before
 * any screen exists. MapScreen then builds the scene objects and prefabs WarMode looks up and
 * starts it. The order matters: helpers create every object before the component that searches for
 * it, and only then step the engine.
 */
using UnityEngine;
using Xunit;

public class WarScreenTests : GameTest
{
	/// <summary>
	/// Button reads ButtonUI from the returned object, so the second Make call on the same path is
	/// expected to add the extra component types to that same object.
	/// </summary>
	static GameObject Box(string path, float x, float y, params System.Type[] more)
	{
		GameObject g = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D));
		TestScene.Make(path, more);
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	static GameObject Button(string path, float x, float y)
	{
		// A new button is unlocked, so a tap on it is acted on unless a test locks it again.
		GameObject b = Box(path, x, y, typeof(ButtonUI));
		b.GetComponent<ButtonUI>().LockButton = false;
		return b;
	}

	/// <summary>Board cell (i, j) in world units, with BattleArea at (-2.56, -2.56) as WarMode's grid maths expects.</summary>
	static Vector3 Cell(int i, int j)
	{
		// The 0.32 offset is half the 0.64 step, which puts the point at the cell's centre, and
		// row 7 is at the bottom. For example, Cell(3, 2) gives x = 1.92 - 2.24 = -0.32 and y = 5
		// * 0.64 - 2.24 = 0.96.
		return new Vector3(i * 0.64f - 2.24f, (7 - j) * 0.64f - 2.24f, 0);
	}

	static void Tap(Vector3 world)
	{
		// Began and Ended are each followed by their own step, so the screen sees the press and
		// the release in separate frames.
		TestScene.Touch(world, TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(world, TouchPhase.Ended);
		Engine.Step();
	}

	static GameTankData Tank(int hp)
	{
		// In the repair tests Tank(8) counts as unhurt, and a repair brings Tank(3) back up to 8.
		return new GameTankData("tank01", "tank01", 10, hp, 8, 1, 1, 1, 1);
	}

	static WarMap Campaign(int level)
	{
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().WarLevel = level;
		// The manager is reset before the map is built. The returned map is the manager's own
		// instance, so later edits to it are what gets saved or played.
		WarManager.manager().reset();
		WarManager.manager().CreateWarMap();
		return WarManager.manager().GameWapMap();
	}

	/// <summary>The war start screen, started; returns its Load button.</summary>
	static GameObject LoadScreen()
	{
		Button("WarMode/button_newgame/btn_NewGame", 0, 1);
		GameObject load = Button("WarMode/button_newgame/btn_LoadGame", 0, -1);
		// Both buttons exist before WarNewGame is created, so the step below starts it with them
		// in place.
		TestScene.Make("WarNewGame", typeof(WarNewGame));
		Engine.Step();
		return load;
	}

	static void Prefab(string name, params System.Type[] components)
	{
		GameObject p = new GameObject(name);
		foreach (System.Type c in components)
			p.AddComponent(c);
		// The prefab is registered under Object/WarMode/ plus the name, where the screen loads it
		// from.
		Engine.RegisterPrefab("Object/WarMode/" + name, p);
	}

	/// <summary>The map screen with what WarMode looks up, started (its first turn banner is up).</summary>
	static void MapScreen()
	{
		TestScene.Make("InputUI", typeof(InputUI));
		foreach (string unit in new[] { "Base", "City", "Enemy", "BaseDestroy", "CityDestroy" })
			Prefab(unit, typeof(SpriteRenderer), typeof(BoxCollider2D));
		Prefab("Animation_turn", typeof(Animator));
		Prefab("EnemyBullet", typeof(WarEnemyBullet));
		foreach (string part in new[] { "Grid_guide", "Target_UI", "MotherShip", "Enemies", "Units", "Bullets", "Confirm/Text" })
			TestScene.Make("BattleArea/" + part, typeof(SpriteRenderer));
		// This position is the origin that Cell's maths assumes.
		GameObject.Find("BattleArea").transform.position = new Vector3(-2.56f, -2.56f, 0);
		Box("BattleArea/Confirm/btn_yes", 3.5f, 1f);
		Box("BattleArea/Confirm/btn_no", 3.5f, -1f);
		// The confirm panel, pause menu and text animation begin at zero scale, which the tests
		// treat as hidden. The tests read scale one as shown.
		GameObject.Find("BattleArea/Confirm").transform.localScale = Vector3.zero;
		TestScene.Make("Image_UI/text_title", typeof(SpriteRenderer));
		TestScene.Make("Image_UI/text_level", typeof(SpriteRenderer));
		Box("PauseButton", -4f, 2.5f);
		TestScene.Make("TurnText", typeof(TextNumberUI)).GetComponent<TextNumberUI>().enabled = false;
		TestScene.Make("PauseGame/btn_Save", typeof(SpriteRenderer), typeof(ButtonUI));
		GameObject.Find("PauseGame").transform.localScale = Vector3.zero;
		TestScene.Make("TextAnimation", typeof(Animator)).transform.localScale = Vector3.zero;
		// WarMode is created last, so that on the step below it starts with every object it looks
		// up already present.
		TestScene.Make("WarMode", typeof(WarMode));
		Engine.Step();
	}

	/// <summary>The turn banner plays out (the scene's animation removes itself).</summary>
	static void EndBanner()
	{
		// The turn banner lives on an object named "animation". Removing it and stepping twice
		// lets the screen go on as if the banner had finished.
		Object.Destroy(GameObject.Find("animation"));
		Engine.Step(2);
	}

	static GameObject Confirm(string button = null)
	{
		// With no button name it returns the panel itself, whose scale tells whether the offer is
		// shown.
		return GameObject.Find("BattleArea/Confirm" + (button == null ? "" : "/" + button));
	}

	// ---- 4. WarNewGame ----

	[Fact]
	public void Job04_WarNewGame_LoadRestoresSavedCampaign()
	{
		WarMap saved = Campaign(WarMap.WAR_HARD);
		saved.matherShipPosition = new Vector2(2, 4);
		WarManager.manager().setTurnNumber = 7;
		Globals.GetInstance().SetResources = 420;
		Globals.GetInstance().getEnemyScore = 900;
		Globals.GetInstance().GetDataTanks().Add(Tank(3));
		// Full hits on 1x7 ruin that city, while the single hit on 4x7 must come back as HP 4.
		for (int i = 0; i < WarMap.BASE_AND_CITY_HP; i++)
			saved.DecreaseBaseAndCityHP("1x7");
		saved.DecreaseBaseAndCityHP("4x7");
		GameStageLevel.GetInstance().getTankUnlock()[7] = true;
		WarManager.manager().EnemyIndex = 2;
		WarManager.manager().addWarAIDestroy("Enemy_5");
		GameSave.Manager().warManualSave();
		// A copy of the slots is taken before relaunching, so the check compares against the saved
		// values rather than the live array.
		string[] slots = (string[])saved.getIndexEnemyList.Clone();
		TestScene.Relaunch();

		GameObject load = LoadScreen();
		Assert.Equal(Globals.GAME_WAR_MODE, Globals.GetInstance().GameMode);
		// Once a war save exists, the Load button starts unlocked.
		Assert.False(load.GetComponent<ButtonUI>().LockButton);
		TestScene.Tap(load);

		WarMap map = WarManager.manager().GameWapMap();
		Assert.Equal("WarMode", Application.loadedLevelName);
		Assert.Equal(WarMap.WAR_HARD, Globals.GetInstance().WarLevel);
		Assert.Equal(420, Globals.GetInstance().GetResources);
		Assert.Equal(900, Globals.GetInstance().getEnemyScore);
		Assert.Equal(7, WarManager.manager().getTurnNumber);
		Assert.True(WarManager.manager().isPlayerTurnState);
		Assert.Equal(new Vector2(2, 4), map.matherShipPosition);
		Assert.Equal(slots, map.getIndexEnemyList);
		Assert.Equal(WarMap.IS_EMPTY, map.getMapList()[1, 7]);
		Assert.Equal(new[] { "city_1x7" }, map.BasesAndCitiesRuin());
		Assert.Equal(4, map.getBaseAndCityHP("4x7"));
		Assert.Equal(3, Assert.Single(Globals.GetInstance().GetDataTanks()).TankHitPoint);
		Assert.True(GameStageLevel.GetInstance().getTankUnlock()[7]);
		// The entry at EnemyIndex 2 must carry the destroyed name that was added before saving.
		Assert.Equal("{Path}aiwh2{Destroy}Enemy_5,", WarManager.manager().getWarHardDestroyList()[2]);
		Assert.Equal(GameState.GAME_START, Globals.GetInstance().onState);
	}

	[Fact]
	public void WarNewGame_NoWarSave_LoadLockedAndIgnored()
	{
		GameObject load = LoadScreen();
		Assert.True(load.GetComponent<ButtonUI>().LockButton);
		TestScene.Tap(load);
		// A locked button leaves no scene loaded and no map built.
		Assert.Equal("", Application.loadedLevelName);
		Assert.Null(WarManager.manager().GameWapMap());
	}

	[Fact]
	public void WarNewGame_LoadWithoutCityOrBase_LostAtOnce_ProductionOff_MapGoesToLose()
	{
		WarMap saved = Campaign(WarMap.WAR_NORMAL);
		// These six cells hold every base and city of the normal map, so the saved map has none
		// left standing.
		foreach (string cell in new[] { "2x6", "5x6", "1x7", "3x7", "4x7", "6x7" })
			for (int i = 0; i < WarMap.BASE_AND_CITY_HP; i++)
				saved.DecreaseBaseAndCityHP(cell);
		GameSave.Manager().warManualSave();

		TestScene.Tap(LoadScreen());
		Assert.Equal(GameState.GAME_LOSE, Globals.GetInstance().onState);
		// The loss is set at load time, and the map screen then goes to the Lose scene within 125
		// steps.
		Assert.True(WarManager.manager().getDisableProduceUnit);

		MapScreen();
		Engine.Step(125);
		Assert.Equal("Lose", Application.loadedLevelName);
	}

	[Fact]
	public void WarNewGame_LoadWithBases_AfterProductionWentOffThisRun_ProductionOn()
	{
		Campaign(WarMap.WAR_NORMAL);
		GameSave.Manager().warManualSave();
		// Production is switched off after the save is written. Loading must switch it back on
		// because bases are still standing.
		WarManager.manager().disableProduceUnit();

		TestScene.Tap(LoadScreen());
		Assert.Equal("WarMode", Application.loadedLevelName);
		Assert.False(WarManager.manager().getDisableProduceUnit);
	}

	// ---- 5. WarModeSelect ----

	[Theory]
	[InlineData("btn_Normal", 0, 4)]
	[InlineData("btn_Hard", 1, 5)]
	public void Job05_WarModeSelect_NewCampaign(string button, int level, int fleets)
	{
		// Every value set here is dirty state that starting a new campaign must clear or restore.
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().getEnemyScore = 500;
		Globals.GetInstance().GetDataTanks().Add(Tank(8));
		WarManager.manager().setTurnNumber = 9;
		WarManager.manager().disableProduceUnit();
		GameStageLevel.GetInstance().getTankUnlock()[8] = true;
		Button("WarSelect/button_select/btn_Normal", -1, 0);
		Button("WarSelect/button_select/btn_Hard", 1, 0);
		TestScene.Make("WarModeSelect", typeof(WarModeSelect));
		Engine.Step();
		TestScene.Tap(GameObject.Find("WarSelect/button_select/" + button));

		Assert.Equal(level, Globals.GetInstance().WarLevel);
		Assert.Equal(fleets, WarManager.manager().GameWapMap().getEnemiesList().Count);
		Assert.True(WarManager.manager().isPlayerTurnState);
		Assert.Equal(1, WarManager.manager().getTurnNumber);
		Assert.Equal(0, Globals.GetInstance().getEnemyScore);
		Assert.Empty(Globals.GetInstance().GetDataTanks());
		Assert.Equal(300, Globals.GetInstance().GetResources);
		Assert.False(WarManager.manager().getDisableProduceUnit);
		// Only the first four tanks start unlocked, and the unlock left over from before is
		// cleared.
		Assert.Equal(new[] { true, true, true, true, false }, GameStageLevel.GetInstance().getTankUnlock()[0..5]);
		Assert.False(GameStageLevel.GetInstance().getTankUnlock()[8]);
	}

	[Fact]
	public void WarModeSelect_LockedButton_Ignored()
	{
		Button("WarSelect/button_select/btn_Normal", -1, 0);
		GameObject hard = Button("WarSelect/button_select/btn_Hard", 1, 0);
		hard.GetComponent<ButtonUI>().LockButton = true;
		TestScene.Make("WarModeSelect", typeof(WarModeSelect));
		Engine.Step();
		TestScene.Tap(hard);
		Assert.Null(WarManager.manager().GameWapMap());
	}

	// ---- 6. WarMode ----

	[Fact]
	public void Job06_WarMode_MoveAfterConfirm_EnemyTurnStepsFleets_NextTurn()
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		int funds = Globals.GetInstance().GetResources;
		MapScreen();
		EndBanner();
		Transform guide = GameObject.Find("BattleArea/Grid_guide").transform;
		// At the start the guide shows cell 3x3 but not 3x2, so only shown cells are valid moves.
		Assert.Equal(Vector3.one, guide.Find("3x3").localScale);
		Assert.Equal(Vector3.zero, guide.Find("3x2").localScale);

		// A tap on an unshown cell opens no confirmation. A tap on a shown one does, "no" closes
		// it, and "yes" moves the mothership.
		Tap(Cell(3, 2));
		Assert.Equal(Vector3.zero, Confirm().transform.localScale);
		Tap(Cell(3, 3));
		Assert.Equal(Vector3.one, Confirm().transform.localScale);
		TestScene.Tap(Confirm("btn_no"));
		Assert.Equal(Vector3.zero, Confirm().transform.localScale);
		Tap(Cell(3, 3));
		TestScene.Tap(Confirm("btn_yes"));
		Assert.Equal(new Vector2(3, 3), map.matherShipPosition);
		// The y value is compared to three decimal places.
		Assert.Equal(Cell(3, 3).y, GameObject.Find("BattleArea/MotherShip").transform.position.y, 3);
		Assert.StartsWith("te_", GameObject.Find("animation").GetComponent<Animator>().playing);

		EndBanner();
		// After the move the enemy turn runs. Each fleet advances one row, from 1x0, 2x1 and 5x1
		// to 1x1, 2x2 and 5x2, and the next turn then adds Constant.INCREASE_ON_COUNT_TURN to the
		// funds.
		Engine.Step(4 * 101);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[1, 1]);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[2, 2]);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[5, 2]);
		Assert.NotNull(GameObject.Find("BattleArea/Enemies/2x2"));
		Assert.Equal(4, map.getEnemiesList().Count);
		Assert.Equal(2, WarManager.manager().getTurnNumber);
		Assert.Equal(2, GameObject.Find("TurnText").GetComponent<TextNumberUI>().TextNumber);
		Assert.Equal(funds + Constant.INCREASE_ON_COUNT_TURN, Globals.GetInstance().GetResources);
		Assert.StartsWith("tp_", GameObject.Find("animation").GetComponent<Animator>().playing);
	}

	[Fact]
	public void WarMode_MoveOntoEnemy_StartsBattle()
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		// From 2x3 the tap on 2x1 targets the fleet in slot 2. Confirming it loads the battle with
		// that slot's AI path and a map taken from the war map list.
		map.matherShipPosition = new Vector2(2, 3);
		MapScreen();
		EndBanner();
		Tap(Cell(2, 1));
		TestScene.Tap(Confirm("btn_yes"));

		Assert.Equal("WarGamePlay", Application.loadedLevelName);
		Assert.Equal(new Vector2(2, 1), WarManager.manager().CurrentUnit);
		Assert.Equal(2, WarManager.manager().EnemyIndex);
		Assert.Equal("aiwn3", CreateEnemy.AIPath);
		Assert.Contains(MapScript.MapPath, ((TextAsset)Resources.Load(Constant.WARMAPLIST_PATH)).text.Split('\n'));
		Assert.True(WarManager.manager().isEnemyTurnState);
		Assert.Equal(GameState.GAME_START, Globals.GetInstance().onState);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WarMode_OnBase_RepairOfferedOnlyWhenTanksHurt(bool hurt)
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		map.matherShipPosition = new Vector2(2, 6);
		GameTankData tank = Tank(hurt ? 3 : 8);
		Globals.GetInstance().GetDataTanks().Add(tank);
		MapScreen();
		EndBanner();
		// The repair offer at base 2x6 appears only when a tank is below full hit points.
		Assert.Equal(hurt ? Vector3.one : Vector3.zero, Confirm().transform.localScale);
		if (!hurt)
			return;

		TestScene.Tap(Confirm("btn_yes"));
		Assert.Equal(8, tank.TankHitPoint);
		Assert.Equal(Vector3.zero, Confirm().transform.localScale);
		Assert.StartsWith("te_", GameObject.Find("animation").GetComponent<Animator>().playing);
	}

	[Fact]
	public void WarMode_PauseDuringRepairOffer_OfferBackAfterContinue()
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		map.matherShipPosition = new Vector2(2, 6);
		GameTankData tank = Tank(3);
		Globals.GetInstance().GetDataTanks().Add(tank);
		MapScreen();
		EndBanner();
		// Pausing hides the offer. After unpausing, a tap on the board brings the offer back.
		TestScene.Tap(GameObject.Find("PauseButton"));
		Assert.Equal(Vector3.zero, Confirm().transform.localScale);
		Globals.GetInstance().onState = GameState.GAME_UNPAUSE;
		Engine.Step();

		Tap(Cell(5, 5));
		Assert.Equal(Vector3.one, Confirm().transform.localScale);
		TestScene.Tap(Confirm("btn_yes"));
		Assert.Equal(8, tank.TankHitPoint);
	}

	[Theory]
	[InlineData(6, false, 5)]
	[InlineData(7, true, 4)]
	public void WarMode_TurnStart_ExtraFleetOnTurn6_TopUpBelowFour(int turn, bool oneBeaten, int fleets)
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		WarManager.manager().setTurnNumber = turn;
		// Destroying the fleet at 5x1 leaves three, which the turn start tops back up to four.
		// With no fleet beaten, turn 6 adds a fifth.
		if (oneBeaten)
		{
			WarManager.manager().CurrentUnit = new Vector2(5, 1);
			WarManager.manager().DestroyEnemy();
		}
		MapScreen();
		Assert.Equal(fleets, GameObject.Find("BattleArea/Enemies").transform.childCount);
		Assert.Equal(fleets, map.getEnemiesList().Count);
	}

	[Fact]
	public void WarMode_Pause_NotDuringBanner_HaltsEnemyTurn()
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		MapScreen();
		GameObject pause = GameObject.Find("PauseButton");
		// A pause tap while the first banner is up is ignored, and the state stays IDLE.
		TestScene.Tap(pause);
		Assert.Equal(GameState.IDLE, Globals.GetInstance().onState);
		EndBanner();
		Tap(Cell(3, 6));
		TestScene.Tap(Confirm("btn_yes"));
		EndBanner();

		TestScene.Tap(pause);
		Assert.Equal(GameState.GAME_PAUSE, Globals.GetInstance().onState);
		Assert.Equal(Vector3.one, GameObject.Find("PauseGame").transform.localScale);
		// While paused during the enemy turn, the fleet at 1x0 has not moved even after 500 steps.
		// After unpausing, it reaches 1x1 and the state returns to IDLE.
		Engine.Step(500);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[1, 0]);

		Globals.GetInstance().onState = GameState.GAME_UNPAUSE;
		Engine.Step(101);
		Assert.Equal(GameState.IDLE, Globals.GetInstance().onState);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[1, 1]);
	}

	[Fact]
	public void WarMode_FleetBesideLastCity_Fires_CityRuined_Lose()
	{
		WarMap map = Campaign(WarMap.WAR_NORMAL);
		int[,] cells = map.getMapList();
		// Only city 3x7 is left standing, with 1 HP. A fleet is moved from 1x0 to 2x7, next to it,
		// and the enemy turn starts right away.
		cells[2, 6] = cells[5, 6] = cells[1, 7] = cells[4, 7] = cells[6, 7] = WarMap.IS_EMPTY;
		map.setNearestTarget(new Vector2(1, 0), new Vector2(2, 7));
		map.setBaseAndCityHP("3x7", 1);
		WarManager.manager().setStartEnemyTurnState();
		MapScreen();
		EndBanner();
		Engine.Step(85);

		Transform bullets = GameObject.Find("BattleArea/Bullets").transform;
		Assert.Equal(3, bullets.childCount);
		Assert.Equal("3x7", bullets.GetChild(0).GetComponent<WarEnemyBullet>().targetUnit.name);
		Assert.Equal(WarMap.IS_ENEMY, cells[2, 7]);

		// The hit is delivered by sending the trigger message by hand, with the city's own
		// collider.
		bullets.GetChild(0).gameObject.SendMessage("OnTriggerEnter2D", GameObject.Find("BattleArea/Units/3x7").GetComponent<Collider2D>());
		Engine.Step();
		Assert.Equal(GameState.GAME_LOSE, Globals.GetInstance().onState);
		Assert.Equal(new[] { "city_3x7" }, map.BasesAndCitiesRuin());
		Engine.Step(125);
		Assert.Equal("Lose", Application.loadedLevelName);
		Assert.StartsWith("moji_lose_", GameObject.Find("TextAnimation").GetComponent<Animator>().playing);
	}
}
