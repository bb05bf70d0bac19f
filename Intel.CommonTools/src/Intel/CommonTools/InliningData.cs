/*
 * Represents one node of an inlining tree read from a report. String node ids are mapped to small
 * numbers through a static table shared by every instance. Each child listed in a node is
 * registered in that table as soon as the node is built. So a later node naming that parent finds
 * its number; a parent id never seen before leaves ParentId at 0, the same value as a root.
 * Project lookups are cached per project string, and the node's position and internal flag are
 * derived from the cached project.
 */
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Intel.CommonTools
{
    class InliningData
    {
        /// <summary>
        /// Static cache of project info, keyed by the hash of the project string and shared by
        /// every node.
        /// </summary>
        private static Dictionary<int, ProjectInfo> projects = new Dictionary<int, ProjectInfo>();
        /// <summary>
        /// Maps each string id to its number, starting at 1; static and never cleared here, so
        /// numbers stay stable across all nodes built in the process.
        /// </summary>
        private static Dictionary<string, uint> dictIds = new Dictionary<string, uint>();
        private static uint nextID = 1;
        private bool isVisible = false;

        internal InliningData(uint reportId, string id, string childrens, string parentId,
                              bool isExternal, bool isInlined, bool isCloned, string clonedName,
                              string file, uint line, uint column, 
                              uint level, string name, uint size, uint inlineSize, string reason,
                              string comment, string prefix, string project, uint footnoteId)
        {
            this.ReportID = reportId;
            this.Id = UniqueID(id);
            if (string.IsNullOrEmpty(parentId))
            {
                this.ParentId = 0;
            }
            else if (dictIds.ContainsKey(parentId))
            {
                this.ParentId = dictIds[parentId];
            }
            ProjectInfo currProject;
            // project must not be null, since its hash code is taken directly.
            int hashCode = project.GetHashCode();
            if (projects.ContainsKey(hashCode))
            {
                currProject = projects[hashCode];
            }
            else
            {
                currProject = new ProjectInfo(project);
                projects.Add(hashCode, currProject);
            }
            this.ProjectName = currProject.name;
            this.Position = new Position(file, (int)line, (int)column, currProject.fullPath);
            // The node counts as internal only when its full path hashes to a file registered in
            // the project; a project that was not found has no files.
            this.IsInternal = currProject.projectFiles != null && currProject.projectFiles.ContainsKey(this.Position.FullFilePath.GetHashCode());
            // childrens must not be null; an empty string leaves childrenIds null rather than an
            // empty list. For "a|b" two ids are registered, for example 5 and 6 if the counter
            // stood at 5.
            if (childrens.Length > 0)
            {
                this.childrenIds = new List<uint>();
                string[] ids = childrens.Split('|');
                foreach (string idTemp in ids)
                {
                    this.childrenIds.Add(UniqueID(idTemp));
                }
            }
            this.IsExternal = isExternal;
            this.IsInlined = isInlined;
            this.IsCloned = isCloned;
            this.ClonedName = clonedName;
            this.Level = level;
            this.Name = name;
            this.Size = size;
            this.InlineSize = inlineSize;
            this.Reason = reason;
            this.Comment = comment;
            this.Prefix = prefix;
            this.FootNoteId = footnoteId;
        }

        /// <summary>
        /// Returns the number for a string id, assigning the next one on first sight: "x" gives 1,
        /// "y" gives 2, and "x" again gives 1.
        /// </summary>
        private static uint UniqueID(string guid)
        {
            if (!dictIds.ContainsKey(guid))
            {
                dictIds[guid] = nextID;
                nextID++;
            }

            return dictIds[guid];
        }

        public uint ReportID { get; private set; }

        public uint Id { get; private set; }

        public uint ParentId { get; private set; }

        public List<uint> childrenIds { get; private set; }

        public bool IsExternal { get; private set; }

        public bool IsInlined { get; private set; }

        public bool IsCloned { get; private set; }

        public uint Level { get; private set; }

        public virtual Position Position { get; protected set; }

        /// <summary>
        /// Formats as "loop.cpp - (12, 5)"; a compiler-generated position shows only the marker,
        /// without line and column.
        /// </summary>
        public string Location
        {
            get
            {
                if (this.Position.CompilerGenerated)
                {
                    return String.Format("{0}", this.Position.ShortFilePath);
                }
                return String.Format("{0} - ({1}, {2})", this.Position.ShortFilePath, this.Position.Line,
                                                       this.Position.Column);
            }
        }

        public string Name { get; private set; }

        public string ClonedName { get; private set; }

        public uint Size { get; private set; }

        public uint InlineSize { get; private set; }
        
        public string Reason { get; private set; }
        
        public string Comment { get; private set; }

        public string Prefix { get; private set; }

        public string ProjectName { get; private set; }
        public bool IsInternal { get; private set; }

        /// <summary>
        /// A plain flag with no change notification, unlike the message classes.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible; 
            }
            set
            {
                if (this.isVisible != value)
                  this.isVisible = value;
            }
        }

        public uint FootNoteId { get; private set; }
    }
}
