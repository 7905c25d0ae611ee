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

        /// <summary>
        /// Adds to Global.dtCustom a column named after the field, of the given .NET type, once.
        /// It is called again for every task that carries the field.
        /// </summary>
        private static void AddCustomColumns(string field, string typeName)
        {
            if (!Global.dtCustom.Columns.Contains(field))
            {
                Global.dtCustom.Columns.Add(field, System.Type.GetType(typeName));
            }
        }
    }
}
