/*
 * Maps world coordinates to battle-grid column and row numbers, using the scale and sizes in
 * Constant.
 */
using UnityEngine;

public class ConvertPosition
{
    // _X is vector of object
    public static int toHorizontalGrid(float _x) {
        float Px = 0;
        // 32 square cells
        Px = Mathf.Round(_x * Constant.RAY_TO_GRID_SCALE - 0.5f + Constant.BATTLEAREA_SQUARE_GRID_WIDTH/2);

		return (int)(Px);
	}

	// _Y is vector of object
	public static int toVerticalGrid(float _y){
		float Py = 0;
		// 55 square cells
		Py = Mathf.Round(_y * Constant.RAY_TO_GRID_SCALE + Constant.BATTLEAREA_SQUARE_GRID_HEIGHT/2 - Constant.BATTLEAREA_SQUARE_GRID_HEIGHT) + 1 ;
		Py = Py * -1;

		return (int)(Py);
	}
}
