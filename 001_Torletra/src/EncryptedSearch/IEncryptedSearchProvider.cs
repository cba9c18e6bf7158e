using System.Collections.Generic;

namespace Torletra.EncryptedSearch
{
    /// <summary>
    /// Equatable serviceable for calculating search tokens 
    /// to discover message history containing keyword searches.
    /// </summary>
    public interface IEncryptedSearchProvider
    {
        /// <summary>
        /// Generates the search tokens for a given body of text.
        /// Search tokens are compared against search tokens to notify the user of a previously seen email.
        /// </summary>
        /// <param name="htmlBody">The text.</param>
        /// <param name="searchKey">The search key.</param>
        /// <returns>list of tokens</returns>
        IEnumerable<string> GenerateSearchTokens(string htmlBody, byte[] searchKey);

        /// <summary>
        /// Generates the search tokens formatted.
        /// </summary>
        /// <param name="htmlBody">The HTML body.</param>
        /// <param name="searchKey">The search key.</param>
        /// <returns>semi-colon delimited string of search tokens</returns>
        string GenerateSearchTokensFormatted(string htmlBody, byte[] searchKey);
    }
}
