/*
 * Sets a sample's display language from the first toolchain in its metadata.
 */
#region using
using OneApi.Core.Interfaces;
#endregion

namespace OneApi.Core.ExtensionMethods
{
    public static class ISampleExtensions
    {
        public static void AssignLanguage(this ISample sample)
        {
            // A missing or empty toolchain list gives "C++". A null example throws here.
            if (sample.example.toolchain == null ||
                sample.example.toolchain.Count == 0)
            {
                sample.Language = "C++";
                }
            else
            {
                // Only the first toolchain counts, and the match ignores case, so ["ICX","dpcpp"]
                // gives "Intel C++". Unknown names fall back to "C++", and a null first entry
                // throws.
                switch (sample.example.toolchain[0].ToLower())
                {
                    case "dpcpp":
                        sample.Language = "DPC++";
                        break;
                    case "icc":
                        sample.Language = "Intel C++";
                        break;
                    case "icx":
                        sample.Language = "Intel C++";
                        break;
                    case "ifort":
                        sample.Language = "Intel Fortran";
                        break;
                    default:
                        sample.Language = "C++";
                        break;
                }
            }
        }
    }
}
