/*
 * Polls the first touch each frame into one static InputUIData that any script reads through
 * GetData. It stores the phase flags, the screen coordinates and the matching world x/y from the
 * main camera. When there is no touch, the data keeps the values from the last frame that had one.
 */
using UnityEngine;

public class InputUIData
{
    public Vector2 point = new Vector2(0, 0);
    public float x;
    public float y;
    public float rx;
    public float ry;
    public bool touched;
    public bool moved;
    public bool ended;
};

public class InputUI : MonoBehaviour
{
    static InputUIData currentData = new InputUIData();
    public void Update()
    {
        if (Input.touches.Length < 1)
            return;
        Touch touch = Input.GetTouch(0);
        currentData.touched = touch.phase == TouchPhase.Began;
        currentData.moved = touch.phase == TouchPhase.Moved;
        currentData.ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        currentData.x = touch.position.x;
        currentData.y = touch.position.y;
        // The ray origin supplies the world point that drag code such as TouchSlider compares
        // between frames.
        Ray ray = Camera.main.ScreenPointToRay(new Vector2(currentData.x, currentData.y));
        currentData.rx = ray.origin.x;
        currentData.ry = ray.origin.y;
        currentData.point.x = currentData.rx;
        currentData.point.y = currentData.ry;
    }
    static public InputUIData GetData()
    {
        return currentData;
    }
}
