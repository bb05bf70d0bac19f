using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Intel.Misc.Utilities.ToolsOptions
{
    /// <summary>
    /// User control that routes the dialog's help button ("?") and F1 help to a custom help keyword.
    /// When custom help is enabled, the parent dialog's window procedure is replaced so that WM_HELP
    /// shows the help topic identified by HelpKeyword.
    /// Usage: derive a dialog page from UserControlEx to handle custom help.
    /// <example>
    /// public class MyUserControlEx : UserControlEx
    /// {    ...    }
    /// </example>
    /// If the dialog has a custom decision to use or not use the custom help method, override
    /// protected override void OnHelpRequested(HelpEventArgs hlpevent)
    /// in accordance with the dialog.
    /// </summary>
    public class UserControlEx : System.Windows.Forms.UserControl
    {
        #region Constants

        const int WM_HELP = 0x0053; //83
        const int WM_CHILDACTIVATE = 0x0022; //34
        const int WM_DESTROY = 0x0002; //2

        #endregion

        #region Fields

        /// <summary>Keeps track if the wndProc was replaced.</summary>
        private static bool bWndProcReplaced; //=false
        /// <summary>The handle to the window that has had its WndProc replaced.</summary>
        private static IntPtr wndHandle;

        /// <summary>
        /// Read on every WM_HELP and help request; when false, help falls through to the default
        /// handling.
        /// </summary>
        internal static bool IsCustomHelp;

        /// <summary>
        /// The delegate is kept in a static field so the garbage collector cannot collect it while
        /// native code still calls the function pointer made from it.
        /// </summary>
        private static WndProcDelegate newWindowDeleg;
        /// <summary>
        /// Holds the window procedure returned by SetWindowLong; every message not handled here is
        /// forwarded to it, and it is put back on restore.
        /// </summary>
        private static IntPtr oldWindowProc;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets HelpKeyword used by context sensitive help.
        /// </summary>
        public static string HelpKeyword
        {
            get; set;
        }

        #endregion

        #region UserControlEx class overrides

        /// <summary>
        /// Processes the messages sent to the control.
        /// On WM_CHILDACTIVATE the window procedure of the grandparent window is replaced once;
        /// on WM_DESTROY the original window procedure is restored.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_DESTROY:
                    {
                        // Restored before base handling so the dialog does not keep calling into
                        // this procedure after the control is gone.
                        RestoreWindowProc();
                        break;
                    }
                case WM_CHILDACTIVATE:
                    {
                        // All state is static, so only the first activation across all instances
                        // replaces the procedure, and a second replacement would store our own
                        // procedure as the "old" one.
                        if (!bWndProcReplaced)
                        {
                            IntPtr parent = NativeMethods.GetParent(m.HWnd);
                            if (IntPtr.Zero != parent)
                            {
                                // The grandparent, not the direct parent, is taken as the dialog
                                // window whose help button sends WM_HELP; if either level is
                                // missing nothing is replaced.
                                parent = NativeMethods.GetParent(parent);
                            }
                            if (IntPtr.Zero != parent)
                            {
                                wndHandle = parent;
                                OverrideWindowProc(wndHandle);
                                // Set only after a successful lookup, so a later WM_CHILDACTIVATE
                                // retries when no grandparent existed yet.
                                bWndProcReplaced = true;
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            base.WndProc(ref m);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (IsCustomHelp)
            {
                // Marking the event handled keeps the default help from also showing the same
                // request.
                Messages.ShowHelpByF1Keyword(HelpKeyword);
                hevent.Handled = true;
            }
            base.OnHelpRequested(hevent);
        }

        #endregion

        #region Replace Help Window Procedure

        public delegate IntPtr WndProcDelegate(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Process all messages received for the window whose procedure was replaced by the OverrideWindowProc method.
        /// WM_HELP shows the custom help when custom help is enabled; all other messages go to the original WndProc.
        /// </summary>
        /// <param name="hwnd">The handle to the window being subclassed.</param>
        /// <param name="uMsg">The window message.</param>
        /// <param name="wParam">Message specific data.</param>
        /// <param name="lParam">Message specific data.</param>
        /// <returns>The result of the message processing, which depends on the message.</returns>
        private static IntPtr MessageReceived(IntPtr hwnd, uint uMsg, IntPtr wParam, IntPtr lParam)
        {
            switch (uMsg)
            {
                case WM_HELP:
                    {
                        if (IsCustomHelp)
                        {
                            Messages.ShowHelpByF1Keyword(HelpKeyword);
                            // Returning here stops the dialog's own WM_HELP handling; without
                            // custom help the message reaches the original procedure.
                            return IntPtr.Zero;
                        }
                    }
                    break;// do not return, call parent WndProc
                // nothing, let the base proc handle it
                default:
                    break;
            } // end switch

            // pass message to the next hook in the chain, i.e. the window's current WndProc
            return NativeMethods.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
        }

        /// <summary>
        /// Replace the WndProc of a window.
        /// 1. Get the new function pointer by instantiating the managed delegate, MessageReceived.
        /// 2. Then, call a method called SetWindowLong,
        /// passing in the window’s handle,
        /// GWL_WNDPROC to signify that you will change the window’s WndProc, and
        /// the function pointer to the new delegate.
        /// </summary>
        /// <param name="handle">Window handle of which WndProc will be replaced.</param>
        public static void OverrideWindowProc(IntPtr handle)
        {
            // A fresh delegate replaces the stored one, so calling this for a second window drops
            // the link to the first window's original procedure.
            newWindowDeleg = new WndProcDelegate(MessageReceived);
            // Get the pointer to the delegate
            IntPtr newWindowPointer = Marshal.GetFunctionPointerForDelegate(newWindowDeleg);
            // Set the WinProc for the target window handle
            oldWindowProc = NativeMethods.SetWindowLong(handle, NativeMethods.GWLP_WNDPROC, newWindowPointer);
        }

        /// <summary>
        /// Restore the original window procedure if it was replaced.
        /// </summary>
        public static void RestoreWindowProc()
        {
            // Restore the original if it was replaced.
            if (bWndProcReplaced)
            {
                IntPtr result = NativeMethods.SetWindowLong(wndHandle, NativeMethods.GWLP_WNDPROC, oldWindowProc);
                // SetWindowLong returns the previous procedure, so zero means the call failed; the
                // flag stays set in that case.
                if (result == IntPtr.Zero)
                {
                    throw new System.InvalidOperationException("RestoreWindowProc");
                }
                bWndProcReplaced = false;
            }
        }

        #endregion
    } // end class UserControlEx

}// namespace Intel.Misc.Utilities.ToolsOptions
