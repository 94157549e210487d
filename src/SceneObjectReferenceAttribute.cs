/*
 * A field-only Unity property attribute marking scene object references; it carries no data.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class SceneObjectReferenceAttribute : PropertyAttribute {
    
    public SceneObjectReferenceAttribute() {}
}
