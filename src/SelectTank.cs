/*
 * Handles tank selection during the formation pause: the left and right arrows step through the
 * current tanks, mark one as selected and fill an info panel with its picture, stats, name and two
 * lines of text. Update shows this arrow control only in PAUSE_SET_FORMATION and hides it, clears
 * selection and sets the index to -1 when that state ends. setSelect fills the panel and places it
 * on the half of the screen away from the tank. A static flag shared by all instances is exposed
 * through a property and cleared on each release in that state.
 */
using UnityEngine;

public class SelectTank : MonoBehaviour {

	public Sprite TankInfoBG ;
	
	private GameObject m_tankInfo ; 
	private GameObject m_textInfo ; 
	private GameObject m_tankImage ; 
	private GameObject m_tankTextName ; 
	private GameObject m_text ;
	private GameObject m_textInfoLine1 ;
	private GameObject m_textInfoLine2 ;
	/// <summary>
	/// Position in the current tank list; -1 means none is selected.
	/// </summary>
	private int m_tankIndex;
	private bool m_touchEnded;
	/// <summary>
	/// Set by an arrow press and used later in the same Update to call setSelect, then cleared.
	/// </summary>
	private bool m_selected;
	/// <summary>
	/// Static, so every instance reads and writes the same value.
	/// </summary>
	private static bool m_selectFromTouch=false;
	
	// Use this for initialization
	void Start () {
		m_tankIndex = 0;
		
		m_tankInfo 			= GameObject.Find("BattleArea/Interface/tankinfo");
		m_tankImage			= m_tankInfo.transform.FindChild("_tankimg").gameObject ;
		m_text				= m_tankInfo.transform.FindChild("_text").gameObject;
		m_tankTextName 		= m_tankInfo.transform.FindChild("_name").gameObject ;
		m_textInfo			= m_tankInfo.transform.FindChild("_textinfo").gameObject ;
		m_textInfoLine1		= m_textInfo.transform.FindChild("line1").gameObject ;
		m_textInfoLine2		= m_textInfo.transform.FindChild("line2").gameObject ;

		m_textInfoLine1.GetComponent<MeshRenderer>().sortingLayerName = "Title" ;
		m_textInfoLine2.GetComponent<MeshRenderer>().sortingLayerName = "Title" ;

		m_selected = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		InputUIData inputData = InputUI.GetData();
		RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(inputData.point.x, inputData.point.y), Vector2.zero);
		
		// Arrows react only during the formation pause.
		if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
		{
			if(inputData.touched)
			{
				if( hit2D.collider == this.transform.FindChild("_left").collider2D || 
					hit2D.collider == this.transform.FindChild("_right").collider2D)
				{
					// Every tank is deselected before the new index is marked, so at most one
					// stays selected.
					foreach(GameObject obj in Globals.GetInstance().GetCurrentTanks())
					{
						obj.GetComponent<TankScript>().TankSelect = false ;
					}

					if(hit2D.collider == this.transform.FindChild("_left").collider2D)
					{
						GameSound.StartSFX("Active2", false);
						m_tankIndex--;	
						m_selected = true;
						// The pressed arrow dims to half alpha until the release restores it.
						this.transform.FindChild("_left").GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.5f) ;
					}
					else if(hit2D.collider == this.transform.FindChild("_right").collider2D)
					{
						GameSound.StartSFX("Active2", false);
						m_tankIndex++;	
						m_selected = true;
						this.transform.FindChild("_right").GetComponent<SpriteRenderer>().color = new Color(1,1,1,0.5f) ;
					}
					
					// Index wraps: left from 0 goes to the last tank and right past the end goes
					// to 0. With no tanks either way gives -1, which the check below skips and
					// which selects nothing.
					if(m_tankIndex < 0)
					{
						m_tankIndex = Globals.GetInstance().GetCurrentTanks().Count-1;
					}
					else if(m_tankIndex >= Globals.GetInstance().GetCurrentTanks().Count)
					{
						m_tankIndex = Globals.GetInstance().GetCurrentTanks().Count > 0 ? 0 : -1;
					}

					// The text lines are filled here and again by setSelect later in this frame.
					if(m_tankIndex != -1)
					{
						Globals.GetInstance().GetCurrentTanks()[m_tankIndex].GetComponent<TankScript>().TankSelect = true ;
						
						string _line1 = "TANK_INFO_LINE1_" + Globals.GetInstance().GetCurrentTanks()[m_tankIndex].GetComponent<TankScript>().Index;
						string _line2 = "TANK_INFO_LINE2_" + Globals.GetInstance().GetCurrentTanks()[m_tankIndex].GetComponent<TankScript>().Index;
						
						m_textInfoLine1.GetComponent<TextMesh>().text 		= GameText.text().getText (_line1);
						m_textInfoLine2.GetComponent<TextMesh>().text 		= GameText.text().getText (_line2);
						
						
					}
					else
					{
						m_selected = false;
					}
					
				}
			}

