/*
 * Collects a project's name, directory and file list from the DTE automation model, storing each
 * file path under its hash code.
 */
using EnvDTE;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Intel.CommonTools
{
    internal class ProjectInfo
    {
        public string name;
        public string fullPath;
        public string relativePath;
        public Dictionary<Int32, string> projectFiles;

        public ProjectInfo()
        {
            projectFiles = new Dictionary<Int32, string>();
        }

        public ProjectInfo(string project)
        {			
            // relativePath keeps the given name even when no project is found; the other fields
            // then stay null.
            Project dteProject = DteUtilities.GetProjectByName(project);
            this.relativePath = project;
			
            if (dteProject != null)
            {				
				// DTE properties are read on the UI thread; Run blocks the caller until they are
				// read.
				ThreadHelper.JoinableTaskFactory.Run(async () =>
                {
                   await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();			
			       this.name = dteProject.Name;     
			       this.fullPath = System.IO.Path.GetDirectoryName(dteProject.FullName);		
                });
				
                Collection<string> fileNames = DteUtilities.GetFileNames(dteProject);
                this.projectFiles = new Dictionary<Int32, string>();
                // Dictionary.Add throws ArgumentException if two paths share a hash code,
                // including a path listed twice.
                fileNames.ForEach(file => projectFiles.Add(file.GetHashCode(), file));
            }
        }

        private void AddItem(string file)
        {
            projectFiles.Add(file.GetHashCode(), file);
        }
    }
}
