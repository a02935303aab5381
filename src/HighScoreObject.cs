/*
 * Builds and refreshes one leaderboard page for a single game mode. Start creates three header
 * labels and twenty rows, each with rank, score and date text plus a marker sprite, filled from
 * the GameSave arrays chosen by SetStage, and keeps them in arrays. UpdateText rewrites those rows
 * from the current save data, setLayer moves every piece to another sorting layer, and
 * highLightAtScore colours a matching row. All three use the arrays Start fills, so they work only
 * after Start has run.
 */
using UnityEngine;

public class HighScoreObject : MonoBehaviour 
{
    /// <summary>
    /// Mode index set by the creator. Values matching none of the listed modes fall back to the
    /// practice ranking.
    /// </summary>
    public int SetStage;
    /// <summary>
    /// Sorting layer given to every text and marker created in Start; setLayer can change it later.
    /// </summary>
    public string LayerName = "Title";

    /// <summary>
    /// Parallel per-row arrays, MAX_USER_NUMBER long, where index i holds displayed rank i + 1.
    /// </summary>
    private GameObject[] m_textNumber;
    private GameObject[] m_textScore;
    private GameObject[] m_textDate;
    private GameObject[] m_textPointClear;

    private GameObject m_textTitleRank;
    private GameObject m_textTitleScore;
    private GameObject m_textTitleDate;

    /// <summary>
    /// Rows per page. Each ranking array read below must hold at least this many entries, or the
    /// row loops index past its end.
    /// </summary>
    const int MAX_USER_NUMBER = 20;

