using UnityEngine;

/// <summary>
/// An action offered in the environment; every one is hidden when the environment is shown.
/// </summary>
public class EnvironmentAction : MonoBehaviour
{
    public static void HideAll()
    {
        foreach (EnvironmentAction action in FindObjectsOfType<EnvironmentAction>())
        {
            action.gameObject.SetActive(false);
        }
    }
}
