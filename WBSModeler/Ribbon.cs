using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using Office = Microsoft.Office.Core;
using Visio = Microsoft.Office.Interop.Visio;
using MSP = Microsoft.Office.Interop.MSProject;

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

        /// <summary>
        /// Export is enabled while the drawing's page holds a task
        /// </summary>
        public bool GetExportEnabled(Office.IRibbonControl control)
        {
            VisioDocument visioDocument = GetDocument(control);
            visioDocument.IsEnabled = ((Visio.Window)control.Context).Page.Shapes.Cast<Visio.Shape>().Any(shape => shape.Style != "Connector");
            return visioDocument.IsEnabled;
        }

        /// <summary>
        /// Builds a new plan in Microsoft Project from the drawing. A task without parent stands
        /// for the project itself; the tasks below it are exported in outline order.
        /// </summary>
        public void OnExport(Office.IRibbonControl control)
        {
            try
            {
                VisioDocument visioDocument = GetDocument(control);
                Visio.Shapes pageShapes = ((Visio.Window)control.Context).Page.Shapes;
                MSP.Application msProjectApplication = new MSP.Application();
                MSP.Project plan = msProjectApplication.Projects.Add();
                foreach (Visio.Shape shape in pageShapes)
                {
                    if (shape.Style != "Connector" && shape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "").Length == 0)
                    {
                        ExportChildren(plan, shape, pageShapes, 1);
                    }
                }
                visioDocument.msProject = plan;
                msProjectApplication.Visible = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);
            }
        }

        private static void ExportChildren(MSP.Project plan, Visio.Shape parentShape, Visio.Shapes pageShapes, short outlineLevel)
        {
            foreach (int childId in parentShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, ""))
            {
                Visio.Shape childShape = pageShapes.get_ItemFromID(childId);
                MSP.Task task = plan.Tasks.Add(childShape.Text);
                task.OutlineLevel = outlineLevel;
                ExportChildren(plan, childShape, pageShapes, (short)(outlineLevel + 1));
            }
        }

        /// <summary>
        /// Draws the plan open in Microsoft Project on the active page, through its XML
        /// </summary>
        public void OnImport(Office.IRibbonControl control)
        {
            try
            {
                MSP.Project plan = new MSP.Application().ActiveProject;
                if (plan == null)
                {
                    throw new InvalidOperationException("No plan is open in Microsoft Project.");
                }
                Global.dtRegular = new DataTable();
                Global.maxlevel = 0;
                string xmlData = new GenerateXML().getXMLData(plan);
                XElement project;
                try
                {
                    project = XElement.Parse(xmlData);
                }
                catch (XmlException)
                {
                    // getXMLData returns the error's text instead of the XML.
                    throw new InvalidOperationException(xmlData);
                }
                Visio.Page activePage = Global.WBSApplication.ActivePage;
                new DrawVisio().DrawTasks(activePage, project);
                activePage.Document.DocumentSheet.Cells["User.ProjectName"].FormulaU = "\"" + Global.projectName.Replace("\"", "\"\"") + "\"";
                GetDocument(control).msProject = plan;
            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);
            }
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
