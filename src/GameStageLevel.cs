/*
 * Holds difficulty unlock state for the session: which modes are open, which tanks may be fielded
 * and how many resources a game starts with. It is a lazily created singleton whose constructor
 * takes the mode flags from GameSave data, so creating it first creates and loads GameSave. Two
 * tank-unlock arrays exist, 11 entries for regular modes and 14 for war mode, and getTankUnlock
 * picks one by the current Globals game mode. Unlocking a mode writes to the save data and calls
 * autoSave at once, so the unlock survives a restart.
 */
using UnityEngine;

public class GameStageLevel{

    public static int PRACETICE = 0;
    public static string STAGE_CLEAR = "StageClear";

    /// <summary>
    /// EASY through VERYHARD are indexes 1 to 4 into the mode-unlock flags and also the values
    /// setTankUnlock accepts.
    /// </summary>
    public static int EASY = 1;
    public static int NORMAL = 2;
    public static int HARD = 3;
    public static int VERYHARD = 4;

    public static GameStageLevel m_instance;

    /// <summary>
    /// Resets war mode to 300 resources with only war tanks 0 to 3 usable.
    /// </summary>
    public void setDefaultWarTankLock()
    {
        Globals.GetInstance().SetResources = 300;

        m_tankWarUnlock[0] = true;
        m_tankWarUnlock[1] = true;
        m_tankWarUnlock[2] = true;
        m_tankWarUnlock[3] = true;
        m_tankWarUnlock[4] = false;
        m_tankWarUnlock[5] = false;
        m_tankWarUnlock[6] = false;
        m_tankWarUnlock[7] = false;
        m_tankWarUnlock[8] = false;
        m_tankWarUnlock[9] = false;
        m_tankWarUnlock[10] = false;
        m_tankWarUnlock[11] = false;
        m_tankWarUnlock[12] = false;
        m_tankWarUnlock[13] = false;
    }

    /// state value.
    bool[] m_tankUnlock;
    /// <summary>
    /// 14 flags for war mode, kept apart from the 11 regular-mode flags so war setups do not change
    /// regular ones.
    /// </summary>
    bool[] m_tankWarUnlock;
    /// <summary>
    /// Taken from the GameSave data when this object is built.
    /// </summary>
    bool[] m_modeUnlock;
    /// <summary>
    /// Mode the player is in; unlockNextMode opens the one after it.
    /// </summary>
    int m_currentMode;
    /// <summary>
    /// Starting resources, set per difficulty by setTankUnlock; 100 until it runs.
    /// </summary>
    int m_startResources = 100;

    public GameStageLevel()
    {
        m_tankUnlock = new bool[11];
        m_tankWarUnlock = new bool[14];
        m_modeUnlock = GameSave.Manager().data.unlockMode();
    }

