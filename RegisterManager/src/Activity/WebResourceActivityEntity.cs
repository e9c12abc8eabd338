/*
 * The row shape of an activity filing, filled from query rows by NSEntityBase.Fill in
 * WebResourceActivity.GetListByQuery. status is lowercase, like the column that SetAudit and
 * CancelAudit write. A filing moves from 2 to 3 or 4 at the first review, and from 3 to 5 or 6 at
 * the final review; CancelAudit moves it back one stage.
 */
using System;
using BelleRia.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 活动申报实体（表 Register_WebResourceActivity）
    /// </summary>
    [Serializable]
    public class WebResourceActivityEntity : NSEntityBase
    {
        /// <summary>申报类型（1 企业信用信息、2 先进社区、3 先进小区……）</summary>
        public int TypeID { get; set; }
        /// <summary>申报资源标题</summary>
        public string ResourceTitle { get; set; }
        /// <summary>会员名称</summary>
        public string MemberName { get; set; }
        /// <summary>状态：1 未上报、2 已上报待初审、3 待资料审核、4 初审未通过、5 审核通过、6 资料审核未通过</summary>
        public byte status { get; set; }
        public DateTime? CreateDate { get; set; }
        /// <summary>初审人</summary>
        public long CheckerUserID { get; set; }
        /// <summary>
        /// Read from the query result only; SetAudit writes the reviewer ID, never this name.
        /// </summary>
        public string CheckerUserName { get; set; }
        public DateTime? CheckerDate { get; set; }
        /// <summary>初审意见</summary>
        public string AuditRemark { get; set; }
        /// <summary>资料审核（终审）人</summary>
        public long EndCheckerUserID { get; set; }
        public string EndCheckerUserName { get; set; }
        public DateTime? EndCheckerDate { get; set; }
        /// <summary>资料审核（终审）意见</summary>
        public string EndAuditRemark { get; set; }
    }
}
