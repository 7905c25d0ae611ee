/*
 * Tracks each WBS drawing's VisioDocument in a static map and reacts to Visio events for it: shape
 * deletion, marker commands and document close. A delete on a non-connector shape walks its
 * outgoing connections level by level to collect the subtree, then hands that list and the final
 * level counter to HandleDelete. Marker events arrive as a slash-separated key=value string. That
 * string is parsed into a dictionary, and its doc, page and shape keys are resolved to a shape.
 * The cmd number then picks a selection, task-drawing or hide-toggle action. Closing a project
 * document unregisters its ribbon and drops its map entry.
 */
using System;
using System.Collections.Generic;
using Visio = Microsoft.Office.Interop.Visio;
using System.Linq;
using WBSModeler.Properties;
using System.Globalization;

namespace WBSModeler
{
    /// <summary>
    /// This class will handle the Before shape Delete functinlity
    /// </summary>
    internal partial class Application
    {
        /// <summary>
        /// Shared by all instances and by the static GetDocumentObject; the constructor that
        /// receives a Visio application replaces it with an empty map each time it runs.
        /// </summary>
        static Dictionary<Visio.Document, VisioDocument> documentCollection;
        private List<Visio.Shape> finalDeleteCollection = new List<Visio.Shape>();

        /// <summary>
        /// Initialize the Application class
        /// Set the events on Visio Objects
        /// </summary>
        /// <param name="wbsApplication"></param>
        public Application(Visio.Application wbsApplication)
        {
            // With a null application nothing is set up: the map is left as it was and no events
            // are hooked.
            if (wbsApplication != null)
            {
                documentCollection = new Dictionary<Visio.Document, VisioDocument>();
                Global.WBSApplication = wbsApplication;
                SetupVisioEvents();
            }
        }

        /// <summary>
        /// Constructor for Application class
        /// </summary>
        public Application() { }

        /// <summary>
        /// This method will handle before delete event for visio
        /// </summary>
        /// <param name="oShape"></param>
        private void WBSApplication_BeforeShapeDelete(Visio.Shape oShape)
        {
            VisioDocument oDocument;
            // A shape in a document that is not in the map gets null here and is ignored.
            oDocument = GetDocumentObject(oShape.Document);

            if (oDocument != null)
            {
                try
                {
                    // Only shapes whose style is not exactly "Connector" start the subtree walk;
                    // this comparison is case-sensitive, unlike the one in
                    // DeleteIncomingConnector.
                    if (oShape != null && (oShape.Style != "Connector"))
                    {
                        Visio.Shapes oActivePageShapes = oShape.Application.ActivePage.Shapes;
                        int counter = 0;
                        // Starts at 1 because the walk tags the deleted shape's direct children
                        // with level 1; afterwards it holds the deepest level reached plus two.
                        int outlineLevel = 1;

                        List<Visio.Shape> shapeCollection = new List<Visio.Shape>();
                        List<ShapeLevelInfo> deleteShapeList = new List<ShapeLevelInfo>();
                        // The deleted shape is the first entry, at level 0, so the list always has
                        // at least one item.
                        var level = new ShapeLevelInfo();
                        level.Level = 0;
                        level.VisioShape = oShape;
                        level.MaximumLevel = outlineLevel;
                        deleteShapeList.Add(level);
                        deleteShapeList = GetDeleteShapeCollection(oShape, oActivePageShapes, ref deleteShapeList, ref counter, ref outlineLevel, ref shapeCollection);
                        // A count of 1 means the shape has no outgoing connections, so only the
                        // shape itself was collected and HandleDelete is not called.
                        if (deleteShapeList.Count > 1)
                        {
                            HandleDelete(oActivePageShapes, outlineLevel, deleteShapeList);

                        }


                    }
                }
                catch (Exception ex)
                {
                    // Failures in the walk or in HandleDelete are logged and shown to the user
                    // rather than passed back to Visio.
                    ExceptionHandler.LogException(ex);
                    ExceptionHandler.DisplayException(Global.WBSApplication, ex);
                }
            }

        }
        /// <summary>
        /// this method will delete the incoming connector
        /// </summary>
        /// <param name="activePageShapesCollection"></param>
        /// <param name="shape"></param>
        private void DeleteIncomingConnector(Visio.Shapes activePageShapesCollection, Visio.Shape shape)
        {
            // Incoming nodes are the shapes connected toward this one, that is its parents; only
            // the first one is used.
            Array connectedToShape = shape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "");
            if (connectedToShape.Length > 0)
            {
                Visio.Shape parentShape = activePageShapesCollection.get_ItemFromID((int)connectedToShape.GetValue(0));
                // Takes the first 1-D shape glued to the parent and deletes it only if its style
                // is "Connector" in any letter case.
                Array connectorConnectedtoParent = parentShape.GluedShapes(Visio.VisGluedShapesFlags.visGluedShapesIncoming1D, "", null);
                if (connectorConnectedtoParent.Length > 0)
                {
                    Visio.Shape connectorshape = activePageShapesCollection.get_ItemFromID((int)connectorConnectedtoParent.GetValue(0));
                    if (connectorshape.Style.Equals("Connector", StringComparison.OrdinalIgnoreCase))
                    {
                        connectorshape.Delete();
                    }
                }
            }
        }
        /// <summary>
        /// Gets the shapes to be deleted
        /// </summary>
        /// <param name="oShape"></param>
        /// <param name="activePageShapesCollection"></param>
        /// <param name="deleteShapeList"></param>
        /// <param name="counter"></param>
        /// <param name="shapeLevel"></param>
        /// <param name="tempList"></param>
        /// <returns></returns>
        private List<ShapeLevelInfo> GetDeleteShapeCollection(Visio.Shape oShape, Visio.Shapes activePageShapesCollection, ref List<ShapeLevelInfo> deleteShapeList, ref int counter, ref int shapeLevel, ref List<Visio.Shape> tempList)
        {
            // Appends each shape this one connects out to, tagged with the current shapeLevel;
            // nested calls ignore the return value because every call fills the same list.
            Array connectedToShape = oShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesOutgoingNodes, "");
            for (int count = 0; count < connectedToShape.Length; count++)
            {
                Visio.Shape sub = activePageShapesCollection.get_ItemFromID((int)connectedToShape.GetValue(count));
                var level = new ShapeLevelInfo();
                level.Level = shapeLevel;
                level.VisioShape = sub;
                level.MaximumLevel = shapeLevel;
                deleteShapeList.Add(level);
            }

