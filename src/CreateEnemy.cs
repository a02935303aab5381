/*
 * Spawns the enemies listed in a text layout from Resources, one per non-empty line, as children
 * of this object. The static AIPath selects the layout and is read in Start; if it is empty, a
 * default is used. In arcade mode each enemy is placed at the position given in its line. In war
 * mode, enemies already destroyed are skipped, and the rest go to random free cells of the map's
 * occupancy list, which this class then marks as taken.
 */
using System.Globalization;
using UnityEngine;

public class CreateEnemy : MonoBehaviour {

	private GameObject m_enermies;
	private string     m_data;
	private GameObject m_map;
	
	private string[] m_stringSeparators = new string[] {"\n"};

    private static string m_enemyPath = string.Empty;

    // Use this for initialization
    void Start () {
	    if (m_enemyPath == string.Empty) m_enemyPath = Constant.AI_DEFULT;
		TextAsset textFile = Resources.Load ("Data/AI/" + m_enemyPath) as TextAsset;
		m_data = textFile.text;

		m_map = GameObject.Find ("BattleArea/Map");

		CloneAIFromTextFile (m_data);
	}

	void CloneAIFromTextFile(string _text)
	{
		string[] datalist = _text.Split (m_stringSeparators, System.StringSplitOptions.None);

		System.Collections.Generic.List<string> nameRes = new System.Collections.Generic.List<string>();
		// Each non-empty destroyed name cancels exactly one spawn of that type, because a matched
		// entry is removed from this list.
		if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
			for (int i = 0; i < WarManager.manager().getDestroyEnemies().Length; i++) {
				if(WarManager.manager().getDestroyEnemies()[i] != string.Empty)
					nameRes.Add(WarManager.manager().getDestroyEnemies()[i]);
			}
		}

		foreach (string item in datalist) {
			string sTypeMarker = "{Type}";
			string sXMarker = "{X}";
			string sYMarker = "{Y}";
			string sPathMarker 	 = "{Path}";

			if (item.Length > 0) {
								// Each line is read as {Type}name{X}number{Y}number{Path}rest.
								// Each value is the text between one marker and the next, and the
								// path runs to the end of the line.
								int index = item.IndexOf (sTypeMarker) + sTypeMarker.Length;
								int length = item.IndexOf (sXMarker) - (item.IndexOf (sTypeMarker) + sTypeMarker.Length);
								string type = item.Substring (index, length);
								
								index = item.IndexOf (sXMarker) + sXMarker.Length;
								length = item.IndexOf (sYMarker) - (item.IndexOf (sXMarker) + sXMarker.Length);
								// The layout files use a dot as decimal separator on every device.
								float posX = System.Convert.ToSingle (item.Substring (index, length), CultureInfo.InvariantCulture);
								
								index = item.IndexOf (sYMarker) + sYMarker.Length;
								length = item.IndexOf (sPathMarker) - (item.IndexOf (sYMarker) + sYMarker.Length);
								float posY = System.Convert.ToSingle (item.Substring (index, length), CultureInfo.InvariantCulture);
								
								index = item.IndexOf (sPathMarker) + sPathMarker.Length;
								length = item.Length - (item.IndexOf (sPathMarker) + sPathMarker.Length);
								string _AIpath = item.Substring (index, length);
								
								if (Globals.GetInstance ().GameMode == Globals.GAME_ARCADE_MODE) {
										cloneObject ("Object/AI/" + type, posX, posY, _AIpath);
								} else if (Globals.GetInstance ().GameMode == Globals.GAME_WAR_MODE) {
										bool bSpawn = true;
										foreach (string name in nameRes) {
												if (name == type) {
														bSpawn = false;
														// The removal is followed at once by break, so the
														// enumeration does not continue after the list
														// changes.
														nameRes.Remove (name);
														break;
												}
										}
										if (bSpawn) {
												GameObject obj = Instantiate (Resources.Load ("Object/AI/" + type)) as GameObject;
												obj.name = type;
												obj.transform.parent = this.transform;
												obj.GetComponent<AIScript> ().AIPathFile = _AIpath;

												int aiSize = obj.GetComponent<AIScript> ().AISize;
												// Picks a start cell and tests the square footprint
												// of aiSize/2 by aiSize/2 cells, retrying at a new
												// random start until every cell is in range, does
												// not wrap past a row start, and is free. For aiSize
												// 4, the cells are start, start+1, and the same two
												// one row stride (GRID_WIDTH*1/2) further on.
												int randomPos = Random.Range(0, m_map.GetComponent<MapScript> ().AICheckPositionUnit.Count);
												bool bRandomPos = false;
												while (!bRandomPos) {
													bRandomPos = true;

													for (int i = 0; i < aiSize / 2; i++) {
														for (int j = 0; j < aiSize / 2; j++) {
															int nearRank = randomPos + i + Constant.BATTLEAREA_SQUARE_GRID_WIDTH * j / 2;
															if (nearRank >= m_map.GetComponent<MapScript> ().AICheckPositionUnit.Count 
																|| (nearRank) % (Constant.BATTLEAREA_SQUARE_GRID_WIDTH / 2) == 0 && i != 0) {
																bRandomPos = false;
																randomPos = Random.Range(0, m_map.GetComponent<MapScript> ().AICheckPositionUnit.Count - aiSize);
																break;
															}
														
															if (m_map.GetComponent<MapScript> ().AICheckPositionUnit [nearRank]) {
																bRandomPos = false;
																randomPos = Random.Range(0, m_map.GetComponent<MapScript> ().AICheckPositionUnit.Count - aiSize);
																break;
															}
														}
													}
												}
												// Claims the footprint so that later spawns in this
												// loop avoid it. An aiSize below 2 checks and marks
												// no cells at all.
												for (int i = 0; i < aiSize / 2; i++) {
														for (int j = 0; j < aiSize / 2; j++) {
															int nearRank = randomPos + i + Constant.BATTLEAREA_SQUARE_GRID_WIDTH * j / 2;
															m_map.GetComponent<MapScript> ().AICheckPositionUnit [nearRank] = true;
														}
												}
												// In war mode, the X and Y read from the line are
												// replaced by the chosen cell's position, shifted
												// right and down by aiSize times the grid area over
												// three.
												posX = m_map.GetComponent<MapScript> ().AIPositionList [randomPos].x + aiSize * Constant.BATTLEAREA_GRID_AREA / 3.0f;
												posY = m_map.GetComponent<MapScript> ().AIPositionList [randomPos].y - aiSize * Constant.BATTLEAREA_GRID_AREA / 3.0f;
												obj.transform.localPosition = new Vector3 (posX, posY, obj.transform.localPosition.z);
										}
								}
						}
				}
		}

	void cloneObject(string _path, float posX, float posY, string _AIpath)
	{
			GameObject obj = Instantiate (Resources.Load (_path)) as GameObject;
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3 (posX, posY, obj.transform.localPosition.z);
			obj.GetComponent<AIScript>().AIPathFile = _AIpath;
	}

    /// <summary>
    /// Because the field is static, a value set before this scene's Start runs is the one that
    /// Start loads.
    /// </summary>
    public static string AIPath
    {
        set { m_enemyPath = value; }
        get { return m_enemyPath; }
    }
}
