using System;

namespace Intel.Cpp
{
    /// <summary>This class provides single instance values to all other classes</summary>
    static class GuidList
    {
        #region GUIDs

        /// <summary>Must match guidIntelPkg in PkgCmdID.cs</summary>
        public const string guidIntelPkgPkgString = "7B59074E-31FD-4E29-84DA-03748AF9089E";

        /// <summary>Must match guidIntelPkgCmdSet_PE in PkgCmdID.cs</summary>
        public static readonly Guid guidIntelPkgCmdSet_PE = new Guid("5C04A79F-CFCA-4261-9A19-49AB0C7636B1");

        /// <summary>Must match guidConvFileCmdSet_PE in ConvertFile.cs</summary>
        public static readonly Guid guidIntelPkgConvFileCmdSet_PE = new Guid("344DAFD3-7B03-486F-860D-9F801C62FC26");
        #endregion GUIDs
    }
}
