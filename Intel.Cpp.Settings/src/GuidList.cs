/*
 * Holds two GUID strings as public constants for other code to refer to.
 */
namespace Intel.Cpp.Settings
{
  public static class GuidList
  {
    public const string guidIntelOptPkgString = "EFF3C3D2-ACCA-478C-ACC6-82B3061BD7F6";
    public const string guidAOIntelCppSettingsString = "646E9121-C599-4C19-84B7-6ECB3A77BA1D";
  };
}
