/*
 * Option text IDs of one choice, in the order NightDraftChoice.GenerateChoice copies them.
 */
using System.Collections.Generic;

namespace NightTools.NightDraft.Interactive
{
    public class InteractiveChoice
    {
        public List<string> options = new List<string>();
    }
}
