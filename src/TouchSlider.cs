/*
 * Builds a horizontal strip of picture pages as child sprites and lets the player drag it using
 * the shared InputUI touch data. The strip's own x ranges from 0 (first page) to -Horizontal *
 * (pages - 1). On release, countPage picks the nearest page and Update eases the strip onto it.
 * The Left and Right children of the object named Arrow are hidden at the first and last page.
 */
using UnityEngine;

public class TouchSlider : MonoBehaviour {

    public string UseImagesLanguage = "null";//if you want to use images for language ex.EN,TH
    public Sprite[] Images;
    public float Horizontal = 0;
    public float Speed = 0;
    float m_getMax = 0;
    float m_currentX = 0;
    float m_posXSlide = 0;
    float m_posXStartSlide = 0;
    bool m_startDrag = false;
    private float[] PosX;
    private bool m_slideMoving = false;
    private float m_currentPosX;
    private float m_moveToPosX;
    private int m_page;
    private GameObject m_arrow;
	// Use this for initialization
	void Start () 
    {
        // This is the furthest left the strip may travel; for example, 3 pages with Horizontal 10
        // gives 20.
        m_getMax = Horizontal * (Images.Length - 1);
        PosX = new float[Images.Length];
        for (int i = 0; i < Images.Length; i++)
        {
            if (UseImagesLanguage != "null")
            {
                // Replaces the inspector sprites with TextUI sprites named by the prefix plus a
                // 1-based page number, while the array length still comes from the inspector.
                Images[i] = TextUI.GetInstance().getTextSpriteByName(UseImagesLanguage + (i + 1));            
            }
            GameObject tempObject = new GameObject("Images" + i);
            tempObject.transform.parent = transform;
            tempObject.transform.localScale = Vector3.one;
            tempObject.transform.localPosition = new Vector3(i * Horizontal, 0, 0);
            tempObject.AddComponent("SpriteRenderer");
            tempObject.GetComponent<SpriteRenderer>().sortingLayerName = "GameInterface";
            tempObject.GetComponent<SpriteRenderer>().sprite = Images[i];
            // Stores the strip x at which page i is centred, which is the negation of that page's
            // local x.
            PosX[i] = -tempObject.transform.localPosition.x;
        }
        m_page = 0;
        // With a single page there are no arrows and m_arrow stays unset, so every arrow and
        // paging path checks Images.Length first.
        if (Images.Length != 1) m_arrow = GameObject.Find("Arrow").gameObject;
        setArrowVisible();
	}
	// Update is called once per frame
	void Update () 
    {
        InputUIData data = InputUI.GetData();

        if (data.touched == true)
        {
            // A new touch records the strip and finger start points and cancels any snap in
            // progress.
            m_currentX = transform.localPosition.x;
            m_posXStartSlide = data.point.x;
            m_startDrag = true;
            m_slideMoving = false;
        }
        if (data.moved == true && m_startDrag == true)
        {
            if (transform.localPosition.x <= 0)
            {
                if (transform.localPosition.x >= -m_getMax)
                {
                    // The strip follows the world-space distance dragged since the touch began,
                    // scaled by Speed.
                    m_posXSlide = m_posXStartSlide - data.point.x;
                    transform.localPosition = new Vector3(m_currentX - (m_posXSlide * Speed), transform.localPosition.y, transform.localPosition.z);
                }
            }

            // Clamping afterwards keeps x inside [-m_getMax, 0], so the range check above passes
            // on the next move.
            if (transform.localPosition.x >= 0)
            {
                transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
            }
            else if (transform.localPosition.x <= -m_getMax)
            {
                transform.localPosition = new Vector3(-m_getMax, transform.localPosition.y, transform.localPosition.z);
            }
        }
        if(data.ended == true)
        {
            m_startDrag = false;
            countPage();
        }


        if (m_slideMoving == true)
        {
            if (m_currentPosX < m_moveToPosX)
            {
                // Each frame steps 0.02 plus a tenth of the remaining distance, so the strip slows
                // near the target; from 10 away the step is 1.02. Once it passes the target, it
                // snaps exactly onto the page position. Steps are counted per frame, not per
                // second.
                float step = Mathf.Abs(transform.localPosition.x - m_moveToPosX) / 10;
                transform.localPosition = new Vector3(transform.localPosition.x + (0.02f + step), transform.localPosition.y, transform.localPosition.z);
                if (transform.localPosition.x > m_moveToPosX)
                {
                    m_slideMoving = false;
                    transform.localPosition = new Vector3(PosX[m_page], transform.localPosition.y, transform.localPosition.z);
                }
            }
            else if (m_currentPosX > m_moveToPosX)
            {
                float step = Mathf.Abs(transform.localPosition.x - m_moveToPosX) / 10;
                transform.localPosition = new Vector3(transform.localPosition.x - (0.02f + step), transform.localPosition.y, transform.localPosition.z);
                if (transform.localPosition.x < m_moveToPosX)
                {
                    m_slideMoving = false;
                    transform.localPosition = new Vector3(PosX[m_page], transform.localPosition.y, transform.localPosition.z);
                }
            }
            // If the release point already equals the page position, neither branch moves and
            // m_slideMoving stays true until the next touch.
            setArrowVisible();
        }
	}

    private void countPage()
    {
        if (Images.Length != 1)
        {
            int countPos = 0;
            m_page = 0;
            // Walks whole units up to the strip's distance and adds a page each time a unit passes
            // a page midpoint, that is when countPos - 1 is the first whole unit at or past it.
            // With Horizontal 10 and x -16, countPos takes the values 1 to 17 and matches at 6 and
            // 16, giving page 2 at -20. At x -14.5, only 6 matches, giving page 1. With Horizontal
            // 5, it matches at 4, 9, 14 and so on.
            while (countPos <= Mathf.Abs(transform.localPosition.x))
            {
                countPos += 1;
                float pastPage = (countPos - 1) % Horizontal;
                if (pastPage >= Horizontal / 2 && pastPage < Horizontal / 2 + 1)
                {
                    m_page += 1;
                    // This keeps a drag past the end from selecting a page beyond the last.
                    if (m_page >= Images.Length) m_page = Images.Length - 1;
                }
            }
            m_currentPosX = transform.localPosition.x;
            m_moveToPosX = PosX[m_page];
            m_slideMoving = true;
        }
    }

    private void setArrowVisible()
    {
        if (Images.Length != 1)
        {
            if (m_page == Images.Length - 1)
            {
                m_arrow.transform.FindChild("Right").transform.localScale = Vector3.zero;
            }
            else
            {
                // The Right arrow uses x scale -1 to mirror its image, and a zero scale hides
                // either arrow.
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
}
