/*
 * Places this object once on Awake, inset by PointX and PointY from whichever screen corner the
 * two flags choose, keeping its own z.
 */
using UnityEngine;

public class SetScreenPointUI : MonoBehaviour {

	public float PointX;
	public float PointY;
	public bool StartRight;
	public bool StartDown;

	// Use this for initialization
	void Awake () 
	{
		// Screen (0, 0) is the bottom-left corner. Negating y below mirrors it, so with a camera
		// centred on y = 0 this point lands at the top edge. For example, a half-height of 5 and
		// PointY 1 give y = 4.
		Ray leftTopScreenPoint = Camera.main.ScreenPointToRay (new Vector3 (0, 0, 0));
		Ray rightDownScreenPoint = Camera.main.ScreenPointToRay (new Vector3 (Screen.width, Screen.height, 0));
		
		Vector3 leftTopPoint = new Vector2 (leftTopScreenPoint.origin.x + PointX, -leftTopScreenPoint.origin.y - PointY);
		Vector3 rightDownPoint = new Vector2 (rightDownScreenPoint.origin.x - PointX, -rightDownScreenPoint.origin.y + PointY);
		
		// The four flag combinations are exclusive, so exactly one assignment runs.
		if (!StartRight && !StartDown) 
		{
			transform.position = new Vector3(leftTopPoint.x, leftTopPoint.y, transform.position.z);
		}
		
		if (!StartRight && StartDown) 
		{
			transform.position = new Vector3(leftTopPoint.x, rightDownPoint.y, transform.position.z); 
		}
		
		if (StartRight && !StartDown) 
		{
			transform.position = new Vector3(rightDownPoint.x, leftTopPoint.y, transform.position.z); 
		}
		
		if (StartRight && StartDown) 
		{
			transform.position = new Vector3(rightDownPoint.x, rightDownPoint.y, transform.position.z);  
		}
		
		
	}
}
