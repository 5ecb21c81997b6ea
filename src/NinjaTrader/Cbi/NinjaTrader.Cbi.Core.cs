/*
 * Holds process-wide static settings: two directory paths that can be read and reassigned through
 * static properties, and a product-name property that returns null.
 */
namespace NinjaTrader.Cbi
{
    public sealed class Core
    {
        // Fields
        private static string installDir = "C:\\Program Files\\NinjaTrader 6.5\\";
        private static string userDataDir = "C:\\Users\\Jane Doe\\Documents\\NinjaTrader 6.5\\";

        // Properties
        public static string InstallDir
        {
            get
            {
                return installDir;
            }
            set
            {
                installDir = value;
            }
        }

        public static string ProductName
        {
            get
            {
                return null;
            }
        }

        public static string UserDataDir
        {
            get
            {
                return userDataDir;
            }
            set
            {
                userDataDir = value;
            }
        }
    }
}
