/*
 * Holds war-map campaign state in a lazily created singleton: the map names read from a text
 * asset, the current WarMap, the turn number, whose turn it is, and per-enemy records of destroyed
 * names. Each record is the string "{Path}<ai name>{Destroy}" followed by comma-terminated names.
 * addWarAIDestroy appends to the record chosen by EnemyIndex and the war level, and
 * getDestroyEnemies parses that record back. reset restores the turn count, production and
 * records, but keeps the enemy index, turn state, boss flag and expansion count.
 */
using UnityEngine;
using System;

public class WarManager
{
	/// <summary>
	/// Single shared instance, created on the first manager() call and never replaced.
	/// </summary>
	private static WarManager m_warManager = null;
	
	WarMap m_gameWarMap;
	
	private const int PLAYER_TURN_STATE = 1;
	private const int ENEMY_TURN_STATE = 2;
	
	private Vector2 m_currentUnit;
	private int m_countTurn; 
	private int m_state;
	private int m_enemyIndex;
	
	string[] m_warmaps;
	
	private bool m_disableProduceUnit;

	private int m_countShardForExpand = 0;

	private bool m_WarBossStage;

	private string[] m_normalEnemiesList;
	private string[] m_hardEnemiesList;

	private string[] m_stringSeparators = new string[] {"\n"};
	private string[] m_stringSeparators2 = new string[] {","};

	public WarManager ()
	{
		TextAsset binAsset = Resources.Load (Constant.WARMAPLIST_PATH) as TextAsset;

		// StringSplitOptions.None keeps empty entries, so blank lines or a trailing newline become
		// empty map names that getWarMap can return.
		m_warmaps = binAsset.text.Split (m_stringSeparators, StringSplitOptions.None);

		m_gameWarMap = null;
		m_enemyIndex = 1;
		m_disableProduceUnit = false;
		m_WarBossStage = false;

		// Seven normal and nine hard records, indexed by EnemyIndex; reset rebuilds them with the
		// same text.
		m_normalEnemiesList = new string[7];
		m_hardEnemiesList = new string[9];

		for(int i=0; i<7;i++)
		{
			m_normalEnemiesList[i] = "{Path}aiwn" + i + "{Destroy}";
		}

		for(int i=0; i<9;i++)
		{
			m_hardEnemiesList[i] =  "{Path}aiwh" + i + "{Destroy}";
		}
	}
	
	public static WarManager manager ()
	{
		if (m_warManager == null)
		{
			m_warManager = new WarManager ();
		}
		
		return m_warManager;
	}
	
	public void CreateWarMap ()
	{
		m_gameWarMap = null;
		m_gameWarMap = new WarMap ();
		m_state = PLAYER_TURN_STATE;
	}

	public void disableProduceUnit()
	{
		m_disableProduceUnit = true;
	}

	public bool getDisableProduceUnit
	{
		get{return m_disableProduceUnit;}
	}
	
	/**@brief 혹성 맵요청*/
	public WarMap GameWapMap ()
	{
		return m_gameWarMap;
	}
	
	public void DestroyEnemy ()
	{
		// The key is built from the truncated unit coordinates, so (3.7, 5.2) gives "3x5". The
		// enemy slot is set to the text "null", the map cell is emptied and the mother ship moves
		// onto that cell.
		m_gameWarMap.getIndexEnemyList [m_gameWarMap.getIndexEnemy (((int)m_currentUnit.x) + "x" + ((int)m_currentUnit.y))] = "null";
		m_gameWarMap.getMapList () [(int)m_currentUnit.x, (int)m_currentUnit.y] = WarMap.IS_EMPTY;
		m_gameWarMap.matherShipPosition = new Vector2 (m_currentUnit.x, m_currentUnit.y);
	}
	
	public bool isPlayerTurnState
	{
		get{
			if (m_state == PLAYER_TURN_STATE)
				return true;
			else {
				return false;
			}
		}
	}
	
	
	public bool isEnemyTurnState
	{
		get{return m_state == ENEMY_TURN_STATE ? true : false;}
	}
	
	public void setStartEnemyTurnState()
	{
		m_state = ENEMY_TURN_STATE;
	}
	public void setStartPlayerTurnState()
	{
		m_state = PLAYER_TURN_STATE;
	}
	
	public int getTurnNumber
	{
		get{ return m_countTurn;}
	}
	
