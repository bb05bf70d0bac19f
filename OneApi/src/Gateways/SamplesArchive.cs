/*
 * Serves samples feeds from a local folder through one shared, lock-guarded instance whose base
 * directory must be set before use. Feeds lists each JSON file in that folder as a feed. GetFeed
 * reads one file's text and re-points the base at that file's folder. GetInflatedFeed builds on
 * GetFeed by deserializing the samples and validating them, queueing user messages on failure.
 * OpenRead then resolves relative paths against the current base. Any member that needs the base
 * throws BaseDirectoryNotDefinedException while it is unset.
 */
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
using OneApi.Exceptions;

namespace OneApi.Gateways
{
	public class SamplesArchive : ISamplesArchive
	{
		static readonly object key = new object();
		static ISamplesArchive instance = null;

		/// <summary>
		/// The first call must pass a directory or it throws. A directory passed on a later call is
		/// ignored, because the Base setter only assigns while the base is still null.
		/// </summary>
		public static ISamplesArchive GetInstance(DirectoryInfo baseDir = null)
		{
			lock (key)
			{
				if (instance == null)
				{
					instance = new SamplesArchive();
				}

				if (baseDir == null && instance.Base == null)
				{
					throw new BaseDirectoryNotDefinedException();
				}

				if (baseDir != null)
				{
					instance.Base = baseDir;
				}

				return instance;
			}
		}

		DirectoryInfo _base;
		public DirectoryInfo Base
		{
			get => _base;
			// Set-once: the first assignment stores the value and creates the folder on disk if it
			// is missing, and later assignments are dropped.
			set
			{
				if (_base == null)
				{
					_base = value;
					CreateBaseDirectory(_base);
				}
			}
		}

		public static bool Initialized => instance?.Base != null;

		private ISampleValidator Validator { get; set; } = new SampleValidator();

		private SamplesArchive() { }

		public List<IFeed> Feeds
		{
			get
			{
				if (_base == null)
				{
					throw new BaseDirectoryNotDefinedException();
				}

				List<IFeed> feeds = new List<IFeed>();
				_base.GetFiles("*.json").ToList().ForEach(x =>
				{
					var name = Path.GetFileNameWithoutExtension(x.Name);
					// The file "cpp.json" becomes the feed "C++". Any other file keeps its bare
					// name, so "python.json" becomes "python".
					feeds.Add(new Feed(name == "cpp" ? "C++" : name, new Uri(x.FullName)));
				});

				return feeds;
			}
		}

		public void CreateBaseDirectory(DirectoryInfo dInfo)
		{
			if (!dInfo.Exists)
			{
				dInfo.Create();
			}
		}

		public string GetFeed(IFeed feed)
		{
			if (_base == null)
			{
				throw new BaseDirectoryNotDefinedException();
			}

			Uri path = null;
			try
			{
				// If computing the parent throws ArgumentNullException, the feed text is empty,
				// and GetInflatedFeed reports that as an empty feed.
				path = feed.Location.Parent() ;
			}
			catch (ArgumentNullException)
			{
				return string.Empty;
			}

			// Writing the field bypasses the set-once setter, so later OpenRead calls resolve
			// against the folder of the feed read last.
			_base = new DirectoryInfo(path.LocalPath);
			return File.ReadAllText(feed.Location.LocalPath);
		}

		public List<ISample> GetInflatedFeed(IFeed feed, bool suppressDialogs = true)
		{
			List<ISample> feedItems = null;

			// A missing feed file yields an empty list with no queued message, unlike an empty or
			// unparsable file.
			if(!File.Exists(feed.Location.LocalPath))
			{
				return new List<ISample>();
			}

			string jFeed = GetFeed(feed);

			if (string.IsNullOrEmpty(jFeed))
			{				
				MessageService.Instance.EnQueue(new OneApiMessage(MessageType.FeedEmpty, "The Archived samples feed is empty.", "Samples Feed"));
				return new List<ISample>();
			}

			try
			{
				feedItems = JsonConvert.DeserializeObject<Sample[]>(jFeed).ToList<ISample>();
			}
			catch (Exception e)
			{
				MessageService.Instance.EnQueue(new OneApiMessage(MessageType.FeedEmpty, "There was an error parsing the Archived samples feed.\n\n" + e.Message, "Samples Feed"));
				feedItems = new List<ISample>();
			}			

			Validator.Validate(feedItems, out List<ISample> schemaErrors);

			// Schema errors only produce a message when dialogs are not suppressed, listing the
			// trimmed sample IDs one per line. feedItems is returned either way.
			if (schemaErrors.Count > 0 && !suppressDialogs)
			{
				var schemaErrorsList = string.Join("\n", schemaErrors.Select(x => x.ID.Trim()));

				MessageService.Instance.EnQueue(new OneApiMessage(MessageType.SchemaError,
				    "The following samples have schema errors:\n" + schemaErrorsList, "Schema Errors"));				
			}

			return feedItems;
		}

		public Stream OpenRead(string path)
		{
			if (_base == null)
			{
				throw new BaseDirectoryNotDefinedException();
			}

			FileStream fs = null;
			// The path is joined with a single backslash: base "C:\s\" plus "a\b.txt" gives
			// "C:\s\a\b.txt".
			string fullPath = $"{_base.FullName.TrimEnd('\\')}\\{path}";

			if (File.Exists(fullPath))
			{
				try
				{
					fs = File.OpenRead(fullPath);
				}
				catch (Exception)
				{
				}
			}
			// Returns null when the file is absent or cannot be opened, so callers must check for
			// null.
			return fs;
		}

		public async Task<Stream> OpenReadAsync(string path)
		{
			// Runs the synchronous open on a thread-pool thread.
			return await Task.Run(() => OpenRead(path));
		}
	}
}