			// Any release restores both arrows and clears the shared flag.
			if(inputData.ended)
			{
				this.transform.FindChild("_left").GetComponent<SpriteRenderer>().color = new Color(1,1,1,1) ;
				this.transform.FindChild("_right").GetComponent<SpriteRenderer>().color = new Color(1,1,1,1) ;
				m_selectFromTouch = false;
			}
		}



		if(Globals.GetInstance().onState != GameState.PAUSE_SET_FORMATION)
		{
			// Runs once when the state ends, since the scale then becomes zero; index -1 makes the
			// next right press give 0 and a left press give -2, which wraps to the last tank.
			if(this.transform.localScale == Vector3.one)
			{
				this.transform.localScale 	= Vector3.zero ;
				m_tankInfo.transform.localScale = Vector3.zero;
				m_tankIndex = -1;

				m_selected = false;
				if(Globals.GetInstance().GetCurrentTanks() != null)
				{
					foreach(GameObject obj in Globals.GetInstance().GetCurrentTanks())
					{
						obj.GetComponent<TankScript>().TankSelect = false ;
					}
				}
			}
			
		}
		else if(Globals.GetInstance().onState == GameState.PAUSE_SET_FORMATION)
		{
			
			// Reappears when the pause state returns; the old index stays -1 until an arrow is
			// pressed.
			if(this.transform.localScale == Vector3.zero)
			{
				this.transform.localScale 	= Vector3.one ;
				
			}

			// m_selected is true only when the arrow step left a valid index.
			if(m_selected)
			{
				setSelect(Globals.GetInstance().GetCurrentTanks()[m_tankIndex]) ;
				m_selected = false;
			}
		}
	}

	/// <summary>
	/// Null hides the panel; otherwise the panel shows the tank's sprite, stats, name sprite and
	/// two text lines.
	/// </summary>
	public void setSelect(GameObject _obj = null)
	{
		if(_obj == null)
		{
			m_selected = false;
			m_tankInfo.transform.localScale = Vector3.zero;
			return ;
		}

		if(m_tankInfo.transform.localScale == Vector3.zero )
		{
			m_tankInfo.transform.localScale = Vector3.one ; 
		}

		Sprite sp = _obj.GetComponent<TankScript>().GetComponent<SpriteRenderer>().sprite ;
		
		//*** Set image, text
		m_tankImage.GetComponent<SpriteRenderer>().sprite = sp ;
		updateText(m_text, _obj);

		m_tankInfo.transform.localScale	= Vector3.one ;
		
		string _line1 = "TANK_INFO_LINE1_" + _obj.GetComponent<TankScript>().Index;
		string _line2 = "TANK_INFO_LINE2_" + _obj.GetComponent<TankScript>().Index;
	
		m_textInfoLine1.GetComponent<TextMesh>().text  		= GameText.text().getText (_line1);
		m_textInfoLine2.GetComponent<TextMesh>().text 		= GameText.text().getText (_line2);
	

		

		// A tank at y 0 or above puts the panel lower, at local y -2.1; a tank below puts it at
		// 3.2.
		if(_obj.transform.position.y >= 0)
		{
			m_tankInfo.transform.localPosition = new Vector3(m_tankInfo.transform.localPosition.x,-2.1f, m_tankInfo.transform.localPosition.z);
		}else{
			m_tankInfo.transform.localPosition = new Vector3(m_tankInfo.transform.localPosition.x, 3.2f, m_tankInfo.transform.localPosition.z);
		}
		
	}
	
	/// <summary>
	/// Writes cost, hit points, speed, attack and range into number fields found by child name.
	/// </summary>
	private void updateText(GameObject _text, GameObject _tank)
	{
		_text.transform.Find("_cost").gameObject.GetComponent<TextNumberUI>().TextNumber = _tank.GetComponent<TankScript>().TankCost;
		_text.transform.Find("_hp").gameObject.GetComponent<TextNumberUI>().TextNumber 	= _tank.GetComponent<TankScript>().TankHitPoint;
		_text.transform.Find("_speed").gameObject.GetComponent<TextNumberUI>().TextNumber 	= _tank.GetComponent<TankScript>().TankMoveSpeed;
		// Attack is shown unless it is 0, in which case power is shown.
		_text.transform.Find("_atk||pow").gameObject.GetComponent<TextNumberUI>().TextNumber= (_tank.GetComponent<TankScript>().TankAtk != 0) ? _tank.GetComponent<TankScript>().TankAtk : _tank.GetComponent<TankScript>().TankPower;
		_text.transform.Find("_range").gameObject.GetComponent<TextNumberUI>().TextNumber	= _tank.GetComponent<TankScript>().TankRange;
		// The name sprite is picked from the SpriteManager list by the tank's Index.
		m_tankTextName.GetComponent<SpriteRenderer>().sprite 								= m_tankTextName.GetComponent<SpriteManager>().resources[_tank.GetComponent<TankScript>().Index];
	}

	
	/// <summary>
	/// Reads and writes the static flag shared by all instances.
	/// </summary>
	public bool selectFrromTouch
	{
		get{ return m_selectFromTouch;}
		set{ m_selectFromTouch = value;}
	}
}