    void Start()
    {
        // Header labels sit 0.2 above the rows, one under each column parent (text_number,
        // text_score, text_date), and their text is looked up by key in GameText.
        GameObject l_textObject = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
        l_textObject.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
        l_textObject.transform.parent = transform.FindChild("text_number").transform;
        l_textObject.transform.localPosition = new Vector3(1, 0.2f, 0);
        l_textObject.GetComponent<TextMesh>().text = GameText.text().getText("RANK");
        m_textTitleRank = l_textObject;

        GameObject l_textObject2 = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
        l_textObject2.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
        l_textObject2.transform.parent = transform.FindChild("text_score").transform;
        l_textObject2.transform.localPosition = new Vector3(1.2f, 0.2f, 0);
        l_textObject2.GetComponent<TextMesh>().text = GameText.text().getText("SCORE");
        m_textTitleScore = l_textObject2;

        GameObject l_textObject3 = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
        l_textObject3.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
        l_textObject3.transform.parent = transform.FindChild("text_date").transform;
        l_textObject3.transform.localPosition = new Vector3(1, 0.2f, 0);
        l_textObject3.GetComponent<TextMesh>().text = GameText.text().getText("DATE");
        m_textTitleDate = l_textObject3;

        // The arrays are created here, not at declaration, so UpdateText, setLayer and
        // highLightAtScore find them null if called before Start.
        m_textNumber = new GameObject[MAX_USER_NUMBER];
        m_textScore = new GameObject[MAX_USER_NUMBER];
        m_textDate = new GameObject[MAX_USER_NUMBER];
        m_textPointClear = new GameObject[MAX_USER_NUMBER];

        int[] l_rankNumber;
        string[] l_rankDate;
        bool[] l_pointClear;
        
        // Chooses the score, date and clear-flag arrays for this mode. The same chain is repeated
        // in UpdateText, so a new mode must be added in both places.
        if (SetStage == (int)EnumGameModeTitle.ARCADE_EASY)
        {
            l_rankNumber = GameSave.Manager().rank.ArcadeEasy;
            l_rankDate = GameSave.Manager().rank.ArcadeEasyDate;
            l_pointClear = GameSave.Manager().rank.ArcadeEasyPoint;    
        }
        else if (SetStage == (int)EnumGameModeTitle.ARCADE_NORMAL)
        {
            l_rankNumber = GameSave.Manager().rank.ArcadeNormal;
            l_rankDate = GameSave.Manager().rank.ArcadeNormalDate;
            l_pointClear = GameSave.Manager().rank.ArcadeNormalPoint;    
        }
        else if (SetStage == (int)EnumGameModeTitle.ARCADE_HARD)
        {
            l_rankNumber = GameSave.Manager().rank.ArcadeHard;
            l_rankDate = GameSave.Manager().rank.ArcadeHardDate;
            l_pointClear = GameSave.Manager().rank.ArcadeHardPoint;    
        }
        else if (SetStage == (int)EnumGameModeTitle.ARCADE_VERYHARD)
        {
            l_rankNumber = GameSave.Manager().rank.ArcadeVeryHard;
            l_rankDate = GameSave.Manager().rank.ArcadeVeryHardDate;
            l_pointClear = GameSave.Manager().rank.ArcadeVeryHardPoint;    
        }
        else if (SetStage == (int)EnumGameModeTitle.WAR_NORMAL)
        {
            l_rankNumber = GameSave.Manager().rank.WarNormal;
            l_rankDate = GameSave.Manager().rank.WarNormalDate;
            l_pointClear = GameSave.Manager().rank.WarNormalPoint;    
        }
        else if (SetStage == (int)EnumGameModeTitle.WAR_HARD)
        {
            l_rankNumber = GameSave.Manager().rank.WarHard;
            l_rankDate = GameSave.Manager().rank.WarHardDate;
            l_pointClear = GameSave.Manager().rank.WarHardPoint;    
        }
        else
        {
            l_rankNumber = GameSave.Manager().rank.ArcadePractice;
            l_rankDate = GameSave.Manager().rank.ArcadePracticeDate;
            l_pointClear = GameSave.Manager().rank.ArcadePracticePoint;    
        }

        // Rows stack downward 0.325 apart: row 1 sits at y -0.325 and row 20 at -6.5, each scaled
        // to 0.045.
        for (int i = 0; i < MAX_USER_NUMBER; i++)
        {
            GameObject l_objectText = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
            l_objectText.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
            l_objectText.transform.parent = transform.FindChild("text_number").transform;
            l_objectText.transform.localPosition = new Vector3(1, -0.325f * (i + 1), 0);
            l_objectText.GetComponent<TextMesh>().text = (i + 1).ToString();
            l_objectText.transform.localScale = new Vector3(0.045f, 0.045f, 0.045f);
            m_textNumber[i] = l_objectText;

            GameObject l_objectText2 = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
            l_objectText2.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
            l_objectText2.transform.parent = transform.FindChild("text_score").transform;
            l_objectText2.transform.localPosition = new Vector3(1.1f, -0.325f * (i + 1), 0);
            // A score of 0 marks an empty slot and shows as an underscore, as does an empty date
            // below.
            l_objectText2.GetComponent<TextMesh>().text = (l_rankNumber[i] != 0 ? l_rankNumber[i].ToString() : "_");
            l_objectText2.transform.localScale = new Vector3(0.045f, 0.045f, 0.045f);
            m_textScore[i] = l_objectText2;

            GameObject l_objectText3 = Instantiate(Resources.Load("Text/Arial2")) as GameObject;
            l_objectText3.gameObject.GetComponent<MeshRenderer>().sortingLayerName = LayerName;
            l_objectText3.transform.parent = transform.FindChild("text_date").transform;
            l_objectText3.transform.localPosition = new Vector3(1, -0.325f * (i + 1), 0);
            l_objectText3.GetComponent<TextMesh>().text = (l_rankDate[i] != string.Empty ? l_rankDate[i] : "_");
            l_objectText3.transform.localScale = new Vector3(0.045f, 0.045f, 0.045f);
            m_textDate[i] = l_objectText3;

            // The marker sits under the date column, at x 2.2 and 0.1 below its row, and is shown
            // or hidden by scale rather than by enabling it.
            GameObject l_objectClear = Instantiate(Resources.Load("Object/Resources/blue_resource")) as GameObject;
            l_objectClear.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = LayerName;
            l_objectClear.transform.parent = transform.FindChild("text_date").transform;
            l_objectClear.transform.localPosition = new Vector3(2.2f, -0.325f * (i + 1) - 0.1f, 0);

            if (l_pointClear[i])
            {
                l_objectClear.transform.localScale = Vector3.one;
            }
            else
            {
                l_objectClear.transform.localScale = Vector3.zero;
            }			
			
			m_textPointClear[i] = l_objectClear;
        }
    }

