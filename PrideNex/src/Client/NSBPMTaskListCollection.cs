/*
 * Holds a list of NSBPMTaskListItem to-do entries, built either from a database table or from the
 * BPM client's own task list, and sorts them. The BPMTaskListCollection path joins all task and
 * step IDs into comma lists and fetches extension rows once through NSBPMUtility. It indexes those
 * rows by task ID and attaches an extension object to each copied item. GetNewItem and InterAdd
 * supply and add items of this list's item type for the IPackableCollection interface. The IsShare
 * flag set at construction is copied onto items read from a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BPM.Client;
using System.Data;
using BelleRia.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// 面向应用人员的“待办任务列表”对象。
    /// </summary>
    public class NSBPMTaskListCollection : BPM.BPMList<NSBPMTaskListItem>, BPM.IPackableCollection
    {
        /// <summary>
        /// 是否是共享
        /// </summary>
        private bool _isShare;

        /// <summary>
        /// 是否是共享
        /// </summary>
        public bool IsShare { get { return this._isShare; } }

        /// <summary>
        /// 创建新的待办任务列表对象。
        /// </summary>
        public NSBPMTaskListCollection()
        {
        }

        /// <summary>
        /// 创建新的待办任务列表对象。
        /// </summary>
        public NSBPMTaskListCollection(bool isShare)
        {
            // This is the only place the flag is set; Read(DataTable) copies it into each new
            // item's Extend.IsInShare.
            this._isShare = isShare;
        }


        #region IPackableCollection 成员

        public virtual BPM.IPackableItem GetNewItem()
        {
            // Virtual, so a subclass can supply a derived item type.
            return new NSBPMTaskListItem();
        }

        public void InterAdd(BPM.IPackableItem value)
        {
            // The as cast yields null when value is not an NSBPMTaskListItem, so a null entry is
            // added in that case.
            this.Add(value as NSBPMTaskListItem);
        }

        #endregion

        /// <summary>
        /// 读取数据库为待办任务列表对象。
        /// </summary>
        /// <param name="dt">数据库记录集对象</param>
        public virtual void Read(DataTable dt)
        {
            // A null table adds nothing. Rows are appended after any existing entries, which are
            // kept.
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    NSBPMTaskListItem taskItem = new NSBPMTaskListItem();
                    taskItem.Read(dr);
                    // Set after taskItem.Read, which only writes UrgentLevel into the extension,
                    // so the share flag stands.
                    taskItem.Extend.IsInShare = this.IsShare;
                    this.Add(taskItem);
                }
            }
        }

        /// <summary>
        /// 读取系统中传入的BPMTaskListCollection
        /// </summary>
        /// <param name="oldList">系统标准对象</param>
        public void Read(BPMTaskListCollection oldList)
        {
            // Defaults the share flag to false.
            this.Read(oldList, false);
        }

        /// <summary>
        /// 读取系统中传入的BPMTaskListCollection
        /// </summary>
        /// <param name="oldList">系统标准对象</param>
        /// <param name="isInShare">是否是共享</param>
        public void Read(BPMTaskListCollection oldList, bool isInShare)
        {
            // A null or empty list returns before any database call. The guard also keeps the
            // trailing-comma removal below from running on an empty builder, where Remove would
            // throw.
            if (oldList != null && oldList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < oldList.Count; i++)
                {
                    sb.Append(oldList[i].TaskID).Append(",");
                }
                // For example, TaskIDs 12 and 15 build "12,15,", and this removes the last comma
                // to give "12,15". The step list is built the same way.
                sb.Remove(sb.Length - 1, 1);

                StringBuilder sbStep = new StringBuilder();
                for (int i = 0; i < oldList.Count; i++)
                {
                    sbStep.Append(oldList[i].StepID).Append(",");
                }
                sbStep.Remove(sbStep.Length - 1, 1);


                // One query each for all tasks and all steps, instead of one per item.
                DataTable dtExtend = NSBPMUtility.GetTaskExtendInfoDataTable(sb.ToString());

                DataTable dtStepExtend = NSBPMUtility.GetStepExtendInfoDataTable(sbStep.ToString());

                Dictionary<int, NSBPMTaskListItemExtend> dicExtends = new Dictionary<int, NSBPMTaskListItemExtend>();
                if (dtExtend.Rows.Count > 0)
                {
                    for (int i = 0; i < dtExtend.Rows.Count; i++)
                    {
                        int taskID = PublicFuction.CNullToInt(dtExtend.Rows[i]["TaskID"]);
                        // The first row for a task wins, and later rows with the same TaskID are
                        // skipped.
                        if (!dicExtends.ContainsKey(taskID))
                        {
                            NSBPMTaskListItemExtend extend = new NSBPMTaskListItemExtend();
                            extend.TaskID = taskID;
                            extend.UrgentLevel = PublicFuction.CNullToInt(dtExtend.Rows[i]["UrgentLevel"]);
                            extend.OwnterDepartmentFullName = PublicFuction.CNullToStr(dtExtend.Rows[i]["AncestorName"]);
                            extend.HistoryDepartmentFullName = PublicFuction.CNullToStr(dtExtend.Rows[i]["HistoryAncestorName"]);
                            extend.HistoryDepartmentName = PublicFuction.CNullToStr(dtExtend.Rows[i]["HistoryDepartmentName"]);
                            extend.IsInShare = isInShare;

                            // Only exactly one matching step row sets RisedConsignID; zero or
                            // several rows leave it at its default of 0.
                            DataRow[] drsStep = dtStepExtend.Select(" TaskID=" + taskID);
                            if (drsStep.Length == 1)
                            {
                                extend.RisedConsignID = PublicFuction.CNullToInt(drsStep[0]["RisedConsignID"]);
                            }

                            dicExtends.Add(taskID, extend);
                        }
                    }
                }

                for (int i = 0; i < oldList.Count; i++)
                {
                    NSBPMTaskListItem newItem = new NSBPMTaskListItem();
                    // A task without an extension row gets a fresh default extension, with
                    // UrgentLevel 0 and IsInShare false regardless of isInShare.
                    NSBPMTaskListItemExtend extend = dicExtends.ContainsKey(oldList[i].TaskID) ? dicExtends[oldList[i].TaskID] : new NSBPMTaskListItemExtend();
                    newItem.Read(oldList[i], extend);
                    this.Add(newItem);
                }
            }
        }



        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="sortType">排序类型</param>
        public void Sort(BPMGlobal.TaskOrderType sortType)
        {
            // Any other sortType value leaves the order unchanged.
            switch (sortType)
            {

                case BPMGlobal.TaskOrderType.CreateTimeDesc:
                    //创建时间
                    base.Sort(delegate(NSBPMTaskListItem item1, NSBPMTaskListItem item2)
                              {
                                  // Comparing item2 to item1 reverses the natural order, so the
                                  // newest creation time comes first.
                                  return item2.CreateAt.CompareTo(item1.CreateAt);
                              });
                    break;
                case BPMGlobal.TaskOrderType.ReveiceTimeDesc:
                    //接收时间
                    base.Sort(delegate(NSBPMTaskListItem item1, NSBPMTaskListItem item2)
                              {
                                  return item2.ReceiveAt.CompareTo(item1.ReceiveAt);
                              });
                    break;
                case BPMGlobal.TaskOrderType.UrgentLevelDesc:
                    //紧急程度
                    base.Sort(delegate(NSBPMTaskListItem item1, NSBPMTaskListItem item2)
                              {
                                  //用减号的目的是用大的值排到前面
                                  if (item2.Extend.UrgentLevel - item1.Extend.UrgentLevel != 0)
                                  {
                                      // Higher urgency comes first. For example, item1 with level
                                      // 1 and item2 with level 3 returns 2, which places item1
                                      // after item2. Ties fall back to the latest ReceiveAt first.
                                      return item2.Extend.UrgentLevel - item1.Extend.UrgentLevel;
                                  }
                                  else
                                  {
                                      return item2.ReceiveAt.CompareTo(item1.ReceiveAt);
                                  }
                              });
                    break;
                case BPMGlobal.TaskOrderType.CreateTimeAsc:
                    //调度时间
                    base.Sort(delegate(NSBPMTaskListItem item1, NSBPMTaskListItem item2)
                              {

                                  // Urgency still ranks first here. Only ties fall back to
                                  // ascending creation time, oldest first.
                                  if (item2.Extend.UrgentLevel - item1.Extend.UrgentLevel != 0)
                                  {
                                      return item2.Extend.UrgentLevel - item1.Extend.UrgentLevel;
                                  }
                                  else
                                  {
                                      return item1.CreateAt.CompareTo(item2.CreateAt);
                                  }
                              });
                    break;
            }
        }

    }
}
