/*
 * The last Letterbox to wake becomes main and starts with both bars hidden; Enable shows or hides
 * both together.
 */
using UnityEngine;

public class Letterbox : MonoBehaviour
{
    public static Letterbox main { get; private set; }

    public GameObject TopBar;
    public GameObject BottomBar;

    public bool IsEnabled { get; private set; }

    void Awake()
    {
        main = this;
        Enable(false);
    }

    public void Enable(bool enable)
    {
        IsEnabled = enable;
        TopBar.SetActive(enable);
        BottomBar.SetActive(enable);
    }
}
