using Torletra.Json.Outlook;

namespace Torletra.Interfaces
{
    /// <summary>
    /// Holds the sending account's settings. IUserSettingsJson and IValidateEmailAuthorization both
    /// inherit it.
    /// </summary>
    public interface IUserSettings
    {
        /// <summary>
        /// Gets or sets the sender user setting.
        /// </summary>
        /// <value>
        /// The sender user setting.
        /// </value>
        UserSettingsOutlook SenderUserSetting { get; set; }
    }
}
