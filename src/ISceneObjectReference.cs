using UnityEngine;

/// <summary>
/// An interface for an object that can be stored through the Scene Storage and
/// Recovery system.
/// 
/// This should be added to any MonoBehaviours that can have a serialized reference
/// to a unity scene object that isn't a transform.
/// </summary>
public interface ISceneObjectReference
{
    // functions
    /// <summary>
    /// This function retrieves the reference to an object that corresponds to 
    /// the provided id.
    /// </summary>
    Object GetObjectReference(int id);

    /// <summary>
    /// This function adds an object to the list of tracked objects and gets an 
    /// identifier that can be used to later retrieve the object.
    /// </summary>
    int AddObjectReference(Object obj);

    /// <summary>
    /// This function removes an object from the tracked object list.
    /// </summary>
    bool RemoveObjectReference(Object obj);

    /// <summary>
    /// This function removes an object from the tracked object list.
    /// </summary>
    bool RemoveObjectReference(int id);
}
