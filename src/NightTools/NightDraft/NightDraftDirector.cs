/*
 * Empty class taken by the NightDraftBasePlayer constructor.
 */
namespace NightTools.NightDraft
{
    public class NightDraftDirector
    {
    }
}
