// Stand-in for the workflow-engine client library BPM.Client (outside product, not available): a task of a user's to-do list, with only the members the project calls.
using System;

namespace BPM.Client
{
    /// <summary>One entry of a to-do task list.</summary>
    public class BPMTaskListItem : BPM.IPackableItem
    {
        public int TaskID { get; set; }
        public int StepID { get; set; }
        public string ProcessName { get; set; }
        public string OwnerAccount { get; set; }
        public string OwnerFullName { get; set; }
        public string AgentAccount { get; set; }
        public string AgentFullName { get; set; }
        public DateTime CreateAt { get; set; }
        public string Description { get; set; }
        public string StepName { get; set; }
        public DateTime ReceiveAt { get; set; }
        public bool Share { get; set; }
        public string TaskState { get; set; }
        public string SerialNum { get; set; }
        public DateTime TimeoutFirstNotifyDate { get; set; }
        public DateTime TimeoutDeadline { get; set; }
        public int TimeoutNotifyCount { get; set; }
    }

    /// <summary>A to-do task list.</summary>
    public class BPMTaskListCollection : BPM.BPMList<BPMTaskListItem>, BPM.IPackableCollection
    {
        public virtual BPM.IPackableItem GetNewItem()
        {
            return new BPMTaskListItem();
        }

        public void InterAdd(BPM.IPackableItem value)
        {
            this.Add(value as BPMTaskListItem);
        }
    }
}
