/*
 * Writes log entries through NLog to a text file under the root configuration directory, and also
 * logs queued Information messages. The constructor builds a file target that archives by size,
 * installs it as the global NLog configuration and then obtains the named logger. Every logging
 * method returns early for null, empty or whitespace messages. Because LogManager.Configuration is
 * global, constructing another instance replaces the configuration for the whole process.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;

namespace OneApi.Gateways
{
    [Export(typeof(IOneApiLogger))]
    public class OneApiLogger : IOneApiLogger, IOneApiMessageConsumer
    {
        public Guid Id { get { return new Guid("63566E07-B899-428A-A00E-61B73D36B7E2"); } }

        NLog.Logger Logger;

        [ImportingConstructor]
        public OneApiLogger()
        {
            var filename = "log";
            var loggerName = "Main";
            // For example, with a root directory of C:\Root the log goes to
            // C:\Root\Samples\Logs\log.txt, and archives go into an Archives folder beside it.
            var logfilePath = Path.Combine(Program.RootConfigDirectory, $"Samples\\Logs\\{filename}.txt");
            var target = ConfigureFileTarget(loggerName, logfilePath, filename);

            var config = new LoggingConfiguration();
            SetConfiguration(config, target);
            Logger = LogManager.GetLogger(loggerName);
        }

        /// <summary>
        /// Debug entries are passed to NLog, but the only rule set up here starts at Info, so they
        /// are not written to the file target.
        /// </summary>
        public void Debug(string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Debug(message);
        }

        public void Debug(Exception exception, string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Debug(exception, message);
        }

        public void Info(string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Info(message);
        }

        public void Warning(string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Warn(message);
        }

        public void Error(Exception exception, string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Error(exception, message);
        }

        public void Fatal(Exception exception, string message)
        {
            if (string.IsNullOrEmpty(message)
                || string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            Logger.Fatal(exception, message);
        }

        private FileTarget ConfigureFileTarget(string loggerName, string logfilePath, string filename)
        {
            // The file is archived once it exceeds 10,000,000 bytes. Archives are numbered by date
            // and sequence and removed after 31 days. The file is reopened for each write so that
            // several writers can append to it.
            return new FileTarget(loggerName)
            {
                FileName = logfilePath,
                ArchiveFileName = Path.Combine(Path.GetDirectoryName(logfilePath), $"Archives\\{filename}.txt"),
                ArchiveAboveSize = 10000000,
                ArchiveNumbering = ArchiveNumberingMode.DateAndSequence,
                ConcurrentWrites = true,
                KeepFileOpen = false,
                MaxArchiveDays = 31,
            };
        }

        private void SetConfiguration(LoggingConfiguration config, FileTarget target)
        {
            if (config == null
                || target == null)
            {
                return;
            }

            // The "*" pattern applies the rule to every logger name, not only Main, for levels
            // Info through Fatal.
            config.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, target, "*");
            LogManager.Configuration = config;
        }

        public void Consume(IOneApiMessage message)
        {
            // Only Information-flagged messages are logged, at Info level, and Info skips blank
            // content.
            if (message.Type.HasFlag(MessageType.Information))
            {
                Info(message.Content);
            }
        }

        public Task ConsumeAsync(IOneApiMessage message)
        {
            return Task.Run(() =>
            {
                Consume(message);
            });
        }
    }
}
