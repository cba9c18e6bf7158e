/*
 * Adapts a log4net logger to the GoogleCustom ILogger interface, writing every entry both to
 * log4net and to the debugger output with an HH:mm:ss.fff timestamp prefix. Info, Warning and
 * Debug use log4net's Format methods only when at least one argument is given. The
 * exception-taking overloads build a "name - text" string, where text is the formatted message or
 * else the exception's message. The Error overloads then also report to
 * Analytics.AnalyticsManager.TrackClientError after logging, while ErrorNoTrack and Info do not.
 * Each instance keeps the log4net logger fixed at construction.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using log4net.Appender;
using log4net.Core;
using System.Collections.Generic;

namespace Torletra.Logging
{
    public class FileLogger : GoogleCustom.Apis.Logging.ILogger
    {
        private readonly log4net.ILog log;

        public FileLogger()
        {
            log = log4net.LogManager.GetLogger(typeof (FileLogger));
            // Read once here, so the property keeps this value even if log4net's level
            // configuration changes later.
            IsDebugEnabled = log.IsDebugEnabled;
        }

        public FileLogger(Type type)
        {
            log = log4net.LogManager.GetLogger(type);
            IsDebugEnabled = log.IsDebugEnabled;
        }

        public bool IsDebugEnabled
        {
            get;
        }

        public string GetLogFileName()
        {
            // Reaches the repository through the ILoggerWrapper cast and takes the first
            // FileAppender with a non-empty File; with none configured the result is an empty
            // string.
            var fileAppender = ((ILoggerWrapper) log).Logger.Repository.GetAppenders().OfType<FileAppender>().FirstOrDefault(u => !string.IsNullOrEmpty(u.File));
            return fileAppender?.File ?? string.Empty;
        }

        public GoogleCustom.Apis.Logging.ILogger ForType(Type type)
        {
            // A new FileLogger is made on each call; nothing is cached per type.
            return new FileLogger(type);
        }

        public GoogleCustom.Apis.Logging.ILogger ForType<T>()
        {
            return new FileLogger(typeof(T));
        }

        public void Info(string infoName, Exception exception, string message, params object[] formatArgs)
        {
            var aggregatedInfo = string.Empty;
            // With no arguments the message is taken as plain text; the exception message is used
            // only when message is empty or formatArgs is null.
            if (!string.IsNullOrEmpty(message) && formatArgs != null)
            {
                aggregatedInfo = Formatted(message, formatArgs);
            }
            else if (exception != null)
                aggregatedInfo = exception.Message;

            // For example, infoName "Sync" with an exception whose Message is "Timeout" and an
            // empty message gives "Sync - Timeout"; with no exception and no message it gives
            // "Sync - ".
            aggregatedInfo = infoName + " - " + aggregatedInfo;
            log.Info(aggregatedInfo, exception);
            System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Info w/Ex- {1} \nException:{2}",
                DateTime.Now, aggregatedInfo, exception?.ToString() ?? "<null>");
        }

        public void Info(string message, params object[] formatArgs)
        {
            if (formatArgs != null && formatArgs.Length > 0)
            {
                log.InfoFormat(message, formatArgs);
                // The timestamp is formatted first and the raw message appended, so WriteLine
                // fills the message's own placeholders, e.g. "Saved {0}" with 3 prints
                // "12:01:02.345-Info- Saved 3".
                System.Diagnostics.Debug.WriteLine(string.Format("{0:HH:mm:ss.fff}-Info- ", DateTime.Now) + message, formatArgs);
            }
            else
            {
                // With no arguments the message goes through unformatted, so literal braces in it
                // are not treated as placeholders; the debugger line passes it as an argument for
                // the same reason.
                log.Info(message);
                System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Info- {1}", DateTime.Now, message);
            }
        }
		
        public void Warning(string message, params object[] formatArgs)
		{
            if (formatArgs != null && formatArgs.Length > 0)
            {
                log.WarnFormat(message, formatArgs);
                System.Diagnostics.Debug.WriteLine(string.Format("{0:HH:mm:ss.fff}-Warning- ", DateTime.Now) + message, formatArgs);
            }
            else
            {
                log.Warn(message);
                System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Warning- {1}", DateTime.Now, message);
            }
        }

        public void Debug(string message, params object[] formatArgs)
        {
            if (formatArgs != null && formatArgs.Length > 0)
            {
                log.DebugFormat(message, formatArgs);
                System.Diagnostics.Debug.WriteLine(string.Format("{0:HH:mm:ss.fff}-Debug- ", DateTime.Now) + message, formatArgs);
            }
            else
            {
                log.Debug(message);
                System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Debug- {1}", DateTime.Now, message);
            }
        }

        public void ErrorNoTrack(string errorName, Exception exception, string message, params object[] formatArgs)
        {
            var aggregatedError = string.Empty;
            if (!string.IsNullOrEmpty(message) && formatArgs != null)
            {
                aggregatedError = Formatted(message, formatArgs);
            }
            else if (exception != null)
                aggregatedError = exception.Message;

            aggregatedError = errorName + " - " + aggregatedError;
            log.Error(aggregatedError, exception);

            System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-ErrorNoTrack w/Ex- {1} \nException:{2}",
                DateTime.Now, aggregatedError, exception?.ToString() ?? "<null>");
        }

        /// <summary>
        /// The empty message makes the text fall back to the exception's Message.
        /// </summary>
        public void ErrorNoTrack(string errorName, Exception exception) => ErrorNoTrack(errorName, exception, string.Empty);

        /// <summary>
        /// The exception's type name serves as errorName, e.g. "InvalidOperationException"; a null
        /// exception gives a null name, which concatenates as empty, so the entry reads " - ".
        /// </summary>
        public void Error(Exception exception) => Error(exception?.GetType().Name, exception);

        public void Error(string errorName, Exception exception)
        {
            Error(errorName, exception, string.Empty);
        }

        public void Error(string errorName, Exception exception, string message, params object[] formatArgs)
        {
            var aggregatedError = string.Empty;
            if (!string.IsNullOrEmpty(message) && formatArgs != null)
            {
                aggregatedError = Formatted(message, formatArgs);
            }
            else if (exception != null)
                aggregatedError = exception.Message;

            aggregatedError = errorName + " - " + aggregatedError;
            log.Error(aggregatedError, exception);

            System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Error w/Ex- {1} \nException:{2}",
                DateTime.Now, aggregatedError, exception?.ToString() ?? "<null>");

            // Tracking runs only after both local writes, so the entry is already logged when
            // TrackClientError is called.
            Analytics.AnalyticsManager.TrackClientError(exception, aggregatedError, errorName);
        }

        public void Error(string errorName, Exception exception, Dictionary<string, object> debugInfoProps,
            string message, params object[] formatArgs)
        {
            var aggregatedError = string.Empty;
            if (!string.IsNullOrEmpty(message) && formatArgs != null)
            {
                aggregatedError = Formatted(message, formatArgs);
            }
            else if (exception != null)
                aggregatedError = exception.Message;

            aggregatedError = errorName + " - " + aggregatedError;

            // With properties, the exception is folded into the text through ToString and log4net
            // gets no separate exception object; without them, the exception is passed to log4net
            // as usual.
            if (debugInfoProps.Count > 0)
            {
                var debugPropsDetails = new StringBuilder();
                debugPropsDetails.AppendLine(aggregatedError);
                debugPropsDetails.AppendLine("DebugProperties:");
                foreach (var debugProp in debugInfoProps)
                    debugPropsDetails.AppendLine(debugProp.Key + ":" + (debugProp.Value?.ToString() ?? "<null>"));
                if (exception != null)
                    debugPropsDetails.AppendLine(exception.ToString());
                log.Error(debugPropsDetails.ToString());

                System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Error w/props- {1}", DateTime.Now, debugPropsDetails);
            }
            else
            {
                log.Error(aggregatedError, exception);

                System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Error w/oProps w/Ex- {1} \nException:{2}",
                    DateTime.Now, aggregatedError, exception?.ToString() ?? "<null>");
            }
            
            // Tracking receives the short "name - text" string, not the multi-line details,
            // together with the property dictionary itself.
            Analytics.AnalyticsManager.TrackClientError(exception, aggregatedError, errorName, debugInfoProps);
        }

        public void Error(string errorName, string message, params object[] formatArgs)
        {
            // With no exception to fall back on, an empty message or null formatArgs leaves the
            // text as just "name - ".
            var aggregatedErrorMessage = string.Empty;
            if (!string.IsNullOrEmpty(message) && formatArgs != null)
                aggregatedErrorMessage = Formatted(message, formatArgs);

            aggregatedErrorMessage = errorName + " - " + aggregatedErrorMessage;
            log.Error(aggregatedErrorMessage);

            System.Diagnostics.Debug.WriteLine("{0:HH:mm:ss.fff}-Error- {1}",
                DateTime.Now, aggregatedErrorMessage);

            // This overload tracks by message and name only, since there is no exception to pass.
            Analytics.AnalyticsManager.TrackClientError(aggregatedErrorMessage, errorName);
        }

        /// <summary>The message with its arguments filled in; with none, the message as it is, braces and all.</summary>
        private static string Formatted(string message, object[] formatArgs) =>
            formatArgs.Length > 0 ? string.Format(message, formatArgs) : message;
    }
}
