using NightTools.NightDraft;
using NightTools.Progression;
using UnityEngine;

/// <summary>
/// Plays its draft; the endpoint reached is the scene's exit point.
/// </summary>
public class RalraniaNightDraftPlayerBehaviour : MonoBehaviour
{
    public NightDraft draft;

    private void Start()
    {
        this.Run();
    }

    public void Run()
    {
        new RalraniaNightDraftPlayer(this.draft, null, this.OnEnd).Play();
    }

    private void OnEnd(string endpoint)
    {
        FindObjectOfType<ProgressBehaviour>().TriggerExitPoint(endpoint);
    }
}
