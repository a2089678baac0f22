/*
 * Converts text to a read-only SecureString and back, as ConnectToServerModel and TcpCheck do with
 * a login password.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SolroRix.Helper
{
    public static class SecureStringExtensions
    {
        public static SecureString ConvertToSecureString(this string text)
        {
            var secure = new SecureString();
            // Null text yields an empty SecureString rather than an exception.
            foreach (var c in text ?? string.Empty)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        public static string ConvertToUnsecureString(this SecureString secure)
        {
            if (secure == null)
                return string.Empty;

            // The finally block zeroes and frees the unmanaged copy even when reading it fails.
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(secure);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
