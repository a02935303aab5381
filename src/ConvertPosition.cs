/*
 * Maps world coordinates to battle-grid column and row numbers, using the scale and sizes in
 * Constant.
 */
using UnityEngine;

public class ConvertPosition
{
    // _X is vector of object
    public static int toHorizontalGrid(float _x) {
        // 32 square cells
        return (int)Mathf.Round(_x * Constant.RAY_TO_GRID_SCALE - 0.5f + Constant.BATTLEAREA_SQUARE_GRID_WIDTH/2);
	}

	// _Y is vector of object
	public static int toVerticalGrid(float _y){
		// 55 square cells
		return (int)-(Mathf.Round(_y * Constant.RAY_TO_GRID_SCALE + Constant.BATTLEAREA_SQUARE_GRID_HEIGHT/2 - Constant.BATTLEAREA_SQUARE_GRID_HEIGHT) + 1);
	}
}
