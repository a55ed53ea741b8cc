/*
 * Hands out named loggers that all append to one log file in the temp folder.
 */
using System;
using System.IO;
using SW.Common.Interfaces;

namespace SW.Common.Logger
{
    // Appends "time level name message" lines to swpdm.log in the temp folder
    public static class LogManager
    {
        /// <summary>
        /// One lock shared by every logger, so lines written from several threads do not
        /// interleave.
        /// </summary>
        private static readonly object fileLock = new object();

        public static ILog GetLogger(string name)
        {
            // A new logger on each call; it keeps only its name.
            return new FileLog(name);
        }

        private class FileLog : ILog
        {
            private readonly string name;

            public FileLog(string name)
            {
                this.name = name;
            }

            public void Debug(string message) => Write("DEBUG", message);
            public void Info(string message) => Write("INFO", message);
            public void Error(string message) => Write("ERROR", message);

            private void Write(string level, string message)
            {
                lock (fileLock)
                {
                    // Opens, appends one line to and closes the file on each call, creating the
                    // file when it is missing.
                    File.AppendAllText(Path.Combine(Path.GetTempPath(), "swpdm.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {name} {message}{Environment.NewLine}");
                }
            }
        }
    }
}
