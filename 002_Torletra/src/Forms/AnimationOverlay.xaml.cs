namespace Torletra.Forms
{
    /// <summary>
    /// The type of animation that will be shown to the user
    /// </summary>
    public enum TorletraAnimationDisplayType
    {
        /// <summary>
        /// Picks the animation shown to the user.
        /// </summary>
        Encrypting,
        Decrypting,
        AutoEncrypting,
        Overlay,

        // The module's names for the same animations.
        TorletraLogoEncrypting = Encrypting,
        TorletraLogoAutoEncryptingFromDlpRule = AutoEncrypting,
        TorletraLogoHolding = Overlay
    }
}