    public static GameStageLevel GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new GameStageLevel();
        }
        return m_instance;
    }

    /// <summary>
    /// Unlocks the mode after m_currentMode; on very hard (4) there is none, so nothing changes.
    /// The message appears only for a first-time unlock of normal, hard or very hard, and very
    /// hard also unlocks war mode.
    /// </summary>
    public void unlockNextMode()
    {        
        if (m_currentMode + 1 >= m_modeUnlock.Length)
        {
            return;
        }
        bool _before = m_modeUnlock[m_currentMode + 1];
        m_modeUnlock[m_currentMode + 1] = true;

        // Also set on the save data, since autoSave reads the flags from there.
        GameSave.Manager().data.unlockMode()[m_currentMode + 1] = true;
        GameSave.Manager().autoSave();

        if(m_modeUnlock[GameStageLevel.NORMAL] == true && (m_currentMode + 1) == GameStageLevel.NORMAL && _before == false){
            Globals.GetInstance().TextUnlock = "UNLOCK_NORMAL";
        }else if(m_modeUnlock[GameStageLevel.HARD] == true && (m_currentMode + 1) == GameStageLevel.HARD && _before == false){
            Globals.GetInstance().TextUnlock = "UNLOCK_HARD";
        }else if(m_modeUnlock[GameStageLevel.VERYHARD] == true && (m_currentMode + 1) == GameStageLevel.VERYHARD && _before == false){
            Globals.GetInstance().TextUnlock = "UNLOCK_VERYHARD";
            Globals.GetInstance().UnlockWarMode = true;
        }
    }

    /// state value.
    public bool[] getGameStageLevelUnlock()
    {
        return m_modeUnlock;
    }

    /// <summary>
    /// Locks every war tank and leaves resources unchanged.
    /// </summary>
    public void disableAllTankOnWarMode()
    {
        for (int i = 0; i < m_tankWarUnlock.Length; i++)
        {
            m_tankWarUnlock[i] = false;
        }
    }    

    /// <summary>
    /// Returns the field array itself, so callers such as warManualLoad write through it.
    /// </summary>
    public bool[] getTankUnlock()
    {
        if (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
        {
            return m_tankWarUnlock;
        }
        return m_tankUnlock;
    }

    public int currentMode
    {
        get { return m_currentMode;  }
        set { m_currentMode = value; }
    }

    /// <summary>
    /// Sets tank flags and starting resources per difficulty: practice gives 4 tanks and 100, easy
    /// 5 and 100, normal 7 and 200, hard all 11 and 200, very hard all 11 and 500. Any other value
    /// leaves both unchanged.
    /// </summary>
    public void setTankUnlock(int _stage)
    {
        if (_stage == PRACETICE)
        {
            m_startResources = 100;
            m_tankUnlock[0] = true;
            m_tankUnlock[1] = true;
            m_tankUnlock[2] = true;
            m_tankUnlock[3] = true;
            m_tankUnlock[4] = false;
            m_tankUnlock[5] = false;
            m_tankUnlock[6] = false;
            m_tankUnlock[7] = false;
            m_tankUnlock[8] = false;
            m_tankUnlock[9] = false;
            m_tankUnlock[10] = false;
        }
        else if (_stage == EASY)
        {
            m_startResources = 100;
            m_tankUnlock[0] = true;
            m_tankUnlock[1] = true;
            m_tankUnlock[2] = true;
            m_tankUnlock[3] = true;
            m_tankUnlock[4] = true;
            m_tankUnlock[5] = false;
            m_tankUnlock[6] = false;
            m_tankUnlock[7] = false;
            m_tankUnlock[8] = false;
            m_tankUnlock[9] = false;
            m_tankUnlock[10] = false;
        }
        else if (_stage == NORMAL)
        {
            m_startResources = 200;
            m_tankUnlock[0] = true;
            m_tankUnlock[1] = true;
            m_tankUnlock[2] = true;
            m_tankUnlock[3] = true;
            m_tankUnlock[4] = true;
            m_tankUnlock[5] = true;
            m_tankUnlock[6] = true;
            m_tankUnlock[7] = false;
            m_tankUnlock[8] = false;
            m_tankUnlock[9] = false;
            m_tankUnlock[10] = false;
        }
        else if (_stage == HARD || _stage == VERYHARD)
        {
            if (_stage == HARD)
            {
                m_startResources = 200;
            }
            else if (_stage == VERYHARD)
            {
                m_startResources = 500;
            }
            m_tankUnlock[0] = true;
            m_tankUnlock[1] = true;
            m_tankUnlock[2] = true;
            m_tankUnlock[3] = true;
            m_tankUnlock[4] = true;
            m_tankUnlock[5] = true;
            m_tankUnlock[6] = true;
            m_tankUnlock[7] = true;
            m_tankUnlock[8] = true;
            m_tankUnlock[9] = true;
            m_tankUnlock[10] = true;
        }
    }

    public int getStartResources
    {
        get { return m_startResources; }
    }
}
