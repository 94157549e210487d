/*
 * Shows a hint by setting the text and activating the Text's object; it starts hidden from Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentHintMessage : MonoBehaviour
{
    public Text Text;

    void Awake()
    {
        Hide();
    }

    public void Show(string hint)
    {
        Text.text = hint;
        Text.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Text.gameObject.SetActive(false);
    }
}
