// Stand-in for the MetroLog logging library (not served by any registry here): a process-wide log
// manager whose loggers write one line per message to standard error.
using System;

namespace MetroLog
{
    /// <summary>
    /// Every logger from the default manager writes lines to standard error in the form time,
    /// upper-case level, type name, message, then " --&gt; " and the exception if there is one.
    /// Messages below MinimumLevel are dropped. MinimumLevel is read once from KWL_LOG_LEVEL, falls
    /// back to Info when that variable is missing or does not parse, and can be set later. The
    /// LoggingConfiguration argument is ignored in this stub.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public class LoggingConfiguration
    {
    }

    public interface ILogger
    {
        bool IsTraceEnabled { get; }
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        void Trace(string message, Exception ex = null);
        void Debug(string message, Exception ex = null);
        void Debug(string message, params object[] ps);
        void Info(string message, Exception ex = null);
        void Warn(string message, Exception ex = null);
        void Error(string message, Exception ex = null);
        void Fatal(string message, Exception ex = null);
    }

    public interface ILogManager
    {
        ILogger GetLogger<T>(LoggingConfiguration config = null);
        ILogger GetLogger(Type type, LoggingConfiguration config = null);
    }

    public static class LogManagerFactory
    {
        public static ILogManager DefaultLogManager { get; } = new ConsoleLogManager();

        /// <summary>
        /// Messages below this level are dropped; set KWL_LOG_LEVEL (e.g. "Debug") to see more.
        /// </summary>
        public static LogLevel MinimumLevel { get; set; } =
            Enum.TryParse(Environment.GetEnvironmentVariable("KWL_LOG_LEVEL"), out LogLevel level) ? level : LogLevel.Info;

        private class ConsoleLogManager : ILogManager
        {
            public ILogger GetLogger<T>(LoggingConfiguration config = null)
            {
                return GetLogger(typeof(T), config);
            }

            public ILogger GetLogger(Type type, LoggingConfiguration config = null)
            {
                return new ConsoleLogger(type.Name);
            }
        }

        private class ConsoleLogger : ILogger
        {
            private readonly string _name;

            public ConsoleLogger(string name)
            {
                _name = name;
            }

            public bool IsTraceEnabled => MinimumLevel <= LogLevel.Trace;
            public bool IsDebugEnabled => MinimumLevel <= LogLevel.Debug;
            public bool IsInfoEnabled => MinimumLevel <= LogLevel.Info;
            public bool IsWarnEnabled => MinimumLevel <= LogLevel.Warn;
            public bool IsErrorEnabled => MinimumLevel <= LogLevel.Error;
            public bool IsFatalEnabled => MinimumLevel <= LogLevel.Fatal;

            public void Trace(string message, Exception ex = null) => Write(LogLevel.Trace, message, ex);
            public void Debug(string message, Exception ex = null) => Write(LogLevel.Debug, message, ex);
            public void Debug(string message, params object[] ps) => Write(LogLevel.Debug, string.Format(message, ps), null);
            public void Info(string message, Exception ex = null) => Write(LogLevel.Info, message, ex);
            public void Warn(string message, Exception ex = null) => Write(LogLevel.Warn, message, ex);
            public void Error(string message, Exception ex = null) => Write(LogLevel.Error, message, ex);
            public void Fatal(string message, Exception ex = null) => Write(LogLevel.Fatal, message, ex);

            private void Write(LogLevel level, string message, Exception ex)
            {
                if (level < MinimumLevel)
                {
                    return;
                }

                Console.Error.WriteLine("{0}|{1}|{2}|{3}{4}", DateTime.Now.ToString("HH:mm:ss.fff"), level.ToString().ToUpperInvariant(),
                    _name, message, ex == null ? string.Empty : " --> " + ex);
            }
        }
    }
}
