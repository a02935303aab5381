/*
 * Persists and restores game progress through Unity PlayerPrefs: unlocked difficulty modes, sound
 * volumes, per-mode high-score tables, and two manual save slots (one for a regular game, one for
 * war mode). GameSave is a lazily created singleton. Its first Manager() call loads unlocked
 * modes, sound settings and rank tables from PlayerPrefs before returning. Manual loads copy saved
 * values into the data or wardata SaveData objects and keep tank entries as tagged strings, which
 * sortTankData turns back into GameTankData. Each save writes a count key before its indexed keys,
 * and the matching load reads that count to know how many indexed keys to fetch.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSave
{
    /// <summary>
    /// Progress for regular play: unlocked modes, sound volumes and the values manualLoad restores.
    /// </summary>
    private SaveData m_data;
    /// <summary>
    /// warManualLoad fills this object rather than m_data, so a war load leaves the regular slot's
    /// values in m_data as they were.
    /// </summary>
    private SaveData m_wardata;
    /// <summary>
    /// Seven rank tables, each read and written at indexes 0 to RankData.MAX_USER_NUMBER - 1 as
    /// parallel score, date and clear-flag arrays.
    /// </summary>
    private RankData m_rank;

    public GameSave()
    {
        m_data = new SaveData();
        m_wardata = new SaveData();
        m_rank = new RankData();
    }

    private static GameSave m_instance = null;
    /// <summary>
    /// Returns the shared instance, creating and loading it on first use; later calls return the
    /// same object without reloading.
    /// </summary>
    public static GameSave Manager()
    {
        if (m_instance == null)
        {
            m_instance = new GameSave();
            // The saved progress comes back once, before any screen reads or writes it.
            m_instance.autoLoad();
            m_instance.loadRankData();
        }
        return m_instance;
    }

    public SaveData data
    {
        get { return m_data; }
        set { m_data = value; }
    }

    public SaveData wardata
    {
        get { return m_wardata; }
        set { m_wardata = value; }
    }

    public RankData rank
    {
        get { return m_rank; }
        set { m_rank = value; }
    }

    /// <summary>
    /// Reads every rank slot of all seven modes. PlayerPrefs returns 0 or an empty string for
    /// missing keys, so a fresh install gives zero scores, empty dates and false flags. A Point key
    /// is true only when it holds exactly 1.
    /// </summary>
    public void loadRankData()
    {
        for (int i = 0; i < RankData.MAX_USER_NUMBER; ++i)
        {
            m_rank.ArcadePractice[i] = PlayerPrefs.GetInt("RankArcadePractice" + i);
            m_rank.ArcadeEasy[i] = PlayerPrefs.GetInt("RankArcadeEasy" + i);
            m_rank.ArcadeNormal[i] = PlayerPrefs.GetInt("RankArcadeNormal" + i);
            m_rank.ArcadeHard[i] = PlayerPrefs.GetInt("RankArcadeHard" + i);
            m_rank.ArcadeVeryHard[i] = PlayerPrefs.GetInt("RankArcadeVeryHard" + i);
            m_rank.WarNormal[i] = PlayerPrefs.GetInt("RankWarNormal" + i);
            m_rank.WarHard[i] = PlayerPrefs.GetInt("RankWarHard" + i);

            m_rank.ArcadePracticeDate[i] = PlayerPrefs.GetString("dateRankArcadePractice" + i);
            m_rank.ArcadeEasyDate[i] = PlayerPrefs.GetString("dateRankArcadeEasy" + i);
            m_rank.ArcadeNormalDate[i] = PlayerPrefs.GetString("dateRankArcadeNormal" + i);
            m_rank.ArcadeHardDate[i] = PlayerPrefs.GetString("dateRankArcadeHard" + i);
            m_rank.ArcadeVeryHardDate[i] = PlayerPrefs.GetString("dateRankArcadeVeryHard" + i);
            m_rank.WarNormalDate[i] = PlayerPrefs.GetString("dateRankWarNormal" + i);
            m_rank.WarHardDate[i] = PlayerPrefs.GetString("dateRankWarHard" + i);

            m_rank.ArcadePracticePoint[i] = (PlayerPrefs.GetInt("PointRankArcadePractice" + i) == 1 ? true : false);
            m_rank.ArcadeEasyPoint[i] = (PlayerPrefs.GetInt("pointRankArcadeEasy" + i) == 1 ? true : false);
            m_rank.ArcadeNormalPoint[i] = (PlayerPrefs.GetInt("pointRankArcadeNormal" + i) == 1 ? true : false);
            m_rank.ArcadeHardPoint[i] = (PlayerPrefs.GetInt("pointRankArcadeHard" + i) == 1 ? true : false);
            m_rank.ArcadeVeryHardPoint[i] = (PlayerPrefs.GetInt("pointRankArcadeVeryHard" + i) == 1 ? true : false);
            m_rank.WarNormalPoint[i] = (PlayerPrefs.GetInt("pointRankWarNormal" + i) == 1 ? true : false);
            m_rank.WarHardPoint[i] = (PlayerPrefs.GetInt("pointRankWarHard" + i) == 1 ? true : false);

        }
    }

    /// <summary>
    /// Maps _stage 0 to 6 to the arcade practice, easy, normal, hard, very hard, war normal and war
    /// hard tables, merges the score in, then writes all tables back. Any other _stage changes
    /// nothing and saves nothing.
    /// </summary>
    public void addRankData(int _stage, int _score, bool _clear = false)
    {
        switch (_stage)
        {
            case 0:
                sortRankData(m_rank.ArcadePractice, m_rank.ArcadePracticeDate, m_rank.ArcadePracticePoint, _score, _clear);
                saveRankData();
                break;
            case 1:
                sortRankData(m_rank.ArcadeEasy, m_rank.ArcadeEasyDate, m_rank.ArcadeEasyPoint, _score, _clear);
                saveRankData();
                break;
            case 2:
                sortRankData(m_rank.ArcadeNormal, m_rank.ArcadeNormalDate, m_rank.ArcadeNormalPoint, _score, _clear);
                saveRankData();
                break;
            case 3:
                sortRankData(m_rank.ArcadeHard, m_rank.ArcadeHardDate, m_rank.ArcadeHardPoint, _score, _clear);
                saveRankData();
                break;
            case 4:
                sortRankData(m_rank.ArcadeVeryHard, m_rank.ArcadeVeryHardDate, m_rank.ArcadeVeryHardPoint, _score, _clear);
                saveRankData();
                break;
            case 5:
                sortRankData(m_rank.WarNormal, m_rank.WarNormalDate, m_rank.WarNormalPoint, _score, _clear);
                saveRankData();
                break;
            case 6:
                sortRankData(m_rank.WarHard, m_rank.WarHardDate, m_rank.WarHardPoint, _score, _clear);
                saveRankData();
                break;
        }
    }

    /// <summary>
    /// Inserts _score into a descending table held in three parallel arrays, moving dates and clear
    /// flags along with their scores. Zero scores count as empty slots and are dropped before
    /// sorting. Example: scores [50, 30, 0, ...] plus 40 give [50, 40, 30, ...]; newRank is 1, slot
    /// 0 keeps its date, slot 1 gets the current time and _clearStage, and each later slot takes
    /// the date and flag from one slot above.
    /// </summary>
    public void sortRankData(int[] _arrayScore, string[] _arrayDate, bool[] _arrayclear, int _score, bool _clearStage)
    {
        // Collects only the nonzero old scores plus the new one; dates and flags are copied whole
        // so they can be shifted after the scores are rewritten.
        List<int> _temp = new List<int>();
        string[] _tempdate = new string[_arrayDate.Length];
        bool[] _tempclear = new bool[_arrayclear.Length];
        for (int i = 0; i < _arrayScore.Length; i++)
        {
            if (_arrayScore[i] != 0)
            {
                _temp.Add(_arrayScore[i]);
            }
            _tempdate[i] = _arrayDate[i];
            _tempclear[i] = _arrayclear[i];
        }
        _temp.Add(_score);
        // Ascending sort; the next loop reads from the end so the highest score is written first.
        _temp.Sort();
        int newRank = -1;
        for (int i = 0; i < _arrayScore.Length; i++)
        {
            // Slots beyond the number of collected scores keep whatever they held. When the table
            // is full, the list has one entry more than the table, and its lowest score is the one
            // left out.
            if (i < _temp.Count)
            {
                _arrayScore[i] = _temp[_temp.Count - 1 - i];
                // On a tie the new score takes the first, highest slot holding that value, so it
                // ranks above older equal scores.
                if (_temp[_temp.Count - 1 - i] == _score && newRank == -1)
                {
                    newRank = i;
                }
            }
        }

        // The new score fell off the bottom of a full table, so dates and flags stay as they are.
        if (newRank == -1)
        {
            return;
        }

        for (int i = 0; i < _arrayScore.Length; ++i)
        {
            if (i < newRank)
            {
                _arrayDate[i] = _tempdate[i];
                _arrayclear[i] = _tempclear[i];
            }
            else if (i > newRank)
            {
                // Entries below the new one move down one slot; the old last entry's date and flag
                // drop out.
                _arrayDate[i] = _tempdate[i - 1];
                _arrayclear[i] = _tempclear[i - 1];
            }
            else
            {
                // Stores the current local time as text in DateTime's default string form.
                _arrayDate[i] = System.DateTime.Now + "";
                _arrayclear[i] = _clearStage;
            }
        }
    }

    /// <summary>
    /// Writes every slot of all seven tables under the same keys loadRankData reads, storing each
    /// clear flag as 1 or 0.
    /// </summary>
    private void saveRankData()
    {
        for (int i = 0; i < RankData.MAX_USER_NUMBER; ++i)
        {
            PlayerPrefs.SetInt("RankArcadePractice" + i, m_rank.ArcadePractice[i]);
            PlayerPrefs.SetInt("RankArcadeEasy" + i, m_rank.ArcadeEasy[i]);
            PlayerPrefs.SetInt("RankArcadeNormal" + i, m_rank.ArcadeNormal[i]);
            PlayerPrefs.SetInt("RankArcadeHard" + i, m_rank.ArcadeHard[i]);
            PlayerPrefs.SetInt("RankArcadeVeryHard" + i, m_rank.ArcadeVeryHard[i]);
            PlayerPrefs.SetInt("RankWarNormal" + i, m_rank.WarNormal[i]);
            PlayerPrefs.SetInt("RankWarHard" + i, m_rank.WarHard[i]);

            PlayerPrefs.SetString("dateRankArcadePractice" + i, m_rank.ArcadePracticeDate[i]);
            PlayerPrefs.SetString("dateRankArcadeEasy" + i, m_rank.ArcadeEasyDate[i]);
            PlayerPrefs.SetString("dateRankArcadeNormal" + i, m_rank.ArcadeNormalDate[i]);
            PlayerPrefs.SetString("dateRankArcadeHard" + i, m_rank.ArcadeHardDate[i]);
            PlayerPrefs.SetString("dateRankArcadeVeryHard" + i, m_rank.ArcadeVeryHardDate[i]);
            PlayerPrefs.SetString("dateRankWarNormal" + i, m_rank.WarNormalDate[i]);
            PlayerPrefs.SetString("dateRankWarHard" + i, m_rank.WarHardDate[i]);

            PlayerPrefs.SetInt("PointRankArcadePractice" + i, (m_rank.ArcadePracticePoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankArcadeEasy" + i, (m_rank.ArcadeEasyPoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankArcadeNormal" + i, (m_rank.ArcadeNormalPoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankArcadeHard" + i, (m_rank.ArcadeHardPoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankArcadeVeryHard" + i, (m_rank.ArcadeVeryHardPoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankWarNormal" + i, (m_rank.WarNormalPoint[i] == true ? 1 : 0));
            PlayerPrefs.SetInt("pointRankWarHard" + i, (m_rank.WarHardPoint[i] == true ? 1 : 0));
        }
    }

    /// <summary>
    /// With _saveSound false, this stores only the unlocked modes; with true, it stores only the
    /// two volumes plus a marker. A mode key is written only when its flag is set, so a saved
    /// unlock is never removed here.
    /// </summary>
    public void autoSave(bool _saveSound = false)
    {
        Debug.Log("Saving with save progress.");

        if (!_saveSound)
        {
            if (m_data.unlockMode()[GameStageLevel.EASY])
            {
                PlayerPrefs.SetString("EasyMode", "clear");
            }
            if (m_data.unlockMode()[GameStageLevel.NORMAL])
            {
                PlayerPrefs.SetString("NormalMode", "clear");
            }
            if (m_data.unlockMode()[GameStageLevel.HARD])
            {
                PlayerPrefs.SetString("HardMode", "clear");
            }
            if (m_data.unlockMode()[GameStageLevel.VERYHARD])
            {
                PlayerPrefs.SetString("VeryHardMode", "clear");
            }
        }
        else
        {
            // Marker that autoLoad checks before reading the volumes, since GetFloat on a missing
            // key would give 0.
            PlayerPrefs.SetInt("_BeginSaveSound", 1);
            PlayerPrefs.SetFloat("SoundBGM", m_data.soundBGM);
            PlayerPrefs.SetFloat("SoundEFX", m_data.soundEFX);
        }

        Debug.Log("Auto save progress success.");
    }

    /// <summary>
    /// Only ever sets mode flags to true, so saved unlocks are added to whatever the data already
    /// holds.
    /// </summary>
    public void autoLoad()
    {
        Debug.Log("Loading with load progress.");
        if (PlayerPrefs.GetString("EasyMode") == "clear") {
            m_data.unlockMode()[GameStageLevel.EASY] = true;
        }
        if (PlayerPrefs.GetString("NormalMode") == "clear") {
            m_data.unlockMode()[GameStageLevel.NORMAL] = true;
        }
        if (PlayerPrefs.GetString("HardMode") == "clear") {
            m_data.unlockMode()[GameStageLevel.HARD] = true;
        }
        if ( PlayerPrefs.GetString("VeryHardMode") == "clear") {
            m_data.unlockMode()[GameStageLevel.VERYHARD] = true;
        }

        // Without the marker the volumes keep their SaveData values.
        if (PlayerPrefs.GetInt("_BeginSaveSound") == 1)
        {
            m_data.soundBGM = PlayerPrefs.GetFloat("SoundBGM");
            m_data.soundEFX = PlayerPrefs.GetFloat("SoundEFX");
        }
        Debug.Log("Loading with load progress.");
    }

    /// <summary>
    /// Snapshots the running war game into PlayerPrefs, reading from Globals, WarManager and the
    /// current WarMap. _warBegin marks that a war save exists for checkBeginWarManualProgress.
    /// Counts are written before the indexed lists so warManualLoad can size its reads.
    /// </summary>
    public void warManualSave()
    {
        Debug.Log("Saving with warmode manual progress.");

        WarMap _map = WarManager.manager().GameWapMap();

        PlayerPrefs.SetInt("_warBegin", 1);
        PlayerPrefs.SetInt("_warGameMode", Globals.GetInstance().WarLevel);
        PlayerPrefs.SetInt("_warGameResources", Globals.GetInstance().GetResources);
        PlayerPrefs.SetInt("_warTotalTank", Globals.GetInstance().GetDataTanks().Count);
        PlayerPrefs.SetInt("_warTotalEnemy", _map.getIndexEnemyList.Length);
        PlayerPrefs.SetInt("_warTurn", WarManager.manager().getTurnNumber);
        // Mothership coordinates are truncated to whole numbers.
        PlayerPrefs.SetInt("_warMatherShipPosX", (int)_map.matherShipPosition.x);
        PlayerPrefs.SetInt("_warMatherShipPosY", (int)_map.matherShipPosition.y);
        PlayerPrefs.SetInt("_warResourceScore", Globals.GetInstance().getResourceScore);
        PlayerPrefs.SetInt("_warEnemiesScore", Globals.GetInstance().getEnemyScore);
        PlayerPrefs.SetInt("_warCountEnemies", _map.countAddEnemy);
        
        PlayerPrefs.SetInt("_warTotalBasesAndCitiesRuin", _map.BasesAndCitiesRuin().Count);
        for (int i = 0; i < _map.BasesAndCitiesRuin().Count; i++)
        {
            PlayerPrefs.SetString("_warBaseOrCityRuin" + i, _map.BasesAndCitiesRuin()[i]);
        }

        for (int i = 0; i < _map.getIndexEnemyList.Length; i++)
        {
            PlayerPrefs.SetString("_warEnemyIndex" + i, _map.getIndexEnemyList[i]);
        }

        // 14 entries, the size of the war-mode unlock array that getTankUnlock returns while in
        // war mode.
        for (int j = 0; j < 14; j++)
        {
            PlayerPrefs.SetInt("_warExplanTank" + j, GameStageLevel.GetInstance().getTankUnlock()[j] == true ? 1 : 0);
        }

        for (int j = 0; j < WarManager.manager().getWarNormalDestroyList().Length; j++)
        {
            PlayerPrefs.SetString("_warNormalDestroy" + j, WarManager.manager().getWarNormalDestroyList()[j]);
        }

        for (int j = 0; j < WarManager.manager().getWarHardDestroyList().Length; j++)
        {
            PlayerPrefs.SetString("_warHardDestroy" + j, WarManager.manager().getWarHardDestroyList()[j]);
        }

        // The map is walked as 8 by 8 and each cell gets a map_ixj key. Base and city cells also
        // get an hp_ixj key, and the HP lookup uses the same "ixj" text, e.g. "2x5".
        for (int i = 0; i < 8; i++){
            for (int j = 0; j < 8; j++)
            {
                PlayerPrefs.SetInt("map_" + i + "x" + j, _map.getMapList()[i,j]);

                if (_map.getMapList()[i, j] == WarMap.IS_BASE || _map.getMapList()[i, j] == WarMap.IS_CITY)
                {
                    PlayerPrefs.SetInt("hp_" + i + "x" + j, _map.getBaseAndCityHP(i + "x" + j));
                }
            }
        }

        // Each tank becomes one string of name, cost, hp, maxhp, speed, atk, power and range, each
        // preceded by its tag. sortTankData splits the string by these tags in this order, so the
        // two must stay matched.
        int count = 0;
        foreach(GameTankData _data in Globals.GetInstance().GetDataTanks()) {
            string _savestring = string.Empty;

            _savestring += "{name}" + _data.TankName;
            _savestring += "{cost}" + _data.TankCost;
            _savestring += "{hp}" + _data.TankHitPoint;
            _savestring += "{maxhp}" + _data.TankMaxHitpoint;
            _savestring += "{speed}" + _data.TankMoveSpeed;
            _savestring += "{atk}" + _data.TankAtk;
            _savestring += "{power}" + _data.TankPower;
            _savestring += "{range}" + _data.TankRange;

            // count numbers the keys from 0, matching the _warTotalTank value written above.
            PlayerPrefs.SetString("_warTankData" + count, _savestring);

            count++;
        }

        Debug.Log("Warmode manual save progress success.");
    }

    /// <summary>
    /// Restores what warManualSave wrote. Plain values go into m_wardata, while tank unlocks and
    /// destroy lists are written straight into the GameStageLevel and WarManager arrays. Tank
    /// entries stay as strings for sortTankData.
    /// </summary>
    public void warManualLoad()
    {
        Debug.Log("load war manual");

        m_wardata.atMode = PlayerPrefs.GetInt("_warGameMode");
        m_wardata.resourcesBalance = PlayerPrefs.GetInt("_warGameResources");
        m_wardata.totalTanks = PlayerPrefs.GetInt("_warTotalTank");
        m_wardata.WarTurn = PlayerPrefs.GetInt("_warTurn");
        m_wardata.scoreResources = PlayerPrefs.GetInt("_warResourceScore");
        m_wardata.scoreEnemies = PlayerPrefs.GetInt("_warEnemiesScore");
        
        // A fresh list and array, so entries from an earlier load are not kept.
        m_wardata.totalTankData = null;
        m_wardata.totalTankData = new List<string>();
        m_wardata.warEnemyIndex = null;
        // Sized from the saved enemy count; the loop below fills it.
        m_wardata.warEnemyIndex = new string[PlayerPrefs.GetInt("_warTotalEnemy")];
        m_wardata.MatherShipPosition = new Vector2(PlayerPrefs.GetInt("_warMatherShipPosX"), PlayerPrefs.GetInt("_warMatherShipPosY"));
        m_wardata.countWarAddEnemy = PlayerPrefs.GetInt("_warCountEnemies");

        // Cleared first because entries are appended.
        m_wardata.basesAndCitiesRuin.Clear();
        for (int i = 0; i < PlayerPrefs.GetInt("_warTotalBasesAndCitiesRuin"); i++)
        {
            m_wardata.basesAndCitiesRuin.Add(PlayerPrefs.GetString("_warBaseOrCityRuin" + i));
        }

        for (int i = 0; i < m_wardata.warEnemyIndex.Length; i++)
        {
            m_wardata.warEnemyIndex[i] = PlayerPrefs.GetString("_warEnemyIndex" + i);
        }

        // Expects war mode to be active, so that getTankUnlock returns the 14-entry war array
        // being filled.
        for (int j = 0; j < 14; j++)
        {
            GameStageLevel.GetInstance().getTankUnlock()[j] = PlayerPrefs.GetInt("_warExplanTank" + j) == 1 ? true : false;
        }

        // The length comes from WarManager's current list, not from a saved count; entries are
        // replaced in place.
        for (int j = 0; j < WarManager.manager().getWarNormalDestroyList().Length; j++)
        {
            WarManager.manager().getWarNormalDestroyList()[j] = PlayerPrefs.GetString("_warNormalDestroy" + j);
        }

        for (int j = 0; j < WarManager.manager().getWarHardDestroyList().Length; j++)
        {
            WarManager.manager().getWarHardDestroyList()[j] = PlayerPrefs.GetString("_warHardDestroy" + j);
        }

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                m_wardata.warMap()[i, j] = PlayerPrefs.GetInt("map_" + i + "x" + j);
                // HP is read only for cells holding a base or city, matching the keys
                // warManualSave wrote.
                if (m_wardata.warMap()[i,j] == WarMap.IS_BASE || m_wardata.warMap()[i, j] == WarMap.IS_CITY)
                {
                    m_wardata.warUnitHP()[i + "x" + j] = PlayerPrefs.GetInt("hp_" + i + "x" + j);
                }
            }
        }
        

        for(int i = 0; i < m_wardata.totalTanks; i++)
        {
            m_wardata.totalTankData.Add(PlayerPrefs.GetString("_warTankData" + i));
        }

        Debug.Log("War lode progress success");
    }

    /// <summary>
    /// Parses one tank string from warManualSave or manualSave. Each field is the text between its
    /// tag and the next tag in fixed order; the last field runs to the end. Field text containing a
    /// tag, or tags out of order, breaks the slicing, and a numeric field that is not an integer
    /// makes Convert.ToInt32 throw. The name fills both the tank name and the object name.
    /// </summary>
    public GameTankData sortTankData(string _data)
    {
        string _tagName = "{name}";
        string _tagCost = "{cost}";
        string _tagHp = "{hp}";
        string _tagMaxhp = "{maxhp}";
        string _tagSpeed = "{speed}";
        string _tagAtk = "{atk}";
        string _tagPower = "{power}";
        string _tagRange = "{range}";

        int index = _data.IndexOf(_tagName) + _tagName.Length;
        int length = _data.IndexOf(_tagCost) - (_data.IndexOf(_tagName) + _tagName.Length);
        string _name = _data.Substring(index, length);

        index = _data.IndexOf(_tagCost) + _tagCost.Length;
        length = _data.IndexOf(_tagHp) - (_data.IndexOf(_tagCost) + _tagCost.Length);
        int _cost = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagHp) + _tagHp.Length;
        length = _data.IndexOf(_tagMaxhp) - (_data.IndexOf(_tagHp) + _tagHp.Length);
        int _hp = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagMaxhp) + _tagMaxhp.Length;
        length = _data.IndexOf(_tagSpeed) - (_data.IndexOf(_tagMaxhp) + _tagMaxhp.Length);
        int _maxHp = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagSpeed) + _tagSpeed.Length;
        length = _data.IndexOf(_tagAtk) - (_data.IndexOf(_tagSpeed) + _tagSpeed.Length);
        int _speed = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagAtk) + _tagAtk.Length;
        length = _data.IndexOf(_tagPower) - (_data.IndexOf(_tagAtk) + _tagAtk.Length);
        int _atk = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagPower) + _tagPower.Length;
        length = _data.IndexOf(_tagRange) - (_data.IndexOf(_tagPower) + _tagPower.Length);
        int _power = System.Convert.ToInt32(_data.Substring(index, length));

        index = _data.IndexOf(_tagRange) + _tagRange.Length;
        length = _data.Length - (_data.IndexOf(_tagRange) + _tagRange.Length);
        int _range = System.Convert.ToInt32(_data.Substring(index, length));

        Debug.Log(_name + ", " + _name + " ,  " + _cost + " ,  " + _hp + " , " + _maxHp + " , " + _speed + " , " + _atk + " , " + _power + " , " + _range);

        GameTankData _tankdata = new GameTankData(_name, _name, _cost, _hp, _maxHp, _speed, _atk, _power, _range);

        return _tankdata;
    }

    /// <summary>
    /// Saves the regular game slot; _Begin marks it as present for checkBeginManualProgress. Tank
    /// strings use the same tags as the war save, under _uTankData keys.
    /// </summary>
    public void manualSave()
    {
        Debug.Log("Saving with manual progress.");

        PlayerPrefs.SetInt("_Begin", 1);
        // Stored as Stage + 1 and read back into atStage without adjustment.
        PlayerPrefs.SetInt("_GameStage", Globals.GetInstance().Stage + 1);
        PlayerPrefs.SetInt("_GameMode", Globals.GetInstance().Level);
        PlayerPrefs.SetInt("_GameResources", Globals.GetInstance().GetResources);
        PlayerPrefs.SetInt("_TotalTank", Globals.GetInstance().GetDataTanks().Count);
        PlayerPrefs.SetInt("_ResourceScore", Globals.GetInstance().getResourceScore);
        PlayerPrefs.SetInt("_EnemiesScore", Globals.GetInstance().getEnemyScore);

        int count = 0;
        foreach (GameTankData _data in Globals.GetInstance().GetDataTanks())
        {
            string _savestring = string.Empty;

            _savestring += "{name}" + _data.TankName;
            _savestring += "{cost}" + _data.TankCost;
            _savestring += "{hp}" + _data.TankHitPoint;
            _savestring += "{maxhp}" + _data.TankMaxHitpoint;
            _savestring += "{speed}" + _data.TankMoveSpeed;
            _savestring += "{atk}" + _data.TankAtk;
            _savestring += "{power}" + _data.TankPower;
            _savestring += "{range}" + _data.TankRange;

            PlayerPrefs.SetString("_uTankData" + count, _savestring);

            count++;
        }

        Debug.Log("Manual save progress success.");
    }

    /// <summary>
    /// Fills m_data from the regular save slot, reloading as many tank strings as _TotalTank says.
    /// </summary>
    public void manualLoad()
    {
        m_data.atStage = PlayerPrefs.GetInt("_GameStage");
        m_data.atMode = PlayerPrefs.GetInt("_GameMode");
        m_data.resourcesBalance = PlayerPrefs.GetInt("_GameResources");
        m_data.totalTanks = PlayerPrefs.GetInt("_TotalTank");
        m_data.scoreResources = PlayerPrefs.GetInt("_ResourceScore");
        m_data.scoreEnemies = PlayerPrefs.GetInt("_EnemiesScore");
        m_data.totalTankData = null;
        m_data.totalTankData = new List<string>();

        for (int i = 0; i < m_data.totalTanks;i++ )
        {
            m_data.totalTankData.Add(PlayerPrefs.GetString("_uTankData" + i));
        }
    }

    /// <summary>
    /// GetInt gives 0 for a missing key, so this is false until manualSave has run; any nonzero
    /// value counts as a save.
    /// </summary>
    public bool checkBeginManualProgress()
    {
        if (PlayerPrefs.GetInt("_Begin") == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same check, against the _warBegin key set by warManualSave.
    /// </summary>
    public bool checkBeginWarManualProgress()
    {
        if (PlayerPrefs.GetInt("_warBegin") == 0)
        {
            return false;
        }

        return true;
    }
}
