// Jobs 18-20: the Result and Lose screens and the leaderboard (HighScore + HighScoreObject).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the objects a screen script looks up by name and sets Globals, GameMaps, GameAI
/// or WarManager as a finished battle would leave them. It then taps through the screens and checks
/// scenes, lines, ranks and the roster.
/// </summary>
public class ResultTests : GameTest
{
	/// <summary>
	/// The colour the asserts expect on the newly ranked leaderboard row.
	/// </summary>
	static readonly Color Red = new Color(1, 0, 0);

	// ---- scene pieces --------------------------------------------------------------------------

	static GameObject Prefab(string path, params System.Type[] components)
	{
		// The prefab takes the last path segment as its name but is registered under the full
		// path.
		GameObject p = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		foreach (System.Type c in components)
			p.AddComponent(c);
		Engine.RegisterPrefab(path, p);
		return p;
	}

	/// <summary>The leaderboard page "Rank" (started before the plate, as its rows are rewritten in the plate's Start).</summary>
	static void RankPage()
	{
		// Prefabs the leaderboard page needs when it builds its rows.
		Prefab("Text/Arial2", typeof(MeshRenderer), typeof(TextMesh));
		Prefab("Object/Resources/blue_resource", typeof(SpriteRenderer));
		TestScene.Make("Rank", typeof(HighScoreObject));
		TestScene.Make("Rank/text_number");
		TestScene.Make("Rank/text_score");
		TestScene.Make("Rank/text_date");
	}

