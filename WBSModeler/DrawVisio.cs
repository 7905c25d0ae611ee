using System;
using System.Linq;
using System.Xml.Linq;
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
        /// Draws the tasks of a project's XML: the root entry as the root task, each later task
        /// below the nearest earlier task one outline level up, in one row per level. Each task's
        /// ProjectProperties and CustomProperties become its shape data.
        /// </summary>
        /// <param name="activePage"></param>
        /// <param name="project"></param>
        internal void DrawTasks(Visio.Page activePage, XElement project)
        {
            if (Global.taskToDrop == null)
            {
                Global.taskToDrop = activePage.Document.Masters["Task"];
            }
            Visio.Shape[] lastTaskAtLevel = new Visio.Shape[Global.maxlevel + 1];
            int[] tasksAtLevel = new int[Global.maxlevel + 1];
            foreach (XElement task in project.Element("Tasks").Elements("Task"))
            {
                XElement projectProperties = task.Element("ProjectProperties");
                int level = (int)projectProperties.Element("OutlineLevel");
                Visio.Shape shape = activePage.Drop(Global.taskToDrop, 1 + tasksAtLevel[level]++ * 1.5, 1 + (Global.maxlevel - level) * 1.5);
                shape.Text = (string)projectProperties.Element("Name");
                foreach (XElement property in projectProperties.Elements().Concat(task.Elements("CustomProperties").Elements()))
                {
                    string cellName = "Prop." + property.Name.LocalName;
                    if (shape.get_CellExistsU(cellName, 0) == 0)
                    {
                        shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionProp, property.Name.LocalName, 0);
                    }
                    shape.Cells[cellName].FormulaU = "\"" + property.Value.Replace("\"", "\"\"") + "\"";
                }
                if (level > 0 && lastTaskAtLevel[level - 1] != null)
                {
                    lastTaskAtLevel[level - 1].AutoConnect(shape, Visio.VisAutoConnectDir.visAutoConnectDirNone, Type.Missing);
                }
                lastTaskAtLevel[level] = shape;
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
