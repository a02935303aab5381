using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state shared by every screen: the game mode and difficulty, the battle state, funds and
/// scores, and the tanks carried from one battle to the next.
/// </summary>
public class Globals
{
    public static int GAME_ARCADE_MODE = 0;
    public static int GAME_WAR_MODE = 1;

    private static Globals m_instance = null;

    private GameState m_state;
    private int m_gameMode;
    private int m_level;
    private int m_stage;
    private int m_warLevel;

    private int m_resources;
    private int m_resourceScore;
    private int m_enemyScore;

    private List<GameTankData> m_dataTanks;
    private List<GameObject> m_currentTanks;

    private int m_oldResources;
    private int m_oldResourceScore;
    private int m_oldEnemyScore;
    private List<GameTankData> m_oldDataTanks;

    private bool m_unlockWarMode;
    private string m_textUnlock;

    /// <summary>
    /// A new game is in arcade mode with 100 funds, as SaveData and GameStageLevel start, and the
    /// snapshot for a restart holds the same values until saveOldData is called.
    /// </summary>
    public Globals()
    {
        m_state = GameState.GAME_START;
        m_gameMode = GAME_ARCADE_MODE;
        m_resources = 100;
        m_dataTanks = new List<GameTankData>();
        m_currentTanks = new List<GameObject>();
        m_oldResources = m_resources;
        m_oldDataTanks = new List<GameTankData>();
        m_textUnlock = string.Empty;
    }

    public static Globals GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new Globals();
        }
        return m_instance;
    }

    public GameState onState
    {
        get { return m_state; }
        set { m_state = value; }
    }

    public int GameMode
    {
        get { return m_gameMode; }
        set { m_gameMode = value; }
    }

    /// <summary>
    /// The arcade difficulty, GameStageLevel.PRACETICE to GameStageLevel.VERYHARD.
    /// </summary>
    public int Level
    {
        get { return m_level; }
        set { m_level = value; }
    }

    public int Stage
    {
        get { return m_stage; }
        set { m_stage = value; }
    }

    public int WarLevel
    {
        get { return m_warLevel; }
        set { m_warLevel = value; }
    }

    public int GetResources
    {
        get { return m_resources; }
    }

    public int SetResources
    {
        set { m_resources = value; }
    }

    public void IncreaseResources(int _value)
    {
        m_resources += _value;
    }

    public void DecreaseResources(int _value)
    {
        m_resources -= _value;
    }

    public int getResourceScore
    {
        get { return m_resourceScore; }
        set { m_resourceScore = value; }
    }

    public int getEnemyScore
    {
        get { return m_enemyScore; }
        set { m_enemyScore = value; }
    }

    public void IncreaseResourceScore(int _value)
    {
        m_resourceScore += _value;
    }

    public void IncreaseEnemyScore(int _value)
    {
        m_enemyScore += _value;
    }

    public void clearScore()
    {
        m_resourceScore = 0;
        m_enemyScore = 0;
    }

    /// <summary>
    /// The tanks carried between battles; each battle builds its units from this list.
    /// </summary>
    public List<GameTankData> GetDataTanks()
    {
        return m_dataTanks;
    }

    /// <summary>
    /// Rebuilds the carried tanks from the player units still in the battle (a unit leaves
    /// GetCurrentTanks as it dies). The base tank belongs to every battle and is not carried.
    /// </summary>
    public void SetDataTanks()
    {
        m_dataTanks.Clear();
        foreach (GameObject _tank in m_currentTanks)
        {
            TankScript _data = _tank.GetComponent<TankScript>();
            if (!_data.isBaseTank)
            {
                m_dataTanks.Add(new GameTankData(_data.TankName, _data.TankName, _data.TankCost, _data.TankHitPoint, _data.TankMaxHitPoint, _data.TankMoveSpeed, _data.TankAtk, _data.TankPower, _data.TankRange));
            }
        }
    }

    public void ClearDataTanks()
    {
        m_dataTanks.Clear();
    }

    /// <summary>
    /// The player units of the running battle, the base tank included; TankScript adds each unit
    /// when it starts and removes it when it dies.
    /// </summary>
    public List<GameObject> GetCurrentTanks()
    {
        return m_currentTanks;
    }

    /// <summary>
    /// Fills the carried tanks from the tank strings of the last manual load: the war save in war
    /// mode, the arcade save otherwise.
    /// </summary>
    public void SortDataTankFromManualLoading()
    {
        SaveData _save = (m_gameMode == GAME_WAR_MODE) ? GameSave.Manager().wardata : GameSave.Manager().data;

        m_dataTanks.Clear();
        foreach (string _tank in _save.totalTankData)
        {
            m_dataTanks.Add(GameSave.Manager().sortTankData(_tank));
        }
    }

    /// <summary>
    /// True when any carried tank is below its max HP, so a repair is worth offering.
    /// </summary>
    public bool checkLowHpAllEnemies()
    {
        foreach (GameTankData _data in m_dataTanks)
        {
            if (_data.TankHitPoint < _data.TankMaxHitpoint)
            {
                return true;
            }
        }
        return false;
    }

    public void repiarAllTanks()
    {
        foreach (GameTankData _data in m_dataTanks)
        {
            _data.TankHitPoint = _data.TankMaxHitpoint;
        }
    }

    /// <summary>
    /// Called before each scene change. Only the per-battle values are reset; funds, scores and
    /// the carried tanks stay for the next screen.
    /// </summary>
    public void GameReset()
    {
        m_state = GameState.GAME_START;
        m_currentTanks.Clear();
    }

    /// <summary>
    /// Takes the snapshot that restartGame puts back: funds, scores and a copy of the carried
    /// tank list. The entries are shared: SetDataTanks replaces them rather than changing them,
    /// and only war mode, which has no restart, repairs them in place.
    /// </summary>
    public void saveOldData()
    {
        m_oldResources = m_resources;
        m_oldResourceScore = m_resourceScore;
        m_oldEnemyScore = m_enemyScore;
        m_oldDataTanks = new List<GameTankData>(m_dataTanks);
    }

    /// <summary>
    /// The list is copied again, so clearing the carried tanks later leaves the snapshot whole for
    /// the next restart.
    /// </summary>
    public void restartGame()
    {
        m_resources = m_oldResources;
        m_resourceScore = m_oldResourceScore;
        m_enemyScore = m_oldEnemyScore;
        m_dataTanks = new List<GameTankData>(m_oldDataTanks);
    }

    /// <summary>
    /// Set when very hard is first unlocked; the main menu shows its notice once and clears it.
    /// </summary>
    public bool UnlockWarMode
    {
        get { return m_unlockWarMode; }
        set { m_unlockWarMode = value; }
    }

    /// <summary>
    /// The GameText key of the newest unlock notice.
    /// </summary>
    public string TextUnlock
    {
        get { return m_textUnlock; }
        set { m_textUnlock = value; }
    }
}
