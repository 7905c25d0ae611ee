/*
 * Drives the add-in through WbsHost and checks what a user of a WBS drawing sees: which documents
 * are tracked with a ribbon, what queued marker-event commands do to selection, task count and
 * visibility, and how deletion and the explorer window behave. Each test builds a fresh host and
 * draws a task tree with Draw, which connects each child to its parent. It fires commands with
 * Command, which queues a marker event naming a shape, and reads the results back through
 * Selected, Tasks, AllTasks, Connectors and the ribbon.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler.Tests
{
    public class AddInTests
    {
        [Fact]
        public void WbsDrawingCreatedOrOpenedIsTrackedWithItsRibbon()
        {
            var host = new WbsHost();
            Assert.NotNull(host.Document);
            Assert.Equal(new[] { "WBS Modeler" }, host.Ribbon.Tabs);

            // Saving the drawing and opening it again by path must give a second tracked document
            // with its own ribbon while the first stays registered, hence a count of two.
            host.Drawing.SaveAs("plan.vsd");
            host.Drawing = host.App.Documents.Open("plan.vsd");
            Assert.NotNull(host.Document);
            Assert.Equal(2, host.App.Ribbons.Count);
        }

        [Fact]
        public void WbsDrawingOpenAtStartupIsTracked()
        {
            // The drawing is created before Start, so this checks that startup picks up WBS
            // drawings that are already open, not only ones created later.
            var host = new WbsHost(startFirst: false);
            host.Start();
            Assert.NotNull(host.Document);
            Assert.Single(host.App.Ribbons);
        }

        [Fact]
        public void OtherDrawingsAndStencilsAreNotTracked()
        {
            var host = new WbsHost();
            Visio.Document other = host.App.Documents.Add("");
            // The stray drawing gets the same ProjectName user row as the template, yet neither it
            // nor its reopened stencil copy is tracked, so that row alone does not make a document
            // a WBS drawing.
            other.DocumentSheet.AddNamedRow((short)Visio.VisSectionIndices.visSectionUser, "ProjectName", 0);
            other.SaveAs("WBS.vss");
            Visio.Document stencil = host.App.Documents.Open("WBS.vss");
            Assert.Null(Application.GetDocumentObject(other));
            Assert.Null(Application.GetDocumentObject(stencil));
            Assert.Equal(new[] { host.Drawing }, host.App.Ribbons.Select(item => item.Target).ToArray());
        }

        [Fact]
        public void CloseUntracksAndUnregisters()
        {
            var host = new WbsHost();
            // Closing must both drop the drawing's ribbon and clear its document object.
            host.Drawing.Close();
            Assert.Empty(host.App.Ribbons);
            Assert.Null(host.Document);
        }

        [Fact]
        public void SelectCommandsSelectChildrenParentAndSiblings()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape design = host.Draw(root, "Design");
            host.Draw(root, "Build");
            host.Draw(design, "Sketch");
            host.Draw(design, "Review");

            // Root has Design and Build below it, and Design has Sketch and Review; the assertions
            // expect command 21 to select Design's children, 22 its parent, and 23 Root's children
            // with Design included, in connection order.
            host.Command(21, design);
            Assert.Equal(new[] { "Sketch", "Review" }, host.Selected);
            host.Command(22, design);
            Assert.Equal(new[] { "Root" }, host.Selected);
            host.Command(23, design);
            Assert.Equal(new[] { "Design", "Build" }, host.Selected);
        }

        [Fact]
        public void AddNewTaskCommandRefreshesExport()
        {
            var host = new WbsHost();
            // Export starts disabled, and a task drawn by hand does not enable it; only command 3
            // on the root invalidates btnExport and leaves it enabled.
            Assert.False(host.Ribbon.Enabled("btnExport"));
            Visio.Shape root = host.Draw(null, "Root");
            Assert.False(host.Ribbon.Enabled("btnExport"));
            host.Command(3, root);
            Assert.Contains("btnExport", host.Ribbon.Invalidated);
            Assert.True(host.Ribbon.Enabled("btnExport"));
            Assert.True(host.Document.IsEnabled);
        }

        [Fact]
        public void AddTasksDropsTasksAfterExistingChildrenJoinedToTheShape()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape first = host.Draw(root, "First");
            // Worked numbers: the existing child sits at PinX 1 and the root at PinY 8, so the two
            // new tasks are expected 1.5 apart after it, at 2.5 and 4.0, and 1.5 below the root,
            // at 6.5.
            first.Cells["PinX"].ResultIU = 1;
            root.Cells["PinY"].ResultIU = 8;

            new DrawVisio { oTaskType = Global.TaskType.Subtasks }.AddTasks(root, "2");

            // The new tasks have empty text and come after the existing child among the root's
            // outgoing connections; Skip(1) drops that child. Three connectors means the one from
            // Draw plus one per added task.
            Assert.Equal(new[] { "First", "", "" }, host.Tasks(root));
            Visio.Shape[] added = root.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, "").Cast<int>().Skip(1).Select(id => host.Page.Shapes.get_ItemFromID(id)).ToArray();
            Assert.All(added, shape => Assert.Equal("Task", shape.Master.Name));
            Assert.Equal(new[] { 2.5, 4.0 }, added.Select(shape => shape.Cells["PinX"].ResultIU));
            Assert.All(added, shape => Assert.Equal(6.5, shape.Cells["PinY"].ResultIU));
            Assert.Equal(3, host.Connectors);
        }

        [Fact]
        public void AddTasksWithoutAWholePositiveNumberAddsNone()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            // A word, zero and a fraction each add nothing, so only the root remains.
            new DrawVisio().AddTasks(root, "two");
            new DrawVisio().AddTasks(root, "0");
            new DrawVisio().AddTasks(root, "1.5");
            Assert.Single(host.AllTasks);
        }

        [Fact]
        public void AddSiblingsOnATaskWithoutParentDoesNothing()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            // The root has no parent, so command 42 is expected to leave only the root on the
            // page.
            host.Command(42, root);
            Assert.Single(host.AllTasks);
        }

        static bool Hidden(Visio.Shape shape)
        {
            // The existence check comes first, so the Cells lookup for Geometry1.NoShow is made
            // only on shapes that have that cell; hidden means both it and HideText are TRUE.
            return shape.get_CellExistsU("Geometry1.NoShow", 0) != 0 && shape.Cells["Geometry1.NoShow"].FormulaU == "TRUE" && shape.Cells["HideText"].FormulaU == "TRUE";
        }

        [Fact]
        public void HideChildrenCommandHidesAndShowsTheSubtree()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape child = host.Draw(root, "Child");
            Visio.Shape grandchild = host.Draw(child, "Grandchild");

            // Command 84 toggles Prop.HideChildren. The page holds three tasks and two connectors,
            // so four hidden shapes means both descendants and both connectors are hidden while
            // the root stays visible and selected.
            host.Command(84, root);
            Assert.Equal("TRUE", root.Cells["Prop.HideChildren"].FormulaU);
            Assert.True(Hidden(child) && Hidden(grandchild));
            Assert.Equal(4, host.Page.Shapes.Cast<Visio.Shape>().Count(Hidden));
            Assert.False(Hidden(root));
            Assert.Equal(new[] { "Root" }, host.Selected);

            // A second command 84 on the same task sets the flag back and leaves no shape hidden.
            host.Command(84, root);
            Assert.Equal("FALSE", root.Cells["Prop.HideChildren"].FormulaU);
            Assert.DoesNotContain(host.Page.Shapes.Cast<Visio.Shape>(), Hidden);
        }

        [Fact]
        public void ShowingKeepsHiddenWhatATaskHidesItself()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape child = host.Draw(root, "Child");
            Visio.Shape grandchild = host.Draw(child, "Grandchild");
            // Child hides Grandchild first, then Root hides and shows its subtree; showing stops
            // at a task whose own flag is still TRUE, so Child reappears but Grandchild stays
            // hidden.
            host.Command(84, child);
            host.Command(84, root);
            host.Command(84, root);
            Assert.False(Hidden(child));
            Assert.True(Hidden(grandchild));
        }

        [Fact]
        public void DeletingATaskDeletesItsSubtreeAndItsConnectors()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape design = host.Draw(root, "Design");
            host.Draw(root, "Build");
            Visio.Shape sketch = host.Draw(design, "Sketch");
            host.Draw(design, "Review");
            host.Draw(sketch, "Idea");

            // Deleting Design must also remove Sketch, Review and Idea, along with the four
            // connectors among them and to Root, leaving Root, Build and the one connector between
            // them.
            design.Delete();

            Assert.Equal(new[] { "Root", "Build" }, host.AllTasks);
            Assert.Equal(new[] { "Build" }, host.Tasks(root));
            Assert.Equal(1, host.Connectors);
        }

        [Fact]
        public void DeletingAConnectorOrALeafDeletesNothingElse()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            Visio.Shape child = host.Draw(root, "Child");
            Visio.Shape leaf = host.Draw(child, "Leaf");
            // Deleting a connector must not cascade to either of its ends.
            host.Page.Shapes.Cast<Visio.Shape>().First(item => item.Style == "Connector").Delete();
            Assert.Equal(new[] { "Root", "Child", "Leaf" }, host.AllTasks);

            // A task without children is deleted alone.
            leaf.Delete();
            Assert.Equal(new[] { "Root", "Child" }, host.AllTasks);
        }

        [Fact]
        public void ExplorerToggleShowsTheTasksAndClosingItReleasesTheToggle()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            host.Draw(host.Draw(root, "Design"), "Sketch");
            host.Draw(root, "Build");

            // Pressing the toggle opens the explorer form, whose tree mirrors the drawing: a
            // single root node, its children in connection order, and grandchildren below them.
            host.Ribbon.Press("tgbtnExploreWindow");
            Assert.True(host.Ribbon.Pressed("tgbtnExploreWindow"));
            var explorer = (ElementExplorer)host.Document.ElementExplorerVisioWindow.FormToShow;
            Assert.True(explorer.Visible);
            TreeNode rootNode = explorer.tvTasks.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Root", rootNode.Text);
            Assert.Equal(new[] { "Design", "Build" }, rootNode.Nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Equal("Sketch", rootNode.Nodes[0].Nodes[0].Text);

            // The add-on window is closed from Visio's side rather than through the form, and that
            // alone must release the toggle.
            Visio.Window addon = host.App.ActiveWindow.Windows[1];
            Assert.Equal("WBS Element Explorer", addon.Caption);
            addon.Close();
            Assert.False(host.Ribbon.Pressed("tgbtnExploreWindow"));
            explorer.Close();
        }

        [Fact]
        public void MarkerEventsOfOtherSolutionsAreIgnored()
        {
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Root");
            // Command writes solution=WBSModeller, so the same command under another solution must
            // be ignored and the flag stays FALSE.
            host.App.QueueMarkerEvent("/solution=Other/cmd=84/doc=1/page=1/shape=" + root.Name);
            Assert.Equal("FALSE", root.Cells["Prop.HideChildren"].FormulaU);
        }
    }
}
