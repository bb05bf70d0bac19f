/*
 * Drives solution handling in the IDE. It checks, counts and closes the open solution, opens
 * solutions, folders and readme files, and reports a startup project. GetBuilderTypeOrder turns
 * builder names, a project directory and toolchains into a Queue<ISolution>, the type both
 * OpenSolution methods consume. Initialize takes untyped solution and document-opener objects and
 * returns the service.
 */
using OneApi.Core.Entities;
using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface ISolutionService
    {
        bool IsSolutionOpen();
        Task<bool> IsSolutionOpenAsync();

        int GetSolutionProjectCount();

        Task<bool> CloseSolutionAsync();
        bool CloseSolution();

        /// <summary>
        /// Unlike the blocking OpenSolution, the task form takes no message service.
        /// </summary>
        Task OpenSolutionAsync(Queue<ISolution> order, IGenerator generator, bool openReadMe);

        void OpenSolution(Queue<ISolution> order, IOneApiMQService messageService,  IGenerator generator, bool openReadMe);

        Task<bool> OpenFolderAsync(string path);

        bool OpenFolder(string path);

        string GetStartupProject(string projectName);

        void OpenNewProjectDialog();

        Queue<ISolution> GetBuilderTypeOrder(List<string> builders, DirectoryInfo projectDirectoy, List<string> toolchains);

        Task OpenReadMeAsync(string solutionDirectoryPath);

        void OpenReadMe(string solutionDirectoryPath);

        ISolutionService Initialize(object solution, object documentOpener);
    }
}
