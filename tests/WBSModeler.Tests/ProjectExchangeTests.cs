/*
 * Checks the exchange with Microsoft Project in both directions. GenerateXML turns an open plan
 * into XML that carries its renamed custom fields. The export button writes the drawn tree into
 * the active plan, and the import button draws an open plan as connected Task shapes with shape
 * data. NewPlan builds a fixed plan of three rows, and GetXmlData resets shared static state in
 * Global before each conversion.
 */
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Xunit;
using Visio = Microsoft.Office.Interop.Visio;
using MSP = Microsoft.Office.Interop.MSProject;

namespace WBSModeler.Tests
{
    public class ProjectExchangeTests
    {
        /// <summary>Plan.mpp: Design (Text11 "CC-1") with Sketch below it, a blank row between; Text11 named "Cost Centre".</summary>
        static MSP.Project NewPlan()
        {
            var msProject = new MSP.Application();
            msProject.Quit();
            MSP.Project plan = msProject.Projects.Add();
            plan.Name = "Plan.mpp";
            plan.Tasks.Add("Design").Text11 = "CC-1";
            plan.Tasks.AddBlankRow();
            plan.Tasks.Add("Sketch").OutlineLevel = 2;
            msProject.CustomFieldRename(MSP.PjCustomField.pjCustomTaskText11, "Cost Centre");
            return plan;
        }

        static string GetXmlData(MSP.Project plan)
        {
            // dtRegular and maxlevel are static, so they are reset here; otherwise an earlier
            // conversion's columns or deeper level would carry into these assertions.
            Global.dtRegular = new DataTable();
            Global.maxlevel = 0;
            return new GenerateXML().getXMLData(plan);
        }

