/*
 * Runs the unit-production popup. Start finds scene objects by fixed hierarchy paths, shows the
 * "icon_Cannon" unit as the default selection, adds an availability overlay to each unit icon and
 * sets lock icons from the stage unlock table. While the game state is PAUSE_BUILD_TANK, Update
 * handles taps: it refreshes the overlays against current resources, turns a tap on an unlocked
 * icon into a new selection with its stats and description, and turns a tap on the confirm button
 * into a spawned tank. Spawning spends resources and switches the state to PAUSE_SET_FORMATION.
 */
using UnityEngine;

using System.Collections.Generic;

public class ProducePopup : MonoBehaviour {
	private GameObject m_shop;
	private GameObject m_baseTank;
	private GameObject m_selection;
	private GameObject m_btnConfirm;
	private GameObject m_btnSelect;
	private GameObject m_text;
	private GameObject m_tankImgPreview;
	private GameObject m_tankSelect;
	private GameObject m_produceText;
	/// <summary>
	/// The selected unit name doubles as the prefab path under "Object/Tanks/" when confirming, and
	/// the cost is what gets checked and deducted.
	/// </summary>
	private string m_nameSelected;
	private string m_nameSet;
	private int m_costSelected;
	/// <summary>
	/// Starts at the number of entries in Globals tank data and grows by one per produced tank, so
	/// spawned objects get distinct names; with 3 entries the first spawn is named "uTank3".
	/// </summary>
	private int m_countIndex;

	/// <summary>
	/// Reset to 0 on each handled tap and counts the unlocked icons visited before the loop stops.
	/// </summary>
	private int m_index;

	/// <summary>
	/// Power and Attack are kept apart because the panel shows only one of them, while the spawned
	/// tank receives both.
	/// </summary>
	private int m_getPower;
	private int m_getAtk;

	/// <summary>
	/// The last description lines written for a selection, kept so updateToCurrentText can put them
	/// back after a warning message replaced them.
	/// </summary>
	private string m_currentTextLine1;
	private string m_currentTextLine2;

	/// <summary>
	/// Holds one overlay per unit icon, in child order, as created in Start.
	/// </summary>
	private List<GameObject> m_listIconCanProduce;

