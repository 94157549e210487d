/*
 * A shot shows one line at a time in its speech bubble and keeps a single pending callback. The
 * bubble button fires that callback once and then forgets it. Awake wires the button and hides the
 * bubble, so ShowLine relies on Bubble and its texts being set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One camera shot; its speech bubble shows a line until the bubble is tapped.
/// </summary>
public class RalraniaShot : MonoBehaviour
{
    public GameObject Bubble;
    public Text BubbleCharacter;
    public Text BubbleText;
    public Button BubbleButton;
    public SpriteRenderer Background;
    public GameObject Fog;
    /// <summary>
    /// Cleared before it is invoked, so a second tap does nothing. A ShowLine called from inside
    /// the callback keeps its new callback.
    /// </summary>
    private Action _onTap;

    public bool hasCurrentBubble
    {
        get { return this.Bubble && this.Bubble.activeSelf; }
    }

    protected virtual void Awake()
    {
        if (!this.Bubble)
        {
            // Without a bubble the button is never wired, so no tap can complete a line.
            return;
        }
        this.BubbleButton.onClick.AddListener(this.OnBubbleTapped);
        this.Bubble.SetActive(false);
    }

    public void ShowLine(string character, string text, Action onTap)
    {
        this._onTap = onTap;
        this.BubbleCharacter.text = character;
        this.BubbleText.text = text;
        this.Bubble.SetActive(true);
        ThoughtBubble.Spawn();
    }

    public void HideCurrentBubble()
    {
        if (this.Bubble)
        {
            this.Bubble.SetActive(false);
        }
    }

    private void OnBubbleTapped()
    {
        var onTap = this._onTap;
        this._onTap = null;
        if (onTap != null)
        {
            onTap();
        }
    }
}
