/*
 * Builds tag-prefixed enemy name lists and extracts destroyed-enemy names from a level string.
 */
using UnityEngine;

public class WarEnemyDestroy {

    string[] m_normalEnemiesList;
    string[] m_hardEnemiesList;
    string[] m_stringSeparators = new string[] { "," };

    public WarEnemyDestroy()
    {
        m_normalEnemiesList = new string[7];
        m_hardEnemiesList = new string[9];
        for(int i = 0;i < 7;i++)
        {
            m_normalEnemiesList[i] = "{Path}aiwn" + i;
        }
        for (int i = 0; i < 9; i++)
        {
            m_hardEnemiesList[i] = "{Path}aiwh" + i;
        }
    }

    public string[] getDestroyEnemies(string _data)
    {
        string startTag = "{Path}";
        string endTag = "{Destroy}";
        int startIndex = _data.IndexOf(startTag) + startTag.Length;
        int length = _data.IndexOf(endTag) - (_data.IndexOf(startTag) + startTag.Length);
        // The text between {Path} and {Destroy} is cut out, but only the text after {Destroy} is
        // returned.
        string path = _data.Substring(startIndex, length);
        startIndex = _data.IndexOf(endTag) + endTag.Length;
        length = _data.Length - (_data.IndexOf(endTag) + endTag.Length);
        string destroy = _data.Substring(startIndex, length);
        // Splitting keeps empty entries, so "{Path}p{Destroy}a,b," yields a, b and an empty
        // string. Without {Destroy}, the computed length goes negative and Substring throws.
        string[] temp = destroy.Split(m_stringSeparators, System.StringSplitOptions.None);
        return temp;
    }
}
