using System.Collections.Generic;

namespace NightTools.Variables
{
    /// <summary>
    /// The values of the game's variables, keyed by bank and entry id; the save keeps them. A flag is stored as 1 or 0.
    /// </summary>
    public class GameVariableStore
    {
        public Dictionary<string, int> numbers = new Dictionary<string, int>();

        public bool GetState(GameVariableBank bank, string variableID)
        {
            return this.GetNumber(bank, variableID) != 0;
        }

        public void SetState(GameVariableBank bank, string variableID, bool state)
        {
            this.SetNumber(bank, variableID, state ? 1 : 0);
        }

        public int GetNumber(GameVariableBank bank, string variableID)
        {
            int value;
            this.numbers.TryGetValue(bank.name + "." + variableID, out value);
            return value;
        }

        public void SetNumber(GameVariableBank bank, string variableID, int value)
        {
            this.numbers[bank.name + "." + variableID] = value;
        }
    }
}
