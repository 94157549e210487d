/*
 * A field-only Unity property attribute marking scene references; it carries no data.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class SceneReferenceAttribute : PropertyAttribute {
    
    public SceneReferenceAttribute() {}
}
