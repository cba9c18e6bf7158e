namespace Torletra.PfpService.Controller
{
    /// <summary>The preview link of a protected file and the contract it opens under.</summary>
    public class PfpPreviewLink
    {
        public string SourceUrl { get; set; }
        public string ContractUrl { get; set; }
    }
}
