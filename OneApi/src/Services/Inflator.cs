using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using OneApi.Core.Contracts;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace OneApi.Services
{
    /// <summary>
    /// Unpacks a sample archive (a gzipped tar, cpp.tar.gz) into the project directory. Entries
    /// that would land outside the directory are refused by the tar reader.
    /// </summary>
    public class Inflator : IInflator
    {
        public void Inflate(Stream archive, DirectoryInfo destination)
        {
            destination.Create();
            using (var gzip = new GZipInputStream(archive) { IsStreamOwner = false })
            using (var tar = TarArchive.CreateInputTarArchive(gzip, Encoding.UTF8))
            {
                tar.ExtractContents(destination.FullName);
            }
        }

        public Task InflateAsync(Stream archive, DirectoryInfo destination)
        {
            return Task.Run(() => Inflate(archive, destination));
        }
    }
}
