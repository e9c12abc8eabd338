/*
 * Extends the workflow base with two department-plan operations. The first lists plan flows in
 * progress for a user. The second cancels an approved plan by deleting its workflow progress, then
 * its detail rows, then the plan itself.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;

using BelleRia;
using BelleRia.Base;
using WorkFlowLib;

namespace ProjectManagerLib
{
    /// <summary>
    /// 项目流程
    /// </summary>
    public class ProjectFlow : WorkFlow
    {
        public ProjectFlow()
        {
            
        }

        //根据  当前用户 查询 计划单 流程中正在处理 的流程
        public DataTable monitorProgress(String userId) {

            // Only flows whose WF_FLOW catalog is 2 are included, and progress status 1 is
            // excluded. Status codes 1, 2 and 9 get display names; any other code gives a null
            // StatusName.
            string sql = "SELECT *,B.PlanningID as PlanningID,D.UserName,CASE WHEN ProgressStatus='1' THEN '新建' WHEN ProgressStatus='2' THEN '处理中' WHEN ProgressStatus='9' THEN '已完成' END AS 'StatusName'  FROM WF_MainProgress A  WITH(NOLOCK) \n"
                 + " LEFT JOIN Project_DepPlanning B  WITH(NOLOCK) ON A.FlowId=B.FlowId AND A.businessId=B.PlanningID\n"
                 + " LEFT JOIN System_Users D  WITH(NOLOCK) ON B.UserID = D.UserID \n" 
                 + " INNER join WF_FLOW C  WITH(NOLOCK) on A.FLowID= C.FLowID and C.FLowCatalog =2"+"\n"
                 + " WHERE 1=1 AND A.progressStatus<>1 ";
			ParameterList pl = new ParameterList();
			// Only null skips this filter; an empty string is still bound and compared against
			// WF_FlowUser.
			if(userId != null) {
                sql += "  AND A.FlowId IN ( SELECT FlowId FROM WF_FlowUser D  WITH(NOLOCK)  WHERE D.UserId = @UserID) \n";
                pl.addParameter("@UserID", System.Data.SqlDbType.VarChar, 50, userId);
			}
			sql += " ORDER BY A.businessId ";
			DataTable dt = new DataTable();
			DataSource.Query(sql, pl, dt);
			return dt;
		}

        /// <summary>
        /// 取消已审批的计划单，修改该计划单的状态
        /// </summary>
        /// <param name="progressId"></param>
        /// <param name="userId"></param>
        public int cancel(String progressId, String userId)
        {
            int nRet = -100;

            string PlanningId = "";
            string strSql = " SELECT A.PlanningId FROM Project_DepPlanning A  WITH(NOLOCK) \n"
            + " LEFT JOIN WF_Mainprogress B  WITH(NOLOCK) ON A.FlowId = B.FlowId And A.PlanningId = B.BusinessId"
            + "  WHERE B.ProgressId = @ProgressID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProgressID", System.Data.SqlDbType.VarChar, 50, progressId);
            DataTable objDt = new DataTable();
            ReturnCode objCode = DataSource.Query(strSql, pl, objDt);
            // On query code 100 the first row's PlanningId is used. The progress entry goes first
            // through the inherited delete, then the details, then the plan, and the plan delete's
            // result is returned. Any other code is returned as is.
            if (objCode.Code == 100)
            {
                PlanningId = PublicFuction.CNullToStr(objDt.Rows[0]["PlanningId"]);
                delete(progressId, userId);
                //删除项目计划单对应的节点
                nRet = new DepPlanningDetail().delete(PlanningId);
                //删除项目计划单
                nRet = new DepPlanning().delete(PlanningId);
                
            }
            else
            {
                nRet = objCode.Code;
            }

            return nRet;
        }
 
    }

}
