/*
 * A progress point known only by its id; ProgressionManager matches nodes by id, not by object.
 */
namespace NightTools.Progression
{
    public class ProgressNode
    {
        public string id;

        public ProgressNode(string id)
        {
            this.id = id;
        }
    }
}
