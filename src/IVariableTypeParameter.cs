using System;

/// <summary>
/// This interface is used by the PlayMaker FsmObjectVariableFactory to create
/// PlayMaker variables using objects that implement this interface.
/// </summary>
public interface IVariableTypeParameter
{
    // functions
    void InitializeType(Type sType);
}
