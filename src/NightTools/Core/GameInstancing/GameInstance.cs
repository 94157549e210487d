using NightTools.Variables;

namespace NightTools.Core.GameInstancing
{
    /// <summary>
    /// One played chapter; the newest instance is the current one.
    /// </summary>
    public class GameInstance
    {
        public static GameInstance current { get; protected set; }

        public GameVariableStore variables { get; private set; }

        public GameInstance()
        {
            this.variables = new GameVariableStore();
            current = this;
        }
    }
}
