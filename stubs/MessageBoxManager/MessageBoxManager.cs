// Replacement for the outside MessageBoxManager library, which the program uses to put the
// current language's captions on the OK, Cancel, Yes and No buttons of the system message box.
// Only the members the program calls: the four captions, Register and Unregister.
// While registered, a hook on the registering thread sees each new dialog of the system class
// "#32770" and sets the text of its buttons by their standard command ids.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Windows
{
    public static class MessageBoxManager
    {
        public static string OK = "&OK";
        public static string Cancel = "&Cancel";
        public static string Yes = "&Yes";
        public static string No = "&No";

        const int WH_CALLWNDPROCRET = 12;
        const int WM_INITDIALOG = 0x0110;
        const int IDOK = 1, IDCANCEL = 2, IDYES = 6, IDNO = 7;

        delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        delegate bool EnumChildProc(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hwnd;
        }

        [DllImport("user32.dll")] static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);
        [DllImport("user32.dll")] static extern bool UnhookWindowsHookEx(IntPtr idHook);
        [DllImport("user32.dll")] static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [DllImport("user32.dll")] static extern bool EnumChildWindows(IntPtr hWndParent, EnumChildProc lpEnumFunc, IntPtr lParam);
        [DllImport("user32.dll")] static extern int GetDlgCtrlID(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern bool SetWindowText(IntPtr hWnd, string lpString);
        [DllImport("kernel32.dll")] static extern int GetCurrentThreadId();

        static readonly HookProc hookProc = MessageBoxHookProc;
        static readonly EnumChildProc enumProc = RelabelButton;
        [ThreadStatic] static IntPtr hHook;

        /// <summary>Starts relabelling the message boxes of the calling thread.</summary>
        public static void Register()
        {
            if (hHook == IntPtr.Zero)
                hHook = SetWindowsHookEx(WH_CALLWNDPROCRET, hookProc, IntPtr.Zero, GetCurrentThreadId());
        }

        /// <summary>Stops relabelling; does nothing when not registered.</summary>
        public static void Unregister()
        {
            if (hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hHook);
                hHook = IntPtr.Zero;
            }
        }

        static IntPtr MessageBoxHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                CWPRETSTRUCT msg = Marshal.PtrToStructure<CWPRETSTRUCT>(lParam);
                if (msg.message == WM_INITDIALOG)
                {
                    StringBuilder className = new StringBuilder(10);
                    GetClassName(msg.hwnd, className, className.Capacity);
                    if (className.ToString() == "#32770")
                        EnumChildWindows(msg.hwnd, enumProc, IntPtr.Zero);
                }
            }
            return CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        static bool RelabelButton(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder className = new StringBuilder(10);
            GetClassName(hWnd, className, className.Capacity);
            if (className.ToString() == "Button")
            {
                switch (GetDlgCtrlID(hWnd))
                {
                    case IDOK: SetWindowText(hWnd, OK); break;
                    case IDCANCEL: SetWindowText(hWnd, Cancel); break;
                    case IDYES: SetWindowText(hWnd, Yes); break;
                    case IDNO: SetWindowText(hWnd, No); break;
                }
            }
            return true;
        }
    }
}
