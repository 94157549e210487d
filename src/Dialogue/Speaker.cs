/*
 * Shows one dialogue line at a time in LineText and clears it after the line's duration plus a
 * delay; StopDialog clears it at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a character's dialogue lines, each for its duration.
/// </summary>
public class Speaker : MonoBehaviour
{
    public string character;
    public Text LineText;

    int _lineID;

    public bool isPlaying { get; private set; }

    void Awake()
    {
        if (LineText == null)
        {
            LineText = gameObject.AddComponent<Text>();
        }
    }

    public void PlayDialog(DialogueLine line, float delay)
    {
        // Every play and stop bumps _lineID, so a timer left from an earlier line leaves the
        // current text alone: play A (id 1), then B (id 2), and A's timer sees 1 != 2.
        int id = ++_lineID;
        isPlaying = true;
        LineText.text = line.text;
        StartCoroutine(EndAfter(id, line.duration + delay));
    }

    IEnumerator EndAfter(int id, float time)
    {
        yield return new WaitForSeconds(time);
        if (id == _lineID)
        {
            StopDialog();
        }
    }

    public void StopDialog()
    {
        _lineID++;
        isPlaying = false;
        LineText.text = "";
    }
}
