/*
 * Lists the builder names that samples may declare, and an enum of the project kinds a sample
 * folder can be treated as.
 */
using System;
using System.Collections.Generic;

namespace OneApi.Core.Constants
{
    public static class Samples
    {
        /// <summary>
        /// The property is get-only but the list is mutable, so any caller can change it for the
        /// whole process.
        /// </summary>
        public static List<string> SupportedTypes { get; } = new List<string>
        {
            "cmake",
            "vs",
            "vs-cdt"
        };

        public enum Type
        { 
            Makefile,
            CMake,
            sln,
            Folder,
            Unsupported
        };
    }
}
