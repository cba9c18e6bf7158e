using System;
using System.Globalization;
using System.Windows.Controls;

namespace Torletra.Forms.Wpf.Expiration
{
    /// <summary>The expiry date of a policy: a date, or none for no expiry.</summary>
    public class PolicyExpirationForm : WpfDialog
    {
        private readonly DatePicker _date = new DatePicker { DisplayDateStart = DateTime.Today.AddDays(1) };

        public PolicyExpirationForm(string activeEnd)
            : this(DateTime.TryParse(activeEnd, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var end) ? end : (DateTime?)null)
        {
        }

        public PolicyExpirationForm(DateTime? activeEndUtc) : base(Properties.Resources.ResourceManager.GetString("ExpireCaption"))
        {
            _date.SelectedDate = activeEndUtc?.ToLocalTime().Date;
            AddContent(_date);
            AddButton("OK", true, () => ActiveEndUtc = _date.SelectedDate?.Date.AddDays(1).AddTicks(-1).ToUniversalTime());
            AddButton("Cancel", false);
            ActiveEndUtc = activeEndUtc;
        }

        /// <summary>The end of the chosen day, in UTC; null for no expiry.</summary>
        public DateTime? ActiveEndUtc { get; private set; }

        public bool? ShowDialog(AddinExpress.MSO.IOLEWindow nativeWindow)
        {
            WpfFormHelper.SetParentWindow(nativeWindow, this);
            return ShowDialog();
        }
    }
}
