/*
 * Reads and writes customer evaluation detail rows in CRM_CustomerEvaluateDetail. Query joins each
 * row to its customer, house, users, parameter label and source record, and appends the caller's
 * condition text after "where 1=1". Insert and Update build their statements with PublicFunction
 * helpers, then append an update of the customer's EvaluateLevel and EvaluateContent taken from
 * the same Hashtable, and send both statements in one Execute call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.Tenement
{
    /// <summary>
    /// 评价业务类
    /// </summary>
    public class Evaluate
    {
        #region 查询记录
        /// <summary>
        /// 查询记录
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable Query(string condition)
        {

            // condition is appended as raw SQL after "where 1=1", so it must start with a
            // connector, for example " and a.CustomerID=5". Rows come back with the newest id
            // first.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,f.UserName as EvaluateUserName,g.UserName as ModifyUserName,b.CustomerName,d.HouseName,");
            strSql.AppendLine("e.ParamValueName as evaluateLevelName ,h.Title as Subject");
            strSql.AppendLine("from CRM_CustomerEvaluateDetail a");
            strSql.AppendLine("left join Wygl_Tenement_CustomerInfo b on a.CustomerID=b.ID");
            strSql.AppendLine("left join CRM_HouseInfo d on b.HouseID=d.ID");
            // Every join is a left join, so an evaluation row is returned even when its customer,
            // house, label, user or source record is absent; those columns are then null.
            strSql.AppendLine("left join  System_ParamValue e on e.ParamTypeID=30253000 and e.ParamValue =a.EvaluateLevel");
            strSql.AppendLine("left join System_Users f on f.UserID =a.EvaluateUserID");
            strSql.AppendLine("left join System_Users g on g.UserID =a.ModifyUserID");
            strSql.AppendLine("left join CRM_Record h on h.ID=a.SourceID");
            strSql.AppendLine("");
            strSql.AppendLine("where 1=1 ");
            strSql.AppendLine(condition);
            strSql.AppendLine("order by A.id desc");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        #endregion
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht)
        {

            // The Hashtable must also hold EvaluateLevel, EvaluateContent and CustomerID, which
            // UpdateCostomer reads. A missing EvaluateLevel or EvaluateContent key gives null, and
            // its ToString() throws.
            string strSql = PublicFunction.GetInsertSql(ht, "CRM_CustomerEvaluateDetail");
            // The customer update is appended to the insert text and both go in one Execute call;
            // its leading space keeps the two statements apart.
            strSql += UpdateCostomer(ht);
            return DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // The customer to update is picked by CustomerID in the Hashtable, not by the detail
            // row's id.
            string strSql = PublicFunction.GetUpdateSql(ht, "CRM_CustomerEvaluateDetail", id);

            strSql += UpdateCostomer(ht);
            return DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 删除一条
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            string strSql = "Delete from CRM_CustomerEvaluateDetail where ID=" + id;
            return DataSource.Execute(strSql, null);
        }
        /// <summary>
        /// 删除多条
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            string strSql = "Delete from CRM_CustomerEvaluateDetail where ID in (" + SafeIds(ids) + ")";
            return DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 更新客户评价信息
        /// </summary>
        /// <returns></returns>
        private string UpdateCostomer(Hashtable ht)
        { 

          // For EvaluateLevel "2", EvaluateContent "ok" and CustomerID 15 this gives update ...
          // set EvaluateLevel='2',EvaluateContent='ok' where ID=15. Quotes in the two text values
          // are doubled, and CustomerID is written as a number.
          string strSql=" update  Wygl_Tenement_CustomerInfo set EvaluateLevel='"+ht["EvaluateLevel"].ToString().Replace("'", "''")+"',EvaluateContent='"+ht["EvaluateContent"].ToString().Replace("'", "''")+"'  where ID="+PublicFuction.CNullToInt64(ht["CustomerID"])+"";
            return strSql;
        }

        /// <summary>
        /// Same filter as EmptyHouseSchedule.SafeIds: "4,'x',5" becomes "4,5".
        /// </summary>
        private static string SafeIds(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
