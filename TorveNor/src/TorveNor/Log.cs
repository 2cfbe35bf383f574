/*
 * Writes formatted log lines at or above one process-wide level. Each instance adds only its
 * category. Every overload funnels into Write. Write filters by level, formats the message through
 * Format and builds the line. Then, under a lock shared by all instances, it rolls the file over
 * if it has reached the size limit and appends the line. Path, size, backup count and level are
 * static, so changing one affects every logger at once. A failed write is dropped, so logging
 * never throws IOException or UnauthorizedAccessException at the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace TorveNor
{
    /// <summary>
    /// The platform's logger: every instance writes to one log file (<see cref="LogFilePath"/>),
    /// rolled over at <see cref="LogFileMaxSize"/> bytes into <see cref="LogMaxBackups"/> backups.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// This lock is static, so the size check, the rollover and the append of every instance
        /// run one at a time, and two threads can never both roll the same file.
        /// </summary>
        private static readonly object fileLock = new object();

        public static string LogFilePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "Server.log");
        /// <summary>
        /// The default is 10 * 1024 * 1024 = 10,485,760 bytes; zero or less turns rollover off.
        /// </summary>
        public static long LogFileMaxSize { get; set; } = 10 * 1024 * 1024;
        public static int LogMaxBackups { get; set; } = 5;
        /// <summary>
        /// This is the lowest level written; LogLevel's declared order Debug &lt; Info &lt; Warn
        /// &lt; Error &lt; Fatal turns the check in Write into a threshold.
        /// </summary>
        public static LogLevel Level { get; set; } = LogLevel.Debug;

        private readonly string category;

        public Log(string category) { this.category = category; }
        /// <summary>
        /// A null type gives the empty category instead of failing.
        /// </summary>
        public Log(Type type) : this(type == null ? "" : type.Name) { }

        /// <summary>
        /// Each flag is true when Level is at or below that level; for example, Level = Warn makes
        /// IsDebugEnabled false and the other two true.
        /// </summary>
        public bool IsDebugEnabled => Level <= LogLevel.Debug;
        public bool IsWarnEnabled => Level <= LogLevel.Warn;
        public bool IsErrorEnabled => Level <= LogLevel.Error;

        /// <summary>
        /// This is always written at Info, with INITIALIZE put before the text.
        /// </summary>
        public void LogInitialize(string message) => Write(LogLevel.Info, null, "INITIALIZE " + message, null, null);

        // A call such as LogDebug(null, "text {0}", arg) names no sender: the message then comes first in args.
        public void LogDebug(string message, params object[] args) => Write(LogLevel.Debug, null, message, args, null);
        /// <summary>
        /// A message that is not a string becomes null here, so Format then looks for the text in
        /// args instead.
        /// </summary>
        public void LogDebug(object sender, object message, params object[] args) => Write(LogLevel.Debug, sender, message as string, args, null);
        public void LogWarn(string message, params object[] args) => Write(LogLevel.Warn, null, message, args, null);
        public void LogWarn(object sender, object message, params object[] args) => Write(LogLevel.Warn, sender, message as string, args, null);
        public void LogError(string message) => Write(LogLevel.Error, null, message, null, null);
        public void LogError(Exception exception) => Write(LogLevel.Error, null, exception?.Message, null, exception);
        public void LogError(Exception exception, string message) => Write(LogLevel.Error, null, message, null, exception);
        public void LogError(object sender, string message) => Write(LogLevel.Error, sender, message, null, null);
        public void LogError(object sender, Exception exception) => Write(LogLevel.Error, sender, exception?.Message, null, exception);
        public void LogError(object sender, Exception exception, string message) => Write(LogLevel.Error, sender, message, null, exception);
        public void LogException(object sender, Exception exception) => Write(LogLevel.Error, sender, exception?.Message, null, exception);
        public void LogFatal(object sender, string message, Exception exception) => Write(LogLevel.Fatal, sender, message, null, exception);

        public void Debug(string message, params object[] args) => Write(LogLevel.Debug, null, message, args, null);
        public void Warn(string message, params object[] args) => Write(LogLevel.Warn, null, message, args, null);
        public void Error(string message, params object[] args) => Write(LogLevel.Error, null, message, args, null);
        /// <summary>
        /// With no message given, the exception's own message becomes the text.
        /// </summary>
        public void Error(Exception exception, string message = null) => Write(LogLevel.Error, null, message ?? exception?.Message, null, exception);
        public void Fatal(string message, params object[] args) => Write(LogLevel.Fatal, null, message, args, null);

        /// <summary>
        /// Trace: a null message with args ["n={0}", 7] makes "n={0}" the message and [7] the args,
        /// and the result is "n=7".
        /// </summary>
        private static string Format(string message, object[] args)
        {
            if (message == null && args != null && args.Length > 0 && args[0] is string first)
            {
                message = first;
                args = args.Skip(1).ToArray();
            }
            // With nothing to substitute, the message comes back untouched, so braces in a plain
            // message are never parsed.
            if (message == null || args == null || args.Length == 0) return message;
            try { return string.Format(message, args); }
            catch (FormatException) { return message + " " + string.Join(", ", args); }
        }

        private void Write(LogLevel level, object sender, string message, object[] args, Exception exception)
        {
            // This drops anything below the threshold, e.g. Debug and Info lines when Level is
            // Warn.
            if (level < Level) return;
            message = Format(message, args);
            StringBuilder line = new StringBuilder();
            line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(" [").Append(level.ToString().ToUpperInvariant()).Append("] ")
                .Append(category);
            // A Type sender is shown by its own name; any other sender is shown by its runtime
            // type's name.
            if (sender != null) line.Append(" (").Append(sender is Type t ? t.Name : sender.GetType().Name).Append(")");
            line.Append(": ").Append(message);
            // The exception goes on the next line in its ToString form, which includes the stack
            // trace.
            if (exception != null) line.AppendLine().Append(exception);
            lock (fileLock)
            {
                try
                {
                    // The path is read once inside the lock, so the folder, the rollover and the
                    // append all use the same file even if LogFilePath changes meanwhile.
                    string path = LogFilePath;
                    string dir = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    // Rollover runs before the append and sees the size without this line, so a
                    // file can pass the limit by one line.
                    RollOver(path);
                    File.AppendAllText(path, line.AppendLine().ToString());
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        private static void RollOver(string path)
        {
            FileInfo file = new FileInfo(path);
            // A missing file, a limit of zero or less, or a file still under the limit leaves
            // everything as it is.
            if (!file.Exists || LogFileMaxSize <= 0 || file.Length < LogFileMaxSize) return;
            // The loop goes downward so each move lands on a slot already freed; with 5 backups,
            // .4→.5 (the old .5 is deleted), then .3→.4, .2→.3 and .1→.2.
            for (int i = LogMaxBackups - 1; i >= 1; i--)
            {
                string from = path + "." + i;
                if (File.Exists(from)) { File.Delete(path + "." + (i + 1)); File.Move(from, path + "." + (i + 1)); }
            }
            // The current file then becomes .1; with no backups allowed, it is simply deleted, and
            // the next append starts a fresh file.
            if (LogMaxBackups > 0) { File.Delete(path + ".1"); File.Move(path, path + ".1"); }
            else File.Delete(path);
        }
    }

    public enum LogLevel { Debug, Info, Warn, Error, Fatal }
}
