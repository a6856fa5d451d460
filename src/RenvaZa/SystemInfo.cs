/*
 * Produces short operating-system labels from Environment for the analytics user agent: a platform
 * family, a Windows release name taken from the version number, and an architecture tag.
 */
using System;

namespace RenvaZa
{
    static class SystemInfo
    {
        /// <summary>
        /// Every Win32 and WinCE platform id maps to Windows, and Unix maps to Unix. MacOSX, Xbox
        /// and any other value give Unknown.
        /// </summary>
        public static string OSName()
        {
            PlatformID osEnum = Environment.OSVersion.Platform;

            switch (osEnum)
            {
                case PlatformID.Win32NT:
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.WinCE:
                    return "Windows";

                case PlatformID.Unix:
                    return "Unix";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Maps major.minor to a Windows name, for example 6.1 gives Win7 and 5.1 gives WinXP. A
        /// major of 10 ignores the minor, and any pair not listed, such as 6.4 or 4.0, falls
        /// through to Unknown.
        /// </summary>
        public static string OSVersionName()
        {
            Version os_ver = Environment.OSVersion.Version;

            switch (os_ver.Major)
            {
                case 10:
                    return "Win10";

                case 6:
                    switch (os_ver.Minor)
                    {
                        case 3:
                            return "Win8.1";
                        case 2:
                            return "Win8";
                        case 1:
                            return "Win7";
                        case 0:
                            return "Vista";
                    }
                    break;

                case 5:
                    switch (os_ver.Minor)
                    {
                        case 2:
                            return "WinXP64";
                        case 1:
                            return "WinXP";
                        case 0:
                            return "Win2000";
                    }
                    break;

            }

            return "Unknown";
        }

        public static string OSArchName()
        {
            return Environment.Is64BitOperatingSystem ? "x64" : "x86";
        }

    }
}
