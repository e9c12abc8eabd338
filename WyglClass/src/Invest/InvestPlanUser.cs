/*
 * Maintains the users linked to an investment plan in CRM_InvestPlan_User. Lists come in as
 * comma-separated strings, and each element becomes its own SQL parameter. Multi-row changes are
 * sent as one batch through a single DataSource.Execute call.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Tools;
using BelleRia.Ado;
using System.Text;

namespace WyglClass.Invest
{
    /// <summary>
    /// 招商计划可查看用户
    /// </summary>
    public class InvestPlanUser
    {
        public ReturnCode GetUserIDListByPlanID(long PlanID, DataSet ds)
        {
            // PlanID is a long, so formatting it into the SQL can only produce a number.
            string sql = string.Format("Select * From CRM_InvestPlan_User Where InvestPlanID = {0}",
                PlanID);
            return DataSource.Query(sql, ds);
        }

        public ReturnCode InsertAll(long PlanID, string UserIDList)
        {
            StringBuilder sql = new StringBuilder();
            ParameterList sqlParam = new ParameterList();
            // Each element of the split becomes one INSERT with its own parameter. "3,8" gives
            // @UserID0="3" and @UserID1="8", and an empty string still yields one insert with "".
            // Duplicates are inserted twice.
            string[] ArrayUserIDList = UserIDList.Split(',');
            int index = 0;
            foreach (string UserID in ArrayUserIDList)
            {
                sql.Append(string.Format("Insert Into CRM_InvestPlan_User(InvestPlanID,UserID) Values({0},@UserID{1});",
                    PlanID, index));
                sqlParam.addParameter("@UserID" + index, SqlDbType.VarChar, 0, UserID);
                index++;
            }
            return DataSource.Execute(sql.ToString(), sqlParam);
        }

        public ReturnCode UpdateAll(long PlanID, string UserIDList)
        {
            StringBuilder sql = new StringBuilder();
            ParameterList sqlParam = new ParameterList();
            // The delete goes first in the same batch, so the plan's user set is replaced by the
            // given list rather than merged with it.
            sql.Append(string.Format("Delete From CRM_InvestPlan_User Where InvestPlanID = {0};", PlanID));

            string[] ArrayUserIDList = UserIDList.Split(',');
            int index = 0;
            foreach (string UserID in ArrayUserIDList)
            {
                sql.Append(string.Format("Insert Into CRM_InvestPlan_User(InvestPlanID,UserID) Values({0},@UserID{1});",
                    PlanID, index));
                sqlParam.addParameter("@UserID" + index, SqlDbType.VarChar, 0, UserID);
                index++;
            }
            return DataSource.Execute(sql.ToString(), sqlParam);
        }

        public ReturnCode DeleteAllByPlanID(long PlanID)
        {
            string sql = string.Format("Delete From CRM_InvestPlan_User Where InvestPlanID = {0}", PlanID);
            return DataSource.Execute(sql.ToString(), null);
        }
        public ReturnCode DeleteAllByPlanIDList(string PlanIDList) // 计划编号用逗号隔开
        {
            ParameterList sqlParam = new ParameterList();
            // A null list is treated as "", which produces one parameter holding "". "5,7" becomes
            // IN (@PlanID0,@PlanID1).
            string[] ArrayPlanIDList = (PlanIDList ?? "").Split(',');
            StringBuilder paramNames = new StringBuilder();
            for (int i = 0; i < ArrayPlanIDList.Length; i++)
            {
                if (i > 0)
                {
                    paramNames.Append(",");
                }
                paramNames.Append("@PlanID" + i);
                sqlParam.addParameter("@PlanID" + i, SqlDbType.VarChar, 0, ArrayPlanIDList[i]);
            }
            string sql = string.Format("Delete From CRM_InvestPlan_User Where InvestPlanID in ({0})", paramNames);
            return DataSource.Execute(sql.ToString(), sqlParam);
        }
    }
}
