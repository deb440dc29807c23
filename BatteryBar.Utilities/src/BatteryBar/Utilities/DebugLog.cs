using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// Event and error log. Entries are kept in memory and written to the log file in
    /// Setting.SettingsPath by Flush, but only while Setting.EnableDebugLogging is on. Nothing here
    /// throws into a caller.
    /// </summary>
    public static class DebugLog
    {
        public enum LogLevel { Verbose, Debug, Info, Warning, Error, Critical, Throw }

        public const string FileName = "BatteryBar.log";

        private static readonly object _lock = new object();
        private static readonly List<string> _entries = new List<string>();

        public static void Log(string message) { Write(LogLevel.Info, message); }

        public static void Log(string format, params object[] args) { Write(LogLevel.Info, Format(format, args)); }

        public static void Log(Exception ex) { LogException(LogLevel.Error, ex, null); }

        public static void Log(LogLevel level, string message) { Write(level, message); }

        public static void Log(LogLevel level, string format, params object[] args) { Write(level, Format(format, args)); }

        public static void LogException(Exception ex) { LogException(LogLevel.Error, ex, null); }

        /// <summary>
        /// The message of the last error logged, for the error notice.
        /// </summary>
        public static string LastError { get; private set; }

        public static void LogException(LogLevel level, Exception ex, string message = null)
        {
            if (level >= LogLevel.Error && ex != null)
                LastError = ex.Message;
            Write(level, (message == null ? string.Empty : message + Environment.NewLine) + (ex == null ? "(null exception)" : ex.ToString()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogMethod(LogLevel level = LogLevel.Debug, string message = null)
        {
            Write(level, CallerName() + (string.IsNullOrEmpty(message) ? string.Empty : ": " + message));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogMethod(string message)
        {
            Write(LogLevel.Debug, CallerName() + (string.IsNullOrEmpty(message) ? string.Empty : ": " + message));
        }

        public static void LogObject(object obj) { LogObject(LogLevel.Info, obj); }

        public static void LogObject(LogLevel level, object obj)
        {
            try
            {
                if (obj == null)
                {
                    Write(level, "(null)");
                    return;
                }
                StringBuilder text = new StringBuilder(obj.GetType().Name);
                foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.GetIndexParameters().Length == 0)
                        text.AppendFormat(" {0}={1}", property.Name, property.GetValue(obj, null));
                }
                Write(level, text.ToString());
            }
            catch (Exception ex)
            {
                Write(level, obj + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Writes the entries logged so far to the log file when logging is on, then forgets them.
        /// </summary>
        public static void Flush(bool writeHeader = true)
        {
            string[] entries;
            lock (_lock)
            {
                entries = _entries.ToArray();
                _entries.Clear();
            }
            try
            {
                if (!Setting.EnableDebugLogging)
                    return;
                StringBuilder text = new StringBuilder();
                if (writeHeader)
                {
                    text.AppendLine("==== BatteryBar " + typeof(DebugLog).Assembly.GetName().Version + " log, " + DateTime.Now.ToString("u")
                        + ", " + Environment.OSVersion + ", CLR " + Environment.Version + " ====");
                }
                foreach (string entry in entries)
                    text.AppendLine(entry);
                File.AppendAllText(GetLogFile(), text.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// The log file as written so far followed by the entries not yet written.
        /// </summary>
        public static string ReadLog()
        {
            StringBuilder text = new StringBuilder();
            try
            {
                if (File.Exists(GetLogFile()))
                    text.Append(File.ReadAllText(GetLogFile()));
                lock (_lock)
                {
                    foreach (string entry in _entries)
                        text.AppendLine(entry);
                }
            }
            catch
            {
            }
            return text.ToString();
        }

        public static string GetLogFile()
        {
            return Path.Combine(Setting.SettingsPath, FileName);
        }

        private static void Write(LogLevel level, string message)
        {
            try
            {
                string entry = string.Format("{0:HH:mm:ss.fff} [{1}] {2,-8} {3}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, level, message);
                lock (_lock)
                {
                    _entries.Add(entry);
                    // The oldest entries make room once the memory log grows large.
                    if (_entries.Count > 5000)
                        _entries.RemoveRange(0, 1000);
                }
            }
            catch
            {
            }
        }

        private static string Format(string format, object[] args)
        {
            try
            {
                return args == null || args.Length == 0 ? format : string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CallerName()
        {
            try
            {
                MethodBase method = new StackFrame(2).GetMethod();
                return method == null ? "?" : method.DeclaringType + "." + method.Name;
            }
            catch
            {
                return "?";
            }
        }
    }
}
