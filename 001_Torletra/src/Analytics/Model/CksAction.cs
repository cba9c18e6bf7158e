using System;

namespace Torletra.Analytics.Model
{
    /// <summary>
    /// Action that the customer can perform on the CKS popup.
    /// </summary>
    public enum CksAction
    {
        /// <summary>
        /// The implicit values are 0 and 1. Add new actions at the end to keep the existing
        /// numbers.
        /// </summary>
        ToolTipShown,
        LearnMoreLinkClicked
    }
}
