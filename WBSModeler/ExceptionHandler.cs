using System;
using System.IO;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// This class will log and show the exceptions
    /// </summary>
    internal static class ExceptionHandler
    {
        /// <summary>
        /// Appends the exception to WBSModeler.log in the temp folder
        /// </summary>
        /// <param name="ex"></param>
        internal static void LogException(Exception ex)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "WBSModeler.log"), DateTime.Now.ToString("s") + " " + ex + Environment.NewLine);
        }

        /// <summary>
        /// Shows the exception's message, unless Visio runs without modal alerts (AlertResponse)
        /// </summary>
        /// <param name="application"></param>
        /// <param name="ex"></param>
        internal static void DisplayException(Visio.Application application, Exception ex)
        {
            if (application == null || application.AlertResponse == 0)
            {
                MessageBox.Show(ex.Message, "WBS Modeler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
