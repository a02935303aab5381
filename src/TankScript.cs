/*
 * Drives one touch-controlled unit on a grid battlefield. Each frame, Update reads the shared
 * touch input to handle selection and drag-to-target, runs the per-type AI while the game is IDLE,
 * steps the unit toward m_vTo, and handles death and the low-HP retreat. The AI helpers,
 * findResources, movingRandom and the drag handler all write the same movement state (m_vTo,
 * m_distanceX/Y, m_tankState). The movement block in Update consumes that state, calling
 * checkBlockAround to slide past grid blocks counted by the trigger callbacks. Shots go through
 * tankAttack, paced by m_timeCount, at whatever m_enemy the last search left, and units flagged
 * isBaseTank never move and only shoot the nearest enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TankScript : MonoBehaviour {

	public string TankName = "null";							// Name unit.
	public int Index = 11;										// Index order image.
	public string TankType = UNIT_TANK_TYPE;					// Type of behavior unit.
	public int TankCost;										// Tank Hit price.
	public int TankHitPoint;									// Tank Hit Point.
	public int TankMaxHitPoint;									// Tank Hit Point.
	public int TankMoveSpeed;									// Moving speed unit.
	public int TankAtk;											// Tank attack.
	public int TankPower;										// Tank power.
	public int TankRange;										// Tank bullet attack range area.
	public float BulletTime;									// Time per attack.
	public string BulletObject;									// Name bullet onject resource file.
	public bool TankSelect;										// check selected unit.
	public bool isBaseTank;										// check for base unit.

	/// <summary>
	/// Update matches these keywords against m_type, which Start copies from TankType once, so
	/// setting TankType after Start changes nothing. Any other value leaves a mobile unit with no
	/// AI, so it moves only when dragged.
	/// </summary>
	private const string UNIT_TANK_TYPE = "unitTank";					// keyword unit tank
	private const string UNIT_RESOURCES_TYPE = "unitResources";			// keyword unit resources
	private const string UNIT_REPAIR_TYPE = "unitRepair";				// keyword unit repair
	private const string UNIT_TARGET_LOWHP_ENEMY_TYPE = "unitTargetLowHP";	// keyword unit lowhp				

	private enum DirectState {										// State direction move.
		GO_UP_LEFT,		
		GO_UP_RIGHT,	
		GO_DOWN_LEFT,
		GO_DOWN_RIGHT,
		STOP
	}

	private enum TankState {										// State unit performance.
		IDLE,				// is idle.
		MOVING,				// moving.
		MOVING_RANDOM,		// moving random.
		STOP,				// stop.
		START,				// start position.
		FIND_RESOURCES,		// find resources.
		FIND_ENEMY,			// find enemy
		GET_BACK			// get back base
	}

	/// <summary>
	/// Shared by every TankScript. DorpItems appends it to the names of dropped items and bumps it
	/// once per death, so items from different deaths get different names.
	/// </summary>
	private static int countNameIndex = 0;


	private int m_tankSpeed;						// speed unit.
	private int m_tankMaxHP;						// max HP unit
	private int m_tankAtk;							// attack unit
	private float m_tankRange;						// range attack.
	private TankState m_tankState;					// state current state performance.
	/// <summary>
	/// Set by the AI helpers while a target is within firing range. It suppresses resource hunting
	/// and idle wandering for non-gatherers and cuts short a FIND_RESOURCES move in Update.
	/// </summary>
	private bool m_tankAttack;						// check attack,
	private LineRenderer m_lineRenderer;			// line renderer target move.				
	private float m_countTime;						// delay before next move.
	/// <summary>
	/// Fire timer. It grows by Constant.TIME_OF_PERFRAME per AI frame, not by Time.deltaTime, and a
	/// shot goes off when it reaches BulletTime.
	/// </summary>
	private float m_timeCount = 0f;					// delta time.

	private float m_distanceX;						// calulate distance target horizontal.
	private float m_distanceY;						// calulate distance target vertical.

	private Vector3 m_vTo;							// vector end position move.		
	private Vector3 m_vFrom;						// vector start position move.
	private Vector3 m_vGetBack;						// vector for unit get back focus target enemy.
	/// <summary>
	/// Each shot sets this to 0. Below 0.5 it counts up by Time.deltaTime and the unit keeps facing
	/// m_enemy; on the first MOVING frame after that, Update sets it back to 1 and turns toward the
	/// focus point.
	/// </summary>
	private float m_rotateBack = 1f;				// rotation for unit back to attack set.

	private GenerateMap m_map;						// position block canot move.		
	private GameObject m_battleArea;				// object battle ground.
	private GameObject m_enemies;					// object group enemies				
	private GameObject m_tanks;						// object group unit tank
	private GameObject m_btnSelect;					// object smiley selected 
	private GameObject m_rediusBullet;				// object radius attack unit.
	private GameObject m_focusPoint;				// object focus point target
	private GameObject m_resourceItems;				// object group resources items
	private GameObject m_hpBar;						// object bar status
	private GameObject m_targetUI;					// object menu select direction manual
	private GameObject m_destroyIcon;				// object showup dead unit.
		
	private Transform m_enemy; 						// transform unit enemy nearest.
	private int m_countUnlock = 1;							// count unlock unit.

	private bool m_directCheckX;					// check touch direction block horizontal.
	private bool m_directCheckY;					// check touch direction block vertical.

	private bool m_bulletHitCheck;					// check bullet human hit.
	private float m_tankFlashing;					// flashing hit bullet human.
	private Quaternion m_tankRotation;				// rotation focus for target unit
	/// <summary>
	/// Number of block colliders overlapping the unit, raised in OnTriggerEnter2D and lowered in
	/// OnTriggerExit2D. checkBlockAround slides around neighbours only while it is nonzero.
	/// </summary>
	private int m_blockCount = 0;					// count touch check for conflict block.

	private string m_resourceFocusName;				// name of resource target nearest.
	private int m_persentDropItems;					// persent for drop items from destroy unit.
	private int m_persentHP;						// persent HP unit.

	private string m_type;							// type unit.
	private bool m_checkDistanceRandom = false;		// check distance move random.

	/// <summary>
	/// Set when a random wander stops before its rounded gaps reach zero, and while it is true
	/// movingRandom does nothing. It is cleared when a later move of another kind ends, or when a
	/// wander turns into FIND_ENEMY.
	/// </summary>
	private bool m_hitBLock = false;				// check unit go to endpoint.
	/// <summary>
	/// Zero until the first wander, then seeded with 1 or 2 and incremented once per wander. Its
	/// parity picks a horizontal (even) or vertical (odd) leg, so successive wanders alternate
	/// axes.
	/// </summary>
	private int m_countDirectRandom = 0;			// count random dirctional move random.
	private float m_randomDistanceX;				// distance move random horizontal.
	private float m_randomDistanceY;				// distance move random vertical.

	private float m_timeCountIdle;					// delta time to idle move.
	/// <summary>
	/// Idle seconds before a wander begins, plus the per-unit jitter in m_randomCountIdle.
	/// </summary>
	public float MaxTimeIdle = 6;					// time max to idle move.
	private float m_randomCountIdle = 0;			// time random to idle move.

	public float BarPositionY = 0.32f;				// position y for bar hp.

	void Start () {
		transform.localScale = Vector3.one;
		m_tankState = TankState.IDLE;
		GameObject obj = GameObject.Find("BattleArea/Map");
		m_map = obj.GetComponent<MapScript>().mapValue;
		m_battleArea = GameObject.Find("BattleArea");
		m_enemies = GameObject.Find("BattleArea/Enemies");
	    m_btnSelect = GameObject.Find("BattleArea/Interface/btnSelect");
		m_targetUI  = GameObject.Find("BattleArea/TargetUI");
		m_destroyIcon = GameObject.Find("BattleArea/Destroy_icon");

		m_tankRange = TankRange / Constant.GAME_MAKE_RANGE_SCALE;
		// Starting just under BulletTime means the first TIME_OF_PERFRAME increment after an enemy
		// comes into range fires at once, provided that constant is at least 0.01.
		m_timeCount = BulletTime - 0.01f;


		m_rediusBullet = transform.FindChild("radius_texture").gameObject;
		m_rediusBullet.transform.position = transform.position;
		m_rediusBullet.transform.localScale = new Vector3(m_rediusBullet.transform.localScale.x * m_tankRange, m_rediusBullet.transform.localScale.y * m_tankRange, m_rediusBullet.transform.localScale.z * m_tankRange);
		m_rediusBullet.renderer.enabled = false;

		m_hpBar = transform.FindChild("hp_bar").gameObject;
		m_tankMaxHP = TankMaxHitPoint;
		// Integer percent, so TankMaxHitPoint must be nonzero; for example, 45 HP of 60 gives 4500
		// / 60 = 75.
		m_persentHP = TankHitPoint * 100 / m_tankMaxHP;


		// Base units never move, so only mobile units fetch the path line, focus marker, ally
		// group and resource group.
		if(!isBaseTank){
			m_tanks = GameObject.Find("BattleArea/Tanks");
			m_resourceItems = GameObject.Find("BattleArea/ResourceItems");
			m_lineRenderer = GetComponent<LineRenderer>();
        	m_lineRenderer.SetWidth(0.02F, 0.02F);
			m_focusPoint = transform.FindChild("focus_point").gameObject;
			m_tankSpeed = TankMoveSpeed;
			m_blockCount = 0;
		}
		m_tankFlashing = 1f;
		// Registered here and removed on death in Update, so the global list holds each live unit
		// whose Start has run.
		Globals.GetInstance ().GetCurrentTanks ().Add (gameObject);
		m_type = TankType;

		// Starting the idle timer at MaxTimeIdle means the first wander waits only for the random
		// jitter of 0 to 1.5 seconds; for example, a jitter of 0.8 starts it after 0.8 seconds of
		// idle time.
		m_timeCountIdle = MaxTimeIdle;
		m_randomCountIdle = Random.Range(0,1.5f);
	}
	
	void Update () {
		InputUIData data = InputUI.GetData();
		Vector3 pos = transform.position;
        // A zero-direction ray only tests colliders under the touch point. The hit is compared
        // below with this unit's touch_redius collider to tell whether the touch landed on this
        // unit.
        RaycastHit2D touchObject = Physics2D.Raycast(new Vector2(data.point.x, data.point.y), Vector2.zero);
		float distance = 0f;	
		float target_range = 0f;												// range for unit attack.


		// Firing radius in world units. For example, m_tankRange 2 on a 0.16 grid gives 2 * 0.16 +
		// 0.08 = 0.4. The AI helpers receive this value as _range.
		target_range = (m_tankRange * Constant.BATTLEAREA_GRID_AREA) + (Constant.BATTLEAREA_GRID_AREA / 2);


		// state pause setfromation.
		if (Globals.GetInstance ().onState == GameState.PAUSE_SET_FORMATION) {
			// During formation setup, the HP bar, path line and focus marker show only when this
			// unit is selected or no selection is active, and they stay hidden while it is being
			// dragged (START). A bar scale of zero marks the hidden state, so each branch acts
			// only when visibility changes; outside formation setup the bar is hidden.
			if(TankSelect || !checkSelectUnit()){
				if(m_tankState != TankState.START){
					if(m_hpBar.transform.localScale == Vector3.zero){
						m_hpBar.transform.localScale = Vector3.one;
						if(!isBaseTank){
							m_lineRenderer.enabled = true;
							m_focusPoint.renderer.enabled = true;
						}
						if(TankSelect && !isBaseTank){
							m_lineRenderer.enabled = false;
							m_focusPoint.renderer.enabled = false;
						}
					}
					
				}else{
					if(m_hpBar.transform.localScale != Vector3.zero){
						m_hpBar.transform.localScale = Vector3.zero;
						if(!isBaseTank){
							m_lineRenderer.enabled = false;
							m_focusPoint.renderer.enabled = false;
						}
					}
				}
			}else{
				if(m_hpBar.transform.localScale != Vector3.zero){
					m_hpBar.transform.localScale = Vector3.zero;
					if(!isBaseTank){
						m_lineRenderer.enabled = false;
						m_focusPoint.renderer.enabled = false;
					}
				}
			}
		}else{

			if(m_hpBar.transform.localScale != Vector3.zero){
				m_hpBar.transform.localScale = Vector3.zero;
				if(!isBaseTank){
					m_lineRenderer.enabled = false;
					m_focusPoint.renderer.enabled = false;
				}
			}
		}


		if(!isBaseTank){		// check not base unit. 
			// state unit type tank or resources.
			if(Globals.GetInstance().onState == GameState.IDLE){
				// AI runs only while the game is IDLE, before the touch handling below. Each
				// helper gets distance as 0, which its nearest-target search treats as nothing
				// found yet.
				if(m_type == UNIT_TANK_TYPE || m_type == UNIT_RESOURCES_TYPE){
					tankType(pos,target_range,distance);	
				}else if(m_type == UNIT_REPAIR_TYPE){	// state unit type repair.
					tankRepair(pos,target_range,distance);
				}else if(m_type == UNIT_TARGET_LOWHP_ENEMY_TYPE){	// state unit target for enemy low hp.
					targetLowHPType(pos,target_range,distance);
				}
			}
			
			// state update. if unit not selected.
			if(data.touched){
				// Touching a selected unit that is on a move first halts it and collapses its
				// path. The next test then puts it in START, so the touch begins a new drag
				// instead of leaving the unit stopped.
				if(TankSelect){
					if(m_tankState == TankState.MOVING || m_tankState == TankState.FIND_RESOURCES){
						if(touchObject.collider == transform.FindChild("touch_redius").gameObject.collider2D){	// touch redius
							m_tankState = TankState.STOP;
							m_lineRenderer.SetPosition(0, new Vector3(0,0,-0.05f));
			            	m_lineRenderer.SetPosition(1, new Vector3(0,0,-0.05f));
			            	m_rediusBullet.transform.position = data.point;
			            	m_focusPoint.transform.position = data.point;
						}
					}
				}
				if(TankSelect && touchObject.collider == transform.FindChild("touch_redius").gameObject.collider2D){		// check select position of object
					
					m_lineRenderer.SetPosition(0, new Vector3(0,0,-0.05f));
            		m_lineRenderer.SetPosition(1, new Vector3(0,0,-0.05f));
            		m_rediusBullet.transform.position = data.point;
            		m_focusPoint.transform.position = data.point;
					m_tankState = TankState.START;
					GameSound.StartSFX("Active",false);
				}else if(!TankSelect && touchObject.collider == transform.FindChild("touch_redius").gameObject.collider2D){
					foreach(Transform obj in transform.parent){		// clear selecet anoter unit. 
						obj.GetComponent<TankScript>().TankSelect = false;
					}
					TankSelect = true;
					m_btnSelect.GetComponent<SelectTank>().setSelect(gameObject);
					m_lineRenderer.enabled = false;
					m_focusPoint.renderer.enabled = false;
				}
			}
			// state end draging. 
			if(data.ended && m_tankState == TankState.START){		
				// Releasing on the unit itself keeps the old m_vTo and gaps. Otherwise the focus
				// point left by the drag becomes the new target and the selection is dropped. The
				// gaps are absolute per-axis differences scaled by GAME_MAKE_DIRECTION_SCALE.
				if(touchObject.collider != transform.FindChild("touch_redius").gameObject.collider2D){	
					m_vTo = new Vector3(m_focusPoint.transform.position.x,m_focusPoint.transform.position.y, pos.z);
					m_vFrom = pos;
					float distanceX = Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
					float distanceY = Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
					m_distanceX = distanceX;
					m_distanceY = distanceY;
					m_focusPoint.transform.position = new Vector3(m_vTo.x,m_vTo.y,0.01f);
					m_targetUI.transform.localScale = Vector3.zero;
					m_btnSelect.GetComponent<SelectTank>().setSelect(null);
					TankSelect = false;
					GameSound.StartSFX("Active",false);
				}
				// MOVING is set either way. If the stored gaps already round to zero, the movement
				// block that follows stops the unit in this same frame.
				m_tankState = TankState.MOVING;
				m_targetUI.transform.localScale = Vector3.zero;
			}

			if(Globals.GetInstance().onState == GameState.IDLE){
				// state rotation. 
				bool checkRotate = false;
				// checkRotate tells checkBlockAround not to overwrite m_tankRotation. After a shot
				// zeroes m_rotateBack, the first frame aims at m_enemy (if any enemy remains), and
				// about half a second passes before a MOVING unit faces its focus point again.
				if (m_rotateBack < 0.5f) {
					if (m_rotateBack == 0f && m_enemies.transform.childCount != 0) {
						float _vy = m_enemy.transform.localPosition.y - transform.localPosition.y;
						float _vx = m_enemy.transform.localPosition.x - transform.localPosition.x; 
						// Atan2 measures from +x; subtracting 90 makes rotation 0 face +y.
						float _angle = (Mathf.Atan2(_vy, _vx) * 180) / Mathf.PI;
						m_tankRotation = Quaternion.Euler(0f, 0f, _angle - 90);
					}
					m_rotateBack += Time.deltaTime;
					checkRotate = true;
				} else if (m_rotateBack != 1f && m_tankState == TankState.MOVING) {
					
					m_rotateBack = 1f;
					float _v2y = m_focusPoint.transform.position.y - transform.position.y;
					float _v2x = m_focusPoint.transform.position.x - transform.position.x; 
					float _angle2 = (Mathf.Atan2(_v2y, _v2x) * 180) / Mathf.PI;
					m_tankRotation = Quaternion.Euler(0f, 0f, _angle2 - 90);
					checkRotate = true;
				}
				
				transform.localRotation =  m_tankRotation;
				
				// state move to vector point.
				if(m_tankState == TankState.MOVING || m_tankState == TankState.FIND_RESOURCES || 
				   m_tankState == TankState.FIND_ENEMY || m_tankState == TankState.GET_BACK || m_tankState == TankState.MOVING_RANDOM){
					// condition come to endpoint.
					if(Mathf.Round(m_distanceX) != 0 || !m_directCheckX ){
						if(Mathf.Round(m_distanceY) != 0 || !m_directCheckY){
							if(Mathf.Round(m_distanceX) != 0 || Mathf.Round(m_distanceY) != 0){
								m_rediusBullet.transform.position = new Vector3(m_vTo.x,m_vTo.y, 0.01f);
								m_focusPoint.transform.position = new Vector3(m_vTo.x,m_vTo.y,0.01f);
								
								m_lineRenderer.SetPosition(0, new Vector3(transform.position.x,transform.position.y,transform.position.z + 0.05f));
								m_lineRenderer.SetPosition(1, m_vTo);
								// Speed is applied per frame and is not scaled by Time.deltaTime.
								// checkBlockAround returns a vector pointing from the target to
								// the unit, so subtracting it moves the unit toward m_vTo.
								float speed = m_tankSpeed * Constant.GAME_SPEED_VEHICLES_REDUCE;
								transform.position -= checkBlockAround(m_map,gameObject,m_vTo,checkRotate) * speed;
								
								// Gaps are measured from pos, which was read before this frame's
								// step, so the arrival test trails the actual position by one
								// step.
								float distanceX =  Mathf.Sqrt(Mathf.Pow(pos.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
								float distanceY =  Mathf.Sqrt(Mathf.Pow(pos.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
								m_distanceX = distanceX;
								m_distanceY = distanceY;
								
								if(m_tankState == TankState.FIND_RESOURCES){
									// Zeroing both gaps sends the next frame down the STOP path,
									// which also clears the wander flags and restarts the idle
									// timer.
									if(m_resourceItems.transform.FindChild(m_resourceFocusName) == null || m_tankAttack){
										m_distanceX = 0;
										m_distanceY = 0;
									}
								}else if(m_tankState == TankState.FIND_ENEMY){
									float _distance = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - m_enemy.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - m_enemy.localPosition.y,2));
									
									// Stops 0.1 inside firing range, so the next AI frame finds
									// its nearest enemy within _range and starts shooting.
									if(_distance < target_range - 0.1f){
										m_distanceX = 0;
										m_distanceY = 0;
									}
								}else if(m_tankState == TankState.MOVING_RANDOM && m_type != UNIT_RESOURCES_TYPE && m_enemy){
									// Both this branch and FIND_ENEMY read m_enemy. It is null
									// until some enemy has been seen, or once the one seen is
									// gone, and then the unit simply wanders on.
									float _distance = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - m_enemy.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - m_enemy.localPosition.y,2));
									
								
									// A wandering non-gatherer that comes within the wider sensing
									// range switches to FIND_ENEMY with zeroed gaps. Next frame it
									// stops, the AI helper turns STOP into IDLE, and the helper
									// then decides whether to shoot or approach.
									if(_distance < target_range + Constant.GAME_MAKE_AI_RANGE_FIND - 0.2f){
										m_distanceX = 0;
										m_distanceY = 0;
										m_tankState = TankState.FIND_ENEMY;
										m_hitBLock = false;
										m_checkDistanceRandom = false;
										m_timeCountIdle = 0;
									}
								}
							}
							else{
								// A wander that ends with gaps left over was cut short, and
								// m_hitBLock then keeps movingRandom from starting again. A random
								// move does not reset m_timeCountIdle, so a finished wander is
								// followed by the next one as soon as the unit is idle again.
								if(m_tankState == TankState.MOVING_RANDOM){
									if(Mathf.Round(m_distanceX) == 0 && Mathf.Round(m_distanceY) == 0){
										m_checkDistanceRandom = false;
										m_hitBLock = false;
									}else{
										m_hitBLock = true;
									}
								}else{
									m_hitBLock = false;
									m_checkDistanceRandom = false;
									m_timeCountIdle = 0;
								}
								m_tankState = TankState.STOP;
							}
						} else {
							// Reached when the unit is limited to vertical sliding and its
							// vertical gap rounds to zero; the stop handling matches the branch
							// above.
							if(m_tankState == TankState.MOVING_RANDOM){
								if(Mathf.Round(m_distanceX) == 0 && Mathf.Round(m_distanceY) == 0){
									m_checkDistanceRandom = false;
									m_hitBLock = false;
								}else{
									m_hitBLock = true;
								}
							}else{
								m_hitBLock = false;
								m_checkDistanceRandom = false;
								m_timeCountIdle = 0;
							}
							m_tankState = TankState.STOP;
						}
					} else {
						// Reached when the unit is limited to horizontal sliding and its
						// horizontal gap rounds to zero; the stop handling is the same.
						if(m_tankState == TankState.MOVING_RANDOM){
								if(Mathf.Round(m_distanceX) == 0 && Mathf.Round(m_distanceY) == 0){
									m_checkDistanceRandom = false;
									m_hitBLock = false;
								}else{
									m_hitBLock = true;
								}
							}else{
								m_hitBLock = false;
								m_checkDistanceRandom = false;
								m_timeCountIdle = 0;
							}
						m_tankState = TankState.STOP;
					}
				}
			}


			// condition for line target while dragging.
			if(data.moved && m_tankState == TankState.START){		
				// The drag point is raised by GAME_UP_TARGET_DRAG_POINT before use, so the
				// vertical bounds are shifted down by the same amount and the raised marker stays
				// between the screen's top and bottom. A touch outside the bounds leaves the
				// previous target in place.
				if(data.point.x >= BackgroundUI.getScreenUpLeft.x && 
				   data.point.x <= BackgroundUI.getScreenDownRight.x){
					if(data.point.y <= BackgroundUI.getScreenUpLeft.y - Constant.GAME_UP_TARGET_DRAG_POINT && 
					   data.point.y >= BackgroundUI.getScreenDownRight.y - Constant.GAME_UP_TARGET_DRAG_POINT	){
						
						m_lineRenderer.SetPosition(0, new Vector3(transform.position.x,transform.position.y,transform.position.z + 0.05f));
						m_lineRenderer.SetPosition(1, new Vector3(data.point.x,data.point.y + Constant.GAME_UP_TARGET_DRAG_POINT,pos.z));
						m_rediusBullet.transform.position = new Vector3(data.point.x,data.point.y + Constant.GAME_UP_TARGET_DRAG_POINT, m_rediusBullet.transform.position.z);
						m_focusPoint.transform.position = new Vector3(data.point.x,data.point.y + Constant.GAME_UP_TARGET_DRAG_POINT, m_focusPoint.transform.position.z);
						m_targetUI.transform.position = new Vector3(data.point.x,data.point.y + Constant.GAME_UP_TARGET_DRAG_POINT, m_targetUI.transform.position.z);
						if(m_targetUI.transform.localScale == Vector3.zero){
							m_targetUI.transform.localScale = Vector3.one;
						}
					}
				}
			}

			// test check if unit not selected.
			if(m_tankState != TankState.START && m_tankState != TankState.MOVING ){
				m_lineRenderer.enabled = false;
				m_focusPoint.renderer.enabled = false;
				m_rediusBullet.renderer.enabled = false;
			}else if (m_tankState == TankState.MOVING){
				m_rediusBullet.renderer.enabled = false;
			}else{
				m_lineRenderer.enabled = true;
				m_focusPoint.renderer.enabled = true;
				m_rediusBullet.renderer.enabled = true;
			}

			// condition for bullet line attack when selected unit.
			if(TankSelect && m_tankState != TankState.START){
				m_rediusBullet.renderer.enabled = true;
				m_rediusBullet.transform.position = new Vector3(transform.position.x,transform.position.y,m_rediusBullet.transform.position.z);
				transform.position = new Vector3(transform.position.x,transform.position.y,-0.3f);
			}else if(!TankSelect){
				if(transform.position.z != -0.2f){
					transform.position = new Vector3(transform.position.x,transform.position.y,-0.2f);
				}
			}

			// condition for tank. tank dead.
			if(TankHitPoint <= 0){
				// Drop roll of 0 to 99; DorpItems shows how it splits. Destroy takes effect at the
				// end of the frame, so the rest of Update still runs and reads this object.
				m_persentDropItems = Random.Range(0,100);
				DorpItems(m_persentDropItems);
				EffectUI.create("efx_destroy",transform.position);
				Globals.GetInstance ().GetCurrentTanks().Remove(gameObject);
				Destroy(gameObject);
				GameSound.StartSFX("DestoryUnit",false);
				m_battleArea.SendMessage("updateTimeHidenIcon");
				m_destroyIcon.transform.localScale = Vector3.one;
				m_destroyIcon.transform.FindChild("ui_tank").GetComponent<SpriteRenderer>().sprite = transform.GetComponent<SpriteRenderer>().sprite;
			}else if(TankHitPoint <= 20){		// condition if tank hp decrease using function GetBack.
				// For mobile units, distance is still 0 here because the AI helpers take it by
				// value, so this test passes whenever target_range is positive. The retreat is
				// planned after a recorded bullet hit with a known enemy, unless a player move or
				// a retreat is already under way.
				if(m_bulletHitCheck && m_enemy && distance < target_range){
					if(m_tankState != TankState.MOVING && m_tankState != TankState.GET_BACK){
						// The unit heads along the direction away from the enemy, scaled from the
						// world origin to the first screen edge. For example, direction (0.6,
						// -0.8) with right edge x 3 and bottom y -2 gives 3 / 0.6 = 5 and 2 / 0.8
						// = 2.5, so the target is (1.5, -2). A zero component divides to infinity,
						// and the other axis wins.
						Vector3 _direction = Vector3.Normalize(transform.position - m_enemy.transform.position);
						float backDistanceX = (_direction.x < 0) ? BackgroundUI.getScreenUpLeft.x : BackgroundUI.getScreenDownRight.x;
						float backDistanceY = (_direction.y > 0) ? BackgroundUI.getScreenUpLeft.y : BackgroundUI.getScreenDownRight.y;
						float distanceGetBackX = Mathf.Abs(backDistanceX/_direction.x);
						float distanceGetBackY = Mathf.Abs(backDistanceY/_direction.y);
						float distanceGetBack = (distanceGetBackX < distanceGetBackY) ? distanceGetBackX : distanceGetBackY;
						m_vGetBack = new Vector3(_direction.x * distanceGetBack ,_direction.y * distanceGetBack,pos.z);
						m_vTo = new Vector3(m_vGetBack.x,m_vGetBack.y,pos.z);
						m_vFrom = pos;
						float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
						float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
						m_distanceX = distanceX;
						m_distanceY = distanceY;
						m_focusPoint.transform.position = new Vector3(m_vTo.x,m_vTo.y,0.01f);
						// Clearing the hit flag means a new bullet hit is needed before the next
						// retreat is planned.
						m_bulletHitCheck = false;
						m_tankState = TankState.GET_BACK;
					}
				}
			}
		}else{	// base tank, condition for enemy enter attack range bullet.
			
			if(TankSelect){
				m_rediusBullet.renderer.enabled = true;
			}else{
				m_rediusBullet.renderer.enabled = false;
			}
			
			if(Globals.GetInstance().onState == GameState.IDLE){
				Transform arrEnemies = m_enemies.transform;
				// Same nearest-enemy search as tankType, with distance 0 meaning none found yet.
				// With no enemies, distance stays 0 and the childCount check keeps the unit from
				// firing.
				foreach(Transform obj in arrEnemies){
					if(obj.gameObject.name != gameObject.name){
						float _distance = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - obj.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - obj.localPosition.y,2));
						if(distance == 0){
							distance = _distance;
							m_enemy = obj;
						}else{
							if(_distance < distance){
								distance = _distance;
								m_enemy = obj;
							}
						}
					}
				}
				
				if(distance < target_range){
					if(arrEnemies.childCount != 0){
						m_timeCount += Constant.TIME_OF_PERFRAME;
						if(m_timeCount >= BulletTime){
							m_timeCount = 0;
							tankAttack();
						}
					}
				}
			}
			
			// Base units leave no drops and do not show the destroyed-unit icon.
			if(TankHitPoint <= 0){
				EffectUI.create("efx_destroy",transform.position);
				Globals.GetInstance ().GetCurrentTanks().Remove(gameObject);
				Destroy(gameObject);
				GameSound.StartSFX("DestoryUnit",false);
			}
		}

		// state for animate hp bar.
		if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION){
			// The bar is recomputed only during formation setup, the only state in which it is
			// shown; for example, 75 percent gives an x scale of 0.75. Resetting the world
			// rotation keeps the bar level while the unit turns.
			m_persentHP = TankHitPoint * 100 / m_tankMaxHP;
			m_hpBar.transform.position = new Vector3(pos.x + 0.32f,pos.y + BarPositionY,pos.z);
			m_hpBar.transform.rotation = Quaternion.Euler(Vector3.zero);
			m_hpBar.transform.FindChild("ui_hp").localScale = new Vector3(m_persentHP * 0.01f, 1, 1);
		}

		// state flashing condition bullet hit.
		if(m_tankFlashing < 0.025f){
			m_tankFlashing += Time.deltaTime;
			if(GetComponent<SpriteRenderer>().enabled){
				GetComponent<SpriteRenderer>().enabled = false;
			}
		}else{
			if(!GetComponent<SpriteRenderer>().enabled){
				GetComponent<SpriteRenderer>().enabled = true;
			}
		}
		
	}

	/// <summary>
	/// Returns the maximum cached in Start, so it reads 0 before that unit's Start has run.
	/// tankRepair reads it from other units.
	/// </summary>
	public int getMaxHitpoint{
		get{
			return  m_tankMaxHP;
		}
	}

	// condition after hit block.
	void OnTriggerExit2D(Collider2D other){

		// Undoes the count that OnTriggerEnter2D makes for objects whose names begin with block.
		if(other.gameObject.name.Substring(0,5) == "block"){
			m_blockCount-- ;
		}
	}

	// trigger for hit block.
	void OnTriggerEnter2D(Collider2D other){

		// In GAME_START, a unit overlapping a block removes it. The digits after block give the
		// map index, so block37 marks BlockHPList[37] as -2 and calls the map's destroy for 37.
		// The overlap count then restarts at 0.
		if (Globals.GetInstance ().onState == GameState.GAME_START)
		{
			if(other.gameObject.name.Length >= 5){
				if(other.gameObject.name.Substring(0,5) == "block"){
					int objectId = int.Parse(other.gameObject.name.Substring(5,other.gameObject.name.Length - 5));
					GameObject.Find("BattleArea/Map").GetComponent<MapScript>().BlockHPList[objectId] = -2;
					GameObject.Find("BattleArea/Map").GetComponent<MapScript>().destroy(objectId);
					m_blockCount = 0;
				}
			}
		}

		if (Globals.GetInstance ().onState == GameState.IDLE)		// state game.
		{

			// count block approch.
			if(other.gameObject.name.Length >= 5){
				if(other.gameObject.name.Substring(0,5) == "block"){
					// unit hit block.
					m_blockCount++;
				}
			}

			// condition for resource cge.
			if(other.gameObject.name.Length >= 4){							
				// Resource items are told apart by name prefix, which is why DorpItems renames its
				// clones. Each pickup adds to resources and score and destroys the item, and
				// pickups happen only in the IDLE state.
				if(other.gameObject.name.Substring(0,4) == "gold"){
					Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_GOLD_RESOURCES);
					Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_GOLD_RESOURCES);
					Destroy(other.gameObject);
					GameSound.StartSFX("ResourceGold",false);
				}else if(other.gameObject.name.Length >= 6 && other.gameObject.name.Substring(0,6) == "silver"){
					Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_SILVER_RESOURCES);
					Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_SILVER_RESOURCES);
					Destroy(other.gameObject);
					GameSound.StartSFX("ResourceSilver",false);
				}else if(other.gameObject.name.Substring(0,4) == "blue"){
					Globals.GetInstance().IncreaseResources(Constant.INCREASE_ON_BLUE_RESOURCES);
					Globals.GetInstance().IncreaseResourceScore(Constant.INCREASE_ON_BLUE_RESOURCES);
					Destroy(other.gameObject);
					GameSound.StartSFX("ResourceGold",false);
				}else if(other.gameObject.name.Length >= 6 && other.gameObject.name.Substring(0,6) == "shards" && Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE){
					// condition find Gem
					WarManager.manager().countShardExpand();
					if(WarManager.manager().checkExpand()){
						bool findShard = false;
						bool checkList = false;
						// Looks for a locked unit in slots 4 to 13. If every one is unlocked, the
						// shard is used up without an unlock.
						for (int i = 4; i < 14; i++)
						{
							if(!GameStageLevel.GetInstance().getTankUnlock()[i]){
								checkList = true;
								break;
							}
						}
						if(checkList){
							
							// Picks a random column from 0 to 3 and scans its rows. Column 0 gives
							// slots 4, 8 and 11 (12 shifted down), column 1 gives 5, 9 and 12,
							// column 2 gives 6, 10 and 13, and column 3 gives only 7. Together
							// they cover every slot from 4 to 13, so once checkList is true some
							// pick finds a locked slot and the loop ends.
							while(!findShard){
								int pos = Random.Range(0,4);									// random position.
								
								int rowLimit = (pos == 3) ? 2 : 4;
								for (int i = 1; i < rowLimit; i++){
									int _objectPosition = i * 4 + pos;							// position tank clasify.
									
									if(_objectPosition  > 10){
										_objectPosition  -=1 ;
									}
									
									if(_objectPosition < 14){
										if(!GameStageLevel.GetInstance().getTankUnlock()[_objectPosition]){
											findShard = true;
											// Unlocks the first locked slot found and refreshes
											// the produce list.
											GameStageLevel.GetInstance().getTankUnlock()[_objectPosition] = true;
											GameObject.Find("BattleArea/ProducePopup").GetComponent<ProducePopup>().updateProduceList();
											break;
										}
									}
								}
							}
						}
					}
					
					Destroy(other.gameObject);
					GameSound.StartSFX("ResourceSilver",false);
				}else if(other.gameObject.name.Length >= 8 && other.gameObject.name.Substring(0,8) == "AIBullet"){		// human attack.
					m_bulletHitCheck = true;
					m_tankFlashing = 0;
				}
			}

		}
	}

	/// <summary>
	/// Spawns the bullet prefab named by BulletObject at the unit's position under the battle area,
	/// carrying this unit's attack and power and aimed at m_enemy. For repair units that field
	/// holds a damaged ally, so their shots are aimed at allies.
	/// </summary>
	void tankAttack(){
		GameObject _bullet = Instantiate(Resources.Load("Object/Bullets/" + BulletObject)) as GameObject;
		_bullet.GetComponent<BulletScript>().currentUnit = transform;
		_bullet.GetComponent<BulletScript>().Damage = TankAtk;
		_bullet.GetComponent<BulletScript>().Power = TankPower;
		_bullet.GetComponent<BulletScript>().targetUnit = m_enemy;
		_bullet.transform.parent = m_battleArea.transform;
		_bullet.transform.localPosition = transform.localPosition;
	}

	void findResources(){
		// Runs only when items exist, HP is above 20, and no player move, retreat or enemy chase
		// is under way. FIND_RESOURCES is not excluded, so the target is re-picked each frame and
		// shifts if a nearer item appears. If the nearest item is beyond
		// GAME_MAXUNIT_FINDRESOURCES_RANGE, the state is left as it was.
		if(m_resourceItems.transform.childCount != 0 && m_tankState != TankState.MOVING && m_tankState != TankState.GET_BACK && m_tankState != TankState.FIND_ENEMY && TankHitPoint > 20){
			float distance = 0f;
			Transform nearestItem = transform;
			foreach(Transform resourceItem in m_resourceItems.transform){
				float _distance = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - resourceItem.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - resourceItem.localPosition.y,2));
				if(distance == 0){
					distance = _distance;
					nearestItem = resourceItem;
				}else{
					if(_distance < distance){
						distance = _distance;
						nearestItem = resourceItem;
					}
				}
			}
			
			if(distance < Constant.GAME_MAXUNIT_FINDRESOURCES_RANGE)
			{
				m_focusPoint.transform.position = nearestItem.transform.position;
				m_resourceFocusName = nearestItem.gameObject.name;
				m_vTo = new Vector3(m_focusPoint.transform.position.x,m_focusPoint.transform.position.y, transform.position.z);
				m_vFrom = transform.position;
				float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
				float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
				m_distanceX = distanceX;
				m_distanceY = distanceY;
				m_focusPoint.transform.position = new Vector3(m_vTo.x,m_vTo.y,0.01f);
				
				m_tankState = TankState.FIND_RESOURCES;
			}
		}
	}

	// check blocks around unit and return direction of move.
	Vector3 checkBlockAround(GenerateMap _mapGen, GameObject _obj, Vector3 _vTo, bool _atkRotation){
		// The unit's cell index is its column plus its row times BATTLEAREA_SQUARE_GRID_WIDTH, and
		// up, down, left and right are the neighbouring indexes. A cell whose blockValueList entry
		// is "1" counts as blocked.
		Vector3 direct;
		int position = ConvertPosition.toHorizontalGrid(_obj.transform.localPosition.x) + ConvertPosition.toVerticalGrid(_obj.transform.localPosition.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
		int upIndex = position - Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
		int downIndex = position + Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
		int leftIndex = position - 1;
		int rightIndex = position + 1;
		bool blockUp = false;
		bool blockDown = false;
		bool blockLeft = false;
		bool blockRight = false;
		DirectState directState = DirectState.STOP;
		// Signs of the vector from the target to the unit, with a zero component counting as -1.
		// Each of the four DirectState values names the pair of neighbours to test.
		float directX = (Vector3.Normalize(_obj.transform.position - _vTo).x > 0) ? 1 : -1;
		float directY = (Vector3.Normalize(_obj.transform.position - _vTo).y > 0) ? 1 : -1;

		// direction of move.
		if(directY == 1 && directX == 1){
			directState = DirectState.GO_DOWN_LEFT;
		}else if(directY == 1 && directX == -1){
			directState = DirectState.GO_DOWN_RIGHT;
		}else if(directY == -1 && directX == 1){
			directState = DirectState.GO_UP_LEFT;
		}else if(directY == -1 && directX == -1){
			directState = DirectState.GO_UP_RIGHT;
		}

		// check block up.
		if(upIndex >= 0){
			if(_mapGen.blockValueList[upIndex] == "1"){
				blockUp = true;
			}else{
				blockUp = false;
			}
		}else{
			blockUp = true;
		}

		// check block down.
		if(downIndex < _mapGen.blockValueList.Count){
			if(_mapGen.blockValueList[downIndex] == "1"){
				blockDown = true;
			}else{
				blockDown = false;
			}
		}else{
			blockDown = true;
		}

		// check block left.
		if(leftIndex >= 0){
			// A left neighbour that wrapped into the previous row also counts as blocked. With
			// width 20, cell 40 (column 0) has left index 39, and 39 % 20 == 19. The right-hand
			// test mirrors this with remainder 0.
			if(_mapGen.blockValueList[leftIndex] == "1" || leftIndex % Constant.BATTLEAREA_SQUARE_GRID_WIDTH == Constant.BATTLEAREA_SQUARE_GRID_WIDTH - 1){
				blockLeft = true;
			}else{
				blockLeft = false;
			}
		}else{
			blockLeft = true;
		}

		// check block right.
		if(rightIndex < _mapGen.blockValueList.Count){
			if(_mapGen.blockValueList[rightIndex] == "1" || rightIndex % Constant.BATTLEAREA_SQUARE_GRID_WIDTH == 0){
				blockRight = true;
			}else{
				blockRight = false;
			}
		}else{
			blockRight = true;
		}

		// The axis flags are cleared on each call and set again below only when sliding. Update
		// reads them in the next frame's arrival test.
		m_directCheckX = false;
		m_directCheckY = false;
		// The default is the straight line toward the target. The unit turns toward the focus
		// point unless an attack turn is in progress.
		direct = Vector3.Normalize(_obj.transform.position - _vTo);

		if(!_atkRotation){
			float _angle = (Mathf.Atan2(m_focusPoint.transform.position.y - transform.position.y, m_focusPoint.transform.position.x - transform.position.x) * 180) / Mathf.PI;
			m_tankRotation = Quaternion.Euler(0f, 0f, _angle - 90);
		}

		// unit touch block, move along free side.
		if(m_blockCount != 0){
			if(directState == DirectState.GO_UP_RIGHT){
				if(blockUp && !blockRight){
					m_directCheckX = true;
					direct = new Vector3(directX, 0, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 270f);
					}
				}else if(!blockUp && blockRight){
					m_directCheckY = true;
					direct = new Vector3(0, directY, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 0f);
					}
				}else if(blockUp && blockRight){
					m_directCheckX = true;
					m_directCheckY = true;
					direct = Vector3.zero;
				}
			}else if(directState == DirectState.GO_UP_LEFT){
				if(blockUp && !blockLeft){
					m_directCheckX = true;
					direct = new Vector3(directX, 0, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 90f);
					}
				}else if(!blockUp && blockLeft){
					m_directCheckY = true;
					direct = new Vector3(0, directY, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 0f);
					}
				}else if(blockUp && blockLeft){
					m_directCheckX = true;
					m_directCheckY = true;
					direct = Vector3.zero;
				}
			}else if(directState == DirectState.GO_DOWN_RIGHT){
				if(blockDown && !blockRight){
					m_directCheckX = true;
					direct = new Vector3(directX, 0, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 270f);
					}
				}else if(!blockDown && blockRight){
					m_directCheckY = true;
					direct = new Vector3(0, directY, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 180f);
					}
				}else if(blockDown && blockRight){
					m_directCheckX = true;
					m_directCheckY = true;
					direct = Vector3.zero;
				}
			}else if(directState == DirectState.GO_DOWN_LEFT){
				if(blockDown && !blockLeft){
					m_directCheckX = true;
					direct = new Vector3(directX, 0, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 90f);
					}
				}else if(!blockDown && blockLeft){
					m_directCheckY = true;
					direct = new Vector3(0, directY, 0);
					if(!_atkRotation){
						m_tankRotation = Quaternion.Euler(0f, 0f, 180f);
					}
				}else if(blockDown && blockLeft){
					m_directCheckX = true;
					m_directCheckY = true;
					direct = Vector3.zero;
				}
			}
		}

		return direct;
	}

	// type function when select TankType.
	public void tankType(Vector3 _position,float _range,float _distance){
		// Fighter and gatherer logic, called once per IDLE frame with _distance 0, which the
		// nearest-enemy search treats as nothing yet. The nearest enemy ends up in m_enemy, and
		// m_vGetBack tracks the current position until a retreat overwrites it.
		Transform arrEnemies = m_enemies.transform;
		foreach(Transform obj in arrEnemies){
			if(obj.gameObject.name != gameObject.name){
				float _distance1 = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - obj.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - obj.localPosition.y,2));
				if(_distance == 0){
					_distance = _distance1;
					m_enemy = obj;
					if(m_tankState != TankState.GET_BACK){
						m_vGetBack = transform.localPosition;
					}
				}else{
					if(_distance1 < _distance){
						_distance = _distance1;
						m_enemy = obj;
						if(m_tankState != TankState.GET_BACK){
							m_vGetBack = transform.localPosition;
						}
					}
				}
			}
		}
		
		// Inside _range the unit fires on the timer and starts the attack turn. Within the extra
		// GAME_MAKE_TANK_RANGE_FIND margin, an idle non-gatherer heads for the enemy. Otherwise
		// the unit is marked as not attacking.
		if(_distance < _range && arrEnemies.childCount != 0){
			m_tankAttack = true;
			m_timeCount += Constant.TIME_OF_PERFRAME;
			if(m_timeCount >= BulletTime){
				m_timeCount = 0;
				m_rotateBack = 0f;
				tankAttack();
			}
		}else if(_distance < _range + Constant.GAME_MAKE_TANK_RANGE_FIND && arrEnemies.childCount != 0 && m_tankState == TankState.IDLE && m_type != UNIT_RESOURCES_TYPE){	// move to found enemy attack.
			m_vTo = new Vector3(m_enemy.position.x,m_enemy.position.y, _position.z);
			m_vFrom = _position;
			float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
			float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
			// The range subtraction affects only the first movement frame. After one step Update
			// recomputes the gaps, and the stop comes from its FIND_ENEMY range check.
			m_distanceX = distanceX - _range;
			m_distanceY = distanceY - _range;
			m_tankState = TankState.FIND_ENEMY;
			
		}else{
			m_tankAttack = false;
		}
		// STOP lasts until this call, which returns the unit to IDLE so the checks below can start
		// a new task.
		if(m_tankState == TankState.STOP){
			m_tankState = TankState.IDLE;
		}
		// Gatherers look for items even while shooting; other units look only when not attacking.
		if(m_type == UNIT_RESOURCES_TYPE){
			findResources();
		}else{
			if(!m_tankAttack){
				findResources();
			}
		}
		
		// Idle time counts up only in IDLE and resets when a non-random move stops. For example,
		// MaxTimeIdle 6 with a jitter of 0.8 starts a wander after 6.8 idle seconds.
		if(m_tankState == TankState.IDLE){
			m_timeCountIdle += Time.deltaTime;
			if(m_type == UNIT_RESOURCES_TYPE){		
				if(m_timeCountIdle >= MaxTimeIdle + m_randomCountIdle){	
					movingRandom();
				}
			}else{
				if(!m_tankAttack){
					if(m_timeCountIdle >= MaxTimeIdle + m_randomCountIdle){	
						movingRandom();
					}
				}
			}
		}
	}

	// type function move wild random.
	void movingRandom(){
		// Does nothing during other moves, at 20 HP or less, while a wander is running
		// (m_checkDistanceRandom), or after a wander was blocked (m_hitBLock).
		if(m_tankState != TankState.FIND_RESOURCES && m_tankState != TankState.MOVING && m_tankState != TankState.GET_BACK && m_tankState != TankState.FIND_ENEMY && TankHitPoint > 20 && !m_checkDistanceRandom && !m_hitBLock){
			if(m_countDirectRandom == 0){
				m_countDirectRandom = Random.Range(1,3);
			}
			int directionSign = -1;
			
			m_checkDistanceRandom = true;
			
			// Values 0 to 4 out of 0 to 9 pick +1, so each sign is equally likely.
			int randomDirection = Random.Range(0,10);
			if(randomDirection < 5){
				directionSign = 1;
			}
			m_countDirectRandom++;
			if(m_countDirectRandom % 2 == 0){
				
				// A horizontal leg runs from 0.5 up to the right screen edge minus one cell. If
				// the chosen sign would cross a screen edge, the sign flips once and is not
				// checked again. For example, at x 2 with right edge 3, a leg of 1.5 and sign +1
				// would reach 3.5, so the leg goes left to 0.5 instead.
				m_randomDistanceX = Random.Range(0.5f,BackgroundUI.getScreenDownRight.x - Constant.BATTLEAREA_GRID_AREA); 
				m_randomDistanceY = 0;
				

				if(directionSign == -1){
					if(transform.position.x + m_randomDistanceX*directionSign < BackgroundUI.getScreenUpLeft.x){
						directionSign = 1;
					}
				}else if(transform.position.x + m_randomDistanceX*directionSign > BackgroundUI.getScreenDownRight.x){
					directionSign = -1;
				}
				
				
			}else{
				m_randomDistanceX = 0;	
				// The vertical leg mirrors this, using the top edge for its length and the top and
				// bottom edges for the flip.
				m_randomDistanceY = Random.Range(0.5f,BackgroundUI.getScreenUpLeft.y - Constant.BATTLEAREA_GRID_AREA); 
				
				
				if(directionSign == -1){
					if(transform.position.y + m_randomDistanceY*directionSign < BackgroundUI.getScreenDownRight.y){
						directionSign = 1;
					}
				}else if(transform.position.y + m_randomDistanceY*directionSign > BackgroundUI.getScreenUpLeft.y){
					directionSign = -1;
				}
			}
			
			m_vTo = new Vector3(transform.position.x + m_randomDistanceX*directionSign,transform.position.y + m_randomDistanceY*directionSign, transform.position.z);
			m_vFrom = transform.position;
			float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
			float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;	// make equal block for enter position direction of tank.
			
			m_distanceX = distanceX;
			m_distanceY = distanceY;
			m_focusPoint.transform.position = new Vector3(m_vTo.x,m_vTo.y,0.01f);
			m_tankState = TankState.MOVING_RANDOM;
		}
	}
	
	// destroy unit drop items.
	void DorpItems(int _persent){
		List<GameObject> items = new List<GameObject> ();
		
		if(_persent < 80){
			items.Add(cloneObject ("Object/Resources/","silver_resource", "silver" + countNameIndex));
		}else{
			items.Add(cloneObject ("Object/Resources/","silver_resource", "silver" + countNameIndex));
			items.Add(cloneObject ("Object/Resources/","silver_resource", "silver" + countNameIndex));
		}
		
		int _gold = Random.Range(0, 100);
		if(_gold < 20){
			items.Add(cloneObject ("Object/Resources/","gold_resource", "gold" + countNameIndex));
		}
		countNameIndex++;
		
		foreach(GameObject item in items){
			// Each item lands within 0.26 by 0.16 of the unit, and the spot is drawn again until
			// its grid cell is not "1".
			item.transform.parent = GameObject.Find("BattleArea/ResourceItems").transform;
			var pos = new Vector3(transform.localPosition.x + Random.Range(-0.26f,0.26f),transform.localPosition.y + Random.Range(-0.16f,0.16f), transform.localPosition.z);
			int position = ConvertPosition.toHorizontalGrid(pos.x) + ConvertPosition.toVerticalGrid(pos.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
			
			while (m_map.blockValueList[position] == "1") {
				pos = new Vector3(transform.localPosition.x + Random.Range(-0.26f,0.26f),transform.localPosition.y + Random.Range(-0.16f,0.16f), transform.localPosition.z);
				position = ConvertPosition.toHorizontalGrid(pos.x) + ConvertPosition.toVerticalGrid(pos.y) * Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
			}
			item.transform.localPosition = pos;
		}
	}

	// clone object to add on map battle ground.
	 GameObject cloneObject(string _path, string _name, string _typeName = ""){
		// Loads the prefab at _path + _name and names the clone _typeName when one is given, else
		// _name. OnTriggerEnter2D relies on the prefixes of these names.
		string nameItem = (_typeName != string.Empty) ? _typeName : _name;
		
		GameObject obj = Instantiate(Resources.Load(_path + _name)) as GameObject;
		obj.name = nameItem;
		return obj;
	}

	// check select unit false.
	bool checkSelectUnit(){
		// True when the select button reports a touch selection or another sibling, compared by
		// name, is selected. Update's formation branch uses it to show this unit's bar only when
		// no other unit holds the selection.
		bool check = false;

		if(m_btnSelect.GetComponent<SelectTank>().selectFrromTouch){
			return true;
		}

		foreach(Transform obj in transform.parent){
			if(obj.GetComponent<TankScript>().name != name){
				if(obj.GetComponent<TankScript>().TankSelect){
					check = true;
					break;
				}
			}
		}

		return check;
	}

	// type function move to killing enemy who has lowlowest hitpoint.
	public void targetLowHPType(Vector3 _position,float _range,float _distance){
		// Low-HP hunter. The first pass finds the nearest enemy and collects those within _range
		// plus GAME_MAKE_TANK_RANGE_FIND; the second pass retargets to the lowest-HP enemy inside
		// _range. For example, enemies with 30 HP at 0.3 and 20 HP at 0.35, both in range, make
		// the 20 HP one the target.
		Transform arrEnemies = m_enemies.transform;
		List<Transform> enemiesInRange = new List<Transform>();
		int enemyHitPoint = 0;
		_distance = 0;
		float distanceEnemyToThisUnit;
		int hitPoint;
		// checking distance event in range.
		foreach(Transform obj in arrEnemies){
			if(obj.gameObject.name != gameObject.name){
				float _distance2 = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - obj.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - obj.localPosition.y,2));
				distanceEnemyToThisUnit = _distance2;
				if(_distance2 < _range + Constant.GAME_MAKE_TANK_RANGE_FIND){
					enemiesInRange.Add(obj);
				}
				if(_distance == 0){
					_distance = _distance2;
					m_enemy = obj;
					if(m_tankState != TankState.GET_BACK){
						m_vGetBack = transform.localPosition;
					}
				}else{
					if(_distance2 < _distance){
						_distance = _distance2;
						m_enemy = obj;
						if(m_tankState != TankState.GET_BACK){
							m_vGetBack = transform.localPosition;
						}
					}
				}
			}
			
		}
		// find enemy hp lowest.
		foreach(Transform enemy in enemiesInRange){
			distanceEnemyToThisUnit = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - enemy.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - enemy.localPosition.y,2));
			hitPoint = enemy.GetComponent<AIScript>().HitPoint;
			if(distanceEnemyToThisUnit < _range){		// find enemy in range this unit.
				// An enemy with 0 HP resets the first-pick slot. A later enemy is chosen if its HP
				// is lower, or equal and it is closer.
				if(enemyHitPoint == 0){
					enemyHitPoint = hitPoint;
					m_enemy = enemy;
					_distance = distanceEnemyToThisUnit;
				}else{
					if(hitPoint <= enemyHitPoint){
						if(hitPoint < enemyHitPoint || distanceEnemyToThisUnit < _distance){
							_distance = distanceEnemyToThisUnit;
							enemyHitPoint = hitPoint;
							m_enemy = enemy;
						}
					}
				}
			}
		}
		
		
		
		// If the nearest enemy is inside _range, the second pass has picked a target inside
		// _range, so this fires at it. Otherwise an idle unit approaches the nearest enemy from
		// the first pass. Unlike tankType, there is no gatherer exception.
		if(_distance < _range && enemiesInRange.Count != 0){			// attack if enemy in range of blocks
			m_tankAttack = true;
			m_timeCount += Constant.TIME_OF_PERFRAME;
			if(m_timeCount >= BulletTime){
				m_timeCount = 0;
				m_rotateBack = 0f;
				tankAttack();
			}
		}else if(_distance < _range + Constant.GAME_MAKE_TANK_RANGE_FIND && enemiesInRange.Count != 0 && m_tankState == TankState.IDLE){	// move to found enemy attack.
			m_vTo = new Vector3(m_enemy.position.x,m_enemy.position.y, _position.z);
			m_vFrom = _position;
			float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
			float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;	// make equal block for enter position direction of tank.
			m_distanceX = distanceX - _range;
			m_distanceY = distanceY - _range;
			m_tankState = TankState.FIND_ENEMY;
			
		}else{
			m_tankAttack = false;
		}
		if(m_tankState == TankState.STOP){		// test if not attacking and not move to found enemy state.
			m_tankState = TankState.IDLE;
		}
		
		if(!m_tankAttack){
			findResources();
		}
		if(m_tankState == TankState.IDLE){
			m_timeCountIdle += Time.deltaTime;
			if(!m_tankAttack){
				if(m_timeCountIdle >= MaxTimeIdle + m_randomCountIdle){	
					movingRandom();
				}
			}
		}
		enemiesInRange = null;
	}

	// type function run to repair unit.
	public void tankRepair(Vector3 _position,float _range,float _distance){
		// Repair unit. It collects allies in the Tanks group below their maximum HP, skipping
		// itself by name, and puts the nearest into m_enemy. In range it fires at that ally on the
		// timer, and within the extra margin an idle unit heads for it. This path never looks for
		// items or wanders.
		Transform arrTanks = m_tanks.transform;
		int maxHitPoint = 0;
		int hitPoint = 0;
		List<Transform> damagedAllies = new List<Transform>();
		foreach(Transform obj in arrTanks){
			// Skips itself by name.
			if(obj.gameObject.name != gameObject.name){
				maxHitPoint = obj.GetComponent<TankScript>().getMaxHitpoint;
				hitPoint = obj.GetComponent<TankScript>().TankHitPoint;
				if(hitPoint < maxHitPoint){
					damagedAllies.Add(obj);
				}
			}
		}
		
		foreach(Transform obj in damagedAllies){
			float _distance1 = Mathf.Sqrt(Mathf.Pow(transform.localPosition.x - obj.localPosition.x,2) + Mathf.Pow(transform.localPosition.y - obj.localPosition.y,2));
			if(_distance == 0){
				_distance = _distance1;
				m_enemy = obj;
			}else{
				if(_distance1 < _distance){
					_distance = _distance1;
					m_enemy = obj;
				}
			}
			
		}
		
		if(_distance < _range && damagedAllies.Count != 0){			// attack if enemy in range of blocks
			m_tankAttack = true;
			m_timeCount += Constant.TIME_OF_PERFRAME;
			if(m_timeCount >= BulletTime){
				m_timeCount = 0;
				m_rotateBack = 0f;
				tankAttack();
			}
		}else if(_distance < _range + Constant.GAME_MAKE_TANK_RANGE_FIND && damagedAllies.Count != 0 && m_tankState == TankState.IDLE){	// move to found enemy attack.
			m_vTo = new Vector3(m_enemy.position.x,m_enemy.position.y, _position.z);
			m_vFrom = _position;
			float distanceX =  Mathf.Sqrt(Mathf.Pow(m_vFrom.x-m_vTo.x,2))*Constant.GAME_MAKE_DIRECTION_SCALE;
			float distanceY =  Mathf.Sqrt(Mathf.Pow(m_vFrom.y-m_vTo.y,2))*Constant.GAME_MAKE_DIRECTION_SCALE;	// make equal block for enter position direction of tank.
			m_distanceX = distanceX - _range;
			m_distanceY = distanceY - _range;
			m_tankState = TankState.FIND_ENEMY;
			
		}else{
			m_tankAttack = false;
		}
		if(m_tankState == TankState.STOP){		// test if not attacking and not move to found enemy state.
			m_tankState = TankState.IDLE;
		}
		
	}

}
