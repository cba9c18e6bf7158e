/*
 * Holds campaign and template ids parsed from an invitation template.
 */
namespace Torletra
{
    public class TemplateInfo
    {
        public string CampaignId = string.Empty;
        public string TemplateId = string.Empty;
    }
}
