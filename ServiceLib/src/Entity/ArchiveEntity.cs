/*
 * Holds one archive record for a service business step as plain get/set properties over private
 * fields, with no logic between them. Key fields link it to a business, progress and sub-progress
 * row, while the archive time, remark and two status flags describe the outcome. Nothing is
 * checked or derived when a value is assigned.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ArchiveEntity : NSEntityBase
    {
        private long _businessID;
        /// <summary>
        /// 外键=ServiceBusiness.ID
        /// </summary>
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        private long _progressID;
        /// <summary>
        /// 外键=BusinessProgress.ID
        /// </summary>
        public long ProgressID
        {
            get { return _progressID; }
            set { _progressID = value; }
        }

        private int _currentStep;
        /// <summary>
        /// 服务步骤
        /// </summary>
        public int CurrentStep
        {
            get { return _currentStep; }
            set { _currentStep = value; }
        }

        private int _flowID;
        /// <summary>
        /// 业务流程ID
        /// </summary>
        public int FlowID
        {
            get { return _flowID; }
            set { _flowID = value; }
        }

        private int _subProgressID;
        /// <summary>
        /// 供业务服务专用 外键=BusinessSubProgress.ID
        /// </summary>
        public int SubProgressID
        {
            get { return _subProgressID; }
            set { _subProgressID = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue until assigned, so an unset archive time reads as year 1
        /// rather than null.
        /// </summary>
        private DateTime _archiveTime;
        /// <summary>
        /// 归档时间
        /// </summary>
        public DateTime ArchiveTime
        {
            get { return _archiveTime; }
            set { _archiveTime = value; }
        }

        private string _archiveRemark;
        /// <summary>
        /// 归档备注
        /// </summary>
        public string ArchiveRemark
        {
            get { return _archiveRemark; }
            set { _archiveRemark = value; }
        }

        /// <summary>
        /// Any int is accepted and the documented codes are not enforced. A new instance reads 0,
        /// which the documented coding maps to not yet archived.
        /// </summary>
        private int _isArchive;
        /// <summary>
        /// 标识：是否归档 1沉淀语录 0未沉淀 2不沉淀
        /// </summary>
        public int IsArchive
        {
            get { return _isArchive; }
            set { _isArchive = value; }
        }

        /// <summary>
        /// Kept separate from IsArchive and never copied from it, so callers must set both.
        /// </summary>
        private int _lastIsArchive;
        /// <summary>
        /// 标识：上记录服务沉淀状态
        /// </summary>
        public int LastIsArchive
        {
            get { return _lastIsArchive; }
            set { _lastIsArchive = value; }
        }
    }
}
