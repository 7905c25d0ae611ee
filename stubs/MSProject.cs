// Stand-in for Microsoft Project's object model (Microsoft.Office.Interop.MSProject), kept in
// memory: one running Project with its plans, their rows (a blank row is null), the task fields
// that WBSModeler reads and writes, and the names that Project shows for fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.MSProject
{
    public enum PjField
    {
        pjTaskName,
        pjTaskUniqueID,
        pjTaskID,
        pjTaskActive,
        pjTaskCreated,
        pjTaskWBS,
        pjTaskOutlineNumber,
        pjTaskPriority,
        pjTaskStart,
        pjTaskFinish,
        pjTaskDuration,
        pjTaskManual,
        pjTaskWork,
        pjTaskEstimated,
        pjTaskMilestone,
        pjTaskSummary,
        pjTaskCritical,
        pjTaskNotes,
        pjTaskPredecessors,
        pjTaskCost,
        pjTaskPercentComplete,
        pjTaskOutlineLevel,
        pjTaskResourceNames,
        pjTaskActualCost,
        pjTaskCost1,
        pjTaskPercentWorkComplete
    }

    public enum PjCustomField
    {
        pjCustomTaskText1,
        pjCustomTaskText2,
        pjCustomTaskText3,
        pjCustomTaskText4,
        pjCustomTaskText5,
        pjCustomTaskText6,
        pjCustomTaskText7,
        pjCustomTaskText8,
        pjCustomTaskText9,
        pjCustomTaskText10,
        pjCustomTaskText11,
        pjCustomTaskText12,
        pjCustomTaskText13,
        pjCustomTaskText14,
        pjCustomTaskText15,
        pjCustomTaskText16,
        pjCustomTaskText17,
        pjCustomTaskText18,
        pjCustomTaskText19,
        pjCustomTaskText20,
        pjCustomTaskText21,
        pjCustomTaskText22,
        pjCustomTaskText23,
        pjCustomTaskText24,
        pjCustomTaskText25,
        pjCustomTaskText26,
        pjCustomTaskText27,
        pjCustomTaskText28,
        pjCustomTaskText29,
        pjCustomTaskText30,
        pjCustomTaskCost1,
        pjCustomTaskCost2,
        pjCustomTaskCost3,
        pjCustomTaskCost4,
        pjCustomTaskCost5,
        pjCustomTaskCost6,
        pjCustomTaskCost7,
        pjCustomTaskCost8,
        pjCustomTaskCost9,
        pjCustomTaskCost10,
        pjCustomTaskDate1,
        pjCustomTaskDate2,
        pjCustomTaskDate3,
        pjCustomTaskDate4,
        pjCustomTaskDate5,
        pjCustomTaskDate6,
        pjCustomTaskDate7,
        pjCustomTaskDate8,
        pjCustomTaskDate9,
        pjCustomTaskDate10,
        pjCustomTaskNumber1,
        pjCustomTaskNumber2,
        pjCustomTaskNumber3,
        pjCustomTaskNumber4,
        pjCustomTaskNumber5,
        pjCustomTaskNumber6,
        pjCustomTaskNumber7,
        pjCustomTaskNumber8,
        pjCustomTaskNumber9,
        pjCustomTaskNumber10,
        pjCustomTaskNumber11,
        pjCustomTaskNumber12,
        pjCustomTaskNumber13,
        pjCustomTaskNumber14,
        pjCustomTaskNumber15,
        pjCustomTaskNumber16,
        pjCustomTaskNumber17,
        pjCustomTaskNumber18,
        pjCustomTaskNumber19,
        pjCustomTaskNumber20,
        pjCustomTaskFlag1,
        pjCustomTaskFlag2,
        pjCustomTaskFlag3,
        pjCustomTaskFlag4,
        pjCustomTaskFlag5,
        pjCustomTaskFlag6,
        pjCustomTaskFlag7,
        pjCustomTaskFlag8,
        pjCustomTaskFlag9,
        pjCustomTaskFlag10,
        pjCustomTaskFlag11,
        pjCustomTaskFlag12,
        pjCustomTaskFlag13,
        pjCustomTaskFlag14,
        pjCustomTaskFlag15,
        pjCustomTaskFlag16,
        pjCustomTaskFlag17,
        pjCustomTaskFlag18,
        pjCustomTaskFlag19,
        pjCustomTaskFlag20,
        pjCustomTaskDuration1,
        pjCustomTaskDuration2,
        pjCustomTaskDuration3,
        pjCustomTaskDuration4,
        pjCustomTaskDuration5,
        pjCustomTaskDuration6,
        pjCustomTaskDuration7,
        pjCustomTaskDuration8,
        pjCustomTaskDuration9,
        pjCustomTaskDuration10,
        pjCustomTaskFinish1,
        pjCustomTaskFinish2,
        pjCustomTaskFinish3,
        pjCustomTaskFinish4,
        pjCustomTaskFinish5,
        pjCustomTaskFinish6,
        pjCustomTaskFinish7,
        pjCustomTaskFinish8,
        pjCustomTaskFinish9,
        pjCustomTaskFinish10,
        pjCustomTaskStart1,
        pjCustomTaskStart2,
        pjCustomTaskStart3,
        pjCustomTaskStart4,
        pjCustomTaskStart5,
        pjCustomTaskStart6,
        pjCustomTaskStart7,
        pjCustomTaskStart8,
        pjCustomTaskStart9,
        pjCustomTaskStart10
    }

    /// <summary>Creating one attaches to the one running instance, as COM does with Project.</summary>
    public class Application
    {
        static List<Project> projects = new List<Project>();
        static Project activeProject;
        static bool visible;

        public Projects Projects { get { return new Projects(projects); } }
        public Project ActiveProject { get { return activeProject; } internal set { activeProject = value; } }
        public bool Visible { get { return visible; } set { visible = value; } }

        /// <summary>Ends the running instance with the plans it holds.</summary>
        public void Quit()
        {
            // Quit here empties the plan list at once without saving or asking, unlike Project,
            // whose Quit prompts to save changed plans by default.
            projects = new List<Project>();
            activeProject = null;
            visible = false;
        }

        /// <summary>The name that Project shows for a field: "Unique ID", "Outline Level", "% Complete".</summary>
        public string FieldConstantToFieldName(PjField Field)
        {
            // Names come from the constant's English text with spaces between its words, while
            // Project returns field names in its interface language.
            string name = Regex.Replace(Field.ToString().Substring("pjTask".Length), "(?<=[a-z0-9])(?=[A-Z])", " ");
            return name.StartsWith("Percent ") ? "%" + name.Substring("Percent".Length) : name;
        }

        /// <summary>The name that the user gave a custom field of the active plan, or null.</summary>
        public string CustomFieldGetName(PjCustomField FieldID)
        {
            string name;
            return activeProject != null && activeProject.customFieldNames.TryGetValue(FieldID, out name) ? name : null;
        }

        public void CustomFieldRename(PjCustomField FieldID, string NewName)
        {
            activeProject.customFieldNames[FieldID] = NewName;
        }
    }

    public class Projects
    {
        readonly List<Project> items;
        internal Projects(List<Project> items) { this.items = items; }

        /// <summary>A new, empty plan, which becomes the active one.</summary>
        public Project Add()
        {
            var project = new Project("Project" + (items.Count + 1));
            items.Add(project);
            project.Application.ActiveProject = project;
            return project;
        }
    }

    public class Project
    {
        internal readonly Dictionary<PjCustomField, string> customFieldNames = new Dictionary<PjCustomField, string>();

        internal Project(string name)
        {
            Name = name;
            Tasks = new Tasks();
        }

        public string Name { get; set; }
        /// <summary>
        /// Every plan starts with "$" here, while Project takes a new plan's currency symbol from
        /// the regional settings.
        /// </summary>
        public string CurrencySymbol { get; set; } = "$";
        public Application Application { get { return new Application(); } }
        public Tasks Tasks { get; }
    }

    public class Tasks : IEnumerable
    {
        readonly List<Task> rows = new List<Task>();
        int nextUniqueID = 1;

        public int Count { get { return rows.Count; } }

        /// <summary>A task at the end of the plan, at outline level 1.</summary>
        public Task Add(object Name = null, object Before = null)
        {
            // Before is ignored and the task always goes at the end, while Project inserts it at
            // the position Before gives.
            var task = new Task(this) { Name = Convert.ToString(Name), UniqueID = nextUniqueID++, OutlineLevel = 1 };
            rows.Add(task);
            return task;
        }

        /// <summary>An empty row, which Project hands out as null.</summary>
        public void AddBlankRow() { rows.Add(null); }

        /// <summary>The task's row number and its outline number, such as "1.2", from the outline levels above it.</summary>
        internal void Number(Task task, out int id, out string outlineNumber)
        {
            var counters = new List<int>();
            id = 0;
            outlineNumber = "";
            foreach (Task row in rows)
            {
                id++;
                if (row == null) continue;
                int level = row.OutlineLevel;
                while (counters.Count > level) counters.RemoveAt(counters.Count - 1);
                while (counters.Count < level) counters.Add(0);
                counters[level - 1]++;
                if (row == task)
                {
                    outlineNumber = string.Join(".", counters);
                    return;
                }
            }
        }

        public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
    }

    public class Task
    {
        readonly Tasks tasks;
        internal Task(Tasks tasks) { this.tasks = tasks; }

        public string Name { get; set; }
        public object UniqueID { get; internal set; }
        public short OutlineLevel { get; set; }
        public object ID { get { int id; string number; tasks.Number(this, out id, out number); return id; } }
        public string OutlineNumber { get { int id; string number; tasks.Number(this, out id, out number); return number; } }
        /// <summary>
        /// WBS always equals the outline number here; in Project it does so only while no WBS code
        /// mask is set.
        /// </summary>
        public string WBS { get { return OutlineNumber; } }
        public object Active { get; set; }
        public object Created { get; set; }
        public object Priority { get; set; }
        /// <summary>
        /// Start, Finish, Duration and the other fields stay null until set, while Project gives a
        /// new task schedule values such as a start date and a duration.
        /// </summary>
        public object Start { get; set; }
        public object Finish { get; set; }
        public object Duration { get; set; }
        public object Manual { get; set; }
        public object Work { get; set; }
        public object Estimated { get; set; }
        public object Milestone { get; set; }
        public object Summary { get; set; }
        public object Critical { get; set; }
        public object Notes { get; set; }
        public object Predecessors { get; set; }
        public object Cost { get; set; }
        public object PercentComplete { get; set; }
        public object ResourceNames { get; set; }
        public object ActualCost { get; set; }
        public object PercentWorkComplete { get; set; }
        /// <summary>
        /// Text fields also start as null here, while Project reads an unset text field as an empty
        /// string.
        /// </summary>
        public object Text1 { get; set; }
        public object Text2 { get; set; }
        public object Text3 { get; set; }
        public object Text4 { get; set; }
        public object Text5 { get; set; }
        public object Text6 { get; set; }
        public object Text7 { get; set; }
        public object Text8 { get; set; }
        public object Text9 { get; set; }
        public object Text10 { get; set; }
        public object Text11 { get; set; }
        public object Text12 { get; set; }
        public object Text13 { get; set; }
        public object Text14 { get; set; }
        public object Text15 { get; set; }
        public object Text16 { get; set; }
        public object Text17 { get; set; }
        public object Text18 { get; set; }
        public object Text19 { get; set; }
        public object Text20 { get; set; }
        public object Text21 { get; set; }
        public object Text22 { get; set; }
        public object Text23 { get; set; }
        public object Text24 { get; set; }
        public object Text25 { get; set; }
        public object Text26 { get; set; }
        public object Text27 { get; set; }
        public object Text28 { get; set; }
        public object Text29 { get; set; }
        public object Text30 { get; set; }
        public object Cost2 { get; set; }
        public object Cost3 { get; set; }
        public object Cost4 { get; set; }
        public object Cost5 { get; set; }
        public object Cost6 { get; set; }
        public object Cost7 { get; set; }
        public object Cost8 { get; set; }
        public object Cost9 { get; set; }
        public object Cost10 { get; set; }
        public object Date1 { get; set; }
        public object Date2 { get; set; }
        public object Date3 { get; set; }
        public object Date4 { get; set; }
        public object Date5 { get; set; }
        public object Date6 { get; set; }
        public object Date7 { get; set; }
        public object Date8 { get; set; }
        public object Date9 { get; set; }
        public object Date10 { get; set; }
        public object Number1 { get; set; }
        public object Number2 { get; set; }
        public object Number3 { get; set; }
        public object Number4 { get; set; }
        public object Number5 { get; set; }
        public object Number6 { get; set; }
        public object Number7 { get; set; }
        public object Number8 { get; set; }
        public object Number9 { get; set; }
        public object Number10 { get; set; }
        public object Number11 { get; set; }
        public object Number12 { get; set; }
        public object Number13 { get; set; }
        public object Number14 { get; set; }
        public object Number15 { get; set; }
        public object Number16 { get; set; }
        public object Number17 { get; set; }
        public object Number18 { get; set; }
        public object Number19 { get; set; }
        public object Number20 { get; set; }
        public object Flag1 { get; set; }
        public object Flag2 { get; set; }
        public object Flag3 { get; set; }
        public object Flag4 { get; set; }
        public object Flag5 { get; set; }
        public object Flag6 { get; set; }
        public object Flag7 { get; set; }
        public object Flag8 { get; set; }
        public object Flag9 { get; set; }
        public object Flag10 { get; set; }
        public object Flag11 { get; set; }
        public object Flag12 { get; set; }
        public object Flag13 { get; set; }
        public object Flag14 { get; set; }
        public object Flag15 { get; set; }
        public object Flag16 { get; set; }
        public object Flag17 { get; set; }
        public object Flag18 { get; set; }
        public object Flag19 { get; set; }
        public object Flag20 { get; set; }
        public object Duration1 { get; set; }
        public object Duration2 { get; set; }
        public object Duration3 { get; set; }
        public object Duration4 { get; set; }
        public object Duration5 { get; set; }
        public object Duration6 { get; set; }
        public object Duration7 { get; set; }
        public object Duration8 { get; set; }
        public object Duration9 { get; set; }
        public object Duration10 { get; set; }
        public object Finish1 { get; set; }
        public object Finish2 { get; set; }
        public object Finish3 { get; set; }
        public object Finish4 { get; set; }
        public object Finish5 { get; set; }
        public object Finish6 { get; set; }
        public object Finish7 { get; set; }
        public object Finish8 { get; set; }
        public object Finish9 { get; set; }
        public object Finish10 { get; set; }
        public object Start1 { get; set; }
        public object Start2 { get; set; }
        public object Start3 { get; set; }
        public object Start4 { get; set; }
        public object Start5 { get; set; }
        public object Start6 { get; set; }
        public object Start7 { get; set; }
        public object Start8 { get; set; }
        public object Start9 { get; set; }
        public object Start10 { get; set; }
        public object Cost1 { get; set; }
    }
}
