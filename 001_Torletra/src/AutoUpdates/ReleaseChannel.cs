using System;
using Torletra.Util;

namespace Torletra.AutoUpdates
{
    /// <summary>The release channel this install follows, from the CONFIG value "ReleaseChannel"; stable by default.</summary>
    public static class ReleaseChannel
    {
        public static ReleaseChannelName Name
        {
            get
            {
                try
                {
                    return Enum.TryParse(Utils.GetConfigRegistryKeyValue("ReleaseChannel") as string, true, out ReleaseChannelName name)
                        ? name
                        : ReleaseChannelName.STABLE;
                }
                catch (Exception)
                {
                    return ReleaseChannelName.STABLE;
                }
            }
        }
    }
}
