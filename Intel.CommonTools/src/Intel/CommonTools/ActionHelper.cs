/*
 * Keeps the previous and current ProviderAction in static fields shared by the whole process;
 * callers read and replace them through the properties, which do no checks.
 */
namespace Intel.CommonTools
{
    public static class ActionHelper
    {
        private static ProviderAction previousAction;
        private static ProviderAction currentAction;

        public static ProviderAction PreviousAction
        {
            get { return previousAction; }
            set { previousAction = value; }
        }

        public static ProviderAction CurrentAction
        {
            get { return currentAction; }
            set { currentAction = value; }
        }
    }
}
