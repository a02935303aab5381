/*
 * Writes the name and local x, y position of each child of "BattleArea/Enemies" as one tagged line
 * to a text file whenever S is pressed. The same text is then parsed back, and each entry is
 * logged.
 */
using UnityEngine;
using System.IO;

public class AILeyoutEditor : MonoBehaviour
{
	private const string FILE_SAVE_LOCATION = "C:/Users/sampleuser/Documents/ai_susume/";
	private static string FILE_NAME = string.Empty;

	private GameObject	m_enermies;
	private string 		m_data = string.Empty;

	private string[] m_stringSeparators = new string[] {"\n"};
	
	void Start()
	{
		// The output file name comes from Constant.AI_DEFULT and the directory from
		// FILE_SAVE_LOCATION, with ".txt" added.
		FILE_NAME = Constant.AI_DEFULT;
		m_enermies = GameObject.Find("BattleArea/Enemies").gameObject;
	}

	void Update()
	{
		if( Input.GetKeyDown("s") )
		{
			m_data = string.Empty;
			Directory.CreateDirectory(FILE_SAVE_LOCATION);
			foreach( Transform ta in m_enermies.transform )
			{
				// A child named "Tank" at (1.5, -2) adds the line "{Type}Tank{X}1.5{Y}-2"; the
				// file is rewritten after each child, so it ends up with every line.
				m_data += "{Type}" + ta.name + "{X}" + ta.localPosition.x + "{Y}" + ta.localPosition.y + "\n";
				File.WriteAllText(FILE_SAVE_LOCATION + FILE_NAME + ".txt", m_data);				
			}
			// With no child objects, no file is written and the parse logs nothing.
			LogAIFromTextFile(m_data);
		}
	}

	/// <summary>
	/// Parse enemy layout text and log each entry.
	/// </summary>
	/// <param name="_text">Text.</param>
	private void LogAIFromTextFile(string _text)
	{
		string[] eachText = _text.Split(m_stringSeparators, System.StringSplitOptions.None);
		string tag_type = "{Type}";
		string tag_x = "{X}";
		string tag_y = "{Y}";
		string temp_type;
		string temp_x;
		string temp_y;
		int indexStart;
		int myLength;
		
		foreach(string ea in eachText)
		{
			if( ea.Length > 0 )
			{
				// {Type}
				indexStart = ea.IndexOf(tag_type) + tag_type.Length;
				myLength = ea.IndexOf(tag_x) - ( ea.IndexOf(tag_type) + tag_type.Length );
				temp_type = ea.Substring(indexStart, myLength);
				// {X}
				indexStart = ea.IndexOf(tag_x) + tag_x.Length;
				myLength = ea.IndexOf(tag_y) - ( ea.IndexOf(tag_x) + tag_x.Length );
				temp_x = ea.Substring(indexStart, myLength);
				// {Y}
				indexStart = ea.IndexOf(tag_y) + tag_y.Length;
				myLength = ea.Length - ( ea.IndexOf(tag_y) + tag_y.Length );
				temp_y = ea.Substring(indexStart, myLength);
				
				// The numbers are written and read with the current culture, so the round trip
				// within one run gives back the same values.
				float temp_xFloat = System.Convert.ToSingle(temp_x);
				float temp_yFloat = System.Convert.ToSingle(temp_y);
				Debug.Log("type : " + temp_type + ", x : " + temp_xFloat + ", y : " + temp_yFloat);
			}
		}
	}
}
