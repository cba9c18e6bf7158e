/*
 * Fills the "Client Error" event's properties through write-only setters: the error type as its
 * enum name, a message, and the exception's type, message and stack trace under dotted keys.
 */
using System;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class ClientErrorEvent : BaseEvent
    {
        public ClientErrorEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
            Name = "Client Error";
        }

        public ClientErrorType Type
        {
            // "G" gives the member's name, or its number when the value names no member.
            set { SetProperty("type", value.ToString("G")); }
        }

        public string Message
        {
            set { SetProperty("message", value); }
        }

        /// <summary>Sends the exception's type, message and stack trace.</summary>
        public Exception Exception
        {
            set
            {
                // A null exception leaves all three exception keys unset.
                if (value == null) return;
                SetProperty("exception.type", value.GetType().FullName);
                SetProperty("exception.message", value.Message);
                SetStackTraceProperty("exception.stackTrace", value.StackTrace);
            }
        }

        public void SetStackTraceProperty(string key, string value)
        {
            SetProperty(key, value);
        }
    }
}
