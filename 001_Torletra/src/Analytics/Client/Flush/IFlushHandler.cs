/*
 * Contract that accepts actions one at a time through Process, with a separate Flush step and
 * disposal.
 */
using System;
using Newtonsoft.Json;
using Torletra.Analytics.Client.Model;
using Torletra.Analytics.Model;

namespace Torletra.Analytics.Client.Flush
{
	public interface IFlushHandler : IDisposable
	{
		void Process(BaseAction action);
		void Flush();
	}
}
