/*
 * Five severities in rising order, from Debug (0) to Fatal (4).
 */
namespace OneApi.Core.Contracts.MessageQueue
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
