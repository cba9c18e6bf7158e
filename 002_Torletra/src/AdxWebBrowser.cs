/*
 * Lets browser content hosted in a form call back into that form. AdxWebBrowser is a WebBrowser
 * whose window is created without the WS_CLIPCHILDREN style, and it can send a message to its own
 * window to drop focus. ScriptManager wraps an olExplorerForm and, only while the form has a
 * UiContext, forwards attachment downloads, records analytics events and renders expiration-timer
 * text, logging exceptions instead of throwing them. NativeMethods.GetImage paints a COM object
 * that implements IViewObject into a System.Drawing image.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using Torletra.Analytics;
using Torletra.Analytics.Model;
using System.Windows.Forms;
using Torletra.Json.Outlook;
using Torletra.Forms;
using Torletra.Util;

namespace Torletra
{
    public class AdxWebBrowser : WebBrowser
    {
        private const int WS_CLIPCHILDREN = 0x02000000;

        public AdxWebBrowser()
        {

        }

        public void KillFocus()
        {
            // Message 8 is sent to this control's own window only when a handle is present.
            if (Handle != IntPtr.Zero && IsHandleCreated)
                NativeMethods.SendMessage(Handle, 8, IntPtr.Zero, IntPtr.Zero);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clearing WS_CLIPCHILDREN lets drawing on this window also cover the areas of its
                // child windows instead of excluding them.
                cp.Style &= ~(WS_CLIPCHILDREN);
                return cp;
            }
        }
    }

    /// <summary>
    /// ComVisible exposes the public methods below to COM callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScriptManager
    {
        private readonly olExplorerForm _mForm;

        public ScriptManager(olExplorerForm form)
        {
            _mForm = form;
        }

        /// <summary>
        /// Being async void, the caller can neither await this nor see failures, so any exception
        /// from the download is caught and logged here; both arguments are HTML-decoded first, and
        /// nothing happens when the form or its UiContext is null.
        /// </summary>
        public async void CallAction(string identifier, string previewUrl)
        {
            if(_mForm?.UiContext != null)
            {
                try
                {
                    await _mForm.DoAttachmentDownload(WebUtility.HtmlDecode(identifier), WebUtility.HtmlDecode(previewUrl));
                }
                catch (Exception ex)
                {
                    ApplicationContext.Logger.Error("AdxWebBrowser-CallAction", ex, string.Empty);
                }
            }
        }

        public void OnCKSIndicatorAction(CksAction action)
        {
            if (_mForm?.UiContext != null)
            {
                try
                {
                    // FirstOrDefault passes null to the event when the settings collection is
                    // empty.
                    CksIndicatorEvent @event = new CksIndicatorEvent(_mForm.ExplorerFormMsg.ProcessMsg.ParseHtmlMsg.UserSettingsCollection.FirstOrDefault())
                    {
                        Action = action
                    };
                    AnalyticsManager.TrackCksIndicatorEvent(@event);
                }
                catch (Exception ex)
                {
                    ApplicationContext.Logger.Error("AdxWebBrowser-OnCKSIndicatorAction", ex, $"action arg={action}");
                }
            }
        }

        /// <summary>
        /// Returns the rendered timer text, or an empty string if rendering throws.
        /// </summary>
        public string ResolveExpirationTemplate(int days, int hours, int mins, int seconds, bool isFuture)
        {
            try
            {
                return TorletraApisResources.RenderExpirationTimerTemplate(days, hours, mins, seconds, isFuture);
            }
            catch (Exception ex)
            {
                ApplicationContext.Logger.Error("AdxWebBrowser-ResolveExpirationTemplate", ex);
                return string.Empty;
            }
        }

    }

    internal partial class NativeMethods
    {
        /// <summary>
        /// Draws obj through a device context taken from a Graphics on image; if obj does not
        /// implement IViewObject, the image is left unchanged.
        /// </summary>
        public static void GetImage(object obj, Image image)
        {
            using (Graphics hdcGraphics = Graphics.FromImage(image))
            {
                IntPtr hdc = IntPtr.Zero;
                // Bounds start at 0,0 and span the whole image, e.g. a 200x100 bitmap gives Right
                // 200 and Bottom 100.
                RECT rect = new RECT();
                rect.Right = image.Width;
                rect.Bottom = image.Height;
                try
                {
                    hdc = hdcGraphics.GetHdc();
                    if (obj is IViewObject viewObject)
                        viewObject.Draw(1, -1, IntPtr.Zero,
                            IntPtr.Zero, IntPtr.Zero,
                            hdc, ref rect, IntPtr.Zero, IntPtr.Zero, 0);
                }
                finally
                {
                    // The HDC is released only if it was obtained, and before the Graphics is
                    // disposed.
                    if (hdc != IntPtr.Zero)
                        hdcGraphics.ReleaseHdc(hdc);
                }
            }
        }

        /// <summary>
        /// Sequential layout of four ints in Left, Top, Right, Bottom order, passed by reference to
        /// Draw.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [System.Runtime.InteropServices.ComImport,
        System.Runtime.InteropServices.Guid("0000010D-0000-0000-C000-000000000046"),
        System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        private interface IViewObject
        {
            void Draw(
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
                uint dwAspect, int lindex, IntPtr pvAspect, [System.Runtime.InteropServices.In] IntPtr ptd, IntPtr hdcTargetDev,
                IntPtr hdcDraw, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                ref RECT lprcBounds, [System.Runtime.InteropServices.In] IntPtr lprcWBounds, IntPtr pfnContinue,
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] uint dwContinue);
        }
    }
}
