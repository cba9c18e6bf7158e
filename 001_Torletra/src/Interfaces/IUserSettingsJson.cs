using Torletra.Json.Outlook;

namespace Torletra.Interfaces
{
    /// <summary>
    /// Interface for passing user settings for multiple accounts
    /// Joins the user id and settings contracts with the raw settings JSON.
    /// </summary>
    public interface IUserSettingsJson : IUserId, IUserSettings
    {
        /// <summary>
        /// Raw JSON text kept alongside SenderUserSetting for the same UserId.
        /// </summary>
        string Json { get; set; }
    }
}
