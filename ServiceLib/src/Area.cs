/*
 * Manages service areas kept in SR_Service_Area through the shared DataSource helper: listing,
 * lookup by ID, insert, update and delete, plus filling web list controls. Lists are ordered by
 * OrderNO. The list-control fillers put a placeholder item with value "0" first, so a zero
 * selection means no area. The two house-based lookups share one query that finds areas bound to a
 * house directly or to any house above it in the AncestorID path, and they fall back to every area
 * when nothing is bound. Delete also resets SR_Services.AreaID to 0 for the removed area.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using BelleRia.Base;
using BelleRia;

namespace ServiceLib
{
    /// <summary>
    /// 描述:服务中心-服务片区管理
    /// </summary>
    public class Area
    {
        #region 常用操作语句

        /// <summary>
        /// 描述:查询列表
        /// </summary>
        public DataTable Query()
        {
            // The left joins keep areas whose UserID or CreateUserID has no matching user, and
            // UserName, Account or CreateUserName are then DBNull for that row.
            string strSql = @"select a.* ,u.UserName ,u.Account,u2.UserName as CreateUserName 
from SR_Service_Area a  WITH(NOLOCK) 
Left Join System_Users u  WITH(NOLOCK) on a.UserID = u.UserID 
Left Join System_Users u2  WITH(NOLOCK) on a.CreateUserID = u2.UserID 
order by a.OrderNO 
";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 描述:删除对象
        /// <param name="id"></param>
        /// </summary>
        /// 
        public ReturnCode Delete(int id)
        {
            // The delete and the AreaID reset run in one transaction, so services never keep the
            // ID of a removed area. @@error reflects only the statement just before it, so each
            // statement is checked right after it runs.
            string strSql = "begin transaction ";
            strSql += " delete SR_Service_Area where ID=@ID";
            strSql += " if @@error != 0 begin rollback tran return end";
            strSql += " update SR_Services set AreaID=0 where AreaID=@ID ";
            strSql += " if @@error != 0 rollback tran";
            strSql += " else commit transaction";
            ParameterList p = new ParameterList();
            // The int id is sent as BigInt, and the same @ID feeds both the delete and the AreaID
            // reset.
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            return DataSource.Execute(strSql, p);
        }


        /// <summary>
        /// 描述:查询对象
        /// <param name="id"></param>
        /// </summary>
        public DataTable Query(Int64 id)
        {
            // Unlike the list query, this one does not join the creator, so the row has no
            // CreateUserName column; an unknown id gives an empty table.
            string strSql = @"select a.* ,u.UserName,u.Account 
from SR_Service_Area a  WITH(NOLOCK) 
Left Join System_Users u  WITH(NOLOCK) on a.UserID = u.UserID 
where a.ID=@ID order by a.OrderNO 
";
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
            DataSource.Query(strSql, p, dt);
            return dt;
        }


        /// <summary>
        /// 描述:修改对象
        /// <param name="ht"></param>
        /// </summary>
        public ReturnCode Edit(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            ReturnCode rt = null;
            sb.Append("Update SR_Service_Area Set ");
            // Without an "ID" key nothing is executed and a new, empty ReturnCode is returned.
            if (ht["ID"] != null)
            {
                int id = Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's Hashtable so it is not written as a column; the
                // caller's table no longer holds it after the call.
                ht.Remove("ID");
                IDictionaryEnumerator DictEnum = ht.GetEnumerator();
                while (DictEnum.MoveNext())
                {
                    sb.Append("\n [");
                    sb.Append(DictEnum.Key.ToString() + "]=");
                    // Every other key becomes a bracketed column name, and its value becomes a
                    // quoted literal with single quotes doubled; for example {ID=3,
                    // AreaName="O'K"} gives "[AreaName]='O''K'," and then, after the trim below, "
                    // where ID=3" is appended.
                    sb.Append("'" + DictEnum.Value.ToString().Replace("'", "''") + "',");
                }

                if (sb.Length > 0)
                {
                    // The buffer always holds the "Update ... Set " prefix, so this always drops
                    // the last character, which after at least one column is the trailing comma.
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(" where ID=");
                sb.Append(id);
                rt = DataSource.Execute(sb.ToString(), null);
            }
            else
            {
                rt = new ReturnCode();
            }
            return rt;
        }


        /// <summary>
        /// 描述:添加对象
        /// <param name="ht"></param>
        /// </summary>
        public ReturnCode Add(Hashtable ht)
        {

            string strSql = @"insert into SR_Service_Area(AreaName,OrderNO,UserID,CreateUserID)values(@AreaName,@OrderNO,@UserID,@CreateUserID)";
            // AreaName must be present because ToString is called on it directly; a missing
            // OrderNO converts to 0.
            string AreaName = ht["AreaName"].ToString();
            int OrderNO = Convert.ToInt32(ht["OrderNO"]);
            // A missing or empty UserID is stored as 0 instead of failing the conversion.
            int UserID = (ht["UserID"] != null && !ht["UserID"].ToString().Equals("")) ? Convert.ToInt32(ht["UserID"]) : 0;
            ParameterList p = new ParameterList();
            p.addParameter("@AreaName", System.Data.SqlDbType.NVarChar, 128, AreaName);
            p.addParameter("@OrderNO", System.Data.SqlDbType.Int, 0, OrderNO);
            p.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            // The creator comes from BelleRia.Ado.SystemUsers.UserID, not from ht.
            p.addParameter("@CreateUserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            return DataSource.Execute(strSql, p);
        }

        /// <summary>
        ///  描述:片区下拉框绑定
        /// </summary>
        public void AreaSelect(ListControl ddlTmp)
        {
            string strSql = @"select * from SR_Service_Area  order by OrderNO ";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            ddlTmp.Items.Clear();
            // The placeholder is added even when the table is empty, so the control always has at
            // least one item.
            ddlTmp.Items.Add(new ListItem("-请选择片区-", "0"));
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["AreaName"].ToString(), dt.Rows[i]["ID"].ToString()));
                }
            }
        }

        /// <summary>
        /// 描述:根据住户id绑定下拉选属于该住户的片区
        /// <param name="ddlTmp"></param>
        /// <param name="HouseID"></param>
        /// </summary>
         public void AreaSelectByHouseID(ListControl ddlTmp,string HouseID)
        {
            long houseId;
            // A HouseID that does not parse leaves houseId at 0, and the query still runs with
            // that value.
            long.TryParse(HouseID, out houseId);
            // The first union branch takes areas bound to this house. The second takes areas bound
            // to an ancestor and matches when the house's AncestorID starts with the binding's
            // AncestorID, then its HouseID, then '|'; for a binding with AncestorID '1|5|' and
            // HouseID 12 the pattern is '1|5|12|%'. UNION removes duplicate OperatorCode values
            // before the join.
            string strSql = "select a.* from SR_Service_Area  as a  WITH(NOLOCK) inner join   " +
                            "(select OperatorCode from SR_Service_AreaHouse c  WITH(NOLOCK) where  c.HouseID = @HouseID     union   select   c.OperatorCode   from  CRM_HouseInfo X WITH(NOLOCK) , SR_Service_AreaHouse C WITH(NOLOCK)      where  x.AncestorID like Convert(varchar,C.AncestorID)+Convert(varchar,C.HouseID)+'|%' and X.ID = @HouseID ) b  " +
                            "on a.ID=b.OperatorCode order by  a.OrderNO ";
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, p, dt);
            ddlTmp.Items.Clear();
            // With no bound area the control is refilled with every area, so the user still has
            // choices.
            if (dt != null && dt.Rows.Count > 0)
            {
                ddlTmp.Items.Add(new ListItem("-请选择片区-", "0"));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["AreaName"].ToString(), dt.Rows[i]["ID"].ToString()));
                }
            }
            else
            {
                strSql = @"select * from SR_Service_Area   WITH(NOLOCK) order by OrderNO ";
                dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                ddlTmp.Items.Add(new ListItem("-请选择片区-", "0"));
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ddlTmp.Items.Add(new ListItem(dt.Rows[i]["AreaName"].ToString(), dt.Rows[i]["ID"].ToString()));
                }
            }
         }


        /// <summary>
        /// 获取房屋对应片区数据集
        /// </summary>
        /// <param name="HouseID"></param>
         public DataTable AreaSelectByHouseID(string HouseID)
        {
            long houseId;
            long.TryParse(HouseID, out houseId);
            // Same lookup as the list-control overload, but the rows are returned instead of
            // bound.
            string strSql = "select a.* from SR_Service_Area  as a  WITH(NOLOCK) inner join   " +
                            "(select OperatorCode from SR_Service_AreaHouse c WITH(NOLOCK)  where  c.HouseID = @HouseID     union   select   c.OperatorCode   from  CRM_HouseInfo X WITH(NOLOCK) , SR_Service_AreaHouse C  WITH(NOLOCK)     where  x.AncestorID like Convert(varchar,C.AncestorID)+Convert(varchar,C.HouseID)+'|%' and X.ID = @HouseID ) b  " +
                            "on a.ID=b.OperatorCode order by  a.OrderNO ";
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, houseId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, p, dt);
            if(dt!=null)
            {
                // An empty result is replaced by all areas in OrderNO order; both queries select
                // only SR_Service_Area columns, so callers get the same columns either way.
                if (dt.Rows.Count == 0)
                {
                    strSql = @"select * from SR_Service_Area  WITH(NOLOCK)  order by OrderNO ";
                    dt = new DataTable();
                    DataSource.Query(strSql, null, dt);
                }
            }
            return dt;
        }
        #endregion
    }
}
