/*
 * Holds one save-game state: the current stage and mode, resource balance, scores, tank lists,
 * sound volumes and which modes and explanations are unlocked, plus the War-mode map, unit hit
 * points and turn. The constructor sets up a new game, and the properties and accessor methods let
 * other code read and change the state in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveData
{
	public SaveData()
	{
		m_totalTankData				= new List<string>();
		m_basesAndCitiesRuin		= new List<string>();
		m_hpWarMode					= new Dictionary<string, int>();
		// Five mode flags, eight by eight War-map cells and fourteen explanation flags; all start
		// false or zero apart from the two set below.
		m_modeUnlock 				= new bool[5];
		m_warmap					= new int[8, 8];
		m_explanUnlock				= new bool[14];

		// A new save starts with only practice and easy unlocked.
		m_modeUnlock[GameStageLevel.PRACETICE]	= true;
		m_modeUnlock[GameStageLevel.EASY]		= true;
		m_stage						= 0;
		m_mode						= 0;
		// Starting resource balance for a new game.
		m_resources					= 100;
		m_totalTank					= 0;
		m_beginSave					= 0;
		// Volumes start at 1, the full value on Unity's 0 to 1 volume scale.
		m_soundEFX					= 1f;
		m_soundBGM					= 1f;
		m_warTurn					= 0;
		m_scoreEnemy				= 0;
		m_scoreResource				= 0;
	}

	// Function
	public Vector2 MatherShipPosition
	{
		get { return m_matherShipPos; }
		set { m_matherShipPos = value; }
	}
	/// <summary>
	/// Left null by the constructor; it holds nothing until a caller assigns an array.
	/// </summary>
	public string[] warEnemyIndex 
	{
		get { return m_warEnemyIndex; }
		set { m_warEnemyIndex = value; }
	}
	/// <summary>
	/// These three methods return the stored collections themselves, so edits made to them change
	/// this save directly.
	/// </summary>
	public Dictionary<string, int> warUnitHP()
	{
		return m_hpWarMode;
	}
	public int[,] warMap()
	{
		return m_warmap;
	}
	public bool[] unlockMode()
	{
		return m_modeUnlock;
	}
	public int atStage
	{
		get { return m_stage; }
		set { m_stage = value; }
	}
	public int atMode
	{
		get { return m_mode; }
		set { m_mode = value; }
	}
	public int WarTurn
	{
		get { return m_warTurn; }
		set { m_warTurn = value; }
	}
	public int WarLevel
	{
		get { return m_warLevel; }
		set { m_warLevel = value; }
	}
	public int resourcesBalance
	{
		get { return m_resources; }
		set { m_resources = value; }
	}
	public int scoreResources
	{
		get { return m_scoreResource; }
		set { m_scoreResource = value; }
	}
	public int scoreEnemies
	{
		get { return m_scoreEnemy; }
		set { m_scoreEnemy = value; }
	}
	public int totalTanks
	{
		get { return m_totalTank; }
		set { m_totalTank = value; }
	}
	public int beginSave
	{
		get { return m_beginSave; }
		set { m_beginSave = value; }
	}
	public int countWarAddEnemy
	{
		get { return m_countWarAddEnemy; }
		set { m_countWarAddEnemy = value; }
	}
	public List<string> basesAndCitiesRuin
	{
		get { return m_basesAndCitiesRuin; }
		set { m_basesAndCitiesRuin = value; }
	}
	public List<string> totalTankData
	{
		get { return m_totalTankData; }
		set { m_totalTankData = value; }
	}
	public float soundEFX
	{
		get { return m_soundEFX; }
		set { m_soundEFX = value; }
	}
	public float soundBGM
	{
		get { return m_soundBGM; }
		set { m_soundBGM = value; }
	}
	public bool[] explanUnlock
	{
		get { return m_explanUnlock; }
		set { m_explanUnlock = value; }
	}

	// Property
	private float					m_soundEFX;
	private float					m_soundBGM;

	private int						m_stage;
	private int						m_mode;
	private int						m_resources;
	private int						m_scoreEnemy;
	private int						m_scoreResource;
	private int						m_totalTank;
	private int						m_beginSave;

	private bool[]					m_modeUnlock;

	private List<string> 			m_totalTankData;
	private List<string> 			m_basesAndCitiesRuin;

	// War Mode
	private int[,]					m_warmap;
	private Dictionary<string, int>	m_hpWarMode;
	private string[] 				m_warEnemyIndex;
	private int						m_warTurn;
	private int						m_warLevel;
	private Vector2					m_matherShipPos;

	private bool[] 					m_explanUnlock;
	private int 					m_countWarAddEnemy;
}
