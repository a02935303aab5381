/*
 * Runs one battle scene. Start lays out the player's tanks from the stored tank data. Update then
 * drives a per-frame state machine held in Globals.GetInstance().onState: GAME_START plays an
 * intro and switches to IDLE, IDLE earns resources and checks for a win or a loss, and GAME_WIN
 * and GAME_LOSE play an outro and load the next scene. Touches are resolved by a 2D raycast and
 * move the state between IDLE, PAUSE_SET_FORMATION and PAUSE_BUILD_TANK. A press and release on
 * the pause button saves the current state so that GAME_UNPAUSE can restore it.
 */
using UnityEngine;

public class WarMain2 : MonoBehaviour {
	
	/// <summary>
	/// Holds the state that was active when the pause button was released; it is copied back into
	/// the global state when that state becomes GAME_UNPAUSE.
	/// </summary>
	private GameState m_currentState;

	private GameObject m_battleArea;
	private GameObject m_baseTank;
	private GameObject m_shop;
	private GameObject m_tanks;
	private GameObject m_enamies;
	private GameObject m_bgPause;
	private GameObject m_btnSelect;
	private GameObject m_resourcesText;
	private GameObject m_pauseButton;
	private GameObject m_pausePopup;
	private GameObject m_destroyIcon;
	private GameObject m_resources;

	private GameObject m_stageName;

	private GameObject m_titleText;

	/// <summary>
	/// Counts the seconds since the last resource tick in IDLE.
	/// </summary>
	private float m_countResources = 0;
	/// <summary>
	/// Counts the seconds since updateTimeHidenIcon last ran; starting at 3 means a full-scale
	/// destroy icon is hidden on the first IDLE frame.
	/// </summary>
	private float m_timeHiddenIcon = 3;
	/// <summary>
	/// Counts the seconds spent in the current intro or outro phase; it is reset whenever a phase
	/// starts or ends.
	/// </summary>
	private float m_countTimeAnimation;

	/// <summary>
	/// Stays false on the first frame of a START, WIN or LOSE phase, so that phase's one-time setup
	/// (showing the title, playing the animation and, on a win, paying rewards) runs exactly once
	/// before the flag becomes true.
	/// </summary>
	private bool m_startAnimation;

	/// <summary>
	/// Set when a touch lands on the pause button; the game pauses only if the later release is
	/// also on the button.
	/// </summary>
	private bool m_touchOnPauseButton;

