/*
 * Counts frames while the game is IDLE, fades and flashes the sprite in its last 240 frames and
 * destroys the object once the count passes TIME_RESOURCE_EXPIRE.
 */
using UnityEngine;

public class ResourceScript : MonoBehaviour {
	private float m_time;
	
	private int m_timeFlash;
	private float m_timeFlashDeley;

	// Use this for initialization
	void Start () {
		m_time = 0;
		m_timeFlash = 0;
		m_timeFlashDeley = 10;
	}
	
	// Update is called once per frame
	void Update () {
		if(Globals.GetInstance().onState == GameState.IDLE){
			m_time ++;
			if(m_time > Constant.TIME_RESOURCE_EXPIRE){
				Destroy(gameObject);
			} else if(m_time > Constant.TIME_RESOURCE_EXPIRE - 240){
				m_timeFlash ++;
				m_timeFlashDeley -= Time.deltaTime * 2;
				if(m_timeFlashDeley < 0){
					m_timeFlashDeley = 0;
				}
			}
			
			// Before the flashing window the flash counter stays 0, which is below 10/2, so alpha
			// is 10/10, which is 1.
			if(m_timeFlash < m_timeFlashDeley/2) {
				gameObject.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, m_timeFlashDeley/10);
			} else if(m_timeFlash < m_timeFlashDeley){
				gameObject.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, m_timeFlashDeley/20);
			} else {
				m_timeFlash = 0;
			}
		}
	}
}
