/*
 * An achievement from the episode list JSON: id, description and whether it is hidden.
 */
using System;

namespace Ralrania.DataInterface
{
    [Serializable]
    public class RalraniaAchievement
    {
        public string id;
        public string Description;
        public bool IsHidden;
    }
}
