/*
 * Copies a task's Microsoft Project custom field values into an XML task element, limited to the
 * fields a configuration element gives labels for. GenerateCustomField reads the CustomAttributes
 * and ProjectAttributes children of projectdata into lookups from element name to text, and
 * appends a CustomProperties element to currentTask. It then handles OutlineNumber and each Text,
 * Cost, Date, Number, Flag, Duration, Finish and Start slot that has a label. For each one it
 * writes a child element named after the label with its spaces removed. Every custom slot written
 * also gets a DataType attribute and an AddCustomColumns call with the label and a .NET type name.
 * The checks run in a fixed sequence, and that sequence is the order of the children in the
 * output.
 */
using System;
using System.Data;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Runtime;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Office = Microsoft.Office.Core;
using Project = Microsoft.Office.Interop.MSProject;

namespace WBSModeler
{
    public partial class GenerateXML
    {
        /// <summary>
        /// Handles one task per call: projectdata supplies the configuration, task supplies the
        /// values and currentTask receives the result. Nothing is returned. The output is the
        /// CustomProperties child appended to currentTask, plus whatever AddCustomColumns does with
        /// each configured slot. The method is static and takes the configuration anew on every
        /// call, so the same label and type pair reaches AddCustomColumns once for every task
        /// passed in.
        /// </summary>
        private static void GenerateCustomField(XElement projectdata, Microsoft.Office.Interop.MSProject.Task task, XElement currentTask)
        {
            // Every step sits inside this check. When projectdata has no CustomAttributes child
            // the method does nothing at all: no CustomProperties element is added, and
            // OutlineNumber is not written even though its label lives under ProjectAttributes.
            if (projectdata.Element("CustomAttributes") != null)
            {
                // Builds the label lookup: each child of CustomAttributes is keyed by its element
                // name and maps to its text. For example, <Text1>Cost Center</Text1> gives key
                // "Text1" with value "Cost Center". XName.ToString puts a namespace in braces
                // before the local name, so a namespaced child gets a key like "{ns}Text1" and
                // matches none of the plain keys tested below. Keys compare case-sensitively, so
                // <text1> is never matched.
                ILookup<string, string> customAttributes = projectdata.Element("CustomAttributes").Elements().ToLookup(element => element.Name.ToString(), element => element.Value);
                // ProjectAttributes is read without a check of its own, so the code needs that
                // element present whenever CustomAttributes is. If it is absent, Element returns
                // null and the Elements call throws NullReferenceException before any output is
                // added.
                ILookup<string, string> projectAttributes = projectdata.Element("ProjectAttributes").Elements().ToLookup(element => element.Name.ToString(), element => element.Value);

                // Created before any slot is tested, so a task ends up with an empty
                // CustomProperties element when none of the tested keys appears in either lookup.
                XElement customProperties = new XElement("CustomProperties");
                // Attached first and filled afterwards. The new element has no parent, so Add
                // attaches this same instance rather than a copy, and every child added below
                // still appears inside currentTask.
                currentTask.Add(customProperties);

                // OutlineNumber is looked up in the ProjectAttributes lookup, not the custom one.
                // Unlike every custom slot below, it gets no DataType attribute and no
                // AddCustomColumns call, so it appears only in the XML.
                if (projectAttributes.Contains("OutlineNumber"))
                {
                    // Where keeps the grouping whose key equals the name, and the identity Select
                    // passes it through unchanged. The first First takes that grouping and the
                    // second First takes its first value; the Contains check guarantees both
                    // exist. The net result equals projectAttributes["OutlineNumber"].First().
                    // Replace drops spaces only, so the label "Outline No" becomes the element
                    // name "OutlineNo".
                    string field = projectAttributes.Where(value => value.Key.Equals("OutlineNumber")).Select(item => item).First().First().Replace(" ", "");
                    // The task's outline number becomes the element's text. LINQ to XML ignores
                    // null content, so a null value would leave an empty element with the label
                    // name.
                    customProperties.Add(new XElement(field, task.OutlineNumber));
                }
                // Every custom slot follows the three steps shown here: test for a configured
                // label, derive an element name from it, then write the task value and pass the
                // name on to AddCustomColumns. Only keys spelled exactly like a slot name are
                // tested. Any other children of CustomAttributes are built into the lookup but
                // never read.
                if (customAttributes.Contains("Text1"))
                {
                    // If CustomAttributes repeats a slot name, say two <Text1> children, the
                    // lookup groups both values in document order and the first supplies the
                    // label. The later ones have no effect. After its spaces are removed, the
                    // label must form a valid XML name. A tab, a leading digit or a slash makes
                    // the XElement constructor throw, and CustomProperties then keeps only the
                    // slots written before it.
                    string field = customAttributes.Where(value => value.Key.Equals("Text1")).Select(item => item).First().First().Replace(" ", "");
                    // Worked example: label "Cost Center" with task.Text1 equal to "CC-100"
                    // produces <CostCenter DataType="Text">CC-100</CostCenter>. The DataType
                    // attribute names the slot family, not a .NET type. The .NET type name goes
                    // separately to AddCustomColumns on the next line.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text1));
                    // Text slots pass System.String as the type name. The first argument is the
                    // stripped label, the same string used as the element name, so the name given
                    // here and the XML element always match.
                    AddCustomColumns(field, "System.String");
                }

                // Labels that differ only by spaces collapse to one name. For example, "Cost
                // Center" on Text1 and "CostCenter" on Text2 both become CostCenter. The XML then
                // gets two sibling elements with that name, and AddCustomColumns receives that
                // name twice with the same type.
                if (customAttributes.Contains("Text2"))
                {
                    // Each Where call scans the groupings of the lookup, so the work for every
                    // slot grows with the number of children under CustomAttributes, not just with
                    // the number of configured slots.
                    string field = customAttributes.Where(value => value.Key.Equals("Text2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text2));
                    AddCustomColumns(field, "System.String");
                }

                // Each slot reads its own task property, here Text3. When a block like this is
                // copied for another slot, the key in Contains, the key in Where and the property
                // name must all change together. Otherwise one slot's label is paired with another
                // slot's value.
                if (customAttributes.Contains("Text3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text3));
                    AddCustomColumns(field, "System.String");
                }

                // Only the presence of a label decides the output. A configured slot whose task
                // value is empty still produces an element, while an unconfigured slot is left out
                // whatever the task holds in it.
                if (customAttributes.Contains("Text4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text4));
                    AddCustomColumns(field, "System.String");
                }

                // Each access to a task property is a call through the Project COM interop.
                // Because the read sits inside the Contains check, unconfigured slots cost no such
                // call.
                if (customAttributes.Contains("Text5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text5));
                    AddCustomColumns(field, "System.String");
                }

                if (customAttributes.Contains("Text6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text6));
                    AddCustomColumns(field, "System.String");
                }

                // The Text blocks from here up to Text30 keep the same shape. Only the key string
                // and the task property change between them, and each adds at most one element.
                if (customAttributes.Contains("Text7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text7));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text8));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text9));
                    AddCustomColumns(field, "System.String");
                }
                // Text10 is followed by Text11 and onward because the Text family is tested up to
                // Text30, a wider range than the ten-slot families further down.
                if (customAttributes.Contains("Text10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text10));
                    AddCustomColumns(field, "System.String");
                }
                // The label text is used as the element name as is, apart from the spaces.
                // Capitals and punctuation that are legal in XML names, such as the hyphen in
                // "Phase-Code", carry through unchanged.
                if (customAttributes.Contains("Text11"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text11")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text11));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text12"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text12")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text12));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text13"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text13")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text13));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text14"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text14")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text14));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text15"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text15")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text15));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text16"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text16")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text16));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text17"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text17")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text17));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text18"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text18")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text18));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text19"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text19")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text19));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text20"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text20")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text20));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text21"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text21")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text21));
                    AddCustomColumns(field, "System.String");
                }
                // Text23 is tested before Text22. When both are configured, the Text23 element
                // comes before the Text22 element inside CustomProperties. Readers that look
                // children up by name see no difference, but anything reading them by position
                // sees that order.
                if (customAttributes.Contains("Text23"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text23")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text23));
                    AddCustomColumns(field, "System.String");
                }
                // Apart from its place after Text23, Text22 produces the same element and
                // AddCustomColumns call as any other Text slot.
                if (customAttributes.Contains("Text22"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text22")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text22));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text24"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text24")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text24));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text25"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text25")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text25));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text26"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text26")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text26));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text27"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text27")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text27));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text28"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text28")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text28));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Text29"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text29")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text29));
                    AddCustomColumns(field, "System.String");
                }
                // Text30 is the last text slot tested. A CustomAttributes child named Text31 or
                // higher matches no check and is ignored.
                if (customAttributes.Contains("Text30"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Text30")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Text"), task.Text30));
                    AddCustomColumns(field, "System.String");
                }

                // Cost slots use the same custom lookup and tag their elements with DataType
                // "Cost". The task value is passed in as content, and LINQ to XML turns non-string
                // content into text. The XML therefore holds the value's text form, not a typed
                // number.
                if (customAttributes.Contains("Cost1"))
                {
                    // Worked example: a child <Cost1>Budget Cost</Cost1> gives the field
                    // "BudgetCost". That name serves both as the element name and as the first
                    // argument to AddCustomColumns.
                    string field = customAttributes.Where(value => value.Key.Equals("Cost1")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost1));
                    // Cost slots pass System.Decimal as the type name. Apart from the DataType
                    // value, this is the only thing that separates them from Text slots.
                    AddCustomColumns(field, "System.Decimal");
                }

                // Cost slots share one namespace of element names with every other family. A Cost2
                // label equal to a Text label yields two same-named siblings that differ only in
                // their DataType attribute.
                if (customAttributes.Contains("Cost2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost2));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost3));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost4));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost5));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost6));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost7));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost8));
                    AddCustomColumns(field, "System.Decimal");
                }
                if (customAttributes.Contains("Cost9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost9));
                    AddCustomColumns(field, "System.Decimal");
                }
                // Cost10 ends the cost family: ten cost slots are tested, Cost1 through Cost10,
                // and higher numbers are not read.
                if (customAttributes.Contains("Cost10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Cost10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Cost"), task.Cost10));
                    AddCustomColumns(field, "System.Decimal");
                }

                // Date slots carry DataType "Date" and pass System.DateTime. Finish and Start
                // slots further down pass the same type name.
                if (customAttributes.Contains("Date1"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date1")).Select(item => item).First().First().Replace(" ", "");
                    // The Date1 value is written as element content. Its text form is whatever
                    // LINQ to XML produces for the object the interop returns, and DataType "Date"
                    // is the only type marker inside the XML itself.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date1));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date2));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date3));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date4));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date5));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date6));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date7));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date8));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Date9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date9));
                    AddCustomColumns(field, "System.DateTime");
                }
                // Date10 is the last date slot. Like the cost family, the date family stops at
                // ten.
                if (customAttributes.Contains("Date10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Date10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Date"), task.Date10));
                    AddCustomColumns(field, "System.DateTime");
                }

                // Number slots carry DataType "Number" and pass System.Double. There are twenty of
                // them, twice the number of the cost and date slots.
                if (customAttributes.Contains("Number1"))
                {
                    // Worked example: the label "Risk Score" on Number1 becomes <RiskScore
                    // DataType="Number"> holding the task's Number1 value, and AddCustomColumns is
                    // called with "RiskScore" and "System.Double".
                    string field = customAttributes.Where(value => value.Key.Equals("Number1")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number1));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number2));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number3));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number4));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number5));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number6));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number7));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number8));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number9));
                    AddCustomColumns(field, "System.Double");
                }
                // Unlike the Cost and Date families, the numbering continues past 10 here, so
                // labels for Number11 through Number20 are read as well.
                if (customAttributes.Contains("Number10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number10));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number11"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number11")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number11));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number12"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number12")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number12));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number13"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number13")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number13));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number14"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number14")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number14));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number15"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number15")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number15));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number16"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number16")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number16));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number17"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number17")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number17));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number18"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number18")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number18));
                    AddCustomColumns(field, "System.Double");
                }
                if (customAttributes.Contains("Number19"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number19")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number19));
                    AddCustomColumns(field, "System.Double");
                }
                // Number20 is the highest number slot tested. A Number21 key in CustomAttributes
                // is not read.
                if (customAttributes.Contains("Number20"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Number20")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Number"), task.Number20));
                    AddCustomColumns(field, "System.Double");
                }


                // Flag slots carry DataType "Flag" and pass System.Boolean. A flag with a
                // configured label always yields an element, whether or not the task's flag is
                // set, because only the label's presence is tested.
                if (customAttributes.Contains("Flag1"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag1")).Select(item => item).First().First().Replace(" ", "");
                    // The flag value goes in as content, so the element text is its text form. The
                    // XML does not encode a flag by omitting the element when it is off.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag1));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag2));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag3));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag4));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag5));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag6));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag7));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag8));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag9));
                    AddCustomColumns(field, "System.Boolean");
                }
                // Flag10 is followed by Flag11 and onward; the flag family, like the number
                // family, covers twenty slots.
                if (customAttributes.Contains("Flag10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag10));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag11"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag11")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag11));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag12"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag12")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag12));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag13"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag13")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag13));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag14"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag14")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag14));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag15"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag15")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag15));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag16"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag16")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag16));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag17"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag17")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag17));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag18"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag18")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag18));
                    AddCustomColumns(field, "System.Boolean");
                }
                if (customAttributes.Contains("Flag19"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag19")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag19));
                    AddCustomColumns(field, "System.Boolean");
                }
                // Flag20 is the last flag slot tested. After it the method moves on to durations.
                if (customAttributes.Contains("Flag20"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Flag20")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Flag"), task.Flag20));
                    AddCustomColumns(field, "System.Boolean");
                }

                // Duration slots tag their elements with DataType "Duration" but pass
                // System.String, the same type name used for Text slots, rather than a numeric or
                // time type.
                if (customAttributes.Contains("Duration1"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration1")).Select(item => item).First().First().Replace(" ", "");
                    // The Duration1 value is stored as its text form. A Duration label is the only
                    // case where the DataType attribute and the type name given to
                    // AddCustomColumns name different kinds of data for a quantity.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration1));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration2));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration3));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration4));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration5));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration6));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration7));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration8));
                    AddCustomColumns(field, "System.String");
                }
                if (customAttributes.Contains("Duration9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration9));
                    AddCustomColumns(field, "System.String");
                }
                // Duration10 ends the duration family: ten slots are tested, Duration1 through
                // Duration10.
                if (customAttributes.Contains("Duration10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Duration10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Duration"), task.Duration10));
                    AddCustomColumns(field, "System.String");
                }


                // Finish slots carry DataType "Finish" but pass System.DateTime, the type name
                // shared with Date and Start slots. Only the DataType attribute tells these three
                // families apart in the XML.
                if (customAttributes.Contains("Finish1"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish1")).Select(item => item).First().First().Replace(" ", "");
                    // Worked example: the label "Target End" on Finish1 gives <TargetEnd
                    // DataType="Finish"> holding the task's Finish1 value, and AddCustomColumns
                    // receives "TargetEnd" with "System.DateTime".
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish1));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish2));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish3));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish4));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish5));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish6));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish7));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish8));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Finish9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish9));
                    AddCustomColumns(field, "System.DateTime");
                }
                // Finish10 is the last finish slot. Every configured Finish element comes after
                // all Duration elements and before any Start element.
                if (customAttributes.Contains("Finish10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Finish10")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Finish"), task.Finish10));
                    AddCustomColumns(field, "System.DateTime");
                }

                // Start slots are the last family tested, so their elements are appended after
                // every Finish element and become the final children of CustomProperties.
                if (customAttributes.Contains("Start1"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start1")).Select(item => item).First().First().Replace(" ", "");
                    // Start1 writes the task's Start1 value with DataType "Start". A Start label
                    // that matches a Finish label after spaces are removed gives two siblings with
                    // the same name, told apart only by DataType.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start1));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start2"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start2")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start2));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start3"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start3")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start3));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start4"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start4")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start4));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start5"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start5")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start5));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start6"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start6")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start6));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start7"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start7")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start7));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start8"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start8")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start8));
                    AddCustomColumns(field, "System.DateTime");
                }
                if (customAttributes.Contains("Start9"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start9")).Select(item => item).First().First().Replace(" ", "");
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start9));
                    AddCustomColumns(field, "System.DateTime");
                }
                // Start10 is the final check. When it is configured, its element is the last child
                // of CustomProperties. The method then returns with currentTask already holding
                // the filled element, since it was attached at the start.
                if (customAttributes.Contains("Start10"))
                {
                    string field = customAttributes.Where(value => value.Key.Equals("Start10")).Select(item => item).First().First().Replace(" ", "");
                    // This is the last AddCustomColumns call for the task. Because the
                    // configuration is the same for every task, repeated calls send the same
                    // sequence of names and type names each time.
                    customProperties.Add(new XElement(field, new XAttribute("DataType", "Start"), task.Start10));
                    AddCustomColumns(field, "System.DateTime");
                }
            }
        }
    }
}
