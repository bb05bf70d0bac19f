using System;
using System.Windows.Forms;

namespace Intel.Misc.Utilities.ToolsOptions
{
    /// <summary>
    /// Options page control that subclasses the window two levels above it so F1 (WM_HELP) can open
    /// this product's help topic instead of the default one.
    /// </summary>
    public class UserControlEx : UserControl
    {
        private const int WM_HELP = 0x00000053;         // http://msdn.microsoft.com/en-us/library/ms644995.aspx
        private const int WM_CHILDACTIVATE = 0x00000022;
        private const int WM_DESTROY = 0x00000002;

        /// <summary>
        /// Static, so the hook, saved handle and old procedure are shared by every instance; only
        /// one window is subclassed at a time.
        /// </summary>
        private static bool bWndProcReplaced = false;
        private static IntPtr wndHandle;
        internal static bool IsCustomHelp = false;

        protected override void WndProc(ref Message m)
        {
            // We hook the WndProc function only for the first time we receive a WM_CHILDACTIVATE, and we restore the WndProc when we get the WM_DESTROY
            switch (m.Msg)
            {
                case WM_DESTROY:
                    RestoreWindowProc();
                    break;
                // Only the first WM_CHILDACTIVATE after a restore installs the hook; later ones
                // pass straight through to the base handler.
                case WM_CHILDACTIVATE when !bWndProcReplaced:
                    // The hook goes on the grandparent window; if either parent lookup returns
                    // zero, nothing is replaced and the flag stays false.
                    IntPtr ptrParent = NativeMethods.GetParent(m.HWnd);
                    if (IntPtr.Zero != ptrParent)
                    {
                        ptrParent = NativeMethods.GetParent(ptrParent);
                    }
                    if (IntPtr.Zero != ptrParent)
                    {
                        wndHandle = ptrParent;
                        OverrideWindowProc(wndHandle);
                        bWndProcReplaced = true;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        public static string HelpKeyword
        {
            get;
            set;
        }

        // we define the delegate that will point to our .NET function for taking over the machinery of WM_HELP in VS
        public delegate IntPtr WndProcDelegate(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Kept in a static field so the delegate stays reachable while native code holds its
        /// function pointer; if it were collected, calls into the window procedure would hit freed
        /// code.
        /// </summary>
        private static WndProcDelegate newWindowDeleg;
        private static IntPtr oldWindowProc;

        // our .NET function that is replacing the existing one on the handler
        static IntPtr MessageReceived(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
        {
            // Help is swallowed only while IsCustomHelp is set; every other message, and WM_HELP
            // otherwise, goes on to the saved original procedure.
            if (uMsg == WM_HELP && IsCustomHelp)
            {
                Messages.ShowHelpByF1Keyword(HelpKeyword);
                return IntPtr.Zero;
            }
            else
            {
                return NativeMethods.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
            }
        }

        public static void OverrideWindowProc(IntPtr handle)
        {
            // we move our .NET function into native world
            newWindowDeleg = new WndProcDelegate(MessageReceived);
            // The pointer is valid only as long as newWindowDeleg keeps the delegate alive.
            var newWindowProc = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(newWindowDeleg);

            // we substitute our function to the handler
            oldWindowProc = NativeMethods.SetWindowLong(handle, NativeMethods.GWLP_WNDPROC, newWindowProc);
        }

        public static void RestoreWindowProc()
        {
            // Without a hook in place this does nothing, so a second WM_DESTROY does no harm.
            if (bWndProcReplaced)
            {
                // we restore the original one at the end
                if (NativeMethods.SetWindowLong(wndHandle, NativeMethods.GWLP_WNDPROC, oldWindowProc) == IntPtr.Zero)
                {
                    // A zero return from SetWindowLong is taken as failure, and the exception
                    // leaves bWndProcReplaced set.
                    throw new InvalidOperationException("RestoreWindowProc");
                }

                bWndProcReplaced = false;
            }
        }
    }
}
