/*
 * A named list of variable entries; GetEntryByName returns the first entry with that name, or null
 * when none matches.
 */
using System.Collections.Generic;

namespace NightTools.Variables
{
    public class GameVariableBank
    {
        public string name;
        public List<GameVariableEntry> entries = new List<GameVariableEntry>();

        public GameVariableEntry GetEntryByName(string name)
        {
            return this.entries.Find(entry => entry.name == name);
        }
    }
}
