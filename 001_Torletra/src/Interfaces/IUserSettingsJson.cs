using Torletra.Json.Outlook;

namespace Torletra.Interfaces
{
    /// <summary>
    /// Joins the user id and settings contracts with the raw settings JSON.
    /// </summary>
    public interface IUserSettingsJson : IUserId, IUserSettings
    {
        string Json { get; set; }
    }
}
