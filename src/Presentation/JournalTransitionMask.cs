using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The mask that covers the scene while the journal is shown.
/// </summary>
public class JournalTransitionMask : MonoBehaviour
{
    public float duration = 0.3f;

    public void Show(Action onComplete)
    {
        StartCoroutine(Animate(onComplete));
    }

    public void ShowImmediate()
    {
    }

    public void Hide(Action onComplete)
    {
        StartCoroutine(Animate(onComplete));
    }

    IEnumerator Animate(Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        onComplete();
    }
}
