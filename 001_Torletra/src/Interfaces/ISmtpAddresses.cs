/*
 * Exposes a settable list of SMTP address strings on the implementer.
 */
using System;
using System.Collections.Generic;

namespace Torletra.Interfaces
{
	public interface ISmtpAddresses
	{
		IList<String> SmtpAddresses { get; set; }
	}
}
