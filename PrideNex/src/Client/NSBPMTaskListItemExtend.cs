/*
 * Carries per-task extension data alongside a to-do item: urgency, department names, a consign ID,
 * a share flag, a task source and a handling URL. Most members are plain settable properties.
 * OwnterDepartmentName is the exception: it is recomputed from OwnterDepartmentFullName on every
 * read.
 */
using System;
using System.Collections.Generic;
using BPM.Client;
using BelleRia.Base;

namespace PrideNex.Client
{
    /// <summary>
    /// 面向应用人员的“待办任务列表项”对象的扩展属性。
    /// </summary>
    public class NSBPMTaskListItemExtend
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        public int TaskID
        { get; set; }

        /// <summary>
        /// 紧急程度，
        /// </summary>        
        private int _urgentLevel = 0;
        /// <summary>
        /// 紧急程度
        /// </summary>
        public int UrgentLevel
        {
            // Higher values sort first in the collection's urgency orders, and 0 is the default
            // for tasks with no extension row.
            get { return this._urgentLevel; }
            set { this._urgentLevel = value; }
        }

        /// <summary>
        /// 办理部门全称
        /// </summary>
        private string _ownterDepartmentFullName;
        /// <summary>
        /// 办理部门全称
        /// </summary>
        public string OwnterDepartmentFullName
        {
            // The collection fills this from the AncestorName column, and OwnterDepartmentName is
            // derived from it.
            get { return this._ownterDepartmentFullName; }
            set { this._ownterDepartmentFullName = value; }
        }

        /// <summary>
        /// 代办ID
        /// </summary>
        public int RisedConsignID
        { get; set; }

        /// <summary>
        /// 是否是共享
        /// </summary>
        public bool IsInShare
        { get; set; }

        /// <summary>
        /// 办理部门
        /// </summary>
        private string _ownterDepartmentName;
        /// <summary>
        /// 办理部门
        /// </summary>
        public string OwnterDepartmentName
        {
            get
            {
                // The getter recomputes the value and overwrites the backing field on each read. A
                // null or empty full name gives "". Otherwise the text before the first ">" is
                // taken, or before the first "--" when there is no ">". With neither separator,
                // the whole name is returned.
                if (string.IsNullOrEmpty(this.OwnterDepartmentFullName))
                {
                    _ownterDepartmentName = "";
                }
                else
                {
                    string abc = "";
                    if (this.OwnterDepartmentFullName.IndexOf(">") > -1)
                    {
                        abc = ">";
                    }
                    else if (this.OwnterDepartmentFullName.IndexOf("--") > -1)
                    {
                        abc = "--";
                    }

                    if (!string.IsNullOrEmpty(abc))
                    {
                        _ownterDepartmentName = this.OwnterDepartmentFullName.Substring(0, this.OwnterDepartmentFullName.IndexOf(abc));
                        // Removes one dash left before the separator. For example, "Sales->East"
                        // cuts to "Sales-" and then becomes "Sales", while "Sales--East" splits at
                        // "--" and gives "Sales" directly.
                        if (_ownterDepartmentName.EndsWith("-"))
                        {
                            _ownterDepartmentName = _ownterDepartmentName.Remove(_ownterDepartmentName.Length - 1);
                        }

                    }
                    else
                    {
                        _ownterDepartmentName = this.OwnterDepartmentFullName;
                    }
                }
                return _ownterDepartmentName;

            }
        }

        /// <summary>
        /// 历史经办部门
        /// </summary>
        private string _historyDepartmentFullName;
        /// <summary>
        /// 历史经办部门
        /// </summary>
        public string HistoryDepartmentFullName
        {
            // The collection fills this from the HistoryAncestorName column.
            get { return this._historyDepartmentFullName; }
            set { this._historyDepartmentFullName = value; }
        }


        /// <summary>
        /// 办理部门
        /// </summary>
        private string _historyDepartmentName;
        /// <summary>
        /// 办理部门
        /// </summary>
        public string HistoryDepartmentName
        {
            // Stored as given from the HistoryDepartmentName column rather than derived from
            // HistoryDepartmentFullName.
            get { return this._historyDepartmentName; }
            set { this._historyDepartmentName = value; }
        }

        /// <summary>
        /// 任务来源
        /// </summary>
        private string _taskSource;
        /// <summary>
        /// 任务来源
        /// </summary>
        public string TaskSource
        {
            get { return this._taskSource; }
            set { this._taskSource = value; }
        }

        /// <summary>
        /// 处理页面url
        /// </summary>
        private string _dealUrl;
        /// <summary>
        /// 处理页面url
        /// </summary>
        public string DealUrl
        {
            get { return this._dealUrl; }
            set { this._dealUrl = value; }
        }






    }
}
