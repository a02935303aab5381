/*
 * Runs the turn-based map screen of war mode on an 8x8 grid. Start builds hidden guide cells and
 * spawns base, city, enemy and ruin prefabs from the shared WarMap, then Update drives a state
 * machine. On a player turn, a tap and a confirmation either move the mother ship, start a battle
 * when the cell holds an enemy, or repair tanks on a base or city. On the enemy turn, each enemy
 * in turn fires at, or steps toward, its nearest base. Cells and spawned objects are named "column
 * x row", and path lookups by that name tie the map array to scene objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class WarMode : MonoBehaviour
{
    /// <summary>
    /// Reach kinds for updateAllEnableGrid and CheckEnableGrid: TYPE_LARGE uses MAX_LARGE_RANG and
    /// the blue guide colour, TYPE_NORMAL uses MAX_NORMAL_RANG and the red one; 0 hides every
    /// guide.
    /// </summary>
    private const uint TYPE_LARGE = 1001;
    private const uint TYPE_NORMAL = 1002;
    /// <summary>
    /// Cell size in local units; GRID_AREA_SCALE_VALUE is its inverse (1 / 0.64 = 1.5625), used to
    /// turn positions back into cell indices.
    /// </summary>
    private const float GRID_AREA_VALUE = 0.64f;
    private const float GRID_AREA_SCALE_VALUE = 1.5625f;
    /// <summary>
    /// Counted in Update calls, not seconds: each enemy's step in EnemyTurn ends once this many
    /// frames pass.
    /// </summary>
    private const int TIME_TO_NEXT_ENEMY = 100;
    private const int GRID_AREA_SQUARE = 8;
    /// <summary>
    /// Manhattan reach of the mother ship; also sets the turns (6, 12, 18) that bring an extra
    /// enemy and, with MAX_NORMAL_RANG, the enemy count (4) below which one more is added each
    /// player turn.
    /// </summary>
    private const int MAX_LARGE_RANG = 3;
    /// <summary>
    /// Manhattan reach of an enemy, and the distance to its nearest base at which it attacks
    /// instead of moving.
    /// </summary>
    private const int MAX_NORMAL_RANG = 1;
    private Color TANK_GRID_GUIDE_COLOR = new Color(0f, 0.5f, 1f, 0.75f);
    private Color ENEMY_GRID_GUIDE_COLOR = new Color(1f, 0f, 0.25f, 0.75f);

    /// <summary>
    /// Sprite for each of the 64 guide cells created in Start.
    /// </summary>
    public Sprite SpriteGridGuide;
    private enum State
    {
        PLAYER_TURN_START,
        PLAYER_TURN,
        ENEMY_TURN_START,
        ENEMY_TURN,
        SHOW_POPUP_COMFIRM_MOVE,
        SHOW_POPUP_COMFIRM_REPAIR,
        LOSE, }

    ;
    private WarMode.State m_state;
    private GameObject m_MotherShip;
    /// <summary>
    /// Marker on the selected or acting cell; shown and hidden by setting its scale to one or zero.
    /// </summary>
    private GameObject m_TarrgetUI;
    private GameObject m_Confirm;
    private GameObject m_btnYes;
    private GameObject m_btnNo;
    private GameObject m_btnPause;
    private GameObject m_Enemies;
    private GameObject m_TurnCountText;
    private GameObject m_save;
    private GameObject m_titleText;

    /// <summary>
    /// The 64 guide cells, each named "column x row"; CheckEnableGrid parses these names to decide
    /// which to show.
    /// </summary>
    private List<GameObject> m_gridList;

    /// <summary>
    /// Set once a turn banner is spawned, so each turn-start state creates its banner only on its
    /// first frame.
    /// </summary>
    private bool m_createAnimation;
    //grid
    private WarMap m_maps;
    //turn enemy
    private int m_countEnemy;
    /// <summary>
    /// Frames elapsed in the current enemy's step; reset to 0 after each enemy finishes.
    /// </summary>
    private int m_countTimeEnemy;
    private float m_countTimeAnimation;
    /// <summary>
    /// False while waiting to select the next enemy, true once it is selected and its move or
    /// attack is set up.
    /// </summary>
    private bool m_initCountNextEnemy;

    /// <summary>
    /// True when the acting enemy sits next to its nearest base and fires instead of moving.
    /// </summary>
    private bool m_enemyAttack;
    private Vector2 m_enemyTarget;

    /// <summary>
    /// Enemy cells copied from the map when the enemy turn starts; m_countEnemy indexes the one
    /// acting now.
    /// </summary>
    private List<Vector2> m_enemiesList;

    /// <summary>
    /// Frames into the current attack; a bullet is fired at 15, 30 and 45, and counting stops at
    /// 50.
    /// </summary>
    private int m_countBullet;
    /// <summary>
    /// Guards the lose sequence so its title animation starts once while m_countTimeAnimation adds
    /// up seconds.
    /// </summary>
    private bool m_startAnimation = false;
    //Init

    void Start()
    {
        // Builds the board from the map: hidden guide cells, placed units and ruins, then UI text,
        // the mother ship and the starting turn phase.
        m_gridList = new List<GameObject>();
        m_enemiesList = new List<Vector2>();
        m_maps = WarManager.manager().GameWapMap();
        m_maps.createTextDebug();
        // i is the column and j the row, matching setPositionToGrid, the map index [i, j] and the
        // "i x j" names.
        for (int i = 0; i < GRID_AREA_SQUARE; ++i)
        {
            for (int j = 0; j < GRID_AREA_SQUARE; ++j)
            {
                //guide grid
                GameObject gridGuide = new GameObject(i + "x" + j);
                gridGuide.transform.parent = GameObject.Find("BattleArea/Grid_guide").transform;
                gridGuide.transform.localPosition = setPositionToGrid(i, j);
                gridGuide.AddComponent("SpriteRenderer");
                gridGuide.GetComponent<SpriteRenderer>().sortingLayerName = "Guide";
                gridGuide.GetComponent<SpriteRenderer>().sprite = SpriteGridGuide;
                gridGuide.GetComponent<SpriteRenderer>().color = TANK_GRID_GUIDE_COLOR;

                // Guides start hidden; updateAllEnableGrid shows them by scaling to one.
                gridGuide.transform.localScale = Vector3.zero;

                m_gridList.Add(gridGuide);

                // The map cell code picks the prefab; CloneObject names it after the cell so later
                // path lookups can find it.
                if (m_maps.getMapList()[i, j] == WarMap.IS_BASE)
                {
                    CloneObject("Base", i, j);
                }
                else if (m_maps.getMapList()[i, j] == WarMap.IS_CITY)
                {
                    CloneObject("City", i, j);
                }
                else if (m_maps.getMapList()[i, j] == WarMap.IS_ENEMY)
                {
                    CloneObject("Enemy", i, j);
                }

                

                // Ruin ids carry a base_ or city_ prefix plus the cell, so "city_2x5" adds a
                // CityDestroy at column 2, row 5. The whole list is scanned again for every cell.
                foreach (string idNameRuin in m_maps.BasesAndCitiesRuin())
                {
                    if (idNameRuin == "base_" + i + "x" + j)
                    {
                        CloneObject("BaseDestroy", i, j);
                    }
                    else if (idNameRuin == "city_" + i + "x" + j)
                    {
                        CloneObject("CityDestroy", i, j);
                    }
                }
            }

          
        }

        //UI Game
        GameObject.Find("Image_UI/text_title").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("textwar_R");
        // The level label follows the war level; any other level leaves that sprite as it is.
        if (Globals.GetInstance().WarLevel == WarMap.WAR_NORMAL)
            GameObject.Find("Image_UI/text_level").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("Level1_R");

        if (Globals.GetInstance().WarLevel == WarMap.WAR_HARD)
            GameObject.Find("Image_UI/text_level").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("Level2_R");

        m_TarrgetUI = GameObject.Find("BattleArea/Target_UI").gameObject;
        m_MotherShip = GameObject.Find("BattleArea/MotherShip").gameObject;
        m_Confirm = GameObject.Find("BattleArea/Confirm").gameObject;
        m_Enemies = GameObject.Find("BattleArea/Enemies").gameObject;
        m_btnPause = GameObject.Find("PauseButton").gameObject;
        m_TurnCountText = GameObject.Find("TurnText").gameObject;
        m_save = GameObject.Find("PauseGame/btn_Save").gameObject;
        m_titleText = GameObject.Find("TextAnimation").gameObject;

        // The buttons are children of the popup, so scaling m_Confirm to zero hides them with it.
        m_btnYes = m_Confirm.transform.FindChild("btn_yes").gameObject;
        m_btnNo = m_Confirm.transform.FindChild("btn_no").gameObject;

        // Each call adds a child named Text; the one under m_Confirm is what FindChild("Text")
        // later swaps between move and repair wording.
        createTextUI("movetext", m_Confirm.transform, new Vector3(0, 0.8f, -0.1f));
        createTextUI("yes", m_btnYes.transform, new Vector3(0, 0, -0.1f));
        createTextUI("no", m_btnNo.transform, new Vector3(0, 0, -0.1f));

        // Ship and marker start on the stored cell, and the ship's reach is shown before any turn
        // logic runs.
        m_MotherShip.transform.localPosition = setPositionToGrid((int)m_maps.matherShipPosition.x, (int)m_maps.matherShipPosition.y);
        m_TarrgetUI.transform.localPosition = setPositionToGrid((int)m_maps.matherShipPosition.x, (int)m_maps.matherShipPosition.y);

        updateAllEnableGrid((int)m_maps.matherShipPosition.x, (int)m_maps.matherShipPosition.y, TYPE_LARGE);

        //Check is Player turn first or Enemy turn fist
        if (WarManager.manager().isPlayerTurnState == true)
        {
            m_state = WarMode.State.PLAYER_TURN_START;
        }
        else if (WarManager.manager().isEnemyTurnState == true)
        {
            m_state = WarMode.State.ENEMY_TURN_START;
        }

        // A lose state carried in is kept so Update can run the lose sequence.
        if (Globals.GetInstance().onState != GameState.GAME_LOSE)
            Globals.GetInstance().onState = GameState.IDLE;

        m_TurnCountText.GetComponent<TextNumberUI>().TextNumber = WarManager.manager().getTurnNumber;

        m_createAnimation = false;

        m_startAnimation = false;
        m_countTimeAnimation = 0; 
    }

    void Update()
    {
        // A raycast with a zero direction returns the collider under the touch point; it is
        // compared with button colliders below.
        InputUIData input = InputUI.GetData();
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(input.point.x, input.point.y), Vector2.zero);

        switch (m_state)
        {
            case WarMode.State.PLAYER_TURN_START:
            {
                // First frame of the player turn: refresh the turn number, unlock saving, spawn
                // the banner, hide guides and marker, and add enemies.
                if (!m_createAnimation)
                {
                    m_TurnCountText.GetComponent<TextNumberUI>().TextNumber = WarManager.manager().getTurnNumber;
                    m_save.GetComponent<ButtonUI>().setLockButton(false);
                    GameObject anim = Instantiate(Resources.Load("Object/WarMode/Animation_turn")) as GameObject;
                    anim.name = "animation";
                    anim.GetComponent<Animator>().Play("tp_" + GameText.text().getLanguage());
                    updateAllEnableGrid();

                    m_createAnimation = true;

                    m_TarrgetUI.transform.localScale = Vector3.zero;

                    // Adds one enemy on turns 6, 12 and 18; i runs 1 to 3, so at most one multiple
                    // matches a given turn.
                    for (int i = 1; i <= MAX_LARGE_RANG; ++i)
                    {
                        if(WarManager.manager().getTurnNumber == i * 6)
                        {
                            m_maps.addEnemy();
                        }
                    }
                    // With fewer than four enemy objects present one more is added, so turn 6 with
                    // three enemies calls addEnemy twice.
                    if (m_Enemies.transform.childCount < MAX_NORMAL_RANG + MAX_LARGE_RANG)
                    {
                        m_maps.addEnemy();
                    }
                }
                // Waits until no object named "animation" exists; any other object with that name
                // would hold the turn here.
                if (GameObject.Find("animation") == null)
                {
                    m_state = WarMode.State.PLAYER_TURN;
                    m_createAnimation = false;

                    m_TarrgetUI.transform.localScale = Vector3.one;
                    // The ship's world position is read back into cells, so marker and reach
                    // follow where the ship is drawn.
                    m_TarrgetUI.transform.localPosition = setPositionToGrid(toHorizontalGrid(m_MotherShip.transform.position.x), toVerticalGrid(m_MotherShip.transform.position.y));

                    updateAllEnableGrid(toHorizontalGrid(m_MotherShip.transform.position.x), toVerticalGrid(m_MotherShip.transform.position.y), TYPE_LARGE);

                    int x = toHorizontalGrid(m_TarrgetUI.transform.position.x);
                    int y = toVerticalGrid(m_TarrgetUI.transform.position.y);

                    // If the ship stands on a city or base and checkLowHpAllEnemies is true, the
                    // repair popup opens at once.
                    if (m_maps.getMapList()[x, y] == WarMap.IS_CITY || m_maps.getMapList()[x, y] == WarMap.IS_BASE)
                    {
                        if (Globals.GetInstance().checkLowHpAllEnemies())
                        {
                            m_Confirm.transform.localScale = Vector3.one;
                            m_state = WarMode.State.SHOW_POPUP_COMFIRM_REPAIR;
                            m_Confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("repiar");
                        }
                    }
                }
            } break;

            case WarMode.State.ENEMY_TURN_START:
            {
                if (!m_createAnimation)
                {
                    GameObject anim = Instantiate(Resources.Load("Object/WarMode/Animation_turn")) as GameObject;
                    anim.name = "animation";
                    // Japanese maps to the English enemy-turn clip; other languages use their own
                    // clip.
                    anim.GetComponent<Animator>().Play("te_" + ((GameText.text().getLanguage() == GameText.JAPANESE_LANGUAGE) ? GameText.ENGLISH_LANGUAGE : GameText.text().getLanguage()));
                    updateAllEnableGrid();

                    m_createAnimation = true;
                }
                // When the banner is gone the enemy loop is reset and the enemy cells are copied
                // from the map for EnemyTurn.
                if (GameObject.Find("animation") == null)
                {
                    m_state = WarMode.State.ENEMY_TURN;
                    m_createAnimation = false;
                    m_countEnemy = 0;
                    m_countTimeEnemy = 0;
                    m_initCountNextEnemy = false;

                    m_enemiesList = m_maps.getEnemiesList();
                }
            } break;
        }
        

        // The enemy turn advances only while the game is idle, so pausing freezes its frame
        // counters.
        if (Globals.GetInstance().onState == GameState.IDLE && m_state == WarMode.State.ENEMY_TURN)
        {
            EnemyTurn();
        }

        if (input.touched)
        {
            // Name of the tapped cell in the "column x row" form used by the guide objects.
            string gridPosition = toHorizontalGrid(input.point.x) + "x" + toVerticalGrid(input.point.y);

            //Click on Confirm btn
            if (Globals.GetInstance().onState == GameState.IDLE)
            {
                if (m_state == WarMode.State.PLAYER_TURN)
                {
                    // Accepts only cells within Manhattan distance 3 of the ship's current cell,
                    // the ship's own cell included.
                    if (CheckEnableGrid(gridPosition, toHorizontalGrid(m_MotherShip.transform.position.x), toVerticalGrid(m_MotherShip.transform.position.y), TYPE_LARGE))
                    {
                        GameSound.StartSFX("Active2");
                        m_TarrgetUI.transform.localPosition = setPositionToGrid(toHorizontalGrid(input.point.x), toVerticalGrid(input.point.y));

                        // Nothing returns here, so the same frame falls into the move-popup branch
                        // below and shows the popup at once.
                        m_state = WarMode.State.SHOW_POPUP_COMFIRM_MOVE;
                        m_Confirm.transform.FindChild("Text").GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName("movetext");
                    }
                }
                
                // The popup is scaled to one on every touch in this state, so after a pause hid it
                // the next tap shows it again.
                if (m_state == WarMode.State.SHOW_POPUP_COMFIRM_MOVE)
                {
                    m_Confirm.transform.localScale = Vector3.one;

                    if (hit.collider == m_btnYes.collider2D)
                    {
                        m_Confirm.transform.localScale = Vector3.zero;

                        // Destination is read from the marker, which was placed on the tapped
                        // cell.
                        int motherShip_x = toHorizontalGrid(m_TarrgetUI.transform.position.x);
                        int motherShip_y = toVerticalGrid(m_TarrgetUI.transform.position.y);


                        GameSound.StartSFX("Active");
                        
                        // Moving onto an enemy starts a battle: the battle scene is loaded and the
                        // unit cell, enemy index, map and AI paths are passed through WarManager
                        // and static fields, with the manager set to the enemy-turn-start state.
                        if (m_maps.getMapList()[motherShip_x, motherShip_y] == WarMap.IS_ENEMY)
                        {
                            Application.LoadLevel("WarGamePlay");
                            WarManager.manager().CurrentUnit = new Vector2(motherShip_x, motherShip_y);
                            WarManager.manager().setStartEnemyTurnState();
                            WarManager.manager().EnemyIndex = m_maps.getIndexEnemy(motherShip_x + "x" + motherShip_y);
                            MapScript.MapPath = WarManager.manager().getWarMap();
                            CreateEnemy.AIPath = WarManager.manager().getWarAI();
                            Globals.GetInstance().onState = GameState.GAME_START;
                        }
                        else
                        {
                            // A plain move snaps the ship to the marker's cell, stores that cell
                            // in the map, and passes play to the enemies.
                            m_MotherShip.transform.localPosition = setPositionToGrid(toHorizontalGrid(m_TarrgetUI.transform.position.x), toVerticalGrid(m_TarrgetUI.transform.position.y));
                            m_maps.matherShipPosition = new Vector2(toHorizontalGrid(m_MotherShip.transform.position.x), toVerticalGrid(m_MotherShip.transform.position.y));
                            m_state = WarMode.State.ENEMY_TURN_START;
                        }
                    }
                    else if (hit.collider == m_btnNo.collider2D)
                    {
                        GameSound.StartSFX("Discharge");
                        m_Confirm.transform.localScale = Vector3.zero;
                        // Declining returns to free selection without spending the turn.
                        m_state = WarMode.State.PLAYER_TURN;
                    }
                }
                else if (m_state == WarMode.State.SHOW_POPUP_COMFIRM_REPAIR)
                {
                    m_Confirm.transform.localScale = Vector3.one;

                    if (hit.collider == m_btnYes.collider2D)
                    {
                         GameSound.StartSFX("Active");
                         // Accepting a repair spends the player's turn; play passes to the enemy
                         // turn.
                         Globals.GetInstance().repiarAllTanks();
                         m_Confirm.transform.localScale = Vector3.zero;
                         m_state = WarMode.State.ENEMY_TURN_START;
                    }
                    else if (hit.collider == m_btnNo.collider2D)
                    {
                        GameSound.StartSFX("Discharge");
                        m_Confirm.transform.localScale = Vector3.zero;
                        m_state = WarMode.State.PLAYER_TURN;
                    }
                }

                //Pause Button
                if (hit.collider == m_btnPause.collider2D && m_state != WarMode.State.ENEMY_TURN_START && m_state != WarMode.State.PLAYER_TURN_START)
                {
                    GameSound.StartSFX("Active");
                    GameObject.Find("PauseGame").transform.localScale = Vector3.one;
                    Globals.GetInstance().onState = GameState.GAME_PAUSE;
                    m_Confirm.transform.localScale = Vector3.zero;
                }

            }
        }

        if (Globals.GetInstance().onState == GameState.IDLE)
        {
            // Fade-in for units: each idle frame adds 0.25 alpha, so a unit at 0 is opaque after
            // four frames. The colour is reset to white, dropping any tint.
            foreach (Transform tank in GameObject.Find("BattleArea/Units").transform)
            {
                float alpha = tank.GetComponent<SpriteRenderer>().color.a;
                if (alpha < 1)
                {
                    alpha += 0.25f;


                    if (alpha > 1)
                    {
                        alpha = 1;
                    }

                    tank.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
                }
            }
        }
        else if (Globals.GetInstance().onState == GameState.GAME_UNPAUSE)
        {
            // Returning to IDLE takes one frame, so taps on the unpause frame are ignored by the
            // touch handling above.
            Globals.GetInstance().onState = GameState.IDLE;
        }
        else if (Globals.GetInstance().onState == GameState.GAME_LOSE)
        {
            // First lose frame: show the lose title in the current language and switch to LOSE so
            // no turn state runs.
            if (!m_startAnimation)
            {
                m_titleText.transform.localScale = Vector3.one;
                m_titleText.GetComponent<Animator>().Play("moji_lose_" + GameText.text().getLanguage(), 0, 0);
                m_state = WarMode.State.LOSE;

            }
            m_startAnimation = true;

            if (m_startAnimation == true)
            {
                m_countTimeAnimation += Time.deltaTime;
                // After Constant.GAME_START_IN_SECOND minus one seconds, the title's animator is
                // stopped, the title is kept across the load, globals are reset and the Lose scene
                // loads.
                if (m_countTimeAnimation >= (Constant.GAME_START_IN_SECOND - 1))
                {
                    m_titleText.GetComponent<Animator>().enabled = false;
                    DontDestroyOnLoad(m_titleText);
                    Globals.GetInstance().GameReset();
                    Application.LoadLevel("Lose");
                }
            }
        }
    }

    /// <summary>
    /// Runs one frame of the enemy turn, one enemy at a time, keyed on m_countTimeEnemy. After 33
    /// frames the enemy is selected and marked. From then, an attacking enemy fires on frames 15,
    /// 30 and 45 of m_countBullet. After 100 frames, an enemy that is not attacking steps one cell
    /// toward its nearest base, and the next enemy begins. After the last enemy the turn count
    /// rises, resources grow and the player turn starts.
    /// </summary>
    private void EnemyTurn()
    {
        m_countTimeEnemy++;
        if (m_countTimeEnemy > TIME_TO_NEXT_ENEMY && m_countEnemy < m_enemiesList.Count && m_initCountNextEnemy == true)
        {
            m_initCountNextEnemy = false;
            int enemy_x = (int)m_enemiesList[m_countEnemy].x;
            int enemy_y = (int)m_enemiesList[m_countEnemy].y;

            // Unit step toward the nearest base on each axis: an enemy at 5,2 with its base at 3,2
            // gets x -1 and y 0.
            int x = CountPosition((int)m_maps.findNearestBase(enemy_x, enemy_y).x, enemy_x);
            int y = CountPosition((int)m_maps.findNearestBase(enemy_x, enemy_y).y, enemy_y);
            
            GameObject current_enemy = GameObject.Find("BattleArea/Enemies/"+enemy_x+"x"+enemy_y);
            // Random axis order: 0 tries the horizontal step first, 1 the vertical; the other axis
            // is tried only if the first fails. A zero step tests the enemy's own cell.
            int random_decide = Random.Range(0, 2); 

            // An enemy that attacked in this round does not move.
            if (m_enemyAttack == false)
            {
                if (random_decide == 0)
                {
                    if (!checkNearestTarget(current_enemy, enemy_x, enemy_y, x, 0))
                    {
                        checkNearestTarget(current_enemy, enemy_x, enemy_y, 0, y);
                    }
                }
                else
                {
                    if (!checkNearestTarget(current_enemy, enemy_x, enemy_y, 0, y))
                    {
                        checkNearestTarget(current_enemy, enemy_x, enemy_y, x, 0);
                    }
                }
            }

            

            updateAllEnableGrid();
            m_TarrgetUI.transform.localScale = Vector3.zero;
            m_countTimeEnemy = 0;
            m_countEnemy++;

            // After the last enemy: return to the player turn, advance the turn counter and grant
            // the per-turn resource increase.
            if (m_countEnemy == m_enemiesList.Count)
            {
                m_countEnemy = 0;
                m_state = WarMode.State.PLAYER_TURN_START;
                WarManager.manager().countTurnIndex();
                Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_COUNT_TURN);
            }

            //debug
            m_maps.updateDebug();
        }
        else if (m_countTimeEnemy > (TIME_TO_NEXT_ENEMY - 67) && m_countEnemy < m_enemiesList.Count && m_initCountNextEnemy == false)
        {
            m_initCountNextEnemy = true;
            int enemy_x = (int)m_enemiesList[m_countEnemy].x;
            int enemy_y = (int)m_enemiesList[m_countEnemy].y;

            // Manhattan distance to the nearest base; exactly 1 means adjacent, which switches
            // this enemy to attacking.
            int distanceToBase = Mathf.Abs(enemy_x - (int)m_maps.findNearestBase(enemy_x, enemy_y).x) +
                            Mathf.Abs(enemy_y - (int)m_maps.findNearestBase(enemy_x, enemy_y).y);

            if (distanceToBase != MAX_NORMAL_RANG)
            {
                updateAllEnableGrid(enemy_x, enemy_y, TYPE_NORMAL);
                m_enemyAttack = false;
            }
            else
            {
                m_countBullet = 0;
                m_enemyAttack = true;
            }
            m_TarrgetUI.transform.localScale = Vector3.one;
            m_TarrgetUI.transform.localPosition = setPositionToGrid(enemy_x, enemy_y);
        }

        else if (m_countBullet < TIME_TO_NEXT_ENEMY / 2 && m_enemyAttack == true)
        {
            m_countBullet++;
            int enemy_x = (int)m_enemiesList[m_countEnemy].x;
            int enemy_y = (int)m_enemiesList[m_countEnemy].y;
            if (m_countBullet % 15 == 0 && m_countBullet < TIME_TO_NEXT_ENEMY / 2)
            {
                // Fires only if a unit object named after the base's cell exists under Units.
                if (GameObject.Find("BattleArea/Units/" + (int)m_maps.findNearestBase(enemy_x, enemy_y).x + "x" + (int)m_maps.findNearestBase(enemy_x, enemy_y).y) != null)
                {
                    Transform target = GameObject.Find("BattleArea/Units/" + (int)m_maps.findNearestBase(enemy_x, enemy_y).x + "x" + (int)m_maps.findNearestBase(enemy_x, enemy_y).y).transform;
                    Transform current_enemy = GameObject.Find("BattleArea/Enemies/" + enemy_x + "x" + enemy_y).transform;

                    EnemyAttack(current_enemy, target);
                }
            }
        }
    }

    /// <summary>
    /// Spawns a bullet under BattleArea/Bullets at the attacker's local position, giving it the
    /// attacker and target transforms.
    /// </summary>
    private void EnemyAttack(Transform _current, Transform _target)
    {
        GameObject obj = Instantiate(Resources.Load("Object/WarMode/EnemyBullet")) as GameObject;
        obj.GetComponent<WarEnemyBullet>().currentUnit = _current;
        obj.GetComponent<WarEnemyBullet>().targetUnit = _target;
        obj.transform.parent = GameObject.Find("BattleArea/Bullets").transform;
        obj.transform.localPosition = _current.localPosition;
        
    }

    /// <summary>
    /// Tries to move _obj from cell _x,_y by offset _tx,_ty. It refuses bases, cities and the
    /// mother ship's cell. On an IS_EMPTY cell it updates the map, renames the object to the new
    /// cell so later path lookups find it, and places it at z 0.1. Returns whether it moved.
    /// </summary>
    private bool checkNearestTarget(GameObject _obj, int _x, int _y, int _tx, int _ty)
    {
        if (m_maps.getMapList()[_x + _tx, _y + _ty] == WarMap.IS_BASE || m_maps.getMapList()[_x + _tx, _y + _ty] == WarMap.IS_CITY)
        {
            return false;
        }

        if (m_maps.matherShipPosition.x == _x + _tx)
        {
            if (m_maps.matherShipPosition.y == _y + _ty)
            {
                return false;
            }
        }

         
        if (m_maps.getMapList()[_x + _tx, _y + _ty] == WarMap.IS_EMPTY)
        {
            m_maps.setNearestTarget(new Vector2(_x, _y) , new Vector2(_x + _tx, _y + _ty));
            _obj.name = (_x+_tx) + "x" + (_y+_ty);
            _obj.transform.localPosition = setPositionToGrid(_x + _tx, _y + _ty, 0.1f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sign of _v1 - _v2 as -1, 1 or 0, used as a one-cell step.
    /// </summary>
    private int CountPosition(int _v1, int _v2)
    {

        if (_v1 < _v2)
        {
            return -1;
        }
        else if (_v1 > _v2)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// World x to column: x 0.32 gives 0.5 - 0.5 + 4 = 4. Mathf.Round sends exact halves to the
    /// even integer.
    /// </summary>
    private int toHorizontalGrid(float _x)
    {
        return (int)Mathf.Round(_x * GRID_AREA_SCALE_VALUE - 0.5f + (GRID_AREA_SQUARE * 0.5f));
    }

    /// <summary>
    /// World y to row, flipped so row 0 is the top: y 0.32 gives 7 - 4 = 3.
    /// </summary>
    private int toVerticalGrid(float _y)
    {
        return (int)((GRID_AREA_SQUARE - 1) - Mathf.Round(_y * GRID_AREA_SCALE_VALUE - 0.5f + (GRID_AREA_SQUARE * 0.5f)));
    }

    /// <summary>
    /// Cell to local centre, rows counted from the top: column 2, row 0 gives x 2*0.64+0.32 = 1.6
    /// and y 7*0.64+0.32 = 4.8.
    /// </summary>
    private Vector3 setPositionToGrid(int _x, int _y, float _z = 0)
    {
        return new Vector3(_x * GRID_AREA_VALUE + GRID_AREA_VALUE / 2, ((GRID_AREA_SQUARE - 1) - _y) * GRID_AREA_VALUE + GRID_AREA_VALUE / 2, _z);
    }

    /// <summary>
    /// Spawns a prefab from Object/WarMode, under Enemies for "Enemy" and under Units otherwise,
    /// named "column x row" at z 0.1.
    /// </summary>
    private void CloneObject(string _name, int _x, int _y)
    {
        string positionName = "Units";

        if (_name == "Enemy")
        {
            positionName = "Enemies";
        }

        GameObject obj = Instantiate(Resources.Load("Object/WarMode/" + _name)) as GameObject;
        obj.transform.parent = GameObject.Find("BattleArea/" + positionName).transform;
        obj.transform.localPosition = setPositionToGrid(_x, _y, 0.1f);
        obj.name = _x + "x" + _y;
    }

    /// <summary>
    /// Returns _min or _max - 1 with equal odds; the integer Random.Range excludes its upper bound,
    /// so count is 0 or 1.
    /// </summary>
    private int RandomMaxAndMin(int _min, int _max)
    {
        int count = Random.Range(0, 2);
        return (count == 0) ? _min : (_max - 1);
    }

    /// <summary>
    /// Shows the guides within reach of _x,_y for the given type, coloured by type, and hides the
    /// rest; with the default type 0 every guide is hidden.
    /// </summary>
    private void updateAllEnableGrid(int _x = 0, int _y = 0, uint _type = 0)
    {
        foreach (GameObject obj in m_gridList)
        {
            if (_type != 0 && CheckEnableGrid(obj.name, _x, _y, _type) == true)
            {
                obj.transform.localScale = Vector3.one;

                if (_type == TYPE_LARGE)
                {
                    obj.GetComponent<SpriteRenderer>().color = TANK_GRID_GUIDE_COLOR;
                }
                else
                {
                    obj.GetComponent<SpriteRenderer>().color = ENEMY_GRID_GUIDE_COLOR;
                }
            }
            else
            {
                obj.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// True when cell name _name lies within Manhattan reach of _x,_y. Names with a minus sign or a
    /// coordinate of 8 or more are rejected first. For |i| &lt;= R the test |j| &lt;= ||i| - R|
    /// equals |i| + |j| &lt;= R: a diamond of 25 cells for R = 3 and 5 for R = 1, centre included.
    /// </summary>
    private bool CheckEnableGrid(string _name, int _x, int _y, uint _type)
    {
        if (_name.IndexOf("-") != -1 ||  Convert.ToInt32(_name.Substring(0, _name.IndexOf("x"))) >= GRID_AREA_SQUARE ||
            Convert.ToInt32(_name.Substring(_name.IndexOf("x") + 1, _name.Length - _name.IndexOf("x") - 1)) >= GRID_AREA_SQUARE)
        {
            return false;
        }

        switch (_type)
        {
            case TYPE_LARGE:
                {
                    for (int i = -MAX_LARGE_RANG; i <= MAX_LARGE_RANG; ++i)
                    {
                        for (int j = -MAX_LARGE_RANG; j <= MAX_LARGE_RANG; ++j)
                        {
                            // With i = 2 and R = 3, j may run from -1 to 1.
                            if (Mathf.Abs(j) <= Mathf.Abs(Mathf.Abs(i) - MAX_LARGE_RANG) && _name == (_x + i) + "x" + (_y + j))
                            {
                                return true;
                            }
                        }

                    }
                }
                break;

            case TYPE_NORMAL:
                {
                    for (int i = -MAX_NORMAL_RANG; i <= MAX_NORMAL_RANG; ++i)
                    {
                        for (int j = -MAX_NORMAL_RANG; j <= MAX_NORMAL_RANG; ++j)
                        {
                            if (Mathf.Abs(j) <= Mathf.Abs(Mathf.Abs(i) - MAX_NORMAL_RANG) && _name == (_x + i) + "x" + (_y + j))
                            {
                                return true;
                            }
                        }

                    }
                }
                break;
        }
        return false;
    }

    private void callReapiarPopup()
    {
        
    }

    /// <summary>
    /// Adds a child sprite named Text on the GameInterface layer, with the named text sprite, at
    /// _positon under _parent.
    /// </summary>
    private void createTextUI(string _textSpriteName, Transform _parent, Vector3 _positon)
    {
        GameObject obj = new GameObject("Text");
        obj.transform.parent = _parent;
        obj.transform.localPosition = _positon;
        obj.transform.localScale = Vector3.one;
        obj.AddComponent("SpriteRenderer");
        obj.GetComponent<SpriteRenderer>().sortingLayerName = "GameInterface";
        obj.GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(_textSpriteName);

    }
}
