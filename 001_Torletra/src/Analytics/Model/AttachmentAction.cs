using System;

namespace Torletra.Analytics.Model
{
    /// <summary>
    /// Action that is preformed on Attachments
    /// </summary>
    public enum AttachmentAction
    {
        /// <summary>
        /// Members carry the implicit values 0 to 3, so reordering them changes any stored numbers.
        /// </summary>
        Pressed,
        Downloaded,
        Added,
        Removed,

        // The add-in's names: new events, and other names for the values above.
        Encrypted,
        Download = Downloaded,
        Open
    }
}
