/*
 * Holds update preferences; a new instance starts with an empty exclusion list rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torletra.AutoUpdates.Models
{
    public class UpdateSettings
    {
        public UpdateSettings()
        {
            EmailAddressesExcludedFromAuthorization = new List<string>();
        }

        public DateTime LastInstalledUpdate { get; set; }

        public int MinimumUpdateFrequencyHours { get; set; }

        public List<string> EmailAddressesExcludedFromAuthorization { get; set; }

        /// <summary>
        /// DefaultValue does not set the property; it still starts false unless assigned.
        /// </summary>
        [DefaultValue(true)]
        public bool SendUsageData { get; set; }
    }
}
