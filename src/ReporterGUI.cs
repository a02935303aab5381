/*
 * Forwards every GUI pass to the Reporter component on the same GameObject, which Awake looks up
 * once.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {
    private Reporter reporter;

    // Use this for initialization
    void Awake () {
        reporter = gameObject.GetComponent<Reporter> ();
    }

    void OnGUI () {
        reporter.OnGUIDraw ();
    }
}
