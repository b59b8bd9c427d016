/*
 * Declares the Win32 SetWindowDisplayAffinity import and its affinity values, which control
 * whether a window's contents show up in screen captures.
 */
using System;
using System.Runtime.InteropServices;


/******************** 

 Reference: http://www.pinvoke.net/default.aspx/user32.SetWindowDisplayAffinity
            https://docs.microsoft.com/en-us/windows/desktop/api/winuser/nf-winuser-setwindowdisplayaffinity

 ********************/



namespace CaldaTec.Logic
{
    public class WindowDisplayAffinity
    {
        public const int WDA_NONE = 0x00000000;
        public const int WDA_MONITOR = 0x00000001;
        public const int WDA_EXCLUDEFROMCAPTURE = 0x00000011;

        /// <summary>
        /// SetLastError lets callers read the Win32 error code through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern bool SetWindowDisplayAffinity(IntPtr hWnd, uint dwAffinity);
    }
}
