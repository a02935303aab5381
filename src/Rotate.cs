/*
 * Spins the object about its Y axis at 100 degrees per second, starting from the Euler angles it
 * had at Start.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    private Vector3 angle;
    #region Unity's Function
    void Start()
    {
        angle = transform.eulerAngles;
    }
    // Update is called once per frame
    void Update()
    {
        angle.y += Time.deltaTime * 100.0f;
        transform.eulerAngles = angle;
    }
    #endregion
}
