/*
 * Handles the war difficulty screen. A press records the collider under the pointer, and the
 * release acts on that recorded button, starting a normal or hard war unless the button's ButtonUI
 * is locked.
 */
using UnityEngine;

public class WarModeSelect : MonoBehaviour 
{
	private GameObject m_normal;
	private GameObject m_hard;
	
	private Collider2D m_colliderHit;

	// Use this for initialization
	void Start () 
	{
		m_colliderHit = null;
		
		m_normal = GameObject.Find ("WarSelect/button_select/btn_Normal").gameObject;
		m_hard = GameObject.Find ("WarSelect/button_select/btn_Hard").gameObject;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		InputUIData data = InputUI.GetData();
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(data.point.x,data.point.y), Vector2.zero);
		
		if (data.touched) 
		{
			if(hit.collider)
			{					
				m_colliderHit = hit.collider;
			}
		}
		
		if (data.ended)
		{
			
			// Only the pressed button is tested, not the release point. Both branches reset the
			// war manager and the score, set WarLevel, then build the map and restore the default
			// tank locks, in that order.
			if (m_colliderHit == m_normal.collider2D && !m_normal.GetComponent<ButtonUI>().LockButton)
			{
				WarManager.manager().reset();
				
				Globals.GetInstance().clearScore ();
				
				Globals.GetInstance ().WarLevel = WarMap.WAR_NORMAL;
				WarManager.manager().CreateWarMap ();
				GameStageLevel.GetInstance().setDefaultWarTankLock();
			}
			else if(m_colliderHit == m_hard.collider2D && !m_hard.GetComponent<ButtonUI>().LockButton)
			{
				WarManager.manager().reset();
				
				Globals.GetInstance().clearScore ();
				
				Globals.GetInstance ().WarLevel = WarMap.WAR_HARD;
				WarManager.manager().CreateWarMap ();
				GameStageLevel.GetInstance().setDefaultWarTankLock();
			}
			// Cleared on every release, so each press starts a new selection.
			m_colliderHit = null;
		}
	}
}
