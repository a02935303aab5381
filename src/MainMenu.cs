/*
 * Runs the title menu: it chooses the logo by language, locks the battle button until the
 * very-hard level is unlocked, and drives a timed notice panel. A pending unlock flag in Globals
 * shows an unlock message once at start, and tapping the locked battle button shows the lock
 * message. While the notice is up, the arcade and option buttons are locked and new presses are
 * ignored. A press that starts and ends on the unlocked battle button loads the "WarNew" scene.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public Sprite LogoJapanese;
    /// <summary>
    /// Collider under the pointer when the current press began; every release clears it.
    /// </summary>
    private Collider2D m_colliderHit;
    private GameObject m_textLock;
    private GameObject m_btnWarmode;
    private GameObject m_textLockLine1;
    private GameObject m_textLockLine2;

    /// <summary>
    /// m_timeTextLock counts seconds the notice has shown: 0 means it is about to appear, and -1
    /// means no notice is running.
    /// </summary>
    private bool m_showTextLock = false;
    private float m_timeTextLock = 0.0f;
    private bool m_warmodeUnlocked = false;

    // Use this for initialization
    void Start()
    {
        // Set Language
        if (GameText.text().getLanguage() == GameText.JAPANESE_LANGUAGE)
        {
            GameObject.Find("Menu/Logo").GetComponent<SpriteRenderer>().sprite = LogoJapanese;
        }

        // The lock reads the same unlock entry that m_warmodeUnlocked caches at the end of Start.
        GameObject.Find("Menu/button/btn_WarMode").GetComponent<ButtonUI>().setLockButton(!GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.VERYHARD]);


        m_textLock = GameObject.Find("Text_lock").gameObject;
        m_btnWarmode = GameObject.Find("Menu/button/btn_WarMode");
        m_textLockLine1 = m_textLock.transform.FindChild("_textinfo/line1").gameObject;
        m_textLockLine2 = m_textLock.transform.FindChild("_textinfo/line2").gameObject;
        m_textLockLine1.GetComponent<MeshRenderer>().sortingLayerName = "Title";
        m_textLockLine2.GetComponent<MeshRenderer>().sortingLayerName = "Title";

        m_textLockLine1.GetComponent<TextMesh>().text = GameText.text().getText("LOCK_WARMODE_LINE1");
        m_textLockLine2.GetComponent<TextMesh>().text = GameText.text().getText("LOCK_WARMODE_LINE2");

        if (Globals.GetInstance().UnlockWarMode)
        {
            m_textLockLine1.GetComponent<TextMesh>().text = GameText.text().getText("UNLOCK_WARMODE_LINE1");
            m_textLockLine2.GetComponent<TextMesh>().text = GameText.text().getText("UNLOCK_WARMODE_LINE2");

            m_textLock.transform.localScale = Vector3.one;

            m_showTextLock = true;
            m_timeTextLock = 0.0f;
            // Clearing the flag means the unlock message shows only on this entry to the menu.
            Globals.GetInstance().UnlockWarMode = false;
        }
        else
        {
            m_textLock.transform.localScale = Vector3.zero;
            m_showTextLock = false;
            m_timeTextLock = -1.0f;
        }

        m_warmodeUnlocked = GameStageLevel.GetInstance().getGameStageLevelUnlock()[GameStageLevel.VERYHARD];
    }

    void Update( )
    {
        InputUIData l_data = InputUI.GetData();

        // A raycast with zero direction returns the 2D collider under the pointer, if any.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(l_data.point.x, l_data.point.y), Vector2.zero);
       
        // The timer is exactly 0 only on the notice's first frame, so the panel is shown and the
        // other buttons locked once. Time then builds up until TIME_FOR_SHOW_TEXT_LOCK.
        if (m_timeTextLock < Constant.TIME_FOR_SHOW_TEXT_LOCK && m_showTextLock)
        {
            if (m_timeTextLock == 0.0f)
            {
                m_textLock.transform.localScale = Vector3.one;
                GameObject.Find("Menu/button/btn_ArcadeMode").GetComponent<ButtonUI>().LockButton = true;
                GameObject.Find("Menu/button/btn_Option").GetComponent<ButtonUI>().LockButton = true;
            }

            m_timeTextLock += Time.deltaTime;
        }
        
        // Once the display time has passed, the panel is hidden and both buttons are released.
        if (m_timeTextLock > Constant.TIME_FOR_SHOW_TEXT_LOCK && m_showTextLock)
        {
            m_showTextLock = false;
            GameObject.Find("Text_lock").transform.localScale = Vector3.zero;
            GameObject.Find("Menu/button/btn_ArcadeMode").GetComponent<ButtonUI>().LockButton = false;
            GameObject.Find("Menu/button/btn_Option").GetComponent<ButtonUI>().LockButton = false;
        }

        // Battle mode opens on a press and release over its button, only while no notice is showing.
        if (l_data.ended && !m_showTextLock && m_colliderHit == m_btnWarmode.collider2D && hit.collider == m_btnWarmode.collider2D && m_warmodeUnlocked)
        {
            // Load Stage Scene
            Application.LoadLevel("WarNew");
        }

        // Each release ends the press, so the next one must begin on the button again.
        if (l_data.ended)
        {
            m_colliderHit = null;
        }

        if (l_data.touched && !m_showTextLock)
        {
            if (hit.collider)
            {
                m_colliderHit = hit.collider;
            }

            // Tapping the battle button while it is still locked restarts the notice with the lock
            // message instead of opening the mode.
            if (hit.collider == m_btnWarmode.collider2D && !m_warmodeUnlocked)
            {
                m_showTextLock = true;
                m_timeTextLock = 0.0f;
                m_textLockLine1.GetComponent<TextMesh>().text = GameText.text().getText("LOCK_WARMODE_LINE1");
                m_textLockLine2.GetComponent<TextMesh>().text = GameText.text().getText("LOCK_WARMODE_LINE2");
 
            }
        }
    }
}
