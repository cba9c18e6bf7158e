using System.Collections.Generic;

namespace Torletra.EncryptedSearch
{
    /// <summary>
    /// Serviceable interface for tokenizing strings of text into a list of searchable strings.
    /// </summary>
    public interface ITokenizer
    {
        /// <summary>
        /// Splits the text into tokenized blobs of text for encrypted search.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <returns>list of tokens</returns>
        IEnumerable<string> Tokenize(string text);
    }
}