	// Use this for initialization
	void Start () {
		m_countIndex = Globals.GetInstance().GetDataTanks().Count;
		m_btnSelect = GameObject.Find("BattleArea/Interface/btnSelect");
		
		m_baseTank = GameObject.Find("BattleArea/Tanks/BaseTank");
		m_produceText = GameObject.Find("BattleArea/ProduceText");

		m_shop = GameObject.Find("BattleArea/ProducePopup");

		m_listIconCanProduce = new List<GameObject>();

		// Both description lines are moved to the "Title" sorting layer.
		m_produceText.transform.FindChild("_textinfo/line1").GetComponent<MeshRenderer>().sortingLayerName = "Title";
		m_produceText.transform.FindChild("_textinfo/line2").GetComponent<MeshRenderer>().sortingLayerName = "Title";
		
		m_selection = m_shop.transform.Find("_selection").gameObject;
		m_btnConfirm = m_shop.transform.Find("_btnConfirm").gameObject;
		m_text = m_shop.transform.Find("_text").gameObject;
		m_tankImgPreview = m_shop.transform.Find("_tankimg").gameObject;

		// Before any tap, the child "icon_Cannon" and its ProduceUnitProp supply the selection,
		// the preview, the stats and the name sprite.
		m_tankSelect = m_shop.transform.Find("icon_Cannon").gameObject;
		m_nameSelected = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().UnitName;
		m_costSelected = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Cost;
		
		m_tankImgPreview.GetComponent<SpriteRenderer>().sprite = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().ImagePreview;
		
		//ค่าใช้จ่าย
		m_text.transform.Find("_cost").gameObject.GetComponent<TextNumberUI>().TextNumber = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Cost;
		//พลังชีวิต
		m_text.transform.Find("_hp").gameObject.GetComponent<TextNumberUI>().TextNumber = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().HitPoint;
		//ความเร็ว
		m_text.transform.Find("_speed").gameObject.GetComponent<TextNumberUI>().TextNumber = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Speed;
		//พลังโจมตี
		m_text.transform.Find("_atk||pow").gameObject.GetComponent<TextNumberUI>().TextNumber = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Attack;
		//ระยะยิง
		m_text.transform.Find("_range").gameObject.GetComponent<TextNumberUI>().TextNumber = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Range;	
		
		// Start always shows Attack in the "_atk||pow" field, while Update falls back to Power
		// when Attack is 0.
		m_getAtk = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Attack;
		m_getPower = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Power;

		//ชื่อ
		int index = m_shop.transform.Find("icon_Cannon").gameObject.GetComponent<ProduceUnitProp>().Index;
		// The name sprite is chosen from the "_name" SpriteManager by the unit Index, so Index
		// must be within that resources array.
		m_text.transform.Find("_name").gameObject.GetComponent<SpriteRenderer>().sprite = m_text.transform.Find("_name").gameObject.GetComponent<SpriteManager>().resources[index];

		// Every child except the four named panel parts is treated as a unit icon, so each must
		// carry a ProduceUnitProp and a "lock_icon" child.
		foreach(Transform child in m_shop.transform){
			if(child.gameObject.name != m_btnConfirm.name
			   && child.gameObject.name != m_selection.name
			   && child.gameObject.name != m_text.name
			   && child.gameObject.name != m_tankImgPreview.name
			   ){
				// Lock is the negation of the unlock table entry at Index; if getTankUnlock()[2]
				// is false, that icon is locked and its lock icon is shown.
				child.GetComponent<ProduceUnitProp>().Lock = !GameStageLevel.GetInstance().getTankUnlock()[child.GetComponent<ProduceUnitProp>().Index];

				// The overlay sits at local z -0.02 so it draws in front of its icon, and Update
				// finds it again by the name "icon_can_produce" to show or hide it.
				GameObject obj_resource = new GameObject("icon_can_produce");
				obj_resource.transform.parent = child.transform;
				obj_resource.transform.localScale = Vector3.one;
				obj_resource.transform.localPosition = new Vector3(0, 0, -0.02f);
				obj_resource.AddComponent("SpriteRenderer");
				obj_resource.GetComponent<SpriteRenderer>().sortingLayerName = "ShopInterface";
				// The overlay sprite comes from this object's own SpriteManager, indexed by the
				// unit Index.
				obj_resource.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteManager>().resources[child.GetComponent<ProduceUnitProp>().Index];

				//lock_icon
				if(child.GetComponent<ProduceUnitProp>().Lock){
					// Visibility is switched by scaling to one or zero rather than by deactivating
					// objects, and the same approach is used throughout.
					child.FindChild("lock_icon").transform.localScale = Vector3.one;
				} else {
					child.FindChild("lock_icon").transform.localScale = Vector3.zero;
				}

				m_listIconCanProduce.Add(obj_resource);
			}
		}

		// The default description keys end in "_0" and are copied into the cached lines so the
		// first restore has something to show.
		m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText("TANK_INFO_LINE1_0");
		m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = GameText.text().getText("TANK_INFO_LINE2_0");
		
		m_currentTextLine1 = m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text;
		m_currentTextLine2 = m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Recomputes Lock and the lock icons with the same child filter as Start, without creating
	/// overlays, so it relies on Start having run.
	/// </summary>
	public void updateProduceList(){
		Debug.Log("updateProduceList");
		foreach(Transform child in m_shop.transform){
			if(child.gameObject.name != m_btnConfirm.name
			   && child.gameObject.name != m_selection.name
			   && child.gameObject.name != m_text.name
			   && child.gameObject.name != m_tankImgPreview.name
			   ){
				child.GetComponent<ProduceUnitProp>().Lock = !GameStageLevel.GetInstance().getTankUnlock()[child.GetComponent<ProduceUnitProp>().Index];
				//lock_icon
				if(!child.GetComponent<ProduceUnitProp>().Lock){
					child.FindChild("lock_icon").transform.localScale = Vector3.zero;
				} else {
					child.FindChild("lock_icon").transform.localScale = Vector3.one;
				}
			}
		}

	}

	/// <summary>
	/// Restores the cached description lines, for example after a NEED_FUNDS message has
	/// overwritten them.
	/// </summary>
	public void updateToCurrentText(){
		m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = m_currentTextLine1;
		m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = m_currentTextLine2;
	}


	// Update is called once per frame
	void Update () {
		InputUIData uiData = InputUI.GetData();

		// A raycast with a zero direction tests which 2D collider lies under the touch point;
		// hit.collider stays null when nothing is there.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(uiData.point.x, uiData.point.y), Vector2.zero);
		
		if(uiData.touched){
			// The confirm button is dimmed to half alpha when resources fall short of the selected
			// cost, the Tanks container holds more than MAX_ALL_TANKS children, or war mode has
			// production disabled. This check is recomputed only on touched frames.
			if(m_tankSelect != null){
				if(Globals.GetInstance().GetResources < m_tankSelect.GetComponent<ProduceUnitProp>().Cost
				   || GameObject.Find("BattleArea/Tanks").transform.childCount > Constant.MAX_ALL_TANKS
				   || (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && WarManager.manager().getDisableProduceUnit)
				   ){
					m_btnConfirm.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
				} else {
					m_btnConfirm.GetComponent<SpriteRenderer>().color = Color.white;
				}
			}
			// Icon and button handling runs only in the build pause state, and confirming leaves
			// that state.
			if ( Globals.GetInstance().onState == GameState.PAUSE_BUILD_TANK ) {
				m_index = 0;
				foreach(Transform child in m_shop.transform){
					if(child.gameObject.name != m_btnConfirm.name && child.gameObject.name != m_selection.name && child.gameObject.name != m_text.name && child.gameObject.name != m_tankImgPreview.name){
						// Locked icons never show the overlay, and unlocked ones show it only when
						// resources reach the cost; with 150 resources and a cost of 200, the
						// overlay is hidden.
						if(child.GetComponent<ProduceUnitProp>().Lock){
							//set can't produce icon for each tank
							child.FindChild("icon_can_produce").transform.localScale = Vector3.zero;

						} else {
							//set can't produce icon for each tank
							if(Globals.GetInstance().GetResources >= child.GetComponent<ProduceUnitProp>().Cost){
								child.FindChild("icon_can_produce").transform.localScale = Vector3.one;
							} else {
								child.FindChild("icon_can_produce").transform.localScale = Vector3.zero;
							}
							m_index++;
							
							// Only a tap on an unlocked icon's own collider changes the selection,
							// and the break below stops the scan, so icons after it keep their
							// previous overlay state for this frame.
							if(hit.collider == child.collider2D && !child.GetComponent<ProduceUnitProp>().Lock){
								m_tankSelect = child.gameObject;
								
								m_selection.transform.localPosition = child.transform.localPosition;
								m_nameSelected = child.gameObject.GetComponent<ProduceUnitProp>().UnitName;
								m_costSelected = child.gameObject.GetComponent<ProduceUnitProp>().Cost;
								
								m_tankImgPreview.GetComponent<SpriteRenderer>().sprite = child.gameObject.GetComponent<ProduceUnitProp>().ImagePreview;
								
								
								//ค่าใช้จ่าย
								m_text.transform.Find("_cost").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().Cost;
								//พลังชีวิต
								m_text.transform.Find("_hp").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().HitPoint;
								//ความเร็ว
								m_text.transform.Find("_speed").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().Speed;
								// Both values are cached from the component for the spawn,
								// regardless of which one the panel displays.
								m_getAtk = child.gameObject.GetComponent<ProduceUnitProp>().Attack;
								m_getPower = child.gameObject.GetComponent<ProduceUnitProp>().Power;
								//พลังโจมตี
								if(child.gameObject.GetComponent<ProduceUnitProp>().Attack != 0){
									m_text.transform.Find("_atk||pow").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().Attack;
								} else {
									m_text.transform.Find("_atk||pow").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().Power;
								}
								//ระยะยิง
								m_text.transform.Find("_range").gameObject.GetComponent<TextNumberUI>().TextNumber = child.gameObject.GetComponent<ProduceUnitProp>().Range;	
								
								//ชื่อ
								int index = child.gameObject.GetComponent<ProduceUnitProp>().Index;
								m_text.transform.Find("_name").gameObject.GetComponent<SpriteRenderer>().sprite = m_text.transform.Find("_name").gameObject.GetComponent<SpriteManager>().resources[index];
								
								
								GameSound.StartSFX("Active2", false);
								
								// The description key is built from Index, so Index 4 reads
								// "TANK_INFO_LINE1_4" and "TANK_INFO_LINE2_4".
								string textKeyLine1 = "TANK_INFO_LINE1_" + child.gameObject.GetComponent<ProduceUnitProp>().Index;
								string textKeyLine2 = "TANK_INFO_LINE2_" + child.gameObject.GetComponent<ProduceUnitProp>().Index;
								
								m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText(textKeyLine1);
								m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = GameText.text().getText(textKeyLine2);

								m_currentTextLine1 = m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text;
								m_currentTextLine2 = m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text;

								// The button dimming is redone for the newly selected unit so it
								// does not reflect the previous one.
								if(Globals.GetInstance().GetResources < child.gameObject.GetComponent<ProduceUnitProp>().Cost
								   || GameObject.Find("BattleArea/Tanks").transform.childCount > Constant.MAX_ALL_TANKS
								   || (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && WarManager.manager().getDisableProduceUnit)
								   ){
									m_btnConfirm.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
								} else {
									m_btnConfirm.GetComponent<SpriteRenderer>().color = Color.white;
								}
								break;
							}
							
						}
					} else if(child.gameObject.name == m_btnConfirm.name){
						// Confirming needs a tap on the button, enough resources and a child count
						// no greater than MAX_ALL_TANKS. That count includes BaseTank because it
						// lives under the same container, and a count equal to the limit still
						// passes.
						if(hit.collider == child.collider2D && Globals.GetInstance().GetResources >= m_costSelected && GameObject.Find("BattleArea/Tanks").transform.childCount <= Constant.MAX_ALL_TANKS){
							// Arcade mode always allows production, and war mode allows it only
							// while WarManager's disable flag is off.
							if(	Globals.GetInstance().GameMode == Globals.GAME_ARCADE_MODE || 
							   (Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && !WarManager.manager().getDisableProduceUnit)   
							   ){
								// Hiding the popup and switching to PAUSE_SET_FORMATION ends this
								// handler's work until the state returns to the build pause.
								m_shop.transform.localScale = Vector3.zero;
								m_produceText.transform.localScale = Vector3.zero;
								
								m_btnSelect.transform.localScale = Vector3.one;
								Globals.GetInstance().onState = GameState.PAUSE_SET_FORMATION;
								
								
								GameObject uTank = Instantiate( Resources.Load("Object/Tanks/" + m_nameSelected) ) as GameObject;
								uTank.name = "uTank" + m_countIndex;
								uTank.transform.parent = GameObject.Find("BattleArea/Tanks").transform;
								// The prefab keeps its own x and z, and its y is set 0.5 above the
								// base tank's local y.
								uTank.transform.localPosition = new Vector3(uTank.transform.localPosition.x, m_baseTank.transform.localPosition.y + 0.5f,uTank.transform.localPosition.z);
								uTank.GetComponent<TankScript>().TankName = m_nameSelected;
								// Stats are read back from the panel's displayed numbers rather
								// than from ProduceUnitProp, and the hit-point value sets both the
								// current and the maximum.
								uTank.GetComponent<TankScript>().TankCost = m_text.transform.Find("_cost").gameObject.GetComponent<TextNumberUI>().TextNumber;
								uTank.GetComponent<TankScript>().TankHitPoint = m_text.transform.Find("_hp").gameObject.GetComponent<TextNumberUI>().TextNumber;
								uTank.GetComponent<TankScript>().TankMaxHitPoint = m_text.transform.Find("_hp").gameObject.GetComponent<TextNumberUI>().TextNumber;
								uTank.GetComponent<TankScript>().TankMoveSpeed = m_text.transform.Find("_speed").gameObject.GetComponent<TextNumberUI>().TextNumber;
								uTank.GetComponent<TankScript>().TankAtk = m_getAtk;
								uTank.GetComponent<TankScript>().TankPower = m_getPower;
								uTank.GetComponent<TankScript>().TankRange = m_text.transform.Find("_range").gameObject.GetComponent<TextNumberUI>().TextNumber;
								uTank.GetComponent<TankScript>().TankSelect = true;
								
								// The new tank is handed to SelectTank, which the just-shown
								// select button belongs to.
								m_btnSelect.GetComponent<SelectTank>().setSelect(uTank);
								
								
								// Resources are deducted only after the tank has been created.
								Globals.GetInstance().DecreaseResources(m_costSelected);
								
								EffectUI.create("efxReduce", uTank.transform.position);
								
								// The counter grows only on a successful spawn, so the next tank
								// gets the next name.
								m_countIndex++;
								
								GameSound.StartSFX("ProduceUnit", false);
							} else if (hit.collider == child.collider2D && Globals.GetInstance().GameMode == Globals.GAME_WAR_MODE && WarManager.manager().getDisableProduceUnit){
								m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText("CANT_PRODUCE_LINE1");
								m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = GameText.text().getText("CANT_PRODUCE_LINE2");
							}
							break;
						} else if(hit.collider == child.collider2D && Globals.GetInstance().GetResources < m_costSelected){
							m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText("NEED_FUNDS_LINE1");
							m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = GameText.text().getText("NEED_FUNDS_LINE2");
							break;
						} else if(hit.collider == child.collider2D && GameObject.Find("BattleArea/Tanks").transform.childCount > Constant.MAX_ALL_TANKS) {
							m_produceText.transform.FindChild("_textinfo/line1").GetComponent<TextMesh>().text = GameText.text().getText("MANY_VESSEL_LINE1");
							m_produceText.transform.FindChild("_textinfo/line2").GetComponent<TextMesh>().text = GameText.text().getText("MANY_VESSEL_LINE2");
							break;
						}
					}
				}
			}
		}
	}
}
