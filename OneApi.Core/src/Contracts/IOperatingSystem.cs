/*
 * Wraps operating-system actions: opening a URI, writing a stream to a directory and file name,
 * and deleting, moving or creating files and directories.
 */
using System;
using System.IO;

namespace OneApi.Core.Contracts
{
    public interface IOperatingSystem
    {
        void OpenWebPage(Uri address);
        void WriteFile(Stream Sample, string directory, string filename);
        void DeleteDirectory(string path);
        void DeleteFile(string path);
        void MoveFile(string srcFileName, string destFileName);
        void CreateDirectory(string path);
    }
}