	/// <summary>
	/// Rewrites the existing rows in place from the rank data now in GameSave, creating no new
	/// objects and applying the same underscore and marker rules as Start.
	/// </summary>
	public void UpdateText()
	{
		Debug.Log("Call Update Texts");
		int[] l_rankNumber;
		string[] l_rankDate;
		bool[] l_pointClear;

		if (SetStage == (int)EnumGameModeTitle.ARCADE_EASY)
		{
			l_rankNumber = GameSave.Manager().rank.ArcadeEasy;
			l_rankDate = GameSave.Manager().rank.ArcadeEasyDate;
			l_pointClear = GameSave.Manager().rank.ArcadeEasyPoint;    
		}
		else if (SetStage == (int)EnumGameModeTitle.ARCADE_NORMAL)
		{
			l_rankNumber = GameSave.Manager().rank.ArcadeNormal;
			l_rankDate = GameSave.Manager().rank.ArcadeNormalDate;
			l_pointClear = GameSave.Manager().rank.ArcadeNormalPoint;    
		}
		else if (SetStage == (int)EnumGameModeTitle.ARCADE_HARD)
		{
			l_rankNumber = GameSave.Manager().rank.ArcadeHard;
			l_rankDate = GameSave.Manager().rank.ArcadeHardDate;
			l_pointClear = GameSave.Manager().rank.ArcadeHardPoint;    
		}
		else if (SetStage == (int)EnumGameModeTitle.ARCADE_VERYHARD)
		{
			l_rankNumber = GameSave.Manager().rank.ArcadeVeryHard;
			l_rankDate = GameSave.Manager().rank.ArcadeVeryHardDate;
			l_pointClear = GameSave.Manager().rank.ArcadeVeryHardPoint;    
		}
		else if (SetStage == (int)EnumGameModeTitle.WAR_NORMAL)
		{
			l_rankNumber = GameSave.Manager().rank.WarNormal;
			l_rankDate = GameSave.Manager().rank.WarNormalDate;
			l_pointClear = GameSave.Manager().rank.WarNormalPoint;    
		}
		else if (SetStage == (int)EnumGameModeTitle.WAR_HARD)
		{
			l_rankNumber = GameSave.Manager().rank.WarHard;
			l_rankDate = GameSave.Manager().rank.WarHardDate;
			l_pointClear = GameSave.Manager().rank.WarHardPoint;    
		}
		else
		{
			l_rankNumber = GameSave.Manager().rank.ArcadePractice;
			l_rankDate = GameSave.Manager().rank.ArcadePracticeDate;
			l_pointClear = GameSave.Manager().rank.ArcadePracticePoint;    
		}
		for (int i = 0; i < MAX_USER_NUMBER; i++)
		{
			m_textNumber[i].GetComponent<TextMesh> ().text = (i+1).ToString();
			m_textScore[i].GetComponent<TextMesh>().text = (l_rankNumber[i] != 0 ? l_rankNumber[i].ToString() : "_");
			m_textDate[i].GetComponent<TextMesh>().text = (l_rankDate[i] != string.Empty ? l_rankDate[i] : "_");	
			if (l_pointClear[i]) 
			{
				m_textPointClear[i].transform.localScale = Vector3.one;
			} 
			else 
			{
				m_textPointClear[i].transform.localScale = Vector3.zero;
			}	
		}
	}

    /// <summary>
    /// Moves headers, text rows and markers to the named sorting layer. The loop bound is the score
    /// array's length, which all four row arrays share.
    /// </summary>
    public void setLayer(string _layername)
    {
        m_textTitleRank.GetComponent<MeshRenderer>().sortingLayerName = _layername;
        m_textTitleScore.GetComponent<MeshRenderer>().sortingLayerName = _layername;
        m_textTitleDate.GetComponent<MeshRenderer>().sortingLayerName = _layername;

        for (int i = 0; i < m_textScore.Length; i++)
        {
            m_textNumber[i].GetComponent<MeshRenderer>().sortingLayerName = _layername;
            m_textScore[i].GetComponent<MeshRenderer>().sortingLayerName = _layername;
            m_textDate[i].GetComponent<MeshRenderer>().sortingLayerName = _layername;
            m_textPointClear[i].GetComponent<SpriteRenderer>().sortingLayerName = _layername;   
        }
    }

    /// <summary>
    /// Finds the first row whose score text equals the given number and turns its rank, score and
    /// date red; later equal scores are left alone. A score of 0 matches nothing, since empty slots
    /// show an underscore.
    /// </summary>
    public void highLightAtScore(int _score)
    {
        for (int i = 0; i < m_textScore.Length; i++)
        {
            if (m_textScore[i].GetComponent<TextMesh>().text == _score.ToString())
            {
				m_textNumber[i].GetComponent<TextMesh> ().color = new Color (1.0f, 0.0f, 0.0f);
                m_textScore[i].GetComponent<TextMesh>().color = new Color(1.0f, 0.0f, 0.0f);
                m_textDate[i].GetComponent<TextMesh>().color = new Color(1.0f, 0.0f, 0.0f);
                break;
            }
        }
    }
}
