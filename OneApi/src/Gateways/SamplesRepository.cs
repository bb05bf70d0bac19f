/*
 * Fetches samples feeds over the download service through one lock-guarded shared instance.
 * CurrentVersion is read from files under the install root, and Feeds starts with a single C++
 * manifest for that version. BaseAddress is derived from the first feed's folder, and DownloadFile
 * and OpenRead resolve relative paths against it. GetInflatedFeed downloads a feed, retrying
 * against the "latest" manifest when the versioned one comes back empty. It then deserializes and
 * validates the samples and queues messages for empty, unparsable or invalid feeds.
 */
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using OneApi.Core.Entities;
using OneApi.Core.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OneApi.Core.ExtensionMethods;

namespace OneApi.Gateways
{
	public class SamplesRepository : ISamplesRepository
	{
		private static ISamplesRepository instance;
		private IDownloadService downloadService;
		private static object key = new object();

		/// <summary>
		/// Re-read on every access. It prefers etc\samples-version-tag.txt, then bin\version.txt,
		/// and returns trimmed text. A missing install root, a missing or blank file, or a read
		/// error all give "latest".
		/// </summary>
		public static string CurrentVersion
		{
			get
			{
				if (WindowsOS.GetRootInstallLocation() is DirectoryInfo installRoot)
				{
					string versionPath = Path.Combine(installRoot.FullName, "dev-utilities\\latest\\etc\\samples-version-tag.txt");
					if (!File.Exists(versionPath))
					{
						versionPath = Path.Combine(installRoot.FullName, "dev-utilities\\latest\\bin\\version.txt");
					}

					if (File.Exists(versionPath))
					{
						try
						{
							var tagVersion = File.ReadAllText(versionPath);
							if (!string.IsNullOrWhiteSpace(tagVersion))
							{
								return tagVersion.Trim();
							}
						}
						catch
						{
							// ignored
						}
					}
				}

				return "latest";
			}
		}

		/// <summary>
		/// Lazily creates the single instance under a lock.
		/// </summary>
		public static ISamplesRepository Instance
		{
			get
			{
				lock (key)
				{
					if (instance == null)
					{
						instance = new SamplesRepository();
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// The folder of the first feed, read each time, so that a feed set from the command line
		/// or moved to "latest" is followed.
		/// </summary>
		public string BaseAddress => Feeds.First().Location.Parent().AbsoluteUri;

		private ISampleValidator Validator { get; set; } = new SampleValidator();

		/// <summary>
		/// CurrentVersion is evaluated once here, when the instance is built, so the default
		/// manifest keeps that version.
		/// </summary>
		public List<IFeed> Feeds { get; set; } = new List<IFeed>
		{
			new Feed("C++", SamplesStrings.ConstructManifestUri(CurrentVersion,"cpp"))
		};

		private SamplesRepository()
		{
			downloadService = DownloadService.Instance;
		}

		public void DownloadFile(string address, string downloadPath)
		{
			// The relative address is resolved against the first feed's folder, whichever feed was
			// read.
			downloadService.DownloadFile(Path.Combine(BaseAddress, address), downloadPath);
		}

		public string GetFeed(IFeed feed, bool fallback = false)
		{
			string result = string.Empty;
			if (feed != null && feed.Location != null)
			{
				result = downloadService.DownloadString(feed.Location.AbsoluteUri);

				// The retry needs all three conditions: an empty download, a version other than
				// "latest", and fallback requested. "../latest/cpp.json" turns
				// "/samples/v1/cpp.json" into "/samples/latest/cpp.json". UpdateUri changes the
				// caller's feed, so BaseAddress follows it when that feed is first in Feeds.
				if (result == string.Empty && CurrentVersion != "latest" && fallback)
				{
					// The fallback always targets the "cpp" manifest of "latest" beside the feed's
					// version folder, whatever feed was passed in.
					feed.UpdateUri(new Uri(feed.Location, "../latest/cpp.json"));
					result = downloadService.DownloadString(feed.Location.AbsoluteUri);
					// The message is queued after the retry whether or not the retry returned
					// content.
					MessageService.Instance.EnQueue(
					    new OneApiMessage(MessageType.FeedLatest,
					        $"{CurrentVersion} feed is empty.\nFeed location has been changed to: {feed.Location.AbsoluteUri}"));
				}			
			}
			return result;
		}

		public List<ISample> GetInflatedFeed(IFeed feed, bool supressDialogs = true)
		{
			List<ISample> feedItems = null;

			// Always allows the fallback to "latest".
			string jFeed = GetFeed(feed, true);

			// An empty result after any fallback is reported as an empty feed, and an empty list
			// is returned.
			if (string.IsNullOrEmpty(jFeed))
			{
                MessageService.Instance.EnQueue(new OneApiMessage(MessageType.FeedEmpty, "The samples feed is empty.", "Samples Feed"));
                return new List<ISample>();
			}

			try
			{
				feedItems = JsonConvert.DeserializeObject<Sample[]>(jFeed).ToList<ISample>();
			}
			catch (Exception e)
			{
                MessageService.Instance.EnQueue(new OneApiMessage(MessageType.FeedEmpty, "There was an error parsing the samples feed.\n\n" + e.Message, "Samples Feed"));
                feedItems = new List<ISample>();
			}

			Validator.Validate(feedItems, out List<ISample> schemaErrors);

			// Invalid samples stay in the returned list. Their trimmed IDs are only reported, one
			// per line, when dialogs are not suppressed.
			if (schemaErrors.Count > 0 && !supressDialogs)
			{
				var schemaErrorsList = string.Join("\n", schemaErrors.Select(x => x.ID.Trim()));

                MessageService.Instance.EnQueue(new OneApiMessage(MessageType.SchemaError,
				    "The following samples have schema errors:\n" + schemaErrorsList, "Schema Errors"));
			}

			return feedItems;
		}

		public Stream OpenRead(string path)
		{
			// Resolves the path against BaseAddress, so the stream comes from the first feed's
			// folder.
			return downloadService.OpenRead(Path.Combine(BaseAddress, path));
		}

		public async Task<Stream> OpenReadAsync(string path)
		{
			return await Task.Run(() => OpenRead(path));
		}
	}
}
