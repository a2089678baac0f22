/*
 * Lists machine names from the domain browse list. It calls NetServerEnum at info level 100, reads
 * the returned array of name records from unmanaged memory, and always frees that buffer. There is
 * only one call, with no resume handle. When the API reports ERROR_MORE_DATA, the entries it did
 * return are still read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SolroRix.Helper
{
    /// <summary>
    /// Reads the Windows browse list of the current domain (netapi32 NetServerEnum).
    /// </summary>
    internal static class NetworkBrowser
    {
        public const uint SV_TYPE_SERVER = 0x00000002;
        public const uint SV_TYPE_SQLSERVER = 0x00000004;

        /// <summary>
        /// With -1, the API allocates a buffer as large as the whole list needs.
        /// </summary>
        private const int MAX_PREFERRED_LENGTH = -1;
        private const int NERR_Success = 0;
        private const int ERROR_MORE_DATA = 234;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SERVER_INFO_100
        {
            public int sv100_platform_id;
            public string sv100_name;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetServerEnum(string serverName, int level, out IntPtr bufPtr, int prefMaxLen,
            out int entriesRead, out int totalEntries, uint serverType, string domain, IntPtr resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// Gets the names of the machines of the given type in the current domain.
        /// </summary>
        /// <param name="serverType">An SV_TYPE_ flag.</param>
        /// <returns>The machine names.</returns>
        public static List<string> GetServers(uint serverType)
        {
            var names = new List<string>();
            IntPtr buffer;
            int entriesRead, totalEntries;
            // A null server name runs the call on the local machine, and a null domain means the
            // primary domain.
            var status = NetServerEnum(null, 100, out buffer, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries, serverType, null, IntPtr.Zero);
            try
            {
                // On ERROR_MORE_DATA only the first entriesRead names are kept, and totalEntries
                // is not used.
                if (status != NERR_Success && status != ERROR_MORE_DATA)
                {
                    throw new Win32Exception(status);
                }

                var size = Marshal.SizeOf(typeof(SERVER_INFO_100));
                for (int i = 0; i < entriesRead; i++)
                {
                    // Record i starts at i times the record size. For example, with a 16-byte
                    // record the third record (i = 2) starts at buffer + 32.
                    var info = (SERVER_INFO_100)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(SERVER_INFO_100));
                    // PtrToStructure copies the name into a managed string, so the name stays
                    // valid after the buffer is freed.
                    names.Add(info.sv100_name);
                }
            }
            finally
            {
                // The buffer is freed in finally, so it is released even when a failing status
                // throws.
                if (buffer != IntPtr.Zero)
                {
                    NetApiBufferFree(buffer);
                }
            }
            return names;
        }
    }
}
