/*
 * Delegate for a callback that receives one value of type T.
 */
namespace NightTools.Save
{
    public delegate void SaveCallback<T>(T data);
}
