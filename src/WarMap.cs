using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The war campaign board: an 8 by 8 grid indexed [x, y] with y = 0 the top row, the mothership
/// cell, one slot per enemy fleet ("XxY" while it stands, "null" otherwise) and the HP of each
/// base and city keyed "XxY".
/// </summary>
public class WarMap
{
	public static int WAR_NORMAL = 0;
	public static int WAR_HARD = 1;

	public static int IS_EMPTY = 0;
	public static int IS_BASE = 1;
	public static int IS_CITY = 2;
	public static int IS_ENEMY = 3;

	// One enemy attack is three shots, so a base or city survives the first attack on it.
	public static int BASE_AND_CITY_HP = 5;

	private const int GRID_AREA_SQUARE = 8;
	private const float GRID_AREA_VALUE = 0.64f;

	private int[,] m_mapList;
	private Vector2 m_matherShipPosition;
	private string[] m_indexEnemyList;
	private int m_countAddEnemy;
	private Dictionary<string, int> m_hpBaseAndCity;
	private List<string> m_basesAndCitiesRuin;
	private bool m_isCityDestroy;

	/// <summary>
	/// Bases on row 6 and cities on row 7, the mothership between them, and the first fleets on
	/// rows 0 and 1 (one more on hard). Enemy objects are not made here: WarMode builds them from
	/// the board when its scene starts.
	/// </summary>
	public WarMap()
	{
		m_mapList = new int[GRID_AREA_SQUARE, GRID_AREA_SQUARE];
		m_hpBaseAndCity = new Dictionary<string, int>();
		m_basesAndCitiesRuin = new List<string>();
		m_countAddEnemy = 0;
		m_isCityDestroy = false;

		m_indexEnemyList = new string[(Globals.GetInstance().WarLevel == WAR_NORMAL) ? 7 : 9];
		for (int i = 0; i < m_indexEnemyList.Length; i++)
		{
			m_indexEnemyList[i] = "null";
		}

		setBaseOrCity(2, 6, IS_BASE);
		setBaseOrCity(5, 6, IS_BASE);
		setBaseOrCity(1, 7, IS_CITY);
		setBaseOrCity(3, 7, IS_CITY);
		setBaseOrCity(4, 7, IS_CITY);
		setBaseOrCity(6, 7, IS_CITY);

		m_matherShipPosition = new Vector2(3, 6);

		setEnemy(1, 0);
		setEnemy(6, 0);
		setEnemy(2, 1);
		setEnemy(5, 1);
		if (Globals.GetInstance().WarLevel == WAR_HARD)
		{
			setEnemy(4, 0);
		}
	}

	public int[,] getMapList()
	{
		return m_mapList;
	}

	public Vector2 matherShipPosition
	{
		get { return m_matherShipPosition; }
		set { m_matherShipPosition = value; }
	}

	public string[] getIndexEnemyList
	{
		get { return m_indexEnemyList; }
	}

	public int countAddEnemy
	{
		get { return m_countAddEnemy; }
		set { m_countAddEnemy = value; }
	}

	public bool isCityDestroy
	{
		get { return m_isCityDestroy; }
	}

	public List<string> BasesAndCitiesRuin()
	{
		return m_basesAndCitiesRuin;
	}

