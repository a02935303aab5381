/*
 * Moves an enemy shot toward a target, rocks the shooting unit as recoil, and resolves a hit on a
 * base or city. OnTriggerEnter2D only records the hit. Update applies it from the seventh flight
 * frame: it destroys the shot, lowers HP through WarManager's map, and, when that reports
 * destruction, spawns a wreck and checks for loss. Nothing runs unless the game state is IDLE.
 */
using UnityEngine;

public class WarEnemyBullet : MonoBehaviour {

    public Transform targetUnit;
    public Transform currentUnit;
    public float BulletSpeed = 0;
    public string SFX = "Attack1";

    Transform m_targetEnemy;
    Vector3 m_vTo, m_vTarget, m_vFrom;

	int m_damage;
	int m_power;
    int m_attackCountFame;
    bool m_hitObj = false;
    GameObject m_hitObject;
	// Use this for initialization
	void Start () 
    {
        m_targetEnemy = targetUnit;
        m_vFrom = transform.localPosition;
        m_vTo = m_targetEnemy.localPosition;
        m_vTarget = m_vTo;
        m_attackCountFame = 0;
        m_hitObj = false;
        GameSound.StartSFX(SFX, false);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Globals.GetInstance().onState == GameState.IDLE)
        {
            if (m_targetEnemy)
            {
                m_vTo = m_targetEnemy.localPosition;
            }
            // Both the angle and the travel direction are measured from the spawn point m_vFrom,
            // so the bullet moves parallel to the line from its firing point to the target, at
            // BulletSpeed * 0.01 per frame.
            float angle = Mathf.Atan2(m_vFrom.y - m_vTo.y, m_vFrom.x - m_vTo.x) * 180 / Mathf.PI;
            transform.localRotation = Quaternion.Euler(0, 0, angle - 90);

            transform.localPosition -= Vector3.Normalize(m_vFrom - m_vTo) * (BulletSpeed * 0.01f);
            
            // Frames 0-2 push the shooter away from the original target and frames 3-5 pull it
            // back by the same amount, which leaves it where it started.
            if (m_attackCountFame < 3) currentUnit.localPosition += Vector3.Normalize(m_vFrom - m_vTarget) * 0.025f;
            else if (m_attackCountFame < 6) currentUnit.localPosition -= Vector3.Normalize(m_vFrom - m_vTarget) * 0.025f;
            else if (m_hitObj == true)
            {
                // Unity defers destruction to the end of the frame, so the hit object's name and
                // transform are still readable below.
                Destroy(this.gameObject);

                Debug.Log(m_hitObject.name);
                if (WarManager.manager().GameWapMap().DecreaseBaseAndCityHP(m_hitObject.name) == true)
                {
                    if (WarManager.manager().GameWapMap().isCityDestroy == true)
                    {
                        CloneObject("CityDestroy", m_hitObject.transform.localPosition);
                        checkGameEvent();
                    }
                    else
                    {
                        CloneObject("BaseDestroy", m_hitObject.transform.localPosition);
                        checkGameEvent();
                    }
                    Destroy(m_hitObject);
                    EffectUI.create("efx_destroy", m_hitObject.transform.position);
                    GameSound.StartSFX("DestoryUnit", false);
                }
                else
                {
                    // A base or city that survives the hit shows again after its flash.
                    m_hitObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                }
            }
            m_attackCountFame++;
        }
    }

    /// <summary>
    /// Counts bases and cities in the 8 by 8 map. No cities left ends the round as lost, and no
    /// bases left stops tanks and unit production. Both can happen in one call.
    /// </summary>
    void checkGameEvent()
    {
        int countBase = 0;
        int countCity = 0;
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_BASE)
                {
                    countBase++;
                }

                if (WarManager.manager().GameWapMap().getMapList()[i, j] == WarMap.IS_CITY)
                {
                    countCity++;
                }
            }
        }
        Debug.Log("City : " + countCity + "  Base : " + countBase);
        if (countCity == 0)
        {
            Globals.GetInstance().onState = GameState.GAME_LOSE;
            GameSound.StartSFX("Lose", false);
        }

        if (countBase == 0)
        {
            GameStageLevel.GetInstance().disableAllTankOnWarMode();
            WarManager.manager().disableProduceUnit();
        }
    }

    void CloneObject(string _name, Vector3 _v)
    {
        // The wreck takes the hit object's localPosition under BattleArea/Units, so both are
        // expected to share that parent space.
        GameObject effectTemp = Instantiate(Resources.Load("Object/WarMode/" + _name)) as GameObject;
        effectTemp.transform.parent = GameObject.Find("BattleArea/Units").transform;
        effectTemp.transform.localPosition = _v;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Contacts with the shooter or with anything named like this bullet are ignored. A later
        // contact before resolution replaces the stored object.
        if (other.gameObject.name != currentUnit.name && other.gameObject.name != name)
        {
            m_hitObject = other.gameObject;
            m_hitObj = true;
            other.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
    }
}
