/*
 * Sets up a battle scene and runs its per-frame game flow, all driven by the shared state in
 * Globals.GetInstance().onState. Start finds and caches the scene objects, sets the stage header
 * sprites for the current game mode, and spawns the player's saved tanks. Update reads input once
 * and hit-tests the touch point. It then advances the state from start to play to win or lose, and
 * turns touches into pause, shop and formation changes. The fields m_startAnimation and
 * m_countTimeAnimation are shared by the start, win and lose branches, so every state change into
 * one of them resets both.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Xml.Serialization;

public class MainScript : MonoBehaviour 
{
	/// <summary>
	/// State saved when the pause popup opens; Update restores it once Globals reports
	/// GAME_UNPAUSE.
	/// </summary>
	GameState m_currentState ;
	GameObject m_battleArea;

	GameObject m_baseTank;
	GameObject m_shop;
	GameObject m_tanks;
	GameObject m_enamies;
	GameObject m_bgPause;
	GameObject m_btnSelect;
	GameObject m_resourcesText;
	GameObject m_pauseButton;
	GameObject m_pausePopup;
	GameObject m_destroyIcon;
	GameObject m_resources;

	GameObject m_stageName;
	GameObject m_stageNumber;
	GameObject m_stageLine;
	GameObject m_produceText;

	/// <summary>
	/// Starts at 3, so on the first IDLE frame the timer is already past the limit and a visible
	/// destroy icon is hidden; updateTimeHidenIcon restarts it from 0.
	/// </summary>
	float m_timeHiddenIcon = 3f;

	GameObject m_titleText;

	/// <summary>
	/// Accumulates a fixed amount each IDLE frame; every time it passes 1, resources are granted
	/// and it drops back to 0.
	/// </summary>
	float m_countResources;
	float m_countTimeAnimation;
	/// <summary>
	/// False means the current start, win or lose branch has not yet done its one-shot work, such
	/// as playing its animation.
	/// </summary>
	bool m_startAnimation;

	/// <summary>
	/// Set when a touch begins on the pause button; the pause opens only if that touch also ends
	/// over the button.
	/// </summary>
	bool m_touchOnPauseButton;

	// Use this for initialization
	void Start () 
	{
		//first object
		m_battleArea = GameObject.Find ("BattleArea");

		//battle area object
		m_baseTank = GameObject.Find ("BattleArea/Tanks/BaseTank");
		m_shop = GameObject.Find ("BattleArea/ProducePopup");
		m_tanks = GameObject.Find ("BattleArea/Tanks");
		m_enamies = GameObject.Find ("BattleArea/Enemies");
		m_bgPause = GameObject.Find ("BattleArea/Interface/pauseBG");
		m_resources = GameObject.Find ("BattleArea/ResourceItems");
		m_btnSelect = GameObject.Find ("BattleArea/Interface/btnSelect");
		m_resourcesText = GameObject.Find ("BattleArea/ResouresText");
		m_destroyIcon = GameObject.Find ("BattleArea/Destroy_icon");
		m_titleText = GameObject.Find ("TextAnimation");
	
		//Top interface
		m_pauseButton = GameObject.Find ("PauseButton");
		m_pausePopup = GameObject.Find ("PauseGame");

		m_stageName = GameObject.Find ("BattleArea/Images/stage_name");
		m_produceText = GameObject.Find ("BattleArea/ProduceText");
		if (Globals.GetInstance ().GameMode == Globals.GAME_ARCADE_MODE) {
			GameObject.Find ("BattleArea/Images/mode_name").GetComponent<SpriteRenderer> ().sprite = TextUI.GetInstance ().getTextSpriteByName ("textarcade_L");
			m_stageNumber = GameObject.Find ("BattleArea/Images/stage_number");
			m_stageLine = GameObject.Find ("BattleArea/Images/stage_line");
			// Stage is shown plus one, so stage 0 displays as 1.
			m_stageNumber.GetComponent<TextNumberUI> ().TextNumber = Globals.GetInstance ().Stage + 1;
			m_stageName.GetComponent<SpriteRenderer> ().sprite = TextUI.GetInstance ().getTextSpriteByName ("level_" + (Globals.GetInstance ().Level + 1));
			float widthNamePlus = m_stageName.GetComponent<SpriteRenderer> ().sprite.rect.width / 100f;
			m_stageLine.transform.position = new Vector3 (m_stageLine.transform.position.x + widthNamePlus, m_stageLine.transform.position.y, m_stageLine.transform.position.z);
			m_stageNumber.transform.position = new Vector3 (m_stageLine.transform.position.x + 0.2f, m_stageLine.transform.position.y, m_stageLine.transform.position.z);
		} else if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
			WarManager.manager ().WarBossStage = false;
			Debug.Log ("WarBossStage set to defualt");
			GameObject.Find ("BattleArea/Images/mode_name").GetComponent<SpriteRenderer> ().sprite = TextUI.GetInstance ().getTextSpriteByName ("textwar_L");
			if (Globals.GetInstance ().WarLevel == WarMap.WAR_NORMAL) {
				m_stageName.GetComponent<SpriteRenderer> ().sprite = TextUI.GetInstance ().getTextSpriteByName ("level_" + 3);
			}
			if (Globals.GetInstance ().WarLevel == WarMap.WAR_HARD) {
				m_stageName.GetComponent<SpriteRenderer> ().sprite = TextUI.GetInstance ().getTextSpriteByName ("level_" + 4);
			}
		}

		m_countResources = 0;

		m_startAnimation = false;
		m_countTimeAnimation = 0;

		//Instantiate list of current tanks
		float lastPosX = 0;
		float lastPosY = Constant.START_CREATE_CURRENT_TANKS;
		float sign = -1;
		int numOfTank = 1;
		int tankIndex = 0;
		foreach(GameTankData gtd in Globals.GetInstance ().GetDataTanks()){
			if (numOfTank % 2 != 0) {
				lastPosX += Constant.CURRENT_TANKS_GAP_X;
				sign = -1;
			} else {
				sign = 1;
			}
			// The prefab is loaded by tank name; the "uTank" plus index name keeps sibling names
			// unique even when two tanks share a type.
			GameObject cloneObject = Instantiate (Resources.Load ("Object/Tanks/" + gtd.TankName)) as GameObject;
			cloneObject.name = "uTank" + tankIndex;
			cloneObject.transform.parent = GameObject.Find ("BattleArea/Tanks").transform;
			cloneObject.transform.localPosition = new Vector3 ((lastPosX + 0.16f) * sign, lastPosY + 0.05f, cloneObject.transform.localPosition.z);
			cloneObject.GetComponent<TankScript> ().TankName = gtd.TankName;
			cloneObject.GetComponent<TankScript> ().TankCost = gtd.TankCost;

			//guard game not found
			if (Globals.GetInstance ().GameMode == Globals.GAME_ARCADE_MODE) {
				cloneObject.GetComponent<TankScript> ().TankHitPoint = gtd.TankMaxHitpoint;
			} else {
				cloneObject.GetComponent<TankScript> ().TankHitPoint = gtd.TankHitPoint;
			}
			cloneObject.GetComponent<TankScript> ().TankMaxHitPoint = gtd.TankMaxHitpoint;
			cloneObject.GetComponent<TankScript> ().TankMoveSpeed = gtd.TankMoveSpeed;
			cloneObject.GetComponent<TankScript> ().TankAtk = gtd.TankAtk;
			cloneObject.GetComponent<TankScript> ().TankPower = gtd.TankPower;
			cloneObject.GetComponent<TankScript> ().TankRange = gtd.TankRange;
			numOfTank++;
			tankIndex++;
			if (numOfTank == 9) {
				numOfTank = 1;
				lastPosX = 0;
				lastPosY += Constant.CURRENT_TANKS_GAP_Y;
			}
		}
	}

	void Update () 
	{
		// Restarts the battle music whenever it has stopped, except after a win or loss, where it
		// was stopped on purpose.
		if( (Globals.GetInstance().onState != GameState.GAME_LOSE) && (Globals.GetInstance().onState != GameState.GAME_WIN ) && !GameSound.IsPlayingBGM ("AbyssMasterA") ){
			GameSound.StartBGM ("AbyssMasterA");
		}

		InputUIData data = InputUI.GetData();
		// A raycast with a zero direction acts as a point test, returning the collider under the
		// touch point or none.
		RaycastHit2D hit = Physics2D.Raycast( new Vector2(data.point.x, data.point.y), Vector2.zero);

		if(Globals.GetInstance().onState == GameState.IDLE) 
		{
			// A fixed per-frame constant is used rather than Time.deltaTime, so the resource rate
			// follows the frame count. Any overshoot past 1 is discarded on reset.
			m_countResources += (Constant.TIME_OF_PERFRAME);

			//count time drap and destory icon
			m_timeHiddenIcon += Time.deltaTime;
			if(m_countResources > 1)
			{
				m_countResources = 0;
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_RESOURCES_PER_SECOUND);
			}

			if(m_timeHiddenIcon > 3f && m_destroyIcon.transform.localScale == Vector3.one){
				m_destroyIcon.transform.localScale = Vector3.zero;
			}

			// The win check runs before the lose check. If enemies and the base tank vanish on the
			// same frame, the lose assignment comes last and decides the result.
			if(m_enamies.transform.childCount == 0)
			{
				Globals.GetInstance().onState = GameState.GAME_WIN;
				m_startAnimation = false;
				m_countTimeAnimation = 0;

				GameSound.StopBGM( "AbyssMasterA" ,false );
				GameSound.StartSFX( "Win");

			}

			// A missing BaseTank child of the tank container means the base was destroyed.
			if(m_tanks.transform.FindChild("BaseTank") == null){
				Globals.GetInstance().onState = GameState.GAME_LOSE;
				m_startAnimation = false;
				m_countTimeAnimation = 0;

				GameSound.StopBGM( "AbyssMasterA",false );
				GameSound.StartSFX( "Lose");
			}
		}
		else if(Globals.GetInstance().onState == GameState.GAME_START)
		{
			//set animation
			if(!m_startAnimation){
				// Only the first GAME_START frame restarts the animation; later frames just
				// re-show the title if something shrank it.
				m_titleText.transform.localScale = Vector3.one;
				m_titleText.GetComponent<Animator> ().Play ("moji_start_" + GameText.text ().getLanguage (), 0, 0f);
			}
			if(m_startAnimation && m_titleText.transform.localScale == Vector3.zero){
				m_titleText.transform.localScale = Vector3.one;
			}
			m_startAnimation = true;

			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				// After GAME_START_IN_SECOND seconds play begins in IDLE, the title is hidden, and
				// the shared animation fields are cleared for the win or lose branch.
				if(m_countTimeAnimation >= Constant.GAME_START_IN_SECOND)
				{
					Globals.GetInstance().onState = GameState.IDLE;
					m_titleText.transform.localScale = Vector3.zero;
					m_countTimeAnimation = 0;
					m_startAnimation = false;
				}
			}
		}
		else if(Globals.GetInstance().onState == GameState.GAME_WIN)
		{
			//do start animation
			if(!m_startAnimation){
				// The first win frame does the one-shot work: it banks the remaining resource
				// items, saves tank data, and in arcade mode advances stage and AI progress.
				m_titleText.GetComponent<Animator> ().Play ("moji_win_" + GameText.text ().getLanguage (), 0, 0f);
				increaseAllResources ();
				Globals.GetInstance().SetDataTanks();

				if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
				{
					GameMaps.GetInstance ().StageClear ();

					GameAI.GetInstance ().StageClear ();
				}


			}
			if(m_startAnimation && m_titleText.transform.localScale == Vector3.zero){
				m_titleText.transform.localScale = Vector3.one;
			}

			m_startAnimation = true;
			
			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				// Win and lose wait one second less than the start banner. The title object is
				// kept alive across the scene load with its animator stopped, and Globals is reset
				// before the next scene loads.
				if(m_countTimeAnimation >= Constant.GAME_START_IN_SECOND - 1 )
				{
					m_titleText.GetComponent<Animator>().enabled = false;
					GameObject.DontDestroyOnLoad(m_titleText);
					Globals.GetInstance().GameReset();
					Application.LoadLevel("Result");
				}
			}
		}
		else if(Globals.GetInstance().onState == GameState.GAME_LOSE)
		{
			//do start animation
			if(!m_startAnimation){
				m_titleText.GetComponent<Animator> ().Play ("moji_lose_" + GameText.text ().getLanguage (), 0, 0f);
			}
			if(m_startAnimation && m_titleText.transform.localScale == Vector3.zero){
				m_titleText.transform.localScale = Vector3.one;
			}
			m_startAnimation = true;
			
			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				if(m_countTimeAnimation >= Constant.GAME_START_IN_SECOND - 1)
				{
					m_titleText.GetComponent<Animator>().enabled = false;
					GameObject.DontDestroyOnLoad(m_titleText);
					Globals.GetInstance().GameReset();
					Application.LoadLevel("Lose");
				}
			}
		}

		// The resource label is refreshed every frame in every state, so purchases and pickups
		// show at once.
		m_resourcesText.GetComponent<TextNumberUI>().TextNumber = Globals.GetInstance().GetResources;

		// Leaving pause restores whichever of IDLE or the two pause sub-states was active when
		// pause opened.
		if(Globals.GetInstance ().onState == GameState.GAME_UNPAUSE)
		{
			m_pauseButton.GetComponent<ButtonUI>().enableButton();
			Globals.GetInstance ().onState = m_currentState;
		}

		// Pausing is allowed only from IDLE or the build or formation states. The press must have
		// begun on the pause button and be released over it. The flag is cleared on every release,
		// so a drag off the button cancels.
		if(data.ended && m_touchOnPauseButton){
			if(Globals.GetInstance().onState == GameState.IDLE || Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK
			   || Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
			{
				if (hit.collider == m_pauseButton.collider2D) 
				{
					m_pausePopup.transform.localScale = Vector3.one;
					
					m_currentState = Globals.GetInstance ().onState;
					Globals.GetInstance ().onState = GameState.GAME_PAUSE;
					m_touchOnPauseButton = false;

					GameSound.StartSFX( "Active" );
					
					m_pauseButton.GetComponent<ButtonUI>().disableButton();
				}
			}
			m_touchOnPauseButton = false;
		}

		if (data.touched) 
		{
			if (hit.collider == m_pauseButton.collider2D) 
			{
				m_touchOnPauseButton = true;
			}

			//Instantiate New Tank
			if(Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK)
			{
				bool onShopButton = false;
				foreach(Transform button in  m_shop.transform ){
					if(hit.collider == button.collider2D){
						onShopButton = true;
						break;
					}
				}

				if(!onShopButton){
					if(hit.collider == m_shop.collider2D)
					{
						m_shop.transform.localScale = Vector3.one; 
						m_produceText.transform.localScale = Vector3.one;
						m_shop.GetComponent<ProducePopup>().updateToCurrentText();
						
					}
					else
					{
						if(hit.collider != m_shop.collider2D){
							m_shop.transform.localScale = Vector3.zero; 
							m_produceText.transform.localScale = Vector3.zero;
							Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;

							m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
							GameSound.StartSFX( "Active" );
						}
						
					}
				}

			}
			else if(m_baseTank && Globals.GetInstance().onState != GameState.PAUSE_BUILD_TANK && hit.collider != m_baseTank.collider2D)
			{
				//****** select other tanks ********
				bool onTankTouch = false;
				bool onInterface = false;
				foreach(Transform tanks in m_tanks.transform){
					// Each tank's touch area is its touch_redius child collider. Touching one from
					// IDLE enters formation mode and tells SelectTank the selection came from a
					// touch.
					if(tanks.FindChild("touch_redius")){
						if(hit.collider == tanks.FindChild("touch_redius").collider2D){
							onTankTouch = true;
							if(Globals.GetInstance().onState == GameState.IDLE){
								Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;		
								m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
								m_btnSelect.GetComponent<SelectTank>().selectFrromTouch = true;								
							}
							break;
						}
					}

				}

				foreach(Transform button in m_btnSelect.transform){
					if(hit.collider == button.collider2D){
						onInterface = true;
						break;
					}
				}

				// A touch on empty space ends Update here; this block is the last work of the
				// frame.
				if(hit.collider == null){
					return;
				}
				// Touches are ignored on any collider other than the battle area, the shop, the
				// base tank, a tank touch area, or an object whose name starts with "Enemy" or
				// "block".
				if(hit.collider != m_battleArea.collider2D 
				   && hit.collider != m_shop.collider2D
				   && hit.collider != m_baseTank.collider2D 
				   && !onTankTouch
				   && (hit.collider.name).Substring(0,5) != "Enemy"
					&& (hit.collider.name).Substring(0,5) != "block"
				)
				{
					return;
				}

				// A valid touch that hit neither a tank nor a selection button toggles formation
				// mode. From IDLE it dims the field and enters formation mode; from formation mode
				// it returns to IDLE.
				if(!onTankTouch && !onInterface){

					if(Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK){
						Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
						m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
						GameSound.StartSFX( "Active" );
					}
					else if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
					{
						Globals.GetInstance().onState = GameState.IDLE;
						m_bgPause.GetComponent<SpriteRenderer>().enabled = false;
						GameSound.StartSFX( "Discharge" );
					}
					else if(Globals.GetInstance().onState == GameState.IDLE)
					{
						Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;		
						m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
						GameSound.StartSFX( "Active" );
					}
				}
			}
			else if(m_baseTank)
			{
				// Touching the base tank steps it through two stages. From IDLE it enters
				// formation mode with the base tank selected; touching it again in formation mode
				// opens the produce shop in build mode.
				if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION || Globals.GetInstance().onState == GameState.IDLE)
				{
					if(hit.collider == m_baseTank.collider2D)
					{

						if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
						{	
							m_shop.transform.localScale = Vector3.one;
							m_produceText.transform.localScale = Vector3.one;
							m_shop.GetComponent<ProducePopup>().updateToCurrentText();
							Globals.GetInstance().onState = GameState.PAUSE_BUILD_TANK;
							m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
							GameSound.StartSFX( "Active" );
						}
						else
						{
							Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
							m_bgPause.GetComponent<SpriteRenderer>().enabled = true;
							m_baseTank.GetComponent<TankScript>().TankSelect = true;
							m_btnSelect.GetComponent<SelectTank>().setSelect(m_baseTank);
							GameSound.StartSFX( "Active" );
						}
					}					
				}
			}
		}
	}

	/// <summary>
	/// Converts each resource item still in the field into resources and score by its name prefix.
	/// Each prefix is length-checked before Substring. Shard items count only in war mode, where
	/// enough of them can unlock one more tank.
	/// </summary>
	private void increaseAllResources()
	{
		foreach(Transform trans in m_resources.transform)
		{
			if(trans.name.Length >= 4 && trans.name.Substring(0,4) == "gold"){
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_GOLD_RESOURCES);
				Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_GOLD_RESOURCES);
			}
			else if(trans.name.Length >= 6 && trans.name.Substring(0,6) == "silver"){
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_SILVER_RESOURCES);
				Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_SILVER_RESOURCES);
			}
			else if(trans.name.Length >= 4 && trans.name.Substring(0,4) == "blue"){
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_BLUE_RESOURCES);
				Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_BLUE_RESOURCES);
			}
			else if(trans.name.Length >= 6 && trans.name.Substring(0,6) == "shards" && Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE){
				/// war manager expand here
				WarManager.manager().countShardExpand();
				if(WarManager.manager().checkExpand()){
					bool gotAddTank = false;
					bool haveMoreExpand = false;
					// Indices 4 to 13 are the expandable tanks; the random search below runs only
					// if at least one of them is still locked, so it can finish.
					for(int i=4;i<14;i++){
						if(!GameStageLevel.GetInstance().getTankUnlock()[i]){
							haveMoreExpand = true;
							break;
						}
					}
					
					if(haveMoreExpand){
						while(!gotAddTank){
							// The pick is a column from 0 to 3, scanned with index i*4+column,
							// minus 1 above 10. Column 0 gives 4, 8 and 11; column 1 gives 5, 9
							// and 12; column 2 gives 6, 10 and 13; column 3 gives only 7. Together
							// these cover 4 to 13 exactly once, and the first locked index in the
							// chosen column is unlocked.
							int choose = UnityEngine.Random.Range(0,4);
							int loop = 0;
							if(choose == 3){
								loop = 2;
							}else{
								loop = 4;
							}
							
							for(int i=1;i<loop;i++){
								int choosen = i * 4 + choose;
								if(choosen > 10){
									choosen--;
								}
								if(choosen < 14){
									if(!GameStageLevel.GetInstance().getTankUnlock()[choosen]){
										gotAddTank = true;
										GameStageLevel.GetInstance().getTankUnlock()[choosen] = true;
										break;
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Restarts the destroy icon's three-second countdown; it does not itself make the icon
	/// visible.
	/// </summary>
	public void updateTimeHidenIcon(){
		m_timeHiddenIcon = 0f;
	}

	/// <summary>
	/// Forces the same win transition as clearing all enemies. Resetting the animation fields makes
	/// the win branch run its one-shot work on the next frame.
	/// </summary>
	public void setGameWin(){
		Globals.GetInstance().onState = GameState.GAME_WIN;
		m_startAnimation = false;
		m_countTimeAnimation = 0;
				
		GameSound.StopBGM( "AbyssMasterA" ,false );
		GameSound.StartSFX( "Win");
	}
}
