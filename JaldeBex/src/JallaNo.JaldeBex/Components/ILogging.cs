/*
 * Log severities ordered from Fatal (0) to Trace (5), and a contract for logging a message at one.
 */
using System.Xml.Serialization;

namespace JallaNo.JaldeBex.Components
{
    public enum LogLevel
    {
        Fatal,
        Error,
        Warn,
        Info,
        Debug,
        Trace
    }

    public interface ILogging
    {
        void Log(string message, LogLevel level);
    }
}
