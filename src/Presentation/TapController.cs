using UnityEngine;

/// <summary>
/// Takes the taps on the environment camera's view.
/// </summary>
public class TapController : MonoBehaviour
{
}
