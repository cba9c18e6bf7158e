using System;

namespace Torletra.Forms.Wpf.Activation
{
    /// <summary>The outcome of an authorization step for one e-mail address.</summary>
    public class StepCompletedEventArgs : EventArgs
    {
        public string EmailAddress { get; set; }

        /// <summary>The app id bundle the service returned, as JSON.</summary>
        public string AppIdBundle { get; set; }

        public string AppId { get; set; }

        public string ErrorReason { get; set; }

        public string ErrorDetails { get; set; }

        public bool HasError => !string.IsNullOrEmpty(ErrorReason);
    }
}
