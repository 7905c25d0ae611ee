using System.IO;
using System.Runtime.InteropServices;
using Office = Microsoft.Office.Core;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// The "WBS Modeler" ribbon of a WBS drawing
    /// </summary>
    [ComVisible(true)]
    public class Ribbon : Office.IRibbonExtensibility
    {
        public Office.IRibbonUI ribbon;

        /// <summary>
        /// Returns the ribbon's XML
        /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        public string GetCustomUI(string ribbonID)
        {
            using (StreamReader reader = new StreamReader(typeof(Ribbon).Assembly.GetManifestResourceStream("WBSModeler.Ribbon.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        /// <summary>
        /// The explorer toggle is pressed while the explorer shows
        /// </summary>
        public bool GetExplorerPressed(Office.IRibbonControl control)
        {
            AddonWindowWrapper explorer = GetDocument(control).ElementExplorerVisioWindow;
            return explorer != null && explorer.Visible;
        }

        public void OnExplorerToggle(Office.IRibbonControl control, bool pressed)
        {
            GetDocument(control).ElementExplorerVisioWindow.Visible = pressed;
        }

        public void OnAbout(Office.IRibbonControl control)
        {
            ShowAbout();
        }

        private static void ShowAbout()
        {
            new frmAbout().ShowDialog();
        }

        /// <summary>
        /// The VisioDocument of the drawing that the callback is called for
        /// </summary>
        private static VisioDocument GetDocument(Office.IRibbonControl control)
        {
            return Application.GetDocumentObject(((Visio.Window)control.Context).Document);
        }
    }
}
