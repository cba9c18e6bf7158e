namespace Torletra.Analytics.Model
{
    /// <summary>
    /// The type of Smart Send Secure Event
    /// 
    /// Processed - auto encrypt flow completed
    /// SentSecure - message sent as secure
    /// SentUnsecure - message sent as unsecure
    /// AutoEncrypt - auto encrypt is the reason for sending
    /// CancelSend - sending the message was cancelled
    /// SecureModeOn - secure mode is the reason the message was sent
    /// </summary>
    public enum SmartSendSecureEventType
    {
        /// <summary>
        /// Processed is 0 and is the default. AutoEncrypt and SecureModeOn record why the message
        /// was sent, which is separate from the SentSecure and SentUnsecure outcomes.
        /// </summary>
        Processed,
        SentSecure,
        SentUnsecure,
        AutoEncrypt,
        CancelSend,
        SecureModeOn,

        // The add-in's names for the same events.
        SecurePromptSend = SentSecure,
        NonSecurePromptSend = SentUnsecure,
        SendCanceled = CancelSend
    }
}
