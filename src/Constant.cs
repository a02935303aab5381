/*
 * Holds game-wide tuning values and resource path strings as public static fields. None of them is
 * readonly or const, so any code can change them while the game runs. The grid fields feed
 * ConvertPosition's world-to-cell arithmetic.
 */
using UnityEngine;

public class Constant
{
	public static int GAME_START_IN_SECOND = 3;

    public static float BATTLEAREA_GRID_AREA = 0.16f;
	/// <summary>
	/// ConvertPosition takes this width, divided by 2 in integer math (16), as the horizontal cell
	/// offset.
	/// </summary>
	public static int BATTLEAREA_SQUARE_GRID_WIDTH = 32;
	/// <summary>
	/// ConvertPosition takes this height, divided by 2 in integer math (27), for the vertical
	/// offset and then flips the sign.
	/// </summary>
	public static int BATTLEAREA_SQUARE_GRID_HEIGHT = 55;
    /// <summary>
    /// 6.25 equals 1 / BATTLEAREA_GRID_AREA, so each world unit covers 6.25 cells and one cell
    /// spans 0.16 units.
    /// </summary>
    public static float RAY_TO_GRID_SCALE = 6.25f;		// _x * RAY_TO_GRID_SCALE = count grid
	public static float RATIO_SCALE = 0.2f;

	public static float BATTALE_AREA_WIDTH_1X = 512f;
	public static float BATTALE_AREA_WIDTH_1point5X = 768f;
	public static float BATTALE_AREA_WIDTH_2X = 1024f;

	public static int GAME_MAKE_DIRECTION_SCALE = 50;
	public static int GAME_MAKE_RANGE_SCALE = 7;
	public static float GAME_MAKE_AI_RANGE_FIND = 0.5f;
	public static float GAME_MAKE_TANK_RANGE_FIND = 1f;

	public static float GAME_SPEED_VEHICLES_REDUCE = 0.00002f;
	public static float GAME_MAXUNIT_FINDRESOURCES_RANGE = 3.5f;
	public static float GAME_UP_TARGET_DRAG_POINT = 0.3f;
	public static int INCREASE_ON_BLUE_RESOURCES = 100;
	public static int INCREASE_ON_GOLD_RESOURCES = 40;
	public static int INCREASE_ON_SILVER_RESOURCES = 10;
	public static int INCREASE_RESOURCES_PER_SECOUND = 1;
	public static int INCREASE_ON_COUNT_TURN = 50;
	public static int TIME_RESOURCE_EXPIRE = 780;

	public static float TIME_OF_PERFRAME = 0.0166f;
	public static float CURRENT_TANKS_GAP_X = 0.485f;
	public static float CURRENT_TANKS_GAP_Y = 0.485f;
	public static float START_CREATE_CURRENT_TANKS = -4f;

	public static float TIME_FOR_SHOW_TEXT_LOCK = 4f;
	public static int MAX_EXPAND_PRODUCE_UNIT = 10;

    public static int CLEAR_STAGE_BONUS = 10000;

	public static int MAX_ALL_ENEMIES = 80;
	public static int MAX_ALL_TANKS = 80;

	public static string WARMAPLIST_PATH = "Data/WarMapList";
	public static string MAPLIST_PATH = "Data/MapList";
	public static string MAP_DEFULT = "map_w_03";
	public static string AILIST_PATH = "Data/AIList";
	public static string AI_DEFULT = "aiwn5";
	public static string TEXTS_PATH = "Text/AllTexts";
}
