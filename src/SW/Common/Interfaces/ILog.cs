/*
 * Logging interface with three levels, each taking one message string.
 */
namespace SW.Common.Interfaces
{
    public interface ILog
    {
        void Debug(string message);
        void Info(string message);
        void Error(string message);
    }
}
