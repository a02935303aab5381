/*
 * Builds and runs the end-of-mission result screen. Start picks one of four layouts from the game
 * mode and whether the last stage or war boss was cleared, computes the total score, fills the
 * text rows and records the rank entry on a clear. Update then drives a tap-by-tap flow: the first
 * release hides the score plate and sets m_showMenu, and later releases act on the buttons, the
 * quit dialog or the leaderboard. The save button locks the other buttons for a timed message.
 * getBasesAndCities supplies the war-boss city and base counts.
 */
using UnityEngine;

// Shows the score to the player after a mission is complete.

public class Result : MonoBehaviour {

	/// <summary>
	/// Buttons on this plate, found as children in Start; only in arcade mode before the final
	/// stage does Update act on them.
	/// </summary>
	private GameObject m_save;
	private GameObject m_nextstage;
	private GameObject m_mainmenu;

	/// <summary>
	/// Quit dialog parts; while m_confirmPopup is true only the yes and no buttons react, and yes
	/// loads the scene named in m_loadlevel.
	/// </summary>
	private GameObject m_confirm;
	private GameObject m_guideText;
	private GameObject m_btnYes;
	private GameObject m_btnNo;
	private bool m_confirmPopup;
	private string m_loadlevel;

	/// <summary>
	/// Collider under the finger at press time; a release acts on a button only when it lands on
	/// this same collider, so dragging off a button cancels it.
	/// </summary>
	private Collider2D m_checkCollider;
	private bool m_showMenu; // animation result plate complete.
	/// <summary>
	/// Set on any press and cleared once the matching release has been handled, so a release with
	/// no press before it does nothing.
	/// </summary>
	private bool m_touch;

	private GameObject m_imageTextClear;
	private GameObject m_textLine1; 		// text 'stage'/'turn'/'clear bonus' 	
	private GameObject m_numberLine1; 	// number of stage/number of turn
	private GameObject m_textLine2; 		// text SCORE/FUNDS_GAINED/CITIES_LEFT
	private GameObject m_numberLine2; 
	private GameObject m_textLine3; 		// text NUMBER_ENEMIES_DEFEATED/BASES_LEFT
	private GameObject m_numberLine3; 
	private GameObject m_textLine4; 		// text TOTAL
	private GameObject m_numberLine4; 
	private GameObject m_textLine5;
	private GameObject m_numberLine5;
	private GameObject m_textLine6;
	private GameObject m_numberLine6;
	/// <summary>
	/// Save message plate; it stays visible until m_timeTextLock reaches
	/// Constant.TIME_FOR_SHOW_TEXT_LOCK seconds.
	/// </summary>
	private GameObject m_textLock;
	private int m_totalScore;
	/// <summary>
	/// False on the first release of a final result, which highlights the score in the rank table;
	/// true on the next release, which leaves for the menu.
	/// </summary>
	private bool showLeaderBoard;
	private bool m_showTextLock;
	private float m_timeTextLock;