	static GameObject Button(string path, float x, float y)
	{
		GameObject b = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ButtonUI));
		b.transform.localPosition = new Vector3(x, y, 0);
		b.GetComponent<ButtonUI>().LockButton = false;
		return b;
	}

	/// <summary>The Result or Lose scene: leaderboard, score lines, and the plate with its buttons and confirm.</summary>
	static GameObject Plate(System.Type screen, params string[] buttons)
	{
		RankPage();
		for (int i = 1; i <= 4; i++)
		{
			TestScene.Make("Text/line" + i + "_text", typeof(MeshRenderer), typeof(TextMesh));
			TestScene.Make("Text/line" + i + "_number", typeof(MeshRenderer), typeof(TextMesh));
		}
		TestScene.Make("Image_clear", typeof(SpriteRenderer));
		TestScene.Make("Text_lock/_textinfo/line1", typeof(MeshRenderer), typeof(TextMesh));
		// Buttons sit 3 units apart at y = -2 from x = -3, so two buttons give -3 and 0 and three
		// give -3, 0 and 3, all clear of TapEmpty's (-4, 2.5).
		for (int i = 0; i < buttons.Length; i++)
			Button(screen.Name + "/" + buttons[i], i * 3 - 3, -2);
		// The confirm starts at zero scale; the asserts read scale one as shown and zero as
		// hidden.
		TestScene.Make(screen.Name + "/confirm").transform.localScale = Vector3.zero;
		Button(screen.Name + "/confirm/btn_yes", -1, -1);
		Button(screen.Name + "/confirm/btn_no", 1, -1);
		// The screen script is added last, once every child it looks up exists.
		return TestScene.Make(screen.Name, screen);
	}

	static void SetScores()
	{
		Globals g = Globals.GetInstance();
		// 300 + 200 + 150 = 650, the total the stage results expect.
		g.getEnemyScore = 300;
		g.getResourceScore = 200;
		g.SetResources = 150;
		g.GetDataTanks().Add(new GameTankData("tank", "tank", 10, 5, 10, 1, 1, 1, 1));
	}

	/// <summary>Arcade at a difficulty, a stage just cleared; the last one of the mode when <paramref name="last"/>.</summary>
	static void Arcade(int mode, bool last)
	{
		SetScores();
		Globals.GetInstance().Level = mode;
		GameStageLevel.GetInstance().currentMode = mode;
		// Maps and AI are put on the same mode and stage and then cleared; last picks stage 99 in
		// place of 0, which the tests treat as the mode's final stage.
		GameMaps.GetInstance().gameMode(mode, last ? 99 : 0);
		GameMaps.GetInstance().StageClear();
		GameAI.GetInstance().gameMode(mode, last ? 99 : 0);
		GameAI.GetInstance().StageClear();
	}

	static void War(int level, bool boss)
	{
		SetScores();
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().WarLevel = level;
		WarManager.manager().CreateWarMap();
		WarManager.manager().setTurnNumber = 7;
		// The normal war win expects this unit's cell, (1, 0), to be emptied.
		WarManager.manager().CurrentUnit = new Vector2(1, 0);
		WarManager.manager().WarBossStage = boss;
	}

	static string Line(string name)
	{
		return GameObject.Find("Text/" + name).GetComponent<TextMesh>().text;
	}

	/// <summary>The leaderboard row showing the score, or null.</summary>
	static TextMesh Row(string score)
	{
		// Returns the first row of the score column whose text matches exactly.
		foreach (Transform t in GameObject.Find("Rank/text_score").transform)
		{
			if (t.GetComponent<TextMesh>().text == score)
				return t.GetComponent<TextMesh>();
		}
		return null;
	}

	static void TapEmpty()
	{
		// (-4, 2.5) is clear of every button these screens place, so this is a tap on empty space.
		Vector3 p = new Vector3(-4, 2.5f, 0);
		TestScene.Touch(p, TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(p, TouchPhase.Ended);
		Engine.Step();
	}

	static GameObject Btn(string path)
	{
		return GameObject.Find(path);
	}

	// ---- Result (job 18) -----------------------------------------------------------------------

	[Fact]
	public void Job18_Result_StageResultThenNextStage()
	{
		// Logs are captured to check for the skipped ad message.
		List<string> log = new List<string>();
		Application.RegisterLogCallback((m, s, t) => log.Add(m));
		Arcade(GameStageLevel.EASY, false);
		// The next stage's map and AI paths are read beforehand, to compare with what the tap
		// sets.
		string map = GameMaps.GetInstance().NextStage(), ai = GameAI.GetInstance().NextStage();
		Plate(typeof(Result), "btn_Save", "btn_NextStage", "btn_MainMenu");
		Engine.Step();

		Assert.Equal(GameText.text().getText("STAGE"), Line("line1_text"));
		// Stage 0 shows as "1", the total is 650, and the third line stays hidden.
		Assert.Equal("1", Line("line1_number"));
		Assert.Equal("650", Line("line2_number"));
		Assert.Equal(Vector3.zero, GameObject.Find("Text/line3_text").transform.localScale);

		// The first tap hides the score text and skips the level-complete ad; no rating is asked
		// in the middle of a mode.
		TapEmpty();
		Assert.Equal(Vector3.zero, GameObject.Find("Text").transform.localScale);
		Assert.Contains("Ad skipped: LevelComplete", log);
		Assert.False(PlayerPrefs.HasKey("AppRatingManager_Year"));

		// Next stage loads stage 1 with the paths read above and ranks nothing.
		TestScene.Tap(Btn("Result/btn_NextStage"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(1, Globals.GetInstance().Stage);
		Assert.Equal(map, MapScript.MapPath);
		Assert.Equal(ai, CreateEnemy.AIPath);
		Assert.False(PlayerPrefs.HasKey("RankArcadeEasy0"));
		Application.RegisterLogCallback(null);
	}

	[Fact]
	public void Result_SaveLocksButtonsDuringNotice_MainMenuBehindConfirm()
	{
		Arcade(GameStageLevel.EASY, false);
		Plate(typeof(Result), "btn_Save", "btn_NextStage", "btn_MainMenu");
		Engine.Step();
		TapEmpty();

		// Save stores stage 1 and shows the notice, which locks the buttons, so the two taps below
		// do nothing.
		TestScene.Tap(Btn("Result/btn_Save"));
		Assert.Equal(1, PlayerPrefs.GetInt("_GameStage"));
		Assert.Equal(Vector3.one, GameObject.Find("Text_lock").transform.localScale);
		Assert.True(Btn("Result/btn_MainMenu").GetComponent<ButtonUI>().LockButton);
		TestScene.Tap(Btn("Result/btn_NextStage"));
		TestScene.Tap(Btn("Result/btn_MainMenu"));
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(Vector3.zero, GameObject.Find("Result/confirm").transform.localScale);
		// 250 steps outlast the notice: the other buttons unlock but save stays locked, so a stage
		// is saved only once.
		Engine.Step(250);
		Assert.Equal(Vector3.zero, GameObject.Find("Text_lock").transform.localScale);
		Assert.False(Btn("Result/btn_MainMenu").GetComponent<ButtonUI>().LockButton);
		Assert.False(Btn("Result/btn_NextStage").GetComponent<ButtonUI>().LockButton);
		Assert.True(Btn("Result/btn_Save").GetComponent<ButtonUI>().LockButton);

		// Main menu goes through the confirm: no hides it and stays, and yes loads the menu and
		// empties the roster.
		TestScene.Tap(Btn("Result/btn_MainMenu"));
		Assert.Equal(Vector3.one, GameObject.Find("Result/confirm").transform.localScale);
		TestScene.Tap(Btn("Result/confirm/btn_no"));
		Assert.Equal(Vector3.zero, GameObject.Find("Result/confirm").transform.localScale);
		Assert.Equal("", Application.loadedLevelName);

		TestScene.Tap(Btn("Result/btn_MainMenu"));
		TestScene.Tap(Btn("Result/confirm/btn_yes"));
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Globals.GetInstance().GetDataTanks());
	}

	[Fact]
	public void Result_FinalClear_RanksShowsLeaderboardUnlocksNextModeAndAsksRating()
	{
		Arcade(GameStageLevel.EASY, true);
		Plate(typeof(Result), "btn_Save", "btn_NextStage", "btn_MainMenu");
		Engine.Step();

		// The final stage shows the clear bonus, a total of 10650, which is 10000 more than a
		// stage result. It is stored as the top easy rank with its point flag, and a rating prompt
		// is recorded.
		Assert.Equal(GameText.text().getText("CLEAR_BONUS"), Line("line1_text"));
		Assert.Equal("10650", Line("line4_number"));
		Assert.Equal(10650, PlayerPrefs.GetInt("RankArcadeEasy0"));
		Assert.Equal(1, PlayerPrefs.GetInt("pointRankArcadeEasy0"));
		Assert.True(PlayerPrefs.HasKey("AppRatingManager_Year"));

		// The first tap shows the leaderboard with the new row in red; the second goes to the
		// menu, unlocks normal with its notice and pref, and empties the roster.
		TapEmpty();
		Assert.Equal(Red, Row("10650").color);
		Assert.Equal("", Application.loadedLevelName);

		TapEmpty();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.NORMAL]);
		Assert.Equal("UNLOCK_NORMAL", Globals.GetInstance().TextUnlock);
		Assert.Equal("clear", PlayerPrefs.GetString("NormalMode"));
		Assert.Empty(Globals.GetInstance().GetDataTanks());
	}

	[Fact]
	public void Result_War_BattleGoesBackToMap_BossClearRanksThenMenu()
	{
		War(WarMap.WAR_NORMAL, false);
		Plate(typeof(Result), "btn_Save", "btn_NextStage", "btn_MainMenu");
		Engine.Step();
		Assert.Equal("Turn", Line("line1_text"));
		Assert.Equal("7", Line("line1_number"));
		Assert.Equal("650", Line("line2_number"));
		// A normal war win returns to the war map, empties the unit's cell at (1, 0), keeps the
		// roster and ranks nothing.
		TapEmpty();
		Assert.Equal("WarMode", Application.loadedLevelName);
		Assert.Equal(WarMap.IS_EMPTY, WarManager.manager().GameWapMap().getMapList()[1, 0]);
		Assert.Single(Globals.GetInstance().GetDataTanks());
		Assert.False(PlayerPrefs.HasKey("RankWarNormal0"));

		TestScene.Fresh();
		// A boss win on hard runs like an arcade final: 10656 ranked with its flag, then the
		// leaderboard, then the menu, but with no rating prompt.
		War(WarMap.WAR_HARD, true);
		Plate(typeof(Result), "btn_Save", "btn_NextStage", "btn_MainMenu");
		Engine.Step();
		Assert.Equal("4", Line("line2_number"));
		Assert.Equal("2", Line("line3_number"));
		Assert.Equal("10656", Line("line4_number"));
		Assert.Equal(10656, PlayerPrefs.GetInt("RankWarHard0"));
		Assert.Equal(1, PlayerPrefs.GetInt("pointRankWarHard0"));
		TapEmpty();
		Assert.Equal(Red, Row("10656").color);
		TapEmpty();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Globals.GetInstance().GetDataTanks());
		Assert.False(PlayerPrefs.HasKey("AppRatingManager_Year"));
	}

	// ---- Lose (job 19) -------------------------------------------------------------------------

	[Fact]
	public void Job19_Lose_MenuConfirmRanksAndShowsLeaderboard()
	{
		Arcade(GameStageLevel.NORMAL, false);
		GameObject plate = Plate(typeof(Lose), "btn_Restart", "btn_MainMenu");
		// The Lose plate starts hidden, and the first tap brings it up.
		plate.transform.localScale = Vector3.zero;
		Engine.Step();

		TapEmpty();
		Assert.Equal(Vector3.one, plate.transform.localScale);
		TestScene.Tap(Btn("Lose/btn_MainMenu"));
		Assert.Equal(Vector3.one, GameObject.Find("Lose/confirm").transform.localScale);
		// Leaving by main menu ranks the 650 without the point flag, shows that row in red, hides
		// the plate and empties the roster; the next tap loads the menu.
		TestScene.Tap(Btn("Lose/confirm/btn_yes"));
		Assert.Equal(650, PlayerPrefs.GetInt("RankArcadeNormal0"));
		Assert.Equal(0, PlayerPrefs.GetInt("pointRankArcadeNormal0"));
		Assert.Equal(Red, Row("650").color);
		Assert.Equal(Vector3.zero, plate.transform.localScale);
		Assert.Empty(Globals.GetInstance().GetDataTanks());

		TapEmpty();
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void Lose_NoClosesConfirm_RestartPutsBackTheSnapshot()
	{
		Arcade(GameStageLevel.NORMAL, false);
		// The snapshot is taken at 150 resources, which are then spent down to 5.
		Globals.GetInstance().saveOldData();
		Globals.GetInstance().SetResources = 5;
		Plate(typeof(Lose), "btn_Restart", "btn_MainMenu");
		Engine.Step();
		TapEmpty();

		TestScene.Tap(Btn("Lose/btn_MainMenu"));
		TestScene.Tap(Btn("Lose/confirm/btn_no"));
		Assert.Equal(Vector3.zero, GameObject.Find("Lose/confirm").transform.localScale);
		// No closes the confirm; restart loads the game with the snapshot's 150 and ranks nothing.
		TestScene.Tap(Btn("Lose/btn_Restart"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(150, Globals.GetInstance().GetResources);
		Assert.False(PlayerPrefs.HasKey("RankArcadeNormal0"));
	}

	[Fact]
	public void Lose_War_RanksAtOnceAndGoesStraightToLeaderboard()
	{
		War(WarMap.WAR_NORMAL, false);
		Plate(typeof(Lose), "btn_Restart", "btn_MainMenu");
		Engine.Step();
		Assert.Equal("7", Line("line1_number"));
		// A war loss is ranked as soon as the screen starts, at 657, seven more than the arcade
		// total of 650 for the same scores.
		Assert.Equal("657", Line("line2_number"));
		Assert.Equal(657, PlayerPrefs.GetInt("RankWarNormal0"));

		// The first tap goes straight to the leaderboard and hides the Lose plate; the second
		// loads the menu.
		TapEmpty();
		Assert.Equal(Red, Row("657").color);
		Assert.Equal(Vector3.zero, GameObject.Find("Lose").transform.localScale);
		Assert.Empty(Globals.GetInstance().GetDataTanks());
		TapEmpty();
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	// ---- HighScore + HighScoreObject (job 20) ----------------------------------------------------

	static HighScore Leaderboard()
	{
		// The page prefab, with HighScoreObject over its number, score and date columns; the board
		// holds seven copies, as the asserts count.
		GameObject rank = new GameObject("Rank");
		rank.AddComponent<HighScoreObject>();
		foreach (string c in new[] { "text_number", "text_score", "text_date" })
			new GameObject(c).transform.parent = rank.transform;
		Engine.RegisterPrefab("Object/Leaderboard/Rank", rank);
		Prefab("Text/Arial2", typeof(MeshRenderer), typeof(TextMesh));
		Prefab("Object/Resources/blue_resource", typeof(SpriteRenderer));
		Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		// Header sprites are looked up by these names for the sub-title as the pages change.
		foreach (string n in new[] { "titlepractice", "titleeasy", "titlenormal", "titlehard", "titlebattle" })
			sprites[n] = new Sprite { name = n };
		TextUI.GetInstance().setTextSprites = sprites;

		TestScene.Make("Arrow/Left");
		TestScene.Make("Arrow/Right");
		foreach (string title in new[] { "arcade_title", "war_title" })
		{
			TestScene.Make(title, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite();
			TestScene.Make(title + "/text");
		}
		TestScene.Make("war_sub-title/text", typeof(SpriteRenderer));
		HighScore board = TestScene.Make("Leaderboard", typeof(HighScore)).GetComponent<HighScore>();
		// Seven pages 10 units apart; at Speed 1 a swipe moves one page, while at 10 the same
		// swipe runs to the end.
		board.Objects = new GameObject[7];
		board.SpritesSubTitle = new Sprite[7];
		board.Horizontal = 10;
		board.Speed = 1;
		return board;
	}

	static void Swipe(float fromX, float toX)
	{
		// Press, drag and release come one step apart, then 60 steps let the board settle on a
		// page.
		TestScene.Touch(new Vector3(fromX, 0, 0), TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(new Vector3(toX, 0, 0), TouchPhase.Moved);
		Engine.Step();
		TestScene.Touch(new Vector3(toX, 0, 0), TouchPhase.Ended);
		Engine.Step(60);
	}

	static string Sub()
	{
		return GameObject.Find("war_sub-title/text").GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void Job20_HighScore_PagesFromSavedRanksSwipeAndSnap()
	{
		PlayerPrefs.SetInt("RankArcadeEasy0", 500);
		// Row 0 of the easy table holds 500, with its point flag set.
		PlayerPrefs.SetString("dateRankArcadeEasy0", "2024-05-01");
		PlayerPrefs.SetInt("pointRankArcadeEasy0", 1);
		HighScore board = Leaderboard();
		Engine.Step(2);

		Assert.Equal(7, board.transform.childCount);
		// Child 1 is the easy page: its first score row reads 500 and the empty second row "_";
		// with the flag set, the third date child is shown and the fifth hidden.
		Transform easy = board.transform.GetChild(1);
		Assert.Equal(1, easy.GetComponent<HighScoreObject>().SetStage);
		Assert.Equal("500", easy.Find("text_score").GetChild(1).GetComponent<TextMesh>().text);
		Assert.Equal("_", easy.Find("text_score").GetChild(2).GetComponent<TextMesh>().text);
		Assert.Equal("2024-05-01", easy.Find("text_date").GetChild(1).GetComponent<TextMesh>().text);
		Assert.Equal(Vector3.one, easy.Find("text_date").GetChild(2).localScale);
		Assert.Equal(Vector3.zero, easy.Find("text_date").GetChild(4).localScale);
		Assert.Equal("titlepractice", Sub());
		// On page 0 the sub-title is practice and the left arrow is hidden.
		Assert.Equal(Vector3.zero, GameObject.Find("Arrow/Left").transform.localScale);

		// A 6.5-unit drag left moves one page, to page 1 at x = 1 × -10 = -10, with easy's header,
		// both arrows showing and the right one mirrored.
		Swipe(2, -4.5f);
		Assert.Equal(1, board.getPageNumber);
		Assert.Equal(-10f, board.transform.localPosition.x);
		Assert.Equal("titleeasy", Sub());
		Assert.Equal(Vector3.one, GameObject.Find("Arrow/Left").transform.localScale);
		Assert.Equal(new Vector3(-1, 1, 1), GameObject.Find("Arrow/Right").transform.localScale);
	}

	[Fact]
	public void HighScore_SwipePastTheEndsClampsAndSwitchesHeader()
	{
		PlayerPrefs.SetInt("RankWarHard0", 900);
		HighScore board = Leaderboard();
		board.Speed = 10;
		Engine.Step(2);

		// At Speed 10 the same kind of drag runs past the end and stops at the last page, 6, at x
		// = -60, hiding the right arrow and switching to the war header.
		Swipe(4, -4.5f);
		Assert.Equal(6, board.getPageNumber);
		Assert.Equal(-60f, board.transform.localPosition.x);
		Assert.Equal(Vector3.zero, GameObject.Find("Arrow/Right").transform.localScale);
		Assert.Equal(Vector3.one, GameObject.Find("war_title").transform.localScale);
		Assert.Equal(Vector3.zero, GameObject.Find("arcade_title").transform.localScale);
		Assert.Equal("900", board.transform.GetChild(6).Find("text_score").GetChild(1).GetComponent<TextMesh>().text);

		// A 1-unit drag right steps back one page, to 5 at -50; a long drag right stops at page 0.
		Swipe(-4, -3);
		Assert.Equal(5, board.getPageNumber);
		Assert.Equal(-50f, board.transform.localPosition.x);
		Assert.Equal("titlehard", Sub());
		Swipe(-4, 4.5f);
		Assert.Equal(0, board.getPageNumber);
		Assert.Equal(0f, board.transform.localPosition.x);
		Assert.Equal(Vector3.zero, GameObject.Find("Arrow/Left").transform.localScale);
		Assert.Equal(Vector3.one, GameObject.Find("arcade_title").transform.localScale);
	}

	[Fact]
	public void HighScore_EveryTableRankedComesBackOnItsPageAfterRelaunch()
	{
		for (int t = 0; t < 7; t++)
		{
			// Table t gets 100 + t and 50 + t, with the point flag on the higher score when t is
			// even and on the lower one when t is odd.
			GameSave.Manager().addRankData(t, 100 + t, t % 2 == 0);
			GameSave.Manager().addRankData(t, 50 + t, t % 2 == 1);
		}
		TestScene.Relaunch();
		HighScore board = Leaderboard();
		Engine.Step(2);
		for (int t = 0; t < 7; t++)
		{
			Transform page = board.transform.GetChild(t);
			Assert.Equal((100 + t) + "/" + (50 + t), page.Find("text_score").GetChild(1).GetComponent<TextMesh>().text + "/" + page.Find("text_score").GetChild(2).GetComponent<TextMesh>().text);
			Assert.NotEqual("_", page.Find("text_date").GetChild(3).GetComponent<TextMesh>().text);
			// The third date child follows the first row's flag, and the fifth follows the second
			// row's.
			Assert.Equal(t % 2 == 0 ? Vector3.one : Vector3.zero, page.Find("text_date").GetChild(2).localScale);
			Assert.Equal(t % 2 == 1 ? Vector3.one : Vector3.zero, page.Find("text_date").GetChild(4).localScale);
		}
	}
}
