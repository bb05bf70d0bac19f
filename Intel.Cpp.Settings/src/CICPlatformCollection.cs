using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;

namespace Intel.Cpp.Settings
{
    /// <summary>
    /// This is the class that implements a customized collection of CPlatformObjs
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    public sealed class CICPlatformCollection : KeyedCollection<string, CICPlatformObj>
    {
        /// <summary>
        /// Sort rank for suite names used by CICPlatformObj's comparer. Names absent from this list
        /// get rank 0, as does "19.2".
        /// </summary>
        public static readonly NameValueCollection SuitesList = new NameValueCollection()
        {
            {"19.2", "0" },
            {"2024", "2" },
            {"2025", "3" },
            {"2026", "4"}
        };
        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CICPlatformCollection()
        {
        }

        /// <summary>
        /// Constructor that initializes the collection with a clone of another collection
        /// </summary>
        /// <param name="clone">Collection to clone</param>
        public CICPlatformCollection(CICPlatformCollection clone)
        {
            if (clone == null)
            {
                throw new ArgumentNullException("clone");
            }

            for (int plat = 0; plat < clone.Items.Count; plat++)
            {
                CICPlatformObj newPlatformObj = new CICPlatformObj(clone.Items[plat].PlatformName, clone.Items[plat].TargetPlatformName);
                // The platform is added before its suites are filled, so the key comes from
                // PlatformName at insertion.
                Add(newPlatformObj);
                foreach (KeyValuePair<string, CICSuite> suite in clone.Items[plat].MapSuites)
                {
                    CICSuite newsuite = newPlatformObj.GetSuite(suite.Key, true);
                    newsuite.Init(suite.Value);
                    foreach (KeyValuePair<int, CICCompiler> compiler in suite.Value.MapCompilers)
                    {
                        // Latest entries are rebuilt rather than copied so they point at the new
                        // suite's own compiler for Version.Revision. This relies on newsuite.Init
                        // having set Version first.
                        if (compiler.Value is CICLatestCompiler)
                        {
                            newsuite.AddLatestCompiler();
                        }
                        else
                        {
                            newsuite.GetCompiler(compiler.Key, true).Init(compiler.Value);
                        }
                    }
                }
            }
        }

        #endregion

        #region KeyedCollection Methods

        /// <summary>
        /// Override from KeyedCollection<TKey,TItem> 
        /// The method that derived classes override to extract the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>The key for the specified element.</returns>
        protected override string GetKeyForItem(CICPlatformObj item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return item.PlatformName;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Resets any selected revision that no longer exists in its suite back to int.MaxValue
        /// (latest). The check only runs for suites that contain at least one compiler.
        /// </summary>
        public void Validate()
        {
            for (int plat = 0; plat < this.Items.Count; plat++)
            {
                foreach (KeyValuePair<string, CICSuite> suite in this.Items[plat].MapSuites)
                {
                    CICSuite suiteObj = this.Items[plat].GetSuite(suite.Key);
                    if (suiteObj != null)
                    {
                        foreach (KeyValuePair<int, CICCompiler> compiler in suite.Value.MapCompilers)
                        {
                            if (suiteObj.SelectedRevision != CICCompiler.Latest)
                            {
                                if (suiteObj.GetCompiler(suiteObj.SelectedRevision) == null)
                                {
                                    suiteObj.SelectedRevision = CICCompiler.Latest;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }
}
