/*
 * A boolean game variable known by name; only the name is kept.
 */
namespace NightTools.Variables
{
    public class BooleanGameVariable
    {
        public string name;
    }
}
