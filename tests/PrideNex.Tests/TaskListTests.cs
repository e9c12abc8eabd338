/*
 * Checks the task list types. It covers the owner department name cut from the full department
 * name, the display names of system steps, and the two sort orders of NSBPMTaskListCollection. It
 * also covers reading DataTable rows into tasks with their share and urgency values.
 */
using System;
using System.Data;
using PrideNex.BPMGlobal;
using PrideNex.Client;
using Xunit;

namespace PrideNex.Tests
{
    public class TaskListTests
    {
        /// <summary>
        /// Both "-&gt;" and "--" count as separators; text with neither, or empty text, is returned
        /// whole.
        /// </summary>
        [Theory]
        [InlineData("集团->销售部", "集团")]
        [InlineData("华东--一部", "华东")]
        [InlineData("物业公司", "物业公司")]
        [InlineData("", "")]
        public void OwnerDepartmentName_IsPartBeforeFirstSeparator(string fullName, string expected)
        {
            var extend = new NSBPMTaskListItemExtend { OwnterDepartmentFullName = fullName };
            Assert.Equal(expected, extend.OwnterDepartmentName);
        }

        /// <summary>
        /// The shown system step names map to Chinese names, other names show as they are, and null
        /// shows as empty.
        /// </summary>
        [Theory]
        [InlineData("SysIndicate", "阅示")]
        [InlineData("sysinform", "知会")]
        [InlineData("经理审批", "经理审批")]
        [InlineData(null, "")]
        public void DisplayStepName_NamesSystemSteps(string stepName, string expected)
        {
            var item = new NSBPMTaskListItem { StepName = stepName };
            Assert.Equal(expected, item.DisplayStepName);
        }

        /// <summary>
        /// Sets the urgency on Extend, where both sort orders read it.
        /// </summary>
        private static NSBPMTaskListItem Task(int id, int urgent, DateTime created, DateTime received)
        {
            var item = new NSBPMTaskListItem { TaskID = id, CreateAt = created, ReceiveAt = received };
            item.Extend.UrgentLevel = urgent;
            return item;
        }

        [Fact]
        public void Sort_UrgentLevelDesc_ThenNewestReceivedFirst()
        {
            var day = new DateTime(2024, 5, 1);
            var list = new NSBPMTaskListCollection();
            list.Add(Task(1, 1, day, day.AddHours(1)));
            list.Add(Task(2, 2, day, day.AddHours(2)));
            list.Add(Task(3, 1, day, day.AddHours(3)));
            // Task 2 has the highest urgency. Tasks 3 and 1 tie at 1, and the later ReceiveAt puts
            // task 3 first, giving 2, 3, 1.
            list.Sort(TaskOrderType.UrgentLevelDesc);
            Assert.Equal(new[] { 2, 3, 1 }, list.ConvertAll(t => t.TaskID).ToArray());
        }

        [Fact]
        public void Sort_CreateTimeAsc_PutsUrgentFirstThenOldestCreated()
        {
            var day = new DateTime(2024, 5, 1);
            var list = new NSBPMTaskListCollection();
            list.Add(Task(1, 1, day.AddDays(2), day));
            list.Add(Task(2, 1, day.AddDays(1), day));
            list.Add(Task(3, 3, day.AddDays(3), day));
            // Task 3's urgency of 3 puts it first although it was created last. Tasks 2 and 1 tie
            // at 1, and the earlier CreateAt puts task 2 first.
            list.Sort(TaskOrderType.CreateTimeAsc);
            Assert.Equal(new[] { 3, 2, 1 }, list.ConvertAll(t => t.TaskID).ToArray());
        }

        [Fact]
        public void Read_DataTable_MarksShareAndCopiesOptionalColumns()
        {
            var dt = new DataTable();
            foreach (var c in new[] { "TaskID", "StepID", "ProcessName", "OwnerAccount", "AgentAccount", "CreateAt", "Description", "ReceiveAt",
                "Share", "SerialNum", "TimeoutFirstNotifyDate", "TimeoutDeadline", "TimeoutNotifyCount", "UrgentLevel", "StepName" })
            {
                dt.Columns.Add(c);
            }
            // All cells are text, so Read parses the ints, the dates and the '1'/'0' share flag;
            // the empty timeout cells are read without error.
            dt.Rows.Add("7", "70", "请假", "zhang", "", "2024-05-01 08:00:00", "请假单", "2024-05-01 09:00:00", "1", "QJ001", "", "", "0", "2", "部门审批");
            dt.Rows.Add("8", "80", "请假", "li", "", "2024-05-02 08:00:00", "请假单", "2024-05-02 09:00:00", "0", "QJ002", "", "", "0", "0", "部门审批");

            var list = new NSBPMTaskListCollection(true);
            list.Read(dt);

            Assert.Equal(2, list.Count);
            Assert.True(list[0].Share);
            Assert.False(list[1].Share);
            Assert.Equal(2, list[0].Extend.UrgentLevel);
            // A '1' in Share sets both Share and Extend.IsInShare.
            Assert.True(list[0].Extend.IsInShare);
            Assert.Equal("部门审批", list[0].StepName);
            // The table has no column for OwnerPosition, so it stays null, while the StepName
            // column is copied.
            Assert.Null(list[0].OwnerPosition);
        }
    }
}
