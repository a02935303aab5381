/*
 * Builds the block layer of the battlefield from a map file chosen through the static MapPath. It
 * creates one block object per non-empty cell, stores a hit-point slot per cell, and samples a
 * coarse grid of AI positions flagged by whether their 2×2 area holds any block. setBlock picks
 * each block's sprite or prefab name from which neighbours are empty. destroy updates the map
 * data, re-skins the eight surrounding blocks and retires the destroyed one. All lookups find
 * block objects by their child name "block" plus the cell index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapScript : MonoBehaviour
{
	public Sprite [] BlockSprite;
	public string [] BlockName;
	public Sprite BlockDestroySprite;

	Dictionary<string,Sprite> m_blockDict;

	GenerateMap m_gameMap;

	float [] m_blockHp;

	int m_countY = 0;

	List<Vector3> m_AIPositionList;
	/// <summary>
	/// Parallel to m_AIPositionList by index: true means the 2×2 area at that position contains at
	/// least one block.
	/// </summary>
	List<bool> m_AICheckPositionUnit;	//true = dangerous;

    /// <summary>
    /// Static, so a path set through MapPath is read by the next Awake; an empty path falls back to
    /// the default map.
    /// </summary>
    private static string m_mapPath = string.Empty;
    public List<Vector3> AIPositionList
    {
        get 
        {
            return m_AIPositionList;
        }
    }

    public List<bool> AICheckPositionUnit
    {
        get
        {
            return m_AICheckPositionUnit;
        }
        set { m_AICheckPositionUnit = value; }

    }

    // Use this for initialization
    void Awake()
    {
        // for editor.
        if (m_mapPath == string.Empty)
        {
            m_mapPath = Constant.MAP_DEFULT;
        }

		m_AIPositionList = new List<Vector3> ();
		m_AICheckPositionUnit = new List<bool> ();

		m_gameMap = new GenerateMap ("Data/Maps/" + m_mapPath);
		// One slot per cell: 100 for a block, -1 for an empty cell.
		m_blockHp = new float[m_gameMap.blockValueList.Count];

		// Starts at -1 so that cell 0, being a multiple of the grid width, bumps the row counter
		// to 0.
		m_countY = -1;
		for(int i=0;i<m_gameMap.blockValueList.Count;i++)
		{
			if(i % Constant.BATTLEAREA_SQUARE_GRID_WIDTH == 0)
			{
				m_countY++;
			}

			// Samples the top-left cell of every 2×2 square, using even columns and even rows
			// below 35. It compares cells i, i+1, i+W and i+W+1, where W is the grid width; for
			// example, i = 0 checks cells 0, 1, W and W+1.
			if(i % 2 == 0 && m_countY % 2 == 0 && m_countY < 35 )
			{
				if(m_gameMap.blockValueList[i] == "0" &&
				   m_gameMap.blockValueList[i+1] == "0" &&
				   m_gameMap.blockValueList[i + Constant.BATTLEAREA_SQUARE_GRID_WIDTH] == "0" &&
				   m_gameMap.blockValueList[i+1 + Constant.BATTLEAREA_SQUARE_GRID_WIDTH] == "0")
				{
					m_AICheckPositionUnit.Add(false);
				}else{
					m_AICheckPositionUnit.Add(true);

				}
				m_AIPositionList.Add( new Vector3(m_gameMap.blockPosX[i], m_gameMap.blockPosY[i], 0));
			}

			if(m_gameMap.blockValueList[i] != "0")
			{
				// The prefab is chosen by setBlock, so each block starts with the shape that
				// matches its neighbours.
				cloneObject ("Object/Block/"+setBlock(i), m_gameMap.blockPosX[i], m_gameMap.blockPosY[i],i);
				
				m_blockHp[i] = 100f;

			}
			else
			{
				m_blockHp[i] = -1;
			}


		}



		m_blockDict = new Dictionary<string, Sprite>();

		for(int i=0;i<BlockName.Length;i++)
		{
			// BlockName and BlockSprite are paired by index. Every name setBlock can return must
			// be present, or updateBlockSprite's lookup throws; a repeated name throws here on
			// Add.
			m_blockDict.Add(BlockName[i], BlockSprite[i]);
		}
	}

	void cloneObject(string _path, float posX, float posY, int _number)
	{
        GameObject cloneObject = Instantiate(Resources.Load(_path)) as GameObject;
        cloneObject.transform.parent = this.transform;
        cloneObject.name = "block" + _number.ToString();
        cloneObject.transform.localPosition = new Vector3(posX, posY, cloneObject.transform.localPosition.z);

	}

	void updateBlockSprite( int _index)
	{
		// Does nothing when no block child has that index, such as for an empty cell, an
		// out-of-grid index, or a block already moved to MapDestroy.
		if(this.transform.FindChild("block" + _index))
		{
			this.transform.FindChild("block" + _index).GetComponent<SpriteRenderer>().sprite = m_blockDict[setBlock(_index)];
		}
	}

	/// <summary>
	/// Builds the name in a fixed order: sides _u, _d, _l, _r for empty or out-of-grid neighbours,
	/// then a corner such as _ul only when both adjacent sides are filled. For example, a block
	/// with empty cells above and to the left gives "block_u_l". A block surrounded on all four
	/// sides but with an empty upper-left diagonal gives "block_ul".
	/// </summary>
	public string setBlock(int _index)
	{
		string resultName = "block";

		int checkIndex_up = _index - Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
		int checkIndex_down = _index + Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
		int checkIndex_left = _index - 1;
		int checkIndex_right = _index + 1;

		int checkIndex_upLeft = checkIndex_up - 1;
		int checkIndex_upRight = checkIndex_up + 1;
		int checkIndex_downLeft = checkIndex_down - 1;
		int checkIndex_downRight = checkIndex_down + 1;

		bool upBlock = false;
		bool downBlock = false;
		bool leftBlock = false;
		bool rightBlock = false;
		//check up
		if(checkIndex_up >= 0)
		{
			//if empty (0) add direction _ up
			if(m_gameMap.blockValueList[checkIndex_up]=="0")
			{
				resultName += "_u";
				upBlock = true;
			}
		}
		else
		{
			resultName += "_u";
			upBlock = true;
		}

		//check down
		if(checkIndex_down < m_gameMap.blockValueList.Count)
		{
			//if empty (0) add direction _ down
			if(m_gameMap.blockValueList[checkIndex_down]=="0")
			{
				resultName += "_d";
				downBlock = true;
			}
		}
		else
		{
			resultName += "_d";
			downBlock = true;
		}

		//check left
		if(checkIndex_left >=0)
		{
			// A left neighbour whose column is W-1 lies on the previous row, so a first-column
			// cell treats its left side as an edge.
			if(m_gameMap.blockValueList[checkIndex_left]=="0" ||
			   checkIndex_left % Constant.BATTLEAREA_SQUARE_GRID_WIDTH == Constant.BATTLEAREA_SQUARE_GRID_WIDTH - 1)
			{
				resultName += "_l";
				leftBlock = true;
			}
		}
		else
		{
			resultName += "_l";
			leftBlock = true;
		}

		//check right
		if(checkIndex_right < m_gameMap.blockValueList.Count)
		{
			// Likewise, a right neighbour in column 0 wraps to the next row, so a last-column cell
			// treats its right side as an edge.
			if(m_gameMap.blockValueList[checkIndex_right]=="0" ||
			   (checkIndex_right % Constant.BATTLEAREA_SQUARE_GRID_WIDTH == 0))
			{
				resultName += "_r";
				rightBlock = true;
			}
		}
		else
		{
			resultName += "_r";
			rightBlock = true;
		}

		//choke up left
		if(checkIndex_upLeft >= 0 && !upBlock && !leftBlock)
		{
			if(m_gameMap.blockValueList[checkIndex_upLeft]=="0")
			{
				resultName += "_ul";
			}
		}

		//choke up right
		if(checkIndex_upRight > 0 && !upBlock && !rightBlock)
		{
			if(m_gameMap.blockValueList[checkIndex_upRight]=="0")
			{
				resultName += "_ur";
			}
		}

		//choke down left
		if(checkIndex_downLeft < m_gameMap.blockValueList.Count && !downBlock && !leftBlock)
		{
			if(m_gameMap.blockValueList[checkIndex_downLeft]=="0")
			{
				resultName += "_dl";
			}
		}

		//choke down right
		if(checkIndex_downRight < m_gameMap.blockValueList.Count && !downBlock && !rightBlock)
		{
			if(m_gameMap.blockValueList[checkIndex_downRight]=="0")
			{
				resultName += "_dr";
			}
		}
		return resultName;
	}

	public void destroy(int _index)
	{
		// The map data is updated before the neighbours are re-skinned, because setBlock reads
		// blockValueList for each of them.
		m_gameMap.blockValueDestroyAt (_index);
		if(this.transform.FindChild("block" + _index))
		{
			int checkIndex_up = _index - Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
			int checkIndex_down = _index + Constant.BATTLEAREA_SQUARE_GRID_WIDTH;
			int checkIndex_left = _index - 1;
			int checkIndex_right = _index + 1;
			
			int checkIndex_upLeft = checkIndex_up - 1;
			int checkIndex_upRight = checkIndex_up + 1;
			int checkIndex_downLeft = checkIndex_down - 1;
			int checkIndex_downRight = checkIndex_down + 1;

			updateBlockSprite(checkIndex_up);
			updateBlockSprite(checkIndex_down);
			updateBlockSprite(checkIndex_left);
			updateBlockSprite(checkIndex_right);
			updateBlockSprite(checkIndex_upLeft);
			updateBlockSprite(checkIndex_upRight);
			updateBlockSprite(checkIndex_downLeft);
			updateBlockSprite(checkIndex_downRight);
            // The destroyed block keeps a debris sprite with its collider disabled. It is moved
            // under MapDestroy, so later name lookups under this map no longer find it.
            this.transform.FindChild("block" + _index).GetComponent<SpriteRenderer>().sprite = BlockDestroySprite;
            this.transform.FindChild("block" + _index).GetComponent<Collider2D>().enabled = false;
            this.transform.FindChild("block" + _index).parent = GameObject.Find("BattleArea/MapDestroy").transform;
		}
	}

	public float[] BlockHPList
	{
		get
		{
			// Returns the array itself, so callers that change entries change this map's hit
			// points directly.
			return m_blockHp;
		}
		set
		{
			m_blockHp = value;
		}
	}

	public GenerateMap mapValue
	{
		get
		{
			return m_gameMap;
		}
	}

	public GameObject getBLockAt(int _index)
	{
		if(this.transform.FindChild("block" + _index))
		{
			return this.transform.FindChild("block" + _index).gameObject;
		}
		else
		{
			return null;
		}
	}

	public static string MapPath
	{
		get
		{
			return m_mapPath;
		}
		set
		{
			m_mapPath = value;
		}
	}
}
