using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shots of a chapter: prefabs and Resources ids are instantiated once, inactive, and one shot shows at a time.
/// </summary>
public class RalraniaShotManager
{
    private readonly Dictionary<object, RalraniaShot> _shots = new Dictionary<object, RalraniaShot>();
    internal readonly List<GameObject> made = new List<GameObject>();

    public RalraniaShot currentShot { get; private set; }

    public RalraniaShot Get(string shotID)
    {
        RalraniaShot shot;
        if (!this._shots.TryGetValue(shotID, out shot))
        {
            var prefab = Resources.Load(shotID) as GameObject;
            this._shots[shotID] = shot = prefab ? this.Make(prefab) : null;
        }
        return shot;
    }

    /// <summary>An active scene shot itself; a prefab's instance.</summary>
    public RalraniaShot Get(RalraniaShot prefab)
    {
        RalraniaShot shot = prefab;
        if (prefab && !this._shots.TryGetValue(prefab, out shot))
        {
            bool inScene = Array.IndexOf(GameObject.FindObjectsOfType<RalraniaShot>(), prefab) >= 0;
            this._shots[prefab] = shot = inScene ? prefab : this.Make(prefab.gameObject);
        }
        return shot;
    }

    private RalraniaShot Make(GameObject prefab)
    {
        var instance = GameObject.Instantiate(prefab);
        instance.SetActive(false);
        this.made.Add(instance);
        var shot = instance.GetComponent<RalraniaShot>();
        this._shots[shot] = shot;
        return shot;
    }

    public RalraniaShot GetTitleCard()
    {
        return this.Get("TitleCard");
    }

    /// <summary>Hides the current shot and shows the given one (null: none).</summary>
    public void Show(RalraniaShot prefab)
    {
        var shot = this.Get(prefab);
        if (this.currentShot && this.currentShot != shot)
        {
            this.currentShot.HideCurrentBubble();
            this.currentShot.gameObject.SetActive(false);
        }
        if (shot)
        {
            shot.gameObject.SetActive(true);
        }
        this.currentShot = shot;
    }
}
