/*
 * Runs the game-over screen. On load it picks the leaderboard stage, builds the confirm dialog
 * labels and works out the total score. In war mode it also shows the turn and score, and saves
 * the rank for the normal or hard level. Update acts when a press is released. The first release
 * opens the restart and main menu panel, or in war mode goes straight to the leaderboard. Choosing
 * Yes on the quit confirm saves the rank and shows the leaderboard, and a release while the
 * leaderboard is up loads the menu scene.
 */
using UnityEngine;

public class Lose : MonoBehaviour {
	private	GameObject		m_restart;
	private	GameObject		m_mainmenu;
	private GameObject 		m_confirm;
	private GameObject 		m_guideText; 
	private	GameObject		m_btnYes;
	private	GameObject		m_btnNo;

	private GameObject m_textLine1;
	private GameObject m_numberLine1;

	private GameObject m_textLine2;
	private GameObject m_numberLine2;

	private GameObject m_text;		// root of the score lines, found before the labels named Text are made

	private bool			m_confirmPopup;
	
	private string			m_loadlevel;
	
	private Collider2D 		m_checkCollider;
	
	private bool			m_showMenu;
	private bool			m_showLeaderBoard;
	private bool			m_touch;

	private int m_totalScore;

	// Use this for initialization
	void Start () {

		if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
						if (Globals.GetInstance ().WarLevel == WarMap.WAR_NORMAL) {
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().SetStage = (int)EnumGameModeTitle.WAR_NORMAL;
						} else if (Globals.GetInstance ().WarLevel == WarMap.WAR_HARD) {
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().SetStage = (int)EnumGameModeTitle.WAR_HARD;
						}
				} else {
						GameObject.Find ("Rank").GetComponent<HighScoreObject> ().SetStage = GameStageLevel.GetInstance ().currentMode;
				}

		m_restart		= transform.FindChild ("btn_Restart").gameObject;
		m_mainmenu		= transform.FindChild ("btn_MainMenu").gameObject;
		m_confirm 		= transform.FindChild ("confirm").gameObject;
		
		m_btnYes		= m_confirm.transform.FindChild ("btn_yes").gameObject;
		m_btnNo			= m_confirm.transform.FindChild ("btn_no").gameObject;
		
		m_text			= GameObject.Find ("Text");
		createTextUI("quittext", 	m_confirm.transform, new Vector3 (0, 0.8f, -0.1f));
		createTextUI("yes", 		m_btnYes.transform, new Vector3 (0, 0.0f, -0.1f));
		createTextUI("no", 			m_btnNo.transform, new Vector3 (0, 0.0f, -0.1f));

		m_confirmPopup 	= false;
		m_showMenu		= false;
		m_touch			= false;
		m_showLeaderBoard = false;

		if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {

			m_textLine1 		= GameObject.Find("Text/line1_text").gameObject;
			m_numberLine1 		= GameObject.Find("Text/line1_number").gameObject;

			m_textLine2 		= GameObject.Find("Text/line2_text").gameObject;
			m_numberLine2 		= GameObject.Find("Text/line2_number").gameObject;

			m_textLine1.GetComponent<MeshRenderer>().sortingLayerName = "Title";
			m_numberLine1.GetComponent<MeshRenderer>().sortingLayerName = "Title";
			m_textLine2.GetComponent<MeshRenderer>().sortingLayerName = "Title";
			m_numberLine2.GetComponent<MeshRenderer>().sortingLayerName = "Title";
		
			// The war total includes the turn count. For example, enemy score 300, resource score
			// 50, 12 turns and 40 resources give 402. The other modes leave out the turns.
			m_totalScore = Globals.GetInstance().getEnemyScore + 
							Globals.GetInstance().getResourceScore + 
							WarManager.manager().getTurnNumber +
							Globals.GetInstance().GetResources;
	
			m_textLine1.GetComponent<TextMesh>().text = "Turn";
			m_numberLine1.GetComponent<TextMesh>().text = WarManager.manager().getTurnNumber.ToString();

			m_numberLine2.GetComponent<TextMesh>().text = m_totalScore.ToString();
		} else {
				m_totalScore = Globals.GetInstance().getEnemyScore + 
								Globals.GetInstance().getResourceScore + 
								Globals.GetInstance().GetResources;
		}

