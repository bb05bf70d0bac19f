/*
 * Lists where optimization notes appear, for the ShowLocation option, which OptReportPage adds
 * only when either of two packages is installed.
 */
using System.ComponentModel;

namespace Intel.CommonTools
{
  [TypeConverter(typeof(Intel.Misc.Utilities.EnumDescriptionTypeConverter))]
  [Intel.Misc.Utilities.ResourceManager("Intel.CommonTools.Resources.Resources")]
  public enum OPTREPLOC : int
  {
    [Description("OPTNOTES_LOC_CALLER")]
    Caller = 0,
    [Description("OPTNOTES_LOC_CALLSITE")]
    Callee = 1,
    [Description("OPTNOTES_LOC_ALL")]
    All = 2
  }
}
