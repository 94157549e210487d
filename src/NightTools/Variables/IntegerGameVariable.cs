/*
 * An integer game variable known by name; only the name is kept.
 */
namespace NightTools.Variables
{
    public class IntegerGameVariable
    {
        public string name;
    }
}
