/*
 * Extension helpers for WPF. One makes a native window the owner of a WPF window. The other turns
 * script-error dialogs of a WebBrowser control on or off by reaching its underlying browser object
 * through COM service lookup and setting Silent by late binding.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torletra.Extensions
{
	public static class WPFExtensions
	{
		public static void SetOwner(this Window window, IntPtr ownerHandle)
		{
			if (window != null && ownerHandle != IntPtr.Zero)
			{
				var helper = new WindowInteropHelper(window);
				// Creates the native handle now, so the owner can be assigned even before the
				// window is shown.
				helper.EnsureHandle();
				helper.Owner = ownerHandle;
			}
		}

		public static void SetSilent(this WebBrowser browser, bool silent)
		{
			if (browser == null)
				throw new ArgumentNullException("browser");

			// get an IWebBrowser2 from the document
			IOleServiceProvider sp = browser.Document as IOleServiceProvider;
			// When no document is loaded, or it does not expose the service provider, nothing is
			// changed.
			if (sp != null)
			{
				Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
				Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

				object webBrowser;
				// The returned HRESULT is ignored; only a non-null webBrowser is used.
				sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
				if (webBrowser != null)
				{
					// Silent is set by name as an IDispatch property put, so no typed browser
					// interface is needed.
					webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
				}
			}
		}

		[ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"),
		 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface IOleServiceProvider
		{
			/// <summary>
			/// PreserveSig makes QueryService return the HRESULT instead of throwing on failure.
			/// </summary>
			[PreserveSig]
			int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
		}
	}
}
