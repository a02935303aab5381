// Jobs 12-14: the battle units (AIScript, TankScript) and their shots (BulletScript), run through
// the engine stand-in on the objects of the battle scene they look up.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitTests : GameTest
{
	// The battle scene the units look up: the area with its screen corners, groups, selection
	// panel, the block map (map_w_03 unless named) and the bullet prefabs.
	static MapScript Battle(System.Type controller = null, string mapPath = "map_w_03")
	{
		// The corners are placed before BackgroundUI is added, because adding it reads them at
		// once.
		TestScene.Make("BattleArea/_screenTopLeft").transform.position = new Vector3(-2.56f, 3.2f, 0f);
		TestScene.Make("BattleArea/_screenDownRight").transform.position = new Vector3(2.56f, -3.2f, 0f);
		// BattleArea's Collider2D is the one passed to OnTriggerExit2D when a shot leaves the
		// area.
		GameObject area = TestScene.Make("BattleArea", typeof(BackgroundUI), controller ?? typeof(MainScript), typeof(Collider2D));
		((Behaviour)area.GetComponent(controller ?? typeof(MainScript))).enabled = false;
		foreach (string group in new[] { "Tanks", "Enemies", "Effects", "ResourceItems", "MapDestroy", "TargetUI" })
			TestScene.Make("BattleArea/" + group);
		TestScene.Make("BattleArea/Destroy_icon/ui_tank", typeof(SpriteRenderer));
		// The destroy icon starts hidden at zero scale; a tank's death sets it back to one.
		GameObject.Find("BattleArea/Destroy_icon").transform.localScale = Vector3.zero;
		foreach (string stat in new[] { "_cost", "_hp", "_speed", "_atk||pow", "_range" })
			TestScene.Make("BattleArea/Interface/tankinfo/_text/" + stat, typeof(TextNumberUI)).GetComponent<TextNumberUI>().enabled = false;
		TestScene.Make("BattleArea/Interface/tankinfo/_tankimg", typeof(SpriteRenderer));
		SpriteManager names = TestScene.Make("BattleArea/Interface/tankinfo/_name", typeof(SpriteRenderer), typeof(SpriteManager)).GetComponent<SpriteManager>();
		names.enabled = false;
		names.resources = new Sprite[14];
		TestScene.Make("BattleArea/Interface/tankinfo/_textinfo/line1", typeof(MeshRenderer), typeof(TextMesh));
		TestScene.Make("BattleArea/Interface/tankinfo/_textinfo/line2", typeof(MeshRenderer), typeof(TextMesh));
		TestScene.Make("BattleArea/Interface/btnSelect", typeof(SelectTank));

		// Every sprite name MapScript.setBlock can build, each with its block prefab.
		string[] sides = { "_u", "_d", "_l", "_r", "_ul", "_ur", "_dl", "_dr" };
		List<string> blockNames = new List<string>();
		for (int m = 0; m < 256; m++)
		{
			// Bits 0-3 are the sides u, d, l and r, and bits 4-7 are the corners ul, ur, dl and
			// dr. A corner is skipped when either side next to it is also set: 16 | 1 (ul with u)
			// is skipped, while 16 | 2 gives block_d_ul.
			if ((m & 16) != 0 && (m & 5) != 0 || (m & 32) != 0 && (m & 9) != 0 || (m & 64) != 0 && (m & 6) != 0 || (m & 128) != 0 && (m & 10) != 0)
				continue;
			string n = "block";
			for (int b = 0; b < 8; b++)
				n += (m >> b & 1) != 0 ? sides[b] : "";
			GameObject block = new GameObject(n);
			block.AddComponent<SpriteRenderer>();
			block.AddComponent<Collider2D>();
			// Each block is registered under the path that Resources.Load uses, so it can be
			// loaded by name.
			Engine.RegisterPrefab("Object/Block/" + n, block);
			blockNames.Add(n);
		}
		// MapPath is static and is set before the MapScript component exists.
		MapScript.MapPath = mapPath;
		GameObject mapObject = TestScene.Make("BattleArea/Map");
		// The map object is inactive while BlockName and BlockSprite are filled, so MapScript sees
		// them when it is activated.
		mapObject.SetActive(false);
		MapScript map = mapObject.AddComponent<MapScript>();
		map.BlockName = blockNames.ToArray();
		map.BlockSprite = new Sprite[blockNames.Count];
		mapObject.SetActive(true);

		BulletPrefab("Bullet", false, false);
		BulletPrefab("AIBullet", true, false);
		BulletPrefab("Repair", false, true);
		Globals.GetInstance().onState = GameState.IDLE;
		return map;
	}

	/// <summary>
	/// Builds and registers one bullet prefab; isAI marks an enemy shot, and isBulletRepair marks a
	/// repair shot.
	/// </summary>
	static void BulletPrefab(string name, bool ai, bool repair)
	{
		GameObject bullet = new GameObject(name);
		bullet.AddComponent<Collider2D>();
		BulletScript script = bullet.AddComponent<BulletScript>();
		script.isAI = ai;
		script.isBulletRepair = repair;
		script.BulletSpeed = 1f;
		Engine.RegisterPrefab("Object/Bullets/" + name, bullet);
	}

	// A player unit as its prefab is laid out: range 14 (2 cells, reach 0.4), one shot a second.
	static TankScript Tank(string name, float x, float y, string type = "unitTank", string bullet = "Bullet")
	{
		string path = "BattleArea/Tanks/" + name;
		GameObject go = TestScene.Make(path, typeof(SpriteRenderer), typeof(LineRenderer), typeof(Collider2D));
		TestScene.Make(path + "/radius_texture", typeof(SpriteRenderer));
		TestScene.Make(path + "/hp_bar/ui_hp");
		TestScene.Make(path + "/focus_point", typeof(SpriteRenderer));
		// This 0.3 square is the grip that the tap and drag tests press.
		TestScene.Make(path + "/touch_redius", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.GetComponent<SpriteRenderer>().sprite = new Sprite();
		TankScript tank = go.AddComponent<TankScript>();
		tank.TankType = type;
		tank.TankHitPoint = tank.TankMaxHitPoint = 100;
		tank.TankMoveSpeed = 500;
		tank.TankAtk = 30;
		tank.TankPower = 15;
		tank.TankRange = 14;
		tank.BulletTime = 1f;
		tank.BulletObject = bullet;
		tank.MaxTimeIdle = 100f;
		// Only a unit named BaseTank is the base tank.
		tank.isBaseTank = name == "BaseTank";
		return tank;
	}

	// An enemy unit: range 14 (reach 0.4), one shot a second, 0.01 a frame.
	static AIScript Enemy(string name, int type, float x, float y)
	{
		GameObject go = TestScene.Make("BattleArea/Enemies/" + name, typeof(Collider2D));
		TestScene.Make("BattleArea/Enemies/" + name + "/hp_bar/ui_hp");
		go.transform.localPosition = new Vector3(x, y, 0f);
		AIScript ai = go.AddComponent<AIScript>();
		ai.AIType = type;
		ai.AtkDamage = 7;
		ai.Range = 14;
		ai.BulletTime = 1f;
		ai.BulletObject = "AIBullet";
		ai.MoveSpeed = 500f;
		ai.ATKBlockDamage = 25f;
		// Only types 3 and 4 get a path file.
		if (type == 3 || type == 4)
			ai.AIPathFile = "path1";
		return ai;
	}

	static List<BulletScript> Shots()
	{
		List<BulletScript> shots = new List<BulletScript>();
		// Only direct children of BattleArea are scanned; that is where Fire places shots and
		// where units' shots are found.
		foreach (Transform t in GameObject.Find("BattleArea").transform)
		{
			if (t.GetComponent<BulletScript>() != null)
				shots.Add(t.GetComponent<BulletScript>());
		}
		return shots;
	}

	static Transform Items()
	{
		return GameObject.Find("BattleArea/ResourceItems").transform;
	}

	// ---- the jobs ----

	[Fact]
	public void Job12_AIScript_EnemyFiresAtATankAndDropsItemsOnDeath()
	{
		Battle();
		// The tank is 0.3 below the enemy, inside its reach of 0.4.
		TankScript tank = Tank("uTank0", 0f, 1.2f);
		AIScript enemy = Enemy("Enemy_A1", 1, 0f, 1.5f);
		Engine.Step(62);

		// Instantiate's (Clone) suffix locates the shot under BattleArea.
		BulletScript shot = GameObject.Find("BattleArea/AIBullet(Clone)").GetComponent<BulletScript>();
		Assert.Equal(tank.transform, shot.targetUnit);
		// The damage comes from AtkDamage 7.
		Assert.Equal(7, shot.Damage);

		// A negative HitPoint kills within one frame: the enemy is destroyed, items drop, and the
		// score gains 1.
		enemy.HitPoint = -1;
		Engine.Step();
		Assert.True(enemy == null);
		Assert.NotEqual(0, Items().childCount);
		Assert.Equal(1, Globals.GetInstance().getEnemyScore);
	}

	[Fact]
	public void Job13_TankScript_SelectAndDragMovesTheTank()
	{
		Battle();
		TankScript tank = Tank("uTank0", 0f, -1f);
		Engine.Step();
		GameObject grip = tank.transform.Find("touch_redius").gameObject;

		// A tap selects the tank; a second press drags it, and the release deselects it.
		TestScene.Tap(grip);
		Assert.True(tank.TankSelect);
		TestScene.Touch(grip.transform.position, TouchPhase.Began);
		Engine.Step();
		TestScene.Touch(new Vector3(1f, -2f, 0f), TouchPhase.Moved);
		Engine.Step();
		TestScene.Touch(new Vector3(1f, -2f, 0f), TouchPhase.Ended);
		Engine.Step();
		Assert.False(tank.TankSelect);

		Engine.Step(200);
		// The target is set GAME_UP_TARGET_DRAG_POINT (0.3) above the finger.
		Assert.InRange(Vector3.Distance(tank.transform.position, new Vector3(1f, -1.7f, -0.2f)), 0f, 0.02f);
	}

	[Fact]
	public void Job14_BulletScript_BaseTankShotHitsTheEnemy()
	{
		Battle();
		// The base tank is 0.3 below the enemy and has fired after one frame.
		Tank("BaseTank", 0f, -2f);
		AIScript enemy = Enemy("Enemy_A1", 1, 0f, -1.7f);
		Engine.Step();
		BulletScript shot = GameObject.Find("BattleArea/Bullet(Clone)").GetComponent<BulletScript>();
		Assert.Equal(enemy.transform, shot.targetUnit);
		Engine.Step();

		// The hit is delivered by hand: 100 minus TankAtk 30 leaves 70, and six frames later the
		// shot is gone.
		shot.SendMessage("OnTriggerEnter2D", enemy.collider2D);
		Engine.Step(6);
		Assert.Equal(70, enemy.HitPoint);
		Assert.True(shot == null);
	}

	// ---- AIScript ----

	[Fact]
	public void AIScript_EveryTypeMovesAndFiresAtATankInReach()
	{
		for (int type = 1; type <= 5; type++)
		{
			// Each type needs a fresh scene, because otherwise Make would reuse the previous
			// round's Enemy_A1 and add a second AIScript.
			TestScene.Fresh();
			Battle();
			AIScript enemy = Enemy("Enemy_A1", type, 0.5f, 1.8f);
			enemy.MoveSpeed = 50f;
			Engine.Step(20);
			Vector3 at = enemy.transform.position;
			Assert.True(Vector3.Distance(at, new Vector3(0.5f, 1.8f, 0f)) > 0.015f, "type " + type + " stands still");

			// The tank is 0.2 to the right of where the enemy got to, within reach 0.4.
			TankScript tank = Tank("uTank0", at.x + 0.2f, at.y);
			Engine.Step(65);
			Assert.True(Shots().Exists(s => s.currentUnit == enemy.transform && s.targetUnit == tank.transform), "type " + type + " holds fire");
		}
	}

	[Fact]
	public void AIScript_Type4ChasesTheBaseTankAgainAfterItsTargetIsGone()
	{
		Battle();
		Tank("BaseTank", 0f, -1.8f);
		TankScript near = Tank("uTank0", 0f, -1.3f);
		AIScript enemy = Enemy("Enemy_A1", 4, 0f, -1f);
		// The base tank is farthest below. Once the nearer tank is destroyed, the enemy must move
		// more than 0.1 down in 20 frames.
		Engine.Step(5);
		Object.Destroy(near.gameObject);
		Engine.Step();
		Vector3 at = enemy.transform.position;
		Engine.Step(20);
		Assert.True(enemy.transform.position.y < at.y - 0.1f);
	}

	[Fact]
	public void AIScript_Type1BreaksTheBlockItTouches()
	{
		MapScript map = Battle();
		// Block 692: row 21, column 20, the right end of a wall.
		GameObject block = map.getBLockAt(692);
		AIScript enemy = Enemy("Enemy_A1", 1, block.transform.position.x, block.transform.position.y + 0.16f);
		Engine.Step();
		enemy.SendMessage("OnTriggerEnter2D", block.GetComponent<Collider2D>());
		Engine.Step(4);
		// The block first drops to 0 HP and spawns an effect. A frame later it is at -2, its cell
		// value is "0", and it sits under MapDestroy with its collider off.
		Assert.Equal(0f, map.BlockHPList[692]);
		Assert.NotEqual(0, GameObject.Find("BattleArea/Effects").transform.childCount);
		Engine.Step();
		Assert.Equal(-2f, map.BlockHPList[692]);
		Assert.Equal("0", map.mapValue.blockValueList[692]);
		Assert.Equal(GameObject.Find("BattleArea/MapDestroy").transform, block.transform.parent);
		Assert.False(block.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void AIScript_DeathAtZeroHitPointsScoresAndDropsOffTheBlocksWhereItCan()
	{
		MapScript map = Battle();
		// Over the wall at row 21, column 6.
		AIScript enemy = Enemy("Enemy_A1", 1, -1.52f, 0.96f);
		// AIScore sets the score added on death: 3 here, against 1 in the default case.
		enemy.AIScore = 3;
		enemy.DropBlueResources = true;
		Engine.Step();
		enemy.HitPoint = 0;
		Engine.Step();

		Assert.True(enemy == null);
		Assert.Equal(3, Globals.GetInstance().getEnemyScore);
		Assert.True(Items().childCount >= 2);
		foreach (Transform item in Items())
		{
			// Row-major cell index: column plus row times the grid width. Every dropped item must
			// be on a cell valued "0".
			int cell = ConvertPosition.toHorizontalGrid(item.localPosition.x) + ConvertPosition.toVerticalGrid(item.localPosition.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
			Assert.Equal("0", map.mapValue.blockValueList[cell]);
		}

		// Inside maph1's block of rows 22-27, columns 6-14, no cell in reach is open: the items still drop.
		TestScene.Fresh();
		Battle(null, "maph1");
		AIScript walled = Enemy("Enemy_A1", 1, -0.88f, 0.48f);
		// Speed 0 keeps the enemy inside the block where it was placed.
		walled.MoveSpeed = 0f;
		Engine.Step();
		walled.HitPoint = 0;
		Engine.Step();
		Assert.True(walled == null);
		Assert.NotEqual(0, Items().childCount);
	}

	[Fact]
	public void AIScript_WarBossDeathWinsAndEveryDeathIsListed()
	{
		// War mode and level are set before Battle, so they hold from the first frame.
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Globals.GetInstance().WarLevel = WarMap.WAR_NORMAL;
		Battle();
		AIScript guard = Enemy("Enemy_A1", 5, -1f, 2f);
		AIScript boss = Enemy("Enemy_B6", 5, 1f, 2f);
		Engine.Step();
		Assert.True(WarManager.manager().WarBossStage);

		guard.HitPoint = -1;
		Engine.Step();
		// The guard's death leaves the game IDLE; only the boss's death sets GAME_WIN.
		Assert.Equal(GameState.IDLE, Globals.GetInstance().onState);
		boss.HitPoint = -1;
		Engine.Step();
		Assert.Equal(GameState.GAME_WIN, Globals.GetInstance().onState);
		// The destroyed list gives the two names in the order they died.
		Assert.Equal(new[] { "Enemy_A1", "Enemy_B6", "" }, WarManager.manager().getDestroyEnemies());
	}

	[Fact]
	public void AIScript_Type2BreaksABlockInTheWayOfTheTankItChases()
	{
		MapScript map = Battle();
		// Over the wall at row 21, column 14, chasing a tank below it.
		Tank("uTank0", -0.24f, 0.64f);
		AIScript enemy = Enemy("Enemy_A1", 2, -0.24f, 1.12f);
		Engine.Step(2);
		enemy.SendMessage("OnTriggerEnter2D", map.getBLockAt(686).GetComponent<Collider2D>());
		Engine.Step(5);
		Assert.Equal(-2f, map.BlockHPList[686]);
		Assert.Equal("0", map.mapValue.blockValueList[686]);
	}

	// ---- TankScript ----

	[Fact]
	public void TankScript_FiresAtTheNearestEnemyAndTheLowHpUnitAtTheWeakest()
	{
		Battle();
		TankScript tank = Tank("uTank0", -1.5f, -1f);
		// near is 0.25 above the tank and Enemy_A2 is 0.35 below. The plain tank takes the nearer
		// one, while the hunter's type picks Enemy_A4 at HP 10 although it is farther.
		AIScript near = Enemy("Enemy_A1", 1, -1.5f, -0.75f);
		Enemy("Enemy_A2", 1, -1.5f, -1.35f);
		TankScript hunter = Tank("uTank1", 1.5f, -1f, "unitTargetLowHP");
		Enemy("Enemy_A3", 1, 1.5f, -0.75f);
		AIScript weak = Enemy("Enemy_A4", 1, 1.5f, -1.35f);
		weak.HitPoint = 10;
		Engine.Step();

		// Damage 30 is the tank's TankAtk.
		Assert.Contains(Shots(), s => s.currentUnit == tank.transform && s.targetUnit == near.transform && s.Damage == 30);
		Assert.Contains(Shots(), s => s.currentUnit == hunter.transform && s.targetUnit == weak.transform);
	}

	[Fact]
	public void TankScript_WandersWithNoEnemyInTheField()
	{
		Battle();
		TankScript tank = Tank("uTank0", 0f, -1f);
		// With MaxTimeIdle 0 and no enemy, the tank travels more than 0.3 within 120 frames.
		tank.MaxTimeIdle = 0f;
		Engine.Step(120);
		Assert.True(Vector3.Distance(tank.transform.position, new Vector3(0f, -1f, 0f)) > 0.3f);
	}

	[Fact]
	public void TankScript_GoesForANearbyItemAndCashesEachKind()
	{
		Battle();
		TankScript tank = Tank("uTank0", 0f, -1f);
		GameObject silver = TestScene.Make("BattleArea/ResourceItems/silver0", typeof(Collider2D));
		// The item is 0.8 to the right, outside the 0.4 reach; within 90 frames the tank reaches
		// its x.
		silver.transform.localPosition = new Vector3(0.8f, -1f, 0f);
		Engine.Step(90);
		Assert.InRange(tank.transform.position.x, 0.75f, 0.85f);

		GameObject gold = TestScene.Make("BattleArea/ResourceItems/gold1", typeof(Collider2D));
		GameObject blue = TestScene.Make("BattleArea/ResourceItems/blue2", typeof(Collider2D));
		foreach (GameObject item in new[] { silver, gold, blue })
			tank.SendMessage("OnTriggerEnter2D", item.collider2D);
		Engine.Step();
		// The score shows the three items are worth 150 in all; the resources total 250.
		Assert.Equal(100 + 10 + 40 + 100, Globals.GetInstance().GetResources);
		Assert.Equal(150, Globals.GetInstance().getResourceScore);
		// Every picked-up item is removed from ResourceItems.
		Assert.Equal(0, Items().childCount);
	}

	[Fact]
	public void TankScript_RepairUnitShotHealsAHurtTank()
	{
		Battle();
		// The hurt tank is at half hit points and 0.25 from the repair unit, within reach.
		TankScript hurt = Tank("uTank0", 0.25f, -1f);
		hurt.TankHitPoint = 50;
		TankScript fixer = Tank("uTank1", 0f, -1f, "unitRepair", "Repair");
		Engine.Step();
		BulletScript shot = Shots().Find(s => s.currentUnit == fixer.transform);
		Assert.Equal(hurt.transform, shot.targetUnit);
		Engine.Step();
		shot.SendMessage("OnTriggerEnter2D", hurt.collider2D);
		// The heal applies on the trigger itself, with no Step: 50 plus TankPower 15 is 65.
		Assert.Equal(65, hurt.TankHitPoint);
	}

	[Theory]
	[InlineData(typeof(MainScript))]
	[InlineData(typeof(WarMain2))]
	public void TankScript_DeathDropsItemsAndShowsItsIcon(System.Type controller)
	{
		Battle(controller);
		TankScript tank = Tank("uTank0", 0f, -1f);
		Engine.Step();
		tank.TankHitPoint = 0;
		Engine.Step();

		Assert.True(tank == null);
		// After death the tank is gone from Globals' current tanks, items drop, and the destroy
		// icon shows its sprite at full scale.
		Assert.Empty(Globals.GetInstance().GetCurrentTanks());
		Assert.NotEqual(0, Items().childCount);
		GameObject icon = GameObject.Find("BattleArea/Destroy_icon");
		Assert.Equal(Vector3.one, icon.transform.localScale);
		Assert.NotNull(icon.transform.Find("ui_tank").GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void TankScript_HurtTankRetreatsWhenShot()
	{
		Battle();
		TankScript tank = Tank("uTank0", 0f, -1f);
		tank.TankHitPoint = 15;
		Enemy("Enemy_A1", 1, 0f, -0.7f);
		Engine.Step();
		// The object carries only this name and a collider, and the hit with 15 HP left sends the
		// tank down, away from the enemy above.
		tank.SendMessage("OnTriggerEnter2D", new GameObject("AIBullet(Clone)").AddComponent<Collider2D>());
		Engine.Step(30);
		Assert.True(tank.transform.position.y < -1.2f);
	}

	[Fact]
	public void TankScript_ChasesAnEnemyJustOutOfReachThenFires()
	{
		Battle();
		TankScript tank = Tank("uTank0", 0f, -1f);
		// The enemy is 0.8 above and does not move; for the first 30 frames it is out of reach,
		// and no shot is fired.
		Enemy("Enemy_A1", 1, 0f, -0.2f).MoveSpeed = 0f;
		Engine.Step(30);
		Assert.DoesNotContain(Shots(), s => s.currentUnit == tank.transform);
		Engine.Step(30);
		// It stops 0.1 inside its reach of 0.4 and fires.
		Assert.InRange(tank.transform.position.y, -0.52f, -0.48f);
		Assert.Contains(Shots(), s => s.currentUnit == tank.transform);
	}

	[Fact]
	public void TankScript_DraggedIntoAWallSlidesAlongItToTheGap()
	{
		MapScript map = Battle();
		Enemy("Enemy_A1", 1, 0f, 3f).MoveSpeed = 0f;
		// Below the wall of rows 28-29, columns 3-13; the gap is at columns 14-17.
		TankScript tank = Tank("uTank0", -0.9f, -0.55f);
		Engine.Step();
		GameObject grip = tank.transform.Find("touch_redius").gameObject;
		TestScene.Tap(grip);
		TestScene.Touch(grip.transform.position, TouchPhase.Began);
		Engine.Step();
		// The drag target is 0.3 above the finger, at (1, 0.5).
		TestScene.Touch(new Vector3(1f, 0.2f, 0f), TouchPhase.Moved);
		Engine.Step();
		TestScene.Touch(new Vector3(1f, 0.2f, 0f), TouchPhase.Ended);
		Engine.Step();
		// Block 29 × 32 + 10 is row 29, column 10. For 40 frames the tank holds y -0.55 while
		// sliding right, and it then passes the gap to the target.
		tank.SendMessage("OnTriggerEnter2D", map.getBLockAt(29 * 32 + 10).GetComponent<Collider2D>());
		Engine.Step(40);
		Assert.InRange(tank.transform.position.y, -0.56f, -0.54f);
		Assert.InRange(tank.transform.position.x, -0.6f, -0.4f);
		Engine.Step(200);
		Assert.InRange(Vector3.Distance(tank.transform.position, new Vector3(1f, 0.5f, -0.2f)), 0f, 0.03f);
	}

	// ---- BulletScript ----

	static BulletScript Fire(string prefab, Transform from, Transform to)
	{
		// Loads the prefab that Battle registered. The shot is parented to BattleArea so Shots
		// finds it, placed on its shooter, and stepped one frame.
		GameObject shot = Object.Instantiate(Resources.Load("Object/Bullets/" + prefab)) as GameObject;
		shot.GetComponent<BulletScript>().currentUnit = from;
		shot.GetComponent<BulletScript>().targetUnit = to;
		shot.GetComponent<BulletScript>().Damage = 7;
		shot.transform.parent = GameObject.Find("BattleArea").transform;
		shot.transform.localPosition = from.localPosition;
		Engine.Step();
		return shot.GetComponent<BulletScript>();
	}

	[Fact]
	public void BulletScript_EnemyShotHurtsItsTargetAndBreaksBlocks()
	{
		MapScript map = Battle();
		TankScript target = Tank("uTank0", 0f, 1.2f);
		TankScript other = Tank("uTank1", 0.5f, 1.2f);
		GameObject shooter = TestScene.Make("BattleArea/Enemies/Enemy_A1");
		shooter.transform.localPosition = new Vector3(2f, 2f, 0f);
		GameObject block = map.getBLockAt(692);

		BulletScript shot = Fire("AIBullet", shooter.transform, target.transform);
		// A tank that is not the target takes no damage; the block and the target each lose Damage
		// 7, down to 93.
		shot.SendMessage("OnTriggerEnter2D", other.collider2D);
		shot.SendMessage("OnTriggerEnter2D", block.GetComponent<Collider2D>());
		shot.SendMessage("OnTriggerEnter2D", target.collider2D);
		Assert.Equal(100, other.TankHitPoint);
		Assert.Equal(93f, map.BlockHPList[692]);
		Assert.Equal(93, target.TankHitPoint);
		Engine.Step(6);
		Assert.True(shot == null);

		// A block already at 0 HP is broken by the next hit: it goes to -2 and moves under
		// MapDestroy.
		map.BlockHPList[692] = 0f;
		Fire("AIBullet", shooter.transform, target.transform).SendMessage("OnTriggerEnter2D", block.GetComponent<Collider2D>());
		Assert.Equal(-2f, map.BlockHPList[692]);
		Assert.Equal(GameObject.Find("BattleArea/MapDestroy").transform, block.transform.parent);

		BulletScript stray = Fire("AIBullet", shooter.transform, target.transform);
		// Leaving BattleArea's collider removes a shot within six frames.
		stray.SendMessage("OnTriggerExit2D", GameObject.Find("BattleArea").collider2D);
		Engine.Step(6);
		Assert.True(stray == null);
	}
}
