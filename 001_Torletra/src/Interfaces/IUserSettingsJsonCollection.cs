using System.Collections.Generic;

namespace Torletra.Interfaces
{
    /// <summary>
    /// Provides a list of user id and associate
    /// user settings json mapping.
    /// </summary>
    public interface IUserSettingsJsonCollection
    {
        /// <summary>
        /// Gets the user settings json collection.
        /// </summary>
        /// <returns></returns>
        IList<IUserSettingsJson> UserSettingsJsonCollection { get; set; }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userSettingsJson">The user settings json.</param>
        void AddItem(string userId, string userSettingsJson);
    }
}
