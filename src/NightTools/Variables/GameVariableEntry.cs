/*
 * One entry of a GameVariableBank: its id and the name GetEntryByName matches.
 */
namespace NightTools.Variables
{
    public class GameVariableEntry
    {
        public string id;
        public string name;
    }
}
