using System;
using System.Drawing;

namespace Torletra.WinAPI
{
    /// <summary>The screen's resolution, in dots per inch (96 is unscaled).</summary>
    public static class DPI
    {
        public static float GetDpiDeviceMonitor()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiX;
        }
    }
}