	// Use this for initialization
	void Start () 
	{
		//중요인력
		m_battleArea = GameObject.Find("BattleArea");
		// Each Find looks up a fixed hierarchy path once, and Update relies on every one of these
		// objects being present.
		m_baseTank = GameObject.Find("BattleArea/Tanks/BaseTank");
		m_shop = GameObject.Find("BattleArea/ProducePopup");
		m_tanks = GameObject.Find("BattleArea/Tanks");
		m_enamies = GameObject.Find("BattleArea/Enemies");
		m_bgPause = GameObject.Find("BattleArea/Interface/pauseBG");
		m_resources = GameObject.Find("BattleArea/ResourceItems");
		m_btnSelect = GameObject.Find("BattleArea/Interface/btnSelect");
		m_resourcesText = GameObject.Find("BattleArea/ResouresText");
		m_destroyIcon = GameObject.Find ("BattleArea/Destroy_icon");
		m_titleText = GameObject.Find ("TextAnimation");
		m_pauseButton = GameObject.Find ("PauseButton");
		m_pausePopup = GameObject.Find ("PauseGame");


		m_countResources = 0.0f;
		m_startAnimation = false;
		m_countTimeAnimation = 0;

		//Tank Create
		//기준 X,Y
		float basicPointCurrTanksX = 0;
		// Rows start at this Y and move by CURRENT_TANKS_GAP_Y each time a row fills.
		float basicPointCurrTanksY = Constant.START_CREATE_CURRENT_TANKS;
		
		//부호 전환
		float signCurrentTanksBasicPointX = -1.0f;

		//카운트용 Node
		int countcreateNodeLeft = 1;
		// Counts the completed rows; after the third row the starting position of each new row
		// changes (see below).
		int countGap = 0;
		// Sequential index that gives the instance names uTank0, uTank1, and so on.
		int nodeIndex = 0;

		foreach(GameTankData tData in Globals.GetInstance().GetDataTanks())
		{
			// Odd counts step outward by one gap and place the tank on the left (negative X), and
			// the following even count reuses that distance on the right, so a row fills as
			// mirrored pairs. For example, with a gap of g the first four tanks land at -g, +g,
			// -2g and +2g.
			if(countcreateNodeLeft % 2 != 0)
			{			
				basicPointCurrTanksX += Constant.CURRENT_TANKS_GAP_X;
				signCurrentTanksBasicPointX = -1.0f;
			
			}
			else
			{
				signCurrentTanksBasicPointX = 1.0f;
			}
			
			GameObject tank = Instantiate(Resources.Load("Object/Tanks/" + tData.TankName)) as GameObject;
			tank.name = "uTank" + (nodeIndex);
			// Parenting under BattleArea/Tanks makes the tank one of the children that Update
			// scans for touches and for the BaseTank loss check.
			tank.transform.parent = GameObject.Find("BattleArea/Tanks").transform;
			tank.transform.localPosition = 
				new Vector3((basicPointCurrTanksX * signCurrentTanksBasicPointX),
				            basicPointCurrTanksY,
				            tank.transform.localPosition.z);
			

			// Stats are copied from the stored data into the spawned tank's TankScript, which
			// overwrites the prefab's own values for these fields.
			tank.GetComponent<TankScript>().TankName = tData.TankName;
			tank.GetComponent<TankScript>().TankCost = tData.TankCost;
			tank.GetComponent<TankScript>().TankHitPoint = tData.TankHitPoint;
			tank.GetComponent<TankScript>().TankMaxHitPoint = tData.TankMaxHitpoint;
			tank.GetComponent<TankScript>().TankMoveSpeed = tData.TankMoveSpeed;
			tank.GetComponent<TankScript>().TankAtk = tData.TankAtk;
			tank.GetComponent<TankScript>().TankPower = tData.TankPower;
			tank.GetComponent<TankScript>().TankRange = tData.TankRange;


			countcreateNodeLeft++;
			nodeIndex++;
			// A row is full when the counter reaches 11. For the first three rows the counter
			// restarts at 1, which gives ten tanks at ±g up to ±5g. From the fourth row on it
			// restarts at 0: that even count takes a positive sign with X of 0, so the first tank
			// sits at the centre and the row holds eleven tanks.
			if(countcreateNodeLeft == 11)
			{
				countGap +=1;
				if(countGap <=2)
				{
					countcreateNodeLeft = 1;
				}
				else
				{
					countcreateNodeLeft = 0;
				}
				basicPointCurrTanksX = 0 ;
				basicPointCurrTanksY += Constant.CURRENT_TANKS_GAP_Y;
			}
			
		}



	}
	
