/*
 * Moves a projectile from its shooter toward a target on each idle frame, rocks the shooter back
 * and forth as recoil, and applies the projectile's effect when its trigger meets the target or a
 * map block. Start records the settings and positions. Update steers and moves the projectile, and
 * destroys it once a hit has been flagged and the recoil is over. The two trigger callbacks set
 * that flag on a hit or when the projectile leaves the battle area.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
	public int	Damage;
	public int          Power;
	public float   BulletSpeed;
	public bool   isBulletRepair;
	public bool   isAI;
	public Transform  targetUnit;
	public Transform currentUnit;
	public string           SFX = "Attack1";

	private Transform   m_targetEnemy;
	private MapScript	 m_map;
	private Vector3          m_vTo;
	private Vector3      m_vTarget;
	private Vector3        m_vFrom;
	private int          m_damage;
	private int           m_power;
	private int	 m_attackCountFame;
	private bool 		m_hitObj;
	private string             m_name;

	// Use this for initialization
	void Start () {
		m_damage		  = Damage;
		m_power = Power;
		GameObject tempObj= GameObject.Find ("BattleArea/Map");
		m_map			  = tempObj.GetComponent<MapScript>();
		m_targetEnemy	  = targetUnit;
		m_vFrom			  = transform.localPosition;
		m_vTo			  = m_targetEnemy.localPosition;
		m_vTarget		  = m_vTo;
		m_attackCountFame = 0;
		m_hitObj		  = false;
		m_name			  = currentUnit.name;
        GameSound.StartSFX(SFX, false);
    }
	
	// Update is called once per frame
	void Update () {
		if(Globals.GetInstance().onState == GameState.IDLE)
		{	
			// While the target still exists, the aim point follows it; once the target is gone,
			// the bullet keeps flying toward the target's last known position.
			if (m_targetEnemy) {
					m_vTo = m_targetEnemy.localPosition;
			} 

			// The heading is measured from the fixed start point, not from the current position,
			// and the -90 turns a sprite drawn facing up onto that heading.
			float fAngle = Mathf.Atan2 (m_vFrom.y - m_vTo.y, m_vFrom.x - m_vTo.x) * 180 / Mathf.PI;
			transform.localRotation = Quaternion.Euler (0, 0, fAngle - 90);

			transform.localPosition -= Vector3.Normalize (m_vFrom - m_vTo) * (BulletSpeed * 0.01f);

			// For frames 0 to 2 the shooter moves 0.025 away from the first target position, and
			// for frames 3 to 5 it moves back by the same amount, so it ends where it started.
			// Destruction waits for this, except when there is no shooter.
			if (m_attackCountFame < 3 && currentUnit != null) {
				currentUnit.localPosition += Vector3.Normalize (m_vFrom - m_vTarget) * 0.025f;
			} else if (m_attackCountFame < 6 && currentUnit != null) {
				currentUnit.localPosition -= Vector3.Normalize (m_vFrom - m_vTarget) * 0.025f;
			} else if(m_hitObj){
				Destroy(this.gameObject);
			}
			m_attackCountFame++;
		}
	} 
	
	void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.name == "BattleArea") {
			m_hitObj = true;
				}
	} 
	
	void OnTriggerEnter2D (Collider2D other) {
		
		string target =  other.gameObject.name;

		if (target != m_name && m_targetEnemy && other.gameObject == m_targetEnemy.gameObject && !m_name.StartsWith("Enemy") && !isBulletRepair) {
			other.gameObject.GetComponent<AIScript>().HitPoint -= m_damage;
			EffectUI.create ("efx_hitEnemy", other.gameObject.transform.position);
			m_hitObj = true;
		} 
		else if(target.StartsWith("block")){
			if(m_targetEnemy != null) {
				// The block index is the number after the five letters of the name, so "block12"
				// gives 12.
				int index = int.Parse (target.Substring (5, target.Length - 5));
				// A block is removed only by the hit that finds its HP already at or below zero.
				// With HP 10 and damage 10, the first hit leaves 0 and the second destroys it.
				if(m_map.BlockHPList[index] > 0){
					m_map.BlockHPList [index] -= m_damage;
					}
				else{
					m_map.BlockHPList [index] = -2;
					m_map.destroy(index);
					}
			}

			EffectUI.create ("effect02", other.gameObject.transform.position);
			m_hitObj = true;
		}

		else if (isAI || isBulletRepair) {
						if (target != m_name) {
								if ((target.StartsWith("uTank")) || (target == "BaseTank")) {
										if (m_targetEnemy && other.gameObject == m_targetEnemy.gameObject) {
												m_hitObj = true;
							
												if (isBulletRepair) {
														other.gameObject.GetComponent<TankScript> ().TankHitPoint += m_power;
												} else {
														other.gameObject.GetComponent<TankScript> ().TankHitPoint -= m_damage;
												}
										}
								}
						}
		} 
	
	
		}
}
