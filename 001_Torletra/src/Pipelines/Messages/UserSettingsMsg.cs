/*
 * Carries the sending account's settings together with the list of all accounts' settings. The
 * list starts empty rather than null, so steps can add to it directly.
 */
using System.Collections.Generic;
using Torletra.Interfaces;
using Torletra.Json.Outlook;

namespace Torletra.Pipelines.Messages
{
    /// <summary>The accounts' settings that are loaded or saved.</summary>
    public class UserSettingsMsg : IUserSettings, IUserSettingsCollection
    {
        public UserSettingsOutlook SenderUserSetting { get; set; }
        public IList<UserSettingsOutlook> UserSettingsCollection { get; set; } = new List<UserSettingsOutlook>();
    }
}
