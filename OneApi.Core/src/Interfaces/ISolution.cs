/*
 * A solution identified only by its settable directory.
 */
using System.IO;

namespace OneApi.Core.Interfaces
{
    public interface ISolution
    {
        DirectoryInfo Location { get; set;}
    }
}