	void Start ()
	{
		// The rank table is keyed by the arcade mode index or by the war difficulty title value,
		// matching the slot that addRankData writes on a clear.
		if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE) 
		{
			GameObject.Find("Rank").GetComponent<HighScoreObject>().SetStage = GameStageLevel.GetInstance().currentMode ;
		}
		else if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
		{
			if(Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
			{
				GameObject.Find("Rank").GetComponent<HighScoreObject>().SetStage = (int)EnumGameModeTitle.WAR_NORMAL;

			}
			else if(Globals.GetInstance().WarLevel == WarMap.WAR_HARD)
			{
				GameObject.Find("Rank").GetComponent<HighScoreObject>().SetStage = (int)EnumGameModeTitle.WAR_HARD;
			}
		}
		
		m_imageTextClear	= GameObject.Find("Image_clear").gameObject;
		m_textLine1 	= GameObject.Find("Text/line1_text").gameObject;
		m_numberLine1 	= GameObject.Find("Text/line1_number").gameObject;
		m_textLine2 	= GameObject.Find("Text/line2_text").gameObject;
		m_numberLine2 	= GameObject.Find("Text/line2_number").gameObject;
		m_textLine3 	= GameObject.Find("Text/line3_text").gameObject;
		m_numberLine3 	= GameObject.Find("Text/line3_number").gameObject;
		m_textLine4 	= GameObject.Find("Text/line4_text").gameObject;
		m_numberLine4 	= GameObject.Find("Text/line4_number").gameObject;

		m_textLine1.GetComponent<MeshRenderer>().sortingLayerName 	= "Title";
		m_numberLine1.GetComponent<MeshRenderer>().sortingLayerName = "Title";
		m_textLine2.GetComponent<MeshRenderer>().sortingLayerName 	= "Title";
		m_numberLine2.GetComponent<MeshRenderer>().sortingLayerName = "Title";
		m_textLine3.GetComponent<MeshRenderer>().sortingLayerName 	= "Title";
		m_numberLine3.GetComponent<MeshRenderer>().sortingLayerName = "Title";
		m_textLine4.GetComponent<MeshRenderer>().sortingLayerName 	= "Title";
		m_numberLine4.GetComponent<MeshRenderer>().sortingLayerName = "Title";

		m_textLock 	= GameObject.Find("Text_lock").gameObject;
		m_textLock.transform.FindChild("_textinfo/line1").GetComponent<MeshRenderer>().sortingLayerName 	= "Title";
		m_textLock.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text	= GameText.text().getText("SAVE_COMPLETED");

		// Arcade before the last stage: total is enemy score plus resource score plus resources,
		// e.g. 500 + 200 + 100 = 800, and only rows 1 and 2 are shown.
		if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
		{
			if(GameMaps.GetInstance().NextStage() != GameStageLevel.STAGE_CLEAR)
			{
				//*** ARCADE Mode
				m_totalScore = Globals.GetInstance().getEnemyScore + Globals.GetInstance().getResourceScore + Globals.GetInstance().GetResources;
				m_textLine1.GetComponent<TextMesh>().text		= GameText.text().getText("STAGE");
				m_textLine2.GetComponent<TextMesh>().text		= GameText.text().getText("SCORE");
				// Stage is zero-based, so a stored 0 is shown as "1".
				m_numberLine1.GetComponent<TextMesh>().text 	= (Globals.GetInstance().Stage+1).ToString();
				m_numberLine2.GetComponent<TextMesh>().text		= m_totalScore.ToString();
				
				// Zero scale hides the unused rows and the clear image without deactivating them.
				m_textLine3.transform.localScale				= Vector3.zero;
				m_numberLine3.transform.localScale 				= Vector3.zero;
				m_textLine4.transform.localScale				= Vector3.zero;
				m_numberLine4.transform.localScale 				= Vector3.zero;

				m_imageTextClear.transform.localScale 			= Vector3.zero;
			}
			else
			{
				//*** CLEAR GAME
				m_totalScore = Globals.GetInstance().getEnemyScore + Globals.GetInstance().getResourceScore + Constant.CLEAR_STAGE_BONUS + Globals.GetInstance().GetResources;
				// Final arcade stage: the same sum plus Constant.CLEAR_STAGE_BONUS, with each part
				// on its own row.
				m_textLine1.GetComponent<TextMesh>().text		= GameText.text().getText("CLEAR_BONUS");
				m_numberLine1.GetComponent<TextMesh>().text 	= Constant.CLEAR_STAGE_BONUS.ToString();
				m_textLine2.GetComponent<TextMesh>().text		= GameText.text().getText("FUNDS_GAINED");
				m_numberLine2.GetComponent<TextMesh>().text		= Globals.GetInstance().getResourceScore.ToString();
				m_textLine3.GetComponent<TextMesh>().text		= GameText.text().getText("NUMBER_ENEMIES_DEFEATED");
				m_numberLine3.GetComponent<TextMesh>().text		= Globals.GetInstance().getEnemyScore.ToString();
				m_textLine4.GetComponent<TextMesh>().text		= GameText.text().getText("TOTAL");
				m_numberLine4.GetComponent<TextMesh>().text		= m_totalScore.ToString();
			
				// get text sprite
				m_imageTextClear.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("clear_level"+(GameStageLevel.GetInstance().currentMode+1));

				// The clear score is written to the rank data before the table text is refreshed,
				// so the table already holds the new entry.
				GameSave.Manager().addRankData(Globals.GetInstance().Level, m_totalScore, true);
				GameObject.Find("Rank").GetComponent<HighScoreObject>().UpdateText();
			}
		}
		else
		{
			// War mode with the boss stage done adds the clear bonus and the counts of cities and
			// bases left on the map to the total.
			if(WarManager.manager().WarBossStage)
			{
				// getBasesAndCities(1) counts cities and getBasesAndCities(2) counts bases, e.g. 3
				// cities and 2 bases add 5.
				m_totalScore = Globals.GetInstance().getEnemyScore + Globals.GetInstance().getResourceScore + Constant.CLEAR_STAGE_BONUS + getBasesAndCities(1) + getBasesAndCities(2) + Globals.GetInstance().GetResources;
				m_textLine1.GetComponent<TextMesh>().text		= GameText.text().getText("CLEAR_BONUS");
				m_numberLine1.GetComponent<TextMesh>().text 	= Constant.CLEAR_STAGE_BONUS.ToString();
			
				m_textLine2.GetComponent<TextMesh>().text		= GameText.text().getText("CITIES_LEFT");
				m_numberLine2.GetComponent<TextMesh>().text  	= getBasesAndCities(1).ToString();
				
				m_textLine3.GetComponent<TextMesh>().text		= GameText.text().getText("BASES_LEFT");
				m_numberLine3.GetComponent<TextMesh>().text  	= getBasesAndCities(2).ToString();
			
				m_textLine4.GetComponent<TextMesh>().text		= GameText.text().getText("TOTAL");
				m_numberLine4.GetComponent<TextMesh>().text		= m_totalScore.ToString();
			
				// Any other war level sets no clear sprite and no rank entry.
				if(Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
				{
					// get text sprite
					m_imageTextClear.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("clear_level3");
					GameSave.Manager().addRankData((int)EnumGameModeTitle.WAR_NORMAL,m_totalScore,true) ;
					
					GameObject.Find("Rank").GetComponent<HighScoreObject>().UpdateText();
				}
				else if(Globals.GetInstance().WarLevel == WarMap.WAR_HARD)
				{
					// get text sprite
					m_imageTextClear.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("clear_level4");
					GameSave.Manager().addRankData((int)EnumGameModeTitle.WAR_HARD,m_totalScore,true) ;
					
					GameObject.Find("Rank").GetComponent<HighScoreObject>().UpdateText();
				}
				
			}
			else
			{
				//*** WAR MODE
				m_totalScore = Globals.GetInstance().getEnemyScore + Globals.GetInstance().getResourceScore + Globals.GetInstance().GetResources;
				// Ordinary war turn: row 1 shows the turn number and row 2 keeps its scene label
				// but shows the total.
				m_textLine1.GetComponent<TextMesh>().text		= "Turn";
				m_numberLine1.GetComponent<TextMesh>().text 	= WarManager.manager().getTurnNumber.ToString();
				m_numberLine2.GetComponent<TextMesh>().text		= m_totalScore.ToString();
				
				m_textLine3.transform.localScale				= Vector3.zero;
				m_numberLine3.transform.localScale 				= Vector3.zero;
				m_textLine4.transform.localScale				= Vector3.zero;
				m_numberLine4.transform.localScale 				= Vector3.zero;

				m_imageTextClear.transform.localScale 			= Vector3.zero;
			}
		}
		
		m_save 		= transform.FindChild("btn_Save").gameObject;
		m_nextstage	= transform.FindChild("btn_NextStage").gameObject;
		m_mainmenu 	= transform.FindChild("btn_MainMenu").gameObject;

		m_confirm 	= transform.FindChild("confirm").gameObject;
		m_btnYes 	= m_confirm.transform.FindChild("btn_yes").gameObject;
		m_btnNo 	= m_confirm.transform.FindChild("btn_no").gameObject;


		// Labels for the quit dialog and its two buttons are sprites built at runtime.
		createTextUI("quittext", 	m_confirm.transform, 	new Vector3(0,0.8f,-0.1f));
		createTextUI("yes", 		m_btnYes.transform,		new Vector3(0,0,-0.1f));
		createTextUI("no", 			m_btnNo.transform,		new Vector3(0,0,-0.1f));


		m_confirmPopup 	= false;
		m_showMenu 		= false;
		m_touch 		= false;
		showLeaderBoard = false ;
			
		// The save message starts hidden and its timer starts at zero.
		m_textLock.transform.localScale		= Vector3.zero;
		m_showTextLock 	= false;
		m_timeTextLock 	= 0;
		
		// After the final arcade stage a rating prompt is requested.
		if(GameMaps.GetInstance().NextStage() == GameStageLevel.STAGE_CLEAR && Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
		{
			AppRatingManager.Instance.RateApp();
		}
	}
	
	/// <summary>
	/// Reads input each frame; the release branch runs before the press check, so a press and its
	/// release are always handled on different frames.
	/// </summary>
	void Update () 
	{
		InputUIData inputData = InputUI.GetData();
		RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(inputData.point.x, inputData.point.y), Vector2.zero);

		// Counts up while the save message shows; once time is up it hides it and unlocks next
		// stage and main menu, but leaves save locked.
		if(m_showTextLock && m_timeTextLock < Constant.TIME_FOR_SHOW_TEXT_LOCK) 
		{
			m_timeTextLock += Time.deltaTime;
		}
		else if(m_showTextLock)
		{
			m_showTextLock = false;
			m_textLock.transform.localScale = Vector3.zero;
			m_nextstage.GetComponent<ButtonUI>().LockButton = false;
			m_mainmenu.GetComponent<ButtonUI>().LockButton = false;
		}
		
		// Mouse interaction
		if(inputData.ended && m_touch)
		{
			//--------------------------------------// ADS
			ChartboostManager.ShowVideoAd(ChartboostSDK.CBLocation.LevelComplete);
			//--------------------------------------//
			if(m_showMenu && m_checkCollider != null && GameMaps.GetInstance().NextStage() != GameStageLevel.STAGE_CLEAR && Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
			{
				// m_showMenu is already true here, so the score plate was dismissed by an earlier
				// release and the buttons are live.
				if(m_confirmPopup == false && hit2D.collider == m_checkCollider)
				{
					// Next stage: GameReset runs first, then the next map and AI paths are set and
					// old data saved, and Stage is advanced before GamePlay loads.
					if(hit2D.collider == m_nextstage.collider2D && !m_nextstage.GetComponent<ButtonUI>().LockButton)
					{	
						this.transform.localScale 	= Vector3.zero;
						Globals.GetInstance().GameReset();
						
						MapScript.MapPath 			= GameMaps.GetInstance().NextStage();
						CreateEnemy.AIPath			= GameAI.GetInstance().NextStage();
						Globals.GetInstance().saveOldData();
						
						Globals.GetInstance().Stage++;
						Application.LoadLevel("GamePlay");
					}
					else if(hit2D.collider == m_mainmenu.collider2D && !m_mainmenu.GetComponent<ButtonUI>().LockButton)
					{
						// Main menu only opens the dialog; the scene change waits for yes.
						m_confirm.transform.localScale 	= Vector3.one;
						m_confirmPopup					= true;
						m_loadlevel = "Menu";
						m_confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("quittext");
					}
					else if(hit2D.collider == m_save.collider2D && !m_save.GetComponent<ButtonUI>().LockButton)
					{
						// Saving locks all three buttons and starts the message timer.
						m_save.GetComponent<ButtonUI>().setLockButton(true);
						GameSave.Manager().manualSave(); // save!
						m_textLock.transform.localScale		= Vector3.one;
						m_showTextLock	= true;
						m_timeTextLock	= 0;
						m_save.GetComponent<ButtonUI>().LockButton = true;
						m_nextstage.GetComponent<ButtonUI>().LockButton = true;
						m_mainmenu.GetComponent<ButtonUI>().LockButton = true;
					}
				}
				else if(hit2D.collider == m_btnYes.collider2D) 
				{
					// LoadLevel returns, so the reset and tank clearing after it still run in this
					// frame.
					this.transform.localScale 		= Vector3.zero;
					m_confirm.transform.localScale 	= Vector3.zero;
					m_confirmPopup 					= false;
					
					this.setButtonsEnabled(true);
					Application.LoadLevel(m_loadlevel);
					
					Globals.GetInstance().GameReset();
					Globals.GetInstance().ClearDataTanks();
				}
				else if(hit2D.collider == m_btnNo.collider2D)
				{
					// No closes the dialog and stays on the result screen.
					m_confirm.transform.localScale 	= Vector3.zero;
					m_confirmPopup 					= false;
					
					this.setButtonsEnabled(true);
				}
				// Cleared after every handled release so a stale press cannot trigger a button.
				m_checkCollider = null;
				
			}
			else if(  GameMaps.GetInstance().NextStage() == GameStageLevel.STAGE_CLEAR && Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE )
			{
				// Final arcade stage: first release shows and highlights the rank table, second
				// goes to the menu and unlocks the next mode.
				if(showLeaderBoard )
				{
					// For Last Stage -> go to main menu
					m_loadlevel = "Menu";
					Application.LoadLevel(m_loadlevel);
					Globals.GetInstance().GameReset();
					Globals.GetInstance().ClearDataTanks();
					GameStageLevel.GetInstance().unlockNextMode();
				}
				else
				{
					GameObject.Find("Rank").GetComponent<HighScoreObject>().setLayer("Title");
					GameObject.Find("Rank").GetComponent<HighScoreObject>().highLightAtScore(m_totalScore);
				}
				showLeaderBoard = true ;
			}
			else if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
			{
				// WAR MODE -> reset map
				if(WarManager.manager().WarBossStage)
				{
					// Boss stage follows the same two-release leaderboard flow, and also destroys
					// the war enemies before the menu.
					if(showLeaderBoard )
					{
						m_loadlevel = "Menu";
						Application.LoadLevel(m_loadlevel);
						Globals.GetInstance().GameReset();
						Globals.GetInstance().ClearDataTanks();
						WarManager.manager().DestroyEnemy();
						
					}
					else
					{
						GameObject.Find("Rank").GetComponent<HighScoreObject>().setLayer("Title");
						GameObject.Find("Rank").GetComponent<HighScoreObject>().highLightAtScore(m_totalScore);
					}
					showLeaderBoard = true ;
				}
				else
				{
					// Ordinary war turn: any release returns to the war map.
					m_loadlevel = "WarMode";
					Application.LoadLevel(m_loadlevel);
					Globals.GetInstance().GameReset();
					WarManager.manager().DestroyEnemy();
					
				}
			}
			else
			{
				// Arcade before the final stage with the menu not yet shown: the first release
				// keeps this plate visible with its buttons.
				this.transform.localScale 			= Vector3.one;
			}
			
			if(GameObject.Find("TextAnimation")){
				Destroy(GameObject.Find("TextAnimation").gameObject);
			}
			// Hiding the parent of the text rows hides all of them at once.
			m_textLine1.transform.parent.localScale = Vector3.zero;
			//	hide clear text UI. 
			m_imageTextClear.transform.localScale = Vector3.zero;
			// From here on releases reach the button branch.
			m_showMenu = true;
			m_touch = false;
			
		}

		// A press records its collider for the matching release on a later frame.
		if(inputData.touched)
		{
			m_checkCollider = hit2D.collider;
			m_touch  		= true;
		}
		
	}
	

	/// <summary>
	/// Toggles the ButtonUI components of the three buttons, not their lock state.
	/// </summary>
	private void setButtonsEnabled(bool _enabled){
		
		m_mainmenu.GetComponent<ButtonUI>().enabled = _enabled;
		m_save.GetComponent<ButtonUI>().enabled 	= _enabled;
		m_nextstage.GetComponent<ButtonUI>().enabled= _enabled;
		
	}
	

	
	/// <summary>
	/// Builds a child holding a text sprite, placed at the given local offset and drawn on the
	/// GameInterface layer.
	/// </summary>
	private void createTextUI(string _textSpriteName, Transform _parent, Vector3 _positon)
	{
		GameObject gm 		= new GameObject("Text");
		gm.transform.parent	= _parent;
		gm.transform.localPosition = _positon;
		gm.transform.localScale = Vector3.one;
		gm.AddComponent("SpriteRenderer");
		gm.GetComponent<SpriteRenderer>().sortingLayerName 	= "GameInterface";
		gm.GetComponent<SpriteRenderer>().sprite 	= TextUI.GetInstance().getTextSpriteByName(_textSpriteName);

	}
	
	/// <summary>
	/// Scans the 8x8 war map once; a type of 1 returns the city count and any other value the base
	/// count.
	/// </summary>
	private int getBasesAndCities(int _getType = 1)
	{
		int count_cities = 0;
		int count_bases = 0;
		
		for(int i=0; i<8; i++)
		{
			for(int j=0; j<8; j++)
			{
				if(WarManager.manager().GameWapMap().getMapList()[i,j] == WarMap.IS_BASE)
				{
					count_bases++;
				}

				if(WarManager.manager().GameWapMap().getMapList()[i,j] == WarMap.IS_CITY)
				{
					count_cities++;
				}
			}
		}
		if(_getType == 1)
		{
			return count_cities;	
		}
		return count_bases;
	}
}
