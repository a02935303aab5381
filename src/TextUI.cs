/*
 * Keeps one lazily created instance mapping names to sprites; the map is handed in whole through a
 * write-only property, and lookups fall back to a sprite loaded once at construction.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextUI
{
    private static TextUI instance;

    private Dictionary<string, Sprite> m_textSprites;
    private Sprite m_textNotFoundSprite;

    private TextUI()
    {
        m_textNotFoundSprite = Resources.Load<Sprite>("Texture/text/ui_textNotFound");
        Debug.Log("Text is created.");
    }

    public static TextUI GetInstance()
    {
        if (instance == null)
        {
            instance = new TextUI();
        }
        return instance;
    }

    public Sprite getTextSpriteByName(string _name)
    {
        Sprite sprite;
        // The null checks come first because TryGetValue throws on a null key; a stored null entry
        // also falls back.
        if (m_textSprites != null && _name != null && m_textSprites.TryGetValue(_name, out sprite) && sprite != null)
        {
            return sprite;
        }
        else
        {
            return m_textNotFoundSprite;
        }
    }

    public Dictionary<string, Sprite> getTextSprites
    {
        get { return m_textSprites; }
    }

    /// <summary>
    /// Until this is set, every lookup returns the fallback sprite.
    /// </summary>
    public Dictionary<string, Sprite> setTextSprites
    {
        set { m_textSprites = value; }
    }
}
