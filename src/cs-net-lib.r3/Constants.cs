using System;
using System.Reflection;

namespace pelnovel
{
    /// <summary>
    /// The library's constants.
    /// </summary>
    public static class Constants
    {
        public const double PI = Math.PI;
        public const double RAD_TO_DEG = 180.0 / Math.PI;
        public const double DEG_TO_RAD = Math.PI / 180.0;

        /// <summary>
        /// The tolerance of a comparison: the power of ten, 2 -> 0.01.
        /// </summary>
        public enum Tolerance
        {
            /// <summary>
            /// Exact comparison, with epsilon 0. It is special-cased where it is used, because
            /// 10^-0 would be 1.
            /// </summary>
            NoTolerance = 0,
            /// <summary>
            /// Gives epsilon 10^-2 = 0.01.
            /// </summary>
            Hundredths = 2,
        }

        /// <summary>
        /// Gets the version of the program (or of this library when there is no program).
        /// </summary>
        public static string GetProtectedVersion()
        {
            // GetEntryAssembly is null when no managed entry point started the process, hence the
            // fallback.
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }
    }
}
