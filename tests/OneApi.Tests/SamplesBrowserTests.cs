/*
 * Drives the samples browser's use cases (browse, open, sync, options, links, new project) end to
 * end against the fixture's feeds over local HTTP. SamplesRepository, SamplesArchive, SearchTree
 * and MessageService are singletons shared by all tests, so each test sets the repository's Feeds
 * itself before acting. Browse blocks on the search tree's BuildCompleted event before any search
 * runs. HostRecorder is a remoting proxy posing as the host's solution and document services; the
 * open tests read its calls back with WaitForCalls, since the host is called after the interactor
 * has returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using OneApi.Core.Dto;
using OneApi.Core.Entities;
using OneApi.Core.Entities.Search;
using OneApi.Core.Interfaces;
using OneApi.Gateways;
using OneApi.Presentation.ViewModels;
using OneApi.Services;
using OneApi.UseCases;
using Xunit;

namespace OneApi.Tests
{
    /// <summary>
    /// The samples browser's jobs through the use cases and gateways, against the served feed.
    /// </summary>
    public class SamplesBrowserTests : IClassFixture<SamplesServer>
    {
        /// <summary>
        /// xUnit creates one server for the whole class before the first test and disposes it after
        /// the last one.
        /// </summary>
        private readonly SamplesServer server;

        public SamplesBrowserTests(SamplesServer server)
        {
            this.server = server;
        }

        [Fact]
        public void BrowseGivesWindowsIdeAndCMakeSamplesByCategoryWithSearchFromLatestWhenTheVersionedFeedIsEmpty()
        {
            var repository = SamplesRepository.Instance;
            // The versioned 2099.1 feed is served empty, and the repository is expected to move to
            // the latest feed, as checked below.
            repository.Feeds = new List<IFeed> { new Feed("unknown", server.Url("2099.1/cpp.json")) };

            var (response, view) = Browse(repository);

            Assert.True(response.Online);
            // The feed's location is rewritten in place to the latest feed.
            Assert.Equal(server.Url("latest/cpp.json"), repository.Feeds[0].Location);
            Assert.Same(response.CategoryData, view.Data);
            // ShowView ran exactly once.
            Assert.Equal(1, view.Shown);
            // Describe flattens the tree into "path: ids" lines. LinuxOnly and CliOnly are in the
            // feed but appear nowhere, and the leading Toolkit segment is dropped. The empty
            // segment in "Graph//Dense" becomes "Other", and MatrixMul also sits under Get
            // Started/Basic through its second category, whose first segment is in lower case.
            Assert.Equal(new[]
            {
                "Get Started: ", "Get Started/Basic: MatrixMul, VectorAdd",
                "Graph: NoPath", "Graph/Other: ", "Graph/Other/Dense: MatrixMul"
            }, Describe(response.CategoryData.Categories, ""));
            // Search runs over the finished tree; only VectorAdd's description mentions vectors.
            Assert.Equal(new[] { "VectorAdd" }, Search("vectors"));
            Assert.Equal(new[] { "MatrixMul", "NoPath" }, Search("graph"));
            // Terms are combined with AND: MatrixMul matches both "graph" and "matrices", while
            // NoPath matches only "graph".
            Assert.Equal(new[] { "MatrixMul" }, Search("graph", "matrices"));
            Assert.Contains(server.Messages, m => m.Type.HasFlag(MessageType.Dialog) && m.Content.Contains("latest/cpp.json"));
            // NoPath has a null path in the feed; it is expected to be reported in a dialog in
            // category "Schema Errors", ending with its name on its own line.
            Assert.Contains(server.Messages, m => m.Type.HasFlag(MessageType.Dialog) && m.Category == "Schema Errors" && m.Content.EndsWith("\nNoPath"));
        }

        [Fact]
        public void BrowseFallsBackToTheOfflineArchiveWithoutServerOrWithAFeedThatIsNotJson()
        {
            var repository = SamplesRepository.Instance;
            // Two failures in turn: a free port with nothing listening on it, then a feed file
            // holding truncated JSON.
            foreach (var feed in new[] { new Uri($"http://127.0.0.1:{SamplesServer.FreePort()}/2099.1/cpp.json"), server.Url("broken/cpp.json") })
            {
                repository.Feeds = new List<IFeed> { new Feed("unknown", feed) };

                var (response, view) = Browse(repository);

                // Online false means the data came from the offline archive, whose feed lists
                // VectorAdd only.
                Assert.False(response.Online);
                // Index 1 is the first line after the top-level "Get Started" line.
                Assert.Equal("Get Started/Basic", Describe(response.CategoryData.Categories, "")[1].Split(':')[0]);
                Assert.Contains("VectorAdd", Search("vectors"));
            }
            // Messages accumulate for the whole class, so these checks can also be met by messages
            // sent during other tests.
            Assert.Contains(server.Messages, m => m.Type.HasFlag(MessageType.Dialog) && m.Content == "The samples feed is empty.");
            Assert.Contains(server.Messages, m => m.Type.HasFlag(MessageType.Dialog) && m.Content.StartsWith("There was an error parsing the samples feed."));
            // The logger is a consumer on the bus: the download error reaches the log file.
            var log = Path.Combine(server.Root, "local/Intel/oneapi/Samples/Logs/log.txt");
            // The log write can lag behind the interactor, so the file is polled up to 50 times at
            // 100 ms (5 s) before the final assertion.
            for (var tries = 0; tries < 50 && !(File.Exists(log) && File.ReadAllText(log).Contains("[WebException]")); tries++) Thread.Sleep(100);
            Assert.Contains("[WebException]", File.ReadAllText(log));
        }

        [Fact]
        public void ChoosingACategoryListsItsSamplesAndChoosingASampleProposesAFolderNameNotYetTaken()
        {
            var repository = SamplesRepository.Instance;
            repository.Feeds = new List<IFeed> { new Feed("unknown", server.Url("latest/cpp.json")) };
            var (response, _) = Browse(repository);
            // The samples window's tree and list, as its handlers build them.
            var root = new Category();
            response.CategoryData.Categories.ForEach(root.Children.Add);
            var tree = new SampleTreeViewModel(root);
            // Get Started has exactly one child, Basic, and Single throws otherwise.
            var basic = tree.FirstGeneration.Single(category => category.Inspiration.Name == "Get Started").Children.Single();
            basic.IsSelected = true;

            // Built from the selected category's samples; the expected order is MatrixMul then
            // VectorAdd, so index 1 below is VectorAdd.
            var list = new SampleListViewModel(basic.Inspiration.Samples.ToList());
            var shown = new SampleViewModel(new Sample());
            shown.Consume(list.Samples[1].Inspiration, list.Samples[1].DependencyState);

            Assert.Equal(new[] { "MatrixMul", "VectorAdd" }, list.Samples.Select(sample => sample.Name));
            Assert.Equal("VectorAdd", shown.Name);
            var location = Path.Combine(server.Root, "repos");
            Directory.CreateDirectory(Path.Combine(location, "VectorAdd"));
            Directory.CreateDirectory(Path.Combine(location, "VectorAdd1"));
            // VectorAdd and VectorAdd1 are taken, so the first free name is VectorAdd2: suffixes
            // are tried upward from 1.
            Assert.Equal("VectorAdd2", WindowsOS.GetUniqueDirectoryPath(location, shown.Name));
            // The search box takes the focus: the tree's selection is cleared.
            tree.DeselectAll(tree.FirstGeneration.ToList());
            Assert.False(basic.IsSelected);
        }

        [Fact]
        public void TheOptionsPageWritesTheOfflineFolderAndItsSwitchToTheSettingsStore()
        {
            var settings = new SettingsRecorder();
            var options = new OptionsViewModel(settings);
            var changed = new List<string>();
            options.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            options.OfflineSamplesDirectory = "/tmp/samples archive";
            options.OfflineSamplesActive = false;

            // Each setter writes straight through to the store under its SamplesSettings
            // collection/property pair.
            Assert.Equal("/tmp/samples archive", settings.GetSetting(SamplesSettings.OfflineSamplesDirectory.Collection, SamplesSettings.OfflineSamplesDirectory.Property));
            Assert.Equal(false, settings.GetSetting(SamplesSettings.OfflineSamplesActive.Collection, SamplesSettings.OfflineSamplesActive.Property));
            Assert.Equal("/tmp/samples archive", options.OfflineSamplesDirectory);
            // Exactly one PropertyChanged is raised per setter, in setter order.
            Assert.Equal(new[] { nameof(options.OfflineSamplesDirectory), nameof(options.OfflineSamplesActive) }, changed);
        }

        [Fact]
        public async Task OpenUnpacksTheSampleIntoANewFolderAndHandsTheGeneratedSolutionAndReadmeToTheHost()
        {
            var repository = SamplesRepository.Instance;
            repository.Feeds = new List<IFeed> { new Feed("unknown", server.Url("latest/cpp.json")) };
            // The host offers IVsSolution and IVsUIShellOpenDocument but not IVsSolution7, unlike
            // the ide test below.
            var host = new HostRecorder(typeof(IVsSolution), typeof(IVsUIShellOpenDocument));
            var location = Path.Combine(server.Root, "projects", "MatrixMul1");
            var interactor = Opener(host, location);

            var response = await interactor.HandleAsync(Request("Samples/MatrixMul", location, "cmake"));

            // The errors are joined into the failure message so that a failing run shows why it
            // failed.
            Assert.True(response.Success, string.Join("\n", response.Errors));
            Assert.True(File.Exists(Path.Combine(location, "src", "main.cpp")));
            // The interactor returns once the open has started; the host gets the solution that
            // cmake generated, then the readme.
            Assert.Equal(new[] { "GetProperty", "CloseSolutionElement", "OpenSolutionFile " + Path.Combine(location, "Sample.sln"),
                "OpenDocumentViaProject " + Path.Combine(location, "README.md") }, host.WaitForCalls(4));
            Assert.Contains("\"sample\", \"sample.vcxproj\"", File.ReadAllText(Path.Combine(location, "Sample.sln")));

            // The server has no archive for Samples/Missing, so the download answers 404 and the
            // single error carries that code.
            var missing = await interactor.HandleAsync(Request("Samples/Missing", Path.Combine(server.Root, "projects", "Missing1"), "cmake"));

            Assert.False(missing.Success);
            Assert.Contains("404", missing.Errors.Single());
        }

        [Fact]
        public async Task OpenHandsTheFolderToTheHostWhenTheSampleNamesNoCMakeAndShipsNoSolution()
        {
            // Here IVsSolution7 is also offered, and the folder is opened through it in place of a
            // solution.
            var host = new HostRecorder(typeof(IVsSolution), typeof(IVsSolution7), typeof(IVsUIShellOpenDocument));
            var location = Path.Combine(server.Root, "projects", "VectorAdd1");

            // The builder list is "ide" only, so no cmake run happens and no .sln is written.
            var response = await Opener(host, location).HandleAsync(Request("Samples/VectorAdd", location, "ide"));

            Assert.True(response.Success, string.Join("\n", response.Errors));
            Assert.Equal(new[] { "GetProperty", "CloseSolutionElement", "OpenFolder " + location,
                "OpenDocumentViaProject " + Path.Combine(location, "README.md") }, host.WaitForCalls(4));
            Assert.False(File.Exists(Path.Combine(location, "Sample.sln")));
        }

        [Fact]
        public void NewProjectOpensTheHostsNewProjectDialog()
        {
            var host = new HostRecorder(typeof(IVsSolution));

            // The proxy serves as the solution service and null as the document service; opening
            // the dialog needs only IVsSolution.
            var response = new ViewNewProjectsInteractor(SolutionService.Instance.Initialize(host.Proxy, null), MessageService.Instance)
                .Handle(new GenericRequestMessage("np"));

            Assert.True(response.Success);
            Assert.Equal(new[] { "CreateNewProjectViaDlg" }, host.WaitForCalls(1));
        }

        [Fact]
        public void SyncMirrorsTheFeedAndEachMissingArchiveAndASecondRunDownloadsNothingNew()
        {
            var repository = SamplesRepository.Instance;
            // The sync feed lists VectorAdd and MatrixMul; the offline folder already holds
            // VectorAdd's archive but not MatrixMul's.
            repository.Feeds = new List<IFeed> { new Feed("unknown", server.Url("sync/cpp.json")) };
            var archive = SamplesArchive.GetInstance();
            var interactor = new ReconcileSampleArchiveInteractor(repository, archive, new WindowsOS(), new OneApiLogger());
            var served = Path.Combine(server.Root, "web/sync/Samples/MatrixMul/cpp.tar.gz");
            var mirrored = Path.Combine(server.Offline, "Samples/MatrixMul/cpp.tar.gz");

            var response = interactor.Handle(new ReconcileSamplesRequestMessage(repository.Feeds, archive.Feeds));

            Assert.True(response.Success, string.Join("\n", response.Errors));
            // The offline feed file is replaced with the served one's exact text.
            Assert.Equal(File.ReadAllText(Path.Combine(server.Root, "web/sync/cpp.json")), File.ReadAllText(Path.Combine(server.Offline, "cpp.json")));
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(mirrored));
            // Only cpp.json sits at the top of the offline folder; the archives go under Samples.
            Assert.Equal(new[] { "cpp.json" }, Directory.GetFiles(server.Offline).Select(Path.GetFileName));

            var before = File.ReadAllBytes(mirrored);
            // The served archive changes, but its mirror already exists, so the second run must
            // leave the mirrored bytes as they were.
            File.WriteAllText(served, "changed");
            response = interactor.Handle(new ReconcileSamplesRequestMessage(repository.Feeds, archive.Feeds));

            Assert.True(response.Success);
            Assert.Equal(before, File.ReadAllBytes(mirrored));
        }

        [Fact]
        public void LinksRefuseARelativeAddress()
        {
            var interactor = new ViewExternalSiteInteractor(new WindowsOS(), MessageService.Instance);

            // A relative address is not a well-formed absolute URI, so it is refused with this
            // single error.
            var response = interactor.Handle(new GenericRequestMessage("docs/get-started.html"));

            Assert.False(response.Success);
            Assert.Equal(new[] { "Uri is not well-formed" }, response.Errors);
        }

        private static (ViewSamplesResponseMessage, ViewRecorder) Browse(ISamplesRepository repository)
        {
            var view = new ViewRecorder { Repository = repository, Archive = SamplesArchive.GetInstance() };
            var built = new ManualResetEventSlim();
            // Subscribed before Handle so that a build finishing during the call still sets the
            // event.
            Action done = built.Set;
            SearchTree.Instance.BuildCompleted += done;
            var response = new ViewSamplesInteractor(view, MessageService.Instance)
                .Handle(new ViewSamplesRequestMessage(repository.Feeds, view.Archive.Feeds, true));
            // Waits up to 10 s for the build. The handler is removed afterwards, so later builds
            // do not signal this event.
            Assert.True(built.Wait(10000));
            SearchTree.Instance.BuildCompleted -= done;
            return (response, view);
        }

        private static List<string> Search(params string[] terms)
        {
            // Returns the IDs of the samples that match every term.
            return SearchTree.Instance.RetrieveSamplesAND(terms.ToList()).Select(s => s.ID).ToList();
        }

        private static List<string> Describe(IEnumerable<ICategory> categories, string parent)
        {
            // Depth-first: each category's line comes before its children's lines, and the
            // children get the path extended by "name/". E.g. "Graph: NoPath", then "Graph/Other:
            // ", then "Graph/Other/Dense: MatrixMul".
            return categories.SelectMany(c => new[] { $"{parent}{c.Name}: {string.Join(", ", c.Samples.Select(s => s.ID))}" }
                .Concat(Describe(c.Children, $"{parent}{c.Name}/"))).ToList();
        }

        /// <summary>
        /// The open job as the samples window joins it, with the host's services recorded.
        /// </summary>
        private static OpenSampleInteractor Opener(HostRecorder host, string location)
        {
            // Source and generated directories are both the target folder, so cmake output lands
            // beside the unpacked sample.
            var generator = new CmakeGenerator { GeneratedProjectDirectory = new DirectoryInfo(location), SourceDirectory = new DirectoryInfo(location) };
            // The host proxy is passed for both services that Initialize takes, so one recorder
            // sees every call.
            return new OpenSampleInteractor(SamplesRepository.Instance, SamplesArchive.GetInstance(), SolutionService.Instance.Initialize(host.Proxy, host.Proxy),
                MessageService.Instance, generator, new Inflator(), null, new WindowsOS());
        }

        private static OpenSampleProjectRequestMessage Request(string path, string location, params string[] builders)
        {
            // The project name is the location's last segment, e.g. "MatrixMul1", and the
            // toolchain list is dpcpp.
            return new OpenSampleProjectRequestMessage(path, Samples.Type.CMake, Path.GetFileName(location), location,
                new List<string> { "dpcpp" }, false, builders.ToList());
        }

        /// <summary>
        /// Stands in for the samples window, which is a WPF dialog.
        /// </summary>
        private class ViewRecorder : ISamplesView
        {
            public ISamplesRepository Repository { get; set; }
            public ISamplesArchive Archive { get; set; }
            public ICategoryData Data { get; private set; }
            public int Shown { get; private set; }
            /// <summary>
            /// Counts the calls so a test can check that the window was shown exactly once.
            /// </summary>
            public void ShowView() => Shown++;
            public void SetDataContext(ICategoryData categoryData) => Data = categoryData;
        }

        /// <summary>
        /// Stands in for the host's settings store, which the settings repository reads and writes.
        /// </summary>
        private class SettingsRecorder : ISettingsRepository
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public bool Initialized => true;
            /// <summary>
            /// Both overloads store under "collectionPath/propertyName", the same key GetSetting
            /// builds, so a bool comes back as a boxed bool.
            /// </summary>
            public void SetProperty(string collectionPath, string propertyName, bool value) => values[collectionPath + "/" + propertyName] = value;
            public void SetProperty(string collectionPath, string propertyName, string value) => values[collectionPath + "/" + propertyName] = value;
            /// <summary>
            /// Gives null for a key that was never set.
            /// </summary>
            public object GetSetting(string collection, string property) => values.TryGetValue(collection + "/" + property, out var value) ? value : null;
            /// <summary>
            /// Ignores the given store and keeps using this recorder.
            /// </summary>
            public ISettingsRepository SetStore(object store) => this;
        }
        /// <summary>
        /// Stands in for Visual Studio, which hands the solution service its solution and document
        /// services: one object that takes the given host interfaces, records each call with its
        /// first text argument, and answers that a solution is open.
        /// </summary>
        private class HostRecorder : RealProxy, IRemotingTypeInfo
        {
            private readonly Type[] interfaces;
            private readonly List<string> calls = new List<string>();
            public object Proxy { get; }
            public string TypeName { get; set; }

            /// <summary>
            /// RealProxy is built on the first interface; CanCastTo lets the transparent proxy also
            /// be cast to the others.
            /// </summary>
            public HostRecorder(params Type[] interfaces) : base(interfaces[0])
            {
                this.interfaces = interfaces;
                // Every call made through the transparent proxy arrives in Invoke.
                Proxy = GetTransparentProxy();
            }

            /// <summary>
            /// Casts succeed only for the listed interfaces, so code that checks for IVsSolution7
            /// finds it only when it was given.
            /// </summary>
            public bool CanCastTo(Type type, object o) => interfaces.Contains(type);

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                // Records the method name plus the first string argument, trimmed when there is
                // none, e.g. "GetProperty". The lock guards against calls arriving on other
                // threads.
                lock (calls) calls.Add((call.MethodName + " " + call.Args.OfType<string>().FirstOrDefault()).Trim());
                var parameters = call.MethodBase.GetParameters();
                // Out parameters of value type get a default instance so the ReturnMessage carries
                // a value of the right type; all other arguments pass through unchanged.
                var args = call.Args.Select((arg, i) => parameters[i].IsOut && parameters[i].ParameterType.GetElementType().IsValueType
                    ? Activator.CreateInstance(parameters[i].ParameterType.GetElementType()) : arg).ToArray();
                // Whatever property is asked for, GetProperty's out slot is answered with true.
                if (call.MethodName == nameof(IVsSolution.GetProperty)) args[1] = true;
                // Non-void methods return S_OK; void methods return null.
                var result = ((MethodInfo)call.MethodBase).ReturnType == typeof(void) ? null : (object)VSConstants.S_OK;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }

            public List<string> WaitForCalls(int count)
            {
                // Polls up to 100 times at 100 ms (10 s) until count calls are recorded, then
                // returns a copy taken under the lock, which may be shorter on timeout.
                for (var tries = 0; tries < 100 && calls.Count < count; tries++) Thread.Sleep(100);
                lock (calls) return calls.ToList();
            }
        }
    }
}
