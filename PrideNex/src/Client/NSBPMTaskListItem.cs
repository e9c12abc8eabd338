/*
 * Extends the BPM client's task list item with an owner position, a display step name, a lazily
 * created extension object and a formatted creation time. It fills itself either from a database
 * row or from an existing BPMTaskListItem. The DataRow reader treats OwnerPosition, StepName and
 * OwnerFullName as optional columns and writes UrgentLevel into the extension. The item-copy
 * reader replaces the extension wholesale with the one its caller prepared.
 */
using System;
using BPM.Client;
using System.Data;
using BelleRia.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// 面向应用人员的“待办任务列表项”对象。
    /// </summary>
    public class NSBPMTaskListItem : BPMTaskListItem
    {
        public string OwnerPosition { get; set; }

        /// <summary>
        /// The two system step names are matched case-insensitively through ToLower, so "SysInform"
        /// shows as 知会. A null name gives an empty string, and any other name is returned
        /// unchanged.
        /// </summary>
        public string DisplayStepName
        {
            get
            {
                string name = this.StepName;

                if (name != null)
                {
                    string tempStepName = name.ToLower();
                    if (tempStepName.Equals("sysindicate"))
                    {
                        return "阅示";
                    }
                    else if (tempStepName.Equals("sysinform"))
                    {
                        return "知会";
                    }
                    else
                    {
                        return name;
                    }
                }
                else
                {
                    return "";
                }
            }
        }


        /// <summary>
        /// 扩展信息
        /// </summary>
        private NSBPMTaskListItemExtend _extend;
        /// <summary>
        /// 扩展信息
        /// </summary>
        public NSBPMTaskListItemExtend Extend
        {
            get
            {
                // Never returns null. A null stored through the setter is replaced with a fresh
                // default on the next read, which Read(DataRow) and the sort comparers rely on.
                if (this._extend == null)
                {
                    this._extend = new NSBPMTaskListItemExtend();
                }
                return this._extend;
            }
            set
            {
                this._extend = value;
            }
        }

        /// <summary>
        /// 字符串创建时间
        /// </summary>
        public string CreateAtStr
        {
            get
            {
                return this.CreateAt.ToDateTimeString();
            }
        }


        /// <summary>
        /// 从数据库记录中读取待办任务列表项信息。
        /// </summary>
        /// <param name="dr">数据库记录对象</param>
        public virtual void Read(DataRow dr)
        {
            // Columns other than the three guarded by Contains are required, and a missing one
            // makes the DataRow indexer throw. This reader leaves AgentFullName and TaskState
            // unset, unlike the copy reader.
            this.TaskID = PublicFuction.CNullToInt(dr["TaskID"]);
            this.StepID = PublicFuction.CNullToInt(dr["StepID"]);
            this.ProcessName = PublicFuction.CNullToStr(dr["ProcessName"]);

            if (dr.Table.Columns.Contains("OwnerPosition"))
            {
                this.OwnerPosition = PublicFuction.CNullToStr(dr["OwnerPosition"]);
            }
            this.OwnerAccount = PublicFuction.CNullToStr(dr["OwnerAccount"]);

            this.AgentAccount = PublicFuction.CNullToStr(dr["AgentAccount"]);
            this.CreateAt = PublicFuction.CNullToDate(dr["CreateAt"]);
            this.Description = PublicFuction.CNullToStr(dr["Description"]);

            if (dr.Table.Columns.Contains("StepName"))
            {
                this.StepName = PublicFuction.CNullToStr(dr["StepName"]);
            }
            this.ReceiveAt = PublicFuction.CNullToDate(dr["ReceiveAt"]);
            // Share is true only when the column converts to 1.
            this.Share = PublicFuction.CNullToInt(dr["Share"]) == 1;
            this.SerialNum = PublicFuction.CNullToStr(dr["SerialNum"]);
            this.TimeoutFirstNotifyDate = PublicFuction.CNullToDate(dr["TimeoutFirstNotifyDate"]);
            this.TimeoutDeadline = PublicFuction.CNullToDate(dr["TimeoutDeadline"]);
            this.TimeoutNotifyCount = PublicFuction.CNullToInt(dr["TimeoutNotifyCount"]);
            // Only UrgentLevel is written to the extension; its other fields keep their defaults
            // until the collection sets IsInShare.
            Extend.UrgentLevel = PublicFuction.CNullToInt(dr["UrgentLevel"]);
            if (dr.Table.Columns.Contains("OwnerFullName"))
            {
                this.OwnerFullName = PublicFuction.CNullToStr(dr["OwnerFullName"]);
            }

        }

        /// <summary>
        /// Called by the collection's Read(BPMTaskListCollection), which has already built the
        /// extension from the batched lookup.
        /// </summary>
        internal void Read(BPMTaskListItem bPMTaskListItem, NSBPMTaskListItemExtend extend)
        {
            this.TaskID = bPMTaskListItem.TaskID;
            this.StepID = bPMTaskListItem.StepID;
            this.ProcessName = bPMTaskListItem.ProcessName;
            // OwnerPosition takes the source's OwnerFullName, so both properties hold the same
            // text after this copy.
            OwnerPosition = bPMTaskListItem.OwnerFullName;

            this.OwnerAccount = bPMTaskListItem.OwnerAccount;
            this.OwnerFullName = bPMTaskListItem.OwnerFullName;
            this.AgentAccount = bPMTaskListItem.AgentAccount;
            this.AgentFullName = bPMTaskListItem.AgentFullName;
            this.CreateAt = bPMTaskListItem.CreateAt;
            this.Description = bPMTaskListItem.Description;
            this.StepName = bPMTaskListItem.StepName;
            this.ReceiveAt = bPMTaskListItem.ReceiveAt;
            this.Share = bPMTaskListItem.Share;
            this.TaskState = bPMTaskListItem.TaskState;
            this.SerialNum = bPMTaskListItem.SerialNum;
            this.TimeoutFirstNotifyDate = bPMTaskListItem.TimeoutFirstNotifyDate;
            this.TimeoutDeadline = bPMTaskListItem.TimeoutDeadline;
            this.TimeoutNotifyCount = bPMTaskListItem.TimeoutNotifyCount;
            // Replaces any existing extension, including its UrgentLevel, with the caller's
            // object.
            this.Extend = extend;
        }
    }
}
