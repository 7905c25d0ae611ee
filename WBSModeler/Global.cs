using System.Data;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// This class holds the state shared by the add-in's classes
    /// </summary>
    internal static class Global
    {
        /// <summary>
        /// Which way new tasks are added to a shape
        /// </summary>
        internal enum TaskType { Subtasks, Sibilings }

        internal static Visio.Application WBSApplication;
        internal static Visio.Document stencil;
        internal static Visio.Master taskToDrop;
        internal static string projectName;
        internal static DataTable dtCustom = new DataTable();
        internal static DataTable dtRegular = new DataTable();
        internal static int maxlevel;
    }
}
