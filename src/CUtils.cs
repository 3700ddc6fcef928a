/*
 * Win32 calls that must be used in sequence. A screen copy takes the desktop window's DC, makes a
 * compatible memory DC and bitmap, selects the bitmap and BitBlts with SRCCOPY. It then selects
 * the old object back, deletes the memory DC and the bitmap, and releases the window DC.
 */
using System;
using System.Runtime.InteropServices;

namespace DranoRex
{
    /// <summary>
    /// Win32 imports from kernel32, user32, gdi32 and shell32: the DLL folder, the cursor, starting
    /// a program, and copying the screen into a bitmap.
    /// </summary>
    public static class CUtils
    {
        /// <summary>
        /// The Win32 resource number of the standard wait cursor; LoadCursor takes it as an int,
        /// with hInstance zero, to load the system cursor.
        /// </summary>
        public const uint IDC_WAIT = 32514;

        public enum ShowCommands : int
        {
            SW_HIDE = 0
        }

        public enum TernaryRasterOperations : uint
        {
            SRCCOPY = 0x00CC0020
        }

        /// <summary>
        /// Changes where later library loads in the process look, so it affects ObsalinMtApi.dll
        /// only when called before the first CObsalinMtApi call.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetDllDirectory(string lpPathName);

        [DllImport("user32.dll")]
        public static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);

        [DllImport("user32.dll")]
        public static extern IntPtr SetCursor(IntPtr hCursor);

        /// <summary>
        /// Returns the display counter it has just changed; the cursor shows while that counter is
        /// zero or more, so hide and show calls must balance.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ShowCursor(bool bShow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
