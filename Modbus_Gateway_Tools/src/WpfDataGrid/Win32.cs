/*
 * P/Invoke to user32 GetCursorPos, which fills a POINT with the cursor's screen coordinates.
 */
using System.Runtime.InteropServices;

namespace WpfDataGrid
{
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref Win32.POINT point);

        /// <summary>
        /// Two 32-bit ints in order, matching the native POINT layout.
        /// </summary>
        public struct POINT
        {
            public int X;

            public int Y;
        }
    }
}
