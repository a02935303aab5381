/*
 * Holds ranking tables for seven game modes: five Arcade difficulties and two War difficulties.
 * Each mode has three arrays of MAX_USER_NUMBER slots, one for scores, one for date strings and
 * one for flags, all created and blanked by the constructor. The properties give out the arrays
 * themselves, so callers read and write ranking entries directly through them and can also swap
 * whole arrays in.
 */
using UnityEngine;

public class RankData
{
	/// <summary>
	/// Read when the constructor sizes the arrays; because it is a static field and not a const,
	/// changing it affects only RankData objects built afterwards.
	/// </summary>
	public static int MAX_USER_NUMBER = 20;

	/// <summary>
	/// Gives each mode's score, date and flag arrays the same length, so one index k can address
	/// the same slot in all three.
	/// </summary>
	public RankData()
	{
		m_ArcadePracticeScore	= new int[MAX_USER_NUMBER];
		m_ArcadeEasyScore		= new int[MAX_USER_NUMBER];
		m_ArcadeNormalScore		= new int[MAX_USER_NUMBER];
		m_ArcadeHardScore		= new int[MAX_USER_NUMBER];
		m_ArcadeVeryHardScore	= new int[MAX_USER_NUMBER];
		m_WarNormalScore		= new int[MAX_USER_NUMBER];
		m_WarHardScore			= new int[MAX_USER_NUMBER];
		m_ArcadePracticeDate	= new string[MAX_USER_NUMBER];
		m_ArcadeEasyDate		= new string[MAX_USER_NUMBER];
		m_ArcadeNormalDate		= new string[MAX_USER_NUMBER];
		m_ArcadeHardDate		= new string[MAX_USER_NUMBER];
		m_ArcadeVeryHardDate	= new string[MAX_USER_NUMBER];
		m_WarNormalDate			= new string[MAX_USER_NUMBER];
		m_WarHardDate			= new string[MAX_USER_NUMBER];
		m_ArcadePracticePoint	= new bool[MAX_USER_NUMBER];
		m_ArcadeEasyPoint		= new bool[MAX_USER_NUMBER];
		m_ArcadeNormalPoint		= new bool[MAX_USER_NUMBER];
		m_ArcadeHardPoint		= new bool[MAX_USER_NUMBER];
		m_ArcadeVeryHardPoint	= new bool[MAX_USER_NUMBER];
		m_WarNormalPoint		= new bool[MAX_USER_NUMBER];
		m_WarHardPoint			= new bool[MAX_USER_NUMBER];
		// เซ็ตค่าว่างไว้
		for( int k = 0; k < MAX_USER_NUMBER; k++ )
		{
			// Assigning 0 and false only repeats what new int[] and new bool[] already contain;
			// the "_" dates below are the values that differ from the defaults.
			m_ArcadePracticeScore[k]	= 0;
			m_ArcadeEasyScore[k]		= 0;
			m_ArcadeNormalScore[k]		= 0;
			m_ArcadeHardScore[k]		= 0;
			m_ArcadeVeryHardScore[k]	= 0;
			m_WarNormalScore[k]			= 0;
			m_WarHardScore[k]			= 0;
			// Empty date slots hold "_" and not null, so code that joins or prints the dates never
			// meets a null element.
			m_ArcadePracticeDate[k]		= "_";
			m_ArcadeEasyDate[k]			= "_";
			m_ArcadeNormalDate[k]		= "_";
			m_ArcadeHardDate[k]			= "_";
			m_ArcadeVeryHardDate[k]		= "_";
			m_WarNormalDate[k]			= "_";
			m_WarHardDate[k]			= "_";
			m_ArcadePracticePoint[k]	= false;
			m_ArcadeEasyPoint[k]		= false;
			m_ArcadeNormalPoint[k]		= false;
			m_ArcadeHardPoint[k]		= false;
			m_ArcadeVeryHardPoint[k]	= false;
			m_WarNormalPoint[k]			= false;
			m_WarHardPoint[k]			= false;
		}
	}

