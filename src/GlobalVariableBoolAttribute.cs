using UnityEngine;

/// <summary>
/// Marks a string field that names a global flag, for the inspector's flag picker.
/// </summary>
public class GlobalVariableBoolAttribute : PropertyAttribute
{
}
