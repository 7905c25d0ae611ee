// Does Visio's part around the WBS Modeler add-in, with the Visio stand-in in stubs/: makes the
// WBS template, starts the add-in, draws a WBS as a user would, sends shortcut-menu commands,
// deletes a task, shows the Element Explorer, exports the drawing to Microsoft Project, imports
// that plan into a new drawing and closes the drawings, printing what it sees.
using System;
using System.Linq;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;
using MSP = Microsoft.Office.Interop.MSProject;

namespace VisioHost
{
    class Program
    {
        static Visio.Application visio;

        static void Main()
        {
            visio = new Visio.Application();
            // A nonzero AlertResponse makes ExceptionHandler.DisplayException skip its message
            // box, so errors still reach the log but show no dialog.
            visio.AlertResponse = 1;

            Visio.Document template = visio.Documents.Add("");
            // WBSApplication_DocumentLoaded checks for User.ProjectName on the document sheet
            // before it tracks a drawing made from this template.
            template.DocumentSheet.AddNamedRow((short)Visio.VisSectionIndices.visSectionUser, "ProjectName", 0);
            template.DocumentSheet.Cells["User.ProjectName"].FormulaU = "\"WBS\"";
            // DrawVisio drops the master named "Task" for new and imported tasks. Its
            // Prop.HideChildren starts as FALSE, which is the value HideTasks reads.
            Visio.Master master = template.Masters.Add();
            master.Name = "Task";
            master.Shape.Text = "Task";
            master.Shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionProp, "HideChildren", 0);
            master.Shape.Cells["Prop.HideChildren"].FormulaU = "FALSE";
            template.SaveAs("WBS.vst");
            template.Close();

            new WBSModeler.ThisAddIn().Startup(visio);
            Visio.Document drawing = visio.Documents.Add("WBS.vst");
            Console.WriteLine("Created " + drawing.Name + "; ribbons: " + string.Join(", ", visio.Ribbons.Select(item => item.Target.Name + " [" + string.Join(", ", item.Tabs) + "]")));

            Visio.Page page = drawing.Pages[1];
            // Draw connects each child from its parent with AutoConnect, so the outgoing
            // connections carry the hierarchy. Project sits over Design and Build, Design over
            // Sketches and Review, and Build over Code.
            Visio.Shape root = Draw(page, null, "Project", 4, 8);
            Visio.Shape design = Draw(page, root, "Design", 2, 6);
            Visio.Shape build = Draw(page, root, "Build", 6, 6);
            Draw(page, design, "Sketches", 1, 4);
            Draw(page, design, "Review", 3, 4);
            Draw(page, build, "Code", 6, 4);
            Print("Drawn", page);

            // Commands reach the add-in as marker events, queued in the form a shortcut menu item
            // would use.
            Command(3, design, drawing);
            Console.WriteLine("  btnExport invalidated: " + visio.Ribbons[0].Invalidated.Contains("btnExport"));
            Command(21, design, drawing);
            Command(22, design, drawing);
            Command(23, design, drawing);
            // Command 84 is sent twice on Design; the printed titles expect the first to hide its
            // children and the second to show them again.
            Command(84, design, drawing);
            Print("Children of Design hidden", page);
            Command(84, design, drawing);
            Print("Children of Design shown", page);

            // Deleting Design goes through Visio's BeforeShapeDelete event, which SetupVisioEvents
            // hooks.
            design.Delete();
            Print("Design deleted", page);

            visio.Ribbons[0].Press("tgbtnExploreWindow");
            Console.WriteLine("Element Explorer pressed: " + visio.Ribbons[0].Pressed("tgbtnExploreWindow"));
            // Only visible Element Explorer forms are printed, each through the first TreeView it
            // holds.
            foreach (TreeView tree in System.Windows.Forms.Application.OpenForms.OfType<WBSModeler.ElementExplorer>().Where(form => form.Visible).Select(form => form.Controls.OfType<TreeView>().First()))
                PrintNodes(tree.Nodes, "  ");

