using System.Collections.Generic;
using System.Linq;
using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    internal partial class Application
    {
        /// <summary>
        /// Hooks the Visio events and tracks the WBS drawings that are already open
        /// </summary>
        private void SetupVisioEvents()
        {
            Global.WBSApplication.BeforeShapeDelete += WBSApplication_BeforeShapeDelete;
            Global.WBSApplication.MarkerEvent += WBSApplication_MarkerEvent;
            Global.WBSApplication.BeforeDocumentClose += WBSApplication_BeforeDocumentClose;
            Global.WBSApplication.DocumentCreated += WBSApplication_DocumentLoaded;
            Global.WBSApplication.DocumentOpened += WBSApplication_DocumentLoaded;
            foreach (Visio.Document visioDocument in Global.WBSApplication.Documents)
            {
                WBSApplication_DocumentLoaded(visioDocument);
            }
        }

        /// <summary>
        /// Tracks a WBS drawing (not a stencil, User.ProjectName on its document sheet) and
        /// registers its ribbon
        /// </summary>
        /// <param name="visioDocument"></param>
        private void WBSApplication_DocumentLoaded(Visio.Document visioDocument)
        {
            if (visioDocument.Type != Visio.VisDocumentTypes.visTypeStencil &&
                visioDocument.DocumentSheet.get_CellExistsU("User.ProjectName", 0) != 0 &&
                !documentCollection.ContainsKey(visioDocument))
            {
                documentCollection.Add(visioDocument, new VisioDocument(visioDocument));
            }
        }

        /// <summary>
        /// Deletes the shapes below the deleted task, deepest level first, with the connectors
        /// that joined them and the connector that leads into the deleted task
        /// </summary>
        /// <param name="activePageShapes"></param>
        /// <param name="outlineLevel"></param>
        /// <param name="deleteShapeList"></param>
        private void HandleDelete(Visio.Shapes activePageShapes, int outlineLevel, List<ShapeLevelInfo> deleteShapeList)
        {
            for (int level = outlineLevel; level > 0; level--)
            {
                foreach (ShapeLevelInfo shapeInfo in deleteShapeList.Where(item => item.Level == level))
                {
                    if (level == 1)
                    {
                        DeleteIncomingConnector(activePageShapes, shapeInfo.VisioShape);
                    }
                    foreach (int connectorId in shapeInfo.VisioShape.GluedShapes(Visio.VisGluedShapesFlags.visGluedShapesIncoming1D, "", null))
                    {
                        activePageShapes.get_ItemFromID(connectorId).Delete();
                    }
                    shapeInfo.VisioShape.Delete();
                }
            }
        }
    }
}
