using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using OneApi.Core.Constants;
using OneApi.Core.Constants.Builders;
using OneApi.Core.Contracts;
using OneApi.Core.Entities;
using OneApi.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace OneApi.Gateways
{
    /// <summary>
    /// The host's solution service: opens a sample as the host's solution (generated first where it
    /// is a CMake sample), as a folder, and its readme, through the solution and document services
    /// that the package hands to <see cref="Initialize"/>. Called from a worker thread, these COM
    /// objects carry each call to the host's main thread.
    /// </summary>
    public class SolutionService : ISolutionService
    {
        public static SolutionService Instance { get; } = new SolutionService();

        /// <summary>
        /// The version of the host program this process runs, e.g. 16.11 in Visual Studio 2019.
        /// </summary>
        public static Version Version { get; } = GetHostVersion();

        IVsSolution Solution { get; set; }

        IVsUIShellOpenDocument DocumentOpener { get; set; }

        private static Version GetHostVersion()
        {
            var host = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
            return new Version(host.FileMajorPart, host.FileMinorPart);
        }

        /// <summary>
        /// Logs the C++ platform toolsets that the host's build offers (the folders under
        /// MSBuild\Microsoft\VC\*\Platforms\*\PlatformToolsets of its installation).
        /// </summary>
        public static void IndexToolsets(IOneApiLogger logger)
        {
            // The host runs from <installation>\Common7\IDE.
            var vc = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"..\..\MSBuild\Microsoft\VC"));
            var toolsets = Directory.Exists(vc) ? Directory.GetDirectories(vc, "PlatformToolsets", SearchOption.AllDirectories)
                .SelectMany(Directory.GetDirectories).Select(Path.GetFileName).Distinct().OrderBy(name => name).ToList() : new List<string>();
            logger.Info($"Platform toolsets: {string.Join(", ", toolsets)}");
        }

        public ISolutionService Initialize(object solution, object documentOpener)
        {
            Solution = solution as IVsSolution;
            DocumentOpener = documentOpener as IVsUIShellOpenDocument;
            return this;
        }

        public bool IsSolutionOpen()
        {
            Solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out object open);
            return open is bool isOpen && isOpen;
        }

        public Task<bool> IsSolutionOpenAsync()
        {
            return Task.Run(() => IsSolutionOpen());
        }

        public int GetSolutionProjectCount()
        {
            Solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out object count);
            return count is int projects ? projects : 0;
        }

        /// <summary>
        /// Asks to save changes first; false when the user cancels.
        /// </summary>
        public bool CloseSolution()
        {
            return ErrorHandler.Succeeded(Solution.CloseSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_PromptSave, null, 0));
        }

        public Task<bool> CloseSolutionAsync()
        {
            return Task.Run(() => CloseSolution());
        }

        /// <summary>
        /// Each builder the sample names, in its order: "ide" opens the solution the sample ships,
        /// "cmake" generates one first; the folder comes last, for a sample that neither gives.
        /// </summary>
        public Queue<ISolution> GetBuilderTypeOrder(List<string> builders, DirectoryInfo projectDirectoy, List<string> toolchains)
        {
            var order = new Queue<ISolution>();
            foreach (var builder in (builders ?? new List<string>()).Select(b => b.ToLower()))
            {
                var type = builder == BuilderNames.CMake ? Samples.Type.CMake : builder == BuilderNames.Ide ? Samples.Type.sln : Samples.Type.Unsupported;
                var solution = SolutionFactory.GetSolution(type, projectDirectoy);
                if (solution is IConvertable convertable)
                {
                    convertable.Toolchains = toolchains;
                }
                if (solution != null)
                {
                    order.Enqueue(solution);
                }
            }
            order.Enqueue(SolutionFactory.GetSolution(Samples.Type.Folder, projectDirectoy));
            return order;
        }

        /// <summary>
        /// Runs on a worker thread; messages go to the shared message service.
        /// </summary>
        public Task OpenSolutionAsync(Queue<ISolution> order, IGenerator generator, bool openReadMe)
        {
            return Task.Run(() => OpenSolution(order, MessageService.Instance, generator, openReadMe));
        }

        public void OpenSolution(Queue<ISolution> order, IOneApiMQService messageService, IGenerator generator, bool openReadMe)
        {
            while (order.Count > 0)
            {
                var solution = order.Dequeue();
                if (solution is IConvertable cmake && !generator.Generate(messageService, cmake.Toolchains))
                {
                    continue;
                }
                if (Open(solution, openReadMe))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the folder, or the first .sln in the directory; then the readme, if asked.
        /// </summary>
        private bool Open(ISolution solution, bool openReadMe)
        {
            var sln = solution.Location.GetFiles("*.sln").FirstOrDefault();
            var opened = solution is FolderSolution ? OpenFolder(solution.Location.FullName)
                : sln != null && ErrorHandler.Succeeded(Solution.OpenSolutionFile((uint)__VSSLNOPENOPTIONS.SLNOPENOPT_Silent, sln.FullName));
            if (opened && openReadMe)
            {
                OpenReadMe(solution.Location.FullName);
            }
            return opened;
        }

        /// <summary>
        /// Needs a host that opens folders (Visual Studio 2017 and later).
        /// </summary>
        public bool OpenFolder(string path)
        {
            if (!(Solution is IVsSolution7 folders))
            {
                return false;
            }
            folders.OpenFolder(path);
            return true;
        }

        public Task<bool> OpenFolderAsync(string path)
        {
            return Task.Run(() => OpenFolder(path));
        }

        /// <summary>
        /// No caller asks for the startup project yet.
        /// </summary>
        public string GetStartupProject(string projectName)
        {
            throw new NotImplementedException("Startup project lookup is not implemented.");
        }

        public void OpenNewProjectDialog()
        {
            Solution.CreateNewProjectViaDlg(null, null, 0);
        }

        /// <summary>
        /// Opens the directory's readme (README.md or the like) in the host's editor, if it has one.
        /// </summary>
        public void OpenReadMe(string solutionDirectoryPath)
        {
            var readMe = Directory.GetFiles(solutionDirectoryPath)
                .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file).Equals("readme", StringComparison.OrdinalIgnoreCase));
            if (readMe != null)
            {
                var view = VSConstants.LOGVIEWID_Primary;
                DocumentOpener.OpenDocumentViaProject(readMe, ref view, out _, out _, out _, out var frame);
                frame?.Show();
            }
        }

        public Task OpenReadMeAsync(string solutionDirectoryPath)
        {
            return Task.Run(() => OpenReadMe(solutionDirectoryPath));
        }
    }
}
