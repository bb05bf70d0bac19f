/*
 * Logging contract with one method per severity, matching LogLevel's five levels. Debug may take
 * an exception, Info and Warning take none, and Error and Fatal always take one.
 */
using System;

namespace OneApi.Core.Contracts
{
    public interface IOneApiLogger
    {
        void Debug(string message);

        void Debug(Exception exception, string message);

        void Info(string message);

        void Warning(string message);

        void Error(Exception exception, string message);

        void Fatal(Exception exception, string message);
    }
}
