// Stand-in for Microsoft Visio's object model (Microsoft.Office.Interop.Visio), kept in memory:
// only the members that WBSModeler calls, plus what a host needs to make documents, press ribbon
// controls and close windows. Events are raised where Visio raises them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Visio
{
    /// <summary>
    /// Keeps documents, pages, shapes, cells, windows and ribbons as in-memory lists. Application
    /// creates documents and their drawing windows, and saving copies a document into a store keyed
    /// by file name that Open and Add read back. Shapes record connector glue as object references,
    /// which ConnectedShapes, GluedShapes and Delete scan for. RibbonHost parses an add-in's ribbon
    /// XML and calls its callbacks by reflection.
    /// </summary>
    public enum VisDocumentTypes { visTypeDrawing = 1, visTypeStencil = 2, visTypeTemplate = 3 }
    public enum VisRibbonXModes { visRXModeDrawing = 1 }
    public enum VisConnectedShapesFlags { visConnectedShapesAllNodes = 0, visConnectedShapesIncomingNodes = 1, visConnectedShapesOutgoingNodes = 2 }
    public enum VisGluedShapesFlags { visGluedShapesAll1D = 0, visGluedShapesIncoming1D = 1, visGluedShapesOutgoing1D = 2 }
    public enum VisSelectArgs { visDeselect = 1, visSelect = 2, visDeselectAll = 256 }
    public enum VisAutoConnectDir { visAutoConnectDirNone = 0 }
    public enum VisSectionIndices { visSectionUser = 242, visSectionProp = 243 }
    public enum VisWinTypes { visDrawing = 1, visAnchorBarAddon = 10 }
    public enum VisWindowStates { visWSVisible = 1, visWSAnchorLeft = 0x40 }

    public class Application
    {
        readonly Dictionary<string, Document> files = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);
        int nextDocument = 1, nextMarker = 1, nextWindowHandle = 1;

        public event Action<Document> DocumentCreated, DocumentOpened, BeforeDocumentClose;
        public event Action<Shape> BeforeShapeDelete;
        public event Action<Application, int, string> MarkerEvent;

        public Application()
        {
            Documents = new Documents(this);
            Windows = new Windows(this, null);
        }

        public Documents Documents { get; }
        public Windows Windows { get; }
        public Window ActiveWindow { get; internal set; }
        public Page ActivePage { get { return ActiveWindow == null ? null : ActiveWindow.Page; } }
        /// <summary>Non-zero answers every modal alert with that value, so nothing blocks.</summary>
        public short AlertResponse { get; set; }
        /// <summary>The ribbons registered now, in the order of registration.</summary>
        public List<RibbonHost> Ribbons { get; } = new List<RibbonHost>();

        public void RegisterRibbonX(object ribbon, object target, VisRibbonXModes modes, string friendlyName)
        {
            var host = new RibbonHost(this, ribbon, (Document)target);
            Ribbons.Add(host);
            host.Load();
        }

        public void UnregisterRibbonX(object ribbon, object target)
        {
            foreach (RibbonHost host in Ribbons.Where(item => item.Ribbon == ribbon && item.Target == target).ToList())
            {
                host.Registered = false;
                Ribbons.Remove(host);
            }
        }

        /// <summary>
        /// Visio queues the marker and raises MarkerEvent after the calling code returns, but this
        /// stub raises it synchronously, inside the call, before the sequence number is returned.
        /// </summary>
        public int QueueMarkerEvent(string contextString)
        {
            int sequence = nextMarker++;
            MarkerEvent?.Invoke(this, sequence, contextString);
            return sequence;
        }

        internal int NewWindowHandle() { return nextWindowHandle++; }
        internal string NewDocumentName() { return "Drawing" + nextDocument++; }
        internal void RaiseBeforeShapeDelete(Shape shape) { BeforeShapeDelete?.Invoke(shape); }
        internal void RaiseBeforeDocumentClose(Document document) { BeforeDocumentClose?.Invoke(document); }

        internal Document Created(Document document, bool opened)
        {
            Documents.items.Add(document);
            if (document.Type != VisDocumentTypes.visTypeStencil)
            {
                var window = new Window(this, document, (short)VisWinTypes.visDrawing);
                Windows.items.Add(window);
                ActiveWindow = window;
            }
            if (opened) DocumentOpened?.Invoke(document);
            else DocumentCreated?.Invoke(document);
            return document;
        }

        internal void Save(Document document, string fileName) { files[fileName] = document.Copy(fileName, TypeOf(fileName, VisDocumentTypes.visTypeDrawing)); }

        /// <summary>
        /// Only documents saved earlier in this Application can be loaded. Any other path throws
        /// FileNotFoundException even if the file exists on disk, whereas Visio reads the disk.
        /// </summary>
        internal Document Load(string fileName)
        {
            Document saved;
            if (!files.TryGetValue(fileName, out saved)) throw new FileNotFoundException("File not found.", fileName);
            return saved;
        }

        internal static VisDocumentTypes TypeOf(string fileName, VisDocumentTypes otherwise)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension == ".vss" || extension == ".vssx" || extension == ".vsx") return VisDocumentTypes.visTypeStencil;
            if (extension == ".vst" || extension == ".vstx") return VisDocumentTypes.visTypeTemplate;
            return otherwise;
        }
    }

    public class Documents : IEnumerable
    {
        readonly Application application;
        internal readonly List<Document> items = new List<Document>();

        internal Documents(Application application) { this.application = application; }

        public int Count { get { return items.Count; } }

        /// <summary>1-based index, or a document's name.</summary>
        public Document this[object index]
        {
            get { return index is string ? items.First(item => item.Name == (string)index || item.FullName == (string)index) : items[Convert.ToInt32(index) - 1]; }
        }

        /// <summary>A new drawing; from a saved file, a new untitled copy of it (a stencil stays a stencil).</summary>
        public Document Add(string fileName)
        {
            string name = application.NewDocumentName();
            Document document = string.IsNullOrEmpty(fileName)
                ? new Document(application, name, VisDocumentTypes.visTypeDrawing)
                : application.Load(fileName).Copy(name, Application.TypeOf(fileName, VisDocumentTypes.visTypeDrawing) == VisDocumentTypes.visTypeStencil ? VisDocumentTypes.visTypeStencil : VisDocumentTypes.visTypeDrawing);
            return application.Created(document, false);
        }

        /// <summary>Opens a file that a document was saved as.</summary>
        public Document Open(string fileName)
        {
            return application.Created(application.Load(fileName).Copy(fileName, Application.TypeOf(fileName, VisDocumentTypes.visTypeDrawing)), true);
        }

        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }
    }

    public class Document
    {
        internal readonly List<Page> pages = new List<Page>();
        internal readonly List<Master> masters = new List<Master>();

        internal Document(Application application, string fullName, VisDocumentTypes type)
        {
            Application = application;
            FullName = fullName;
            Type = type;
            DocumentSheet = new Shape(this, null, 0);
            pages.Add(new Page(this));
        }

        public Application Application { get; }
        public string FullName { get; private set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public VisDocumentTypes Type { get; private set; }
        public Shape DocumentSheet { get; }
        public Pages Pages { get { return new Pages(pages); } }
        public Masters Masters { get { return new Masters(this); } }

        public void SaveAs(string fileName)
        {
            Application.Save(this, fileName);
            FullName = fileName;
            Type = Application.TypeOf(fileName, Type);
        }

        public void Close()
        {
            Application.RaiseBeforeDocumentClose(this);
            foreach (Window window in Application.Windows.items.Where(item => item.Document == this).ToList())
                window.Close();
            Application.Documents.items.Remove(this);
        }

        internal Document Copy(string fullName, VisDocumentTypes type)
        {
            var copy = new Document(Application, fullName, type);
            DocumentSheet.CopyCellsTo(copy.DocumentSheet);
            foreach (Master master in masters)
            {
                Master masterCopy = copy.Masters.Add();
                masterCopy.Name = master.Name;
                master.Shape.CopyCellsTo(masterCopy.Shape);
            }
            copy.pages.Clear();
            foreach (Page page in pages) copy.pages.Add(page.Copy(copy));
            return copy;
        }
    }

    public class Pages : IEnumerable
    {
        readonly List<Page> items;
        internal Pages(List<Page> items) { this.items = items; }
        public Page this[object index] { get { return items[Convert.ToInt32(index) - 1]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Page
    {
        internal readonly List<Shape> shapes = new List<Shape>();
        internal int nextID = 1;

        internal Page(Document document) { Document = document; }

        public Document Document { get; }
        public Application Application { get { return Document.Application; } }
        public Shapes Shapes { get { return new Shapes(this); } }

        /// <summary>Drops an instance of a master at (x, y), with the master's text and cells.</summary>
        public Shape Drop(object objectToDrop, double xPos, double yPos)
        {
            var master = (Master)objectToDrop;
            Shape shape = AddShape(master.Shape.Style);
            shape.Master = master;
            master.Shape.CopyCellsTo(shape);
            shape.Cells["PinX"].ResultIU = xPos;
            shape.Cells["PinY"].ResultIU = yPos;
            return shape;
        }

        internal Shape AddShape(string style)
        {
            var shape = new Shape(Document, this, nextID++) { Style = style };
            shapes.Add(shape);
            return shape;
        }

        internal Page Copy(Document document)
        {
            var copy = new Page(document) { nextID = nextID };
            foreach (Shape shape in shapes)
            {
                var shapeCopy = new Shape(document, copy, shape.ID) { Style = shape.Style };
                shape.CopyCellsTo(shapeCopy);
                copy.shapes.Add(shapeCopy);
            }
            foreach (Shape shape in shapes.Where(item => item.BeginConnectedTo != null || item.EndConnectedTo != null))
            {
                Shape shapeCopy = copy.Shapes.get_ItemFromID(shape.ID);
                shapeCopy.BeginConnectedTo = shape.BeginConnectedTo == null ? null : copy.Shapes.get_ItemFromID(shape.BeginConnectedTo.ID);
                shapeCopy.EndConnectedTo = shape.EndConnectedTo == null ? null : copy.Shapes.get_ItemFromID(shape.EndConnectedTo.ID);
            }
            return copy;
        }
    }

    public class Shapes : IEnumerable
    {
        readonly Page page;
        internal Shapes(Page page) { this.page = page; }

        /// <summary>1-based index, or a shape's name such as "Sheet.4".</summary>
        public Shape this[object index]
        {
            get
            {
                Shape shape = index is string ? page.shapes.FirstOrDefault(item => item.Name == (string)index) : page.shapes[Convert.ToInt32(index) - 1];
                if (shape == null) throw new ArgumentException("Object name not found.", "index");
                return shape;
            }
        }

        public Shape get_ItemFromID(int id)
        {
            Shape shape = page.shapes.FirstOrDefault(item => item.ID == id);
            if (shape == null) throw new ArgumentException("Invalid sheet identifier.", "id");
            return shape;
        }

        public IEnumerator GetEnumerator() { return page.shapes.ToList().GetEnumerator(); }
    }

    public class Master
    {
        internal Master(Document document)
        {
            Shape = new Shape(document, null, 1);
        }

        public string Name { get; set; }
        /// <summary>The master's one shape, whose text, style and cells each instance gets.</summary>
        public Shape Shape { get; }
    }

    public class Masters : IEnumerable
    {
        readonly Document document;
        internal Masters(Document document) { this.document = document; }

        public Master this[object index]
        {
            get
            {
                Master master = index is string ? document.masters.FirstOrDefault(item => item.Name == (string)index) : document.masters[Convert.ToInt32(index) - 1];
                if (master == null) throw new ArgumentException("Object name not found.", "index");
                return master;
            }
        }

        public Master Add()
        {
            var master = new Master(document) { Name = "Master." + (document.masters.Count + 1) };
            document.masters.Add(master);
            return master;
        }

        public IEnumerator GetEnumerator() { return document.masters.GetEnumerator(); }
    }

    public class Cell
    {
        public string FormulaU { get; set; } = "0";

        public double ResultIU
        {
            // A formula that is not a plain invariant-culture number, such as an expression, reads
            // as 0 here, whereas Visio evaluates the formula.
            get { double value; return double.TryParse(FormulaU, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0; }
            set { FormulaU = value.ToString(CultureInfo.InvariantCulture); }
        }
    }

    public class Cells
    {
        internal readonly Dictionary<string, Cell> items = new Dictionary<string, Cell>();

        /// <summary>Built-in cells are there on every shape; User. and Prop. rows only once added.</summary>
        public Cell this[string localeIndependentCellName]
        {
            get
            {
                Cell cell;
                if (!items.TryGetValue(localeIndependentCellName, out cell))
                {
                    if (localeIndependentCellName.StartsWith("User.") || localeIndependentCellName.StartsWith("Prop."))
                        throw new ArgumentException("Unexpected end of file.", localeIndependentCellName);
                    // Any other name, a real cell name or not, creates a cell holding "0", whereas
                    // Visio raises an error for a name that is not a cell.
                    items[localeIndependentCellName] = cell = new Cell();
                }
                return cell;
            }
        }
    }

    public class Shape
    {
        readonly Page page;
        bool deleted;

        internal Shape(Document document, Page page, int id)
        {
            Document = document;
            this.page = page;
            ID = id;
            Style = "Normal";
        }

        public int ID { get; }
        /// <summary>
        /// Every shape is named Sheet.&lt;ID&gt; in this stub, whereas Visio names a shape dropped
        /// from a master after that master.
        /// </summary>
        public string Name { get { return "Sheet." + ID; } }
        public string Text { get; set; } = "";
        public string Style { get; set; }
        public Master Master { get; internal set; }
        public Document Document { get; }
        public Application Application { get { return Document.Application; } }
        public Cells Cells { get; } = new Cells();
        /// <summary>For a connector: the shapes that its begin and its end are glued to.</summary>
        internal Shape BeginConnectedTo, EndConnectedTo;

        public short get_CellExistsU(string localeIndependentCellName, short fExistsLocally)
        {
            // fExistsLocally is ignored, and only cells already written or read count as existing.
            // Visio reports built-in cells as existing on every shape.
            return (short)(Cells.items.ContainsKey(localeIndependentCellName) ? -1 : 0);
        }

        public short AddNamedRow(short section, string rowName, short rowTag)
        {
            // rowTag is ignored, and any section other than the user section is treated as Prop.
            // The return value is the shape's cell count, not the index of the new row that Visio
            // returns.
            string prefix = section == (short)VisSectionIndices.visSectionUser ? "User." : "Prop.";
            Cells.items[prefix + rowName] = new Cell { FormulaU = "" };
            return (short)Cells.items.Count;
        }

        /// <summary>IDs of the shapes joined to this one by connectors: incoming from the begin, outgoing to the end.</summary>
        public Array ConnectedShapes(VisConnectedShapesFlags flags, string categoryFilter)
        {
            // categoryFilter is ignored here, whereas Visio keeps only shapes in the given
            // category.
            var ids = new List<int>();
            foreach (Shape connector in page.shapes)
            {
                if (flags != VisConnectedShapesFlags.visConnectedShapesIncomingNodes && connector.BeginConnectedTo == this && connector.EndConnectedTo != null)
                    ids.Add(connector.EndConnectedTo.ID);
                if (flags != VisConnectedShapesFlags.visConnectedShapesOutgoingNodes && connector.EndConnectedTo == this && connector.BeginConnectedTo != null)
                    ids.Add(connector.BeginConnectedTo.ID);
            }
            return ids.ToArray();
        }

        /// <summary>IDs of the connectors glued to this shape: incoming by their end, outgoing by their begin.</summary>
        public Array GluedShapes(VisGluedShapesFlags flags, string categoryFilter, object pOtherConnectedShape)
        {
            // categoryFilter and pOtherConnectedShape are ignored here, whereas Visio uses both to
            // narrow the result.
            var ids = new List<int>();
            foreach (Shape connector in page.shapes)
                if ((flags != VisGluedShapesFlags.visGluedShapesIncoming1D && connector.BeginConnectedTo == this)
                    || (flags != VisGluedShapesFlags.visGluedShapesOutgoing1D && connector.EndConnectedTo == this))
                    ids.Add(connector.ID);
            return ids.ToArray();
        }

        /// <summary>Joins this shape to another by a new connector, its begin glued here and its end there.</summary>
        public void AutoConnect(Shape ToShape, VisAutoConnectDir PlacementDir, object Connector = null)
        {
            // PlacementDir and Connector are ignored: the connector is always a bare shape with
            // the Connector style, whereas Visio draws it from the given connector master.
            Shape connector = page.AddShape("Connector");
            connector.BeginConnectedTo = this;
            connector.EndConnectedTo = ToShape;
        }

        public void Delete()
        {
            // A second Delete returns silently here, whereas Visio raises an error on a deleted
            // shape.
            if (deleted) return;
            Application.RaiseBeforeShapeDelete(this);
            deleted = true;
            page.shapes.Remove(this);
            foreach (Shape connector in page.shapes)
            {
                if (connector.BeginConnectedTo == this) connector.BeginConnectedTo = null;
                if (connector.EndConnectedTo == this) connector.EndConnectedTo = null;
            }
        }

        public void BringToFront()
        {
            page.shapes.Remove(this);
            page.shapes.Add(this);
        }

        internal void CopyCellsTo(Shape shape)
        {
            shape.Text = Text;
            foreach (KeyValuePair<string, Cell> cell in Cells.items)
                shape.Cells.items[cell.Key] = new Cell { FormulaU = cell.Value.FormulaU };
        }
    }

    public class Selection : IEnumerable
    {
        internal readonly List<Shape> items = new List<Shape>();
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Window
    {
        readonly Application application;

        public event Action<Window> BeforeWindowClosed;

        internal Window(Application application, Document document, short type)
        {
            this.application = application;
            Document = document;
            Type = type;
            Windows = new Windows(application, this);
            WindowHandle32 = application.NewWindowHandle();
        }

        public short Type { get; }
        public Document Document { get; }
        public Page Page { get { return Document == null ? null : Document.pages[0]; } }
        public Windows Windows { get; }
        public Window Parent { get; internal set; }
        public string Caption { get; set; }
        public int WindowHandle32 { get; }
        public Selection Selection { get; } = new Selection();

        public bool Visible { get; set; } = true;

        public void Select(Shape SheetObject, short SelectAction)
        {
            if ((SelectAction & (short)VisSelectArgs.visDeselectAll) != 0) Selection.items.Clear();
            if ((SelectAction & (short)VisSelectArgs.visSelect) != 0)
            {
                if (!Selection.items.Contains(SheetObject)) Selection.items.Add(SheetObject);
            }
            else if ((SelectAction & (short)VisSelectArgs.visDeselect) != 0) Selection.items.Remove(SheetObject);
        }

        public void DeselectAll() { Selection.items.Clear(); }

        /// <summary>Closes the window as the user does, with the windows anchored in it.</summary>
        public void Close()
        {
            foreach (Window child in Windows.items.ToList()) child.Close();
            BeforeWindowClosed?.Invoke(this);
            (Parent == null ? application.Windows : Parent.Windows).items.Remove(this);
            if (application.ActiveWindow == this)
                application.ActiveWindow = application.Windows.items.LastOrDefault();
        }
    }

    public class Windows : IEnumerable
    {
        readonly Application application;
        readonly Window owner;
        internal readonly List<Window> items = new List<Window>();

        internal Windows(Application application, Window owner)
        {
            this.application = application;
            this.owner = owner;
        }

        public Window this[int index] { get { return items[index - 1]; } }

        /// <summary>Opens an add-on window anchored in the owning drawing window.</summary>
        public Window Add(string bstrCaption, object nFlags, object nType, object nLeft, object nTop, object nWidth, object nHeight, object bstrMergeID, object bstrMergeClass, object nMergePosition)
        {
            // Only nType and the visible bit of nFlags are used. Position, size and merge
            // arguments are ignored, unlike Visio.
            var window = new Window(application, owner == null ? null : owner.Document, Convert.ToInt16(nType))
            {
                Caption = bstrCaption,
                Parent = owner,
                Visible = (Convert.ToInt32(nFlags) & (int)VisWindowStates.visWSVisible) != 0
            };
            items.Add(window);
            return window;
        }

        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// Visio's side of a registered ribbon: reads the XML, calls its callbacks by name, keeps the
    /// state that it last read for each control until the add-in invalidates it, and lets a host
    /// press a control.
    /// </summary>
    public class RibbonHost : IRibbonUI
    {
        readonly Application application;
        readonly Dictionary<string, bool> states = new Dictionary<string, bool>();
        XElement ui;
        internal bool Registered = true;

        internal RibbonHost(Application application, object ribbon, Document target)
        {
            this.application = application;
            Ribbon = ribbon;
            Target = target;
        }

        public object Ribbon { get; }
        public Document Target { get; }
        /// <summary>The ids of the controls that the add-in invalidated, in order.</summary>
        public List<string> Invalidated { get; } = new List<string>();
        /// <summary>The labels of the ribbon's tabs.</summary>
        public IEnumerable<string> Tabs { get { return ui.Descendants().Where(item => item.Name.LocalName == "tab").Select(item => (string)item.Attribute("label")); } }

        internal void Load()
        {
            ui = XElement.Parse(((IRibbonExtensibility)Ribbon).GetCustomUI("Microsoft.Visio.Drawing"));
            string onLoad = (string)ui.Attribute("onLoad");
            if (onLoad != null) Call(onLoad, this);
        }

        public void Invalidate()
        {
            if (!Registered) return;
            foreach (XElement control in ui.Descendants().Where(item => item.Attribute("id") != null))
                InvalidateControl((string)control.Attribute("id"));
        }

        public void InvalidateControl(string ControlID)
        {
            if (!Registered) return;
            Invalidated.Add(ControlID);
            states.Remove(ControlID + "/getPressed");
            states.Remove(ControlID + "/getEnabled");
        }

        public bool Pressed(string id) { return State(id, "getPressed", "pressed", false); }
        public bool Enabled(string id) { return State(id, "getEnabled", "enabled", true); }

        /// <summary>Presses a control as the user does: a toggle turns over, a button acts.</summary>
        public void Press(string id)
        {
            XElement control = Control(id);
            if (!Enabled(id)) return;
            string onAction = (string)control.Attribute("onAction");
            if (control.Name.LocalName == "toggleButton")
            {
                bool pressed = !Pressed(id);
                states[id + "/getPressed"] = pressed;
                if (onAction != null) Call(onAction, new RibbonControl(id, Context()), pressed);
            }
            else if (onAction != null) Call(onAction, new RibbonControl(id, Context()));
        }

        bool State(string id, string callback, string attribute, bool otherwise)
        {
            bool state;
            if (states.TryGetValue(id + "/" + callback, out state)) return state;
            XElement control = Control(id);
            string name = (string)control.Attribute(callback);
            state = name != null ? (bool)Call(name, new RibbonControl(id, Context()))
                : control.Attribute(attribute) != null ? (bool)control.Attribute(attribute) : otherwise;
            states[id + "/" + callback] = state;
            return state;
        }

        XElement Control(string id)
        {
            XElement control = ui.Descendants().FirstOrDefault(item => (string)item.Attribute("id") == id);
            if (control == null) throw new ArgumentException("No control " + id + " on the ribbon.", "id");
            return control;
        }

        object Context()
        {
            return application.Windows.items.FirstOrDefault(item => item.Document == Target);
        }

        object Call(string callback, params object[] arguments)
        {
            try
            {
                return Ribbon.GetType().GetMethod(callback).Invoke(Ribbon, arguments);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }

    class RibbonControl : IRibbonControl
    {
        internal RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; }
        public object Context { get; }
        /// <summary>
        /// This is always empty here, whereas Office gives the value of the control's tag
        /// attribute.
        /// </summary>
        public string Tag { get { return ""; } }
    }
}
