/*
 * Character and text of one draft line, both plain strings.
 */
namespace NightTools.NightDraft
{
    public class NightDraftLineData
    {
        public string character, text;
    }
}
