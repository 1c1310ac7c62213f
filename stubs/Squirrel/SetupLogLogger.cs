/*
 * Stand-in for Squirrel's SetupLogLogger: the Splat logger the start registers while the updater
 * runs. It writes the entries at or above Level to the trace output.
 */
using System;
using System.Diagnostics;
using Splat;

namespace Squirrel
{
    public sealed class SetupLogLogger : ILogger, IDisposable
    {
        public SetupLogLogger(bool saveInTemp, string commandSuffix)
        {
        }

        public LogLevel Level { get; set; }

        public void Write(string message, LogLevel logLevel)
        {
            if (logLevel >= Level) Trace.WriteLine(logLevel + ": " + message, "Squirrel");
        }

        public void Write(Exception exception, string message, LogLevel logLevel)
        {
            Write(message + " " + exception, logLevel);
        }

        public void Write(string message, Type type, LogLevel logLevel)
        {
            Write(type.Name + ": " + message, logLevel);
        }

        public void Write(Exception exception, string message, Type type, LogLevel logLevel)
        {
            Write(type.Name + ": " + message + " " + exception, logLevel);
        }

        public void Dispose()
        {
        }
    }
}
