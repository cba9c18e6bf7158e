using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Torletra.GeneratedClasses.v1_1;
using Torletra.Helpers;

namespace Torletra.Util
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Performs a deep clone of an object.
        /// </summary>
        /// <returns>A deep clone of the object.</returns>
        public static T Clone<T>(this T toClone)
        {
            // This is a deep copy by JSON round trip, so the copy holds only what Json.NET
            // serialises; members it skips come back at their defaults.
            var json = JsonConvert.SerializeObject(toClone);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string GetLibraryVersion()
        {
            Match versionMatch = Regex.Match(typeof(ExtensionMethods).Assembly.FullName, @"Version=([\d\.]+)");

            return versionMatch.Groups[1].ToString();
        }

        /// <summary>
        /// Determines whether the provided string is null or empty.
        /// </summary>
        /// <param name="str">The string to check for null or emptiness.</param>
        /// <returns>True if <paramref name="str"/> is null or empty.</returns>
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Determines whether an enumerable is null or empty.
        /// </summary>
        /// <param name="coll">Enumerable to check for null or emptiness.</param>
        /// <returns>True if <paramref name="coll"/> is null or empty.</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> coll)
        {
            // Any() begins enumeration, so a single-pass sequence loses the item it reads.
            return coll == null || !coll.Any();
        }

        /// <summary>
        /// Determines whether a byte[] is null or empty.
        /// </summary>
        /// <param name="bytes">byte[] to check for null or emptiness.</param>
        /// <returns>True if <paramref name="bytes"/> is null or empty.</returns>
        public static bool IsNullOrEmpty(this byte[] bytes)
        {
            // Arrays bind to this overload, which checks Length instead of enumerating.
            return bytes == null || bytes.Length == 0;
        }

        public static bool IsPdf(this TdoTypeReferenceValuePayload payload)
        {
            if (payload == null)
                return false;

            // This is a substring match, not an end-of-name test, so "a.pdf.zip" counts. A match
            // on either the file name or the media type is enough.
            return (!string.IsNullOrEmpty(payload.filename) &&
                    payload.filename.IndexOf(".pdf", StringComparison.OrdinalIgnoreCase) >
                    -1) || (!string.IsNullOrEmpty(payload.mediaType) &&
                            payload.mediaType.IndexOf("application/pdf",
                                StringComparison.OrdinalIgnoreCase) > -1);
        }

        public static bool IsPdfTronSupportedType(this TdoTypeReferenceValuePayload payload)
        {
            if (payload == null) return false;

            var fileName = payload?.filename;
            var mediaType = payload?.mediaType;

            // This applies the same rule as IsPdf against the PfpFileConst lists: any listed
            // extension or media type found anywhere in the value matches.
            return (!string.IsNullOrEmpty(fileName) && PfpFileConst.PDF_TRON_SUPPORTED_FILE_EXTENSIONS.Any(
                fileExtension => fileName.IndexOf(fileExtension, StringComparison.OrdinalIgnoreCase) > -1)) ||
                   (!string.IsNullOrEmpty(mediaType) && PfpFileConst.PDF_TRON_SUPPORTED_MEDIA_TYPES.Any(
                       supportedMediaType =>
                           mediaType.IndexOf(supportedMediaType, StringComparison.OrdinalIgnoreCase) > -1));
        }

        public static bool IsExpandedWatermarkSupportedType(this TdoTypeReferenceValuePayload payload)
        {
            return IsPdfTronSupportedType(payload);
        }

        /// <summary>True when the payload's media type is one of the given ones.</summary>
        public static bool IsExpandedWatermarkSupportedType(this TdoTypeReferenceValuePayload payload, IEnumerable<string> mimeTypes)
        {
            return !string.IsNullOrEmpty(payload?.mediaType) && mimeTypes != null &&
                   mimeTypes.Any(mimeType => payload.mediaType.IndexOf(mimeType, StringComparison.OrdinalIgnoreCase) > -1);
        }

        /// <summary>
        /// Serializes the provided object into an XML string
        /// </summary>
        /// <param name="toSerialize">instance to serialize</param>
        /// <param name="encoding">Encoding to use for serialized data (defaults to UTF8)</param>
        /// <param name="formatting">XML Formatting to use (Defaults to none</param>
        /// <returns>String representation of the XML output</returns>
        public static string Serialize<T>(this T toSerialize, Encoding encoding = null, System.Xml.Formatting formatting = System.Xml.Formatting.None)
        {
            if (encoding == null)
                encoding = Encoding.UTF8;

            // The runtime type is used, so a derived instance serialises with its own members; a
            // null instance throws here.
            var serializer = new XmlSerializer(toSerialize.GetType());

            using (var memStream = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(memStream, encoding))
                {
                    writer.Formatting = formatting;
                    serializer.Serialize(writer, toSerialize);
                }
                // The writer is disposed first so all output is flushed; MemoryStream.ToArray
                // still works after the writer has closed the stream.
                var byteData = memStream.ToArray();

                // The leading byte-order mark the writer emits for the encoding, if any, is dropped.
                var preambleLength = encoding.GetPreamble().Length;
                return encoding.GetString(byteData, preambleLength, byteData.Length - preambleLength);
            }
        }

        /// <summary>
        /// Splits the string into chunks with the max supplied length
        /// </summary>
        /// <param name="str">String to split</param>
        /// <param name="maxLength">Max length of chunk</param>
        /// <returns>IEnumerable of length chunked strings</returns>
        public static IEnumerable<string> SplitByLength(this string str, int maxLength)
        {
            // As an iterator, this runs only when the result is enumerated. "abcdefg" with 3 gives
            // "abc", "def", "g"; an empty string gives nothing.
            for (int index = 0; index < str.Length; index += maxLength)
                yield return str.Substring(index, Math.Min(maxLength, str.Length - index));
        }

        /// <summary>
        /// Throws an ArgumentNullException with the specified parameter name if
        /// <paramref name="obj"/> is null.
        /// </summary>
        /// <param name="obj">Object to check for null-ness.</param>
        /// <param name="paramName">Name of the parameter that is being checked.</param>
        public static void ThrowIfNull(this object obj, string paramName)
        {
            if (obj == null)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// Throws an ArgumentException with the specified parameter name if
        /// <paramref name="str"/> is null or empty.
        /// </summary>
        /// <param name="str">String to check for null or emptiness.</param>
        /// <param name="paramName">Name of the parameter that is being checked.</param>
        public static void ThrowIfNullOrEmpty(this string str, string paramName)
        {
            if (string.IsNullOrEmpty(str))
                throw new ArgumentException("Parameter was empty", paramName);
        }

        /// <summary>
        /// Throws an ArgumentException with the specified parameter name if
        /// <paramref name="coll"/> is null or empty.
        /// </summary>
        /// <param name="coll">Enumerable to check for null or emptiness.</param>
        /// <param name="paramName">Name of the parameter that is being checked.</param>
        public static void ThrowIfNullOrEmpty<T>(this IEnumerable<T> coll, string paramName)
        {
            if (coll == null || !coll.Any())
                throw new ArgumentException("Parameter was null or empty", paramName);
        }

        /// <summary>
        /// Throws an ArgumentException with the specified parameter name if
        /// <paramref name="bytes"/> is null or empty.
        /// </summary>
        /// <param name="bytes">Byte array to check for null or emptiness.</param>
        /// <param name="paramName">Name of the parameter that is being checked.</param>
        public static void ThrowIfNullOrEmpty(this byte[] bytes, string paramName)
        {
            if (bytes == null || bytes.Length == 0)
                throw new ArgumentException("Parameter was null or empty", paramName);
        }

        /// <summary>
        /// Ensures that any errors after awaiting the task are raised as an AggregateException
        /// rather than the original exception.
        /// </summary>
        /// <param name="source">Task performing the action. The return value is that of the tasks (potentially aggregated tasks).</param>
        /// <returns></returns>
        public static async Task WithAggregateException(this Task source)
        {
            try
            {
                await source.ConfigureAwait(continueOnCapturedContext: false);
            }
            catch
            {
                // await rethrows only the first inner exception, whereas throwing Task.Exception
                // surfaces the AggregateException with all of them. A cancelled task has no
                // Exception, so its OperationCanceledException is rethrown as is.
                if (source.Exception != null)
                    throw source.Exception;

                throw;
            }
        }
        /// <summary>
        ///     Gets the filename without extension recursive.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static string GetFileNameWithoutExtensionRecursive(this string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;

            // Each call strips one extension plus any directory part: "dir/a.tar.gz" gives
            // "a.tar", then "a". ".config" gives an empty string.
            if (path.Contains("."))
                return Path.GetFileNameWithoutExtension(path).GetFileNameWithoutExtensionRecursive();

            return path;
        }

        /// <summary>
        ///     convert datetime to unixtimestamp
        /// </summary>
        /// <param name="utcDate"></param>
        /// <returns></returns>
        public static int ToUnixTimestamp(this DateTime utcDate)
        {
            // DateTime subtraction ignores Kind, so the value must already be UTC. Fractions
            // truncate toward zero, so 1970-01-02 00:00:01.9 gives 86401; earlier dates give
            // negative values.
            return (int)(utcDate.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }
    }
}
