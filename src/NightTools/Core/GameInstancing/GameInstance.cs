using NightTools.Variables;

namespace NightTools.Core.GameInstancing
{
    /// <summary>
    /// One played chapter, on the variables it is handed; the newest instance is the current one.
    /// </summary>
    public class GameInstance
    {
        public static GameInstance current { get; protected set; }

        public GameVariableStore variables { get; private set; }

        public GameInstance(GameVariableStore variables)
        {
            this.variables = variables;
            current = this;
        }
    }
}