	// Property
	private int[] m_ArcadePracticeScore;
	private int[] m_ArcadeEasyScore;
	private int[] m_ArcadeNormalScore;
	private int[] m_ArcadeHardScore;
	private int[] m_ArcadeVeryHardScore;
	private int[] m_WarNormalScore;
	private int[] m_WarHardScore;
	private string[] m_ArcadePracticeDate;
	private string[] m_ArcadeEasyDate;
	private string[] m_ArcadeNormalDate;
	private string[] m_ArcadeHardDate;
	private string[] m_ArcadeVeryHardDate;
	private string[] m_WarNormalDate;
	private string[] m_WarHardDate;
	private bool[] m_ArcadePracticePoint;
	private bool[] m_ArcadeEasyPoint;
	private bool[] m_ArcadeNormalPoint;
	private bool[] m_ArcadeHardPoint;
	private bool[] m_ArcadeVeryHardPoint;
	private bool[] m_WarNormalPoint;
	private bool[] m_WarHardPoint;

	/// <summary>
	/// Returns the live array, so writing an element through the getter changes this object's
	/// ranking; the setter stores whatever array it receives, with no check on its length.
	/// </summary>
	public int[] ArcadePractice
	{
		get { return m_ArcadePracticeScore; }
		set { m_ArcadePracticeScore = value; }
	}
	public int[] ArcadeEasy
	{
		get { return m_ArcadeEasyScore; }
		set { m_ArcadeEasyScore = value; }
	}
	public int[] ArcadeNormal
	{
		get { return m_ArcadeNormalScore; }
		set { m_ArcadeNormalScore = value; }
	}
	public int[] ArcadeHard
	{
		get { return m_ArcadeHardScore; }
		set { m_ArcadeHardScore = value; }
	}
	public int[] ArcadeVeryHard
	{
		get { return m_ArcadeVeryHardScore; }
		set { m_ArcadeVeryHardScore = value; }
	}
	public int[] WarNormal
	{
		get { return m_WarNormalScore; }
		set { m_WarNormalScore = value; }
	}
	public int[] WarHard
	{
		get { return m_WarHardScore; }
		set { m_WarHardScore = value; }
	}
	/// <summary>
	/// The date arrays work like the score arrays; a replaced array may hold nulls where the
	/// constructor had put "_".
	/// </summary>
	public string[] ArcadePracticeDate
	{
		get { return m_ArcadePracticeDate; }
		set { m_ArcadePracticeDate = value; }
	}
	public string[] ArcadeEasyDate
	{
		get { return m_ArcadeEasyDate; }
		set { m_ArcadeEasyDate = value; }
	}
	public string[] ArcadeNormalDate
	{
		get { return m_ArcadeNormalDate; }
		set { m_ArcadeNormalDate = value; }
	}
	public string[] ArcadeHardDate
	{
		get { return m_ArcadeHardDate; }
		set { m_ArcadeHardDate = value; }
	}
	public string[] ArcadeVeryHardDate
	{
		get { return m_ArcadeVeryHardDate; }
		set { m_ArcadeVeryHardDate = value; }
	}
	public string[] WarNormalDate
	{
		get { return m_WarNormalDate; }
		set { m_WarNormalDate = value; }
	}
	public string[] WarHardDate
	{
		get { return m_WarHardDate; }
		set { m_WarHardDate = value; }
	}
	/// <summary>
	/// The flag arrays start all false; like the others, they are shared by reference and replaced
	/// without a length check.
	/// </summary>
	public bool[] ArcadePracticePoint
	{
		get { return m_ArcadePracticePoint; }
		set { m_ArcadePracticePoint = value; }
	}
	public bool[] ArcadeEasyPoint
	{
		get { return m_ArcadeEasyPoint; }
		set { m_ArcadeEasyPoint = value; }
	}
	public bool[] ArcadeNormalPoint
	{
		get { return m_ArcadeNormalPoint; }
		set { m_ArcadeNormalPoint = value; }
	}
	public bool[] ArcadeHardPoint
	{
		get { return m_ArcadeHardPoint; }
		set { m_ArcadeHardPoint = value; }
	}
	public bool[] ArcadeVeryHardPoint
	{
		get { return m_ArcadeVeryHardPoint; }
		set { m_ArcadeVeryHardPoint = value; }
	}
	public bool[] WarNormalPoint
	{
		get { return m_WarNormalPoint; }
		set { m_WarNormalPoint = value; }
	}
	public bool[] WarHardPoint
	{
		get { return m_WarHardPoint; }
		set { m_WarHardPoint = value; }
	}
}
