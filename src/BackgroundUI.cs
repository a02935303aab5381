/*
 * On Awake, stores the world positions of two marker objects that mark the screen's lower-right
 * and upper-left corners, then destroys the markers. Static getters share these corners and a
 * camera ratio, which is always 1, with other code.
 */
using UnityEngine;

public class BackgroundUI : MonoBehaviour
{
	private GameObject screenObject;
	private static Vector2 m_screenDownRight;
	private static Vector2 m_screenUpLeft;
	private static float m_cameraRatio = 1f;

	void Awake()
	{
		// Ratio
		transform.localScale = Vector3.one;
		
		// Screen
		screenObject = GameObject.Find("BattleArea/_screenDownRight");
		m_screenDownRight = new Vector2(screenObject.transform.position.x, screenObject.transform.position.y);
		// The markers are destroyed once read, so only one Awake can find them; a second instance
		// would get null from Find.
		Destroy(screenObject);
		screenObject = GameObject.Find("BattleArea/_screenTopLeft");
		m_screenUpLeft = new Vector2(screenObject.transform.position.x, screenObject.transform.position.y);
		Destroy(screenObject);
		screenObject = null;
		
		// Property
		m_cameraRatio = 1.0f;
	}

	public static float getCameraRatio
	{
		get{ return m_cameraRatio; }
	}
	public static Vector2 getScreenDownRight
	{
		get{ return m_screenDownRight; }
	}
	public static Vector2 getScreenUpLeft
	{
		get{ return m_screenUpLeft; }
	}
}
