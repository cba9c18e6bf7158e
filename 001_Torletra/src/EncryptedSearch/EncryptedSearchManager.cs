using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using HtmlAgilityPack;

namespace Torletra.EncryptedSearch
{
    /// <summary>
    /// Turns a search phrase into the account's search tokens: each word of the phrase, in lower
    /// case, keyed with the search key (HMAC-SHA256, hex). An encrypted mail carries the same
    /// tokens of its words in plain text, so Outlook's own search finds it by them.
    /// </summary>
    public class EncryptedSearchManager : IEncryptedSearchProvider
    {
        public static EncryptedSearchManager Instance { get; } = new EncryptedSearchManager();

        private readonly ITokenizer _tokenizer = new RegexWordTokenizerWithSyntax();

        /// <summary>The tokens of all the phrase's words, joined with AND; empty when it has none.</summary>
        public string GenerateSearchQuery(string searchPhrase, byte[] searchKey)
        {
            return string.Join(" AND ", tokens(searchPhrase, searchKey));
        }

        /// <summary>The tokens of the words of the body's text (not its tags, scripts or styles).</summary>
        public IEnumerable<string> GenerateSearchTokens(string htmlBody, byte[] searchKey)
        {
            var document = new HtmlDocument();
            document.LoadHtml(htmlBody ?? string.Empty);
            var texts = document.DocumentNode.SelectNodes("//text()[not(ancestor::script or ancestor::style)]")?.Select(t => WebUtility.HtmlDecode(t.InnerText));
            return tokens(string.Join(" ", texts ?? Enumerable.Empty<string>()), searchKey);
        }

        public string GenerateSearchTokensFormatted(string htmlBody, byte[] searchKey)
        {
            return string.Join(";", GenerateSearchTokens(htmlBody, searchKey));
        }

        private IList<string> tokens(string text, byte[] searchKey)
        {
            using (var hmac = new HMACSHA256(searchKey))
            {
                return _tokenizer.Tokenize(text)
                    .Select(word => hmac.ComputeHash(Encoding.UTF8.GetBytes(word.ToLowerInvariant())))
                    .Select(hash => string.Concat(hash.Select(b => b.ToString("x2"))))
                    .Distinct()
                    .ToList();
            }
        }
    }
}
