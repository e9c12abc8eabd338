using System;
using System.Collections.Generic;
using BelleRia.Base;
using WyglClass.StoreHouse.Common.Enums;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// 物料采购单
    /// </summary>
    public class BuyBillEntity : NSEntityBase
    {
        /// <summary>
        /// 采购单号
        /// </summary>
        private string _BillNo;
        /// <summary>
        ///  采购单号
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }

        /// <summary>
        /// 采购单位ID
        /// </summary>
        private Int64 _DepartmentID;
        /// <summary>
        /// 采购单位ID
        /// </summary>
        public Int64 DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        /// <summary>
        /// 采购单位
        /// </summary>
        private string _DepartmentName;
        /// <summary>
        /// 采购单位
        /// </summary>
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        /// <summary>
        ///  采购单日期
        /// </summary>
        private DateTime _BuyDate;
        /// <summary>
        ///  采购单日期
        /// </summary>
        public DateTime BuyDate
        {
            get { return _BuyDate; }
            set { _BuyDate = value; }
        }

        /// <summary>
        ///  经办人
        /// </summary>
        private Int64 _OperatorID;
        /// <summary>
        ///  经办人
        /// </summary>
        public Int64 OperatorID
        {
            get { return _OperatorID; }
            set { _OperatorID = value; }
        }

        /// <summary>
        /// 经办人
        /// </summary>
        private string _OperatorName;
        /// <summary>
        /// 经办人
        /// </summary>
        public string OperatorName
        {
            get { return _OperatorName; }
            set { _OperatorName = value; }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        private Int64 _ApproverID;
        /// <summary>
        /// 审批人
        /// </summary>
        public Int64 ApproverID
        {
            get { return _ApproverID; }
            set { _ApproverID = value; }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        private string _ApproverName;
        /// <summary>
        /// 审批人
        /// </summary>
        public string ApproverName
        {
            get { return _ApproverName; }
            set { _ApproverName = value; }
        }

        /// <summary>
        /// 审批时间
        /// </summary>
        private DateTime _ApproveDate;
        /// <summary>
        /// 审批时间
        /// </summary>
        public DateTime ApproveDate
        {
            // This stays DateTime.MinValue until it is set, so an unapproved bill has no null date
            // to test against.
            get { return _ApproveDate; }
            set { _ApproveDate = value; }
        }

        /// <summary>
        /// 审批结果  0：未  1通过  2：不同意
        /// </summary>
        private Int32 _ApproveResult;
        /// <summary>
        /// 审批结果  0：未  1通过  2：不同意
        /// </summary>
        public Int32 ApproveResult
        {
            // ApproveResultName turns this into text. Keep the two in step if a new result code is
            // added.
            get { return _ApproveResult; }
            set { _ApproveResult = value; }
        }

        public string ApproveResultName
        {
            get
            {
                // Only 0 and 1 have their own text. Every other value, negatives included, is
                // shown as 不同意.
                if (ApproveResult == 0)
                {
                    return "未审批";
                }
                else if (ApproveResult == 1)
                {
                    return "同意";
                }
                else
                {
                    return "不同意";
                }
            }
        }

        /// <summary>
        /// 审批意见
        /// </summary>
        private string _ApproveRemark;
        /// <summary>
        /// 审批意见
        /// </summary>
        public string ApproveRemark
        {
            get { return _ApproveRemark; }
            set { _ApproveRemark = value; }
        }

        /// <summary>
        /// 是否审核 0：未审核 1、已经审核
        /// </summary>
        private Int32 _IsCheck;
        /// <summary>
        /// 是否审核 0：未审核 1、已经审核
        /// </summary>
        public Int32 IsCheck
        {
            get { return _IsCheck; }
            set { _IsCheck = value; }
        }

        public string IsCheckName
        {
            get
            {
                // Any nonzero value counts as checked, not just 1.
                return IsCheck == 0 ? "未审核" : "已审核";
            }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        private string _ContractNumber;
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNumber
        {
            get { return _ContractNumber; }
            set { _ContractNumber = value; }
        }

        /// <summary>
        /// 合同附件Id
        /// </summary>
        private Int64 _ContractFileID;
        /// <summary>
        /// 合同附件Id
        /// </summary>
        public Int64 ContractFileID
        {
            get { return _ContractFileID; }
            set { _ContractFileID = value; }
        }

        /// <summary>
        /// 额定采购价
        /// </summary>
        private decimal _BuyPrice;
        /// <summary>
        /// 额定采购价
        /// </summary>
        public decimal BuyPrice
        {
            get { return _BuyPrice; }
            set { _BuyPrice = value; }
        }

        /// <summary>
        /// 额定采购量
        /// </summary>
        private decimal _BuyCount;
        /// <summary>
        /// 额定采购量
        /// </summary>
        public decimal BuyCount
        {
            get { return _BuyCount; }
            set { _BuyCount = value; }
        }

        /// <summary>
        /// 供应商Id
        /// </summary>
        private Int64 _PurveyID;
        /// <summary>
        /// 供应商Id
        /// </summary>
        public Int64 PurveyID
        {
            get { return _PurveyID; }
            set { _PurveyID = value; }
        }

        /// <summary>
        /// 供应商名称
        /// </summary>
        private string _PurveyName;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string PurveyName
        {
            get { return _PurveyName; }
            set { _PurveyName = value; }
        }

        /// <summary>
        /// 供应商联系人
        /// </summary>
        private string _PurveyUserName;
        /// <summary>
        /// 供应商联系人
        /// </summary>
        public string PurveyUserName
        {
            get { return _PurveyUserName; }
            set { _PurveyUserName = value; }
        }

        /// <summary>
        /// 供应商联系电话
        /// </summary>
        private string _PurveyPhone;
        /// <summary>
        /// 供应商联系电话
        /// </summary>
        public string PurveyPhone
        {
            get { return _PurveyPhone; }
            set { _PurveyPhone = value; }
        }

        /// <summary>
        /// 供应商联系地址
        /// </summary>
        private string _PurveyAddress;
        /// <summary>
        /// 供应商联系地址
        /// </summary>
        public string PurveyAddress
        {
            get { return _PurveyAddress; }
            set { _PurveyAddress = value; }
        }
        /// <summary>
        /// 供应商传真
        /// </summary>
        private string _PurveyFax;
        /// <summary>
        /// 供应商传真
        /// </summary>
        public string PurveyFax
        {
            get { return _PurveyFax; }
            set { _PurveyFax = value; }
        }

        /// <summary>
        /// 供应商账期
        /// </summary>
        private Int32 _PurveyTerm;
        /// <summary>
        /// 供应商账期
        /// </summary>
        public Int32 PurveyTerm
        {
            get { return _PurveyTerm; }
            set { _PurveyTerm = value; }
        }


        /// <summary>
        /// This is the raw state value behind EBillState. Write this field, because EBillState has
        /// no setter.
        /// </summary>
        private Int32 _BillState;

        public Int32 BillState
        {
            get { return _BillState; }
            set { _BillState = value; }
        }

        public EBillState EBillState
        {
            // This is an unchecked cast. Any stored integer passes through, even one that matches
            // no named EBillState member.
            get { return (EBillState)_BillState; }
        }

        /// <summary>
        /// This is null until first read. The getter fills it from the store, so code in this class
        /// should read DetailList rather than the field.
        /// </summary>
        List<BuyBillDetailEntity> _detailList;
        /// <summary>
        /// 采购单明细列表
        /// </summary>
        public List<BuyBillDetailEntity> DetailList
        {
            get
            {
                // Only null triggers a query. An empty list is cached and never reloaded. A query
                // that returns null is retried on every read.
                if (_detailList == null)
                {
                    // The lines are loaded only on the first read, using the current ID. ID must
                    // be set before DetailList is first touched, otherwise the lines for the
                    // default ID are loaded and cached.
                    _detailList = new BuyBillDetail().QueryByBuyBillID(ID);
                }
                return _detailList;
            }
            set
            {
                // Setting a list replaces the cache with no query. Setting null makes the next
                // read query the store again.
                _detailList = value;
            }
        }

        /// <summary>
        /// 仓库Id
        /// </summary>
        private Int64 _StoreHouseID;
        /// <summary>
        /// 仓库Id
        /// </summary>
        public Int64 StoreHouseID
        {
            get { return _StoreHouseID; }
            set { _StoreHouseID = value; }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        private string _StoreHouseName;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        private Int64 _TaskID;
        /// <summary>
        /// 任务ID
        /// </summary>
        public Int64 TaskID
        {
            get { return _TaskID; }
            set { _TaskID = value; }
        }

    }
}
