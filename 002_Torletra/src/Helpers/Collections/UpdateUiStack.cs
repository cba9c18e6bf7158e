/*
 * Keeps pending explorer-form UI messages in a concurrent last-in-first-out stack, and lets
 * callers check whether a given message or entry ID is the newest one without popping it.
 */
using System.Collections.Concurrent;
using Torletra.Forms;

namespace Torletra.Helpers.Collections
{
    public class UpdateUiStack : ConcurrentStack<olExplorerFormMsg>
    {
        public bool IsItemOnTop(olExplorerFormMsg msg)
        {
            if (TryPeek(out var providedMessage))
            {
                return msg == providedMessage;
            }

            return false;
        }

        public bool IsEntryIdOnTop(string entryId)
        {
            if (!string.IsNullOrEmpty(entryId) && TryPeek(out var providedMessage))
            {
                // Entry IDs match with ordinal rules and ignore case, so "AB12" matches "ab12". A
                // null or empty ID on either side gives false, and so does an empty stack.
                return !string.IsNullOrEmpty(providedMessage?.EntryId) && string.Compare(entryId, providedMessage.EntryId, System.StringComparison.OrdinalIgnoreCase) == 0;
            }

            return false;
        }
    }
}
