using UnityEngine;

/// <summary>
/// An object in the environment the player can tap; it glints every glintInterval seconds.
/// </summary>
public class Tapable : MonoBehaviour
{
    public float glintInterval = 4f;
    public bool IsActive = true;

    // Seconds since the last glint.
    public float GlintTime { get; private set; }

    void Update()
    {
        GlintTime += Time.deltaTime;
        if (GlintTime >= glintInterval)
        {
            GlintTime = 0f;
        }
    }

    public void RestartGlintTiming()
    {
        GlintTime = 0f;
    }

    public void ActivateTapable()
    {
        IsActive = true;
        RestartGlintTiming();
    }

    public void DeactivateTapable()
    {
        IsActive = false;
    }
}
