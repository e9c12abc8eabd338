/*
 * Data holder for one weekly plan: its identity, month and week number, plan content and summary,
 * status, counters, owner and timestamps. StatusName and Title are not stored; each read computes
 * them from Status, UserName, PlanMonth and WeekIndex. Comments is a list the entity starts with
 * empty, and FileID is a plain value with no logic of its own.
 */
using System;
using System.Collections.Generic;
using BelleRia.Base;
using ProjectManagerLib.WeekPlan.Common;

namespace ProjectManagerLib.WeekPlan.Entity
{
    public class PlanEntity : NSEntityBase
    {
        public PlanEntity()
        {
            // Starting with an empty list lets callers add comments without a null check. The
            // public setter can still replace it with null.
            Comments = new List<CommentEntity>();
        }

        #region prop
        private long _ID;
        private DateTime _PlanMonth;
        private int _WeekIndex;
        private string _Content;
        private string _Summary;
        private PlanStatus _Status;
        private int _ViewCount;
        /// <summary>
        /// CommentService rebuilds a CommentCount column on Project_WeekPlan by recounting after
        /// each comment insert and delete. This property only holds whatever value it is given.
        /// </summary>
        private int _CommentCount;
        private long _UserID;
        /// <summary>
        /// Nullable, unlike the other timestamps, so a plan can carry no publish time at all.
        /// </summary>
        private DateTime? _PublishDateTime;
        private DateTime _CreateDateTime;
        private DateTime _UpdateDateTime;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public DateTime PlanMonth
        {
            get { return _PlanMonth; }
            set { _PlanMonth = value; }
        }

        public int WeekIndex
        {
            get { return _WeekIndex; }
            set { _WeekIndex = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        public string Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }

        public PlanStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public int ViewCount
        {
            get { return _ViewCount; }
            set { _ViewCount = value; }
        }

        public int CommentCount
        {
            get { return _CommentCount; }
            set { _CommentCount = value; }
        }

        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public DateTime? PublishDateTime
        {
            get { return _PublishDateTime; }
            set { _PublishDateTime = value; }
        }

        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }

        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }
        #endregion prop

        #region ext
        private string _UserName;

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        /// <summary>
        /// Recomputed on every read through EnumHelper.ToDescript. A Status value outside the enum
        /// names gives an empty string.
        /// </summary>
        public string StatusName
        {
            get
            {
                return Status.ToDescript();
            }
        }

        public string Title
        {
            get
            {
                // Joins the user name, a hyphen, the month formatted as "yyyy年M月" (month without a
                // leading zero), "第", the week number and "周计划". A null UserName is treated as
                // empty by string concatenation, so such a Title starts with the hyphen.
                return UserName + "-" + PlanMonth.ToString("yyyy年M月") + "第"
                    + WeekIndex + "周计划";
            }
        }

        public List<CommentEntity> Comments { get; set; }

        private long _FileID;

        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        #endregion ext
    }
}