            visio.Ribbons[0].Press("btnExport");
            // MSP.Application instances share one running instance, so this one sees the plan the
            // export just added as its active project.
            var msProject = new MSP.Application();
            Console.WriteLine("Exported to Microsoft Project (visible: " + msProject.Visible + "):");
            foreach (MSP.Task task in msProject.ActiveProject.Tasks)
                Console.WriteLine("  " + task.OutlineNumber + " " + task.Name + ", outline level " + task.OutlineLevel);

            // Renames Text1 to "Cost Centre" and gives the first task a value in it; the check
            // after the import looks for Prop.CostCentre.
            msProject.CustomFieldRename(MSP.PjCustomField.pjCustomTaskText1, "Cost Centre");
            msProject.ActiveProject.Tasks.Cast<MSP.Task>().First().Text1 = "CC-42";
            Visio.Document imported = visio.Documents.Add("WBS.vst");
            // Single finds the ribbon registered for the new drawing and throws if there is none
            // or more than one.
            visio.Ribbons.Single(item => item.Target == imported).Press("btnImport");
            Visio.Page importedPage = imported.Pages[1];
            // FormulaU of User.ProjectName shows the quoted name that OnImport wrote.
            Print("Imported " + msProject.ActiveProject.Name + " into " + imported.Name + " (User.ProjectName " + imported.DocumentSheet.Cells["User.ProjectName"].FormulaU + ")", importedPage);
            foreach (Visio.Shape shape in importedPage.Shapes)
                if (shape.get_CellExistsU("Prop.CostCentre", 0) != 0)
                    Console.WriteLine("  " + shape.Text + ": Prop.CostCentre = " + shape.Cells["Prop.CostCentre"].FormulaU);

            imported.Close();
            drawing.Close();
            Console.WriteLine("Closed; ribbons: " + visio.Ribbons.Count);
        }

        static Visio.Shape Draw(Visio.Page page, Visio.Shape parent, string text, double x, double y)
        {
            Visio.Shape shape = page.Drop(page.Document.Masters["Task"], x, y);
            shape.Text = text;
            if (parent != null) parent.AutoConnect(shape, Visio.VisAutoConnectDir.visAutoConnectDirNone);
            return shape;
        }

        static void Command(int command, Visio.Shape shape, Visio.Document drawing)
        {
            // doc is the drawing's 1-based position in Documents and shape is its Name. For the
            // first open drawing and a shape named Sheet.2, the string ends
            // "/doc=1/page=1/shape=Sheet.2".
            visio.QueueMarkerEvent("/solution=WBSModeller/cmd=" + command + "/doc=" + (visio.Documents.Cast<Visio.Document>().ToList().IndexOf(drawing) + 1) + "/page=1/shape=" + shape.Name);
            Console.WriteLine("Command " + command + " on " + shape.Text + "; selected: " + string.Join(", ", visio.ActiveWindow.Selection.Cast<Visio.Shape>().Select(item => item.Text)));
        }

        static void Print(string title, Visio.Page page)
        {
            Console.WriteLine(title + ":");
            foreach (Visio.Shape shape in page.Shapes)
            {
                if (shape.Style == "Connector") continue;
                // The parent is the text of each shape with a connection into this one; root
                // shapes print no "under" part.
                string parent = string.Join(", ", shape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "").Cast<int>().Select(id => page.Shapes.get_ItemFromID(id).Text));
                // A shape counts as hidden only when HideText holds exactly "TRUE", the formula
                // DrawVisio.SetHidden writes.
                bool hidden = shape.get_CellExistsU("HideText", 0) != 0 && shape.Cells["HideText"].FormulaU == "TRUE";
                Console.WriteLine("  " + shape.Name + " " + shape.Text + (parent.Length > 0 ? " under " + parent : "") + (hidden ? " (hidden)" : ""));
            }
            // Connectors are told apart from tasks only by their Style name, as the add-in does.
            Console.WriteLine("  connectors: " + page.Shapes.Cast<Visio.Shape>().Count(shape => shape.Style == "Connector"));
        }

        static void PrintNodes(TreeNodeCollection nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                Console.WriteLine(indent + node.Text);
                PrintNodes(node.Nodes, indent + "  ");
            }
        }
    }
}
