/*
 * Holds a sprite set that TextNumberUI finds by object name, and can swap its own sprite for a
 * named TextUI sprite at start.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public Sprite[] resources;
    public bool ChangeTextUI = false;
    public string TextUIName = "null";
    // Use this for initialization
    void Start ()
    {
        if(ChangeTextUI)GetComponent<SpriteRenderer>().sprite = TextUI.GetInstance().getTextSpriteByName(TextUIName);
    }
}
