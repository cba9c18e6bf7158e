/*
 * Loads ribbon icons embedded in this assembly as manifest resources and caches them by resource
 * name. GetTorletraImage builds the resource name from the host version, the requested size and,
 * on newer hosts, the display scale factor. It then returns a cached Image or loads and caches a
 * new one. Each Image is kept together with the Stream it was read from, because GDI+ needs that
 * stream open for the image's whole life. FreeResources disposes every cached pair and empties the
 * cache, after which previously returned images must not be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Torletra
{
    /// <summary>
    /// a collection of public static methods that allow you to get resource(embedded) image for use in a UI.
    /// </summary>
    internal static class ImageManager
    {
        /// <summary>
        /// Keyed by full manifest resource name, and 20 is only the initial capacity. Entries stay
        /// until FreeResources, so each distinct name and size is loaded once until then.
        /// </summary>
        private static readonly Dictionary<string, ImageAndStream> ImageAndStreamsCache = new Dictionary<string, ImageAndStream>(20);

        /// <summary>
        /// Pairs an image with its source stream so that both are released together.
        /// </summary>
        public class ImageAndStream : IDisposable
        {
            internal Image Image;
            internal Stream Stream;

            /// <summary>
            /// The image is disposed before the stream it was read from. Failures are swallowed,
            /// and a field is set to null only after its own Dispose succeeds, so a second call
            /// skips members already released.
            /// </summary>
            public void Dispose()
            {
                if (Image != null)
                {
                    try
                    {
                        Image.Dispose();
                        Image = null;
                    }
                    catch
                    {
                    }
                }
                if (Stream != null)
                {
                    try
                    {
                        Stream.Dispose();
                        Stream = null;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets the executing Assembly
        /// </summary>
        private static Assembly _assembly = null;
        /// <summary>
        /// Cached on first use; this is the assembly containing this class, which is where the
        /// manifest resources are looked up.
        /// </summary>
        internal static Assembly ExecutingAssembly
        {
            get
            {
                _assembly ??= Assembly.GetExecutingAssembly();
                return _assembly;
            }
        }

        internal static Image GetTorletraImage(TorletraImageNames name, RibbonImageSize size)
        {
            string sizeSuffix;
            string resolution = string.Empty;
            // Host major version 14 or lower uses the "_2010" images with fixed pixel sizes, e.g.
            // Small gives "Torletra.Assets.images._2010.ribbon_print_16.png".
            if (AddinModule.CurrentInstance.HostMajorVersion <= 14)
            {
                sizeSuffix = "._2010.";
                switch (size)
                {
                    case RibbonImageSize.Small:
                        resolution = "_16";
                        break;
                    case RibbonImageSize.Medium:
                        resolution = "_32";
                        break;
                    case RibbonImageSize.Large:
                        resolution = "_64";
                        break;
                }
            }
            else
            {
                // Newer hosts pick a resolution from the display scale factor. The resolution
                // appears both in the folder part and in the file suffix, e.g.
                // "Torletra.Assets.images._2013.R.ribbon_print" + "R.png", where R is the returned
                // resolution.
                switch (size)
                {
                    case RibbonImageSize.Small:
                        resolution = COMHelper.GetSmallImagesResolution(AddinModule.CurrentInstance.ScaleFactor);
                        break;
                    case RibbonImageSize.Medium:
                        resolution = COMHelper.GetMiddleImagesResolution(AddinModule.CurrentInstance.ScaleFactor);
                        break;
                    case RibbonImageSize.Large:
                        resolution = COMHelper.GetBigImagesResolution(AddinModule.CurrentInstance.ScaleFactor);
                        break;
                }
                sizeSuffix = "._2013." + resolution + ".";
            }
            // Example with Print and Medium on an older host:
            // "Torletra.Assets.images._2010.ribbon_print_32.png". An unmatched size leaves
            // resolution empty, and an unmapped name gives an empty file name.
            string key = $"Torletra.Assets.images{sizeSuffix}{GetImageFileName(name)}{resolution}.png";
            Image image;
            // A cache hit returns the same Image instance as earlier calls, so callers share it
            // and must not dispose it.
            if (ImageAndStreamsCache.TryGetValue(key, out var imageAndStream))
            {
                image = imageAndStream.Image;
            }
            else
            {
                // GetManifestResourceStream returns null when no resource has that name;
                // Image.FromStream then throws before anything is added to the cache.
                imageAndStream = new ImageAndStream() { Stream = ExecutingAssembly.GetManifestResourceStream(key) };
                imageAndStream.Image = Image.FromStream(imageAndStream.Stream);
                ImageAndStreamsCache.Add(key, imageAndStream);
                image = imageAndStream.Image;
            }
            return image;
        }

        /// <summary>
        /// Closes any images and streams
        /// </summary>
        internal static void FreeResources()
        {
            // Every entry is disposed before Clear, so no image or stream outlives its cache slot.
            foreach (IDisposable imageAndStream in ImageAndStreamsCache.Values)
            {
                if (imageAndStream != null)
                {
                    imageAndStream.Dispose();
                }
            }
            ImageAndStreamsCache.Clear();
        }

        /// <summary>
        /// Maps each enum value to the base resource file name; a value without a case yields an
        /// empty string.
        /// </summary>
        private static string GetImageFileName(TorletraImageNames name)
        {
            string resultName = string.Empty;
            switch (name)
            {
                case TorletraImageNames.Revoke:
                    resultName = "ribbon_revoke";
                    break;
                case TorletraImageNames.Enable:
                    resultName = "ribbon_enable";
                    break;
                case TorletraImageNames.Print:
                    resultName = "ribbon_print";
                    break;
                case TorletraImageNames.PersonalIntro:
                    resultName = "ribbon_personalintro";
                    break;
                case TorletraImageNames.Off:
                    resultName = "ribbon_torletra_off";
                    break;
                case TorletraImageNames.On:
                    resultName = "ribbon_torletra_on";
                    break;
                case TorletraImageNames.Expiration:
                    resultName = "ribbon_expiration";
                    break;
                case TorletraImageNames.DisableForward:
                    resultName = "ribbon_disable_forward";
                    break;
                case TorletraImageNames.SendSecure:
                    resultName = "ribbon_sendsecure";
                    break;
                case TorletraImageNames.Version:
                    resultName = "ribbon_version";
                    break;
                case TorletraImageNames.AuthorizeAccounts:
                    resultName = "ribbon_authorizeaccounts";
                    break;
                case TorletraImageNames.AboutTorletra:
                    resultName = "ribbon_aboutvirtru";
                    break;
                case TorletraImageNames.Dashboard:
                    resultName = "ribbon_dashboard";
                    break;
                case TorletraImageNames.Tutorials:
                    resultName = "ribbon_tutorials";
                    break;
                case TorletraImageNames.TorletraFilter:
                    resultName = "ribbon_virtrufilter";
                    break;
                case TorletraImageNames.DebugLog:
                    resultName = "ribbon_debuglog";
                    break;
                case TorletraImageNames.NoAuth:
                    resultName = "ribbon_no_authkey";
                    break;
                case TorletraImageNames.WatermarkedPdf:
                    resultName = "ribbon_watermarked_pdf";
                    break;
                case TorletraImageNames.PersistentProtection:
                    resultName = "ribbon_persistent_protection";
                    break;
                case TorletraImageNames.ExpandedWatermarking:
                    resultName = "ribbon_expanded_watermark";
                    break;
            }
            return resultName;
        }
    }
}
