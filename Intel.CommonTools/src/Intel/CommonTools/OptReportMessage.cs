/*
 * Defines the base chain for optimization report messages. OptReportMessage stores the report id,
 * the text and the component, and resolves the project name and directory on the UI thread.
 * PositionedMessage then builds a Position from that directory. Position turns a file string into
 * relative, full and short paths, or into the compiler-generated marker. Base constructors run
 * first, so the directory is known before any Position is built.
 */
using System;
using System.IO;
using EnvDTE;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;

namespace Intel.CommonTools
{
    class OptReportMessage
    {
        internal OptReportMessage(uint reportFileId, string message, string project,
                                  OptReportPhase component)
        {
            this.ReportFileId = reportFileId;
            this.Message = message;
            this.Component = component;
            this.ProjectFilePath = project;
            // When no project matches, ProjectName and projectDirectory stay null, and later paths
            // resolve without a project directory.
            var dteProject = Misc.Utilities.DteUtilities.GetProjectByName(project);

            if (dteProject != null)
            {
                // Run blocks the calling thread until the lambda finishes, so both values are set
                // before the constructor returns.
                ThreadHelper.JoinableTaskFactory.Run(async () =>
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    this.ProjectName = dteProject.Name;
                    // The directory of the project file, such as "work/app" for
                    // "work/app/app.vcxproj".
                    this.projectDirectory = Path.GetDirectoryName(dteProject.FullName);
                }
                                                    );
            }
        }

        protected string projectDirectory { get; private set; }

        public virtual uint ReportFileId { get; protected set; }

        public virtual string Message { get; protected set; }

        public virtual OptReportPhase Component { get; protected set; }

        public virtual string ProjectFilePath { get; protected set; }

        public virtual string ProjectName { get; protected set; }

        public virtual OptReportMessageKind MessageKind { get; protected set; }

        /// <summary>
        /// An auto-property that the message classes replace with computed getters.
        /// </summary>
        public virtual string AnnotationMessage { get; protected set; } 

        public virtual bool IsVisible { get; set; }
    }

    //
    // Represents stable positions of *.optrpt file next to which a message will be visualized in the IDE
    // 
    class Position
    {
        /// <summary>
        /// file must not be null, since it is compared with the marker before anything else.
        /// </summary>
        internal Position(string file, int line, int column, string projectDirectory)
        {
            string compilerGneratedMarker = Resources.MarkerCompilerGenerated;
            // An exact match with the marker sets all three paths to the marker and skips any file
            // lookup.
            if (file.Equals(compilerGneratedMarker))
            {
                this.RelativeFilePath = compilerGneratedMarker;
                this.FullFilePath = compilerGneratedMarker;
                this.ShortFilePath = compilerGneratedMarker;
                this.CompilerGenerated = true;
            }
            else
            {
                // The relative path is unescaped; the full path is resolved from the unescaped
                // string.
                this.RelativeFilePath = System.Uri.UnescapeDataString(file);
                // The relative path is resolved against projectDirectory, which may be null.
                string fullPath = Utils.GetFullPath(this.RelativeFilePath, projectDirectory, false);
                FileInfo fileInfo;
                try
                {
                    // FileInfo normalizes the path and throws for malformed ones; in that case the
                    // unnormalized fullPath is kept.
                    fileInfo = new FileInfo(fullPath);
                }
                catch(Exception ) // possibly a source file is located on the external drive that is missed
                {
                    // We don't have to check wheteher we return null because we analyse FullName properties anyway.
                    fileInfo = null;
                }
                if (fileInfo == null)
                {
                    this.FullFilePath = fullPath;
                }
                else
                {
                    this.FullFilePath = fileInfo.FullName;
                }
                // Only the file name part: "src/loop.cpp" gives "loop.cpp".
                this.ShortFilePath = Path.GetFileName(this.FullFilePath);
                this.CompilerGenerated = false;
            }

            this.Line = line;
            this.Column = column;
        }

        public virtual string FullFilePath { get; protected set; }

        public virtual string RelativeFilePath { get; protected set; }

        public virtual string ShortFilePath { get; protected set; }

        public virtual int Line { get; protected set; }

        public virtual int Column { get; protected set; }

        public virtual bool CompilerGenerated { get; protected set; }
    }

    class PositionedMessage : OptReportMessage
    {
        internal PositionedMessage(uint reportId, string message, string project,
                                   string file, int line, int column, OptReportPhase component) :
            base(reportId, message, project, component)
        {
            // this.projectDirectory was filled by the base constructor, which has already run.
            this.Position = new Position(file, line, column, this.projectDirectory);
        }

        public virtual Position Position { get; protected set; }
    }
}
