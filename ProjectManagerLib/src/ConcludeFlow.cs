/*
 * Workflow class for department conclusions. It lists their progress records, and it cancels one
 * by removing both its workflow progress and its Project_DepConclude row.
 */
using System;
using System.Data;
using WorkFlowLib;
using BelleRia;
using BelleRia.Base;

namespace ProjectManagerLib
{
    public class ConcludeFlow : WorkFlowLib.WorkFlow
    {
        public ConcludeFlow() : base() { }

        /// <summary>
        /// Returns the progress rows of catalog-3 flows whose status is not 1, each joined to its
        /// conclusion and author. StatusName maps '1', '2' and '9' to labels for new, in progress
        /// and completed, and is NULL for any other value. A non-null userId keeps only flows
        /// listed for that user in WF_FlowUser.
        /// </summary>
        public DataTable monitorProgress(String userId) 
        {
            DataTable table = new DataTable();
            string sql =
                @"SELECT *,B.id as conID,D.UserName,CASE WHEN ProgressStatus='1' THEN '新建' WHEN ProgressStatus='2' THEN '处理中' WHEN ProgressStatus='9' THEN '已完成' END AS 'StatusName'  FROM WF_MainProgress A  WITH(NOLOCK) 
 LEFT JOIN Project_DepConclude B  WITH(NOLOCK) ON A.FlowId=B.FlowId AND A.businessId=B.ConcludeID
 LEFT JOIN System_Users D  WITH(NOLOCK) ON B.UserID = D.UserID 
 INNER join WF_FLOW C  WITH(NOLOCK) on A.FLowID= C.FLowID and C.FLowCatalog =3
 WHERE 1=1 AND A.progressStatus<>1 ";
            if (userId != null) 
            {
                sql = sql + @"  AND A.FlowId IN ( SELECT FlowId FROM WF_FlowUser D  WHERE D.UserId = '" + PublicFuction.CStrToSqlStr(userId) + "') \n";
            }
            sql += " ORDER BY A.businessId ";
            BelleRia.DataSource.Query(sql, null, table);
            return table;
        }
        
        /// <summary>
        /// Only when the lookup returns code 100 does it read the first row's Id. It then removes
        /// the progress through the inherited delete and deletes the conclusion, returning the
        /// result of the conclusion delete. Any other code is returned unchanged.
        /// </summary>
        public int cancel(string progressId, string userId) 
        {
            int tag = -100;
            long id = 0;
            string sql = " SELECT A.Id FROM Project_DepConclude A  WITH(NOLOCK) \n LEFT JOIN WF_Mainprogress B  WITH(NOLOCK) ON A.FlowId = B.FlowId And A.ConcludeId = B.BusinessId  WHERE B.ProgressId = '" + PublicFuction.CStrToSqlStr(progressId) + "'";
            DataTable table = new DataTable();
            ReturnCode rtn = BelleRia.DataSource.Query(sql, null, table);
            if (rtn.Code == 100) 
            {
                id = PublicFuction.CNullToInt64(table.Rows[0]["Id"]);
                delete(progressId, userId);
                tag = new DepConclude().delete(id);
            } 
            else 
            {
                tag = rtn.Code;
            }
            return tag;
        }
    }
}
