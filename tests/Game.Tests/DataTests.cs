/*
 * Checks the loaders behind a battle: the map builder and its block naming, enemy spawning for
 * arcade and war, the stage lists, localized text, the sprite-name fallback, path files and grid
 * conversion. Statics the scripts keep (MapPath, AIPath) and the culture are put back in Dispose,
 * which xUnit calls after each test on its own instance. CommaDevice switches to a culture with a
 * comma decimal separator, so data parsing is checked against a device setting that would break
 * culture-bound float parsing. Expected cell values follow the 32-column grid, so cell k is column
 * k % 32 and row k / 32.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests : GameTest, IDisposable
{
	/// <summary>
	/// Captured when the test instance is created and restored in Dispose, so a test that calls
	/// CommaDevice cannot change the culture seen by later tests.
	/// </summary>
	readonly CultureInfo m_culture = CultureInfo.CurrentCulture;

	// The paths the scripts keep in statics outlive a test; back to their defaults.
	public void Dispose()
	{
		MapScript.MapPath = string.Empty;
		CreateEnemy.AIPath = string.Empty;
		CultureInfo.CurrentCulture = m_culture;
	}

	/// <summary>A device whose decimal separator is a comma.</summary>
	static void CommaDevice()
	{
		// de-DE writes decimals with a comma, so "-1.52" read with the current culture would not
		// give -1.52.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
	}

	/// <summary>BattleArea/Map as the scene holds it: MapScript with its sprite tables set before Awake.</summary>
	static MapScript Map(string map, string[] names, Sprite[] sprites, Sprite destroyed)
	{
		// The object is inactive while the tables and MapPath are set. Awake then runs only at
		// SetActive(true), after everything it reads is in place.
		GameObject go = TestScene.Make("BattleArea/Map");
		go.SetActive(false);
		MapScript ms = go.AddComponent<MapScript>();
		ms.BlockName = names;
		ms.BlockSprite = sprites;
		ms.BlockDestroySprite = destroyed;
		MapScript.MapPath = map;
		go.SetActive(true);
		return ms;
	}

	static GameObject Block(string name)
	{
		// A block prefab needs a renderer for the sprite and a collider that destroy is expected
		// to switch off.
		GameObject block = new GameObject(name);
		block.AddComponent<SpriteRenderer>();
		block.AddComponent<BoxCollider2D>();
		return block;
	}

	[Fact]
	public void Job10_MapScript_BuildsListedMapAndRenamesNeighboursOnDestroy()
	{
		Engine.RegisterPrefab("Object/Block/block_u", Block("block_u"));
		Engine.RegisterPrefab("Object/Block/block_d", Block("block_d"));
		string[] names = { "block_u_d", "block_u_r", "block_u_l", "block_d_ur", "block_d_ul" };
		Sprite[] sprites = Array.ConvertAll(names, n => new Sprite { name = n });
		Sprite wreck = new Sprite();
		TestScene.Make("BattleArea/MapDestroy");
		MapScript map = Map(GameMaps.GetInstance().gameMode(0), names, sprites, wreck);

		// mapp1: rows 24 and 25 are walls with gaps at columns 6-9 and 22-25.
		Assert.Equal(48, map.transform.childCount);
		// The grid is 32 columns by 55 rows, which is 1760 cells.
		Assert.Equal(32 * 55, map.BlockHPList.Length);
		// Cell 780 (row 24, column 12) is a wall with 100 HP; cell 748 just above it is open and
		// holds -1.
		Assert.Equal(100f, map.BlockHPList[24 * 32 + 12]);
		Assert.Equal(-1f, map.BlockHPList[23 * 32 + 12]);
		Assert.Equal(16 * 18, map.AIPositionList.Count);
		Assert.Equal(12, map.AICheckPositionUnit.FindAll(x => x).Count);
		// Names come from the neighbours. Cell 768 (column 0 of row 24) is "block_u_l", and an
		// inner wall cell of row 24 is just "block_u".
		Assert.Equal("block_u_l", map.setBlock(24 * 32));
		Assert.Equal("block_d_l", map.setBlock(25 * 32 + 10));
		Assert.Equal("block_u", map.setBlock(24 * 32 + 12));

		// Destroying 780 moves a wreck named block780 into MapDestroy, clears the cell to "0" and
		// renames the four wall cells next to it.
		map.destroy(24 * 32 + 12);

		Assert.Equal("0", map.mapValue.blockValueList[24 * 32 + 12]);
		Assert.Null(map.getBLockAt(24 * 32 + 12));
		Transform wrecked = GameObject.Find("BattleArea/MapDestroy/block780").transform;
		Assert.Same(wreck, wrecked.GetComponent<SpriteRenderer>().sprite);
		Assert.False(wrecked.GetComponent<Collider2D>().enabled);
		Assert.Equal("block_u_d", map.getBLockAt(25 * 32 + 12).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("block_u_r", map.getBLockAt(24 * 32 + 11).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("block_u_l", map.getBLockAt(24 * 32 + 13).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("block_d_ur", map.getBLockAt(25 * 32 + 11).GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("block_d_ul", map.getBLockAt(25 * 32 + 13).GetComponent<SpriteRenderer>().sprite.name);
	}

	static void RegisterEnemies()
	{
		// All seven enemy kinds a layout may name are registered, so any layout in the loop below
		// can spawn.
		foreach (string t in new[] { "Enemy_1", "Enemy_2", "Enemy_3", "Enemy_4", "Enemy_5", "Enemy_B6", "Enemy_B7" })
		{
			GameObject prefab = new GameObject(t);
			// Disabled: these tests read where the units are put, not what they do.
			prefab.AddComponent<AIScript>().enabled = false;
			Engine.RegisterPrefab("Object/AI/" + t, prefab);
		}
	}

	static int Cell(Vector3 p)
	{
		// Column plus row times the grid width, the same index as blockValueList.
		return ConvertPosition.toHorizontalGrid(p.x) + ConvertPosition.toVerticalGrid(p.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
	}

	[Fact]
	public void Job11_CreateEnemy_SpawnsEveryArcadeLayoutOnOpenCells()
	{
		CommaDevice();
		RegisterEnemies();
		Globals.GetInstance().GameMode = Globals.GAME_ARCADE_MODE;
		GameObject enemies = TestScene.Make("BattleArea/Enemies", typeof(CreateEnemy));
		// gameMode(1, 1) is expected to be aie2, per the comment below.
		CreateEnemy.AIPath = GameAI.GetInstance().gameMode(1, 1);
		Engine.Step();

		// aie2 holds one enemy of each of the five types; types 3 and 4 follow their paths.
		Assert.Equal(5, enemies.transform.childCount);
		AIScript path3 = enemies.transform.GetChild(2).GetComponent<AIScript>();
		Assert.Equal("Enemy_3(Clone)", path3.name);
		Assert.Equal("path1", path3.AIPathFile);
		// Floats parsed under the comma culture must still give -0.08 and 3.84.
		Assert.Equal(new Vector3(-0.08f, 3.84f, 0), path3.transform.localPosition);
		Assert.Equal("null", enemies.transform.GetChild(0).GetComponent<AIScript>().AIPathFile);

		// Every arcade layout puts its enemies on open cells of the map of the same stage.
		for (int mode = 0; mode < 5; mode++)
		{
			for (int stage = 0; stage < 2; stage++)
			{
				GenerateMap map = new GenerateMap("Data/Maps/" + GameMaps.GetInstance().gameMode(mode, stage));
				CreateEnemy.AIPath = GameAI.GetInstance().gameMode(mode, stage);
				foreach (Transform e in enemies.transform)
					UnityEngine.Object.Destroy(e.gameObject);
				// Destroy takes effect at the end of a frame, so one step clears the old enemies
				// and spawner before a fresh CreateEnemy reads the new AIPath.
				UnityEngine.Object.Destroy(enemies.GetComponent<CreateEnemy>());
				Engine.Step();
				enemies.AddComponent<CreateEnemy>();
				Engine.Step();
				Assert.NotEqual(0, enemies.transform.childCount);
				foreach (Transform e in enemies.transform)
					Assert.Equal("0", map.blockValueList[Cell(e.localPosition)]);
			}
		}
	}

	[Fact]
	public void Job11_CreateEnemy_WarSkipsDestroyedAndPlacesOnFreeCells()
	{
		RegisterEnemies();
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().WarLevel = WarMap.WAR_NORMAL;
		// With EnemyIndex 6 on the normal war level, the spawner is expected to pick aiwn7.
		WarManager.manager().EnemyIndex = 6;
		WarManager.manager().addWarAIDestroy("Enemy_1");
		MapScript map = Map(Constant.MAP_DEFULT, new string[0], new Sprite[0], null);
		// A copy taken before spawning, so each enemy's group can be shown to have been free.
		List<bool> before = new List<bool>(map.AICheckPositionUnit);
		GameObject enemies = TestScene.Make("BattleArea/Enemies", typeof(CreateEnemy));
		CreateEnemy.AIPath = WarManager.manager().getWarAI();
		Engine.Step();

		// aiwn7, the last normal fleet, holds the boss and one Enemy_1, which was destroyed before.
		Assert.Equal("aiwn7", CreateEnemy.AIPath);
		Assert.Equal(5, enemies.transform.childCount);
		Assert.NotNull(enemies.transform.Find("Enemy_B6"));
		Assert.Null(enemies.transform.Find("Enemy_1"));
		Assert.Equal("path3", enemies.transform.Find("Enemy_B6").GetComponent<AIScript>().AIPathFile);
		HashSet<int> taken = new HashSet<int>();
		foreach (Transform e in enemies.transform)
		{
			// Spawn points are a group's position shifted right and down by two thirds of the grid
			// area, and this finds the group back from an enemy's position.
			float offset = 2 * Constant.BATTLEAREA_GRID_AREA / 3.0f;
			int group = map.AIPositionList.FindIndex(p => Mathf.Abs(p.x + offset - e.localPosition.x) < 0.001f && Mathf.Abs(p.y - offset - e.localPosition.y) < 0.001f);
			Assert.True(group >= 0);
			Assert.False(before[group]);
			Assert.True(map.AICheckPositionUnit[group]);
			// Add returns false on a repeat, which would mean two enemies share a group.
			Assert.True(taken.Add(group));
		}
	}

	[Fact]
	public void Job31_GameMapsGameAI_TwoStagesPerDifficultyThenStageClear()
	{
		// The lists as a text file usually ends: with a newline.
		string root = Engine.ResourcesRoot;
		// A temporary resources folder per process holds copies of both lists, each with a
		// trailing newline added, so a final empty line must not count as a stage.
		Engine.ResourcesRoot = Path.Combine(Path.GetTempPath(), "game-tests-lists-" + Environment.ProcessId);
		try
		{
			Directory.CreateDirectory(Path.Combine(Engine.ResourcesRoot, "Data"));
			foreach (string list in new[] { Constant.MAPLIST_PATH, Constant.AILIST_PATH })
			{
				File.WriteAllText(Path.Combine(Engine.ResourcesRoot, list + ".txt"), File.ReadAllText(Path.Combine(root, list + ".txt")) + "\n");
			}
			// The singletons read their lists now, while the root points at the copies; the
			// finally block restores the real root.
			GameMaps.GetInstance();
			GameAI.GetInstance();
		}
		finally
		{
			Engine.ResourcesRoot = root;
		}

		string[] modes = { "p", "e", "n", "h", "v" };
		for (int mode = 0; mode < 5; mode++)
		{
			Assert.Equal("map" + modes[mode] + "1", GameMaps.GetInstance().gameMode(mode));
			Assert.Equal("ai" + modes[mode] + "1", GameAI.GetInstance().gameMode(mode));
			GameMaps.GetInstance().StageClear();
			GameAI.GetInstance().StageClear();
			Assert.Equal("map" + modes[mode] + "2", GameMaps.GetInstance().NextStage());
			Assert.Equal("ai" + modes[mode] + "2", GameAI.GetInstance().NextStage());
			GameMaps.GetInstance().StageClear();
			GameAI.GetInstance().StageClear();
			// After two clears each difficulty reports STAGE_CLEAR, and asking for stage index 2
			// directly does the same.
			Assert.Equal(GameStageLevel.STAGE_CLEAR, GameMaps.GetInstance().NextStage());
			Assert.Equal(GameStageLevel.STAGE_CLEAR, GameAI.GetInstance().NextStage());
			Assert.Equal(GameStageLevel.STAGE_CLEAR, GameMaps.GetInstance().gameMode(mode, 2));
		}
		// Every war battle map the list names is a full grid.
		foreach (string name in ((TextAsset)Resources.Load(Constant.WARMAPLIST_PATH)).text.Split('\n'))
			Assert.Equal(32 * 55, new GenerateMap("Data/Maps/" + name).blockValueList.Count);
	}

	/// <summary>
	/// Every one of these keys must give non-empty text in each language tried.
	/// </summary>
	static readonly string[] s_keys = {
		"RANK", "SCORE", "DATE", "STAGE", "CLEAR_BONUS", "FUNDS_GAINED", "NUMBER_ENEMIES_DEFEATED", "TOTAL",
		"CITIES_LEFT", "BASES_LEFT", "SAVE_COMPLETED", "LOCK_WARMODE_LINE1", "LOCK_WARMODE_LINE2",
		"UNLOCK_WARMODE_LINE1", "UNLOCK_WARMODE_LINE2", "UNLOCK_NORMAL", "UNLOCK_HARD", "UNLOCK_VERYHARD",
		"CANT_PRODUCE_LINE1", "CANT_PRODUCE_LINE2", "NEED_FUNDS_LINE1", "NEED_FUNDS_LINE2",
		"MANY_VESSEL_LINE1", "MANY_VESSEL_LINE2" };

	[Fact]
	public void Job33_GameText_EveryKeyInTheSystemLanguageEnglishOtherwise()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			string[] cultures = { "ja-JP", "en-US", "de-DE", "fr-FR", "es-ES", "ko-KR" };
			string[] languages = { "Japanese", "English", "German", "French", "Spanish", "English" };
			string[] totals = { "合計", "Total", "Gesamt", "Total", "Total", "Total" };
			string[] defeated = { "撃破数", "Enemies defeated", "Besiegte Feinde", "Ennemis vaincus", "Enemigos vencidos", "Enemies defeated" };
			for (int i = 0; i < cultures.Length; i++)
			{
				CultureInfo.CurrentUICulture = new CultureInfo(cultures[i]);
				// Rebuilt after each culture change so it reads the new UI culture; ko-KR has no
				// table here and is expected to fall back to English.
				GameText.create();
				Assert.Equal(languages[i], GameText.text().getLanguage());
				Assert.Equal(totals[i], GameText.text().getText("TOTAL"));
				Assert.Equal(defeated[i], GameText.text().getText("NUMBER_ENEMIES_DEFEATED"));
				foreach (string key in s_keys)
					Assert.NotEmpty(GameText.text().getText(key));
				// Tank info runs from index 0 to 13, and index 14 is expected to throw
				// KeyNotFoundException.
				for (int index = 0; index < 14; index++)
				{
					Assert.NotEmpty(GameText.text().getText("TANK_INFO_LINE1_" + index));
					Assert.NotEmpty(GameText.text().getText("TANK_INFO_LINE2_" + index));
				}
			}
			Assert.Throws<KeyNotFoundException>(() => GameText.text().getText("TANK_INFO_LINE1_14"));
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void Job33_TextUI_SpriteByNameWithFallback()
	{
		// Before any table is set, every lookup returns the ui_textNotFound sprite. A null entry
		// and a null key return that same instance.
		Sprite fallback = TextUI.GetInstance().getTextSpriteByName("clear_level1");
		Assert.Equal("ui_textNotFound", fallback.name);
		Sprite clear = new Sprite();
		TextUI.GetInstance().setTextSprites = new Dictionary<string, Sprite> { { "clear_level1", clear }, { "gone", null } };
		Assert.Same(clear, TextUI.GetInstance().getTextSpriteByName("clear_level1"));
		Assert.Same(fallback, TextUI.GetInstance().getTextSpriteByName("gone"));
		Assert.Same(fallback, TextUI.GetInstance().getTextSpriteByName(null));
	}

	[Fact]
	public void Job34_AIPathWarEnemyDestroyConvertPosition()
	{
		CommaDevice();
		AIPath path = new AIPath("path1");
		// path1 read under the comma culture: two normal points, with x -1.52 and y 2 then -1.5.
		Assert.Equal(new List<float> { -1.52f, -1.52f }, path.getPathNormalX);
		Assert.Equal(new List<float> { 2f, -1.5f }, path.getPathNormalY);
		Assert.Equal(new List<float> { -1.52f, 1.52f }, path.getPathLoopX);
		path.updateNormalIndex();
		Assert.False(path.checkNormalMax());
		// With two normal points, the second update reaches the maximum.
		path.updateNormalIndex();
		Assert.True(path.checkNormalMax());
		path.updateLoopIndex();
		Assert.Equal(1, path.getLoopIndex);
		// With two loop points, the loop index wraps from 1 back to 0.
		path.updateLoopIndex();
		Assert.Equal(0, path.getLoopIndex);

		// Uneven paths shift each point along a diagonal by at most 0.07.
		AIPath uneven = new AIPath("path1", true);
		for (int i = 0; i < 2; i++)
		{
			float dx = uneven.getPathNormalX[i] - path.getPathNormalX[i];
			// The x and y shifts of a point are equal, which keeps it on a diagonal, and stay
			// within ±0.07 (the bound is 0.0701 to allow float error).
			Assert.Equal(dx, uneven.getPathNormalY[i] - path.getPathNormalY[i], 4);
			Assert.InRange(dx, -0.0701f, 0.0701f);
		}

		// The names after {Destroy} are split on commas, so a trailing comma gives a final "" and
		// an empty list gives a single "".
		Assert.Equal(new[] { "Enemy_1", "Enemy_B6", "" }, new WarEnemyDestroy().getDestroyEnemies("{Path}aiwn7{Destroy}Enemy_1,Enemy_B6,"));
		Assert.Equal(new[] { "" }, new WarEnemyDestroy().getDestroyEnemies("{Path}aiwn1{Destroy}"));

		// Each cell centre of a map converts back to its own column and row.
		GenerateMap map = new GenerateMap("Data/Maps/" + Constant.MAP_DEFULT);
		for (int k = 0; k < map.blockValueList.Count; k++)
		{
			// Each cell centre converts back to column k % 32 and row k / 32, e.g. k 780 gives
			// column 12, row 24.
			Assert.Equal(k % 32, ConvertPosition.toHorizontalGrid(map.blockPosX[k]));
			Assert.Equal(k / 32, ConvertPosition.toVerticalGrid(map.blockPosY[k]));
		}
	}
}
