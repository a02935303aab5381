/*
 * Hands the text art set on an object of the first scene to TextUI, keyed by each sprite's name,
 * so labels and titles find their sprites by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextUILoader : MonoBehaviour
{
    public Sprite[] textSprites;

    void Awake ()
    {
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        foreach (Sprite sprite in textSprites)
        {
            sprites[sprite.name] = sprite;
        }
        TextUI.GetInstance().setTextSprites = sprites;
    }
}