	// Update is called once per frame
	void Update () 
	{		
		// The battle music is restarted whenever it is not playing, except after a win or loss,
		// when Update stops it.
		if((Globals.GetInstance().onState != GameState.GAME_LOSE) && (Globals.GetInstance().onState != GameState.GAME_WIN))
		{
			if(GameSound.IsPlayingBGM("AbyssMasterA") == false)
			{
				GameSound.StartBGM("AbyssMasterA");
			}
		}


		//input
		InputUIData inputStruct = InputUI.GetData();
		// A zero-direction raycast returns the collider lying under the touch point, and
		// hit.collider is null when nothing is there.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(inputStruct.point.x, inputStruct.point.y), Vector2.zero);

		if(Globals.GetInstance().onState == GameState.IDLE)
		{
			// Both timers advance only in IDLE, so the pause, formation and build states halt
			// resource income and the icon countdown.
			m_countResources += Time.deltaTime;
			m_timeHiddenIcon+=Time.deltaTime;
		
			//자원 획득
			if(m_countResources > 1.0f)
			{
				// Any time beyond one second is dropped, so ticks come slightly more than a second
				// apart.
				m_countResources = 0;
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_RESOURCES_PER_SECOUND);
			}

			// Hides the destroy icon three seconds after updateTimeHidenIcon; only an icon at
			// exactly full scale is changed.
			if(m_timeHiddenIcon > 3 && m_destroyIcon.transform.localScale == Vector3.one)
			{
				m_destroyIcon.transform.localScale = Vector3.zero;
			}

			// A win means the Enemies container has no children left; a loss means no child named
			// BaseTank remains under Tanks.
			if(m_enamies.transform.childCount == 0)
			{
				Globals.GetInstance().onState = GameState.GAME_WIN;
				// Clearing the flag lets the WIN branch run its one-time setup on the next frame.
				m_startAnimation = false;
				m_countTimeAnimation = 0;
				
				GameSound.StopBGM("AbyssMasterA",false);
				GameSound.StartSFX("Win",false);
			}

			// This check runs after the win check in the same frame, so if both conditions hold
			// the state ends as GAME_LOSE.
			if(m_tanks.transform.FindChild("BaseTank") == null)
			{
				Globals.GetInstance().onState = GameState.GAME_LOSE;
				m_startAnimation = false;
				m_countTimeAnimation = 0;
				
				GameSound.StopBGM("AbyssMasterA",false);
				GameSound.StartSFX("Lose",false);


			}

		}
		else if(Globals.GetInstance().onState == GameState.GAME_START)
		{
			// On the first frame of the phase, shows the title and restarts the start animation
			// from time 0 on layer 0.
			if(!m_startAnimation)
			{
				m_titleText.transform.localScale = Vector3.one;
				m_titleText.GetComponent<Animator>().Play ("GT_text_start", 0, 0);
			} 

			m_startAnimation = true;

			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				// After GAME_START_IN_SECOND seconds the battle begins: the title is hidden and
				// both counters are cleared for the next phase.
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
			// Runs the win setup once: it pays out every remaining resource item, stores the
			// surviving tanks in Globals and tells the map and AI singletons that the stage is
			// cleared.
			if(!m_startAnimation)
			{
				m_titleText.transform.localScale = Vector3.one;
				m_titleText.GetComponent<Animator>().Play ("GT_text_win", 0, 0);

				//모든 자원 추가
				increaseAllResources();
				//현재 남은 탱크 정보 Global에 SET
				Globals.GetInstance().SetDataTanks();

				GameMaps.GetInstance().StageClear();
				GameAI.GetInstance().StageClear();

			}
			m_startAnimation = true;
			
			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				// The outro waits one second less than the intro. The title object survives the
				// scene load with its animator stopped, the global state is reset and the Result
				// scene is loaded.
				if(m_countTimeAnimation >= Constant.GAME_START_IN_SECOND-1)
				{
					m_titleText.GetComponent<Animator>().enabled = false;
					DontDestroyOnLoad(m_titleText);

					Globals.GetInstance().GameReset();

					Application.LoadLevel ("Result");
				}
			}		
		}
		else if(Globals.GetInstance().onState == GameState.GAME_LOSE)
		{
			// Mirrors the win outro without rewards or stage clearing, and ends in the Lose scene.
			if(!m_startAnimation)
			{
				m_titleText.transform.localScale = Vector3.one;
				m_titleText.GetComponent<Animator>().Play ("GT_text_lose", 0, 0);
			} 
			
			m_startAnimation = true;
			
			if(m_startAnimation)
			{
				m_countTimeAnimation += Time.deltaTime;
				if(m_countTimeAnimation >= Constant.GAME_START_IN_SECOND-1)
				{
					m_titleText.GetComponent<Animator>().enabled = false;
					DontDestroyOnLoad(m_titleText);
					Globals.GetInstance().GameReset();
					Application.LoadLevel("Lose");
					
				}
			}		
		}

		//Set ResourceUI
		m_resourcesText.GetComponent<TextNumberUI>().TextNumber = Globals.GetInstance().GetResources;
		
		//Replay From Pause
		if(Globals.GetInstance().onState == GameState.GAME_UNPAUSE)
		{
			// GAME_UNPAUSE lasts only one frame, because it is replaced here by the state saved
			// when pausing.
			Globals.GetInstance().onState = m_currentState;
		}

		// Pausing happens on release, only in IDLE, PAUSE_BUILD_TANK or PAUSE_SET_FORMATION, and
		// only when the release is over the pause button too; the press flag is cleared on every
		// release either way.
		if(inputStruct.ended && m_touchOnPauseButton)
		{
			if(Globals.GetInstance().onState == GameState.IDLE ||
			   Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK || 
			   Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
			{
				if(hit.collider == m_pauseButton.collider2D)
				{
					m_pausePopup.transform.localScale = Vector3.one;
					m_currentState = Globals.GetInstance().onState;
					Globals.GetInstance().onState = GameState.GAME_PAUSE;
					m_touchOnPauseButton = false;
				}
			}
			m_touchOnPauseButton = false;
		}

		//터치 관련 모음(진형구성, 탱크 생성)
		if(inputStruct.touched)
		{
			// Recorded on the press so that the release check above, on a later frame, knows the
			// touch began on the button.
			if(hit.collider == m_pauseButton.collider2D)
			{
				m_touchOnPauseButton = true;
			}

			//생성창
			if(Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK)
			{
				// In build mode a hit on a shop item changes nothing here, and a hit on the shop
				// panel keeps it open; any other hit, including empty space, closes the shop and
				// returns to formation mode.
				bool isTankSelect = false;

				//생성할 탱크인지 판단
				foreach(Transform child in m_shop.transform)
				{
					if(hit.collider == child.collider2D)
					{
						isTankSelect = true;
						break;
					}
				}
				
				//생성 아니면
				if(!isTankSelect)
				{			
					//유지
					if(hit.collider == m_shop.collider2D)
					{
						m_shop.transform.localScale = Vector3.one;
					}
					//바깥부분
					else if(hit.collider != m_shop.collider2D)
					{
						m_shop.transform.localScale = Vector3.zero;
						Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
						m_bgPause.renderer.enabled = true;
						GameSound.StartSFX("Active",false);
					}
				}

		
			}
			//진형구성창
			else
			{
				// Reached in every state other than PAUSE_BUILD_TANK. Unity's object test turns
				// false once the base tank is destroyed, so touches then do nothing.
				if(m_baseTank)
				{
					if(hit.collider != m_baseTank.collider2D)
					{
						bool tankSelect = false;
						bool tankSelectBtn = false;

						//탱크터치인지 판별
						foreach(Transform child in m_tanks.transform)
						{
							// Only tanks with a touch_redius child can be picked. Touching one in
							// IDLE switches to formation mode and tells SelectTank that the
							// selection came from a touch.
							if(child.FindChild("touch_redius") && hit.collider == child.FindChild("touch_redius").collider2D)
							{
								tankSelect = true;
								
								if(Globals.GetInstance().onState == GameState.IDLE)
								{
									Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
									m_bgPause.renderer.enabled = true;
									m_btnSelect.GetComponent<SelectTank>().selectFrromTouch = true;
								}
								break;
							}
						}

						foreach(Transform child in m_btnSelect.transform)
						{
							if(hit.collider == child.collider2D)
							{
								tankSelectBtn = true;

								break;
							}
						}

						// A touch that is not on the battle area, the shop or a tank (including
						// one that hits nothing) ends Update here, so the mode toggles below react
						// only to touches on the field.
						if(hit.collider != m_battleArea.collider2D && hit.collider != m_shop.collider2D
						   && hit.collider != m_baseTank.collider2D && !tankSelect)
						{
							return;
						}
							
		
						if(!tankSelect && !tankSelectBtn)
						{
							//일반상태에서 바깥 부분 클릭
							if(Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK)
							{
								Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
								m_bgPause.renderer.enabled = true;
								GameSound.StartSFX("Active",false);
							}
							//진형 구성창 바깥부분 클릭
							else if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
							{
								// Touching open field toggles between IDLE and
								// PAUSE_SET_FORMATION, and the dimming background and sound follow
								// the new mode.
								Globals.GetInstance().onState = GameState.IDLE;
								m_bgPause.renderer.enabled = false;
								GameSound.StartSFX("Discharge",false);
							}
							//일반인 상태에서 바깥부분 클릭
							else if(Globals.GetInstance().onState == GameState.IDLE)
							{
								Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
								m_bgPause.renderer.enabled = true;
								GameSound.StartSFX("Active",false);
							}
						}
					}
					else
					{
						//일반 상태와 진형구성 상태
						if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION ||
						        Globals.GetInstance().onState == GameState.IDLE)
						{
							// Touching the base tank in formation mode opens the build shop; in
							// IDLE it enters formation mode with the base tank selected and handed
							// to SelectTank.
							if(hit.collider == m_baseTank.collider2D)
							{
								if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
								{
									m_shop.transform.localScale = Vector3.one;
									Globals.GetInstance().onState = GameState.PAUSE_BUILD_TANK;
									m_bgPause.renderer.enabled = true;
									GameSound.StartSFX("Active",false);
								}						
								else
								{
									Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
									m_bgPause.renderer.enabled = true;
									
									m_baseTank.GetComponent<TankScript>().TankSelect = true;
									//쓰레기 넣어주기 (세팅창 띄우기)
									m_btnSelect.GetComponent<SelectTank>().setSelect(m_baseTank);
									GameSound.StartSFX("Active",false);
								}
							}
						}
					
					}
				}
			}
		}
	}

	/// <summary>
	/// Pays each child of ResourceItems by its name prefix (gold, silver or blue), each with its
	/// own constant. The length checks keep Substring from throwing on short names, and children
	/// with other names pay nothing. For example, children named gold1, silver and rock pay one
	/// gold amount and one silver amount.
	/// </summary>
	private void increaseAllResources()
	{
		foreach(Transform child in m_resources.transform)
		{
			if(child.name.Length >= 4 && child.name.Substring(0,4) == "gold")
			{
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_GOLD_RESOURCES);
			}
			else if(child.name.Length >= 6 && child.name.Substring(0,6) == "silver")
			{
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_SILVER_RESOURCES);
			}
			else if(child.name.Length >= 4 && child.name.Substring(0,4) == "blue")
			{
				Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_BLUE_RESOURCES);
			}
		}
	}



	/// <summary>
	/// Restarts the three-second countdown after which IDLE hides the destroy icon; this method
	/// does not show the icon itself.
	/// </summary>
	public void updateTimeHidenIcon()
	{
		m_timeHiddenIcon = 0;
	}
}
