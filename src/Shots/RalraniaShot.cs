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
    private Action _onTap;

    public bool hasCurrentBubble
    {
        get { return this.Bubble && this.Bubble.activeSelf; }
    }

    protected virtual void Awake()
    {
        if (!this.Bubble)
        {
            return;
        }
        // The bubble's parts are gathered under it so that hiding it hides them.
        foreach (Component part in new Component[] { this.BubbleCharacter, this.BubbleText, this.BubbleButton })
        {
            part.transform.SetParent(this.Bubble.transform, false);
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
