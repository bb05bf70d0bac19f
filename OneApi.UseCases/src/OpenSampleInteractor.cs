using System.IO;
using System;
using System.Threading.Tasks;
using OneApi.Core.Dto;
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using OneApi.Core.Contracts.MessageQueue;
using System.Collections.Generic;

namespace OneApi.UseCases
{
    /// <summary>
    /// Unpacks a sample archive into the project location, then opens and builds it, closing any
    /// open solution first.
    /// </summary>
    public class OpenSampleInteractor : IRequestHandler<OpenSampleProjectRequestMessage, OpenSampleProjectResponseMessage>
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
        /// Gets the solution service.
        /// </summary>
        /// <value>
        /// The solution service.
        /// </value>
        public ISolutionService SolutionService { get; }

        /// <summary>
        /// Gets the message service.
        /// </summary>
        /// <value>
        /// The message service.
        /// </value>
        public IOneApiMQService MessageService { get; }

        /// <summary>
        /// Gets the build service.
        /// </summary>
        /// <value>
        /// The build service.
        /// </value>
        public IGenerator Generator { get; }

        /// <summary>
        /// Gets the compressor.
        /// </summary>
        /// <value>
        /// The compressor.
        /// </value>
        public IInflator Compressor { get; }

        /// <summary>
        /// Gets the web service.
        /// </summary>
        /// <value>
        /// The web service.
        /// </value>
        public IWebService WebService { get; set; }

        /// <summary>
        /// Gets the operating system.
        /// </summary>
        /// <value>
        /// The operating system.
        /// </value>
        public IOperatingSystem OperatingSystem { get; }
        #endregion

        public OpenSampleInteractor(ISamplesRepository sampleRepo, ISamplesArchive sampleArchive, ISolutionService solutionService,
                                        IOneApiMQService messageService, IGenerator generator, IInflator compressor,
                                        IWebService webService, IOperatingSystem operatingSystem)
        {
            this.SamplesRepository = sampleRepo;
            this.SamplesArchive = sampleArchive;
            this.SolutionService = solutionService;
            this.MessageService = messageService;
            this.Generator = generator;
            this.Compressor = compressor;
            this.WebService = webService;
            this.OperatingSystem = operatingSystem;
        }

        #region Interactor
        public async Task<OpenSampleProjectResponseMessage> HandleAsync(OpenSampleProjectRequestMessage message)
        {
            // Runs on a worker thread; any exception becomes a failed response carrying only its
            // message.
            return await Task.Run(async () =>
            {
                try
                {
                    if (await this.SolutionService.IsSolutionOpenAsync())
                    {
                        await this.SolutionService.CloseSolutionAsync();
                    }
                    DirectoryInfo projectDirectory = new DirectoryInfo(message.ProjectLocation);
                    this.MessageService.EnQueue(new OneApiMessage(MessageType.Other, "Project Directory is " + projectDirectory.FullName));
                    CreateSampleDirectory(projectDirectory, this.OperatingSystem);
                    // Both the archive and the repository hold each sample as a cpp.tar.gz under
                    // the sample's path.
                    var samplePath = message.Path + "/cpp.tar.gz";
                    DecompressSampleFiles(samplePath, projectDirectory);
                    Queue<ISolution> builderQueue = this.SolutionService.GetBuilderTypeOrder(message.Builders, projectDirectory, message.Toolchains);
                    // Not awaited, so success is returned once opening has started, and later
                    // errors in opening or building do not reach this response.
                    this.SolutionService.OpenSolutionAsync(builderQueue, this.Generator, openReadMe: true);
                    return new OpenSampleProjectResponseMessage(true, new List<string>());
                }
                catch (Exception ex)
                {
                    return new OpenSampleProjectResponseMessage(false, new List<string> { ex.Message });
                }
            });
        }

        public OpenSampleProjectResponseMessage Handle(OpenSampleProjectRequestMessage message)
        {

            try
            {
                // The open solution is closed first, because the project directory may be deleted
                // and recreated below.
                if (this.SolutionService.IsSolutionOpen())
                {
                    this.SolutionService.CloseSolution();
                }
                DirectoryInfo projectDirectory = new DirectoryInfo(message.ProjectLocation);
                this.MessageService.EnQueue(new OneApiMessage(MessageType.Other, "Project Directory is " + projectDirectory.FullName));
                CreateSampleDirectory(projectDirectory, this.OperatingSystem);
                var samplePath = message.Path + "/cpp.tar.gz";
                DecompressSampleFiles(samplePath, projectDirectory);
                Queue<ISolution> builderQueue = this.SolutionService.GetBuilderTypeOrder(message.Builders, projectDirectory, message.Toolchains);
                this.SolutionService.OpenSolution(builderQueue, this.MessageService, this.Generator, openReadMe: true);
                return new OpenSampleProjectResponseMessage(true, new List<string>());
            }
            catch (Exception ex)
            {
                return new OpenSampleProjectResponseMessage(false, new List<string> { ex.Message });
            }
        }

        /// <summary>
        /// This function Decompresses existing sample archives.
        /// 
        /// First we check our backup archive (Archive directory) to see if the file we
        /// are looking for is already there.
        /// 
        /// Otherwise we open the file from the samples repository and decompress that.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="projectDirectory"></param>
        private void DecompressSampleFiles(string path, DirectoryInfo projectDirectory)
        {
            // The local archive is tried first with backslash separators; the repository, with the
            // path as given, is used only if the archive yields no stream.
            using (Stream fileStream = this.SamplesArchive.OpenRead(path.Replace('/', '\\')))
            {
                if (fileStream != null)
                {
                    this.Compressor.Inflate(fileStream, projectDirectory);
                }
                else
                {
                    using (Stream repoStream = this.SamplesRepository.OpenRead(path))
                    {
                        // If neither source has the file nothing is unpacked and no error is
                        // raised.
                        if (repoStream != null)
                        {
                            this.Compressor.Inflate(repoStream, projectDirectory);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears an existing directory by deleting and recreating it; a directory that does not
        /// exist is left for the inflator to create.
        /// </summary>
        private void CreateSampleDirectory(DirectoryInfo projectDirectory, IOperatingSystem operatingSystem)
        {
            if (projectDirectory.Exists)
            {
                try
                {
                    // A failed delete is ignored, so old files may remain and mix with the new
                    // sample.
                    operatingSystem.DeleteDirectory(projectDirectory.FullName);
                }
                catch (Exception)
                {
                    //IGNORE THIS
                }
                operatingSystem.CreateDirectory(projectDirectory.FullName);
            }
        }
        #endregion
    }
}
