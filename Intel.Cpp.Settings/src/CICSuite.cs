/*
 * Holds the compilers of one suite keyed by revision, along with the suite's version, toolset and
 * selected revision. GetCompiler adds compilers. The latest entry is added separately, as a
 * wrapper around the compiler at Version.Revision, so Version must be set first. Lookups go by
 * revision, by display name, or through ToString, which CICPlatformObj matches against a toolset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Microsoft.Build.Utilities;
using Microsoft.VisualStudio.Shell;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;


namespace Intel.Cpp.Settings
{
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class CICSuite : IIntelSuite, IComparer<int>
    {
        #region Properties
        public int SelectedRevision { get; set; }
        public string Name { get; set; }

        public SuiteVersion Version { get; set; }

        public string PlatformToolset { get; set; }
        public SortedDictionary<int, CICCompiler> MapCompilers { get; }
        #endregion

        #region Constructors

        public CICSuite(string suiteName)
        {
            // The suite is its own comparer, so the Latest key sorts after every revision.
            MapCompilers = new SortedDictionary<int, CICCompiler>(this);
            this.Name = suiteName;
        }
        #endregion

        #region public methods

        public void Init(string platformToolset, int selectedRevision, SuiteVersion version)
        {
            // Only the first call, or one with a higher Version.Revision, takes effect. Example:
            // with revision 100 stored, Init with 120 replaces toolset, selection and version,
            // while 90 or a null version is ignored.
            if (Version == null || (version != null && version.Revision > Version.Revision))
            {
                PlatformToolset = platformToolset;
                SelectedRevision = selectedRevision;
                Version = version;
            }
        }

        public void Init(CICSuite suite)
        {
            if (suite == null)
            {
                throw new ArgumentNullException("suite");
            }

            Init(suite.PlatformToolset, suite.SelectedRevision, suite.Version);
        }

        /// <summary>
        /// Determines if it is an Intel(R) oneAPI DPC++/C++ toolset
        /// </summary>
        public bool IsICXSuite()
        {
            // Version must be set unless the name ends in -ICX, because its major version is read
            // otherwise.
            return Name.EndsWith("-ICX") || Version.MajorVersion >= 2022 ;
        }

        /// <summary>
        /// Searches the suite for the specified compiler.  Returns null if not exists and shouldn't be added 
        /// in given platform
        /// </summary>
        /// <param name="compilerRevision">Revision of the compiler to return</param> 
        /// <param name="addIfDoesNotExist">Flag indicating whether the compiler should be added if it does not exist</param>
        public CICCompiler GetCompiler(int compilerRevision, bool addIfDoesNotExist)
        {
            CICCompiler compiler = null;

            if (MapCompilers.ContainsKey(compilerRevision))
            {
                compiler = MapCompilers[compilerRevision];
            }
            else if (addIfDoesNotExist)
            {
                compiler = new CICCompiler(compilerRevision);
                MapCompilers.Add(compilerRevision, compiler);
            }

            return compiler;
        }

        /// <summary>
        /// Searches the suite for the specified compiler.  Returns null if not exists
        /// </summary>
        /// <param name="compilerRevision">Revision of the compiler to return</param> 
        public CICCompiler GetCompiler(int compilerRevision)
        {
            return GetCompiler(compilerRevision, false);
        }

        public void AddLatestCompiler()
        {
            // Wraps whatever GetCompiler finds at Version.Revision, which may be null. A second
            // call throws because the Latest key is already present.
            CICCompiler latestCompiler = new CICLatestCompiler(GetCompiler(Version.Revision));
            MapCompilers.Add(CICCompiler.Latest, latestCompiler);
        }

        public CICCompiler GetCompilerByDisplayName(string displayName)
        {

            CICCompiler compiler = null;

            if (displayName == "<Latest>" || displayName == IntelCppOptPkg.GetResourceString("Latest"))
            {
                // The indexer throws when AddLatestCompiler has not run for this suite.
                compiler = MapCompilers[CICCompiler.Latest];
            }
            else
            {
                // The scan does not stop at a match, so with duplicate names the last one in
                // ascending revision order wins. The wrapper's UI name is the Latest text, which
                // the branch above already handles.
                foreach (var comp in MapCompilers)
                {
                    if (comp.Value.DisplayStringUI == displayName)
                    {
                        compiler = comp.Value;
                    }
                }
            }
            return compiler;
        }

        public override string ToString()
        {
            return PlatformToolset;
        }

        #endregion

        #region IComparer Members

        int IComparer<int>.Compare(int x, int y)
        {
            // Equal positive keys compare equal, and Latest on the left is always larger.
            // Otherwise the difference orders them; for example, 5 against 3 gives 2. With
            // non-negative revisions the subtraction stays in range, even against Latest.
            if (x > 0 && x == y)
                return 0;
            if (x == CICCompiler.Latest)
                return int.MaxValue;
            return x - y;
        }

        #endregion
    }
}
