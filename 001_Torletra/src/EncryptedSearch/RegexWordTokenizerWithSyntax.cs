/*
 * Splits text into word tokens for search, keeping parentheses inside tokens so "a (b) c" yields
 * "a", "(b)" and "c", while other punctuation such as hyphens splits words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Torletra.Util;

namespace Torletra.EncryptedSearch {

    public class RegexWordTokenizerWithSyntax : ITokenizer {

        /**
         * This character RANGE defines a word.
         */
        private static readonly Regex WordRegex = new Regex("[\\p{L}\\p{M}\\p{Nd}\\p{Nl}\\p{Pc}()]+", RegexOptions.Compiled);

        public virtual IEnumerable<string> Tokenize(string text) {
            text.ThrowIfNull("text");
            if (text.Length > 0) {
                // Composing to FormC makes a base letter plus combining mark and its precomposed
                // form produce the same token.
                text = text.Normalize(NormalizationForm.FormC);
                var matches = WordRegex.Matches(text);
                if (matches.Count > 0) {
                    return matches.Cast<Match>().Where(r => !string.IsNullOrEmpty(value: r.Value)).Select(x => x.Value);
                }
            }
            return Enumerable.Empty<string>();
        }

    } // end public class RegexWordTokenizerWithSyntax : ITokenizer {

}
