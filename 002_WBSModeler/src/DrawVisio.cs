using System;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// This class will draw, hide and show the tasks on the page
    /// </summary>
    internal class DrawVisio
    {
        internal Global.TaskType oTaskType;

        /// <summary>
        /// Adds tasks under the shape, each dropped from the "Task" master below the shape after
        /// its existing children and joined to it by a connector
        /// </summary>
        /// <param name="parentShape"></param>
        /// <param name="taskCount">The number of tasks; null asks the user for it</param>
        internal void AddTasks(Visio.Shape parentShape, string taskCount)
        {
            if (taskCount == null)
            {
                taskCount = AskTaskCount();
            }
            int count;
            // Cancel, a closed window or any text that is not a whole positive number adds none.
            if (!int.TryParse(taskCount, out count) || count <= 0)
                return;

            if (Global.taskToDrop == null)
            {
                Global.taskToDrop = parentShape.Document.Masters["Task"];
            }
            Visio.Page activePage = parentShape.Application.ActivePage;
            int existingChildren = parentShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, "").Length;
            double pinX = parentShape.Cells["PinX"].ResultIU;
            double pinY = parentShape.Cells["PinY"].ResultIU;
            for (int index = 0; index < count; index++)
            {
                Visio.Shape task = activePage.Drop(Global.taskToDrop, pinX + (existingChildren + index) * 1.5, pinY - 1.5);
                parentShape.AutoConnect(task, Visio.VisAutoConnectDir.visAutoConnectDirNone, Type.Missing);
            }
        }

        /// <summary>
        /// Asks the number of tasks with frmAddTask; null unless OK was pressed
        /// </summary>
        /// <returns></returns>
        private static string AskTaskCount()
        {
            frmAddTask addTask = new frmAddTask();
            addTask.ShowDialog();
            return addTask.ToString() == "Ok" ? addTask.txtTasks.Text : null;
        }

        /// <summary>
        /// Hides or shows every task and connector below the shape. Showing keeps hidden what
        /// lies below a task whose own Prop.HideChildren is TRUE.
        /// </summary>
        /// <param name="parentShape"></param>
        /// <param name="hide"></param>
        internal void HideTasks(Visio.Shape parentShape, bool hide)
        {
            Visio.Shapes activePageShapes = parentShape.Application.ActivePage.Shapes;
            foreach (int connectorId in parentShape.GluedShapes(Visio.VisGluedShapesFlags.visGluedShapesOutgoing1D, "", null))
            {
                SetHidden(activePageShapes.get_ItemFromID(connectorId), hide);
            }
            foreach (int childId in parentShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, ""))
            {
                Visio.Shape child = activePageShapes.get_ItemFromID(childId);
                SetHidden(child, hide);
                bool childHidesChildren = child.get_CellExistsU("Prop.HideChildren", 0) != 0 &&
                    Convert.ToBoolean(child.Cells["Prop.HideChildren"].FormulaU);
                if (hide || !childHidesChildren)
                {
                    HideTasks(child, hide);
                }
            }
        }

        private static void SetHidden(Visio.Shape shape, bool hide)
        {
            string formula = hide ? "TRUE" : "FALSE";
            shape.Cells["Geometry1.NoShow"].FormulaU = formula;
            shape.Cells["HideText"].FormulaU = formula;
        }
    }
}
