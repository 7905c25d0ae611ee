/*
 * Gives the tests a Visio session with a WBS template, the started add-in and one drawing, plus
 * helpers that draw connected tasks, fire marker-event commands and read back tasks, connectors,
 * selection and the drawing's ribbon. Draw links each child to its parent with a connector, and
 * Tasks and AllTasks read that structure back.
 */
using System.Linq;
using Xunit;
using Visio = Microsoft.Office.Interop.Visio;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WBSModeler.Tests
{
    /// <summary>Visio's part around the add-in: the WBS template, the started add-in and one WBS drawing.</summary>
    class WbsHost
    {
        public readonly Visio.Application App = new Visio.Application { AlertResponse = 1 };
        public Visio.Document Drawing;

        public WbsHost(bool startFirst = true)
        {
            // The template carries the ProjectName user row and a Task master whose HideChildren
            // shape data starts as FALSE; the tests read that flag after command 84.
            Visio.Document template = App.Documents.Add("");
            template.DocumentSheet.AddNamedRow((short)Visio.VisSectionIndices.visSectionUser, "ProjectName", 0);
            Visio.Master master = template.Masters.Add();
            master.Name = "Task";
            master.Shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionProp, "HideChildren", 0);
            master.Shape.Cells["Prop.HideChildren"].FormulaU = "FALSE";
            template.SaveAs("WBS.vst");
            template.Close();
            // taskToDrop is static, so it is cleared for each host.
            Global.taskToDrop = null;
            // With startFirst false the drawing exists before the add-in starts, and the caller
            // must call Start itself.
            if (startFirst) Start();
            Drawing = App.Documents.Add("WBS.vst");
        }

        public void Start() { new ThisAddIn().Startup(App); }

        public Visio.Page Page { get { return Drawing.Pages[1]; } }
        public Visio.RibbonHost Ribbon { get { return App.Ribbons.Single(item => item.Target == Drawing); } }
        public VisioDocument Document { get { return Application.GetDocumentObject(Drawing); } }

        public Visio.Shape Draw(Visio.Shape parent, string text)
        {
            Visio.Shape shape = Page.Drop(Drawing.Masters["Task"], 1, 1);
            shape.Text = text;
            // AutoConnect with no direction adds a connector from parent to shape, which Tasks
            // later follows as an outgoing connection.
            if (parent != null) parent.AutoConnect(shape, Visio.VisAutoConnectDir.visAutoConnectDirNone);
            return shape;
        }

        public void Command(int command, Visio.Shape shape)
        {
            // The doc part is Documents.Count, which addresses the last document in the collection
            // and so the drawing only if it was added last.
            App.QueueMarkerEvent("/solution=WBSModeller/cmd=" + command + "/doc=" + App.Documents.Count + "/page=1/shape=" + shape.Name);
        }

        public string[] Tasks(Visio.Shape shape, Visio.VisConnectedShapesFlags flags = Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes)
        {
            return shape.ConnectedShapes(flags, "").Cast<int>().Select(id => Page.Shapes.get_ItemFromID(id).Text).ToArray();
        }

        public string[] Selected { get { return App.ActiveWindow.Selection.Cast<Visio.Shape>().Select(item => item.Text).ToArray(); } }

        /// <summary>
        /// Every shape whose style is not Connector counts as a task.
        /// </summary>
        public string[] AllTasks { get { return Page.Shapes.Cast<Visio.Shape>().Where(item => item.Style != "Connector").Select(item => item.Text).ToArray(); } }

        public int Connectors { get { return Page.Shapes.Cast<Visio.Shape>().Count(item => item.Style == "Connector"); } }
    }
}
