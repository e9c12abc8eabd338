// Stand-in for the workflow-engine client library BPM.Client (outside product, not available): process definitions, task instances and their steps. No engine runs here, so a process has no nodes and a task no steps.
using System;
using System.Collections.Generic;

namespace BPM.Client
{
    /// <summary>The nodes and links of a process drawing.</summary>
    public class TaskTrace
    {
        public class NodeItem
        {
            public string Name { get; set; }
            public string TypeName { get; set; }
        }

        public class LinkItem
        {
        }

        public class NodeItemCollection : List<NodeItem>
        {
        }

        public class LinkItemCollection : List<LinkItem>
        {
        }
    }

    /// <summary>Process definitions held by the engine.</summary>
    public static class BPMProcess
    {
        /// <summary>Name of the start node of a process version: the first node typed StartNode.</summary>
        public static string GetStartNodeName(BPMConnection cn, string processName, Version version)
        {
            TaskTrace.NodeItemCollection nodes;
            TaskTrace.LinkItemCollection links;
            GetTaskTraceInfo(cn, processName, version, out nodes, out links);
            TaskTrace.NodeItem start = nodes.Find(n => n.TypeName == "StartNode");
            return start == null ? "" : start.Name;
        }

        /// <summary>Nodes and links of a process version; the stand-in has no process store, so both are empty.</summary>
        public static void GetTaskTraceInfo(BPMConnection cn, string processName, Version version, out TaskTrace.NodeItemCollection nodes, out TaskTrace.LinkItemCollection links)
        {
            nodes = new TaskTrace.NodeItemCollection();
            links = new TaskTrace.LinkItemCollection();
        }
    }

    /// <summary>One step of a task instance.</summary>
    public class BPMProcStep
    {
        public int StepID { get; set; }
        public int TaskID { get; set; }
        public string NodeName { get; set; }
        public string SubNodeName { get; set; }
        public string SelAction { get; set; }
        public bool IsHumanStep { get; set; }
        public int OwnerPositionID { get; set; }
        public bool Share { get; set; }
        public string Memo { get; set; }
        public string OwnerAccount { get; set; }
        public string OwnerFullName { get; set; }
        public string AgentAccount { get; set; }
        public string AgentFullName { get; set; }
        public string HandlerAccount { get; set; }
        public string HandlerFullName { get; set; }
        public string Comments { get; set; }
        public DateTime ReceiveAt { get; set; }
        public DateTime FinishAt { get; set; }
        public bool Finished { get; set; }

        /// <summary>ID of the consign (added signer) round the step belongs to; -1 when none.</summary>
        public int BelongConsignID { get; set; } = -1;
        public string ConsignOwnerAccount { get; set; }

        /// <summary>Standard working minutes of the step; -1 when the step has no limit.</summary>
        public int StandardMinutesWork { get; set; } = -1;
        public int UsedMinutesWork { get; set; }

        /// <summary>Loads a step by its ID; the stand-in has no instance store, so the step carries only its ID.</summary>
        public static BPMProcStep Load(BPMConnection cn, int stepID)
        {
            return new BPMProcStep { StepID = stepID };
        }
    }

    /// <summary>The steps of a task.</summary>
    public class BPMStepCollection : BPM.BPMList<BPMProcStep>
    {
    }

    /// <summary>A task (process instance).</summary>
    public class BPMTask
    {
        public int TaskID { get; set; }

        /// <summary>Opens a task by its ID.</summary>
        public void Open(BPMConnection cn, int taskID)
        {
            TaskID = taskID;
        }

        /// <summary>All steps of a task; the stand-in has no instance store, so none.</summary>
        public static BPMStepCollection GetAllSteps(BPMConnection cn, int taskID)
        {
            return new BPMStepCollection();
        }
    }
}
