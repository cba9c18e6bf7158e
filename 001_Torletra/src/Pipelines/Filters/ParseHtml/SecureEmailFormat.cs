using System.Text.RegularExpressions;

namespace Torletra.Pipelines.Filters.ParseHtml
{
    /// <summary>
    /// The secure container format: the 1.2.0 lines, plus the search-token block and the base64
    /// lines that a client may have split a protected message into.
    /// </summary>
    public class SecureEmailFormat : SecureEmailFormatVersion_1_2_0_Regexs
    {
        public static Regex SEARCHTOKEN_DATA = new Regex(@"^\s*([a-zA-Z0-9+\/=]+\s*)+$", RegexOptions.Compiled);
        public static Regex SEARCHTOKEN_REGEX = new Regex(@"^.*---\s*START\s*TORLETRA\s*SEARCH\s*TOKENS\s*---\s*([a-zA-Z0-9+\/=\s]*)\s*---\s*END\s*TORLETRA\s*SEARCH\s*TOKENS\s*---.*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        public static Regex BASE64_DATA = new Regex(@"^\s*[a-zA-Z0-9+\/\n]+={0,2}\s*$", RegexOptions.Compiled);
    }
}
