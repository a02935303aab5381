/*
 * Runs a pause popup. Each frame it raycasts at the current UI input point and remembers the
 * collider under a touch. It acts only when the touch ends over that same collider. Continue hides
 * the popup and unpauses the game. Restart, retreat and main menu open a shared yes/no confirm box
 * that stores the scene to load in m_loadlevel, and the yes button loads that scene. In the
 * WarMode scene a save button writes a manual save and shows a timed notice that locks the other
 * buttons until it hides.
 */
using UnityEngine;

public class PausePupup : MonoBehaviour
{
	private GameObject m_continue;
	private GameObject m_restart;
	private GameObject m_save;
	
	private GameObject m_mainmenu;
	
	private GameObject m_confirm;
	private GameObject m_guideText;
	private GameObject m_btnYes;
	private GameObject m_btnNo;
	
	private GameObject m_textLock;
	
	/// <summary>
	/// True while the confirm box is shown; it sends ended touches to the yes/no buttons instead of
	/// the main buttons.
	/// </summary>
	private bool m_confirmPopup;
	/// <summary>
	/// Scene the yes button loads, set when the confirm box opens: the current scene for an arcade
	/// restart, "WarMode" for a retreat, "Menu" for main menu.
	/// </summary>
	private string m_loadlevel;
	/// <summary>
	/// Collider under the point when the touch began; cleared at every touch end.
	/// </summary>
	private Collider2D m_checkCollider;
	
	private bool m_showTextLock;
	private float m_timeTextLock;
	
	/// <summary>
	/// Blocks a second save until a new touch on an unlocked save button clears it.
	/// </summary>
	private bool m_saveCompleted;
	// Use this for initialization
	void Start ()
	{
		m_continue = transform.FindChild("btn_Continue").gameObject;
		m_mainmenu = transform.FindChild("btn_MainMenu").gameObject;
		
		// Only one of restart and save is looked up: arcade mode and any scene other than WarMode
		// get restart, and the WarMode scene outside arcade gets save; later code checks the scene
		// before using either.
		if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
		{
			m_restart = transform.FindChild("btn_Restart").gameObject;
		}
		else if(Application.loadedLevelName == "WarMode")
		{
			m_save = transform.FindChild("btn_Save").gameObject;
		}
		else
		{
			m_restart = transform.FindChild("btn_Restart").gameObject;
		}
		
		m_confirm = transform.FindChild("confirm").gameObject;
		m_btnYes = m_confirm.transform.FindChild("btn_yes").gameObject;
		m_btnNo = m_confirm.transform.FindChild("btn_no").gameObject;
		
		// Adds sprite labels under the confirm box and its yes/no buttons, each offset by -0.1 on
		// z from its parent.
		createTextUI("quittext",m_confirm.transform,new Vector3(0,0.8f,-0.1f));
		createTextUI("yes",m_btnYes.transform,new Vector3(0.0f,0.0f,-0.1f));
		createTextUI("no",m_btnNo.transform,new Vector3(0.0f,0.0f,-0.1f));
		
		m_confirmPopup = false;
		
		if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && Application.loadedLevelName == "WarMode")
		{
			m_textLock = GameObject.Find("Text_lock").gameObject;
			m_textLock.transform.FindChild("_textinfo/line1").GetComponent<MeshRenderer>().sortingLayerName = "Title";
			m_textLock.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText("SAVE_COMPLETED");
			// Scale zero hides the notice without deactivating it; the popup and confirm box are
			// hidden and shown the same way.
			m_textLock.transform.localScale = Vector3.zero;
		}
		m_showTextLock = false;
		m_timeTextLock = 0.0f;
		
		m_saveCompleted = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		InputUIData _data = InputUI.GetData();
		
		// A zero direction makes the raycast a point test: hit.collider is the 2D collider
		// covering the input point, or null.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(_data.point.x,_data.point.y), Vector2.zero);
		
