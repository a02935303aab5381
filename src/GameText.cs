/*
 * Builds one lookup of interface texts in the player's language from a text resource, where each
 * line carries a key and five translations between {Key}, {JP}, {EN}, {DE}, {FR} and {SP} tags.
 * The first call to text() builds the shared instance: the constructor reads
 * Application.systemLanguage, falls back to English for any language outside the five, then parses
 * every line and keeps only that language's column. Callers then look texts up by key with
 * getText.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Create game text.
/// </summary>

public class GameText
{
	/** Test Language **/
	private const bool TEST_LANGUAGE = false;
	private const string TEST_LANGUAGE_TYPE = "Japanese"; //GERMAN_LANGUAGE, ENGLISH_LANGUAGE, JAPANESE_LANGUAGE
	
	/** Language type **/
	public static string JAPANESE_LANGUAGE			= "Japanese";
	public static string ENGLISH_LANGUAGE			= "English";
	public static string GERMAN_LANGUAGE			= "German";
	public static string FRENCH_LANGUAGE			= "French";
	public static string SPANISH_LANGUAGE			= "Spanish";

	/** Data properties **/
	private Dictionary<string, string>		m_allTexts;

	/** Temp properties **/
	private string 							m_language;
				
	/// <summary>
	/// Replaces the shared instance with a new one, so the resource file is loaded and parsed
	/// again.
	/// </summary>
	public static void create()
	{
		m_text = new GameText();
	}

	/// <summary>
	/// Lazily builds the shared instance on first use, so callers never need to call create()
	/// first.
	/// </summary>
	public static GameText text()
	{
		if( m_text == null )
		{
			create();
		}
		return m_text;
	}	
	
	/// <summary>
	/// Plain dictionary indexing, so a key that is not in the file throws KeyNotFoundException
	/// instead of returning null.
	/// </summary>
	public string getText(string _keyword)
	{
		return m_allTexts[_keyword];
	}

	/** Private functions **/

	private GameText()
	{
		// The enum name is compared as a string, so the language constants above must match the
		// SystemLanguage names exactly.
		m_language = Application.systemLanguage.ToString();
		if( !( m_language == JAPANESE_LANGUAGE ||
		      m_language == ENGLISH_LANGUAGE ||
		      m_language == GERMAN_LANGUAGE ||
			  m_language == FRENCH_LANGUAGE ||
			  m_language == SPANISH_LANGUAGE ) )
		{
			m_language = ENGLISH_LANGUAGE;
		}
		m_allTexts = new Dictionary<string, string>();
		// All texts
		TextAsset textasset = Resources.Load(Constant.TEXTS_PATH) as TextAsset;
		// m_stringSeparators is declared below, but field initializers run before this constructor
		// body, so it is already set when parsing starts.
		createGameTextFromFile(textasset.text);
	}

	private static GameText m_text;
	private string[] m_stringSeparators = new string[] {"\n"};
	
	private void createGameTextFromFile(string _text)
	{
		// Splits only on "\n"; if the file uses "\r\n", the "\r" stays at the end of each line's
		// last field, the Spanish text.
		string[] eachText = _text.Split(m_stringSeparators, System.StringSplitOptions.None);
		string tag_key = "{Key}";
		string tag_jp = "{JP}";
		string tag_en = "{EN}";
		string tag_de = "{DE}";
		string tag_fr = "{FR}";
		string tag_sp = "{SP}";
		string temp_key;
		string temp_jp;
		string temp_en;
		string temp_de;
		string temp_fr;
		string temp_sp;
		int indexStart;
		int myLength;
		
		foreach(string ea in eachText)
		{
			// Empty lines, such as the one after a trailing newline, are skipped; any non-empty
			// line must contain all six tags in order, or IndexOf returns -1 and Substring throws.
			if( ea.Length > 0 )
			{
				// {Key}
				indexStart = ea.IndexOf(tag_key) + tag_key.Length;
				// Each field runs from the end of its tag to the start of the next tag; for
				// "{Key}A{JP}x{EN}..." the start is 0+5=5 and the length is 6-5=1, giving "A".
				myLength = ea.IndexOf(tag_jp) - ( ea.IndexOf(tag_key) + tag_key.Length );
				temp_key = ea.Substring(indexStart, myLength);
				// {JP}
				indexStart = ea.IndexOf(tag_jp) + tag_jp.Length;
				myLength = ea.IndexOf(tag_en) - ( ea.IndexOf(tag_jp) + tag_jp.Length );
				temp_jp = ea.Substring(indexStart, myLength);
				// {EN}
				indexStart = ea.IndexOf(tag_en) + tag_en.Length;
				myLength = ea.IndexOf(tag_de) - ( ea.IndexOf(tag_en) + tag_en.Length );
				temp_en = ea.Substring(indexStart, myLength);
				// {DE}
				indexStart = ea.IndexOf(tag_de) + tag_de.Length;
				myLength = ea.IndexOf(tag_fr) - ( ea.IndexOf(tag_de) + tag_de.Length );
				temp_de = ea.Substring(indexStart, myLength);
				// {FR}
				indexStart = ea.IndexOf(tag_fr) + tag_fr.Length;
				myLength = ea.IndexOf(tag_sp) - ( ea.IndexOf(tag_fr) + tag_fr.Length );
				temp_fr = ea.Substring(indexStart, myLength);
				// {SP}
				indexStart = ea.IndexOf(tag_sp) + tag_sp.Length;
				// The last field has no closing tag, so it runs to the end of the line.
				myLength = ea.Length - ( ea.IndexOf(tag_sp) + tag_sp.Length );
				temp_sp = ea.Substring(indexStart, myLength);
				
				if( m_language == JAPANESE_LANGUAGE )
				{
					// Dictionary.Add throws on a repeated key, so each key may appear on only one
					// line of the file.
					m_allTexts.Add(temp_key, temp_jp);
				}
				else if( m_language == ENGLISH_LANGUAGE )
				{
					m_allTexts.Add(temp_key, temp_en);
				}
				else if( m_language == GERMAN_LANGUAGE )
				{
					m_allTexts.Add(temp_key, temp_de);
				}
				else if( m_language == FRENCH_LANGUAGE )
				{
					m_allTexts.Add(temp_key, temp_fr);
				}
				else if( m_language == SPANISH_LANGUAGE )
				{
					m_allTexts.Add(temp_key, temp_sp);
				}
				else
				{
					m_allTexts.Add(temp_key, temp_en);
				}
			}
			
		}
	}
	
	public string getLanguage()
	{
		return m_language;
	}
}
