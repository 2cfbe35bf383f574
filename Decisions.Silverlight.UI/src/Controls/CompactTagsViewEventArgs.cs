using System;
using System.Linq;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>
    /// Carries the tags before and after a change; the added and removed lists are worked out on
    /// each read, not stored.
    /// </summary>
    public sealed class CompactTagsViewEventArgs : EventArgs
    {

        /// <summary>
        /// Gets a copy of the tags before they were changed.
        /// </summary>
        public string[] OldTags { get; private set; }

        /// <summary>
        /// Gets the current tags.
        /// </summary>
        public string[] NewTags { get; private set; }

        internal CompactTagsViewEventArgs(string[] oldTags, string[] newTags)
        {
            this.OldTags = oldTags;
            this.NewTags = newTags;
        }

        /// <summary>
        /// Gets the tags that were removed.
        /// </summary>
        public string[] RemovedTags
        {
            get
            {
                // Null on either side counts as empty and null entries are skipped; matching
                // ignores case, so renaming "Red" to "red" is neither a removal nor an addition.
                return (OldTags ?? new string[] { })
                    .Where(o => o != null && !(NewTags ?? new string[] { }).Contains(o, StringComparer.OrdinalIgnoreCase))
                    .ToArray();
            }
        }

        /// <summary>
        /// Gets the tags that were added.
        /// </summary>
        public string[] AddedTags
        {
            get
            {
                // Mirror of RemovedTags: with OldTags {"A"} and NewTags {"a","B"}, only "B" is
                // reported as added.
                return (NewTags ?? new string[] { })
                    .Where(n => n != null && !(OldTags ?? new string[] { }).Contains(n, StringComparer.OrdinalIgnoreCase))
                    .ToArray();
            }
        }

    }
}
