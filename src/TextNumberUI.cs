/*
 * Draws TextNumber as a row of digit sprites, with one child object per digit slot. The digit
 * images come from the SpriteManager found under TextUI by TypeImages, indexed by digit value, so
 * they must be ordered 0 to 9. Start builds the children once, and Update redraws them only when
 * TextNumber differs from the last drawn value.
 */
using UnityEngine;

public class TextNumberUI : MonoBehaviour 
{
    public bool StaticText = false;
    public bool UseDigits = false;
    public int MaxDigits = 0;
    public int TextNumber = 0;
    public float LetterSpace = 0;
    public string TypeImages;
    public string Layer;

    int m_textCompare;
    int m_maxDigits;
    GameObject[] m_gameText;
    Sprite[] m_textSprite;
	// Use this for initialization
	void Start () 
    {
        m_maxDigits = MaxDigits;
        m_textSprite = GameObject.Find("TextUI/" + TypeImages).GetComponent<SpriteManager>().resources;
        m_gameText = new GameObject[m_maxDigits];
        int id = 0;
        // Slot i holds the digit i places from the right, and slots beyond the number's length
        // show 0. With MaxDigits 3 and the value 42, slot 2 gets 0, slot 1 gets 4 and slot 0 gets
        // 2, which shows 042. A number longer than MaxDigits shows only its leading MaxDigits
        // digits.
        for (int i = m_maxDigits - 1; i >= 0; i--)
        {
            int currentDigit = 0;
            if (TextNumber.ToString().Length > i)
            {
                currentDigit = int.Parse(TextNumber.ToString().Substring(id, 1));
                id++;
            }
            else
            {
                currentDigit = 0;
            }
            m_gameText[i] = new GameObject("text" + i + "_" + currentDigit);
            m_gameText[i].transform.parent = transform;
            m_gameText[i].transform.localScale = Vector3.one;
            // Slot 0 sits at the origin and higher slots step left by LetterSpace * 0.05, so the
            // number is right-aligned.
            m_gameText[i].transform.localPosition = new Vector3(i * -(LetterSpace * 0.05f), 0, 0);
            m_gameText[i].AddComponent("SpriteRenderer");
            m_gameText[i].GetComponent<SpriteRenderer>().sortingLayerName = Layer;
            m_gameText[i].GetComponent<SpriteRenderer>().sprite = m_textSprite[currentDigit];
            m_gameText[i].GetComponent<SpriteRenderer>().enabled = !(StaticText && TextNumber.ToString().Length <= i);
        }
        m_textCompare = TextNumber;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (m_textCompare != TextNumber)
        {
            int id = 0;
            for (int i = m_maxDigits - 1; i >= 0; i--)
            {
                int currentDigit = 0;
                if (TextNumber.ToString().Length > i)
                {
                    currentDigit = int.Parse(TextNumber.ToString().Substring(id, 1));
                    id++;
                }
                else
                {
                    currentDigit = 0;
                }
                // With StaticText, unused leading slots are hidden instead of showing zeros.
                if (StaticText && TextNumber.ToString().Length <= i)
                {
                    m_gameText[i].GetComponent<SpriteRenderer>().enabled = false;
                }
                else
                {
                    m_gameText[i].GetComponent<SpriteRenderer>().sprite = m_textSprite[currentDigit];
                    m_gameText[i].GetComponent<SpriteRenderer>().enabled = true;
                }
            }
            m_textCompare = TextNumber;
        }
	}
}
