using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The connection error popup; one at a time, closed by its OK button.
/// </summary>
public static class ConnectionError
{
    private static GameObject _popup;

    public static void Show()
    {
        if (_popup)
        {
            return;
        }
        _popup = new GameObject("ConnectionError");
        var message = new GameObject("Message").AddComponent<Text>();
        message.text = "Connection error: please check your network connection.";
        message.transform.SetParent(_popup.transform, false);
        var okButton = new GameObject("OkButton").AddComponent<Button>();
        okButton.transform.SetParent(_popup.transform, false);
        okButton.onClick.AddListener(() => Object.Destroy(_popup));
    }
}
