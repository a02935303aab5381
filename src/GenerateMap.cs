/*
 * Reads a block map of '0' and '1' characters from a Resources text asset and precomputes a
 * centred position for each grid cell. Values and positions share one row-major index, k = y *
 * width + x, with the top row first. Destroying a block writes "0" into the live list, and reset
 * restores the values loaded at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateMap
{
    List<string> m_mapsList;
    List<string> m_mapsListClone;
    List<float> m_posX;
    List<float> m_posY;

    public GenerateMap(string _path)
    {
        TextAsset textAsset = Resources.Load(_path) as TextAsset;
        m_mapsList = new List<string>();
        m_posX = new List<float>();
        m_posY = new List<float>();
        for (int i = 0; i < textAsset.text.Length; i++)
        {
            // Other characters, such as line breaks, are skipped, so the map can be laid out in
            // rows.
            if (textAsset.text.Substring(i, 1) == "0" || textAsset.text.Substring(i, 1) == "1")
            {
                m_mapsList.Add(textAsset.text.Substring(i, 1));
            }
        }
        for (int y = 0; y < Constant.BATTLEAREA_SQUARE_GRID_HEIGHT; y++)
        {
            int posY = (Constant.BATTLEAREA_SQUARE_GRID_HEIGHT / 2) - (y % Constant.BATTLEAREA_SQUARE_GRID_HEIGHT);
            for (int x = 0; x < Constant.BATTLEAREA_SQUARE_GRID_WIDTH; x++)
            {
                int posX = (x % Constant.BATTLEAREA_SQUARE_GRID_WIDTH) - (Constant.BATTLEAREA_SQUARE_GRID_WIDTH / 2);
                m_posY.Add(posY * Constant.BATTLEAREA_GRID_AREA);
                // X is shifted by half a cell so it marks the cell centre, while Y is not shifted.
                m_posX.Add((posX * Constant.BATTLEAREA_GRID_AREA) + (Constant.BATTLEAREA_GRID_AREA / 2f));
            }
        }
        m_mapsListClone = new List<string>(m_mapsList);
    }

    public List<string> blockValueList
    {
        get
        {
            return m_mapsList;
        }
    }

    public List<float> blockPosX
    {
        get
        {
            return m_posX;
        }
    }

    public List<float> blockPosY
    {
        get
        {
            return m_posY;
        }
    }

    public void blockValueDestroyAt(int index)
    {
        m_mapsList[index] = "0";
    }

    public void reset()
    {
        // A new list replaces the old one, so a reference taken earlier from blockValueList still
        // holds the destroyed values.
        m_mapsList = new List<string>(m_mapsListClone);
    }
}
