/*
 * Tickets a chapter's first play costs; GetTicketsRequiredToStartChapter charges it only for
 * chapters neither unlocked nor passed.
 */
using System;

namespace Ralrania.DataInterface
{
    [Serializable]
    public class RalraniaChapterPrice
    {
        public uint FirstPlayTicketPrice;
    }
}
