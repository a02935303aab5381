/*
 * Checks campaign setup, enemy slots and city and base damage directly on WarMap and WarManager,
 * with only the objects each call needs present. NewCampaign starts a campaign through the real
 * selection screen. WarBoard and Shoot build a bare board and fire enemy bullets from the fleet
 * object at 1x6. The tests read state through the same singletons the game uses.
 */
using UnityEngine;
using Xunit;

public class WarTests : GameTest
{
	static void Button(string path, float x)
	{
		GameObject b = TestScene.Make(path, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ButtonUI));
		b.transform.localPosition = new Vector3(x, 0, 0);
		// The button text name is set to "null" and the button is unlocked before the selection
		// screen starts.
		b.GetComponent<ButtonUI>().textBtnName = "null";
		b.GetComponent<ButtonUI>().LockButton = false;
	}

	static WarMap NewCampaign(string button)
	{
		Button("WarSelect/button_select/btn_Normal", 0);
		Button("WarSelect/button_select/btn_Hard", 3);
		TestScene.Make("WarModeSelect", typeof(WarModeSelect));
		Engine.Step();
		TestScene.Tap(GameObject.Find("WarSelect/button_select/" + button));
		return WarManager.manager().GameWapMap();
	}

	[Fact]
	public void Job32_WarManager_NewCampaign_EnemyMovedDestroyed_SlotsUsedUp()
	{
		// A leftover hard level must be overwritten by the Normal button.
		Globals.GetInstance().WarLevel = WarMap.WAR_HARD;
		WarMap map = NewCampaign("btn_Normal");

		Assert.Equal(WarMap.WAR_NORMAL, Globals.GetInstance().WarLevel);
		Assert.True(WarManager.manager().isPlayerTurnState);
		Assert.Equal(1, WarManager.manager().getTurnNumber);
		Assert.Equal(300, Globals.GetInstance().GetResources);
		// A normal campaign has seven slots. The first four are filled, and empty slots hold the
		// string "null".
		Assert.Equal(new[] { "1x0", "6x0", "2x1", "5x1", "null", "null", "null" }, map.getIndexEnemyList);
		Assert.Equal(4, map.countAddEnemy);
		Assert.Equal(WarMap.IS_CITY, map.getMapList()[1, 7]);
		Assert.Equal(WarMap.IS_BASE, map.getMapList()[2, 6]);
		Assert.Equal(new Vector2(2, 6), map.findNearestBase(2, 2));

		// An enemy step, then a battle won on its new cell.
		map.setNearestTarget(new Vector2(2, 1), new Vector2(2, 2));
		Assert.Equal(WarMap.IS_EMPTY, map.getMapList()[2, 1]);
		WarManager.manager().CurrentUnit = new Vector2(2, 2);
		WarManager.manager().EnemyIndex = map.getIndexEnemy("2x2");
		Assert.Equal("aiwn3", WarManager.manager().getWarAI());
		WarManager.manager().DestroyEnemy();
		Assert.Equal("null", map.getIndexEnemyList[2]);
		Assert.Equal(WarMap.IS_EMPTY, map.getMapList()[2, 2]);
		Assert.Equal(new Vector2(2, 2), map.matherShipPosition);
		Assert.Equal(new[] { new Vector2(1, 0), new Vector2(6, 0), new Vector2(5, 1) }, map.getEnemiesList());

		// The three unused slots fill the first free top cells; the last is the boss fleet.
		GameObject enemies = TestScene.Make("BattleArea/Enemies");
		// Four calls meet three free slots. The count stops at 7, and only three fleet objects
		// appear.
		for (int i = 0; i < 4; i++)
			map.addEnemy();
		Assert.Equal(7, map.countAddEnemy);
		// New fleets take the free top-row cells from left to right and skip 1x0, which is still
		// held. The fleet in the last slot uses its own AI path.
		Assert.Equal(new[] { "0x0", "2x0", "3x0" }, new[] { map.getIndexEnemyList[4], map.getIndexEnemyList[5], map.getIndexEnemyList[6] });
		Assert.Equal(3, enemies.transform.childCount);
		Assert.Equal(WarMap.IS_ENEMY, map.getMapList()[3, 0]);
		Assert.NotNull(GameObject.Find("BattleArea/Enemies/3x0"));
		WarManager.manager().EnemyIndex = map.getIndexEnemy("3x0");
		Assert.Equal("aiwn7", WarManager.manager().getWarAI());
	}

	[Fact]
	public void Job32_HardCampaign_NineSlots_BossLast()
	{
		WarMap map = NewCampaign("btn_Hard");

		Assert.Equal(WarMap.WAR_HARD, Globals.GetInstance().WarLevel);
		Assert.Equal(9, map.getIndexEnemyList.Length);
		Assert.Equal(5, map.countAddEnemy);
		// A hard campaign has nine slots, with five filled at the start.
		WarManager.manager().EnemyIndex = map.getIndexEnemyList.Length - 1;
		Assert.Equal("aiwh9", WarManager.manager().getWarAI());
		Assert.Equal("{Path}aiwh8{Destroy}", WarManager.manager().getWarAIDestroy());
	}

	static WarMap WarBoard()
	{
		Globals.GetInstance().WarLevel = WarMap.WAR_NORMAL;
		WarManager.manager().CreateWarMap();
		Globals.GetInstance().onState = GameState.IDLE;
		// WarBoard prepares an IDLE normal board with a Bullets container and an enemy object at
		// 1x6, which Shoot uses as every bullet's source.
		TestScene.Make("BattleArea/Bullets");
		TestScene.Make("BattleArea/Enemies/1x6");
		return WarManager.manager().GameWapMap();
	}

	static void Shoot(GameObject target)
	{
		GameObject bullet = TestScene.Make("BattleArea/Bullets/EnemyBullet", typeof(WarEnemyBullet));
		bullet.GetComponent<WarEnemyBullet>().currentUnit = GameObject.Find("BattleArea/Enemies/1x6").transform;
		bullet.GetComponent<WarEnemyBullet>().targetUnit = target.transform;
		Engine.Step();
		// The hit is delivered by sending the trigger message with the target's collider. The six
		// steps that follow let the bullet finish its work.
		bullet.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
		Engine.Step(6);
	}

	[Fact]
	public void Job07_WarEnemyBullet_WearsDownLastCity_RuinAndLost()
	{
		WarMap map = WarBoard();
		// Clearing these cells leaves 1x7 as the last city, while both bases still stand.
		map.getMapList()[3, 7] = WarMap.IS_EMPTY;
		map.getMapList()[4, 7] = WarMap.IS_EMPTY;
		map.getMapList()[6, 7] = WarMap.IS_EMPTY;
		GameObject city = TestScene.Make("BattleArea/Units/1x7", typeof(SpriteRenderer), typeof(BoxCollider2D));

		for (int i = 0; i < WarMap.BASE_AND_CITY_HP - 1; i++)
			Shoot(city);
		Assert.Equal(1, map.getBaseAndCityHP("1x7"));
		Assert.Equal(Color.white, city.GetComponent<SpriteRenderer>().color);
		Assert.Equal(WarMap.IS_CITY, map.getMapList()[1, 7]);
		Assert.Equal(GameState.IDLE, Globals.GetInstance().onState);
		// Each non-fatal hit leaves the city standing, its colour white and the state IDLE, and
		// removes the bullet.
		Assert.Null(GameObject.Find("BattleArea/Bullets/EnemyBullet"));

		Shoot(city);
		Assert.Equal(WarMap.IS_EMPTY, map.getMapList()[1, 7]);
		Assert.Equal(new[] { "city_1x7" }, map.BasesAndCitiesRuin());
		// The destroyed city object compares equal to null, and a CityDestroy clone takes its
		// place.
		Assert.True(city == null);
		Assert.NotNull(GameObject.Find("BattleArea/Units/CityDestroy(Clone)"));
		Assert.Equal(GameState.GAME_LOSE, Globals.GetInstance().onState);
	}

	[Fact]
	public void Job07_LastBaseRuin_StopsProduction_NotLost_RuinNotHitAgain()
	{
		WarMap map = WarBoard();
		// With 5x6 cleared, 2x6 is the last base. Ruining it stops production but does not end the
		// game.
		map.getMapList()[5, 6] = WarMap.IS_EMPTY;
		GameObject bas = TestScene.Make("BattleArea/Units/2x6", typeof(SpriteRenderer), typeof(BoxCollider2D));

		for (int i = 0; i < WarMap.BASE_AND_CITY_HP; i++)
			Shoot(bas);
		Assert.False(map.isCityDestroy);
		Assert.Equal(new[] { "base_2x6" }, map.BasesAndCitiesRuin());
		Assert.NotNull(GameObject.Find("BattleArea/Units/BaseDestroy(Clone)"));
		Assert.True(WarManager.manager().getDisableProduceUnit);
		Assert.Equal(GameState.IDLE, Globals.GetInstance().onState);

		// A ruin, the mothership and an enemy are no standing base or city.
		Assert.False(map.DecreaseBaseAndCityHP("2x6"));
		Assert.False(map.DecreaseBaseAndCityHP("MotherShip"));
		Assert.False(map.DecreaseBaseAndCityHP("1x0"));
		Assert.Single(map.BasesAndCitiesRuin());
	}
}
