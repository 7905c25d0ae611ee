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
      // Null becomes an empty string, so callers can concatenate or compare the result without a
      // null check.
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
      // The same string carries either the XML or, from the catch block, an exception message, and
      // callers receive both through this one return value.
      string xmldata = string.Empty;
      try
      {
        // Get the name from the Project
        string name = string.IsNullOrEmpty(proj.Name) ? "WBS Project" : proj.Name;
        Global.projectName = name;
        string currencySymbol = proj.CurrencySymbol;
        string projectFileName = string.Empty;

        // A new dtCustom is created on every call, so custom columns from an earlier project never
        // carry over.
        Global.dtCustom = new DataTable();

        // Create list of custom fields to process
        List<PjCustomField> excludedCustomFields = new List<PjCustomField>();
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText11);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText12);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText13);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText14);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText15);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText16);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText17);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText18);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText19);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText20);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText21);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText22);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText23);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText24);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText25);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText26);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText27);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText28);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText29);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskText30);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskCost10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDate10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber11);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber12);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber13);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber14);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber15);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber16);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber17);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber18);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber19);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskNumber20);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag11);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag12);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag13);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag14);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag15);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag16);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag17);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag18);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag19);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFlag20);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskDuration10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskFinish10);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart1);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart2);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart3);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart4);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart5);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart6);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart7);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart8);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart9);
        excludedCustomFields.Add(PjCustomField.pjCustomTaskStart10);

        // Create list of project fields to process
        List<PjField> excludedProjectFields = new List<PjField>();
        excludedProjectFields.Add(PjField.pjTaskName);
        excludedProjectFields.Add(PjField.pjTaskUniqueID);
        excludedProjectFields.Add(PjField.pjTaskID);
        excludedProjectFields.Add(PjField.pjTaskActive);
        excludedProjectFields.Add(PjField.pjTaskCreated);
        excludedProjectFields.Add(PjField.pjTaskWBS);
        excludedProjectFields.Add(PjField.pjTaskOutlineNumber);
        excludedProjectFields.Add(PjField.pjTaskPriority);
        excludedProjectFields.Add(PjField.pjTaskStart);
        excludedProjectFields.Add(PjField.pjTaskFinish);
        excludedProjectFields.Add(PjField.pjTaskDuration);
        excludedProjectFields.Add(PjField.pjTaskManual);
        excludedProjectFields.Add(PjField.pjTaskWork);
        excludedProjectFields.Add(PjField.pjTaskEstimated);
        excludedProjectFields.Add(PjField.pjTaskMilestone);
        excludedProjectFields.Add(PjField.pjTaskSummary);
        excludedProjectFields.Add(PjField.pjTaskCritical);
        excludedProjectFields.Add(PjField.pjTaskNotes);
        excludedProjectFields.Add(PjField.pjTaskPredecessors);
        excludedProjectFields.Add(PjField.pjTaskCost);
        excludedProjectFields.Add(PjField.pjTaskPercentComplete);
        excludedProjectFields.Add(PjField.pjTaskOutlineLevel);
        excludedProjectFields.Add(PjField.pjTaskResourceNames);
        excludedProjectFields.Add(PjField.pjTaskActualCost);
        excludedProjectFields.Add(PjField.pjTaskCost1);
        excludedProjectFields.Add(PjField.pjTaskPercentWorkComplete);

        long lFrequency = 0;

        XElement projectDataTask = null;

        // projectDataTask is assigned only when both the performance-frequency call and the
        // counter call return nonzero. Otherwise it stays null when ToString is reached below, and
        // the catch returns the exception message instead of XML.
        if (QueryPerformanceFrequency(ref lFrequency) != 0)
        {
          long lStart = 0;
          long lStop = 0;

          bool firstTask = true;

          if (QueryPerformanceCounter(ref lStart) != 0)
          {
            // Passing an XElement to the XElement constructor copies it, so projectDataTask is
            // itself the "Project" element with its two attributes and three empty child sections.
            projectDataTask = new XElement(
                                 new XElement("Project",
                                   new XAttribute("Name", name),
                                   new XAttribute("CurrencySymbol", currencySymbol),
                                 new XElement("ProjectAttributes"),
                                 new XElement("CustomAttributes"),
                                 new XElement("Tasks")
                               ));


            foreach (PjField pjField in excludedProjectFields)
            {

              // A field whose display name comes back null gets neither an element nor a column,
              // so the output can hold fewer entries than the list.
              string fieldName = proj.Application.FieldConstantToFieldName(pjField);
              if (fieldName != null)
              {
                string strCleared = "pjTask";
                // Removing the enum prefix yields the element and column name, for example
                // pjTaskCost1 becomes "Cost1" and pjTaskPercentComplete becomes "PercentComplete".
                string finalName = pjField.ToString().Replace(strCleared, "");
                projectDataTask.Element("ProjectAttributes").Add(new XElement(finalName, fieldName));
                // The column name equals the element name, so rows can be keyed by the same names
                // that appear in the XML.
                Global.dtRegular.Columns.Add(finalName, typeof(object));
              }
            }


            foreach (PjCustomField pjCustomField in excludedCustomFields)
            {
              string customName = proj.Application.CustomFieldGetName(pjCustomField);
              if (customName != null)
              {
                string strCleared = "pjCustomTask";
                // Removing the prefix turns pjCustomTaskText1 into "Text1" and
                // pjCustomTaskNumber20 into "Number20".
                string finalName = pjCustomField.ToString().Replace(strCleared, "");
                projectDataTask.Element("CustomAttributes").Add(new XElement(finalName, customName));
              }
            }

            // This first Task element is the root entry and must be added before the real tasks so
            // that it stays first in document order.
            XElement currentTask = new XElement("Task");
            projectDataTask.Element("Tasks").Add(currentTask);

            // firstTask is always true here, so the root entry is written exactly once per call.
            if (firstTask)
            {
              GenerateFirstTask(projectDataTask, name, currentTask);
              firstTask = false;
            }


            foreach (Task task in proj.Tasks)
            {
              // Blank rows in the task list are returned as null and are skipped, so they produce
              // no Task element.
              if (null != task)
              {
                XElement nextTask = new XElement("Task");
                projectDataTask.Element("Tasks").Add(nextTask);

                // Standard fields are written before custom fields within each task element.
                GenerateProjectField(projectDataTask, task, nextTask);
                GenerateCustomField(projectDataTask, task, nextTask);
              }
            }


            // The OutlineNumber column is added only when at least one custom column already
            // exists, so an empty dtCustom stays empty.
            if (Global.dtCustom.Columns.Count > 0)
            {
              Global.dtCustom.Columns.Add("OutlineNumber", typeof(object));
            }


            QueryPerformanceCounter(ref lStop);

            // calculate how long process took
            double duration = (double)(((lStop - lStart) * (long)1000) / lFrequency);
          }
        }

        // SaveOptions.None produces indented output.
        xmldata = projectDataTask.ToString(SaveOptions.None);
      }
      catch (System.Exception excep)
      {
        string sMessage = "";
        sMessage = excep.Message;
        return sMessage;
      }

      return xmldata;
    }

    /// <summary>
    /// Writes the root entry's ProjectProperties using the project name. Zero identifiers and
    /// outline values mark it as the top of the breakdown, and empty strings are used for every
    /// other standard field.
    /// </summary>
    private static void GenerateFirstTask(XElement projectdata, string name, XElement currentTask)
    {
      XElement projectProperties = new XElement("ProjectProperties");
      currentTask.Add(projectProperties);

      var tempName = "Name";

      // Check to remove extension if needed
      if (name.Contains(".mpp"))
      {
        // Cutting at the last occurrence drops everything from there to the end. For example,
        // "Plan.mpp.mpp" becomes "Plan.mpp", and "Plan.mpp copy" becomes "Plan".
        name = name.Substring(0, name.LastIndexOf(".mpp"));
      }

      projectProperties.Add(new XElement(tempName, name));

      // These element names match the prefix-stripped field names under ProjectAttributes, so the
      // root entry has the same shape as a real task.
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
