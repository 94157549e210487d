/*
 * Drives the Animator's MouthOpen parameter from the current sample magnitude. The magnitude is
 * mapped between the closed and open percentages, and the value eases toward that target each
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SampleAnalyzer))]
public class TalkingMouth : MonoBehaviour {
    public float closedPercent = 0.1f;
    public float openPercent = 0.5f;
    public float debug = 0f;

    private float _curT;
    private Animator _anim;
    private SampleAnalyzer _analyzer;

    private void Awake() {
        _curT = closedPercent;
        _anim = GetComponent<Animator>();
        _analyzer = GetComponent<SampleAnalyzer>();
    }

    private void Update() {
        float mag = _analyzer.GetCurrentMagnitude();
        float targetT = Mathf.Lerp(closedPercent, openPercent, mag);
        // A positive debug value replaces the analyzed target, so the mouth eases to that fixed
        // openness.
        if(debug > 0) {
            _curT = Mathf.Lerp(_curT, debug, Time.deltaTime * 10);
        } else {
            _curT = Mathf.Lerp(_curT, targetT, Time.deltaTime * 10);
        }
        _anim.SetFloat("MouthOpen", _curT);
    }
}
