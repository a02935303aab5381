// Jobs 15-17: the battle's build shop (ProducePopup), formation tank stepper (SelectTank) and pause
// popup (PausePupup), each run through the engine stand-in with only the objects the script finds.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleUITests : GameTest
{
	/// <summary>
	/// Names the sprites "s0" to "s(n-1)", so a test can tell which entry a renderer shows by its
	/// name. Job16 expects "s1" for the tank with index 1.
	/// </summary>
	static Sprite[] Sprites(int n)
	{
		Sprite[] s = new Sprite[n];
		for (int i = 0; i < n; i++)
			s[i] = new Sprite { name = "s" + i };
		return s;
	}

	/// <summary>
	/// Gives the object a sprite renderer and a 2D box collider at the given local position, and
	/// the tests tap it with TestScene.Tap.
	/// </summary>
	static GameObject Button(string path, float x, float y)
	{
		GameObject g = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D));
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static int Stat(string panel, string name)
	{
		// Reads the number that the TextNumberUI at panel/_text/name shows at the moment.
		return GameObject.Find(panel + "/_text/" + name).GetComponent<TextNumberUI>().TextNumber;
	}

	static int[] Stats(string panel)
	{
		// The order is cost, hp, speed, atk||pow, range, and every asserted array keeps it, e.g. {
		// 150, 102, 3, 22, 32 } for the missile.
		return new[] { Stat(panel, "_cost"), Stat(panel, "_hp"), Stat(panel, "_speed"), Stat(panel, "_atk||pow"), Stat(panel, "_range") };
	}

	static string Line(string panel, int n)
	{
		// Info lines are read as plain TextMesh text from panel/_textinfo/lineN.
		return GameObject.Find(panel + "/_textinfo/line" + n).GetComponent<TextMesh>().text;
	}

	static string Text(string key)
	{
		// Expected strings come from GameText, so the assertions hold in whichever language it
		// loads.
		return GameText.text().getText(key);
	}

	/// <summary>A stat readout: digit-drawn numbers, name sprite, image and the two info lines.</summary>
	static void Panel(string path, string textPath)
	{
		// Makes TextUI/num with ten digit sprites, and every readout below points at them through
		// TypeImages = "num".
		TestScene.Make("TextUI/num", typeof(SpriteManager)).GetComponent<SpriteManager>().resources = Sprites(10);
		foreach (string s in new[] { "_cost", "_hp", "_speed", "_atk||pow", "_range" })
		{
			TextNumberUI t = TestScene.Make(path + "/_text/" + s, typeof(TextNumberUI)).GetComponent<TextNumberUI>();
			t.TypeImages = "num";
			// Three digits covers every value asserted here; the largest is 150.
			t.MaxDigits = 3;
		}
		// The info lines sit under textPath, which differs from path for the shop: its numbers are
		// under ProducePopup, its text under ProduceText.
		TestScene.Make(textPath + "/_textinfo/line1", typeof(MeshRenderer), typeof(TextMesh));
		TestScene.Make(textPath + "/_textinfo/line2", typeof(MeshRenderer), typeof(TextMesh));
		TestScene.Make(path + "/_tankimg", typeof(SpriteRenderer));
	}

	/// <summary>The formation stepper with its arrows and the tank info panel (name sprite under tankinfo).</summary>
	static GameObject Stepper()
	{
		// The two arrows sit level at y -3, one on each side of the stepper.
		GameObject sel = TestScene.Make("BattleArea/Interface/btnSelect", typeof(SelectTank));
		Button("BattleArea/Interface/btnSelect/_left", -3, -3);
		Button("BattleArea/Interface/btnSelect/_right", 3, -3);
		Panel("BattleArea/Interface/tankinfo", "BattleArea/Interface/tankinfo");
		// Holds fourteen name sprites, one per tank index 0 to 13; the tests expect the entry
		// whose number is the tank's Index.
		TestScene.Make("BattleArea/Interface/tankinfo/_name", typeof(SpriteRenderer), typeof(SpriteManager)).GetComponent<SpriteManager>().resources = Sprites(14);
		return sel;
	}

	/// <summary>A player unit; its TankScript is off (TankScript is job 13), only its data is read.</summary>
	static TankScript Tank(string name, int index, int atk, int power, float y)
	{
		// Stats come from the index: cost 10 + index and hp 40 + index. Index 1 gives cost 11 and
		// hp 41, matching { 11, 41, 2, 25, 21 } in Job16.
		GameObject g = TestScene.Make(name, typeof(SpriteRenderer), typeof(TankScript));
		g.transform.localPosition = new Vector3(0, y, 0);
		TankScript t = g.GetComponent<TankScript>();
		t.enabled = false;
		t.TankName = name;
		t.Index = index;
		t.TankCost = 10 + index;
		t.TankHitPoint = 40 + index;
		t.TankMoveSpeed = 2;
		t.TankAtk = atk;
		t.TankPower = power;
		t.TankRange = 21;
		return t;
	}

	// ---- ProducePopup ----

	static GameObject Icon(string name, int index, int cost, float x)
	{
		// Every icon sits at y 1, and only its x tells the three apart.
		GameObject g = Button("BattleArea/ProducePopup/" + name, x, 1);
		// The lock_icon child's scale is what Job15 checks: one means locked, zero means open.
		TestScene.Make("BattleArea/ProducePopup/" + name + "/lock_icon");
		ProduceUnitProp p = g.AddComponent<ProduceUnitProp>();
		// Drops the five-letter "icon_" prefix, so "icon_Missile" gives "Missile", which names
		// both the unit and its prefab path.
		p.UnitName = name.Substring(5);
		p.Index = index;
		p.Cost = cost;
		// Stats come from the index: the missile (index 2) has hp 102, attack 22 and range 32,
		// which are the values Job15 asserts on the built unit.
		p.HitPoint = 100 + index;
		p.Speed = 3;
		p.Attack = 20 + index;
		p.Power = 5;
		p.Range = 30 + index;
		p.ImagePreview = new Sprite();
		// Registers a disabled tank at the origin as the prefab under Object/Tanks/<UnitName>;
		// confirming a purchase is expected to produce BattleArea/Tanks/uTank0 with the icon's
		// stats.
		Engine.RegisterPrefab("Object/Tanks/" + p.UnitName, Tank(p.UnitName, index, 0, 0, 0).gameObject);
		return g;
	}

	/// <summary>The battle's shop: base tank, info text, popup with cannon, missile and a locked laser.</summary>
	static GameObject Shop()
	{
		// Set before Engine.Step, so the popup starts in the build state; a refused build must
		// leave it there.
		Globals.GetInstance().onState = GameState.PAUSE_BUILD_TANK;
		Stepper();
		// Places the base tank at y -3, and Job15 expects the new unit at y -2.5.
		TestScene.Make("BattleArea/Tanks/BaseTank").transform.localPosition = new Vector3(0, -3, 0);
		Panel("BattleArea/ProducePopup", "BattleArea/ProduceText");
		TestScene.Make("BattleArea/ProducePopup", typeof(ProducePopup), typeof(SpriteManager)).GetComponent<SpriteManager>().resources = Sprites(14);
		TestScene.Make("BattleArea/ProducePopup/_text/_name", typeof(SpriteRenderer), typeof(SpriteManager)).GetComponent<SpriteManager>().resources = Sprites(14);
		TestScene.Make("BattleArea/ProducePopup/_selection");
		// Costs are 50, 150 and 100. The cannon (cost 50) is the starting pick, and the funds
		// tests are built around that.
		Icon("icon_Cannon", 0, 50, -2);
		Icon("icon_Missile", 2, 150, 0);
		Icon("icon_Laser", 6, 100, 2);
		GameObject confirm = Button("BattleArea/ProducePopup/_btnConfirm", 0, -1);
		// One step lets the popup and stepper start up with every object above already in the
		// scene.
		Engine.Step();
		return confirm;
	}

	[Fact]
	public void Job15_ProducePopup_PickUnlockedUnit_SeeStats_BuildIt()
	{
		// Under the practice unlock the laser is expected locked and the missile open.
		GameStageLevel.GetInstance().setTankUnlock(GameStageLevel.PRACETICE);
		// 300 funds, less the missile's 150, leaves the 150 that is asserted after the build.
		Globals.GetInstance().SetResources = 300;
		GameObject confirm = Shop();
		GameObject laser = GameObject.Find("BattleArea/ProducePopup/icon_Laser");
		GameObject missile = GameObject.Find("BattleArea/ProducePopup/icon_Missile");
		Assert.Equal(Vector3.one, laser.transform.Find("lock_icon").localScale);
		Assert.Equal(Vector3.zero, missile.transform.Find("lock_icon").localScale);

		TestScene.Tap(laser);   // locked: the cannon stays picked
		Assert.Equal(50, Stat("BattleArea/ProducePopup", "_cost"));
		TestScene.Tap(missile);
		// Tapping the missile updates the readout, the first info line and the position of the
		// _selection marker together.
		Assert.Equal(new[] { 150, 102, 3, 22, 32 }, Stats("BattleArea/ProducePopup"));
		Assert.Equal(Text("TANK_INFO_LINE1_2"), Line("BattleArea/ProduceText", 1));
		Assert.Equal(missile.transform.localPosition, GameObject.Find("BattleArea/ProducePopup/_selection").transform.localPosition);

		// A successful build is expected to switch to formation, hide the popup and show the new
		// unit's cost in the tankinfo panel.
		TestScene.Tap(confirm);
		TankScript built = GameObject.Find("BattleArea/Tanks/uTank0").GetComponent<TankScript>();
		// Max hit points equal the icon's HitPoint (102), and the new unit starts selected.
		Assert.Equal(new object[] { "Missile", 150, 102, 102, 3, 22, 5, 32, true },
			new object[] { built.TankName, built.TankCost, built.TankHitPoint, built.TankMaxHitPoint, built.TankMoveSpeed, built.TankAtk, built.TankPower, built.TankRange, built.TankSelect });
		Assert.Equal(-2.5f, built.transform.localPosition.y, 3);
		Assert.Equal(150, Globals.GetInstance().GetResources);
		Assert.Equal(GameState.PAUSE_SET_FORMATION, Globals.GetInstance().onState);
		Assert.Equal(Vector3.zero, GameObject.Find("BattleArea/ProducePopup").transform.localScale);
		Assert.Equal(150, Stat("BattleArea/Interface/tankinfo", "_cost"));
	}

	[Theory]
	[InlineData("funds", "NEED_FUNDS")]
	[InlineData("many", "MANY_VESSEL")]
	[InlineData("war", "CANT_PRODUCE")]
	public void ProducePopup_RefusesToBuild_ThenRestoresTheUnitText(string why, string key)
	{
		Globals.GetInstance().SetResources = 300;
		if (why == "funds")
			Globals.GetInstance().SetResources = 49;
		if (why == "many")
		{
			// Fills BattleArea/Tanks with MAX_ALL_TANKS children, so there is no room for another
			// unit.
			for (int i = 0; i < Constant.MAX_ALL_TANKS; i++)
				TestScene.Make("BattleArea/Tanks/unit" + i);
		}
		if (why == "war")
		{
			// War mode with the default war lock and production switched off through WarManager.
			Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
			GameStageLevel.GetInstance().setDefaultWarTankLock();
			WarManager.manager().disableProduceUnit();
		}
		else
			GameStageLevel.GetInstance().setTankUnlock(GameStageLevel.PRACETICE);
		GameObject confirm = Shop();
		// The child count is taken before confirming, to prove that a refused build adds nothing.
		int tanks = GameObject.Find("BattleArea/Tanks").transform.childCount;

		TestScene.Tap(confirm);
		// Tapped twice: a second press must still be refused and leave the same text.
		TestScene.Tap(confirm);
		Assert.Equal(Text(key + "_LINE1"), Line("BattleArea/ProduceText", 1));
		Assert.Equal(Text(key + "_LINE2"), Line("BattleArea/ProduceText", 2));
		Assert.Equal(tanks, GameObject.Find("BattleArea/Tanks").transform.childCount);
		Assert.Equal(GameState.PAUSE_BUILD_TANK, Globals.GetInstance().onState);
		// A refused confirm leaves the button at half alpha.
		Assert.Equal(0.5f, confirm.GetComponent<SpriteRenderer>().color.a);

		// The battle brings the unit's description back when the shop is touched again.
		GameObject.Find("BattleArea/ProducePopup").GetComponent<ProducePopup>().updateToCurrentText();
		// The restored lines are those of index 0, the cannon, which is still picked.
		Assert.Equal(Text("TANK_INFO_LINE1_0"), Line("BattleArea/ProduceText", 1));
		Assert.Equal(Text("TANK_INFO_LINE2_0"), Line("BattleArea/ProduceText", 2));
	}

	// ---- SelectTank ----

	[Fact]
	public void Job16_SelectTank_StepToTankInFormation_ShowsItsStats()
	{
		GameObject sel = Stepper();
		TankScript a = Tank("uTank0", 1, 25, 0, 1);
		Tank("uTank1", 4, 0, 7, -1);
		// The tanks are in the current list before the first step, yet the stepper stays hidden
		// until the state is formation.
		Globals.GetInstance().GetCurrentTanks().AddRange(new[] { a.gameObject, GameObject.Find("uTank1") });
		Engine.Step();   // not in formation: the stepper hides
		Assert.Equal(Vector3.zero, sel.transform.localScale);

		Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
		Engine.Step();
		Assert.Equal(Vector3.one, sel.transform.localScale);
		// From no selection, the right arrow picks the first tank in the list.
		TestScene.Tap(GameObject.Find("BattleArea/Interface/btnSelect/_right"));
		Assert.True(a.TankSelect);
		Assert.Equal(new[] { 11, 41, 2, 25, 21 }, Stats("BattleArea/Interface/tankinfo"));
		Assert.Equal(Text("TANK_INFO_LINE1_1"), Line("BattleArea/Interface/tankinfo", 1));
		Assert.Equal("s1", GameObject.Find("BattleArea/Interface/tankinfo/_name").GetComponent<SpriteRenderer>().sprite.name);
		// The panel's y follows the picked tank. With uTank0 at y 1 it is expected at -2.1; with
		// the repair unit at y -1 the next test expects 3.2.
		Assert.Equal(-2.1f, GameObject.Find("BattleArea/Interface/tankinfo").transform.localPosition.y, 3);
		Assert.Equal(Color.white, GameObject.Find("BattleArea/Interface/btnSelect/_right").GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void SelectTank_ArrowsWrapBothWays_RepairUnitShowsPower_LeavingClears()
	{
		// The tanks exist but stay out of the current list until later, so the arrows first run
		// over an empty list.
		GameObject sel = Stepper();
		TankScript a = Tank("uTank0", 1, 25, 0, 1);
		TankScript repair = Tank("uTank1", 4, 0, 7, -1);
		Engine.Step();
		Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
		Engine.Step();
		GameObject left = GameObject.Find("BattleArea/Interface/btnSelect/_left");
		GameObject right = GameObject.Find("BattleArea/Interface/btnSelect/_right");

		TestScene.Tap(right);   // with no tanks either arrow selects nothing
		TestScene.Tap(left);
		Assert.Equal(Vector3.zero, GameObject.Find("BattleArea/Interface/tankinfo").transform.localScale);

		Globals.GetInstance().GetCurrentTanks().AddRange(new[] { a.gameObject, repair.gameObject });
		TestScene.Tap(left);   // from before the first tank to the last
		Assert.True(repair.TankSelect);
		// The repair unit has attack 0 and power 7, and the atk||pow readout shows 7.
		Assert.Equal(7, Stat("BattleArea/Interface/tankinfo", "_atk||pow"));
		Assert.Equal(3.2f, GameObject.Find("BattleArea/Interface/tankinfo").transform.localPosition.y, 3);
		TestScene.Tap(right);   // past the end to the first
		Assert.True(a.TankSelect);
		Assert.False(repair.TankSelect);

		// Leaving formation hides the stepper and panel and clears the selection.
		Globals.GetInstance().onState = GameState.IDLE;
		Engine.Step();
		Assert.Equal(Vector3.zero, sel.transform.localScale);
		Assert.Equal(Vector3.zero, GameObject.Find("BattleArea/Interface/tankinfo").transform.localScale);
		Assert.False(a.TankSelect);
	}

	// ---- PausePupup ----

	Dictionary<string, Sprite> m_texts = new Dictionary<string, Sprite>
	{
		{ "resetstage", new Sprite() }, { "retreat", new Sprite() }, { "quittext", new Sprite() },
	};

	/// <summary>The pause popup of a level; the third button is btn_Restart or btn_Save.</summary>
	GameObject Pause(string level, string third)
	{
		// The level name picks the popup's mode: GamePlay for arcade, WarGamePlay for a war
		// battle, WarMode for the war map.
		Application.loadedLevelName = level;
		Globals.GetInstance().onState = GameState.GAME_PAUSE;
		TextUI.GetInstance().setTextSprites = m_texts;
		GameObject popup = TestScene.Make("PausePopup", typeof(PausePupup));
		foreach (string b in new[] { "btn_Continue", third, "btn_MainMenu" })
			Button("PausePopup/" + b, 0, popup.transform.childCount).AddComponent<ButtonUI>().LockButton = false;
		// The confirm dialog starts hidden, and its yes and no buttons sit apart at x -2 and 2.
		TestScene.Make("PausePopup/confirm").transform.localScale = Vector3.zero;
		Button("PausePopup/confirm/btn_yes", -2, -2);
		Button("PausePopup/confirm/btn_no", 2, -2);
		Engine.Step();
		return popup;
	}

	static void Tap(string button)
	{
		TestScene.Tap(GameObject.Find("PausePopup/" + button));
	}

	static Sprite ConfirmText()
	{
		return GameObject.Find("PausePopup/confirm/Text").GetComponent<SpriteRenderer>().sprite;
	}

	[Fact]
	public void Job17_PausePupup_ContinueThenRestartArcadeBehindConfirm()
	{
		Globals.GetInstance().SetResources = 300;
		// Saves a snapshot at 300 funds and then spends down to 120. Cancelling a restart keeps
		// 120, and confirming it restores 300.
		Globals.GetInstance().saveOldData();
		Globals.GetInstance().SetResources = 120;
		GameObject popup = Pause("GamePlay", "btn_Restart");

		Tap("btn_Continue");
		Assert.Equal(Vector3.zero, popup.transform.localScale);
		Assert.Equal(GameState.GAME_UNPAUSE, Globals.GetInstance().onState);

		popup.transform.localScale = Vector3.one;   // paused again by the battle
		Tap("btn_Restart");
		Assert.Equal(Vector3.one, GameObject.Find("PausePopup/confirm").transform.localScale);
		Assert.Same(m_texts["resetstage"], ConfirmText());
		Tap("confirm/btn_no");
		Assert.Equal(Vector3.zero, GameObject.Find("PausePopup/confirm").transform.localScale);
		Assert.Equal(120, Globals.GetInstance().GetResources);

		Tap("btn_Restart");
		// Confirming removes the popup, reloads the same level and returns the state to
		// GAME_START.
		Tap("confirm/btn_yes");
		Assert.Null(GameObject.Find("PausePopup"));
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(300, Globals.GetInstance().GetResources);
		Assert.Equal(GameState.GAME_START, Globals.GetInstance().onState);
	}

	[Fact]
	public void PausePupup_WarBattleRetreat_KeepsUnitsForTheMap()
	{
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		TankScript unit = Tank("uTank0", 2, 20, 0, 0);
		TankScript baseTank = Tank("BaseTank", 11, 30, 0, -3);
		// The base tank is flagged so a retreat leaves it behind; only uTank0 should reach the
		// data tanks.
		baseTank.isBaseTank = true;
		Globals.GetInstance().GetCurrentTanks().AddRange(new[] { unit.gameObject, baseTank.gameObject });
		Pause("WarGamePlay", "btn_Restart");

		Tap("btn_Restart");
		Assert.Same(m_texts["retreat"], ConfirmText());
		Tap("confirm/btn_yes");
		Assert.Equal("WarMode", Application.loadedLevelName);
		Assert.Equal(new[] { "uTank0" }, Globals.GetInstance().GetDataTanks().ConvertAll(t => t.TankName).ToArray());
		Assert.Empty(Globals.GetInstance().GetCurrentTanks());
	}

	[Fact]
	public void PausePupup_WarMap_SaveNoticeLocks_SaveAgainLater_MainMenuResetsCampaign()
	{
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		WarManager.manager().CreateWarMap();
		GameStageLevel.GetInstance().setDefaultWarTankLock();
		WarManager.manager().disableProduceUnit();
		// One saved Cannon in the campaign data; going to the main menu is expected to clear it.
		Globals.GetInstance().GetDataTanks().Add(new GameTankData("Cannon", "Cannon", 50, 90, 100, 3, 20, 0, 30));
		// The Text_lock notice gets the SAVE_COMPLETED text at start and stays hidden until a
		// save.
		GameObject notice = TestScene.Make("Text_lock/_textinfo/line1", typeof(MeshRenderer), typeof(TextMesh));
		GameObject popup = Pause("WarMode", "btn_Save");
		Assert.Equal(Text("SAVE_COMPLETED"), notice.GetComponent<TextMesh>().text);
		Assert.Equal(Vector3.zero, GameObject.Find("Text_lock").transform.localScale);

		Tap("btn_Save");
		// Saving writes the campaign flag and resources to PlayerPrefs and shows the notice.
		Assert.Equal(1, PlayerPrefs.GetInt("_warBegin"));
		Assert.Equal(300, PlayerPrefs.GetInt("_warGameResources"));
		Assert.Equal(Vector3.one, GameObject.Find("Text_lock").transform.localScale);
		Tap("btn_Continue");   // ignored while the notice shows
		Assert.Equal(Vector3.one, popup.transform.localScale);
		Assert.True(GameObject.Find("PausePopup/btn_Continue").GetComponent<ButtonUI>().LockButton);

		// After stepping 241 frames the notice is expected hidden and the buttons unlocked, with
		// no queued press acted on.
		Engine.Step(241);
		Assert.Equal(Vector3.zero, GameObject.Find("Text_lock").transform.localScale);
		Assert.Equal(Vector3.one, popup.transform.localScale);   // the ignored press does not fire late
		Assert.False(GameObject.Find("PausePopup/btn_Continue").GetComponent<ButtonUI>().LockButton);
		Globals.GetInstance().SetResources = 250;   // later in the campaign, saved again
		Tap("btn_Save");
		// The second save overwrites the stored resources with the new 250.
		Assert.Equal(250, PlayerPrefs.GetInt("_warGameResources"));

		Engine.Step(241);
		Tap("btn_MainMenu");
		Assert.Same(m_texts["quittext"], ConfirmText());
		Tap("confirm/btn_yes");
		Assert.Equal("Menu", Application.loadedLevelName);
		// Quitting to the menu resets production and empties the saved units.
		Assert.False(WarManager.manager().getDisableProduceUnit);
		Assert.Empty(Globals.GetInstance().GetDataTanks());
	}
}
