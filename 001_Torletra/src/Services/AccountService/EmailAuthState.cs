using System.Collections.Generic;
using System;
using System.Net;

namespace Torletra.Services.AccountService
{
    /// <summary>An activation in progress: the page that finishes it and the cookies it needs.</summary>
    public class EmailAuthState
    {
        public Uri FederatedActivationUri { get; set; }
        public List<Cookie> Cookies { get; set; } = new List<Cookie>();
    }
}
