/*
 * Appends tab-separated lines to one file, each holding a millisecond timestamp, the level, the
 * source name and the message. Write drops any message below the level given at construction.
 * Error puts any stack trace on the same line, so each entry stays a single line.
 */
using System;
using System.IO;

namespace SPAxnCOMwrapDT
{
    public enum LogLevel { Info, Error }

    public class Logger
    {
        private readonly string source;
        private readonly string path;
        private readonly LogLevel level;

        public Logger(string source, string path, LogLevel level)
        {
            this.source = source;
            this.path = path;
            this.level = level;
        }

        public void Info(string message)
        {
            Write(LogLevel.Info, message);
        }

        public void Error(string message, string stackTrace)
        {
            Write(LogLevel.Error, String.IsNullOrEmpty(stackTrace) ? message : message + " " + stackTrace.Replace(Environment.NewLine, " "));
        }

        private void Write(LogLevel kind, string message)
        {
            // Info sorts before Error, so a logger built with LogLevel.Error writes only Error
            // calls, and one built with Info writes both.
            if (kind >= level)
                File.AppendAllText(path, String.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}{4}", DateTime.Now, kind, source, message, Environment.NewLine));
        }
    }
}
