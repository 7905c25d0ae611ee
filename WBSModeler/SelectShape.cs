/*
 * Changes the active window's selection by following connector direction, treating a shape's
 * incoming nodes as its parents and its outgoing nodes as its children. Siblings are found as the
 * children of the first parent.
 */
using System;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// This class will handle the select shape functionalities
    /// </summary>
    class SelectShape
    {
        /// <summary>
        /// This method will select parent shape
        /// </summary>
        /// <param name="selectedShape"></param>
        internal void SelectParent(Visio.Shape selectedShape)
        {
            Array connectedShape = selectedShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "");
            // Clearing first leaves only the parents selected, so a root shape ends with nothing
            // selected.
            Global.WBSApplication.ActiveWindow.DeselectAll();
            for (int count = 0; count < connectedShape.Length; count++)
            {
                // IDs are looked up on the application's active page, so the connected shapes are
                // expected to be on that page.
                Global.WBSApplication.ActiveWindow.Select(Global.WBSApplication.ActivePage.Shapes.get_ItemFromID((int)connectedShape.GetValue(count)), Convert.ToInt16(Visio.VisSelectArgs.visSelect));
            }
        }
        /// <summary>
        /// This method will select sibling shapes
        /// </summary>
        /// <param name="selectedShape"></param>
        internal void SelectSiblings(Visio.Shape selectedShape)
        {
            Array connectedShape = selectedShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "");
            // Without a parent the selection is left unchanged; otherwise the result includes the
            // shape itself, since it is one of its parent's children.
            if (connectedShape.Length > 0)
            {
                Visio.Shape parentShape = Global.WBSApplication.ActivePage.Shapes.get_ItemFromID((int)connectedShape.GetValue(0));
                SelectChildren(parentShape);
            }
        }
        /// <summary>
        /// This method will select children shapes
        /// </summary>
        /// <param name="selectedShape"></param>
        internal void SelectChildren(Visio.Shape selectedShape)
        {
            Array connectedShape = selectedShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, "");

            // A shape with no children ends with an empty selection.
            Global.WBSApplication.ActiveWindow.DeselectAll();
            for (int count = 0; count < connectedShape.Length; count++)
            {
                Global.WBSApplication.ActiveWindow.Select(Global.WBSApplication.ActivePage.Shapes.get_ItemFromID((int)connectedShape.GetValue(count)), Convert.ToInt16(Visio.VisSelectArgs.visSelect));
            }
        }
    }
}