	public int setTurnNumber
	{
		set{ m_countTurn = value;}
	}
	
	public void countTurnIndex()
	{
		m_countTurn++;
	}
	
	public Vector2 CurrentUnit
	{
		get{ return m_currentUnit;}
		set{ m_currentUnit = value;}
	}
	
	public string getWarMap()
	{
		// Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1 can
		// be picked.
		return m_warmaps[UnityEngine.Random.Range(0, m_warmaps.Length)];
	}
	
	public string getWarAI()
	{
		if(Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
		{
			// Names are one above the index, so EnemyIndex 1 gives "aiwn2"; any war level other
			// than WAR_NORMAL uses the hard prefix.
			return "aiwn" + (m_enemyIndex+1);
		}
		else
		{
			return "aiwh" + (m_enemyIndex+1);
		}

	}

	public string[] getWarNormalDestroyList()
	{
		return m_normalEnemiesList;
	}

	public string[] getWarHardDestroyList()
	{
		return m_hardEnemiesList;
	}
	
	public string getWarAIDestroy()
	{
		if(Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
		{
			// EnemyIndex must be below 7 on normal and below 9 on hard, or the array access
			// throws.
			return m_normalEnemiesList[m_enemyIndex];
		}
		else
		{
			return m_hardEnemiesList[m_enemyIndex];
		}
	}
	
	public void addWarAIDestroy(string _name)
	{
		if(Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
		{
			// Each name is appended with a trailing comma, and the loop then logs every record.
			m_normalEnemiesList[m_enemyIndex] = m_normalEnemiesList[m_enemyIndex] + _name + ",";

			for(int i=0; i<7;i++)
			{
				Debug.Log (m_normalEnemiesList[i]);
			}
		}
		else
		{
			m_hardEnemiesList[m_enemyIndex] = m_hardEnemiesList[m_enemyIndex] + _name + ",";

			for(int i=0; i<9;i++)
			{
				Debug.Log (m_hardEnemiesList[i]);
			}
		}
	}
	
	
	public int EnemyIndex
	{
		get{ return m_enemyIndex;}
		set{ m_enemyIndex = value;}
	}
	
	public void reset ()
	{
		// Turn counting restarts at 1.
		m_countTurn = 1;
		Globals.GetInstance().ClearDataTanks();

		m_disableProduceUnit = false;

		for(int i=0; i<7;i++)
		{
			m_normalEnemiesList[i] = "{Path}aiwn" + i + "{Destroy}";
		}
		
		for(int i=0; i<9;i++)
		{
			m_hardEnemiesList[i] =  "{Path}aiwh" + i + "{Destroy}";
		}
	}

	public void countShardExpand()
	{
		m_countShardForExpand++;
	}

	public bool checkExpand()
	{
		// Returns true only on the call where the count equals MAX_EXPAND_PRODUCE_UNIT exactly,
		// and the counter then restarts from zero.
		if(m_countShardForExpand == Constant.MAX_EXPAND_PRODUCE_UNIT)
		{
			m_countShardForExpand = 0;
			return true;
		}

		return false;
	}

	public bool WarBossStage
	{
		set{ m_WarBossStage = value;}
		get{ return m_WarBossStage;}
	}

	public string[] getDestroyEnemies()
	{
		//제일 앞
		string _start = "{Path}";

		//제일 끝
		string _end = "{Destroy}";
		
		int _numStart = getWarAIDestroy().IndexOf(_start) + _start.Length;
		int _numLength = getWarAIDestroy().IndexOf(_end) - (getWarAIDestroy().IndexOf(_start) + _start.Length);
		
		string _destorys = getWarAIDestroy().Substring(_numStart, _numLength);
		
		// Returns the text after {Destroy}, split on commas. For example,
		// "{Path}aiwn1{Destroy}a,b," gives "a", "b" and "", and a record with nothing appended
		// gives one empty string.
		_numStart = getWarAIDestroy().IndexOf(_end) + _end.Length;
		_numLength = getWarAIDestroy().Length - (getWarAIDestroy().IndexOf(_end) + _end.Length); 
		
		_destorys = getWarAIDestroy().Substring(_numStart, _numLength);
		string[] _splitStringDestroys = _destorys.Split (m_stringSeparators2, StringSplitOptions.None);

		return _splitStringDestroys;
	}
}
