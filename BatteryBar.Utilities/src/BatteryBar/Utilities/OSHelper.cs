using System;

using BatteryBar.Utilities.Win32;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// Each check compares Environment.OSVersion with a Windows NT version number; unset build and
    /// revision parts compare lowest.
    /// </summary>
    public class OSHelper
    {
        /// <summary>
        /// Determines whether xp or greater.
        /// </summary>
        /// <returns>
        /// <c>true</c> if xp or greater; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean IsXPOrGreater
        {
            // 5.1.2600 compares greater than 5.1, so every XP build passes.
            get { return Environment.OSVersion.Version.CompareTo(new Version(5, 1)) >= 0; }
        }

        /// <summary>
        /// Vista reports 6.0, which also passes this 5.2 check.
        /// </summary>
        public static bool Is2003VistaOrGreater
        {
            get { return Environment.OSVersion.Version.CompareTo(new Version(5, 2)) >= 0; }
        }

        /// <summary>
        /// Determines whether [is vista or greater].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is vista or greater]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVistaOrGreater {
            get { return Environment.OSVersion.Version.CompareTo(new Version(6, 0)) >= 0; }
        }

        public static bool IsWin7OrGreater {
            get { return Environment.OSVersion.Version.CompareTo(new Version(6, 1)) >= 0; }
        }

        /// <summary>
        /// Determines whether [is vista aero support].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is vista aero support]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsVistaAeroSupport
        {
            get
            {
                bool returnValue;
                if (IsVistaOrGreater)
                {
                    OperatingSystem os;
                    int productType;
                    bool bRetVal;

                    os = Environment.OSVersion;

                    // GetProductInfo exists only from Vista on, so it runs after the version
                    // check.
                    bRetVal = API.GetProductInfo(
                                  os.Version.Major,
                                  os.Version.Minor,
                                  os.Version.MajorRevision,
                                  os.Version.MinorRevision,
                                  out productType);

                    // Only major version 6 can return true; if the edition lookup fails, the
                    // edition is not excluded.
                    returnValue = (
                                os.Version.Major == 6 &&
                                !(bRetVal && (productType == (int)API.ProductType.HomeBasic ||
                                              productType == (int)API.ProductType.HomeBasicN ||
                                              productType == (int)API.ProductType.Undefined ||
                                              productType == (int)API.ProductType.Starter
                                              )
                                 )
);
                }
                else
                {
                    returnValue = false;
                }
                return returnValue;
            }
        }
    }
}