        [Fact]
        public void GetXmlDataWritesTheRootEntryTasksAndNamedCustomFields()
        {
            MSP.Project plan = NewPlan();
            MSP.Task design = plan.Tasks.Cast<MSP.Task>().First();
            design.Cost1 = 1234.5m;
            design.Number1 = 2.5;
            plan.Application.CustomFieldRename(MSP.PjCustomField.pjCustomTaskCost1, "Budget");
            plan.Application.CustomFieldRename(MSP.PjCustomField.pjCustomTaskNumber1, "Weight");
            XElement project = XElement.Parse(GetXmlData(plan));

            Assert.Equal("Cost Centre", (string)project.Element("CustomAttributes").Element("Text11"));
            Assert.Equal("Outline Level", (string)project.Element("ProjectAttributes").Element("OutlineLevel"));
            XElement[] tasks = project.Element("Tasks").Elements("Task").ToArray();
            // The project name without its extension comes first as a level-0 entry, and the blank
            // row gives no entry, so four rows yield three tasks.
            Assert.Equal(new[] { "Plan", "Design", "Sketch" }, tasks.Select(task => (string)task.Element("ProjectProperties").Element("Name")));
            Assert.Equal(new[] { 0, 1, 2 }, tasks.Select(task => (int)task.Element("ProjectProperties").Element("OutlineLevel")));
            // The field name "Cost Centre" appears as the element CostCentre with DataType Text,
            // and Sketch at level 2 under Design gets outline number 1.1.
            XElement costCentre = tasks[1].Element("CustomProperties").Element("CostCentre");
            Assert.Equal("Text", (string)costCentre.Attribute("DataType"));
            Assert.Equal("CC-1", costCentre.Value);
            Assert.Equal("1.1", (string)tasks[2].Element("CustomProperties").Element("OutlineNumber"));
            // The renamed Text, Cost and Number fields become columns typed string, decimal and
            // double, in that order, with OutlineNumber last; maxlevel holds the deepest outline
            // level, 2.
            Assert.Equal(new[] { "CostCentre", "Budget", "Weight", "OutlineNumber" }, Global.dtCustom.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            Assert.Equal(new[] { typeof(string), typeof(decimal), typeof(double) }, new[] { "CostCentre", "Budget", "Weight" }.Select(name => Global.dtCustom.Columns[name].DataType));
            Assert.Equal(2, Global.maxlevel);
        }

        [Fact]
        public void GetXmlDataReturnsTheErrorWhenAFieldNameIsNoXmlName()
        {
            MSP.Project plan = NewPlan();
            // "2nd Phase" would give an element name that starts with a digit, which XML forbids;
            // the method is expected to return non-XML text instead of throwing.
            plan.Application.CustomFieldRename(MSP.PjCustomField.pjCustomTaskText2, "2nd Phase");
            string result = GetXmlData(plan);
            Assert.NotEmpty(result);
            Assert.Throws<XmlException>(() => XElement.Parse(result));
        }

        [Fact]
        public void ExportBuildsAPlanBelowTheRootTask()
        {
            var msProject = new MSP.Application();
            msProject.Quit();
            var host = new WbsHost();
            Visio.Shape root = host.Draw(null, "Project");
            Visio.Shape design = host.Draw(root, "Design");
            host.Draw(root, "Build");
            host.Draw(design, "Sketch");
            // Command 3 on the root is what enables export, as the add-in tests show.
            host.Command(3, root);

            host.Ribbon.Press("btnExport");

            MSP.Task[] tasks = msProject.ActiveProject.Tasks.Cast<MSP.Task>().ToArray();
            // The root shape itself is not written. Its subtree comes out depth first, with Sketch
            // right after Design, and the root's children sit at outline level 1.
            Assert.Equal(new[] { "Design", "Sketch", "Build" }, tasks.Select(task => task.Name));
            Assert.Equal(new short[] { 1, 2, 1 }, tasks.Select(task => task.OutlineLevel));
            // The document keeps a reference to the plan it wrote, and Project is made visible.
            Assert.Same(msProject.ActiveProject, host.Document.msProject);
            Assert.True(msProject.Visible);
        }

        static string Data(Visio.Shape shape, string name)
        {
            // FormulaU returns the cell formula, so string values come back wrapped in quotes.
            return shape.Cells["Prop." + name].FormulaU;
        }

        [Fact]
        public void ImportDrawsThePlanWithItsShapeData()
        {
            MSP.Project plan = NewPlan();
            var host = new WbsHost();

            host.Ribbon.Press("btnImport");

            Assert.Equal(new[] { "Plan", "Design", "Sketch" }, host.AllTasks);
            Visio.Shape[] shapes = host.Page.Shapes.Cast<Visio.Shape>().Where(shape => shape.Style != "Connector").ToArray();
            // The first shape is the plan's own entry, connected to Design, which connects to
            // Sketch; three distinct pin positions mean no two shapes are stacked.
            Assert.Equal(new[] { "Design" }, host.Tasks(shapes[0]));
            Assert.Equal(new[] { "Sketch" }, host.Tasks(shapes[1]));
            Assert.Equal(3, shapes.Select(shape => shape.Cells["PinX"].FormulaU + "/" + shape.Cells["PinY"].FormulaU).Distinct().Count());
            Assert.Equal("\"CC-1\"", Data(shapes[1], "CostCentre"));
            Assert.Equal("\"1.1\"", Data(shapes[2], "OutlineNumber"));
            Assert.Equal("\"Sketch\"", Data(shapes[2], "Name"));
            // The plan's full name goes into the drawing's ProjectName user cell, and the imported
            // plan becomes the document's msProject.
            Assert.Equal("\"Plan.mpp\"", host.Drawing.DocumentSheet.Cells["User.ProjectName"].FormulaU);
            Assert.Same(plan, host.Document.msProject);
        }

        [Fact]
        public void SecondImportInTheSameSessionDrawsAgain()
        {
            NewPlan();
            var host = new WbsHost();
            host.Ribbon.Press("btnImport");
            // A fresh drawing from the template must import the full tree again, so nothing left
            // from the first import may block a second one in the same session.
            host.Drawing = host.App.Documents.Add("WBS.vst");
            host.Ribbon.Press("btnImport");
            Assert.Equal(new[] { "Plan", "Design", "Sketch" }, host.AllTasks);
        }

        [Fact]
        public void ImportWithNoPlanOpenDrawsNothing()
        {
            new MSP.Application().Quit();
            var host = new WbsHost();
            // With no plan open, import draws nothing and leaves msProject null.
            host.Ribbon.Press("btnImport");
            Assert.Empty(host.AllTasks);
            Assert.Null(host.Document.msProject);
        }
    }
}