            // When counter equals tempList.Count, every shape of the current level has been
            // expanded, so tempList is rebuilt from the level just filled and shapeLevel moves on,
            // which makes the walk breadth-first. Trace: a root with children A and B, where A has
            // child C, gives tempList [A,B], then [C], then []. It ends with shapeLevel 4 and the
            // list root 0, A 1, B 1, C 2.
            if (counter.Equals(tempList.Count))
            {
                var outlinelevel = shapeLevel;
                counter = 0;


                // The ref parameter is copied to a local because a lambda cannot capture a ref
                // parameter.
                tempList = deleteShapeList.Where(level => level.Level.Equals(outlinelevel)).Select(shapeInfo => shapeInfo.VisioShape).ToList<Visio.Shape>();

                shapeLevel = shapeLevel + 1;
            }

            // Recurses while this level still has an unexpanded shape, and an empty level ends the
            // walk, giving one nested call per collected shape. A shape reached from two parents
            // is appended and expanded once per parent.
            if (tempList.Count - 1 >= counter)
            {
                Visio.Shape childShape = tempList[counter];
                counter = counter + 1;
                GetDeleteShapeCollection(childShape, activePageShapesCollection, ref deleteShapeList, ref counter, ref  shapeLevel, ref tempList);
            }

            return deleteShapeList;
        }

        /// <summary>
        /// This method will handle the eventing framework around Marker events
        /// </summary>
        /// <param name="app"></param>
        /// <param name="SequenceNum"></param>
        /// <param name="ContextString"></param>
        internal void WBSApplication_MarkerEvent(Visio.Application app, int SequenceNum, string ContextString)
        {
            if (string.IsNullOrEmpty(ContextString))
                return;

            Dictionary<string, string> parametersDic = parseMarkerEventContext(ContextString);
            if (parametersDic.Equals(null))
                return;
            // The solution and cmd keys must be present, since a missing key makes the indexer
            // throw KeyNotFoundException, which this handler does not catch.
            if (Convert.ToString(parametersDic["solution"]) == "WBSModeller")
            {
                // A shape lookup that fails has already been reported, so the command is dropped.
                if (GetActiveShape(parametersDic) == null)
                    return;
                // Each case resolves the shape again through GetActiveShape, and a cmd number not
                // listed does nothing.
                switch (Convert.ToInt16(parametersDic["cmd"]))
                {
                    case 3: //Add new task
                        AddNewTask(parametersDic);
                        break;
                    case 21: //Select Child
                        SelectShape oselectShape = new SelectShape();
                        oselectShape.SelectChildren(GetActiveShape(parametersDic));
                        break;
                    case 22: // Select parent
                        SelectShape oselectparentshape = new SelectShape();
                        oselectparentshape.SelectParent(GetActiveShape(parametersDic));
                        break;
                    case 23: //Select Sibling
                        SelectShape oselectsiblingshape = new SelectShape();
                        oselectsiblingshape.SelectSiblings(GetActiveShape(parametersDic));
                        break;
                    case 41: // Add Subtask
                        DrawVisio subtask = new DrawVisio();
                        subtask.oTaskType = Global.TaskType.Subtasks;
                        subtask.AddTasks(GetActiveShape(parametersDic), null);
                        break;
                    case 42: // Add siblingstask
                        DrawVisio siblingdraw = new DrawVisio();
                        siblingdraw.oTaskType = Global.TaskType.Sibilings;
                        AddSiblingTasks(GetActiveShape(parametersDic), siblingdraw);
                        break;
                    case 84: // Hide children
                        Visio.Shape oshape = GetActiveShape(parametersDic);
                        // CellExistsU is non-zero when the shape has the property; without it the
                        // shape is only brought to front and selected.
                        if (oshape.get_CellExistsU("Prop.HideChildren", 0) != 0)
                        {
                            // FormulaU holds the text TRUE or FALSE, which Convert.ToBoolean reads
                            // in any case. The cell is flipped and HideTasks receives the new
                            // value, so FALSE becomes TRUE and HideTasks gets true.
                            var isHidden = Convert.ToBoolean(oshape.Cells["Prop.HideChildren"].FormulaU);
                            if (isHidden)
                            {
                                oshape.Cells["Prop.HideChildren"].FormulaU = "FALSE";

                            }
                            else
                            {
                                oshape.Cells["Prop.HideChildren"].FormulaU = "TRUE";
                            }
                            DrawVisio hide = new DrawVisio();
                            hide.HideTasks(oshape, !isHidden);
                        }
                        oshape.BringToFront();
                        oshape.Application.ActiveWindow.Select(oshape, Convert.ToInt16(Visio.VisSelectArgs.visSelect));
                        break;

                }
            }
        }

        /// <summary>
        /// This method will add a task from the Shape
        /// </summary>
        /// <param name="markerEventParameters"></param>
        private void AddNewTask(Dictionary<string, string> markerEventParameters)
        {
            Visio.Shape activeShape = GetActiveShape(markerEventParameters);
            VisioDocument visioDocument = GetDocumentObject(activeShape.Document);
            // Only invalidates the btnExport ribbon control so Visio re-queries that control's
            // callbacks; nothing is drawn here.
            visioDocument.ribbonMenu.ribbon.InvalidateControl("btnExport");
        }

        /// <summary>
        /// This method will add a task at the same level
        /// </summary>
        /// <param name="targetShape"></param>
        /// <param name="oDraw"></param>
        private void AddSiblingTasks(Visio.Shape targetShape, DrawVisio oDraw)
        {
            try
            {
                Visio.Shapes activePageShapesCollection = targetShape.Application.ActivePage.Shapes;
                Array connectedShapes = targetShape.ConnectedShapes(Visio.VisConnectedShapesFlags.visConnectedShapesIncomingNodes, "");
                // Only a shape with exactly one parent gets a sibling, drawn as a new child of
                // that parent; a root shape or one fed by several connectors is left unchanged.
                if (connectedShapes.Length == 1)
                {
                    Visio.Shape parentShape = activePageShapesCollection.get_ItemFromID((int)connectedShapes.GetValue(0));
                    oDraw.AddTasks(parentShape, null);
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// this method will get the active shape on the page
        /// </summary>
        /// <param name="markerEventParameters"></param>
        /// <returns></returns>
        private Visio.Shape GetActiveShape(Dictionary<string, string> markerEventParameters)
        {
            Visio.Shape mShape = null;
            try
            {
                // doc and page are parsed as integers and used as collection indexes, while shape
                // stays text and goes to the Shapes indexer.
                string docIdKey = "doc";
                string pageIdKey = "page";
                string shapeidKey = "shape";
                int pageId = Convert.ToInt32(markerEventParameters[pageIdKey]);
                string shapeId = Convert.ToString(markerEventParameters[shapeidKey]);
                int docId = Convert.ToInt32(markerEventParameters[docIdKey]);
                // Any failure here, such as a missing key, a non-numeric value or an index out of
                // range, is logged and shown, and null is returned, so the marker handler drops
                // the command.
                Visio.Document ActiveDoc = Global.WBSApplication.Documents[docId];
                Visio.Page ActivePage = ActiveDoc.Pages[pageId];
                mShape = ActivePage.Shapes[shapeId];

            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);
            }
            return mShape;
        }

        /// <summary>
        /// Parse markder event string
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private Dictionary<string, string> parseMarkerEventContext(string context)
        {
            Dictionary<string, string> markerDictionary = new Dictionary<string, string>();
            string[] contentArray = null;
            int index = 0;
            string s;
            string[] arr2;
            if (context == null) context = "";

            // Each slash-separated segment is one pair, and empty segments from leading or doubled
            // slashes are skipped. For example, "/cmd=21/doc=1" yields cmd→21 and doc→1.
            contentArray = context.Trim().Split("/".ToCharArray());
            for (index = 0; index <= contentArray.Length - 1; index++)
            {
                s = contentArray[index].Trim();
                if (s.Length > 0)
                {
                    arr2 = s.Split("=".ToCharArray());
                    // A segment without '=' or with more than one is dropped. Keys and values are
                    // not trimmed around '=', and a repeated key makes Add throw
                    // ArgumentException.
                    if (arr2.Length == 2)
                        markerDictionary.Add(arr2[0], arr2[1]);
                }
            }
            return markerDictionary;
        }


        /// <summary>
        /// This method will unregister the ribbon and release the document before it closes
        /// </summary>
        /// <param name="visioDocument"></param>
        private void WBSApplication_BeforeDocumentClose(Visio.Document visioDocument)
        {
            var shapeNameLower = visioDocument.FullName.ToLower(CultureInfo.CurrentCulture);
            // Stencils, recognised by a .vss or .vsx ending or by document type, are left
            // untouched.
            bool isStencil = shapeNameLower.EndsWith(".vss") ||
               shapeNameLower.EndsWith(".vsx") ||
               visioDocument.Type.Equals(Visio.VisDocumentTypes.visTypeStencil);
            if (isStencil)
                return;
            // Documents whose document sheet lacks User.ProjectName are skipped entirely, so their
            // map entry and the globals below stay as they are.
            if (!Convert.ToBoolean(visioDocument.DocumentSheet.get_CellExistsU("User.ProjectName", 0)))
                return;

            if (documentCollection.ContainsKey(visioDocument))
            {
                VisioDocument oVisioDocument = null;
                if (documentCollection.TryGetValue(visioDocument, out oVisioDocument))
                {
                    visioDocument.Application.UnregisterRibbonX(oVisioDocument.ribbonMenu, visioDocument);
                }
                documentCollection.Remove(visioDocument);
            }
            // Cleared for every closing document that has the project cell, even one that is not
            // in the map.
            Global.stencil = null;
            Global.taskToDrop = null;
        }

        /// <summary>
        /// This method will get the VisioDocument object
        /// </summary>
        /// <param name="currDoc"></param>
        /// <returns></returns>
        internal static VisioDocument GetDocumentObject(Visio.Document currDoc)
        {
            VisioDocument oVisioDocument = null;
            try
            {
                // Returns null for a document not in the map. Exceptions, such as a null key or a
                // map never created because no application was passed in, are logged and shown and
                // also yield null.
                if (documentCollection.ContainsKey(currDoc))
                {
                    oVisioDocument = documentCollection[currDoc];
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.LogException(ex);
                ExceptionHandler.DisplayException(Global.WBSApplication, ex);

            }

            return oVisioDocument;
        }
    }
}