		if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && Application.loadedLevelName == "WarMode")
		{
			// The saved notice stays up for Constant.TIME_FOR_SHOW_TEXT_LOCK seconds of
			// accumulated frame time, then hides and unlocks continue, main menu and save; the next
			// touch re-arms the save.
			if(m_showTextLock && m_timeTextLock < Constant.TIME_FOR_SHOW_TEXT_LOCK)
			{
				m_timeTextLock += Time.deltaTime;	
			}
			else if(m_showTextLock)
			{
				m_showTextLock = false;
				m_textLock.transform.localScale = Vector3.zero;
				m_continue.GetComponent<ButtonUI>().LockButton = false;
				m_mainmenu.GetComponent<ButtonUI>().LockButton = false;
				m_save.GetComponent<ButtonUI>().LockButton = false;
			}
		}
		
		if(_data.touched)
		{
			m_checkCollider = hit.collider;
			
			// A fresh touch while save is unlocked clears m_saveCompleted and resets the save
			// button's look.
			if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && Application.loadedLevelName == "WarMode" && !m_save.GetComponent<ButtonUI>().LockButton )
			{
				m_saveCompleted = false;
				m_save.GetComponent<ButtonUI>().defaultButton();
			}
		}
		
		if(_data.ended)
		{
			// Ended touches are ignored while the saved notice is shown.
			if(m_checkCollider != null && !m_showTextLock)
			{
				// Press and release must hit the same collider; for example, pressing continue and
				// releasing on main menu does nothing.
				if(!m_confirmPopup && hit.collider == m_checkCollider)
				{
					if (hit.collider == m_continue.collider2D)
					{
						this.transform.localScale = Vector3.zero;
        				Globals.GetInstance().onState = GameState.GAME_UNPAUSE;
						GameSound.StartSFX("Active");
					}
					else if (Application.loadedLevelName != "WarMode" && hit.collider == m_restart.collider2D)
       				{
						// Restart in arcade mode and retreat in war mode both use the confirm box;
						// the sprite swapped onto its Text child sets the prompt.
						m_confirm.transform.localScale = Vector3.one;
						m_confirmPopup = true;
						
						if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
						{
							m_loadlevel = Application.loadedLevelName;
							m_confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("resetstage");
	        				GameSound.StartSFX("Active");
							disableAllButton();
						}
						else if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
						{
							// re-set data Tank before retreat //
							Globals.GetInstance().SetDataTanks();
							// Retreat reloads the WarMode scene rather than the current one.
							m_loadlevel = "WarMode";
							
							m_confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("retreat");
	        				GameSound.StartSFX("Active");
							disableAllButton();
						}
					}
					else if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && Application.loadedLevelName == "WarMode" && hit.collider == m_save.collider2D && !m_saveCompleted)
					{
						// Saving locks the save, continue and main menu buttons and starts the
						// notice timer; Update unlocks them when the timer runs out, and
						// m_saveCompleted stops a repeat save.
						m_save.GetComponent<ButtonUI>().setLockButton(true);
						GameSave.Manager().warManualSave();
						
						GameSound.StartSFX("Active");
						
						m_textLock.transform.localScale = Vector3.one;
						
						m_showTextLock = true;
						m_timeTextLock = 0.0f;
						
						m_save.GetComponent<ButtonUI>().LockButton = true;
						m_continue.GetComponent<ButtonUI>().LockButton = true;
						m_mainmenu.GetComponent<ButtonUI>().LockButton = true;
						
						m_saveCompleted = true;
					}
					else if (hit.collider == m_mainmenu.collider2D)
					{
						m_confirm.transform.localScale = Vector3.one;
						m_confirmPopup = true;
						m_loadlevel = "Menu";
						m_confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("quittext");
        				GameSound.StartSFX("Active");
						disableAllButton();
					}
				}
				else if (hit.collider == m_btnYes.collider2D)
        		{
					// Yes hides both boxes, re-enables the buttons, then loads m_loadlevel and
					// resets the global game state.
					this.transform.localScale = Vector3.zero;
					m_confirm.transform.localScale = Vector3.zero;
					m_confirmPopup = false;
					enableAllButton();
					
					Application.LoadLevel(m_loadlevel);
					Globals.GetInstance().GameReset();
					
					if(Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE)
					{
						Globals.GetInstance().ClearDataTanks();
					}
					else if(Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
					{
						// In war mode only quitting to the menu resets the war manager and clears
						// tank data; a retreat keeps both.
						if(m_loadlevel == "Menu")
						{
							WarManager.manager().reset();
							Globals.GetInstance().ClearDataTanks();
						}
					}
					
					// When the target equals the scene name read here, as with an arcade restart,
					// restartGame also runs.
					if(m_loadlevel == Application.loadedLevelName)
					{
						Globals.GetInstance().restartGame();
					}
					
					GameSound.StopBGM("AbyssMasterA");
					GameSound.StartSFX("Active");
				}
				else if (hit.collider == m_btnNo.collider2D)
	            {
					// No only closes the confirm box and re-enables the buttons; m_loadlevel stays
					// as it is until the next confirm sets it.
					m_confirm.transform.localScale = Vector3.zero;
					m_confirmPopup = false;
					enableAllButton();
					GameSound.StartSFX("Discharge");
					
				}
			}
			
			m_checkCollider = null;
		}
	}
	
	/// <summary>
	/// Disables main menu, continue and whichever of restart or save this scene uses while the
	/// confirm box is open; enableAllButton reverses it for the same buttons.
	/// </summary>
	private void disableAllButton()
	{
		m_mainmenu.GetComponent<ButtonUI>().disableButton();
		
		if(Application.loadedLevelName != "WarMode")
		{
			m_restart.GetComponent<ButtonUI>().disableButton();
		}
		else
		{
			m_save.GetComponent<ButtonUI>().disableButton();
		}
		m_continue.GetComponent<ButtonUI>().disableButton();
	}
	
	private void enableAllButton()
	{
		m_mainmenu.GetComponent<ButtonUI>().enableButton();
		
		if(Application.loadedLevelName != "WarMode")
		{
			m_restart.GetComponent<ButtonUI>().enableButton();
		}
		else
		{
			m_save.GetComponent<ButtonUI>().enableButton();
		}
		
		m_continue.GetComponent<ButtonUI>().enableButton();
	}
	
	private void createTextUI(string _textSpriteName, Transform _parent, Vector3 _positon)
	{
		// Builds a child named Text holding a TextUI sprite, drawn on the GameInterface sorting
		// layer at unit local scale.
		GameObject _text = new GameObject("Text");
		_text.transform.parent = _parent;
		_text.transform.localPosition = _positon;
		_text.transform.localScale = Vector3.one;
		_text.AddComponent("SpriteRenderer");
		_text.GetComponent<SpriteRenderer>().sortingLayerName = "GameInterface";
		_text.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(_textSpriteName);
	}
}
