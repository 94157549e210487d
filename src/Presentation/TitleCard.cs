/*
 * Shows a chapter reference and a title in two text fields, both set together by SetTextFields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleCard : MonoBehaviour
{
    public Text ReferenceText;
    public Text TitleText;

    public void SetTextFields(string reference, string title)
    {
        ReferenceText.text = reference;
        TitleText.text = title;
    }
}
