using System;
using System.Collections;
using NightTools.Core;
using UnityEngine;

/// <summary>
/// The mask that covers the scene while the journal is shown.
/// </summary>
public class JournalTransitionMask : MonoBehaviour
{
    public float duration = 0.3f;

    public void Show(Action onComplete)
    {
        gameObject.SetActive(true);
        StartCoroutine(Animate(onComplete));
    }

    public void ShowImmediate()
    {
        gameObject.SetActive(true);
    }

    public void Hide(Action onComplete)
    {
        // The wait runs on the game's host, so a mask that is already hidden still calls back.
        AsyncHelper.StartCoroutine(Animate(() => { gameObject.SetActive(false); onComplete(); }), "game");
    }

    IEnumerator Animate(Action onComplete)
    {
        yield return new WaitForSeconds(duration);
        onComplete();
    }
}
