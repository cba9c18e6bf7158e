namespace Torletra.Json.Services
{
    /// <summary>Policy states as the ACM writes them.</summary>
    public static class StateOption
    {
        public const string Active = "active";
    }
}
