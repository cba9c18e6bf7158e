using System.Collections.Generic;

namespace Torletra.Analytics.Model
{
    /// <summary>The properties sent with an analytics event.</summary>
    public class Properties : Dictionary<string, object>
    {
    }
}
