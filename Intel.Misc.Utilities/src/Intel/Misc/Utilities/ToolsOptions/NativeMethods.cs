using System;
using System.Runtime.InteropServices;

namespace Intel.Misc.Utilities.ToolsOptions
{
	internal static class NativeMethods
	{
		/// <summary>
		/// SetWindowLong index of the window procedure address (GWL_WNDPROC / GWLP_WNDPROC).
		/// </summary>
		public const int GWLP_WNDPROC = -4;

		/// <summary>
		/// Retrieves the parent window. The parent window has the WS_CHILD style. This function typically is used to
		/// determine which window owns a child window.
		/// </summary>
		/// <param name="hWnd">Handle of the window whose parent is retrieved.</param>
		/// <returns>
		/// <para>If the window is a child window, the return value is a handle to the parent window.</para>
		/// <para>If the window is not a child window, the return value is NULL.</para>
		/// <para>To get extended error information, call GetLastError.</para>
		/// </returns>
		[DllImport("user32", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern IntPtr GetParent(IntPtr hWnd);

		#region SetWindowLong Overloads

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);
		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		/// <summary>
		/// Sets the New Long.
		/// </summary>
		/// <param name="hWnd">Handle of the window.</param>
		public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			// On a 64-bit process the pointer-sized export is used. SetWindowLongPtr exists as an
			// export only in 64-bit user32.
			if (IntPtr.Size == 8)
			{
				return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
			}
			// On a 32-bit process ToInt32 cannot overflow because IntPtr is four bytes, and the
			// int result is widened back.
			return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
		}
		#endregion

		[DllImport("user32.dll")]
		public static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
	}
}
