/*
 * Holds a BlockInput flag for the scene, reached through Instance.
 */
using UnityEngine;

public class EnvironmentInputBlocker : MonoBehaviour
{
    static EnvironmentInputBlocker _instance;

    public bool BlockInput;

    // The scene's blocker, made when there is none.
    public static EnvironmentInputBlocker Instance
    {
        get
        {
            // Unity's check is also true for a destroyed blocker, so the scene is searched again
            // and, if needed, a new object made.
            if (!_instance)
            {
                _instance = FindObjectOfType<EnvironmentInputBlocker>();
            }
            if (!_instance)
            {
                _instance = new GameObject("EnvironmentInputBlocker").AddComponent<EnvironmentInputBlocker>();
            }
            return _instance;
        }
    }
}
