using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MetroLog;

namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Contains the core logging extensions for the application. This is a simple interface for logging
    /// simple text and exceptions to the various logging sinks available.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// One logger is cached per runtime type and shared by every instance of that type; access
        /// is guarded by locking this dictionary.
        /// </summary>
        private static Dictionary<Type, ILogger> _loggers = new Dictionary<Type, ILogger>();

        /// <summary>
        /// Traces the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void TraceLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Trace, message, ex, fileName, lineNumber, memberName);
        }

        /// <summary>
        /// Debugs the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void DebugLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Debug, message, ex, fileName, lineNumber, memberName);
        }

        /// <summary>
        /// Infos the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void InfoLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Info, message, ex, fileName, lineNumber, memberName);
        }

        /// <summary>
        /// Warns the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void WarnLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Warn, message, ex, fileName, lineNumber, memberName);
        }

        /// <summary>
        /// Errors the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void ErrorLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Error, message, ex, fileName, lineNumber, memberName);
        }

        /// <summary>
        /// Fatals the log.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="lineNumber">Line number.</param>
        /// <param name="memberName">Member name.</param>
        public static void FatalLog (this object obj, string message = null, Exception ex = null, 
            [CallerFilePath]string fileName = "", [CallerLineNumber]int lineNumber = 0, [CallerMemberName] string memberName = "")
        {
            Log (obj, LogLevel.Fatal, message, ex, fileName, lineNumber, memberName);
        }

        private static ILogger GetLogger(this object obj)
        {
            // obj must not be null, because GetType is called on it.
            Type type = obj.GetType ();
            lock (_loggers) {
                if(false == _loggers.ContainsKey(type))
                {
                    _loggers[type] = LogManagerFactory.DefaultLogManager.GetLogger(type);
                }
                return _loggers[type];
            }
        }

        /// <summary>
        /// Each case checks the level flag before building the message, so disabled levels never
        /// pay for the formatting.
        /// </summary>
        private static void Log (object obj, LogLevel level, string message, Exception ex, 
            string fileName="", int lineNumber=0, string memberName="")
        {
            ILogger logger = null;
            // Levels other than the six handled below are dropped without logging anything.
            switch (level) {
            case LogLevel.Trace:
                    logger = obj.GetLogger ();
                    if (logger.IsTraceEnabled) {
                        logger.Trace (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            case LogLevel.Debug:
                    logger = obj.GetLogger ();
                    if (logger.IsDebugEnabled) {
                        logger.Debug (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            case LogLevel.Info:
                    logger = obj.GetLogger ();
                    if (logger.IsInfoEnabled) {
                        logger.Info (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            case LogLevel.Warn:
                    logger = obj.GetLogger ();
                    if (logger.IsWarnEnabled) {
                        logger.Warn (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            case LogLevel.Error:
                    logger = obj.GetLogger ();
                    if (logger.IsErrorEnabled) {
                        logger.Error (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            case LogLevel.Fatal:
                    logger = obj.GetLogger ();
                    if (logger.IsFatalEnabled) {
                        logger.Fatal (ConstructMessage (level, message, ex, fileName, lineNumber, memberName));
                    }
                    break;
            }
        }

        private static string ConstructMessage (LogLevel level, string message, Exception ex, string fileName="", 
            int lineNumber=0, string memberName="")
        {
            int threadId = System.Environment.CurrentManagedThreadId;
            // This gives e.g. "Info (7): Page.cs(42):Load": the level, the thread id, the file
            // name only, the line and the member.
            string logMessage = string.Format ("{0} ({1}): {2}({3}):{4}", level, threadId, fileName.LastPathComponent (), lineNumber, memberName);

            // This is the IEnumerable<char> overload in CollectionExtensions, which treats a null
            // message as empty.
            if (message.IsNullOrEmpty () == false) {
                logMessage = logMessage + " - " + message;
            }

            if (ex != null) {
                // Appending the exception uses its ToString, which includes the type, the message
                // and the stack trace.
                logMessage = logMessage + " --> " + ex;
            }

            return logMessage;
        }
    }
}
