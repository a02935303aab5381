using UnityEngine;

/// <summary>
/// Arcade difficulty picker: a release on an unlocked difficulty starts a new game at its first
/// stage, and Load resumes the arcade save; both then load "GamePlay". The newest unlock notice is
/// shown once in Text_lock.
/// </summary>
public class ArcadeModeSelect : MonoBehaviour 
{
	// Indexed by mode, GameStageLevel.PRACETICE to GameStageLevel.VERYHARD.
	private static string[] BUTTON_NAMES = { "btn_Practice", "btn_Easy", "btn_Normal", "btn_Hard", "btn_VeryHard" };

	private GameObject[] m_modes;
	private GameObject m_loadButton;
	private GameObject m_textLock;
	private float m_timeTextLock = -1.0f;

	private Collider2D m_colliderHit;

	// Use this for initialization
	void Start () 
	{
		m_colliderHit = null;
		// Set Game Mode
		Globals.GetInstance().GameMode = Globals.GAME_ARCADE_MODE;
		m_modes = new GameObject[BUTTON_NAMES.Length];
		for (int i = 0; i < m_modes.Length; i++)
		{
			m_modes[i] = GameObject.Find("ArcadeMode/button_select/" + BUTTON_NAMES[i]);
			m_modes[i].GetComponent<ButtonUI>().setLockButton(!GameStageLevel.GetInstance().getGameStageLevelUnlock()[i]);
		}
		m_loadButton = GameObject.Find("ArcadeMode/button_select/btn_LoadGame");
		m_loadButton.GetComponent<ButtonUI>().setLockButton(!GameSave.Manager().checkBeginManualProgress());

		m_textLock = GameObject.Find("Text_lock");
		m_textLock.transform.localScale = Vector3.zero;
		if (Globals.GetInstance().TextUnlock != string.Empty)
		{
			m_textLock.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText(Globals.GetInstance().TextUnlock);
			m_textLock.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = string.Empty;
			m_textLock.transform.localScale = Vector3.one;
			m_timeTextLock = 0.0f;
			Globals.GetInstance().TextUnlock = string.Empty;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_timeTextLock >= 0.0f)
		{
			m_timeTextLock += Time.deltaTime;
			if (m_timeTextLock > Constant.TIME_FOR_SHOW_TEXT_LOCK)
			{
				m_textLock.transform.localScale = Vector3.zero;
				m_timeTextLock = -1.0f;
			}
		}

		InputUIData data = InputUI.GetData();
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(data.point.x,data.point.y), Vector2.zero);
		
		if (data.touched && hit.collider) 
		{
			m_colliderHit = hit.collider;
		}
		
		if (data.ended)
		{
			// As on the war screens, the press must start and end on the same button.
			if (m_colliderHit != null && m_colliderHit == hit.collider)
			{
				for (int i = 0; i < m_modes.Length; i++)
				{
					if (hit.collider == m_modes[i].collider2D && !m_modes[i].GetComponent<ButtonUI>().LockButton)
					{
						Globals.GetInstance().clearScore();
						Globals.GetInstance().ClearDataTanks();
						startGame(i, 0, true);
					}
				}
				if (hit.collider == m_loadButton.collider2D && !m_loadButton.GetComponent<ButtonUI>().LockButton)
				{
					GameSave.Manager().manualLoad();
					Globals.GetInstance().SetResources = GameSave.Manager().data.resourcesBalance;
					Globals.GetInstance().getResourceScore = GameSave.Manager().data.scoreResources;
					Globals.GetInstance().getEnemyScore = GameSave.Manager().data.scoreEnemies;
					Globals.GetInstance().SortDataTankFromManualLoading();
					startGame(GameSave.Manager().data.atMode, GameSave.Manager().data.atStage, false);
				}
			}
			m_colliderHit = null;
		}
	}

	/// <summary>
	/// setTankUnlock also sets the difficulty's start resources, which only a new game takes; a
	/// loaded game keeps the saved funds.
	/// </summary>
	private void startGame(int _mode, int _stage, bool _newGame)
	{
		Globals.GetInstance().Level = _mode;
		Globals.GetInstance().Stage = _stage;
		GameStageLevel.GetInstance().currentMode = _mode;
		GameStageLevel.GetInstance().setTankUnlock(_mode);
		if (_newGame)
		{
			Globals.GetInstance().SetResources = GameStageLevel.GetInstance().getStartResources;
		}
		MapScript.MapPath = GameMaps.GetInstance().gameMode(_mode, _stage);
		CreateEnemy.AIPath = GameAI.GetInstance().gameMode(_mode, _stage);
		Globals.GetInstance().GameReset();
		Globals.GetInstance().saveOldData();
		Application.LoadLevel("GamePlay");
	}
}
