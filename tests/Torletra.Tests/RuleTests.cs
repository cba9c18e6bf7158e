using System.Linq;
using Torletra.DataLossPrevention;
using Torletra.EncryptedSearch;
using Torletra.Extensions;
using Torletra.Models;
using Torletra.Util;
using Xunit;

namespace Torletra.Tests
{
    public class RuleTests
    {
        [Fact]
        public void UtilsHelpersOfThePipelines()
        {
            Assert.Equal(" Hello world&", HtmlUtils.HtmlToText("<div>Hello</div><p>world&amp;</p><script>x()</script><!-- c -->"));
            Assert.Equal("report.pdf", Utils.SanitizeFileName("report.pdf.tdf"));
            Assert.Equal("ab.txt", Utils.SanitizeFileName("a\0b.txt.tdf.html"));
            Assert.Equal("0B", Utils.BytesCountToHumanReadableString(0));
            Assert.Equal("1.5KB", Utils.BytesCountToHumanReadableString(1536));
            Assert.Equal("-2MB", Utils.BytesCountToHumanReadableString(-2 * 1024 * 1024));
            Assert.Equal("application/pdf", Lookups.GetMimeTypeByFileName("A.PDF"));
            Assert.Equal("application/octet-stream", Lookups.GetMimeTypeByFileName("noextension"));
            Assert.True(Lookups.ImageToBase64Map.ContainsKey(AttachmentChipInfo.GetImageNameFromFileName("a.docx", true)));
        }

        [Fact]
        public void TokenizerSplitsWordsAndKeepsParentheses()
        {
            var tokens = new RegexWordTokenizerWithSyntax().Tokenize("Cafe\u0301 costs $5, (approx) e-mail").ToList();
            Assert.Equal(new[] { "Caf\u00e9", "costs", "5", "(approx)", "e", "mail" }, tokens);
            Assert.Empty(new RegexWordTokenizerWithSyntax().Tokenize("  ,.; "));
        }

        [Fact]
        public void DlpActionCatalogue()
        {
            var actions = DlpAction.GetAllDlpActions();
            Assert.Equal(System.Enum.GetValues(typeof(DlpActionType)).Cast<DlpActionType>().Distinct().Count(), actions.Count);
            Assert.Equal("torletra:encrypt", actions.Single(a => a.Type == DlpActionType.EncryptTenant).Name);
            Assert.Equal("torletra:block", actions.Single(a => a.Type == DlpActionType.Block).Name);
            Assert.Equal("None", DlpActionType.Empty.AsString());
            Assert.Equal("Undefined", (DlpActionType.Warn | DlpActionType.Encrypt).AsString());
        }
    }
}
