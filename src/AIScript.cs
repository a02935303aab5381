/*
 * Drives one enemy unit on the battle grid. Each frame while the game is idle, Update runs one of
 * five behaviour routines chosen by AIType, and each routine advances a shared state machine held
 * in state. The routines find tanks and blocks through the children of BattleArea/Tanks and
 * BattleArea/Map, move the unit by subtracting a direction vector from its position, fire bullets
 * at the tank stored in m_tank, and wear down blocks whose indices the 2D trigger callbacks
 * collect in m_blockIndex. Start must run first, since it caches the map, the tank list, the
 * health bar and the derived range. When hit points reach zero, Update destroys the unit, rolls
 * resource drops onto free grid cells and reports the kill for scoring and war-mode progress.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class AIScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all AI types. Which states a unit enters depends on AIType, and the trigger
    /// callbacks can switch a unit into ATTACK_BLOCK at any time.
    /// </summary>
    enum AIState 
    {
        IDLE,               // 徘徊
        FIND_BLOCK,         // 尋找方塊
        FIND_TANK,          // 尋找坦克
        MOVING,             // 移動
        MOVING_TO_TANK,     // 移動到坦克
        MOVING_TO_BLOCK,    // 移動到方塊
        MOVING_RANDOM,      // 移動到隨機座標
        ATTACK_BLOCK,       // 攻擊方塊
        ATTACK_TANK,        // 攻擊坦克
        ON_BLOCK,           // 在方塊上
    };
    /// <summary>
    /// Current step of the state machine. Start sets it to IDLE, the AIType routines move it on,
    /// and OnTriggerEnter2D can force ATTACK_BLOCK.
    /// </summary>
    AIState state;
    GameObject m_map;           // 地圖
    GameObject m_tanksList;     // 坦克列表
    GameObject m_hpBar;         // 血條
    Transform m_block;          // 方塊
    Transform m_tank;           // 坦克
    /// <summary>
    /// Unit vector pointing from the target back to the unit. Callers subtract it times the speed
    /// from the position, so the unit moves against it.
    /// </summary>
    Vector3 m_vMove;            // 移動椭軸
    Vector3 m_vTo;              // 移動目標座標
    Vector3 m_vBlock;           // 方塊座標
    float m_timeCount;          // 砲彈時間計數
    float m_tankSpeed;          // 坦克移動速度
    /// <summary>
    /// Grid indices of the blocks the unit's trigger currently overlaps, parsed from the block
    /// names. The attack loops damage every listed block, and a block entered twice is listed
    /// twice.
    /// </summary>
    List<int> m_blockIndex;     // 目前的方塊索引

    List<GameObject> m_blockEffects;    // 方塊效果列表

    public int AtkDamage;               // 攻擊力
    public int HitPoint = 100;          // 生命力 
    /// <summary>
    /// Start divides this by Constant.GAME_MAKE_RANGE_SCALE to give m_rangeAtk in grid cells.
    /// </summary>
    public int Range;                   // 攻擊距離
    /// <summary>
    /// Values 1 to 5 pick a routine in Update; any other value runs type 1.
    /// </summary>
    public int AIType = 1;              // AI類型
    /// <summary>
    /// Width in cells of the free gap that checkOnBlock looks for. It also sets how far below this
    /// unit spawned units appear.
    /// </summary>
    public int AISize = 2;              // AI大小
    public float BulletTime;            // 砲彈時間
    public string BulletObject;         // 砲彈
    /// <summary>
    /// The literal string "null", not a null reference, means no path. Types 3 and 4 read m_AIpath
    /// without checking it, so they need a real path name.
    /// </summary>
    public string AIPathFile = "null";   // AI 路徑名稱
    public float AtkBlockPertime;       // 每次攻擊方塊時間
    public float BarPositionY = 0.32f;
    /// <summary>
    /// The string "null" turns spawning off in vCreateUnit; any other value names a prefab under
    /// Object/AI/.
    /// </summary>
    public string CreateUnit = "null";  // AI要生成的單位
    /// <summary>
    /// Start copies this into m_tankSpeed once, so later edits do not change the movement speed.
    /// </summary>
    public float MoveSpeed;             // 移動速度
    public bool DisableAttackRatation;  // 不旋轉朝著目標
    public int AIScore = 1;             // 單位分數
    public float ATKBlockDamage = 0.5f; // 對方塊攻擊力
    public bool PositionUnequal;        // 路徑坐標有等距

    /// <summary>
    /// Spawn interval. It is compared with a counter that grows by Constant.TIME_OF_PERFRAME each
    /// frame, plus a random jitter of up to half a unit.
    /// </summary>
    public int TimeCreate;              // 生成時間

    /// <summary>
    /// Static, so every AIScript shares it. It supplies the numeric suffix of dropped item names
    /// and goes up by one for each placed item.
    /// </summary>
    private static int countNameIndex = 0;   // 資源名稱索引

    int m_persentDropItems; // 道具掉落機率
    /// <summary>
    /// Integer percent of m_maxHitpoint. For example, HitPoint 37 out of 100 gives 37 and a ui_hp x
    /// scale of 0.37.
    /// </summary>
    int m_persentHP;        // 生命力百分比

    public bool DropBlueResources = false;      //是否掉落藍資源

    //war mode test
    public bool DropShards = false;             // 是否掉落 shards

    int m_rangeAtk;     // 攻擊距離
    int m_maxHitpoint;  // 生命力

    /// <summary>
    /// Distance to the nearest tank from the latest check. A value of 0 means no tank was found or
    /// the value was reset, and every range test excludes 0.
    /// </summary>
    float m_tankDistance;   // 坦克距離

    /// <summary>
    /// Goes up on each block trigger entry. It goes down on exit (type 1 only) or when a touched
    /// block is destroyed. checkOnBlock treats any nonzero value as touching a block.
    /// </summary>
    int m_countOnBlock;     // 計算碰到方塊的數量
    AIPath m_AIpath;        // 取得路徑
    float m_countTimeCreate;// 生成單位計數器
    /// <summary>
    /// Random offset from -0.5 to 0.5 added to TimeCreate. It starts at 0, so the first spawn waits
    /// exactly TimeCreate.
    /// </summary>
    float m_timeCreateRandom;

    /// <summary>
    /// Adds up frame time while the unit attacks blocks. The hit effect plays only on frames where
    /// the timer has passed AtkBlockPertime, and the timer then resets.
    /// </summary>
    float m_timeCountAtkBlock;  // 攻擊方塊計時器

    // Use this for initialization
    void Start()
    {
        transform.localScale = Vector3.one;
        state = AIState.IDLE;
        // These scene objects are cached once. The routines walk their children every frame, so
        // the paths must exist before the unit starts.
        m_map = GameObject.Find("BattleArea/Map");
        m_tanksList = GameObject.Find("BattleArea/Tanks");
        // The unit prefab needs a child named hp_bar, and Update also expects that child to
        // contain ui_hp.
        m_hpBar = transform.FindChild("hp_bar").gameObject;
        m_timeCount = 0.0f;
        m_tankSpeed = MoveSpeed;

        m_blockIndex = new List<int>();
        m_blockEffects = new List<GameObject>();

        // Range in grid cells. Each routine's AtkDistance is this many grid areas plus half an
        // area, so a value of 2 gives 2.5 areas.
        m_rangeAtk = Range / Constant.GAME_MAKE_RANGE_SCALE;
        // The starting HitPoint becomes the denominator of the health bar percentage.
        m_maxHitpoint = HitPoint;

        m_countOnBlock = 0;

        if (AIPathFile != "null")
            m_AIpath = new AIPath(AIPathFile, PositionUnequal);

        m_countTimeCreate = 0;
        m_timeCountAtkBlock = 0;

        // In war mode, a boss unit that starts up sets the WarManager boss-stage flag: Enemy_B6 on
        // the normal level and Enemy_B7 on hard. IndexOf matches the text anywhere in the object
        // name.
        if (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
        {
            //check boss woth
            if (Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
            {
                if(name.IndexOf("Enemy_B6") != -1)
                {
                    WarManager.manager().WarBossStage = true;
                    Debug.Log("WarBossStage set to active for this stage");
                }
            }
            else if (Globals.GetInstance().WarLevel == WarMap.WAR_HARD)
            {
                if(name.IndexOf("Enemy_B7") != -1)
                {
                    WarManager.manager().WarBossStage = true;
                    Debug.Log("WarBossStage set to active for this stage");
                }
            }
        }            
    }
    
    // Update is called once per frame
    void Update()
    {
        // The health bar code is skipped on the very hard level and in war mode, so the bar keeps
        // whatever state the prefab gave it.
        if ((GameStageLevel.VERYHARD != Globals.GetInstance().Level) && Globals.GAME_WAR_MODE != Globals.GetInstance().GameMode)
        {
            // 生命力血條
            if (Globals.GetInstance().onState != GameState.PAUSE_SET_FORMATION)
            {
                // Outside the formation pause, the bar is kept at zero scale and so is hidden,
                // while its position, its upright rotation and its fill still follow the unit.
                if (m_hpBar.transform.localScale != Vector3.zero)
                    m_hpBar.transform.localScale = Vector3.zero;

                m_persentHP = HitPoint * 100 / m_maxHitpoint;
                m_hpBar.transform.position = new Vector3(transform.position.x + 0.32f, transform.position.y + BarPositionY, transform.position.z);
                m_hpBar.transform.rotation = Quaternion.Euler(Vector3.zero);
                // The fill scales ui_hp on x by the percentage; for example, 50 percent gives 0.5.
                m_hpBar.transform.FindChild("ui_hp").localScale = new Vector3(m_persentHP * 0.01f, 1, 1);
            }
            else
            {
                // During the formation pause, the bar shows only while no other tank is selected.
                if (checkSelectUnit() == false)
                {
                    if (m_hpBar.transform.localScale == Vector3.zero)
                        m_hpBar.transform.localScale = Vector3.one;
                }
                else
                {
                    if (m_hpBar.transform.localScale != Vector3.zero)
                        m_hpBar.transform.localScale = Vector3.zero;
                }
            }
        }

        // AI behaviour and the death check run only while the game state is IDLE. A unit at zero
        // hit points is removed only once the state returns to IDLE.
        if (Globals.GetInstance().onState == GameState.IDLE)
        {
            // 判別ai類型
            switch (AIType)
            {
                case 1:
                    vAIType1();
                    break;

                case 2:
                    vAIType2();
                    break;

                case 3:
                    vAIType3_4(false);
                    break;

                case 4:
                    vAIType3_4(true);
                    break;

                case 5:
                    vAIType5();
                    break;

                default:
                    vAIType1();
                    break;
            }

            // Death comes at zero HitPoint or below. The steps after Destroy still run because
            // Unity only removes the object at the end of the frame.
            if (HitPoint <= 0)
            {
                EffectUI.create("efx_destroy", this.gameObject.transform.position);

                Destroy(this.gameObject);

                // 道具掉落機率
                m_persentDropItems = UnityEngine.Random.Range(0, 100);
                // A roll from 0 to 99 that DorpItems uses for both the silver count and the shard
                // count.
                DorpItems(m_persentDropItems);

                Globals.GetInstance().IncreaseEnemyScore(AIScore);

                GameSound.StartSFX("DestoryUnit", false);

                // In war mode every kill is reported by name. While the boss stage is active,
                // killing an Enemy_B6 or Enemy_B7 unit also ends the stage as a win.
                if (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE)
                {
                    //Destroy boss
                    if (WarManager.manager().WarBossStage)
                    {
                        if (name.IndexOf("Enemy_B6") != -1 || name.IndexOf("Enemy_B7") != -1)
                        {
                            GameObject.Find("BattleArea").transform.GetComponent<MainScript>().setGameWin();
                        }   
                    }
                    
                    WarManager.manager().addWarAIDestroy(name);
                }
            }
        }
    }

    /// <summary>
    /// Returns the planar distance from this unit to the nearest child of the given transform,
    /// using local x and y only, and stores that child in m_tank. The running minimum starts at 0
    /// as an unset marker, so an empty list returns 0 and leaves m_tank unchanged, and callers read
    /// 0 as no tank. Example: children at distances 3, 1.5 and 2 return 1.5, with the second child
    /// stored in m_tank.
    /// </summary>
    float checkDistance(Transform _transformList)
    {
        float min = 0f;
        foreach (Transform obj in _transformList)
        {
            float dist = Mathf.Sqrt(Mathf.Pow((transform.localPosition.x - obj.localPosition.x), 2f) +
                Mathf.Pow((transform.localPosition.y - obj.localPosition.y), 2f));

            if (min == 0f)
            {
                min = dist;
                m_tank = obj;
            }
            else if (dist < min)
            {
                min = dist;
                m_tank = obj;
            }
        }

        return min;
    }

    /// <summary>
    /// Returns the distance to the first child whose name equals _name, or 0 when none matches,
    /// which callers treat as not found. The distance is computed for every child visited but is
    /// kept only for the match.
    /// </summary>
    float checkDistanceTargetObject(Transform _transformList, string _name)
    {
        float dist = 0f;
        foreach (Transform obj in _transformList)
        {
            float d = Mathf.Sqrt(Mathf.Pow((transform.localPosition.x - obj.localPosition.x), 2f) +
                Mathf.Pow((transform.localPosition.y - obj.localPosition.y), 2f));

            if (obj.name == _name)
            {
                dist = d;
                break;
            }
        }

        return dist;
    }

    /// <summary>
    /// Spawns one effect02 instance under BattleArea/Effects at the block with the given grid index
    /// and names it by that index. It looks the block up through MapScript.getBLockAt, so the
    /// attack loops call it only while the block still has hit points.
    /// </summary>
    void createBlockEffect(int _index)
    {
        GameObject obj = Instantiate(Resources.Load("Object/Effects/" + "effect02")) as GameObject;
        obj.name = _index.ToString();
        obj.transform.parent = GameObject.Find("BattleArea/Effects").transform;
        obj.transform.localPosition = m_map.GetComponent<MapScript>().getBLockAt(_index).transform.localPosition;
    }

    /// <summary>
    /// Only type 1 units drop a block index when the trigger leaves the block. Other types clear
    /// indices only when the attack loop destroys the block or, for type 2, when the index is
    /// marked -2. Collider names must be at least five characters long for the prefix test.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        int index;
        switch (AIType)
        {
            case 1:

                if (other.gameObject.name.Substring(0, 5) == "block")
                {
                    m_countOnBlock--;
                    index = int.Parse(other.gameObject.name.Substring(5, other.gameObject.name.Length - 5));
                    // Remove drops only the first occurrence, so an index added twice needs two
                    // exits.
                    m_blockIndex.Remove(index);
                    m_blockIndex.Sort();
                }

                break;
        }
    }

    /// <summary>
    /// Records each block the unit touches. The suffix after the block prefix is the block's grid
    /// index, which the ATTACK_BLOCK branches use to reach MapScript.BlockHPList. Types 1, 3, 4 and
    /// 5, and any unlisted type, start attacking at once.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        switch (AIType)
        {
            case 1:
                if (other.gameObject.name.Substring(0, 5) == "block")
                {
                    m_countOnBlock++;
                    int index = int.Parse(other.gameObject.name.Substring(5, other.gameObject.name.Length - 5));
                    if (m_blockIndex != null)
                        m_blockIndex.Add(index);

                    state = AIState.ATTACK_BLOCK;
                }
                break;

            case 2:
                if (other.gameObject.name.Substring(0, 5) == "block")
                {
                    m_countOnBlock++;
                    int index = int.Parse(other.gameObject.name.Substring(5, other.gameObject.name.Length - 5));
                    if (m_blockIndex != null)
                        m_blockIndex.Add(index);
                    // Type 2 breaks through blocks only while chasing a tank. While wandering,
                    // checkOnBlock steers it around them instead.
                    if (state == AIState.MOVING_TO_TANK)
                        state = AIState.ATTACK_BLOCK;
                }
                break;

            case 3:
            case 4:
            case 5:
                if (other.gameObject.name.Substring(0, 5) == "block")
                {
                    m_countOnBlock++;
                    int index = int.Parse(other.gameObject.name.Substring(5, other.gameObject.name.Length - 5));
                    if (m_blockIndex != null)
                        m_blockIndex.Add(index);

                    state = AIState.ATTACK_BLOCK;
                }
                break;

            default:
                if (other.gameObject.name.Substring(0, 5) == "block")
                {
                    int index = int.Parse(other.gameObject.name.Substring(5, other.gameObject.name.Length - 5));
                    if (m_blockIndex != null)
                        m_blockIndex.Add(index);

                    m_countOnBlock++;
                    state = AIState.ATTACK_BLOCK;
                }
                break;
        }
    }

    /// <summary>
    /// Fires one bullet from the prefab named BulletObject, passing the shooter, the damage and the
    /// current m_tank as its target. The bullet is parented to BattleArea and starts at the unit's
    /// local position.
    /// </summary>
    void AtkTanks()
    {
        GameObject obj = Instantiate(Resources.Load("Object/Bullets/" + BulletObject)) as GameObject;
        obj.GetComponent<BulletScript>().currentUnit = this.gameObject.transform;
        obj.GetComponent<BulletScript>().Damage = AtkDamage;
        obj.GetComponent<BulletScript>().targetUnit = m_tank;
        obj.transform.parent = GameObject.Find("BattleArea").transform;
        obj.transform.localPosition = transform.localPosition;
    }

    /// <summary>
    /// Creates resource pickups for a kill from the roll _persent (0 to 99) plus fresh rolls, then
    /// scatters them beside the unit. Silver: one below 50, otherwise two. Gold: one when a second
    /// roll is below 20. In war mode with DropShards: one shard for 11 to 59, two for 10 or less,
    /// plus one more when DropBlueResources is set and the second roll is over 80.
    /// DropBlueResources also makes a third roll: above 80 gives three gold, 51 to 80 gives one
    /// blue and two gold, 26 to 50 gives two blue and one gold.
    /// </summary>
    void DorpItems(int _persent)
    {
        List<GameObject> obj = new List<GameObject>();
        
        // Example: _persent 5 gives one silver, because it is below 50, and in war mode with
        // DropShards it also gives two shards, because it is 10 or less.
        if (_persent < 50)
            obj.Add(cloneObject("Object/Resources/", "silver_resource", ("silver" + countNameIndex)));
        else
        {
            obj.Add(cloneObject("Object/Resources/", "silver_resource", ("silver" + countNameIndex)));
            obj.Add(cloneObject("Object/Resources/", "silver_resource", ("silver" + countNameIndex)));
        }

        // Second roll, also reused by the war-mode shard bonus below.
        int persent = UnityEngine.Random.Range(0, 100);
        if (persent < 20)
            obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));

        if (Globals.GAME_WAR_MODE == Globals.GetInstance().GameMode && DropShards == true)
        {
            if (_persent > 10 && _persent < 60)
                obj.Add(cloneObject("Object/Resources/", "shards_tecnology", ("shards" + countNameIndex)));
            else if (_persent <= 10)
            {
                obj.Add(cloneObject("Object/Resources/", "shards_tecnology", ("shards" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "shards_tecnology", ("shards" + countNameIndex)));
            }

            if (DropBlueResources == true && persent > 80)
                obj.Add(cloneObject("Object/Resources/", "shards_tecnology", ("shards" + countNameIndex)));
        }

        if (DropBlueResources)
        {
            int persentBlue = UnityEngine.Random.Range(0, 100);
            if (persentBlue > 80)
            {
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
            }
            else if (persentBlue > 50)
            {
                obj.Add(cloneObject("Object/Resources/", "blue_resource", ("blue" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
            }
            else if (persentBlue > 25)
            {
                obj.Add(cloneObject("Object/Resources/", "blue_resource", ("blue" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "blue_resource", ("blue" + countNameIndex)));
                obj.Add(cloneObject("Object/Resources/", "gold_resource", ("gold" + countNameIndex)));
            }
        }

        // Items of the same type created in one call share the same countNameIndex suffix, because
        // the counter advances only here, once per placed item.
        foreach (GameObject itemObj in obj)
        {
            itemObj.transform.parent = GameObject.Find("BattleArea/ResourceItems").transform;
            Vector3 pos = new Vector3(transform.localPosition.x + UnityEngine.Random.Range(-0.16f, 0.16f),
                transform.localPosition.y + UnityEngine.Random.Range(-0.16f, 0.16f), transform.localPosition.z);
            // The grid index is the column plus the row times BATTLEAREA_SQUARE_GRID_WIDTH, the
            // same row-major layout that checkOnBlock uses to read blockValueList.
            int i = (ConvertPosition.toHorizontalGrid(pos.x) + 
                (ConvertPosition.toVerticalGrid(pos.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH));

            // Re-rolls the offset until the item lands on a cell not marked "1", so that drops are
            // not placed inside blocks. The x spread widens to ±0.2 on each retry. A unit that dies
            // with only blocks within reach keeps the 100th roll.
            int tries = 0;
            while (m_map.GetComponent<MapScript>().mapValue.blockValueList[i] == "1" && tries++ < 100)
            {
                pos = new Vector3(transform.localPosition.x + UnityEngine.Random.Range(-0.2f, 0.2f), 
                    transform.localPosition.y + UnityEngine.Random.Range(-0.16f, 0.16f), transform.localPosition.z);
                i = (ConvertPosition.toHorizontalGrid(pos.x) +
                    (ConvertPosition.toVerticalGrid(pos.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH));
            }
            itemObj.transform.localPosition = pos;
            countNameIndex++;
        }
    }

    /// <summary>
    /// Instantiates the prefab at _path + _name and names the copy _typeName, or the prefab name
    /// when _typeName is empty.
    /// </summary>
    GameObject cloneObject(string _path, string _name, string _typeName = "")
    {
        string name;
        if (_typeName != string.Empty)
            name = _typeName;
        else
            name = _name;

        GameObject obj = Instantiate(Resources.Load(_path + _name)) as GameObject;
        obj.name = name;

        return obj;
    }

    /// <summary>
    /// Spawns an AI prefab from Object/AI/ as a sibling of this unit at the given local x and y,
    /// keeping the prefab's own z, and plays the efxReduce effect at the spawn point.
    /// </summary>
    void cloneUnit(string _name, float posX, float posY)
    {
        GameObject obj = Instantiate(Resources.Load("Object/AI/" + _name)) as GameObject;
        obj.transform.parent = this.transform.parent;
        obj.transform.localPosition = new Vector3(posX, posY, obj.transform.localPosition.z);

        EffectUI.create("efxReduce", obj.transform.position);
    }

    /// <summary>
    /// Returns true when any tank, other than one with this unit's name, has TankSelect set. Update
    /// uses the result to hide the health bar during formation setup.
    /// </summary>
    bool checkSelectUnit()
    {
        bool available = false;
        foreach (Transform obj in m_tanksList.transform)
        {
            if (obj.GetComponent<TankScript>().name != this.name &&
                obj.GetComponent<TankScript>().TankSelect == true)
            {
                available = true;
                break;
            }
        }

        return available;
    }

    /// <summary>
    /// Picks m_tank again as the nearest tank, with this unit's position jittered by up to 0.08 on
    /// each axis for each tank, so nearly equal tanks can swap between frames. It changes only
    /// m_tank; m_tankDistance keeps the value from checkDistance.
    /// </summary>
    void checkTanksDistance(Transform _obj)
    {
        // 爲了取得完整的範圍座標
        float min = 0f;
        foreach (Transform obj in m_tanksList.transform)
        {
            float dist = Mathf.Sqrt(Mathf.Pow((transform.localPosition.x + UnityEngine.Random.Range(-0.08f, 0.08f)) - obj.localPosition.x, 2f) +
                Mathf.Pow((transform.localPosition.y + UnityEngine.Random.Range(-0.08f, 0.08f)) - obj.localPosition.y, 2f));

            if (min == 0f)
            {
                min = dist;
                m_tank = obj;
            }
            else if (dist < min)
            {
                min = dist;
                m_tank = obj;
            }
        }
    }

    /// <summary>
    /// Turns the unit so its local up axis points from _v2 toward _v1. Atan2 gives the heading in
    /// degrees from the +x axis, and subtracting 90 lines +y up with it. Example: with _v1 straight
    /// to the right of _v2, the heading is 0 and the rotation is -90, which turns up toward +x.
    /// Nothing happens when DisableAttackRatation is set.
    /// </summary>
    void setRotation(Vector3 _v1, Vector3 _v2)
    {
        if (!DisableAttackRatation)
        {
            float angle = Mathf.Atan2(_v1.y - _v2.y, _v1.x - _v2.x) * 180 / Mathf.PI;
            this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle - 90f));
        }
    }

    /// <summary>
    /// Chooses the step vector for type 2 wandering. The caller subtracts it, so (-1,0,0) moves
    /// right, (1,0,0) moves left and (0,1,0) moves down. With no block touched, the unit heads down
    /// until y is below -3, then sideways toward x = 0. When touching a block, it scans left and
    /// right from its own column for AISize columns in a row that are free both in its own row and
    /// in the row AISize/2 further on. It may also switch to ATTACK_BLOCK.
    /// </summary>
    Vector3 checkOnBlock()
    {
        Vector3 dir;
        // index and index2 are the first cells of the unit's row and of the row AISize/2 further
        // on; index3 is the unit's own cell.
        int index = Constant.BATTLEAREA_SQUARE_GRID_WIDTH * ConvertPosition.toVerticalGrid(transform.localPosition.y);
        int index2 = Constant.BATTLEAREA_SQUARE_GRID_WIDTH * (ConvertPosition.toVerticalGrid(transform.localPosition.y) + AISize / 2);
        int index3 = ConvertPosition.toHorizontalGrid(transform.localPosition.x) +
            (ConvertPosition.toVerticalGrid(transform.localPosition.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH);
        int countLeft = ConvertPosition.toHorizontalGrid(transform.localPosition.x);
        int countRight = ConvertPosition.toHorizontalGrid(transform.localPosition.x);
        int countL = 0;
        int countR = 0;
        int countBottom = 0;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        bool stopCheckLeft = false;
        bool stopCheckRight = false;

        //判斷半邊空間
        if (m_countOnBlock != 0)
        {
            // The left scan stops as walled at a "1" cell or at column 0, and succeeds once AISize
            // consecutive columns are free in both rows. countL counts the columns passed.
            while (countLeft >= 0)
            {
                if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index + countLeft)] == "1" ||
                    countLeft == 0)
                {
                    stopCheckLeft = true;
                    break;
                }

                if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index + countLeft)] == "0" &&
                    m_map.GetComponent<MapScript>().mapValue.blockValueList[(index2 + countLeft)] == "0")
                    countBottom++;
                else
                    countBottom = 0;

                if (countBottom == AISize)
                    break;

                countLeft--;
                countL++;
            }

            countBottom = 0;
            // The right scan mirrors the left one and treats column BATTLEAREA_SQUARE_GRID_WIDTH
            // as the wall.
            while (countRight <= Constant.BATTLEAREA_SQUARE_GRID_WIDTH)
            {
                if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index + countRight)] == "1" ||
                    countRight == Constant.BATTLEAREA_SQUARE_GRID_WIDTH)
                {
                    stopCheckRight = true;
                    break;
                }

                if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index + countRight)] == "0" &&
                    m_map.GetComponent<MapScript>().mapValue.blockValueList[(index2 + countRight)] == "0")
                    countBottom++;
                else
                    countBottom = 0;

                if (countBottom == AISize)
                    break;

                countRight++;
                countR++;
            }

            // If both sides are walled, the unit attacks the block and the steps below still pick
            // a direction. If only one side is walled, the unit heads to the other side at once.
            if (stopCheckLeft == true && stopCheckRight == true)
            {
                state = AIState.ATTACK_BLOCK;
            }
            else if (stopCheckLeft == true && stopCheckRight == false)
            {
                return new Vector3(-1, 0, 0);
            }
            else if (stopCheckLeft == false && stopCheckRight == true)
            {
                return new Vector3(1, 0, 0);
            }


            // If neither side is walled, the unit heads toward the nearer gap, and goes right on a
            // tie. Example: countL 4 and countR 2 return (-1,0,0), which moves the unit right. A
            // "1" cell between the unit and that gap switches the state to ATTACK_BLOCK.
            if (countR <= countL)
            { 
                for (int i = 0; i < countR; ++i)
                {
                    if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index3 + i)] == "1")
                    {
                        state = AIState.ATTACK_BLOCK;
                        break;
                    }
                }

                dir = new Vector3(-1, 0, 0);   
            }
            else 
            {
                for (int i = 0; i < countL; ++i)
                {
                    if (m_map.GetComponent<MapScript>().mapValue.blockValueList[(index3 - i)] == "1")
                    {
                        state = AIState.ATTACK_BLOCK;
                        break;
                    }
                }

                dir = new Vector3(1, 0, 0);    
            }
        }
        else
        {
            if (transform.localPosition.y < -3f)
            {
                if (transform.localPosition.x > 0)
                    dir = new Vector3(1, 0, 0); 
                else
                    dir = new Vector3(-1, 0, 0);
            }
            else
            {
                dir = new Vector3(0, 1, 0);
            }
        }

        return dir;
    }

    /// <summary>
    /// Spawns a CreateUnit copy each time the counter reaches TimeCreate plus the current jitter,
    /// as long as BattleArea/Enemies holds at most Constant.MAX_ALL_ENEMIES children. Example:
    /// TimeCreate 3 with jitter 0.2 spawns once the counter reaches 3.2, then the counter restarts
    /// at 0 with a new jitter. The new unit appears (AISize - 1) grid areas below this one.
    /// </summary>
    void vCreateUnit(string _name, float _dt)
    {
        if (CreateUnit == "null")
            return;

        m_countTimeCreate += _dt;
        // 單位小於8隻才能生，避免延遲問題
        if (m_countTimeCreate >= (this.TimeCreate + m_timeCreateRandom) &&
            GameObject.Find("BattleArea/Enemies").transform.childCount <=
            Constant.MAX_ALL_ENEMIES)
        {
            m_timeCreateRandom = UnityEngine.Random.Range(-0.5f, 0.5f);
            cloneUnit(_name, this.transform.localPosition.x, this.transform.localPosition.y -
                (this.AISize - 1) * Constant.BATTLEAREA_GRID_AREA);
            m_countTimeCreate = 0;
        }
    }

    // 只有尋找坦克的功能
    void vAIType5()
    {
        // Type 5 wanders between random screen points and chases or shoots any tank it comes near.
        // Tanks within AtkDistance (m_rangeAtk grid areas plus half an area) are shot, and tanks
        // within that distance plus GAME_MAKE_AI_RANGE_FIND are chased.
        float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                    (Constant.BATTLEAREA_GRID_AREA / 2);

        if (state == AIState.IDLE)
        {
            // Picks a random target inside the screen corners given by BackgroundUI.
            state = AIState.MOVING;

            m_vTo = new Vector3(UnityEngine.Random.Range(BackgroundUI.getScreenUpLeft.x, BackgroundUI.getScreenDownRight.x),
                UnityEngine.Random.Range(BackgroundUI.getScreenDownRight.y, BackgroundUI.getScreenUpLeft.y), transform.position.z);
        }
        else if (state == AIState.MOVING)
        {
            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND) && 
                m_tankDistance != 0)
            {
                state = AIState.MOVING_TO_TANK;
            }

            // This check runs second, so a tank in shooting range overrides the chase chosen just
            // above.
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                state = AIState.ATTACK_TANK;
            }

            float distanceX = Mathf.Sqrt(Mathf.Pow(transform.position.x - m_vTo.x, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;
            float distanceY = Mathf.Sqrt(Mathf.Pow(transform.position.y - m_vTo.y, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;

            // The unit keeps moving only while both scaled axis distances round to a nonzero
            // value. Reaching the target's x or y alone ends the leg, and IDLE then picks a new
            // point. A scaled distance rounds to 0 at about half a unit or less.
            if (Mathf.Round(distanceX) != 0 && Mathf.Round(distanceY) != 0)
            {
                m_vMove = Vector3.Normalize(transform.position - m_vTo);
                // The speed is a fixed step per frame and is not scaled by frame time.
                float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                transform.position -= m_vMove * speed;

                setRotation(m_vTo, transform.position);
                Debug.DrawLine(m_vTo, transform.position);
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.ATTACK_BLOCK)
        {
            // Each frame, every touched block loses ATKBlockDamage. A block at zero or less is
            // marked -2, destroyed through MapScript and removed from the list. The loop breaks
            // right after Remove because changing a List during foreach invalidates its
            // enumerator, so at most one block is destroyed per frame.
            m_timeCountAtkBlock += Constant.TIME_OF_PERFRAME;
            foreach (int i in m_blockIndex)
            {
                if (m_map.GetComponent<MapScript>().BlockHPList[i] > 0)
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] -= ATKBlockDamage;
                    if (m_timeCountAtkBlock > AtkBlockPertime)
                        createBlockEffect(i);
                }
                else
                {
                    // -2 marks a destroyed block; type 2 looks for this value to clear stale
                    // indices.
                    m_map.GetComponent<MapScript>().BlockHPList[i] = -2;
                    m_map.GetComponent<MapScript>().destroy(i);
                    m_countOnBlock--;
                    m_blockIndex.Remove(i);
                    break;
                }
            }

            if (m_timeCountAtkBlock > AtkBlockPertime)
                m_timeCountAtkBlock = 0;

            // Type 5 goes back to wandering toward its old m_vTo once it touches no block.
            if (m_blockIndex.Count == 0)
            {
                state = AIState.MOVING;
            }

        }
        else if (state == AIState.MOVING_TO_TANK)
        {
            // The distance comes from checkDistance. checkTanksDistance then only picks the target
            // again, and its choice may differ slightly.
            m_tankDistance = checkDistance(m_tanksList.transform);
            checkTanksDistance(m_tank);
            // Type 5 stays in MOVING_TO_TANK while shooting: it stands still when in range and
            // closes in otherwise.
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                // Shots are spaced by BulletTime, counted in TIME_OF_PERFRAME steps per frame.
                m_timeCount += Constant.TIME_OF_PERFRAME;
                if (m_timeCount >= BulletTime)
                {
                    m_timeCount = 0.0f;
                    AtkTanks();
                }
            }
            else if (m_tank && m_tank.GetComponent<TankScript>().TankHitPoint > 0 &&
                (m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND)))
            {
                m_vMove = Vector3.Normalize(transform.position - m_tank.position);
                float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                transform.position -= m_vMove * speed;
                setRotation(m_tank.position, transform.position);
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.ATTACK_TANK)
        {
            m_tankDistance = checkDistance(m_tanksList.transform);
            // Leaving range resets the distance and returns to IDLE, which starts a new wander
            // leg.
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                m_timeCount += Constant.TIME_OF_PERFRAME;
                if (m_timeCount >= BulletTime)
                {
                    m_timeCount = 0.0f;
                    AtkTanks();
                }
            }
            else
            {
                m_tankDistance = 0;
                state = AIState.IDLE;
            }
        }
    }

    /*
     *  _findBaseTank
     *  true : 可以移動到尋找到tank
     *  false : 必須一直走到path結束
     */
    void vAIType3_4(bool _findBaseTank)
    {
        // Types 3 and 4 follow the AIPath route, walking its normal points once and then its loop
        // points repeatedly. They spawn units on the way and fire at any tank in range. With
        // _findBaseTank true, the unit leaves the route to chase the tank named BaseTank once it
        // comes within chase range.
        float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                     (Constant.BATTLEAREA_GRID_AREA / 2);

        if (state == AIState.IDLE)
        {
            state = AIState.MOVING;
            // Resetting the spawn timer here delays the next spawn after every return to IDLE.
            m_countTimeCreate = 0;
        }
        else if (state == AIState.MOVING)
        {
            vCreateUnit(CreateUnit, Constant.TIME_OF_PERFRAME); // 單位生成功能

            if (_findBaseTank == true)
            {
                // Only the child named BaseTank counts here; a result of 0 means it is missing.
                m_tankDistance = checkDistanceTargetObject(m_tanksList.transform, "BaseTank");
                if (m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND) &&
                    m_tankDistance != 0)
                {
                    state = AIState.MOVING_TO_TANK;
                }
            }

            // !!選擇移動到指定路線
            if (!m_AIpath.checkNormalMax())
            {
                // Targets the current normal path point in local coordinates. The index advances
                // once both scaled axis distances round to 0.
                m_vTo = new Vector3(m_AIpath.getPathNormalX[m_AIpath.getNormalIndex],
                    m_AIpath.getPathNormalY[m_AIpath.getNormalIndex], transform.localPosition.z);
                float distanceX = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - m_vTo.x, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;
                float distanceY = Mathf.Sqrt(Mathf.Pow(transform.localPosition.y - m_vTo.y, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;

                // Unlike types 1 and 5, the unit keeps moving while either axis is still off, so
                // it lines up on both axes before the index advances.
                if (Mathf.Round(distanceX) != 0 || Mathf.Round(distanceY) != 0)
                {
                    m_vMove = Vector3.Normalize(transform.localPosition - m_vTo);
                    float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                    transform.localPosition -= m_vMove * speed;
                    Debug.DrawLine(m_vTo, transform.position);
                }
                else
                {
                    m_AIpath.updateNormalIndex();
                }
            }
            else if (m_AIpath.getPathLoopX.Count != 0)
            {
                // After the normal points, the loop points repeat. With an empty loop list,
                // nothing here moves the unit and it stays at its last normal point.
                m_vTo = new Vector3(m_AIpath.getPathLoopX[m_AIpath.getLoopIndex],
                    m_AIpath.getPathLoopY[m_AIpath.getLoopIndex], transform.localPosition.z);
                float distanceX = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - m_vTo.x, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;
                float distanceY = Mathf.Sqrt(Mathf.Pow(transform.localPosition.y - m_vTo.y, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;

                if (Mathf.Round(distanceX) != 0 || Mathf.Round(distanceY) != 0)
                {
                    m_vMove = Vector3.Normalize(transform.localPosition - m_vTo);
                    float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                    transform.localPosition -= m_vMove * speed;
                    Debug.DrawLine(m_vTo, transform.position);
                }
                else
                {
                    m_AIpath.updateLoopIndex();
                }
            }
        }
        else if (state == AIState.ATTACK_BLOCK)
        {
            m_timeCountAtkBlock += Constant.TIME_OF_PERFRAME;
            foreach (int i in m_blockIndex)
            { 
                if (m_map.GetComponent<MapScript>().BlockHPList[i] > 0)
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] -= ATKBlockDamage;
                    if (m_timeCountAtkBlock > AtkBlockPertime)
                         createBlockEffect(i);
                }
                else
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] = -2f;
                    m_map.GetComponent<MapScript>().destroy(i);
                    m_countOnBlock--;
                    m_blockIndex.Remove(i);
                    break;
                }
            }

            if (m_timeCountAtkBlock > AtkBlockPertime)
                m_timeCountAtkBlock = 0;

            if (m_blockIndex.Count == 0)
            {
                // Types 3 and 4 return to IDLE, which goes straight back to MOVING and resumes the
                // route at the stored path index.
                state = AIState.IDLE;
            }

        }
        else if (state == AIState.MOVING_TO_TANK)
        {
            // Entering shooting range sets ATTACK_TANK, but the chase step below still runs in the
            // same frame.
            m_tankDistance = checkDistance(m_tanksList.transform);
            checkTanksDistance(m_tank);
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                state = AIState.ATTACK_TANK;
            }

            if (m_tank && m_tank.GetComponent<TankScript>().TankHitPoint > 0 &&
               (m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND)))
            {
                m_vMove = Vector3.Normalize(transform.position - m_tank.position);
                float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                transform.position -= m_vMove * speed;
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        // Shooting happens here in every state except ATTACK_BLOCK, so these units fire while
        // walking the route or chasing. ATTACK_TANK has no branch above, so the unit holds still
        // in that state, and it falls back to IDLE once no tank is in range.
        if (state != AIState.ATTACK_BLOCK)
        {
            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                m_timeCount += Constant.TIME_OF_PERFRAME;
                if (m_timeCount >= BulletTime)
                {
                    m_timeCount = 0.0f;
                    AtkTanks();
                }
            }
            else
            {
                m_tankDistance = 0;
                if (state == AIState.ATTACK_TANK)
                    state = AIState.IDLE;
            }
        }
    }

    // 尋找方塊並攻擊
    void vAIType2()
    {
        // Type 2 wanders down the map, steers around blocks with checkOnBlock, spawns units while
        // wandering, and chases or shoots tanks it comes near. IDLE measures the nearest tank and
        // picks ATTACK_TANK, MOVING_TO_TANK or MOVING.
        float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                     (Constant.BATTLEAREA_GRID_AREA / 2);

        if (state == AIState.IDLE)
        {
            m_countTimeCreate = 0;
            m_tankDistance = 0;
            m_tankDistance = checkDistance(m_tanksList.transform);
            checkTanksDistance(m_tank);

            if (m_tankDistance != 0 && m_tankDistance < AtkDistance)
            {
                state = AIState.ATTACK_TANK;
            }
            else if (m_tankDistance != 0 && m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND))
            {
                state = AIState.MOVING_TO_TANK;
            }
            else
            {
                state = AIState.MOVING;
            }
        }
        else if (state == AIState.MOVING_TO_TANK)
        {
            // This test uses the distance from an earlier frame; it is refreshed only inside the
            // chase step below.
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                state = AIState.ATTACK_TANK;
            }

            if (m_tank && m_tank.GetComponent<TankScript>().TankHitPoint > 0 &&
                (m_tankDistance < (AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND)))
            {
                m_tankDistance = checkDistance(m_tanksList.transform);
                m_vMove = Vector3.Normalize(transform.position - m_tank.position);
                float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                transform.position -= m_vMove * speed;
                setRotation(m_tank.position, transform.position);
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.MOVING)
        {
            vCreateUnit(CreateUnit, Constant.TIME_OF_PERFRAME); // 單位生成功能
            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < AtkDistance + Constant.GAME_MAKE_AI_RANGE_FIND && m_tankDistance != 0)
            {
                state = AIState.MOVING_TO_TANK;
            }

            // Clears at most one index per frame whose block was already destroyed elsewhere (HP
            // -2). The break keeps the foreach valid after Remove.
            foreach (int i in m_blockIndex)
            {
                if (m_map.GetComponent<MapScript>().BlockHPList[i] == -2)
                {
                    m_countOnBlock--;
                    m_blockIndex.Remove(i);
                    break;
                }
            }

            // The step vector from checkOnBlock is subtracted, so its sign decides the walking
            // direction.
            m_vMove = checkOnBlock();
            float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
            transform.position -= m_vMove * speed;
        }
        else if (state == AIState.ATTACK_TANK)
        {
            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                m_timeCount += Constant.TIME_OF_PERFRAME;
                if (m_timeCount >= BulletTime)
                {
                    m_timeCount = 0.0f;
                    AtkTanks();
                }
            }
            else
            {
                m_tankDistance = 0;
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.ATTACK_BLOCK)
        {
            m_timeCountAtkBlock += Constant.TIME_OF_PERFRAME;
            foreach (int i in m_blockIndex)
            {
                if (m_map.GetComponent<MapScript>().BlockHPList[i] > 0)
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] -= ATKBlockDamage;
                    if (m_timeCountAtkBlock > AtkBlockPertime)
                        createBlockEffect(i);
                }
                else
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] = -2;
                    m_map.GetComponent<MapScript>().destroy(i);
                    m_countOnBlock--;
                    m_blockIndex.Remove(i);
                    break;
                }
            }

            if (m_timeCountAtkBlock > AtkBlockPertime)
                m_timeCountAtkBlock = 0;

            if (m_blockIndex.Count == 0)
            {
                // Returning to IDLE makes the unit measure tanks again before it moves on.
                state = AIState.IDLE;
            }

        }
    }

    // 尋找坦克和方塊並攻擊
    void vAIType1()
    {
        // Type 1 walks to the nearest map block, breaks it on contact and shoots tanks in range;
        // with an empty map it wanders to random screen points. IDLE makes a new choice each time
        // a task ends.
        if (state == AIState.IDLE)
        {
            float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                         (Constant.BATTLEAREA_GRID_AREA / 2);

            m_tankDistance = 0;

            // 尋找坦克
            m_tankDistance = checkDistance(m_tanksList.transform);

            // 爲了取得完整的範圍座標
            float min = 0f;
            // Finds the nearest map child from a jittered position, up to 0.08 per axis for each
            // child, and stores it in m_block. As in checkDistance, 0 is the unset marker.
            foreach (Transform obj in m_map.transform)
            {
                float dist = Mathf.Sqrt(Mathf.Pow((transform.localPosition.x + UnityEngine.Random.Range(-0.08f, 0.08f)) - obj.localPosition.x, 2f) +
                    Mathf.Pow((transform.localPosition.y + UnityEngine.Random.Range(-0.08f, 0.08f)) - obj.localPosition.y, 2f));

                if (min == 0f)
                {
                    min = dist;
                    m_block = obj;
                }
                else if (dist < min)
                {
                    min = dist;
                    m_block = obj;
                }
            }

            // A tank in shooting range wins over blocks, and a nonempty map wins over random
            // wandering.
            if (m_tankDistance != 0 && m_tankDistance < AtkDistance)
            {
                state = AIState.ATTACK_TANK;
            }
            else if (m_map.transform.childCount != 0)
            {
                state = AIState.MOVING_TO_BLOCK;
            }
            else
            {
                state = AIState.MOVING_RANDOM;
                m_vTo = new Vector3(UnityEngine.Random.Range(BackgroundUI.getScreenUpLeft.x, BackgroundUI.getScreenDownRight.x),
                UnityEngine.Random.Range(BackgroundUI.getScreenDownRight.y, BackgroundUI.getScreenUpLeft.y), transform.position.z);
            }
        }
        else if (state == AIState.MOVING_RANDOM)
        {
            float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                        (Constant.BATTLEAREA_GRID_AREA / 2);

            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                state = AIState.ATTACK_TANK;
            }

            float distanceX = Mathf.Sqrt(Mathf.Pow(transform.position.x - m_vTo.x, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;
            float distanceY = Mathf.Sqrt(Mathf.Pow(transform.position.y - m_vTo.y, 2f)) * Constant.GAME_MAKE_DIRECTION_SCALE;

            if (Mathf.Round(distanceX) != 0 && Mathf.Round(distanceY) != 0)
            {
                m_vMove = Vector3.Normalize(transform.position - m_vTo);
                // This leg moves a fixed 0.001 per frame instead of the unit's speed.
                transform.position -= m_vMove * 0.001f;

                setRotation(m_vTo, transform.position);
                Debug.DrawLine(m_vTo, transform.position);
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.MOVING_TO_BLOCK)
        {
            float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                        (Constant.BATTLEAREA_GRID_AREA / 2);

            // 尋找坦克
            m_tankDistance = checkDistance(m_tanksList.transform);
            // Entering shooting range sets ATTACK_TANK, yet the block walk below still runs in the
            // same frame.
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                state = AIState.ATTACK_TANK;
            }
            // The target block's index comes from its name suffix, which follows the "block"
            // prefix; it is read only while the block is still there.
            int index = m_block ? int.Parse(m_block.gameObject.name.Substring(5, m_block.gameObject.name.Length - 5)) : -1;
            // m_block is tested first, so the -1 index is never used. The walk continues while the
            // block exists and has hit points. Contact sets ATTACK_BLOCK through OnTriggerEnter2D,
            // and a block destroyed elsewhere sends the unit back to IDLE to choose again.
            if (m_block && m_map.GetComponent<MapScript>().BlockHPList[index] > 0)
            {
                m_vMove = Vector3.Normalize(transform.position - m_block.position);
                float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
                transform.position -= m_vMove * speed;
                setRotation(m_block.position, transform.position);
            }
            else
            {
                state = AIState.IDLE;
            }
        }
        else if (state == AIState.ATTACK_BLOCK)
        {
            // This is the same block attack as the other types; an empty list returns the unit to
            // IDLE to choose its next target.
            m_timeCountAtkBlock += Constant.TIME_OF_PERFRAME;
            foreach (int i in m_blockIndex)
            {
                if (m_map.GetComponent<MapScript>().BlockHPList[i] > 0)
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] -= ATKBlockDamage;

                    if (m_timeCountAtkBlock > AtkBlockPertime)
                        createBlockEffect(i);
                }
                else
                {
                    m_map.GetComponent<MapScript>().BlockHPList[i] = -2;
                    m_map.GetComponent<MapScript>().destroy(i);
                    m_countOnBlock--;
                    m_blockIndex.Remove(i);
                    break;
                }
            }

            if (m_timeCountAtkBlock > AtkBlockPertime)
                m_timeCountAtkBlock = 0;

            if (m_blockIndex.Count == 0)
            {
                state = AIState.IDLE;
            }

        }
        else if (state == AIState.ATTACK_TANK)
        {
            float AtkDistance = m_rangeAtk * Constant.BATTLEAREA_GRID_AREA +
                           (Constant.BATTLEAREA_GRID_AREA / 2);

            // Fires every BulletTime while the nearest tank is in range; otherwise it clears the
            // distance and returns to IDLE.
            m_tankDistance = checkDistance(m_tanksList.transform);
            if (m_tankDistance < AtkDistance && m_tankDistance != 0)
            {
                m_timeCount += Constant.TIME_OF_PERFRAME;
                if (m_timeCount >= BulletTime)
                {
                    m_timeCount = 0.0f;
                    AtkTanks();
                }
            }
            else
            {
                m_tankDistance = 0;
                state = AIState.IDLE;
            }
        }
    }
}