	/// <summary>
	/// The slot holding the fleet named "XxY", or -1 when no slot holds it.
	/// </summary>
	public int getIndexEnemy(string _name)
	{
		for (int i = 0; i < m_indexEnemyList.Length; i++)
		{
			if (m_indexEnemyList[i] == _name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The cells of the standing fleets, in slot order.
	/// </summary>
	public List<Vector2> getEnemiesList()
	{
		List<Vector2> enemies = new List<Vector2>();
		foreach (string name in m_indexEnemyList)
		{
			if (name != "null")
			{
				enemies.Add(new Vector2(int.Parse(name.Substring(0, name.IndexOf("x"))), int.Parse(name.Substring(name.IndexOf("x") + 1))));
			}
		}
		return enemies;
	}

	public void setNearestTarget(Vector2 _from, Vector2 _to)
	{
		m_indexEnemyList[getIndexEnemy((int)_from.x + "x" + (int)_from.y)] = (int)_to.x + "x" + (int)_to.y;
		m_mapList[(int)_from.x, (int)_from.y] = IS_EMPTY;
		m_mapList[(int)_to.x, (int)_to.y] = IS_ENEMY;
	}

	/// <summary>
	/// Puts the next unused fleet on the first free cell from the top row down and makes its object
	/// under BattleArea/Enemies, as WarMode does for the fleets on the board. Nothing is added once
	/// every slot has been used; the last slot is the boss fleet.
	/// </summary>
	public void addEnemy()
	{
		if (m_countAddEnemy >= m_indexEnemyList.Length)
		{
			return;
		}

		for (int j = 0; j < GRID_AREA_SQUARE; j++)
		{
			for (int i = 0; i < GRID_AREA_SQUARE; i++)
			{
				if (m_mapList[i, j] == IS_EMPTY && !((int)m_matherShipPosition.x == i && (int)m_matherShipPosition.y == j))
				{
					setEnemy(i, j);

					GameObject obj = GameObject.Instantiate(Resources.Load("Object/WarMode/Enemy")) as GameObject;
					obj.transform.parent = GameObject.Find("BattleArea/Enemies").transform;
					obj.transform.localPosition = new Vector3(i * GRID_AREA_VALUE + GRID_AREA_VALUE / 2, ((GRID_AREA_SQUARE - 1) - j) * GRID_AREA_VALUE + GRID_AREA_VALUE / 2, 0.1f);
					obj.name = i + "x" + j;
					return;
				}
			}
		}
	}

	/// <summary>
	/// The base or city cell nearest to (_x, _y) by Manhattan distance, the first found on a tie;
	/// (_x, _y) itself when none stands.
	/// </summary>
	public Vector2 findNearestBase(int _x, int _y)
	{
		Vector2 nearest = new Vector2(_x, _y);
		int distance = int.MaxValue;

		for (int i = 0; i < GRID_AREA_SQUARE; i++)
		{
			for (int j = 0; j < GRID_AREA_SQUARE; j++)
			{
				if ((m_mapList[i, j] == IS_BASE || m_mapList[i, j] == IS_CITY) && Mathf.Abs(i - _x) + Mathf.Abs(j - _y) < distance)
				{
					distance = Mathf.Abs(i - _x) + Mathf.Abs(j - _y);
					nearest = new Vector2(i, j);
				}
			}
		}
		return nearest;
	}

	public void setBaseAndCityHP(string _name, int _hp)
	{
		m_hpBaseAndCity[_name] = _hp;
	}

	public int getBaseAndCityHP(string _name)
	{
		return m_hpBaseAndCity[_name];
	}

	/// <summary>
	/// Takes one shot off the base or city named "XxY". At zero it is a ruin: the cell turns empty,
	/// "base_XxY" or "city_XxY" is recorded, isCityDestroy tells which, and the call returns true.
	/// </summary>
	public bool DecreaseBaseAndCityHP(string _name)
	{
		// A loaded campaign keeps the start layout's HP keys, so the cell decides what stands.
		if (!m_hpBaseAndCity.ContainsKey(_name))
		{
			return false;
		}

		int x = int.Parse(_name.Substring(0, _name.IndexOf("x")));
		int y = int.Parse(_name.Substring(_name.IndexOf("x") + 1));

		if (m_mapList[x, y] != IS_BASE && m_mapList[x, y] != IS_CITY)
		{
			return false;
		}

		m_hpBaseAndCity[_name]--;
		if (m_hpBaseAndCity[_name] > 0)
		{
			return false;
		}

		m_isCityDestroy = (m_mapList[x, y] == IS_CITY);
		m_basesAndCitiesRuin.Add((m_isCityDestroy ? "city_" : "base_") + _name);
		m_mapList[x, y] = IS_EMPTY;
		return true;
	}

	public void createTextDebug()
	{
		string text = "WarMap";
		for (int j = 0; j < GRID_AREA_SQUARE; j++)
		{
			text += "\n";
			for (int i = 0; i < GRID_AREA_SQUARE; i++)
			{
				text += m_mapList[i, j];
			}
		}
		Debug.Log(text);
	}

	public void updateDebug()
	{
		createTextDebug();
	}

	private void setBaseOrCity(int _x, int _y, int _type)
	{
		m_mapList[_x, _y] = _type;
		m_hpBaseAndCity[_x + "x" + _y] = BASE_AND_CITY_HP;
	}

	private void setEnemy(int _x, int _y)
	{
		m_indexEnemyList[m_countAddEnemy] = _x + "x" + _y;
		m_mapList[_x, _y] = IS_ENEMY;
		m_countAddEnemy++;
	}
}
