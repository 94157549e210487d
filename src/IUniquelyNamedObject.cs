/// <summary>
/// Requires implementers to expose a read-only uniqueName and a Register method.
/// </summary>
public interface IUniquelyNamedObject
{
    string uniqueName { get; }
    void Register();
}
