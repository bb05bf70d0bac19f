using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Intel.CommonTools
{
    /// <summary>
    /// One product version found in the registry by CustomHelpProvider, with the interchange (index)
    /// files of its documentation.
    /// </summary>
    class InstalledProduct
    {
        public string Name { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public int PackageNumber { get; private set; }
        public string ProductDir { get; private set; }
        public string DocumentationDir { get; private set; }
        public string SamplesDir { get; private set; }
        public bool Is1AProduct { get; set; }

        /// <summary>
        /// Index files by documentation component ID: the XML files in each folder directly under
        /// the documentation folder go under that folder's name ("compiler_c", "mkl"...), and those
        /// in the documentation folder itself under the component given for it ("" for a product's
        /// registered folder, "compiler_c" or "compiler_f" for a standalone's).
        /// </summary>
        public Dictionary<string, IEnumerable<InterchangeFile>> InterchangeFiles { get; private set; }

        public InstalledProduct(string name, int majorVersion, int minorVersion, int packageNumber,
            string productDir, string documentationDir, string samplesDir, string documentationComponent)
        {
            this.Name = name;
            this.MajorVersion = majorVersion;
            this.MinorVersion = minorVersion;
            this.PackageNumber = packageNumber;
            this.ProductDir = productDir;
            this.DocumentationDir = documentationDir;
            this.SamplesDir = samplesDir;
            this.InterchangeFiles = new Dictionary<string, IEnumerable<InterchangeFile>>();
            if (Directory.Exists(documentationDir))
            {
                this.AddComponent(documentationDir, documentationComponent);
                foreach (string folder in Directory.GetDirectories(documentationDir))
                {
                    this.AddComponent(folder, Path.GetFileName(folder));
                }
            }
        }

        private void AddComponent(string folder, string component)
        {
            List<InterchangeFile> files = Directory.GetFiles(folder, "*.xml")
                .Select(file => new InterchangeFile(file, component)).ToList();
            if (files.Count > 0)
            {
                this.InterchangeFiles[component] = files;
            }
        }
    }

    /// <summary>
    /// Orders products by version, oldest first; the help lookups walk the sorted list from its end,
    /// so the newest product is asked first.
    /// </summary>
    class ProductComparer : IComparer<InstalledProduct>
    {
        public int Compare(InstalledProduct x, InstalledProduct y)
        {
            int result = x.MajorVersion.CompareTo(y.MajorVersion);
            if (result == 0)
            {
                result = x.MinorVersion.CompareTo(y.MinorVersion);
            }
            if (result == 0)
            {
                result = x.PackageNumber.CompareTo(y.PackageNumber);
            }
            return result;
        }
    }
}
