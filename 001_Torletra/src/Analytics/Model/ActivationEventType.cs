namespace Torletra.Analytics.Model
{
    /// <summary>
    /// The activation event type. 
    /// For example, if the event type is email_read, 
    /// the request is sent when the user opens an email.
    /// </summary>
    public enum ActivationEventType
    {
        /// <summary>
        /// The lower snake case names read like wire values. Renaming one would change what a
        /// string serializer writes for that event.
        /// </summary>
        email_read,
        email_compose_new,
        email_compose_reply,
        email_compose_forward,
        popup_modal,
        internal_restart,

        // The add-in's names: new events, and other names for the values above.
        InitialActivation,
        SecondaryActivation,
        ContextualAuthorization,
        Explorer,
        Auth_Application_Started
    }
}
