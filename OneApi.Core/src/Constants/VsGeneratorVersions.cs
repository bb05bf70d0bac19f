/*
 * Turns a VsVersions value into the generator name string for the matching Visual Studio release.
 */
namespace OneApi.Core.Constants
{
    public class VsGeneratorVersions
    {
        /// <summary>
        /// Each release has two enum members, its major number and its year, and paired case labels
        /// send both to one string. For example, VisualStudio15 (15) and VisualStudio2017 (2017)
        /// give the same name. Members that alias those numbers match the same cases.
        /// </summary>
        public static string GetVersionGenerator(VsVersions version)
        {
            // Any value that matches none of the cases, including out-of-range casts, returns this
            // first string.
            var result = "Visual Studio 14 2015";
            switch (version)
            {
                case VsVersions.VisualStudio14:
                case VsVersions.VisualStudio2015:
                    result = "Visual Studio 14 2015";
                    break;
                case VsVersions.VisualStudio15:
                case VsVersions.VisualStudio2017:
                    result = "Visual Studio 15 2017";
                    break;
                case VsVersions.VisualStudio16:
                case VsVersions.VisualStudio2019:
                    result = "Visual Studio 16 2019";
                    break;
            }

            return result;
        }
    }
}
