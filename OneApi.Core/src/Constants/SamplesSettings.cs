/*
 * Defines three settings, each built from a collection name, a property name and a value. Two sit
 * in the Samples collection and one in Initialization.
 */
using OneApi.Core.Entities;
using System.IO;

namespace OneApi.Core.Constants
{
    public static class SamplesSettings
    {
        public static Setting OfflineSamplesActive { get; } = new Setting("Samples", "OfflineSamplesActive", true);

        /// <summary>
        /// The archive path is derived from Program.RootConfigDirectory, so reading this property
        /// first initializes Program.
        /// </summary>
        public static Setting OfflineSamplesDirectory { get; } = new Setting("Samples", "OfflineSamplesDirectory", Path.Combine(Program.RootConfigDirectory, "Samples\\Archive"));

        public static Setting IsInitialized { get; } = new Setting("Initialization", "IsInitialized", true);
    }

}
