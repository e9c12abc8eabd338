/*
 * Records and queries workflow transfers in WF_SubTransfer. GetTransferSql hands out a subquery
 * listing the progress IDs a user has transferred. WF_WorkFlowTransfer inserts one transfer row,
 * stamped with the current user and the database server's time.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WorkFlowLib
{
    /// <summary>
    /// 名称：流程迁移（一个进度从原流程转入另一流程的记录）
    /// </summary>
    public class WorkFlowSubTransfer : BusinessBase
    {
        public WorkFlowSubTransfer() : base("WF_SubTransfer")
        {
        }

        /// <summary>
        /// 用户 @UserID 迁移过的进度ID（每个进度一行，列名 ProgressID），用作子查询；@UserID 由外层语句声明
        /// </summary>
        public string GetTransferSql
        {
            // Group By collapses repeated transfers of the same progress into one row, so the
            // fragment can sit inside an IN clause; the enclosing statement must declare and bind
            // @UserID.
            get { return "Select ProgressID From WF_SubTransfer WITH(NOLOCK) Where UserID=@UserID Group By ProgressID"; }
        }

        /// <summary>
        /// 登记一条流程迁移：进度、迁出时的处理记录、转入的流程、意见，操作人为当前用户
        /// </summary>
        public ReturnCode WF_WorkFlowTransfer(long ProgressID, long SubProgressID, long FlowID, string Advice)
        {
            ParameterList pm = new ParameterList();
            pm.addParameter("@ProgressID", SqlDbType.BigInt, 0, ProgressID);
            pm.addParameter("@SubProgressID", SqlDbType.BigInt, 0, SubProgressID);
            pm.addParameter("@FlowID", SqlDbType.BigInt, 0, FlowID);
            // A null Advice is stored as an empty string.
            pm.addParameter("@Advice", SqlDbType.VarChar, 8000, Advice ?? "");
            pm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The operator comes from SystemUsers.UserID rather than a parameter, and TransferDate
            // comes from GetDate on the server.
            return DataSource.Execute("Insert Into WF_SubTransfer(ProgressID,SubProgressID,FlowID,Advice,UserID,TransferDate) Values(@ProgressID,@SubProgressID,@FlowID,@Advice,@UserID,GetDate())", pm);
        }
    }
}
