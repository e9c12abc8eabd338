using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using RegisterManagerLib;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员信息申报（表 Register_WebResourcePractitionersInfo）
    /// </summary>
    public class WebResourcePractitionersInfo : RegisterBase
    {
        public WebResourcePractitionersInfo()
            : base("Register_WebResourcePractitionersInfo")
        {
        }

        /// <summary>
        /// 审核（通过或驳回）：ids 为申报ID（逗号分隔），status 为 WebResourcePractitionersInfoEntity.EnumStatus
        /// </summary>
        public ReturnCode Audit(string ids, byte status, long userID, string checkerReason)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Status", SqlDbType.TinyInt, 0, status);
            p.addParameter("@CheckerUserID", SqlDbType.BigInt, 0, userID);
            p.addParameter("@AuditRemark", SqlDbType.NVarChar, 0, checkerReason ?? "");
            return DataSource.Execute("Update Register_WebResourcePractitionersInfo Set Status=@Status,CheckerUserID=@CheckerUserID,CheckerDate=getdate(),AuditRemark=@AuditRemark Where ID In(" + IdList(ids) + ")", p);
        }
    }
}
