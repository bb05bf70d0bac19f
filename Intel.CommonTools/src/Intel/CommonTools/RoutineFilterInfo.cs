/*
 * Describes the routine a filter narrows to: name, file, line range and a routine flag.
 */
namespace Intel.CommonTools
{
    class RoutineFilterInfo
    {
        public string RoutineName { get; set; }
        public string RoutineFile { get; set; }
        public int RoutineStartLine { get; set; }
        public int RoutineEndLine { get; set; }
        public bool IsRoutine { get; set; }
    }
}
