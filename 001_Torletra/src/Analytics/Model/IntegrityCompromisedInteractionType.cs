namespace Torletra.Analytics.Model
{
    public enum IntegrityCompromisedInteractionType
    {
        /// <summary>
        /// INITIAL is 0, so it is the default for an interaction type that was never set.
        /// </summary>
        INITIAL,
        CHAINED,

        // The add-in's names: new events, and other names for the values above.
        Tdo = INITIAL,
        TdoInChain = CHAINED
    }
}
