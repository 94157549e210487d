using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The mask that covers the scene while the journal is shown.
/// </summary>
public class JournalTransitionMask : MonoBehaviour
{
    public float duration = 0.3f;

    public bool IsShown { get; private set; }

    public void Show(Action onComplete)
    {
        StartCoroutine(Animate(true, onComplete));
    }

    public void ShowImmediate()
    {
        IsShown = true;
    }

    public void Hide(Action onComplete)
    {
        StartCoroutine(Animate(false, onComplete));
    }

    IEnumerator Animate(bool show, Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        IsShown = show;
        onComplete();
    }
}
