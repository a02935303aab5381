/*
 * Checks the state that Globals and GameSound keep across battles and scene changes. A won arcade
 * battle hands its surviving units to the next battle, and a restart from the pause menu rolls
 * resources, scores and roster back to the saveOldData snapshot. Battle music and effects follow
 * the saved volumes and stop on a win or on leaving. Helpers build the objects each script looks
 * up by path, and Engine.Step advances the game, with waits written as seconds times 60.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class GlobalsTests : GameTest
{
	/// <summary>A player unit as the battle scene holds it: TankScript and the parts its Start finds.</summary>
	static GameObject Unit(GameObject go, string tankName, bool isBase, int hp, int maxHp)
	{
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<LineRenderer>();
		// hp_bar is listed before "hp_bar/ui_hp" so that Find("hp_bar") already has a child to
		// return when ui_hp is parented.
		foreach (string part in new[] { "radius_texture", "focus_point", "hp_bar", "hp_bar/ui_hp" })
		{
			// The child takes its last path segment as its name, so "hp_bar/ui_hp" gives "ui_hp";
			// a name with no slash stays whole, because LastIndexOf returns -1.
			GameObject child = new GameObject(part.Substring(part.LastIndexOf('/') + 1));
			child.transform.parent = part.StartsWith("hp_bar/") ? go.transform.Find("hp_bar") : go.transform;
			child.AddComponent<SpriteRenderer>();
		}
		TankScript tank = go.AddComponent<TankScript>();
		tank.TankName = tankName;
		tank.isBaseTank = isBase;
		tank.TankHitPoint = hp;
		tank.TankMaxHitPoint = maxHp;
		tank.TankCost = 50;
		return go;
	}

	/// <summary>The objects MainScript and the units find in an arcade battle, with the base tank.</summary>
	static void Battle()
	{
		TestScene.Make("BattleArea", typeof(MainScript));
		GameObject map = TestScene.Make("BattleArea/Map");
		// MapScript's sprite tables come from the scene; without them Awake stops after reading
		// the map, which is all the units use.
		try { map.AddComponent<MapScript>(); } catch (TargetInvocationException) { }
		foreach (string path in new[] { "BattleArea/Enemies", "BattleArea/ResourceItems", "BattleArea/ProducePopup",
			"BattleArea/ProduceText", "BattleArea/Destroy_icon", "BattleArea/Images/stage_line", "PauseButton", "PauseGame" })
			TestScene.Make(path);
		foreach (string path in new[] { "BattleArea/Interface/pauseBG", "BattleArea/Images/stage_name", "BattleArea/Images/mode_name" })
			TestScene.Make(path, typeof(SpriteRenderer));
		// MainScript only sets the numbers; drawing the digits needs sprite sheets the test leaves out.
		TestScene.Make("BattleArea/ResouresText", typeof(TextNumberUI)).GetComponent<TextNumberUI>().enabled = false;
		TestScene.Make("BattleArea/Images/stage_number", typeof(TextNumberUI)).GetComponent<TextNumberUI>().enabled = false;
		TestScene.Make("TextAnimation", typeof(Animator));
		// The base tank is flagged isBase, and the first test expects only the non-base unit to be
		// carried.
		Unit(TestScene.Make("BattleArea/Tanks/BaseTank"), "BaseTank", true, 100, 100);
	}

	[Fact]
	public void Job35_Globals_WonBattleCarriesItsUnitsToTheNextBattle()
	{
		// No enemy is placed under BattleArea/Enemies, so once the start delay has run the battle
		// is expected to end as a win and load "Result".
		Battle();
		Unit(TestScene.Make("BattleArea/Tanks/uTank0"), "Tank01", false, 30, 60);
		Globals.GetInstance().onState = GameState.IDLE;

		// The start delay in seconds at 60 steps each, plus two steps of margin.
		Engine.Step(Constant.GAME_START_IN_SECOND * 60 + 2);

		Assert.Equal("Result", Application.loadedLevelName);
		Assert.Equal(GameState.GAME_START, Globals.GetInstance().onState);
		// The live list is emptied, and only the damaged non-base unit is carried, with 30 of its
		// 60 HP.
		Assert.Empty(Globals.GetInstance().GetCurrentTanks());
		GameTankData carried = Assert.Single(Globals.GetInstance().GetDataTanks());
		Assert.Equal(new object[] { "Tank01", 30, 60 }, new object[] { carried.TankName, carried.TankHitPoint, carried.TankMaxHitpoint });

		// The prefab is named "null" and has 1 of 1 HP, so the checks below show that the spawned
		// unit takes its name and HP from the carried data, not from the prefab.
		GameObject prefab = Unit(new GameObject("Tank01"), "null", false, 1, 1);
		Engine.RegisterPrefab("Object/Tanks/Tank01", prefab);
		TestScene.Make("InputUI", typeof(InputUI));
		Battle();
		Engine.Step(2);

		TankScript unit = GameObject.Find("BattleArea/Tanks/uTank0").GetComponent<TankScript>();
		Assert.Equal("Tank01", unit.TankName);
		// An arcade battle sends carried units back in at full HP.
		Assert.Equal(60, unit.TankHitPoint);
		// Two units: the base tank of the new battle and the one carried back in.
		Assert.Equal(2, Globals.GetInstance().GetCurrentTanks().Count);
	}

	/// <summary>The arcade pause popup with its buttons and confirm, during a battle in "GamePlay".</summary>
	static GameObject PauseMenu()
	{
		Application.loadedLevelName = "GamePlay";
		GameObject popup = TestScene.Make("PauseGame", typeof(PausePupup));
		// y is lowered before each use, giving 1.2, 0.4, -0.4, -1.2 and -2.0, so no two buttons
		// overlap and each tap hits one of them.
		float y = 2f;
		foreach (string path in new[] { "btn_Continue", "btn_MainMenu", "btn_Restart", "confirm/btn_yes", "confirm/btn_no" })
		{
			GameObject button = TestScene.Make("PauseGame/" + path, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ButtonUI));
			button.transform.position = new Vector3(0, y -= 0.8f, 0);
		}
		return popup;
	}

	/// <summary>
	/// Returns the first AudioSource on GameSound whose clip has the given name, or null when none
	/// has it.
	/// </summary>
	static AudioSource Sound(string clip)
	{
		foreach (AudioSource source in GameObject.Find("GameSound").GetComponents<AudioSource>())
		{
			if (source.clip.name == clip)
				return source;
		}
		return null;
	}

	[Fact]
	public void Job35_Globals_RestartPutsTheStageStartBackEachTime()
	{
		Globals g = Globals.GetInstance();
		// The stage-start snapshot: 150 resources, resource score 20, enemy score 40 and one
		// Tank01.
		g.SetResources = 150;
		g.IncreaseResourceScore(20);
		g.IncreaseEnemyScore(40);
		g.GetDataTanks().Add(new GameTankData("Tank01", "Tank01", 50, 60, 60, 2, 10, 5, 14));
		g.saveOldData();

		// Two rounds show that the snapshot is still whole after one restart has used it.
		for (int attempt = 0; attempt < 2; attempt++)
		{
			// Changes made after the snapshot, which the restart has to undo.
			g.IncreaseResources(30);
			g.IncreaseEnemyScore(10);
			g.GetDataTanks().Add(new GameTankData("Tank02", "Tank02", 80, 90, 90, 1, 20, 8, 21));
			TestScene.Make("InputUI", typeof(InputUI));
			PauseMenu();
			// One step lets the popup and its buttons start before they are tapped.
			Engine.Step();
			TestScene.Tap(GameObject.Find("PauseGame/btn_Restart"));
			TestScene.Tap(GameObject.Find("PauseGame/confirm/btn_yes"));

			Assert.Null(GameObject.Find("PauseGame"));
			Assert.Equal(new[] { 150, 20, 40 }, new[] { g.GetResources, g.getResourceScore, g.getEnemyScore });
			// PausePupup empties the roster before the restart, so the snapshot must not be that list.
			Assert.Equal("Tank01", Assert.Single(g.GetDataTanks()).TankName);
		}
	}

	[Fact]
	public void Job36_GameSound_BattleMusicLoopsFromSavedVolumeUntilTheWin()
	{
		GameSave.Manager().data.soundBGM = 0.5f;
		GameSave.Manager().data.soundEFX = 0.25f;
		Battle();
		// One enemy at (3, 3) keeps the battle going until it is destroyed below.
		TestScene.Make("BattleArea/Enemies/Enemy0").transform.position = new Vector3(3, 3, 0);
		Globals.GetInstance().onState = GameState.IDLE;
		Engine.Step();
		GameSound.StartSFX("DestoryUnit", false);

		AudioSource music = Sound("AbyssMasterA");
		Assert.True(GameSound.IsPlayingBGM("AbyssMasterA"));
		// The music loops at soundBGM, 0.5.
		Assert.Equal(new object[] { true, 0.5f }, new object[] { music.loop, music.volume });

		Object.Destroy(GameObject.Find("BattleArea/Enemies/Enemy0"));
		// With the last enemy gone, three steps are enough for the win.
		Engine.Step(3);

		Assert.Equal(GameState.GAME_WIN, Globals.GetInstance().onState);
		Assert.False(GameSound.IsPlayingBGM("AbyssMasterA"));
		// A won battle leaves the effects sounding under the jingle.
		Assert.True(Sound("Win").isPlaying && Sound("DestoryUnit").isPlaying);
		// The win jingle plays at soundEFX, 0.25, not at the music volume.
		Assert.Equal(0.25f, Sound("Win").volume);
	}

	[Fact]
	public void Job36_GameSound_LeavingFromThePauseMenuSilencesEverything()
	{
		// Music and an effect are started directly, with no battle scene behind the pause menu.
		GameSound.StartBGM("AbyssMasterA");
		GameSound.StartSFX("DestoryUnit", false);
		PauseMenu();
		Engine.Step();
		TestScene.Tap(GameObject.Find("PauseGame/btn_MainMenu"));
		TestScene.Tap(GameObject.Find("PauseGame/confirm/btn_yes"));

		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(GameSound.IsPlayingBGM("AbyssMasterA"));
		Assert.False(Sound("DestoryUnit").isPlaying);
		// With the music and the effect stopped, the "Active" clip is still expected to be
		// playing.
		Assert.True(Sound("Active").isPlaying);
	}
}
