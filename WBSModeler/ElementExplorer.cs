/*
 * Shows the active page's tasks as a tree in a borderless form. Each time the form becomes
 * visible, the tree is cleared and rebuilt. Every shape that is not styled Connector and has no
 * incoming connection starts a top node. AddTaskNode then adds the shapes it connects out to,
 * recursively, and the whole tree is expanded at the end.
 */
using System;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// The Element Explorer: the drawing's tasks as a tree, parent above child
    /// </summary>
    public class ElementExplorer : Form
    {
        internal TreeView tvTasks;

        public ElementExplorer()
        {
            tvTasks = new TreeView();
            tvTasks.Dock = DockStyle.Fill;
            Controls.Add(tvTasks);
            FormBorderStyle = FormBorderStyle.None;
            Text = "WBS Element Explorer";
        }

        /// <summary>
        /// Fills the tree each time the explorer is shown
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Only becoming visible refills the tree; hiding leaves the old nodes in place.
            if (Visible)
            {
                FillTasks();
            }
        }

        private void FillTasks()
        {
            // Clearing first keeps repeated showings from stacking copies of the tree.
            tvTasks.Nodes.Clear();
            Visio.Shapes activePageShapes = Global.WBSApplication.ActivePage.Shapes;
            foreach (Visio.Shape shape in activePageShapes)
            {
                // Shapes with a parent are not added here; their parent's recursion adds them.
                if (shape.Style != "Connector" && shape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "").Length == 0)
                {
                    AddTaskNode(tvTasks.Nodes, shape, activePageShapes);
                }
            }
            tvTasks.ExpandAll();
        }

        private static void AddTaskNode(TreeNodeCollection nodes, Visio.Shape shape, Visio.Shapes activePageShapes)
        {
            TreeNode node = nodes.Add(shape.Text);
            foreach (int childId in shape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, ""))
            {
                AddTaskNode(node.Nodes, activePageShapes.get_ItemFromID(childId), activePageShapes);
            }
        }
    }
}
