/*
 * Runs the war mode entry screen. Start marks the global game mode as war and unlocks the load
 * button only when saved manual war progress exists. Update counts a press and release on the same
 * collider as a click. A click on the unlocked load button rebuilds the saved war into the global
 * and war manager state, checks for lost cities or bases, then loads the WarMode scene.
 */
using UnityEngine;

public class WarNewGame : MonoBehaviour {

	private GameObject m_newGame;
	private GameObject m_loadButton;
	
	private Collider2D m_colliderHit;


	// Use this for initialization
	void Start () 
	{
		m_colliderHit = null;
		// Set Game Mode
		Globals.GetInstance().GameMode = Globals.GAME_WAR_MODE;
		Debug.Log("[GameMode : WarMode]");
		
		m_newGame = GameObject.Find("WarMode/button_newgame/btn_NewGame").gameObject;
		m_loadButton = GameObject.Find("WarMode/button_newgame/btn_LoadGame").gameObject;

		// Locking also runs when no progress exists, so the button's state always follows the
		// save.
		if (GameSave.Manager ().checkBeginWarManualProgress ()) 
		{
			m_loadButton.GetComponent<ButtonUI>().setLockButton(false);
		}
		else
		{
			m_loadButton.GetComponent<ButtonUI>().setLockButton(true);
		}

		m_colliderHit = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
		InputUIData data = InputUI.GetData();
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(data.point.x,data.point.y), Vector2.zero);
		
		if (data.touched) 
		{
			if(hit.collider)
			{
				m_colliderHit = hit.collider;
			}
		}

		if (data.ended) 
		{
			// A click counts only if the release lands on the collider recorded at the press.
			if(m_colliderHit != null && m_colliderHit == hit.collider)
			{
				// Click Load war manual game
				if(hit.collider == m_loadButton.collider2D && !m_loadButton.GetComponent<ButtonUI>().LockButton)
				{
					// Data managment
					WarManager.manager().reset();
					// The save is loaded and its tank data sorted before loadSaveMode reads
					// wardata.
					GameSave.Manager().warManualLoad();
					Globals.GetInstance().SortDataTankFromManualLoading();
					loadSaveMode(GameSave.Manager().wardata.atMode, GameSave.Manager().wardata.resourcesBalance);
				}
			}
			
			m_colliderHit = null;
		}
	}
	
	private void loadSaveMode(int _warLevel, int _resources)
	{
		// The score is cleared first; the saved resource and enemy scores then replace it.
		Globals.GetInstance().clearScore();
		
		Globals.GetInstance().WarLevel = _warLevel;
		Globals.GetInstance ().SetResources = _resources;
		Globals.GetInstance ().getResourceScore = GameSave.Manager ().wardata.scoreResources;
		Globals.GetInstance ().getEnemyScore = GameSave.Manager ().wardata.scoreEnemies;
		
		// The map is created first and then overwritten with saved values: the enemy counter, the
		// ruined bases and cities appended to its list, and every cell of the 8 by 8 grid.
		WarManager.manager().CreateWarMap();
		WarManager.manager().GameWapMap().countAddEnemy = GameSave.Manager ().wardata.countWarAddEnemy;
		foreach (string ruin in GameSave.Manager().wardata.basesAndCitiesRuin)
		{
			WarManager.manager().GameWapMap().BasesAndCitiesRuin().Add(ruin);
		}
		
		for (int i = 0; i < 8; i++) 
		{
			for(int j = 0; j < 8; j++)
			{
				WarManager.manager().GameWapMap().getMapList()[i, j] = GameSave.Manager().wardata.warMap()[i, j];
				if(WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_BASE || WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_CITY)
				{
					// HP is keyed by cell, for example "3x5" for i = 3 and j = 5, and is looked up
					// only for base and city cells.
					WarManager.manager().GameWapMap().setBaseAndCityHP(i + "x" + j, GameSave.Manager().wardata.warUnitHP()[i + "x" + j]);
				}
			}
		}
		
		// Copies as many enemy indices as the save holds.
		for (int i = 0; i < GameSave.Manager().wardata.warEnemyIndex.Length; i++) 
		{
			WarManager.manager().GameWapMap().getIndexEnemyList[i] = GameSave.Manager().wardata.warEnemyIndex[i];
		}
		
		WarManager.manager ().setTurnNumber = GameSave.Manager ().wardata.WarTurn;
		WarManager.manager ().GameWapMap ().matherShipPosition = GameSave.Manager ().wardata.MatherShipPosition;
		Globals.GetInstance().saveOldData();
		// Runs on the restored grid, before the scene change.
		checkGameEvent();
		
		Application.LoadLevel("WarMode");
	}
	
	private void checkGameEvent()
	{
		int baseCount = 0;
		int cityCount = 0;
		
		for (int i = 0; i < 8; i++) {
			for(int j = 0; j < 8; j++)
			{
				if(WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_BASE)
				{
					baseCount ++;
				}
				if(WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_CITY)
				{
					cityCount ++;
				}
			}
		}
		
		// The two checks are independent. With no cities left, the game enters the lose state and
		// plays the Lose sound. With no bases, all war-mode tanks and unit production are
		// disabled. Both can happen on the same load.
		if(cityCount == 0)
		{
			Globals.GetInstance().onState = GameState.GAME_LOSE;
			GameSound.StartSFX("Lose", false);
		}
		if (baseCount == 0) 
		{
			GameStageLevel.GetInstance().disableAllTankOnWarMode();
			WarManager.manager ().disableProduceUnit ();
		}
	}
}
