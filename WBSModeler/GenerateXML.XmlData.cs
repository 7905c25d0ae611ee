/*
 * Builds an XML description of a Microsoft Project file through the Project interop API and
 * returns it as a string. getXMLData creates a Project root that holds ProjectAttributes (the
 * display names of 26 standard task fields), CustomAttributes (the names of up to 120 custom task
 * fields) and a Tasks list. Tasks starts with a project-level placeholder task, followed by one
 * Task element for each non-null task in the project; each of those task elements is passed,
 * together with the root, to GenerateProjectField and GenerateCustomField. Along the way the code
 * writes shared state in Global: the project name, a fresh dtCustom table and one dtRegular column
 * for each standard field kept.
 */
using Microsoft.Office.Interop.MSProject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace WBSModeler
{
  /// <summary>
  /// This class generates XML Data based on the project file input.
  /// </summary>
  public partial class GenerateXML
  {
    /// <summary>
    /// Converts the input to string.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <returns>String</returns>
    private static string ConvertDynamicToString(object input)
    {
      // Maps null to an empty string and any other value to its ToString result, so a value can be
      // written as XML text without a null check; for example a boxed true becomes "True" and null
      // becomes "".
      string result = string.Empty;

      if (input != null)
      {
        result = input.ToString();
      }

      return result;
    }

    /// <summary>
    ///  Function to get the XML for given  project
    /// </summary>
    /// <param name="proj">Given Project</param>
    /// <returns>Returns generated XML as string</returns>
    internal string getXMLData(Project proj)
    {
      // Holds the result, which is replaced with the serialized XML only when every step in the
      // try block succeeds; any exception instead makes the method return the exception's message,
      // so callers receive either XML or plain error text in the same string.
      string xmldata = string.Empty;
      try
      {
        // Get the name from the Project
        string name = string.IsNullOrEmpty(proj.Name) ? "WBS Project" : proj.Name;
        // A null or empty project name falls back to "WBS Project". The chosen name is published
        // through Global.projectName and becomes the root's Name attribute, and through
        // GenerateFirstTask it also becomes the placeholder task's Name.
        Global.projectName = name;
        string currencySymbol = proj.CurrencySymbol;

        // Replaced with an empty table on each call, so custom-field columns from an earlier
        // project do not carry over; it must exist before the task loop because the column check
        // after that loop reads it.
        Global.dtCustom = new DataTable();

        // Create list of custom fields to process
        List<PjCustomField> customFields = new List<PjCustomField>();
        // Lists 120 custom task fields in fixed groups: 30 Text, 10 Cost, 10 Date, 20 Number, 20
        // Flag, 10 Duration, 10 Finish and 10 Start; this order is the order of their elements
        // under CustomAttributes.
        customFields.Add(PjCustomField.pjCustomTaskText1);
        customFields.Add(PjCustomField.pjCustomTaskText2);
        customFields.Add(PjCustomField.pjCustomTaskText3);
        customFields.Add(PjCustomField.pjCustomTaskText4);
        customFields.Add(PjCustomField.pjCustomTaskText5);
        customFields.Add(PjCustomField.pjCustomTaskText6);
        customFields.Add(PjCustomField.pjCustomTaskText7);
        customFields.Add(PjCustomField.pjCustomTaskText8);
        customFields.Add(PjCustomField.pjCustomTaskText9);
        customFields.Add(PjCustomField.pjCustomTaskText10);
        customFields.Add(PjCustomField.pjCustomTaskText11);
        customFields.Add(PjCustomField.pjCustomTaskText12);
        customFields.Add(PjCustomField.pjCustomTaskText13);
        customFields.Add(PjCustomField.pjCustomTaskText14);
        customFields.Add(PjCustomField.pjCustomTaskText15);
        customFields.Add(PjCustomField.pjCustomTaskText16);
        customFields.Add(PjCustomField.pjCustomTaskText17);
        customFields.Add(PjCustomField.pjCustomTaskText18);
        customFields.Add(PjCustomField.pjCustomTaskText19);
        customFields.Add(PjCustomField.pjCustomTaskText20);
        customFields.Add(PjCustomField.pjCustomTaskText21);
        customFields.Add(PjCustomField.pjCustomTaskText22);
        customFields.Add(PjCustomField.pjCustomTaskText23);
        customFields.Add(PjCustomField.pjCustomTaskText24);
        customFields.Add(PjCustomField.pjCustomTaskText25);
        customFields.Add(PjCustomField.pjCustomTaskText26);
        customFields.Add(PjCustomField.pjCustomTaskText27);
        customFields.Add(PjCustomField.pjCustomTaskText28);
        customFields.Add(PjCustomField.pjCustomTaskText29);
        customFields.Add(PjCustomField.pjCustomTaskText30);
        customFields.Add(PjCustomField.pjCustomTaskCost1);
        customFields.Add(PjCustomField.pjCustomTaskCost2);
        customFields.Add(PjCustomField.pjCustomTaskCost3);
        customFields.Add(PjCustomField.pjCustomTaskCost4);
        customFields.Add(PjCustomField.pjCustomTaskCost5);
        customFields.Add(PjCustomField.pjCustomTaskCost6);
        customFields.Add(PjCustomField.pjCustomTaskCost7);
        customFields.Add(PjCustomField.pjCustomTaskCost8);
        customFields.Add(PjCustomField.pjCustomTaskCost9);
        customFields.Add(PjCustomField.pjCustomTaskCost10);
        customFields.Add(PjCustomField.pjCustomTaskDate1);
        customFields.Add(PjCustomField.pjCustomTaskDate2);
        customFields.Add(PjCustomField.pjCustomTaskDate3);
        customFields.Add(PjCustomField.pjCustomTaskDate4);
        customFields.Add(PjCustomField.pjCustomTaskDate5);
        customFields.Add(PjCustomField.pjCustomTaskDate6);
        customFields.Add(PjCustomField.pjCustomTaskDate7);
        customFields.Add(PjCustomField.pjCustomTaskDate8);
        customFields.Add(PjCustomField.pjCustomTaskDate9);
        customFields.Add(PjCustomField.pjCustomTaskDate10);
        customFields.Add(PjCustomField.pjCustomTaskNumber1);
        customFields.Add(PjCustomField.pjCustomTaskNumber2);
        customFields.Add(PjCustomField.pjCustomTaskNumber3);
        customFields.Add(PjCustomField.pjCustomTaskNumber4);
        customFields.Add(PjCustomField.pjCustomTaskNumber5);
        customFields.Add(PjCustomField.pjCustomTaskNumber6);
        customFields.Add(PjCustomField.pjCustomTaskNumber7);
        customFields.Add(PjCustomField.pjCustomTaskNumber8);
        customFields.Add(PjCustomField.pjCustomTaskNumber9);
        customFields.Add(PjCustomField.pjCustomTaskNumber10);
        customFields.Add(PjCustomField.pjCustomTaskNumber11);
        customFields.Add(PjCustomField.pjCustomTaskNumber12);
        customFields.Add(PjCustomField.pjCustomTaskNumber13);
        customFields.Add(PjCustomField.pjCustomTaskNumber14);
        customFields.Add(PjCustomField.pjCustomTaskNumber15);
        customFields.Add(PjCustomField.pjCustomTaskNumber16);
        customFields.Add(PjCustomField.pjCustomTaskNumber17);
        customFields.Add(PjCustomField.pjCustomTaskNumber18);
        customFields.Add(PjCustomField.pjCustomTaskNumber19);
        customFields.Add(PjCustomField.pjCustomTaskNumber20);
        customFields.Add(PjCustomField.pjCustomTaskFlag1);
        customFields.Add(PjCustomField.pjCustomTaskFlag2);
        customFields.Add(PjCustomField.pjCustomTaskFlag3);
        customFields.Add(PjCustomField.pjCustomTaskFlag4);
        customFields.Add(PjCustomField.pjCustomTaskFlag5);
        customFields.Add(PjCustomField.pjCustomTaskFlag6);
        customFields.Add(PjCustomField.pjCustomTaskFlag7);
        customFields.Add(PjCustomField.pjCustomTaskFlag8);
        customFields.Add(PjCustomField.pjCustomTaskFlag9);
        customFields.Add(PjCustomField.pjCustomTaskFlag10);
        customFields.Add(PjCustomField.pjCustomTaskFlag11);
        customFields.Add(PjCustomField.pjCustomTaskFlag12);
        customFields.Add(PjCustomField.pjCustomTaskFlag13);
        customFields.Add(PjCustomField.pjCustomTaskFlag14);
        customFields.Add(PjCustomField.pjCustomTaskFlag15);
        customFields.Add(PjCustomField.pjCustomTaskFlag16);
        customFields.Add(PjCustomField.pjCustomTaskFlag17);
        customFields.Add(PjCustomField.pjCustomTaskFlag18);
        customFields.Add(PjCustomField.pjCustomTaskFlag19);
        customFields.Add(PjCustomField.pjCustomTaskFlag20);
        customFields.Add(PjCustomField.pjCustomTaskDuration1);
        customFields.Add(PjCustomField.pjCustomTaskDuration2);
        customFields.Add(PjCustomField.pjCustomTaskDuration3);
        customFields.Add(PjCustomField.pjCustomTaskDuration4);
        customFields.Add(PjCustomField.pjCustomTaskDuration5);
        customFields.Add(PjCustomField.pjCustomTaskDuration6);
        customFields.Add(PjCustomField.pjCustomTaskDuration7);
        customFields.Add(PjCustomField.pjCustomTaskDuration8);
        customFields.Add(PjCustomField.pjCustomTaskDuration9);
        customFields.Add(PjCustomField.pjCustomTaskDuration10);
        customFields.Add(PjCustomField.pjCustomTaskFinish1);
        customFields.Add(PjCustomField.pjCustomTaskFinish2);
        customFields.Add(PjCustomField.pjCustomTaskFinish3);
        customFields.Add(PjCustomField.pjCustomTaskFinish4);
        customFields.Add(PjCustomField.pjCustomTaskFinish5);
        customFields.Add(PjCustomField.pjCustomTaskFinish6);
        customFields.Add(PjCustomField.pjCustomTaskFinish7);
        customFields.Add(PjCustomField.pjCustomTaskFinish8);
        customFields.Add(PjCustomField.pjCustomTaskFinish9);
        customFields.Add(PjCustomField.pjCustomTaskFinish10);
        customFields.Add(PjCustomField.pjCustomTaskStart1);
        customFields.Add(PjCustomField.pjCustomTaskStart2);
        customFields.Add(PjCustomField.pjCustomTaskStart3);
        customFields.Add(PjCustomField.pjCustomTaskStart4);
        customFields.Add(PjCustomField.pjCustomTaskStart5);
        customFields.Add(PjCustomField.pjCustomTaskStart6);
        customFields.Add(PjCustomField.pjCustomTaskStart7);
        customFields.Add(PjCustomField.pjCustomTaskStart8);
        customFields.Add(PjCustomField.pjCustomTaskStart9);
        customFields.Add(PjCustomField.pjCustomTaskStart10);

        // Create list of project fields to process
        List<PjField> projectFields = new List<PjField>();
        // The 26 standard task fields, in the order their elements appear under ProjectAttributes
        // and their columns are added to Global.dtRegular; GenerateFirstTask writes placeholder
        // elements with the same stripped names in the same order, so the two lists must be kept
        // aligned.
        projectFields.Add(PjField.pjTaskName);
        projectFields.Add(PjField.pjTaskUniqueID);
        projectFields.Add(PjField.pjTaskID);
        projectFields.Add(PjField.pjTaskActive);
        projectFields.Add(PjField.pjTaskCreated);
        projectFields.Add(PjField.pjTaskWBS);
        projectFields.Add(PjField.pjTaskOutlineNumber);
        projectFields.Add(PjField.pjTaskPriority);
        projectFields.Add(PjField.pjTaskStart);
        projectFields.Add(PjField.pjTaskFinish);
        projectFields.Add(PjField.pjTaskDuration);
        projectFields.Add(PjField.pjTaskManual);
        projectFields.Add(PjField.pjTaskWork);
        projectFields.Add(PjField.pjTaskEstimated);
        projectFields.Add(PjField.pjTaskMilestone);
        projectFields.Add(PjField.pjTaskSummary);
        projectFields.Add(PjField.pjTaskCritical);
        projectFields.Add(PjField.pjTaskNotes);
        projectFields.Add(PjField.pjTaskPredecessors);
        projectFields.Add(PjField.pjTaskCost);
        projectFields.Add(PjField.pjTaskPercentComplete);
        projectFields.Add(PjField.pjTaskOutlineLevel);
        projectFields.Add(PjField.pjTaskResourceNames);
        projectFields.Add(PjField.pjTaskActualCost);
        projectFields.Add(PjField.pjTaskCost1);
        projectFields.Add(PjField.pjTaskPercentWorkComplete);

        // Ticks per second of the performance counter, filled by QueryPerformanceFrequency and
        // used as the divisor for the elapsed-time calculation at the end of the timed section.
        long lFrequency = 0;

        XElement projectData = null;

        // projectData is assigned only when both the performance-frequency call and the
        // counter call return nonzero. Otherwise it stays null when ToString is reached below, and
        // the catch returns the exception message instead of XML.
        if (QueryPerformanceFrequency(ref lFrequency) != 0)
        {
          long lStart = 0;
          long lStop = 0;

          // Records the start tick of the timed section; the XML is built only when this read also
          // reports success with a nonzero result.
          if (QueryPerformanceCounter(ref lStart) != 0)
          {
            // Passing an XElement to the XElement constructor copies it, so projectData is
            // itself the "Project" element with its two attributes and three empty child sections.
            projectData = new XElement(
                                 new XElement("Project",
                                   new XAttribute("Name", name),
                                   new XAttribute("CurrencySymbol", currencySymbol),
                                 new XElement("ProjectAttributes"),
                                 new XElement("CustomAttributes"),
                                 new XElement("Tasks")
                               ));


            foreach (PjField pjField in projectFields)
            {

              // Asks the running Project application for the display name of each field constant;
              // that name becomes the element's text, while the element's name comes from the enum
              // constant.
              string fieldName = proj.Application.FieldConstantToFieldName(pjField);
              if (fieldName != null)
              {
                // Strips the enum prefix to form both the element name and the column name; for
                // example, pjTaskUniqueID gives UniqueID and pjTaskCost1 gives Cost1.
                string finalName = pjField.ToString().Replace("pjTask", "");
                projectData.Element("ProjectAttributes").Add(new XElement(finalName, fieldName));
                // Each field that passes the null check also gets an object-typed column in
                // Global.dtRegular with the same stripped name.
                Global.dtRegular.Columns.Add(finalName, typeof(object));
              }
            }


            foreach (PjCustomField pjCustomField in customFields)
            {
              // CustomFieldGetName returns the name Project holds for this custom field; a null
              // result leaves the field out of CustomAttributes.
              string customName = proj.Application.CustomFieldGetName(pjCustomField);
              if (customName != null)
              {
                // Strips the prefix, so pjCustomTaskText1 becomes Text1 and pjCustomTaskFlag20
                // becomes Flag20.
                string finalName = pjCustomField.ToString().Replace("pjCustomTask", "");
                projectData.Element("CustomAttributes").Add(new XElement(finalName, customName));
              }
            }

            // The first Task element is a project-level placeholder rather than a real task; it is
            // appended before the loop so it always comes first in Tasks.
            XElement currentTask = new XElement("Task");
            projectData.Element("Tasks").Add(currentTask);

            GenerateFirstTask(projectData, name, currentTask);


            // Tasks are visited in collection order and each one gets its own Task element after
            // the placeholder; null entries, which the Project task collection yields for blank
            // rows, are skipped and produce no element.
            foreach (Task task in proj.Tasks)
            {
              if (null != task)
              {
                // The element is attached to Tasks before it is filled, so both generators receive
                // a node that is already part of the tree, along with the root element.
                XElement nextTask = new XElement("Task");
                projectData.Element("Tasks").Add(nextTask);

                GenerateProjectField(projectData, task, nextTask);
                GenerateCustomField(projectData, task, nextTask);
              }
            }


            // dtCustom was emptied at the start of this call, so any columns present here were
            // added after that point; OutlineNumber is appended as the last column, and only when
            // at least one other column exists.
            if (Global.dtCustom.Columns.Count > 0)
            {
              Global.dtCustom.Columns.Add("OutlineNumber", typeof(object));
            }


            // Records the end tick of the timed section, which covers building all attributes and
            // tasks. The elapsed milliseconds are computed in long arithmetic and truncated before
            // becoming a double: a tick difference of 15,000 at 10,000,000 ticks per second gives
            // 15,000,000 / 10,000,000 = 1, not 1.5.
            QueryPerformanceCounter(ref lStop);

            // calculate how long process took
            double duration = (lStop - lStart) * 1000 / lFrequency;
          }
        }

        // SaveOptions.None keeps the indented formatting, and the string holds only the Project
        // element, with no XML declaration.
        xmldata = projectData.ToString(SaveOptions.None);
      }
      catch (System.Exception excep)
      {
        // Only the message is returned, so the exception type and stack trace are lost, and the
        // caller can tell this text apart from XML only by its content.
        return excep.Message;
      }

      return xmldata;
    }

    private static void GenerateFirstTask(XElement projectdata, string name, XElement currentTask)
    {
      // Builds the placeholder task: a ProjectProperties child holding the project name and 25
      // fixed values, using the same names and order as the standard fields listed in getXMLData.
      XElement projectProperties = new XElement("ProjectProperties");
      currentTask.Add(projectProperties);

      // Check to remove extension if needed
      if (name.Contains(".mpp"))
      {
        // Cuts at the last ".mpp" occurrence, so "Plan.mpp" gives "Plan" and "a.mpp.mpp" gives
        // "a.mpp"; the match is case-sensitive, so "Plan.MPP" is kept whole.
        name = name.Substring(0, name.LastIndexOf(".mpp"));
      }

      projectProperties.Add(new XElement("Name", name));

      // UniqueID, ID, WBS, OutlineNumber and OutlineLevel are 0 for this placeholder, and every
      // other property is an empty string.
      projectProperties.Add(new XElement("UniqueID", 0));
      projectProperties.Add(new XElement("ID", 0));
      projectProperties.Add(new XElement("Active", ""));
      projectProperties.Add(new XElement("Created", ""));
      projectProperties.Add(new XElement("WBS", 0));
      projectProperties.Add(new XElement("OutlineNumber", 0));
      projectProperties.Add(new XElement("Priority", ""));
      projectProperties.Add(new XElement("Start", ""));
      projectProperties.Add(new XElement("Finish", ""));
      projectProperties.Add(new XElement("Duration", ""));
      projectProperties.Add(new XElement("Manual", ""));
      projectProperties.Add(new XElement("Work", ""));
      projectProperties.Add(new XElement("Estimated", ""));
      projectProperties.Add(new XElement("Milestone", ""));
      projectProperties.Add(new XElement("Summary", ""));
      projectProperties.Add(new XElement("Critical", ""));
      projectProperties.Add(new XElement("Notes", ""));
      projectProperties.Add(new XElement("Predecessors", ""));
      projectProperties.Add(new XElement("Cost", ""));
      projectProperties.Add(new XElement("PercentComplete", ""));
      projectProperties.Add(new XElement("OutlineLevel", 0));
      projectProperties.Add(new XElement("ResourceNames", ""));
      projectProperties.Add(new XElement("ActualCost", ""));
      projectProperties.Add(new XElement("Cost1", ""));
      projectProperties.Add(new XElement("PercentWorkComplete", ""));
    }
  }
}
