using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Torletra.Extensions
{
    public static class StringExtensions
    {
        private static readonly Regex EmailAddress = new Regex(@"^[^@\s""'<>()\[\],;:]+@[^@\s""'<>()\[\],;:]+\.[^@\s""'<>()\[\],;:.]+$", RegexOptions.Compiled);
        private static readonly Regex EmailAddressInText = new Regex(@"[^@\s""'<>()\[\],;:]+@[^@\s""'<>()\[\],;:]+\.[^@\s""'<>()\[\],;:.]+", RegexOptions.Compiled);

        /// <summary>True for one SMTP address, surrounding quotes and spaces allowed.</summary>
        public static bool IsEmailAddress(this string value)
        {
            return !string.IsNullOrEmpty(value) && EmailAddress.IsMatch(value.TrimQuotes());
        }

        /// <summary>The text without the spaces and quotes around it.</summary>
        public static string TrimQuotes(this string value)
        {
            return value?.Trim().Trim('"', '\'').Trim();
        }

        public static void ThrowIfInvalidEmailAddress(this string value)
        {
            if (!value.IsEmailAddress())
                throw new ArgumentException($"'{value}' is not an email address.", nameof(value));
        }

        /// <summary>The first SMTP address inside a text such as "Bob &lt;bob@example.com&gt;"; empty when there is none.</summary>
        public static string ParseSmtpAddress(this string value)
        {
            var match = string.IsNullOrEmpty(value) ? Match.Empty : EmailAddressInText.Match(value);
            return match.Success ? match.Value : string.Empty;
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>The items, and the items under them (depth first), that the predicate selects.</summary>
        public static IEnumerable<T> Map<T>(this IEnumerable<T> source, Func<T, bool> predicate, Func<T, IEnumerable<T>> children)
        {
            foreach (var item in source ?? Enumerable.Empty<T>())
            {
                if (predicate(item)) yield return item;
                foreach (var child in children(item).Map(predicate, children))
                    yield return child;
            }
        }
    }
}
