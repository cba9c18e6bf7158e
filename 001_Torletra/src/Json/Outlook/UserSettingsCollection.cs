using System;
using System.Collections.Generic;
using System.Linq;

namespace Torletra.Json.Outlook
{
    /// <summary>The settings of every account of this profile.</summary>
    public class UserSettingsCollection : List<UserSettingsOutlook>
    {
        public UserSettingsCollection()
        {
        }

        public UserSettingsCollection(IEnumerable<UserSettingsOutlook> userSettings) : base(userSettings ?? Enumerable.Empty<UserSettingsOutlook>())
        {
        }

        /// <summary>The settings whose user id is the given address, or, when asked, that have it as an alias.</summary>
        public UserSettingsOutlook GetUserSettings(string userId, bool includeAliases = false)
        {
            if (string.IsNullOrEmpty(userId)) return null;
            return this.FirstOrDefault(u => string.Equals(u?.UserId, userId, StringComparison.OrdinalIgnoreCase))
                   ?? (includeAliases ? this.FirstOrDefault(u => u?.HasAlias(userId) == true) : null);
        }
    }
}
