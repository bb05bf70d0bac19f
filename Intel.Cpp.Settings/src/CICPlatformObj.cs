/*
 * Holds one platform's compiler suites in a map ordered by this object's own string comparer. The
 * comparer ranks names through CICPlatformCollection.SuitesList and then compares them ordinally.
 * GetSuite creates suites on demand, and a suite is found by toolset through its ToString.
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
    public sealed class CICPlatformObj : IComparer<string>
    {
        #region Properties
        /// <summary>
        /// Keys are ordered by SuitesList rank through this object's Compare, then by name.
        /// </summary>
        public SortedDictionary<string, CICSuite> MapSuites{ get; }

        public string PlatformName { get; set; }
        public string TargetPlatformName { get; set; }
        #endregion
        #region Constructors

        public CICPlatformObj(string platform, string target)
        {
            // Passing this object as the comparer ties the map's sort order to Compare below.
            MapSuites = new SortedDictionary<string, CICSuite>(this);
            this.PlatformName = platform;
            this.TargetPlatformName = target;
        }
        #endregion

        #region public methods

        /// <summary>
        /// With addIfDoesNotExist false, a missing name returns null. With true, an empty CICSuite
        /// is created and stored under that name.
        /// </summary>
        public CICSuite GetSuite(string suiteName, bool addIfDoesNotExist)
        {
            CICSuite suite = null;

            if (MapSuites.ContainsKey(suiteName))
            {
                suite = MapSuites[suiteName];
            }
            else if (addIfDoesNotExist)
            {
                suite = new CICSuite(suiteName);
                MapSuites.Add(suiteName, suite);
            }

            return suite;
        }

        public CICSuite GetSuite(String name)
        {
            return GetSuite(name, false);
        }

        /// <summary>
        /// Scans suites in sort order and takes the first whose ToString, that is its
        /// PlatformToolset, equals the toolset. Returns null if none matches.
        /// </summary>
        public string GetSuiteNameByPlatformToolset(string toolset)
        {
            string suiteMoniker = null;
            foreach (KeyValuePair<string, CICSuite> suite in MapSuites)
            {
                CICSuite suiteObj = suite.Value;
                if (suiteObj.ToString() == toolset)
                {
                    suiteMoniker = suiteObj.Name;
                    break;
                }
            }

            return suiteMoniker;
        }

        #endregion
        #region IComparer Members

        int IComparer<string>.Compare(string x, string y)
        {
            // A null or empty first name throws, so such a key cannot be added or looked up once
            // the map holds entries to compare against.
            if (String.IsNullOrEmpty(x))
            {
                throw new ArgumentNullException("x");
            }
            if (x.Equals(y))
                return 0;

            // A name absent from SuitesList, or one whose value does not parse, gets rank 0.
            int.TryParse(CICPlatformCollection.SuitesList.Get(x), out var xOrder);
            int.TryParse(CICPlatformCollection.SuitesList.Get(y), out var yOrder);

            // Example: "2025" (3) against "2024" (2) gives 1, so 2024 sorts first. Ranks are
            // small, so the subtraction cannot overflow. Different names of equal rank ("19.2",
            // "19.2-ICX") stay different suites.
            return xOrder != yOrder ? xOrder - yOrder : string.CompareOrdinal(x, y);
        }

        #endregion
    }
}
