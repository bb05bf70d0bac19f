/*
 * Provides one process-wide downloader that fetches files, strings and read streams through a
 * single UTF-8 WebClient. The instance is created lazily under a static lock. Every operation on
 * the shared client runs under a second lock, so calls from different threads take turns. File and
 * string downloads do not throw for null arguments, web failures or unsupported requests. They
 * post an Information message to the MessageService queue instead, and its registered consumers
 * decide how to report it.
 */
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace OneApi.Gateways
{
    public class DownloadService : IDownloadService
    {
        private static IDownloadService instance;
        private static readonly object key = new object();

        public static IDownloadService Instance
        {
            get
            {
                lock (key) 
                {
                    if (instance == null) 
                    {
                        instance = new DownloadService();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Serializes use of webClient, because a WebClient runs one operation at a time and throws
        /// NotSupportedException when a second one starts while it is busy.
        /// </summary>
        private readonly object downloadKey = new object();
        private WebClient webClient;

        private DownloadService()
        {
            webClient = new WebClient { Encoding = Encoding.UTF8};
        }

        public void DownloadFile(string address, string downloadPath)
        {
            lock (downloadKey)
            {
                try
                {
                    webClient.DownloadFile(address, downloadPath);
                }
                catch (ArgumentNullException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[ArgumentNullException]\n\n" + x.Message + "\n" + x.InnerException));
                }
                catch (WebException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[WebException]\n\n" + x.Message + "\n" + x.InnerException));
                }
                catch (NotSupportedException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[NotSupportedException]\n\n" + x.Message + "\n" + x.InnerException));
                }
            }
        }

        /// <summary>
        /// Returns the downloaded text, or an empty string when one of the caught exceptions
        /// occurred.
        /// </summary>
        public string DownloadString(string address)
        {
            var output = string.Empty;
            lock (downloadKey)
            {
                try
                {
                    output = webClient.DownloadString(address);
                }
                catch (ArgumentNullException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[ArgumentNullException]\n\n" + x.Message + "\n" + x.InnerException));
                }
                catch (WebException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[WebException]\n\n" + x.Message + "\n" + x.InnerException));
                }
                catch (NotSupportedException x)
                {
                    MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "[NotSupportedException]\n\n" + x.Message + "\n" + x.InnerException));
                }
            }
            return output;
        }

        /// <summary>
        /// Exceptions are not caught here and reach the caller, who owns the returned stream and
        /// must dispose it. The lock covers only opening the stream, so reading it happens outside
        /// the lock.
        /// </summary>
        public Stream OpenRead(string path)
        {
            Stream output = null;
            lock (downloadKey)
            {
                output = webClient.OpenRead(path);
            }
            return output;
        }
    }
}
