using System.Collections.Generic;  // List<>
using System.IO;  // Directory, Path
using System.Runtime.InteropServices;  // Marshal

namespace WBSModeler
{
    public partial class GenerateXML
    {
        //Windows calls
        #region library
        [DllImport("Kernel32.dll")]
        public static extern int QueryPerformanceFrequency(
            ref long lpFrequency);

        /// <summary>
        /// Ticks from QueryPerformanceCounter become seconds only after dividing by the frequency
        /// from QueryPerformanceFrequency; zero return means failure.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern int QueryPerformanceCounter(
            ref long lpPerformanceCount);
        #endregion
    }
}
