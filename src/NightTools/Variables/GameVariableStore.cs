using System.Collections.Generic;

namespace NightTools.Variables
{
    /// <summary>
    /// The values of a game instance's variables, keyed by bank and entry id. A flag is stored as 1 or 0.
    /// </summary>
    public class GameVariableStore
    {
        private readonly Dictionary<string, int> _numbers = new Dictionary<string, int>();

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
            this._numbers.TryGetValue(bank.name + "." + variableID, out value);
            return value;
        }

        public void SetNumber(GameVariableBank bank, string variableID, int value)
        {
            this._numbers[bank.name + "." + variableID] = value;
        }
    }
}
