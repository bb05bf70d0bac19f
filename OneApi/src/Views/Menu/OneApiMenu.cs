using Microsoft;
using Microsoft.VisualStudio.Shell;
using OneApi.Core.Contracts;
using OneApi.Gateways;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Threading.Tasks;

namespace OneApi.Views.Menu
{
    /// <summary>
    /// The package's menu: each command of the command table (Menus.vsct) runs its handler in
    /// <see cref="Commands"/>.
    /// </summary>
    public static class OneApiMenu
    {
        public const string CommandSetGuidString = "3d1e4c5b-8f0a-4b6e-9c2d-7a5f1e0b9d43";
        public static readonly Guid CommandSet = new Guid(CommandSetGuidString);

        public const int SamplesCommandId = 0x0100;
        public const int NewProjectCommandId = 0x0101;
        public const int OptionsCommandId = 0x0102;
        public const int GetStartedCommandId = 0x0103;
        public const int DocumentationCommandId = 0x0104;

        /// <summary>
        /// Adds the package's commands to its menu command service.
        /// </summary>
        public static async Task InitializeAsync(AsyncPackage package, ISolutionService solutionService)
        {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);
            var commandService = await package.GetServiceAsync(typeof(IMenuCommandService)) as IMenuCommandService;
            Assumes.Present(commandService);
            Register(commandService, new OneApiOptions(package), solutionService);
        }

        /// <summary>
        /// One command for each handler, in the command set of the command table.
        /// </summary>
        public static void Register(IMenuCommandService commandService, IOneApiOptions options, ISolutionService solutionService)
        {
            new List<CommandHandlerPair>
            {
                new CommandHandlerPair(SamplesCommandId, Commands.OpenSamplesDialog),
                new CommandHandlerPair(NewProjectCommandId, () => Commands.OpenNewProjectDialog(solutionService)),
                new CommandHandlerPair(OptionsCommandId, () => Commands.Options(options)),
                new CommandHandlerPair(GetStartedCommandId, Commands.GetStarted),
                new CommandHandlerPair(DocumentationCommandId, Commands.Documentation)
            }.ForEach(pair => commandService.AddCommand(new MenuCommand((sender, e) => pair.Action(), new CommandID(CommandSet, pair.Id))));
        }
    }
}
