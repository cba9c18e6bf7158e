using System.Collections.Generic;
using Torletra.Json.Outlook;
using Torletra.Services.AccountService;

namespace Torletra.Interfaces
{
	/// <summary>
	/// Extends IUserSettingsCollection, so implementers carry both UserSettingsCollection and
	/// CurrentUserSettingsCollection, along with SMTP address bundles and authentication states.
	/// Nothing here ties these lists together by index.
	/// </summary>
	public interface IEmailAuthorizations : IUserSettingsCollection {
		/// <summary>
		/// Gets or sets the current user settings collection.
		/// </summary>
		/// <value>
		/// The current user settings collection.
		/// </value>
		IList<UserSettingsOutlook> CurrentUserSettingsCollection { get; set; }

		/// <summary>
		/// Gets or sets the smtp addresses.
		/// </summary>
		/// <value>
		/// The smtp addresses.
		/// </value>
		IList<SmtpAddressBundle> SmtpAddresses { get; set; }

		/// <summary>
		/// Gets or sets the email authentication states.
		/// </summary>
		/// <value>
		/// The email authentication states.
		/// </value>
		IList<EmailAuthState> EmailAuthStates { get; set; }
	}
}
