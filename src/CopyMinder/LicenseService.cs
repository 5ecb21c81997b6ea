/*
 * Binds the functions of the native cm.dll protection library through P/Invoke and turns the
 * result of a protection check into two strings. Every import returns an int status: string
 * results are written into a caller-supplied StringBuilder, and numbers are written through ref
 * int arguments. CheckStatus calls CM_CheckProtection with flags 0 and reports "FAIL" with a
 * message for a nonzero status, or "SUCCESS" for zero.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CopyMinder
{
    internal sealed class LicenseService
    {
        /// <summary>
        /// The loader looks up the library by this name at the first call to any import. If the
        /// file cannot be found, that call throws DllNotFoundException.
        /// </summary>
        private const string DllName = "cm.dll";

        /// <summary>
        /// CharSet.Ansi marshals StringBuilder arguments as single-byte buffers sized by the
        /// builder's Capacity, so callers must allocate enough room for the result. SetLastError
        /// keeps the native error code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(DllName, EntryPoint = "CM_SetPath", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_SetPath(StringBuilder path);

        [DllImport(DllName, EntryPoint = "CM_CheckProtection", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_CheckProtection(int flags);

        [DllImport(DllName, EntryPoint = "CM_GetDid", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetDid(StringBuilder did);

        /// <summary>
        /// A ref int passes the address of the caller's variable, so whatever the native function
        /// writes there is visible after the call.
        /// </summary>
        [DllImport(DllName, EntryPoint = "CM_GetExpiryDate", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetExpiryDate(ref int expiryDate);

        [DllImport(DllName, EntryPoint = "CM_GetFeatures", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetFeatures(ref int features);

        [DllImport(DllName, EntryPoint = "CM_GetLocalExecsLeft", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetLocalExecsLeft(ref int execsLeft);

        [DllImport(DllName, EntryPoint = "CM_GetWebExecsLeft", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetWebExecsLeft(ref int execsLeft);

        [DllImport(DllName, EntryPoint = "CM_GetNextWebAccess", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetNextWebAccess(ref int nextAccess);

        [DllImport(DllName, EntryPoint = "CM_GetProductCode", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetProductCode(StringBuilder productCode);

        /// <summary>
        /// ExactSpelling stops the marshaller from trying A or W suffixed names, which is why this
        /// import spells out its export name in full.
        /// </summary>
        [DllImport(DllName, EntryPoint = "CM_GetProductKeyA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_GetProductKeyA(StringBuilder productKey);

        [DllImport(DllName, EntryPoint = "CM_IsItTrial", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_IsItTrial(ref int isTrial);

        [DllImport(DllName, EntryPoint = "CM_EndNetworkUser", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int CM_EndNetworkUser();

        /// <summary>
        /// Only three codes have their own text. Every other status, including zero, yields the
        /// generic message.
        /// </summary>
        public static string GetErrorMessage(int code)
        {
            switch (code)
            {
                case 81:
                    return "The file cm.dll.cm is not present";
                case 88:
                    return "This program has not been protected by CopyMinder.";
                case 546:
                    return "You pressed \"Cancel\" when asked for Product Key.";
                default:
                    return "CopyMinder Protection Error";
            }
        }

        /// <summary>
        /// The private constructor prevents instances, since every shown member is static.
        /// </summary>
        private LicenseService()
        {
        }

        internal static string[] CheckStatus()
        {
            // Element 0 holds "SUCCESS" or "FAIL", and element 1 holds the detail text, which is
            // empty on success.
            string[] result = new string[2];
            int status = CM_CheckProtection(0);
            if (status != 0)
            {
                result[0] = "FAIL";
                // For example, status 88 gives the detail "88 This program has not been protected
                // by CopyMinder."
                result[1] = string.Format("{0} {1}", status, GetErrorMessage(status));
            }
            else
            {
                result[0] = "SUCCESS";
                result[1] = "";
            }
            return result;
        }

        /// <summary>
        /// The values are zero and distinct powers of two, so they can be combined with bitwise OR.
        /// CheckStatus passes a literal 0 rather than one of these names.
        /// </summary>
        public class ProtectionFlags
        {
            public const short ModeNone = 0;
            public const short ModeOne = 1;
            public const short ModeTwo = 2;
            public const short ModeFour = 4;
            public const short ModeEight = 8;
        }
    }
}
