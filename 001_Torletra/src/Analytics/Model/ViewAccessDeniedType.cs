namespace Torletra.Analytics.Model
{
    /// <summary>
    /// Reason for access denied
    //  expired: Expired secure content
    //  deactivated: Cancelled distribution
    //  unauthorized: Unauthorized Torletra Account
    //  ActivationExpired: Expired Torletra Account
    //  ActivationRequired: Unactivated Torletra Account
    //  TwoFactorRequired: Pending two factor authentication
    /// </summary>
    public enum ViewAccessDeniedType
    {
        /// <summary>
        /// The names are lower camel case, such as activationExpired and twoFactorRequired. Keep
        /// them exactly as they are if they are matched or written out as text.
        /// </summary>
        expired,
        deactivated,
        unauthorized,
        activationExpired,
        activationRequired,
        twoFactorRequired
    }
}
