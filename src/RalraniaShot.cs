/*
 * Declares enums describing a shot's animation, transition style and transition state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum RalraniaShotAnimationType { Default, ZoomIn, ZoomOut, ZoomInFocus, PanLeft, PanRight, PanDown, PanUp, CameraShakeLR, CameraShakeUD}
public enum RalraniaShotTransitionType { Cut, Fade, Crossfade, Slide, Journal}
/// <summary>
/// None, listed first, is the zero default.
/// </summary>
public enum RalraniaShotTransitionState { None, ShowingShot, Transitioning}
