/*
 * Keeps a single copy running: Start claims a named mutex, a later copy that finds it claimed
 * broadcasts a registered message through ShowFirstInstance, and Stop releases the mutex; WinApi
 * wraps the user32 calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SolroRix.Helper
{
    /// <summary>
    /// Lets one instance run: a second start tells the first to come to the front.
    /// </summary>
    public static class SingleInstance
    {
        private const string Name = "Melretro SQL Inventory Check";
        private static Mutex _mutex;

        /// <summary>
        /// RegisterWindowMessage returns the same id in every process for the same string, so both
        /// copies agree on the message.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = WinApi.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|" + Name);

        /// <summary>
        /// Returns false when another instance already runs.
        /// </summary>
        public static bool Start()
        {
            bool onlyInstance;
            // The Local\ prefix limits the mutex to this logon session, and only the copy that
            // creates it owns it.
            _mutex = new Mutex(true, "Local\\" + Name, out onlyInstance);
            return onlyInstance;
        }

        public static void ShowFirstInstance()
        {
            WinApi.PostMessage((IntPtr)WinApi.HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        public static void Stop()
        {
            // Call this only after Start returned true, and on the same thread, because only the
            // owner may release a mutex.
            _mutex.ReleaseMutex();
        }
    }

    public static class WinApi
    {
        public const int HWND_BROADCAST = 0xffff;
        private const int SW_SHOWNORMAL = 1;

        [DllImport("user32")]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public static void ShowToFront(IntPtr window)
        {
            ShowWindow(window, SW_SHOWNORMAL);
            SetForegroundWindow(window);
        }
    }
}
