/*
 * Loads the AI list text asset once, through a lazily created singleton, and sorts its lines into
 * five static lists, one for each difficulty mode numbered 0 to 4. gameMode picks a list and
 * records the mode and stage. StageClear advances that stage, and NextStage reads the entry at the
 * new stage from the recorded mode's list. Both readers return GameStageLevel.STAGE_CLEAR once the
 * stage runs past the end of the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// GameAIList.
/// </summary>
public class GameAI {
	
	/// <summary>
	/// The five lists are static, but the constructor rebuilds all of them, and the singleton runs
	/// the constructor only once.
	/// </summary>
	private static List<string> m_practiceMode;
	
	private static List<string> m_easyMode;
	
	private static List<string> m_normalMode;
	
	private static List<string> m_hardMode;
	
	private static List<string> m_veryhardMode;
		
	/// <summary>
	/// Mode and stage last set by gameMode; StageClear advances the stage and NextStage reads both.
	/// </summary>
	private int m_currentMode;
	
	private int m_currentStage;
	
	private string[] m_stringSeparators = new string[] {"\n"};
	
	/// <summary>
	/// Sorts lines from the AI list by their three-letter prefix; a blank or shorter line, such as
	/// an empty last one, matches none.
	/// </summary>
	private GameAI() 
	{
		Debug.Log("GameAI is created.");
		TextAsset textAsset = Resources.Load(Constant.AILIST_PATH) as TextAsset;
		
		// Lines keep their order from the file, so within a mode the index in the list equals the
		// stage number.
		string[] words = textAsset.text.Split(m_stringSeparators, StringSplitOptions.None);
		
		m_practiceMode = new List<string>();
		m_easyMode = new List<string>();
		m_normalMode = new List<string>();
		m_hardMode = new List<string>();
		m_veryhardMode = new List<string>();

		foreach (string txt in words) 
		{
			if(txt.StartsWith("aip"))
			{
				m_practiceMode.Add(txt);
			}
			else if (txt.StartsWith("aie"))
			{
				m_easyMode.Add(txt);
			}
			else if (txt.StartsWith("ain"))
			{
				m_normalMode.Add(txt);
			}
			else if (txt.StartsWith("aih"))
			{
				m_hardMode.Add(txt);
			}
			else if (txt.StartsWith("aiv"))
			{
				m_veryhardMode.Add(txt);
			}
		}		
	}

	// =====================================
	// singleton
	private static GameAI m_instance = null;
	/// <summary>
	/// Created on the first call, and the AI list is read only then.
	/// </summary>
	public static GameAI GetInstance() {
		if (m_instance == null) {
			m_instance = new GameAI();
		}
		return m_instance;
	}
		
	/// <summary>
	/// Resets stage tracking. For example, gameMode(1, 2) records mode 1 and stage 2 and returns
	/// the third easy entry, or STAGE_CLEAR if the easy list has two or fewer lines. Only modes 0
	/// to 4 select a list.
	/// </summary>
	public string gameMode(int _mode, int _stage = 0)
	{
		
		List<string> gameModeList = null;
		
		m_currentMode = _mode;
		m_currentStage = _stage;
		
		switch(_mode)
		{
			case 0:
			gameModeList = m_practiceMode;
			break;
			
			case 1:
			gameModeList = m_easyMode;
			break;
			
			case 2:
			gameModeList = m_normalMode;
			break;
			
			case 3:
			gameModeList = m_hardMode;
			break;
			
			case 4:
			gameModeList = m_veryhardMode;
			break;			
		}
		
				
		if(gameModeList.Count > _stage)
		{
			return gameModeList[_stage];
		}
						
		return GameStageLevel.STAGE_CLEAR;
	}
	
	/// <summary>
	/// Call this before NextStage: after gameMode(2) and one StageClear, NextStage returns index 1
	/// of the normal list.
	/// </summary>
	public void StageClear()
	{		
		m_currentStage ++;
	}
	
	public string NextStage()
	{
		List<string> gameModeList = null;
		
		switch(m_currentMode)
		{
			case 0:
			gameModeList = m_practiceMode;
			break;
			
			case 1:
			gameModeList = m_easyMode;
			break;
			
			case 2:
			gameModeList = m_normalMode;
			break;
			
			case 3:
			gameModeList = m_hardMode;
			break;
			
			case 4:
			gameModeList = m_veryhardMode;
			break;
		}
		
				
		// Count > stage guards the index, so a stage equal to or beyond Count returns STAGE_CLEAR
		// instead of indexing past the end.
		if(gameModeList.Count > m_currentStage)
		{
			return gameModeList[m_currentStage];
		}
		
		return GameStageLevel.STAGE_CLEAR;
	}
}
