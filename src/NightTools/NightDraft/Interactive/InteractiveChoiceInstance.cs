/*
 * Holds a pick: selectedIndex stays -1 and wasSelected false until Select stores the given index.
 */
namespace NightTools.NightDraft.Interactive
{
    public class InteractiveChoiceInstance
    {
        public bool wasSelected;
        public int selectedIndex = -1;

        public void Select(int index)
        {
            this.selectedIndex = index;
            this.wasSelected = true;
        }
    }
}
