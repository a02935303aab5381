/*
 * Shows the leaderboard as a row of pages, one per entry of Objects, that the player drags
 * sideways and that then eases onto the nearest page. Start loads the rank data and spawns a Rank
 * child for each page, Horizontal apart, telling each its stage index. This object's own x
 * position is the scroll offset. Update reads the shared InputUI data: a touch records the start,
 * a move drags within bounds, a release calls countPage to choose the page, and the slide code
 * then eases in and refreshes the arrows.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScore : MonoBehaviour 
{
	public GameObject[] Objects;
	public Sprite[] SpritesSubTitle;

	public float Horizontal;
	public float Speed;

	float m_getMax;
	float m_currentX;
	float m_posXSlide;
	float m_posXStartSlide;
	bool m_startDrag;
	float[] PosX;

	bool m_slideMoving;
    float m_currentPosX;
    float m_moveToPosX;
    int m_page;
    GameObject m_arrow;

	string[] LIST_NAME_MODE = {"titlepractice","titleeasy","titlenormal","titlehard","titlebattle","titlehard","titlebattle"};

	// Use this for initialization
	void Start () 
	{
		// Load Rank Data
        GameSave.Manager().loadRankData();
	
		// Left limit of the scroll: with Horizontal 10 and three pages, x stays between -20 and 0.
		m_getMax = Horizontal * (Objects.Length - 1);
        PosX = new float[Objects.Length];

        for (int i = 0; i < Objects.Length; i++)
        {
			// One subtitle per page comes from the name list, so SpritesSubTitle needs at least as
			// many slots as Objects, and the seven names cap the pages at seven.
			SpritesSubTitle[i] = TextUI.GetInstance().getTextSpriteByName(LIST_NAME_MODE[i]);
            GameObject l_object = Instantiate(Resources.Load("Object/Leaderboard/Rank")) as GameObject;
            l_object.transform.parent = transform;
            l_object.transform.localScale = Vector3.one;
            l_object.transform.localPosition = new Vector3(i * Horizontal, 0, 0);
			// This is set right after Instantiate, before the child's Start runs and reads it to
			// choose its ranking.
			l_object.GetComponent<HighScoreObject>().SetStage = i;
            // Scroll offset that centres page i, e.g. -20 for page 2 when Horizontal is 10.
            PosX[i] = -l_object.transform.localPosition.x;
        }
        m_page = 0;

        if (Objects.Length != 1)
        {
            m_arrow = GameObject.Find("Arrow").gameObject;
        }

        setArrowVisible();
	}

	// Update is called once per frame
	void Update ()
    {
        InputUIData l_data = InputUI.GetData();

        updateHeader();

        if (l_data.touched)
        {
            m_currentX = transform.localPosition.x;
            m_posXStartSlide = (l_data.point.x);
            m_startDrag = true;
            m_slideMoving = false;
        }

        // The drag moves the strip by the finger's travel times Speed, measured from where the
        // strip stood at touch. Moving the finger 2 units left with Speed 3 takes x from 0 to -6.
        // The move is applied only while x is in range, so it can overshoot and is clamped below.
        if (l_data.moved && m_startDrag)
        {
            if( transform.localPosition.x <= 0 )
            {
                if( transform.localPosition.x >= -m_getMax )
                {
                    m_posXSlide = m_posXStartSlide - l_data.point.x;
                    transform.localPosition = new Vector3( m_currentX - (m_posXSlide * Speed), transform.localPosition.y, transform.localPosition.z);             
                }
            }
            
            if (transform.localPosition.x >= 0)
            {
                transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);  
            }
            else if (transform.localPosition.x <= -m_getMax)
            {
                transform.localPosition = new Vector3(-m_getMax, transform.localPosition.y, transform.localPosition.z); 
            }
        }

        if (l_data.ended)
        {
            m_startDrag = false;      
          
			countPage();
        }


        // Slide Page
        if (m_slideMoving)
        {      
			// The direction comes from the release position. Each frame steps 0.02 plus a tenth of
			// the distance left, so from -16 toward -20 the first step is 0.42. Once past the
			// target, x snaps to the exact page offset.
			if(m_currentPosX < m_moveToPosX)
			{
				float l_moveTo = Mathf.Abs(transform.localPosition.x - m_moveToPosX) / 10.0f;
				transform.localPosition = new Vector3(transform.localPosition.x + (0.02f + l_moveTo), transform.localPosition.y, transform.localPosition.z);							
				if( transform.localPosition.x > m_moveToPosX )
				{
					m_slideMoving = false;
                    transform.localPosition = new Vector3(PosX[m_page], transform.localPosition.y, transform.localPosition.z);     
				}
			}
			else if(m_currentPosX > m_moveToPosX)
			{
				float l_moveTo = Mathf.Abs(transform.localPosition.x - m_moveToPosX) / 10.0f;
				transform.localPosition = new Vector3(transform.localPosition.x - (0.02f + l_moveTo), transform.localPosition.y, transform.localPosition.z);							
				if( transform.localPosition.x < m_moveToPosX )
				{
					m_slideMoving = false;
                    transform.localPosition = new Vector3(PosX[m_page], transform.localPosition.y, transform.localPosition.z);
				}
			}

            setArrowVisible();
        }
	}

    void updateHeader()
    {
        if (m_page < (int)EnumGameModeTitle.WARMODE)
        {
            // The title's child sits just right of the title, at the sprite width divided by 100
            // plus 0.15.
            float l_widthArcadeMode = GameObject.Find("arcade_title").GetComponent<SpriteRenderer>().sprite.rect.width / 100;

            GameObject.Find("arcade_title").transform.localScale = Vector3.one;
            GameObject.Find("war_title").transform.localScale = Vector3.zero;
            GameObject.Find("arcade_title").transform.GetChild(0).transform.localPosition = new Vector3(l_widthArcadeMode + 0.15f, 0, 0);
        }
        else
        {
            float l_widthWarMode = GameObject.Find("war_title").GetComponent<SpriteRenderer>().sprite.rect.width / 100;

            GameObject.Find("arcade_title").transform.localScale = Vector3.zero;
            GameObject.Find("war_title").transform.localScale = Vector3.one;
            GameObject.Find("war_title").transform.GetChild(0).transform.localPosition = new Vector3(l_widthWarMode + 0.15f, 0, 0);
        }

		// m_page indexes SpritesSubTitle, so it must stay below the page count.
		GameObject.Find("war_sub-title").transform.FindChild("text").GetComponent<SpriteRenderer>().sprite = SpritesSubTitle[m_page];
    }

    void countPage()
    {
        if (Objects.Length != 1)
        {
            int l_count = 0;
            m_page = 0;
            // Counts whole units up past |x| and adds a page each time the count hits Horizontal/2
            // + 1 modulo Horizontal. With Horizontal 10, x = -16 matches at 6 and 16, giving page
            // 2, while x = -14 gives page 1.
            while (l_count <= Mathf.Abs(transform.localPosition.x))
            {
                l_count++;

                if (l_count % Horizontal == (Horizontal / 2.0f + 1))
                {
                    m_page++;

                    // Holds the page at the last one if the strip sits past the end.
                    if (m_page >= Objects.Length)
                    {
                        m_page = Objects.Length - 1;
                    }
                }
            }

            // Records the slide's start and target, which Update's slide branch compares to choose
            // a direction.
            m_currentPosX = transform.localPosition.x;
            m_moveToPosX = PosX[m_page];

            m_slideMoving = true;
        }
    }

    void setArrowVisible()
    {
        if (Objects.Length != 1)
        {
            if (m_page == Objects.Length - 1)
            {
                m_arrow.transform.FindChild("Right").transform.localScale = Vector3.zero;
            }
            else
            {
                // The right arrow is shown mirrored on x, while a scale of zero hides either
                // arrow.
                m_arrow.transform.FindChild("Right").transform.localScale = new Vector3(-1, 1, 1);
            }

            if (m_page == 0)
            {
                m_arrow.transform.FindChild("Left").transform.localScale = Vector3.zero;
            }
            else
            {
                m_arrow.transform.FindChild("Left").transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Current page index, 0 until a release changes it.
    /// </summary>
    public int getPageNumber
    {
        get { return m_page; }
    }
}
