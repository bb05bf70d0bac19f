/*
 * Brings a local sample archive in line with the online samples repository. Handle gathers samples
 * from the online and offline feeds, and CrossCheck turns the two lists into additions and
 * deletions. Each online feed file is then refreshed in the archive base, and each added sample's
 * cpp.tar.gz is copied there. Nothing is written when the online feeds yield no samples.
 */
using System.IO;
using System;
using OneApi.Core.Dto;
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using OneApi.Core.Entities;
using System.Collections.Generic;
using System.Linq;

namespace OneApi.UseCases
{
    public class ReconcileSampleArchiveInteractor : IRequestHandler<ReconcileSamplesRequestMessage, ReconcileSamplesResponseMessage>
    {
        #region Properties
        /// <summary>
        /// Gets the sample repo.
        /// </summary>
        /// <value>
        /// The sample repo.
        /// </value>
        public ISamplesRepository SamplesRepository { get; }

        /// <summary>
        /// Get or Sets the samples archive
        /// </summary>
        /// <value>
        /// The samples archive.
        /// </value>
        public ISamplesArchive SamplesArchive { get; }

        /// <summary>
        /// Gets the operating system.
        /// </summary>
        /// <value>
        /// The operating system.
        /// </value>
        public IOperatingSystem OperatingSystem { get; }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        public IOneApiLogger Logger { get; set; }
        #endregion

        public ReconcileSampleArchiveInteractor(ISamplesRepository repo, ISamplesArchive archiveRepo, IOperatingSystem os, IOneApiLogger logger)
        {
            this.SamplesRepository = repo;
            this.SamplesArchive = archiveRepo;
            this.OperatingSystem = os;
            this.Logger = logger;
        }

        #region Interactor
        public ReconcileSamplesResponseMessage Handle(ReconcileSamplesRequestMessage message)
        {
            List<ISample> onlineSamples = new List<ISample>();

            message.OnlineFeeds.ForEach(feed =>
            {
                onlineSamples.AddRange(this.SamplesRepository.GetInflatedFeed(feed, true));
            });

            List<ISample> offlineSamples = new List<ISample>();

            message.OfflineFeeds.ForEach(feed =>
            {
                offlineSamples.AddRange(this.SamplesArchive.GetInflatedFeed(feed, true));
            });

            // Returns before any disk work, leaving the archive unchanged.
            if (onlineSamples.Count == 0)
            {
                return new ReconcileSamplesResponseMessage(false, new List<string>() { "Online samples unavailable. Cannot reconcile." });
            }
            ISampleDeltas sampleDeltas = CrossCheck(onlineSamples, offlineSamples);

            // Created first so the downloads and writes below have a target directory.
            if (!this.SamplesArchive.Base.Exists)
            {
                Directory.CreateDirectory(this.SamplesArchive.Base.FullName);
            }

            // Update
            message.OnlineFeeds.ForEach(feed =>
            {
                //Download 'default.oneapi'
                string defaultFile = "default.oneapi";
                // The last segment of the feed location, e.g. default.oneapi for a location ending
                // in /feeds/default.oneapi; an empty segment list throws.
                string feedFile = feed.Location.Segments.LastOrDefault() ?? throw new Exception("Feed cannot be null.");
                // For default.oneapi the download goes to default.oneapi.tmp, so the current file
                // stays in place until the delete and move below.
                string feedTempPath = Path.Combine(this.SamplesArchive.Base.FullName, string.Equals(feedFile, defaultFile, StringComparison.OrdinalIgnoreCase) ? defaultFile + ".tmp" : defaultFile);
                string feedDestinationPath = Path.Combine(Path.Combine(this.SamplesArchive.Base.FullName, feedFile));

                // Download, delete, then move: if the download throws, the old feed file is kept.
                this.SamplesRepository.DownloadFile(feedFile, feedTempPath);
                this.OperatingSystem.DeleteFile(Path.Combine(this.SamplesArchive.Base.FullName, feedFile));
                this.OperatingSystem.MoveFile(feedTempPath, feedDestinationPath);
            });

            // Add
            sampleDeltas.Additions.ForEach(sample =>
            {
                // Backslashes replace '/', so sample path cpu/vector-add becomes
                // <base>\cpu\vector-add.
                string sampleDirectory = this.SamplesArchive.Base.FullName + "\\" + sample.path.Replace('/','\\');
                // A path resolving outside the base, e.g. through '..' segments, is skipped
                // without writing.
                if (!IsInsideArchiveBase(sampleDirectory))
                {
                    return;
                }
                // Reads <path>/cpp.tar.gz from the repository and writes it as cpp.tar.gz in the
                // sample's archive directory.
                using (Stream stream = this.SamplesRepository.OpenRead(sample.path + "/cpp.tar.gz"))
                {
                    this.OperatingSystem.WriteFile(stream, sampleDirectory, "\\cpp.tar.gz");
                }
            });

            return new ReconcileSamplesResponseMessage(true, new List<string>());
        }

        /// <summary>
        /// Offline samples without an online match become deletions. Those with a match and an
        /// existing archive directory are dropped from the online set, and the rest of that set
        /// become additions. Example: online a, b, c and offline a, d, with a's directory on disk,
        /// give additions b, c and deletion d.
        /// </summary>
        private ISampleDeltas CrossCheck(List<ISample> online, List<ISample> offline)
        {
            List<ISample> deletions = new List<ISample>();
            Dictionary<string, ISample> onlineSamplesHash = GetInitializedOnlineSamplesDictionary(online);

            offline.ForEach(offlineSample =>
            {
                if (!onlineSamplesHash.ContainsKey(offlineSample.path))
                {
                    deletions.Add(offlineSample);
                }
                else if (Directory.Exists(Path.Combine(this.SamplesArchive.Base.FullName, offlineSample.path)))
                {
                    onlineSamplesHash.Remove(offlineSample.path);
                }
            });
            var additions = onlineSamplesHash.Values.ToList();
            return new SampleDeltas(additions, deletions);
        }

        private bool IsInsideArchiveBase(string path)
        {
            // Both paths are made absolute and given a trailing separator, so base ...\Archive\
            // does not match ...\Archive2\x\; case is ignored.
            string basePath = Path.GetFullPath(this.SamplesArchive.Base.FullName);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullPath += Path.DirectorySeparatorChar;
            }
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keys are sample paths; Dictionary.Add throws on a duplicate path, so two online samples
        /// sharing a path make Handle throw.
        /// </summary>
        private Dictionary<string, ISample> GetInitializedOnlineSamplesDictionary(List<ISample> online)
        {
            Dictionary<string, ISample> onlineSamples = new Dictionary<string, ISample>();
            online.ForEach(sample =>
            {
                onlineSamples.Add(sample.path, sample);
            });
            return onlineSamples;
        }
        #endregion
    }
}