		// Only war mode saves the rank here; the other modes save it when Yes is chosen on the
		// quit confirm.
		if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
						if (Globals.GetInstance ().WarLevel == WarMap.WAR_NORMAL) {
								GameSave.Manager ().addRankData ((int)EnumGameModeTitle.WAR_NORMAL, m_totalScore, false);
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().UpdateText ();
						} else if (Globals.GetInstance ().WarLevel == WarMap.WAR_HARD) {
								GameSave.Manager ().addRankData ((int)EnumGameModeTitle.WAR_HARD, m_totalScore, false);
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().UpdateText ();
						}
				}
	}
	// Update is called once per frame
	void Update () {
				
		InputUIData p_data = InputUI.GetData();
		
		// A zero direction makes the raycast a point test that returns the collider under the
		// touch, if there is one.
		RaycastHit2D p_hit = Physics2D.Raycast(new Vector2(p_data.point.x, p_data.point.y), Vector2.zero);	
		
		// The release is checked before the press, so the collider stored at the press is compared
		// with the one under the finger at the release.
		if (p_data.ended && m_touch) {
						if (GameObject.Find ("TextAnimation")) {
								Destroy (GameObject.Find ("TextAnimation").gameObject);
						}

						// Only the release after the one that turned the leaderboard on reaches
						// this line, because the flag is set further down in that same pass.
						if (m_showLeaderBoard) {
								Application.LoadLevel ("Menu");
						}

						if (m_showMenu && m_checkCollider) {
								// Restart and main menu need the release to land on the collider
								// that was pressed. Yes and No below only need some collider to
								// have been pressed, and are reached when the confirm is open or
								// when the release lands elsewhere.
								if (!m_confirmPopup && p_hit.collider == m_checkCollider	) {

										if (p_hit.collider == m_restart.collider2D) {
												transform.localScale = Vector3.zero;
												Globals.GetInstance ().GameReset ();
												Application.LoadLevel ("GamePlay");
												Globals.GetInstance ().restartGame ();
										}
										
										// Retreat back to the main menu
										else if (p_hit.collider == m_mainmenu.collider2D) {
												m_confirm.transform.localScale 	= Vector3.one;
												m_confirmPopup					= true;
												m_loadlevel						= "Menu";
			
												// FindChild searches only direct children, so this
												// finds the quittext label made in Start, not the
												// yes and no labels one level deeper.
												m_confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = 
																			TextUI.GetInstance().getTextSpriteByName("quittext");
										}
								}
								else if (p_hit.collider == m_btnYes.collider2D) {
										transform.localScale = Vector3.zero;
										m_confirm.transform.localScale 	= Vector3.zero;
										m_confirmPopup			= false;
										setButtonsEnabled(true);
										Globals.GetInstance ().GameReset ();
										Globals.GetInstance ().ClearDataTanks ();
										m_showLeaderBoard = true;
			
										GameSave.Manager ().addRankData (Globals.GetInstance ().Level, m_totalScore, false);
										GameObject.Find ("Rank").GetComponent<HighScoreObject> ().UpdateText ();
								}
								else if (p_hit.collider == m_btnNo.collider2D) {
										m_confirm.transform.localScale 	= Vector3.zero;
										m_confirmPopup			= false;
										setButtonsEnabled(true);
								}
				
								// After this is cleared, a later release acts on a button only if
								// a new press was recorded over a collider.
								m_checkCollider = null;
						} else if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
								transform.localScale = Vector3.zero;
								m_confirm.transform.localScale 	= Vector3.zero;
								m_confirmPopup			= false;
								setButtonsEnabled (true);
								Globals.GetInstance ().GameReset ();
								Globals.GetInstance ().ClearDataTanks ();
								m_showLeaderBoard = true;
						} else {
								// Other modes reveal the restart and main menu panel on the first
								// release.
								if (!m_showLeaderBoard) {
										transform.localScale = Vector3.one;
								}
						}

						// Hides the score lines and brings the rank list forward with the current
						// total highlighted.
						if (m_showLeaderBoard) {
								m_text.transform.localScale = Vector3.zero;
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().setLayer ("Title");
								GameObject.Find ("Rank").GetComponent<HighScoreObject> ().highLightAtScore (m_totalScore);
						}
		   		
						m_showMenu 	= true;
						m_touch		= false;
				}
				
				// A press only records what it is over; every action waits for the release.
				if (p_data.touched) {
						m_checkCollider	= p_hit.collider;
						m_touch			= true;
				}
	
	}
	
	/// <summary>
	/// Turns the ButtonUI components of the two panel buttons on or off; here they are only ever
	/// turned back on after the confirm closes.
	/// </summary>
	void setButtonsEnabled(bool _enabled) {
		m_mainmenu.GetComponent<ButtonUI>().enabled		= _enabled;
		m_restart.GetComponent<ButtonUI>().enabled		= _enabled;
	}

	/// <summary>
	/// Makes a child named Text at the given local offset, drawn on the GameInterface layer with
	/// the named sprite from TextUI.
	/// </summary>
	void createTextUI(string _textSpriteName, Transform _parent, Vector3 _positon) {
		GameObject tempobj 		= new GameObject("Text");
		
		tempobj.transform.parent 	= _parent;
		tempobj.transform.localPosition 	= _positon;
		tempobj.transform.localScale = Vector3.one;
		tempobj.AddComponent("SpriteRenderer");
		tempobj.GetComponent<SpriteRenderer>().sortingLayerName = "GameInterface";
		tempobj.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(_textSpriteName);
	}
}
