using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Torletra.EncryptedSearch
{
    /// <summary>
    /// Turns a search phrase into the account's search tokens: each word of the phrase, in lower
    /// case, keyed with the search key (HMAC-SHA256, hex). An encrypted mail carries the same
    /// tokens of its words in plain text, so Outlook's own search finds it by them.
    /// </summary>
    public class EncryptedSearchManager
    {
        public static EncryptedSearchManager Instance { get; } = new EncryptedSearchManager();

        private readonly ITokenizer _tokenizer = new RegexWordTokenizerWithSyntax();

        /// <summary>The tokens of all the phrase's words, joined with AND; empty when it has none.</summary>
        public string GenerateSearchQuery(string searchPhrase, byte[] searchKey)
        {
            using (var hmac = new HMACSHA256(searchKey))
            {
                var tokens = _tokenizer.Tokenize(searchPhrase)
                    .Select(word => hmac.ComputeHash(Encoding.UTF8.GetBytes(word.ToLowerInvariant())))
                    .Select(hash => string.Concat(hash.Select(b => b.ToString("x2"))))
                    .Distinct();
                return string.Join(" AND ", tokens);
            }
        }
    }
}
