/*
 * Drives the menu-side scripts through taps and steps. Covered are MainMenu's lock and unlock
 * notices, ButtonUI's press, release, lock, disable and purchase handling, and ArcadeModeSelect
 * starting or resuming an arcade game. Also covered are GameSave and GameStageLevel keeping
 * unlocks, volumes and ranks across a relaunch, AppRatingManager's prompt timing and ReporterGUI
 * forwarding logs. Each screen script is added after its buttons and one step is run, so its Start
 * finds them all; Fresh and Relaunch split a test into phases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	static ButtonUI Button(string path, bool locked = false, string goToScene = "null", bool iap = false)
	{
		GameObject go = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D));
		// The object stays inactive while ButtonUI is added, so its Awake and OnEnable wait for
		// SetActive(true) and see the fields below already set.
		go.SetActive(false);
		ButtonUI b = go.AddComponent<ButtonUI>();
		b.LockButton = locked;
		b.goToScene = goToScene;
		// The button's text sprites are this name plus "_up" or "_down", which is why the press
		// test supplies "btn_up" and "btn_down".
		b.textBtnName = "btn";
		// iap is a non-public instance field, so it is set through reflection.
		typeof(ButtonUI).GetField("iap", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(b, iap);
		go.SetActive(true);
		return b;
	}

	static string Line(string notice, int line)
	{
		// Reads text line n of a notice at notice + "/_textinfo/line" + n.
		return GameObject.Find(notice + "/_textinfo/line" + line).GetComponent<TextMesh>().text;
	}

	static void Notice()
	{
		TestScene.Make("Text_lock/_textinfo/line1", typeof(TextMesh), typeof(MeshRenderer));
		TestScene.Make("Text_lock/_textinfo/line2", typeof(TextMesh), typeof(MeshRenderer));
	}

	static ButtonUI[] Menu()
	{
		ButtonUI arcade = Button("Menu/button/btn_ArcadeMode");
		ButtonUI war = Button("Menu/button/btn_WarMode");
		ButtonUI option = Button("Menu/button/btn_Option");
		// Arcade stays at the origin and the other two sit 2 units lower and 3 apart, so a touch
		// at one button's position lands on no other.
		war.transform.position = new Vector3(0, -2, 0);
		option.transform.position = new Vector3(3, -2, 0);
		TestScene.Make("Menu/Logo", typeof(SpriteRenderer));
		Notice();
		TestScene.Make("Menu", typeof(MainMenu));
		Engine.Step();
		return new[] { arcade, war, option };
	}

	[Fact]
	public void Job01_MainMenu_LockedNoticeThenUnlockedLoadsWarNew()
	{
		ButtonUI[] b = Menu();
		// War mode starts locked: a tap only brings up the locked notice at full scale and locks
		// the other buttons while it is showing.
		Assert.True(b[1].LockButton);
		TestScene.Tap(b[1].gameObject);
		Assert.Equal("War mode is locked.", Line("Text_lock", 1));
		Assert.Equal(Vector3.one, GameObject.Find("Text_lock").transform.localScale);
		Assert.True(b[0].LockButton && b[2].LockButton);
		// Four seconds plus two steps outlast the notice: it shrinks to zero, the other buttons
		// unlock and no scene has loaded.
		Engine.Step(60 * 4 + 2);
		Assert.Equal(Vector3.zero, GameObject.Find("Text_lock").transform.localScale);
		Assert.False(b[0].LockButton || b[2].LockButton);
		Assert.Equal("", Application.loadedLevelName);

		TestScene.Fresh();
		// With very hard unlocked and the war-mode flag set, the menu opens on the unlock notice,
		// unlocks war mode and clears the flag, so the notice shows only once.
		GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.VERYHARD] = true;
		Globals.GetInstance().UnlockWarMode = true;
		b = Menu();
		Assert.False(b[1].LockButton);
		Assert.Equal(GameText.text().getText("UNLOCK_WARMODE_LINE1"), Line("Text_lock", 1));
		Assert.False(Globals.GetInstance().UnlockWarMode);
		Engine.Step(60 * 4 + 2);
		// A press on battle released elsewhere, then a press on empty space released on battle.
		Vector3 empty = new Vector3(-4, 2.5f, 0);
		TestScene.Touch(b[1].transform.position, TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(empty, TouchPhase.Ended);
		Engine.Step();
		TestScene.Touch(empty, TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(b[1].transform.position, TouchPhase.Ended);
		Engine.Step(2);
		// Neither half-press loads anything; a load needs both the press and the release on the
		// same button.
		Assert.Equal("", Application.loadedLevelName);
		TestScene.Tap(b[1].gameObject);
		Engine.Step();
		Assert.Equal("WarNew", Application.loadedLevelName);
	}

	/// <summary>
	/// A tap on battle while the unlock notice is up is dropped, not queued: nothing loads after
	/// the notice has closed.
	/// </summary>
	[Fact]
	public void MainMenu_ReleaseOnBattleDuringUnlockNoticeIsNotActedOnAfterIt()
	{
		GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.VERYHARD] = true;
		Globals.GetInstance().UnlockWarMode = true;
		ButtonUI[] b = Menu();
		TestScene.Tap(b[1].gameObject);
		Engine.Step(60 * 4 + 2);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(Vector3.zero, GameObject.Find("Text_lock").transform.localScale);
	}

	[Fact]
	public void Job02_ButtonUI_PressReleaseLoadsScene_IapUnpaidIgnoresTapsFor3s()
	{
		GameObject art = TestScene.Make("TextArt");
		// TextArt is inactive while TextUILoader is added, so textSprites is set before its Awake.
		art.SetActive(false);
		art.AddComponent<TextUILoader>().textSprites = new[] { new Sprite { name = "btn_up" }, new Sprite { name = "btn_down" } };
		art.SetActive(true);
		ButtonUI go = Button("Go", goToScene: "Option");
		Engine.Step();
		SpriteRenderer text = go.transform.Find("btnText").GetComponent<SpriteRenderer>();
		Assert.Equal("btn_up", text.sprite.name);
		// A name with no sprite gives the "ui_textNotFound" sprite.
		Assert.Equal("ui_textNotFound", TextUI.GetInstance().getTextSpriteByName("other_up").name);
		TestScene.Touch(go.transform.position, TouchPhase.Began);
		Engine.Step();
		// Pressing keeps the button opaque white and swaps only the text sprite to its "_down"
		// form.
		Assert.Equal(new Color(1, 1, 1, 1), go.GetComponent<SpriteRenderer>().color);
		Assert.Equal("btn_down", text.sprite.name);
		TestScene.Touch(go.transform.position, TouchPhase.Ended);
		Engine.Step(2);
		Assert.Equal("Option", Application.loadedLevelName);

		TestScene.Fresh();
		List<string> log = new List<string>();
		// Every log message is captured so that purchase requests can be counted.
		Application.RegisterLogCallback((message, trace, type) => log.Add(message));
		ButtonUI buy = Button("Buy", iap: true);
		TestScene.Tap(buy.gameObject);
		TestScene.Tap(buy.gameObject);
		// Of the two quick taps, only the first logs "Purchase game", and a message containing
		// "unpaid" is logged as well.
		Assert.Single(log.FindAll(l => l == "Purchase game"));
		Assert.Contains(log, l => l.Contains("unpaid"));
		// After 180 steps, that is 3 seconds, a tap requests the purchase again; this button's
		// goToScene is "null", and no scene loads.
		Engine.Step(60 * 3);
		TestScene.Tap(buy.gameObject);
		Assert.Equal(2, log.FindAll(l => l == "Purchase game").Count);
		Assert.Equal("", Application.loadedLevelName);
		// The callback is cleared so that later tests do not log into this list.
		Application.RegisterLogCallback(null);
	}

	[Fact]
	public void ButtonUI_LockedOrDisabledIgnoresTaps_DefaultRestoresText()
	{
		ButtonUI b = Button("Go", locked: true, goToScene: "Option");
		Engine.Step();
		SpriteRenderer text = b.transform.Find("btnText").GetComponent<SpriteRenderer>();
		// A locked button draws its text at half alpha and ignores taps.
		Assert.Equal(0.5f, text.color.a);
		TestScene.Tap(b.gameObject);
		b.setLockButton(false);
		// setLockButton(false) followed by defaultButton brings the text back to full alpha.
		b.defaultButton();
		Assert.Equal(1f, text.color.a);
		TestScene.Touch(b.transform.position, TouchPhase.Began);
		Engine.Step();
		// The button is disabled between press and release, so the release loads nothing; after
		// enableButton the next tap loads "Option".
		b.disableButton();
		TestScene.Touch(b.transform.position, TouchPhase.Ended);
		Engine.Step(2);
		Assert.Equal("", Application.loadedLevelName);
		b.enableButton();
		TestScene.Tap(b.gameObject);
		Engine.Step();
		Assert.Equal("Option", Application.loadedLevelName);
	}

	static ButtonUI[] ArcadeScreen()
	{
		string[] names = { "btn_Practice", "btn_Easy", "btn_Normal", "btn_Hard", "btn_VeryHard", "btn_LoadGame" };
		ButtonUI[] b = new ButtonUI[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			b[i] = Button("ArcadeMode/button_select/" + names[i]);
			// x = i - 3 places the six buttons one unit apart from -3 to 2, in the order practice,
			// easy, normal, hard, very hard, load.
			b[i].transform.position = new Vector3(i - 3, 0, 0);
		}
		Notice();
		TestScene.Make("ArcadeMode", typeof(ArcadeModeSelect));
		Engine.Step();
		return b;
	}

	[Fact]
	public void Job03_ArcadeModeSelect_NewGameAtUnlockedMode_LockedDoesNothing_LoadResumesSave()
	{
		// Normal is unlocked, and war mode, an enemy score of 7 and a tank are left behind so the
		// new game can be seen clearing them.
		GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.NORMAL] = true;
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().getEnemyScore = 7;
		Globals.GetInstance().GetDataTanks().Add(new GameTankData("Tank01", "Tank01", 10, 5, 10, 1, 1, 1, 1));
		ButtonUI[] b = ArcadeScreen();
		// Hard is locked, and so is load, since nothing has been saved yet; tapping hard loads
		// nothing.
		Assert.True(b[3].LockButton && b[5].LockButton);
		TestScene.Tap(b[3].gameObject);
		Engine.Step();
		Assert.Equal("", Application.loadedLevelName);

		// Normal starts a fresh arcade game: level and mode 2, stage 0, tanks unlocked through
		// index 6, 200 resources, scores and roster cleared, and map and AI paths from
		// gameMode(2).
		TestScene.Tap(b[2].gameObject);
		Engine.Step();
		Globals g = Globals.GetInstance();
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(Globals.GAME_ARCADE_MODE, g.GameMode);
		Assert.Equal(2, g.Level);
		Assert.Equal(0, g.Stage);
		Assert.Equal(2, GameStageLevel.GetInstance().currentMode);
		Assert.True(GameStageLevel.GetInstance().getTankUnlock()[6]);
		Assert.False(GameStageLevel.GetInstance().getTankUnlock()[7]);
		Assert.Equal(200, g.GetResources);
		Assert.Equal(0, g.getEnemyScore);
		Assert.Empty(g.GetDataTanks());
		Assert.Equal(GameMaps.GetInstance().gameMode(2), MapScript.MapPath);
		Assert.Equal(GameAI.GetInstance().gameMode(2), CreateEnemy.AIPath);
		Assert.StartsWith("mapn", MapScript.MapPath);
		Assert.StartsWith("ain", CreateEnemy.AIPath);
		// restartGame brings 200 - 150 = 50 back up to the start value of 200.
		g.DecreaseResources(150);
		g.restartGame();
		Assert.Equal(200, g.GetResources);

		// A save made at the end of easy's first stage resumes at its second stage.
		g.Level = GameStageLevel.EASY;
		g.Stage = 0;
		g.SetResources = 345;
		g.getResourceScore = 11;
		g.getEnemyScore = 22;
		g.GetDataTanks().Add(new GameTankData("Tank02", "Tank02", 20, 7, 12, 2, 3, 4, 5));
		// manualSave followed by Relaunch makes the values below come back from the save, not from
		// memory.
		GameSave.Manager().manualSave();
		TestScene.Relaunch();
		// A pending unlock text is shown as the screen's notice and then cleared.
		Globals.GetInstance().TextUnlock = "UNLOCK_NORMAL";
		b = ArcadeScreen();
		Assert.Equal(GameText.text().getText("UNLOCK_NORMAL"), Line("Text_lock", 1));
		Assert.Equal(string.Empty, Globals.GetInstance().TextUnlock);
		// Load is now unlocked and resumes easy at stage 0 + 1 = 1, with the saved resources and
		// scores and the tank's damaged 7 HP.
		TestScene.Tap(b[5].gameObject);
		Engine.Step();
		g = Globals.GetInstance();
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(1, g.Level);
		Assert.Equal(1, g.Stage);
		Assert.Equal(345, g.GetResources);
		Assert.Equal(11, g.getResourceScore);
		Assert.Equal(22, g.getEnemyScore);
		Assert.Equal(7, Assert.Single(g.GetDataTanks()).TankHitPoint);
		Assert.Equal(GameMaps.GetInstance().gameMode(1, 1), MapScript.MapPath);
		Assert.True(GameStageLevel.GetInstance().getTankUnlock()[4]);
	}

	[Fact]
	public void Job29_GameSave_UnlocksVolumesAndRanksComeBackAtLaunch()
	{
		GameStageLevel.GetInstance().currentMode = GameStageLevel.NORMAL;
		// From normal, unlockNextMode unlocks hard only; very hard is still locked after the
		// relaunch.
		GameStageLevel.GetInstance().unlockNextMode();
		GameSave.Manager().data.soundBGM = 0.25f;
		// autoSave(true) keeps the 0.25 music volume; soundEFX, not set here, comes back as 1.
		GameSave.Manager().autoSave(true);
		// Table 2 gets 500 with its flag, then 300. After the relaunch 400 goes between them and
		// each flag stays with its score, giving 500, 400, 300 with only the first flagged, and a
		// date on the 400 row.
		GameSave.Manager().addRankData(2, 500, true);
		GameSave.Manager().addRankData(2, 300);

		TestScene.Relaunch();
		Assert.True(GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.HARD]);
		Assert.False(GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.VERYHARD]);
		Assert.Equal(0.25f, GameSave.Manager().data.soundBGM);
		Assert.Equal(1f, GameSave.Manager().data.soundEFX);
		GameSave.Manager().addRankData(2, 400);
		TestScene.Relaunch();
		RankData rank = GameSave.Manager().rank;
		Assert.Equal(new[] { 500, 400, 300, 0 }, rank.ArcadeNormal[0..4]);
		Assert.Equal(new[] { true, false, false }, rank.ArcadeNormalPoint[0..3]);
		Assert.NotEqual("", rank.ArcadeNormalDate[1]);
	}

	[Fact]
	public void GameSave_RankTableKeepsTheTopScores_ZeroAndUnknownTableIgnored()
	{
		// Fills table 6 with 10, 20 and so on up to MAX_USER_NUMBER times 10; the asserted top of
		// 200 means 20 rows.
		for (int i = 1; i <= RankData.MAX_USER_NUMBER; i++)
			GameSave.Manager().addRankData(6, i * 10);
		GameSave.Manager().addRankData(6, 5);
		GameSave.Manager().addRankData(6, 0);
		GameSave.Manager().addRankData(7, 999);
		// 5 and 0 do not enter the full table, and table 7 is ignored. 105 lands under the ten
		// scores from 110 to 200, at index 10, and pushes 10 out, so the last row holds 20.
		GameSave.Manager().addRankData(6, 105);
		int[] war = GameSave.Manager().rank.WarHard;
		Assert.Equal(200, war[0]);
		Assert.Equal(105, war[10]);
		Assert.Equal(20, war[RankData.MAX_USER_NUMBER - 1]);
		Assert.DoesNotContain(999, war);
	}

	[Fact]
	public void Job30_GameStageLevel_NextModeUnlocksWithNotice_TanksAndFunds_WarTanksOff()
	{
		GameStageLevel level = GameStageLevel.GetInstance();
		level.currentMode = GameStageLevel.HARD;
		// Unlocking very hard from hard sets its notice key, the war-mode flag and the
		// "VeryHardMode" pref.
		level.unlockNextMode();
		Assert.Equal("UNLOCK_VERYHARD", Globals.GetInstance().TextUnlock);
		Assert.True(Globals.GetInstance().UnlockWarMode);
		Assert.Equal("clear", PlayerPrefs.GetString("VeryHardMode"));
		Globals.GetInstance().TextUnlock = string.Empty;
		// A repeated unlock raises no second notice, and an unlock past very hard must not throw.
		level.unlockNextMode();
		Assert.Equal(string.Empty, Globals.GetInstance().TextUnlock);
		level.currentMode = GameStageLevel.VERYHARD;
		level.unlockNextMode();

		// Each difficulty sets its own start resources and tank list: very hard gives 500 and tank
		// 10, practice gives 100 and no tank 4.
		level.setTankUnlock(GameStageLevel.VERYHARD);
		Assert.Equal(500, level.getStartResources);
		Assert.True(level.getTankUnlock()[10]);
		level.setTankUnlock(GameStageLevel.PRACETICE);
		Assert.Equal(100, level.getStartResources);
		Assert.False(level.getTankUnlock()[4]);

		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		// The war-mode default is 300 resources and only the first four tanks.
		level.setDefaultWarTankLock();
		Assert.Equal(300, Globals.GetInstance().GetResources);
		Assert.Equal(new[] { true, true, true, true, false }, level.getTankUnlock()[0..5]);
		level.disableAllTankOnWarMode();
		Assert.DoesNotContain(true, level.getTankUnlock());
	}

	[Fact]
	public void Job27_AppRatingManager_AsksOnceAWeek_KeepsARatedAnswer()
	{
		AppRatingManager manager = AppRatingManager.Instance;
		// One step counts this launch as session 1.
		Engine.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("AppRatingManager_Sessions"));
		List<string> log = new List<string>();
		Application.RegisterLogCallback((message, trace, type) => log.Add(message));
		// The first request of the day stores today's day and logs once; a second request on the
		// same day logs nothing.
		manager.RateApp();
		Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("AppRatingManager_Day"));
		manager.RateApp();
		Assert.Single(log);
		Application.RegisterLogCallback(null);

		AndroidRateUsPopUp popup = AndroidRateUsPopUp.Shown;
		// Neither a remind answer nor a rated answer stores the rated key.
		popup.Answer(AndroidDialogResult.REMIND);
		Assert.False(PlayerPrefs.HasKey("AppRatingManager_rated"));
		popup.Answer(AndroidDialogResult.RATED);
		Assert.False(PlayerPrefs.HasKey("AppRatingManager_rated"));

		TestScene.Relaunch();
		// Moving the saved year back lets the next launch, session 2, ask again, and a declined
		// answer then stores the key.
		PlayerPrefs.SetInt("AppRatingManager_Year", 2020);
		manager = AppRatingManager.Instance;
		Engine.Step();
		Assert.Equal(2, PlayerPrefs.GetInt("AppRatingManager_Sessions"));
		manager.RateApp();
		popup = AndroidRateUsPopUp.Shown;
		popup.Answer(AndroidDialogResult.DECLINED);
		Assert.True(PlayerPrefs.HasKey("AppRatingManager_rated"));
	}

	[Fact]
	public void AppRatingManager_FirstRequestOfALaunchKeepsTheSavedDate()
	{
		// With today's date already saved, the first request of a launch logs nothing.
		PlayerPrefs.SetInt("AppRatingManager_Year", DateTime.Now.Year);
		PlayerPrefs.SetInt("AppRatingManager_Month", DateTime.Now.Month);
		PlayerPrefs.SetInt("AppRatingManager_Day", DateTime.Now.Day);
		List<string> log = new List<string>();
		Application.RegisterLogCallback((message, trace, type) => log.Add(message));
		AppRatingManager.Instance.RateApp();
		Application.RegisterLogCallback(null);
		Assert.Empty(log);
	}

	[Fact]
	public void Job28_ReporterGUI_ForwardsEachGuiPassToTheReporter()
	{
		TestScene.Make("Reporter", typeof(Reporter), typeof(ReporterGUI));
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter before = Console.Out;
		// Console output is captured and put back in finally, so a failing step cannot leave it
		// redirected.
		Console.SetOut(console);
		try
		{
			Debug.Log("first");
			Engine.Step();
			Debug.Log("second");
			Engine.Step();
		}
		finally
		{
			Console.SetOut(before);
		}
		// Two GUI passes run, yet "first" appears exactly once: splitting on it gives one piece
		// more than its count.
		Assert.Equal(1, console.ToString().Split("[Reporter] Log: first").Length - 1);
		Assert.Contains("[Reporter] Log: second", console.ToString());
	}
}
