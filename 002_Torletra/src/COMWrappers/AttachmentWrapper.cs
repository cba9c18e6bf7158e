/*
 * Wraps one Outlook attachment. The first read of the file name or contents is cached for later
 * reads. The wrapped COM object is released when the wrapper is disposed or finalized.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Torletra.Util;

namespace Torletra.COMWrappers
{
	public class AttachmentWrapper : IDisposable
	{
		private readonly Attachment _attachment;
		private string _name;
		private byte[] _bytes;

		public Guid Id = Guid.NewGuid();

		/// <summary>
		/// Read from Outlook on first access and kept afterwards; if FileName returns null, it is
		/// read again on the next access.
		/// </summary>
		public virtual string Name => _name ?? (_name = _attachment.FileName);

		/// <summary>
		/// Uses the same caching as Name, fetching the raw contents through COMHelper.GetBytes only
		/// once.
		/// </summary>
		public virtual byte[] Bytes => _bytes ?? (_bytes = COMHelper.GetBytes(_attachment));

		public AttachmentWrapper(Attachment attachment)
		{
			attachment.ThrowIfNull(nameof(attachment));

			_attachment = attachment;
		}

		public void SaveAs(string fullPathName)
		{
			_attachment?.SaveAsFile(fullPathName);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~AttachmentWrapper()
		{
			Dispose(false);
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
		protected virtual void Dispose(bool disposing)
		{
			// Reached from both Dispose() and the finalizer; the disposing flag is not consulted,
			// so the COM release happens on either path.
			if (_attachment != null)
			{
				COMHelper.ReleaseComObject(_attachment);
			}
		}
	}
}
