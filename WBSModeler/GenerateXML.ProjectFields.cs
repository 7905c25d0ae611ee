/*
 * Copies selected fields of a Microsoft Project task into an XML tree, under names taken from a
 * configuration element. GenerateProjectField reads the children of projectdata's
 * ProjectAttributes element into a lookup from child name to child text. Each known task field
 * whose name appears there is written as a child of a new ProjectProperties element, with the
 * configured text as the element name. Children are added in the fixed order of the checks below,
 * not in configuration order. Processing the outline level also raises the shared Global.maxlevel.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Interop.MSProject;
using Microsoft.Office.Core;
using System.Xml.Linq;


namespace WBSModeler
{
    public partial class GenerateXML
    {

        /// <summary>
        /// Appends a ProjectProperties element to currentTask and fills it from task, one child per
        /// configured attribute. For example, a configuration child &lt;Start&gt;Start
        /// Date&lt;/Start&gt; yields &lt;StartDate&gt; holding task.Start. Attributes the code does
        /// not check for are ignored.
        /// </summary>
        static void GenerateProjectField(XElement projectdata, Microsoft.Office.Interop.MSProject.Task task, XElement currentTask)
        {
            // Without a ProjectAttributes element nothing is added, not even an empty
            // ProjectProperties element, so later readers must allow for its absence.
            if (projectdata.Element("ProjectAttributes") != null)
            {
                // The lookup key is the configuration element's name and the value is its text; a
                // name can occur more than once, and the First().First() calls below take the
                // first text for that name.
                ILookup<String, String> map = projectdata.Element("ProjectAttributes").Elements().ToLookup(element => element.Name.ToString(),
               element => element.Value);
                XElement properties = new XElement("ProjectProperties");
                // The container is attached before it is filled, so currentTask gets
                // ProjectProperties even when none of the checks match and it stays empty.
                currentTask.Add(properties);


                if (map.Contains("Name"))
                {
                    // Where picks the grouping whose key matches, the first First takes that
                    // grouping and the second takes its first text; this equals
                    // map["Name"].First().
                    string label = map
                    .Where(value => value.Key.Equals("Name"))
                    .Select(item => item).First().First();



                    // Unlike most fields, the Name, ID and Active labels keep their spaces, so
                    // their configured text must already be a valid XML element name or the
                    // XElement constructor throws.
                    properties.Add(new XElement(label, task.Name));

                }


                if (map.Contains("UniqueID"))
                {
                    // Spaces are stripped so a display label such as "Unique ID" becomes the
                    // element name "UniqueID".
                    string label = map
                    .Where(value => value.Key.Equals("UniqueID"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // UniqueID and ID go through ConvertDynamicToString, while the other fields
                    // pass the task value straight to XElement as content.
                    properties.Add(new XElement(label, ConvertDynamicToString(task.UniqueID)));



                }

                if (map.Contains("ID"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("ID"))
                    .Select(item => item).First().First();

                    properties.Add(new XElement(label, ConvertDynamicToString(task.ID)));



                }

                if (map.Contains("Active"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Active"))
                    .Select(item => item).First().First();

                    // The interop value is passed as object content, so XElement decides how it is
                    // written as text.
                    properties.Add(new XElement(label, task.Active));



                }



                if (map.Contains("Created"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Created"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // Created, Start and Finish are written as whatever the interop property
                    // returns; their text format depends on how XElement renders that value.
                    properties.Add(new XElement(label, task.Created));



                }

                if (map.Contains("WBS"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("WBS"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // WBS and OutlineNumber are the task's outline codes as Project reports them,
                    // stored as element text.
                    properties.Add(new XElement(label, task.WBS));



                }

                if (map.Contains("OutlineNumber"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("OutlineNumber"))
                    .Select(item => item).First().First().Replace(" ", "");

                    properties.Add(new XElement(label, task.OutlineNumber));



                }

                if (map.Contains("Priority"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Priority"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Priority));



                }

                if (map.Contains("Start"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Start"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Start));



                }

                if (map.Contains("Finish"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Finish"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Finish));



                }

                if (map.Contains("Duration"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Duration"))
                    .Select(item => item).First().First().Replace(" ", "");


                    // Duration and Work are written as the raw values the interop returns, with no
                    // unit conversion here.
                    properties.Add(new XElement(label, task.Duration));



                }

                if (map.Contains("Manual"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Manual"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Manual));



                }

                if (map.Contains("Work"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Work"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Work));



                }

                if (map.Contains("Estimated"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Estimated"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Estimated));



                }


                if (map.Contains("Milestone"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Milestone"))
                    .Select(item => item).First().First().Replace(" ", "");





                    properties.Add(new XElement(label, task.Milestone));



                }

                if (map.Contains("Summary"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Summary"))
                    .Select(item => item).First().First().Replace(" ", "");

                    properties.Add(new XElement(label, task.Summary));



                }

                if (map.Contains("Critical"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Critical"))
                    .Select(item => item).First().First().Replace(" ", "");


                    properties.Add(new XElement(label, task.Critical));



                }

                if (map.Contains("Notes"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Notes"))
                    .Select(item => item).First().First().Replace(" ", "");


                    // Notes can hold free text; XElement escapes markup characters when the tree
                    // is saved.
                    properties.Add(new XElement(label, task.Notes));



                }

                if (map.Contains("Predecessors"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Predecessors"))
                    .Select(item => item).First().First().Replace(" ", "");


                    // Predecessors is written as one text value rather than split into separate
                    // elements.
                    properties.Add(new XElement(label, task.Predecessors));



                }

                if (map.Contains("Cost"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Cost"))
                    .Select(item => item).First().First().Replace(" ", "");

                    properties.Add(new XElement(label, task.Cost));



                }

                if (map.Contains("PercentComplete"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("PercentComplete"))
                    .Select(item => item).First().First().Replace(" ", "");
                    // The configured label is computed and then replaced, so this child is always
                    // named PercentComplete whatever the configuration says; only the presence of
                    // the key matters.
                    label = "PercentComplete";

                    properties.Add(new XElement(label, task.PercentComplete));



                }

                if (map.Contains("OutlineLevel"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("OutlineLevel"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // The outline level is written before the shared maximum is updated, and both
                    // happen only when OutlineLevel is configured.
                    properties.Add(new XElement(label, task.OutlineLevel));

                    // Global.maxlevel is only ever raised here, so across calls for several tasks
                    // it ends at the deepest level seen; for levels 1, 3, 2 it goes from its
                    // starting value up to 3 and stays there.
                    if (Convert.ToInt32(task.OutlineLevel) > Global.maxlevel)
                    {
                        Global.maxlevel = Convert.ToInt32(task.OutlineLevel);
                    }
                }

                if (map.Contains("ResourceNames"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("ResourceNames"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // ResourceNames is written as a single text value, not one element per
                    // resource.
                    properties.Add(new XElement(label, task.ResourceNames));



                }

                if (map.Contains("ActualCost"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("ActualCost"))
                    .Select(item => item).First().First().Replace(" ", "");

                    properties.Add(new XElement(label, task.ActualCost));
                }

                if (map.Contains("Cost1"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("Cost1"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // Cost1 is a custom task field, included only when the configuration lists it
                    // by this exact key.
                    properties.Add(new XElement(label, task.Cost1));
                }

                if (map.Contains("PercentWorkComplete"))
                {
                    string label = map
                    .Where(value => value.Key.Equals("PercentWorkComplete"))
                    .Select(item => item).First().First().Replace(" ", "");

                    // As with PercentComplete, the element name is fixed and the configured text
                    // is discarded.
                    label = "PercentWorkComplete";
                    properties.Add(new XElement(label, task.PercentWorkComplete));

                }
            }

            }
        }
    }
