/*
 * Exposes a settable list of UserSettingsOutlook, which IEmailAuthorizations extends.
 */
using System.Collections.Generic;
using Torletra.Json.Outlook;

namespace Torletra.Interfaces
{
    public interface IUserSettingsCollection
    {
        IList<UserSettingsOutlook> UserSettingsCollection { get; set; }
    }
}
