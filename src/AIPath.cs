/*
 * Loads a path text resource from Data/Paths and parses it into two coordinate lists, normal and
 * loop, each stored as separate X and Y lists. Each non-empty line has the form
 * {Vector}kind{X}x{Y}y. Callers read points through the getters and step the indices themselves.
 * The normal index only counts up until checkNormalMax reports the end, while the loop index wraps
 * back to the first point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AIPath
{
	private List<float> m_pathNormalX;
	private List<float> m_pathNormalY;
	private List<float> m_pathLoopX;
	private List<float> m_pathLoopY;

	private string m_data;

	private int m_indexNormal;
	private int m_indexLoop;

	private string[] m_stringSeparators = new string[] { "\n" };

	public AIPath (string _path ,bool _unequal = false){
		TextAsset tA = Resources.Load("Data/Paths/" + _path) as TextAsset;
		// If no resource exists at that path, the as-cast yields null and reading text throws.
		m_data = tA.text;

		m_pathNormalX = new List<float>();
		m_pathNormalY = new List<float>();
		m_pathLoopX = new List<float>();
		m_pathLoopY = new List<float>();

		createPathFromTextFile (m_data ,_unequal);
	}


	private void createPathFromTextFile(string _text ,bool _unequal){
		// For example, the line "{Vector}loop{X}1.5{Y}-2" adds 1.5 to m_pathLoopX and -2 to
		// m_pathLoopY.
		String[] lines = _text.Split (m_stringSeparators, StringSplitOptions.None);

		foreach ( String line in lines ){
			string tagV = "{Vector}";
			string tagX = "{X}";
			string tagY = "{Y}";

			float randomF = 0;
			if (_unequal) {
				// One offset is drawn per line and added to both x and y, so each point shifts
				// along a diagonal by up to 0.07.
				randomF = UnityEngine.Random.Range(-0.07f ,0.07f);
			}

			// Empty lines, such as the one after a trailing newline, are skipped.
			if (line.Length > 0) {
				int startIndex = line.IndexOf (tagV) + tagV.Length;
				int size = line.IndexOf (tagX) - ( line.IndexOf(tagV)+tagV.Length);
				String vector = line.Substring (startIndex, size);

				startIndex = line.IndexOf (tagX) + tagX.Length;
				size = line.IndexOf (tagY) - ( line.IndexOf(tagX)+tagX.Length);
				// The path files use a dot as decimal separator on every device.
				float x = Convert.ToSingle(line.Substring (startIndex, size), CultureInfo.InvariantCulture) + randomF;

				startIndex = line.IndexOf (tagY) + tagY.Length;
				size = line.Length - (line.IndexOf(tagY)+tagY.Length);
				float y = Convert.ToSingle(line.Substring (startIndex, size), CultureInfo.InvariantCulture) + randomF;

				if( vector == "normal" ){
					m_pathNormalX.Add (x);
					m_pathNormalY.Add (y);
				} else if( vector == "loop" ){
					m_pathLoopX.Add (x);
					m_pathLoopY.Add (y);
				} else  {
					// An unknown kind stops parsing at this line, and the points read before it
					// stay in the lists.
					Debug.LogError ("[Textfile ERROR] Not found normal vector or loop vector from text file."+"{" + vector +"}");
					break;
				}
			}
				
		}

	}

	/// <summary>
	/// The getters return the lists themselves, so a caller's edits change this path.
	/// </summary>
	public List<float> getPathNormalX {
		get{ return m_pathNormalX; }
	}

	public List<float> getPathNormalY {
		get{ return m_pathNormalY; }
	}

	public List<float> getPathLoopX {
		get{ return m_pathLoopX; }
	}

	public List<float> getPathLoopY {
		get{ return m_pathLoopY; }
	}

	public int getNormalIndex {
		get{ return m_indexNormal; }
	}

	public int getLoopIndex {
		get{ return m_indexLoop; }
	}

	public void updateNormalIndex(){
		m_indexNormal += 1;
	}

	public void updateLoopIndex(){
		m_indexLoop += 1;
		// After the last loop point the index goes back to 0, so loop points repeat in order.
		if (m_indexLoop == m_pathLoopX.Count) {
			m_indexLoop = 0;
		}
	}

	public bool checkNormalMax(){
		// Returns true once the index has moved one past the last normal point. updateNormalIndex
		// does not stop at that value.
		return ( m_indexNormal == m_pathNormalX.Count );
	}

}
