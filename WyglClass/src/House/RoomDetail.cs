/*
 * Reads and writes room layout rows in the CRM_RoomDetail table, mostly by building SQL text and
 * passing it to DataSource. Save and GetRoomDetailByHouseID go through stored procedures instead.
 * Insert and Update turn a Hashtable of column names and values into one statement, and
 * Delete(long) refuses to remove a layout that CRM_RoomInfo rows still use. The GetByQuery methods
 * page results with row_number, taking a zero-based page and a SQL fragment placed after their own
 * where clause; no state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Collections;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.House
{
    public class RoomDetail
    {
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode Save(Hashtable ht, long fileId, long id)
        {
            // Packs the caller's id and the Hashtable values into the parameter list, reading each
            // key through a PublicFuction conversion helper; the current user comes from
            // SystemUsers.UserID and the fileId argument goes into @PattenGraph.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["HouseID"]));
            pl.addParameter("@BuildingArea", SqlDbType.Decimal, 18, PublicFuction.CNullToDec(ht["BuildingArea"]));
            pl.addParameter("@ChargeArea", SqlDbType.Decimal, 18, PublicFuction.CNullToDec(ht["ChargeArea"]));
            pl.addParameter("@UsefulArea", SqlDbType.Decimal, 18, PublicFuction.CNullToDec(ht["UsefulArea"]));
            pl.addParameter("@TowardID", SqlDbType.VarChar, 2, PublicFuction.CNullToStr(ht["TowardID"]));
            pl.addParameter("@RoomDetailName", SqlDbType.VarChar, 40, PublicFuction.CNullToStr(ht["RoomDetailName"]));
            pl.addParameter("@PatternID", SqlDbType.VarChar, 2, PublicFuction.CNullToStr(ht["PatternID"]));
            pl.addParameter("@PattenGraph", SqlDbType.NVarChar, 500, fileId);
            pl.addParameter("@Positions", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["Positions"]));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable retVal = new DataTable();
            if(retVal != null && retVal.Rows.Count>0)
            {
                id = PublicFuction.CNullToInt64(retVal.Rows[0][0]);
            }else
            {
                id = 0;
            }
            // Runs the procedure, which fills retVal, and returns the ReturnCode that RunProc
            // gives back.
            return DataSource.RunProc("House_House_ModifyRoomDetail", pl, retVal);
        }

        /// <summary>
        /// 插入户型
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out Int64 id)
        {
            // Builds one INSERT from all Hashtable entries. Columns and values are appended in the
            // same loop, so they stay aligned whatever order the Hashtable enumerates in. Example:
            // {HouseID: "5", Positions: ""} gives ([HouseID],[Positions]) values ('5',Null).
            IDictionaryEnumerator e = ht.GetEnumerator();

            StringBuilder sbSql=new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();

            while (e.MoveNext())
            {
                // Key names have spaces removed and closing brackets doubled so they fit inside
                // the square-bracket quoting.
                sbFields.Append("[" + PublicFuction.CStrToSqlStr(e.Key.ToString()).Replace(" ","").Replace("]", "]]") + "],");

                // Only an exact empty string becomes SQL Null; a value that is itself null would
                // throw here, since ToString is called on it.
                if (!(e.Value.ToString().Equals("")))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(e.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }

            if (sbFields.Length > 0)
            {
                sbSql.AppendLine("Insert into CRM_RoomDetail ");
                sbSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list below is
                // trimmed the same way.
                sbSql.AppendLine(sbFields.ToString().Substring(0, sbFields.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length -1));
                sbSql.AppendLine(")");
                // SCOPE_IDENTITY() makes the same batch return the identity value of the inserted
                // row, which is read below as the new id.
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt=new DataTable() ;
            ReturnCode success= DataSource.Query(sbSql.ToString(), null, dt);
           
            // Needs a non-empty Hashtable: with no entries no SQL is built, dt gets no row and
            // Rows[0] throws.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return success;
        }
        /// <summary>
        /// 更新户型
        /// </summary>
        public ReturnCode Update(Hashtable ht,long id)
        {
            StringBuilder sbSql = new StringBuilder();
            
            IDictionaryEnumerator e = ht.GetEnumerator();

            sbSql.AppendLine("Update CRM_RoomDetail Set");
            // count only records whether the first pair has been written, so every later pair is
            // preceded by a comma. Example: {A: "1", B: " "} gives [A]='1',[B]=Null.
            int count = 1;
            
            while (e.MoveNext())
            {
                if (count > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    count++;
                }
                
                sbSql.Append("[" + e.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert, a whitespace-only value also becomes Null here, and quotes are
                // doubled directly instead of through CStrToSqlStr.
                if (!e.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + e.Value.ToString().Replace("'","''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
                
            }

            string strCoum = string.Empty;

            if (sbSql.Length > 0)
            {
                // The leading space keeps the where clause apart from the last value, which was
                // appended on the same line.
                sbSql.AppendLine(" where ID=" + id);
            }

            ReturnCode success = DataSource.Execute(sbSql.ToString(), null);
            return success;

        }

        /// <summary>
        /// 删除户型
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            StringBuilder sbIds = new StringBuilder();
            // Keeps only the parts that parse as long after trimming spaces and single quotes, so
            // "'3', 12,x" becomes "3,12"; a null list is treated as empty.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    if (sbIds.Length > 0) sbIds.Append(",");
                    sbIds.Append(value);
                }
            }
            result=DataSource.Execute("Delete from CRM_RoomDetail where id in(" + sbIds.ToString() + ")", null);
            return result;
        }

        /// <summary>
        /// 删除单个
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode result = new ReturnCode();

            StringBuilder sb = new StringBuilder();
            // Counts the rooms that use this layout; any count other than 0 stops the delete.
            sb.AppendLine("select count(*) from CRM_RoomInfo WITH(NOLOCK) where RoomDetailID= " + id);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(),ds);
            if(ds.Tables[0].Rows[0][0].ToString()!="0")
            {
                // Returns code -9010 with the message and deletes nothing.
                result.Code = -9010;
                result.Summary = "已经有房产设置该户型暂时不能删除！";
                return result;
            }

            result = DataSource.Execute("Delete from CRM_RoomDetail where id =" + id, null);
            
            return result;
        }

        /// <summary>
        ///  查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Without an ordering, the highest IDs come first. orderby and condition are inserted
            // as SQL text, and condition follows the where clause, so it must start with a
            // connector such as and.
            orderby = (string.IsNullOrEmpty(orderby)) ? "A.ID desc" : orderby;
            // The session must hold UserID; single quotes are doubled before it goes into the
            // quoted literal below.
            string operatorCode = HttpContext.Current.Session["UserID"].ToString().Replace("'", "''");
            StringBuilder sb=new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*, b.ParamValueName as PatternName, c.ParamValueName as TowardName,d.HouseName");
            sb.AppendLine("     from CRM_RoomDetail a WITH(NOLOCK) ");
            sb.AppendLine("         left join System_ParamValue b WITH(NOLOCK) on b.ParamTypeID = '1017' and b.ParamValueID = a.PatternID  ");
            sb.AppendLine("         left join System_ParamValue c WITH(NOLOCK) on c.ParamTypeID = '1018' and c.ParamValueID = a.TowardID ");
            sb.AppendLine("         left join CRM_HouseInfo d WITH(NOLOCK) on a.houseID=d.ID");
            // A row is kept when it has no house (null or 0), or when the value the function
            // derives from its house's AncestorID and ID appears in the operator's
            // CRM_OperatorHouse list.
            sb.AppendLine("     where (isnull(a.houseID,0)=0 ");
            sb.AppendLine("         or  (   dbo.Get_StrArrayStrOfIndex(d.AncestorID+Convert(varchar(15),D.ID),'|',3) IN (select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode='" + operatorCode + "' )))");
            sb.AppendLine("                 " + condition + "   ");
            sb.AppendLine(") mail");
            // currentPage is zero-based: pageSize 10 and currentPage 2 select rowIndex 21 through
            // 30.
            sb.AppendLine("where mail.rowIndex between " + ((pageSize * currentPage) + 1) + " and  " + ((pageSize * (currentPage + 1))));
            sb.AppendLine("");
            // The second statement counts the same filtered rows without paging; it arrives as the
            // second table and feeds totalCount.
            sb.AppendLine("select COUNT(*) from CRM_RoomDetail a WITH(NOLOCK) ");
            sb.AppendLine("         left join System_ParamValue b WITH(NOLOCK) on b.ParamTypeID = '1017' and b.ParamValueID = a.PatternID  ");
            sb.AppendLine("         left join System_ParamValue c WITH(NOLOCK) on c.ParamTypeID = '1018' and c.ParamValueID = a.TowardID ");
            sb.AppendLine("         left join CRM_HouseInfo d WITH(NOLOCK) on a.houseID=d.ID");
            sb.AppendLine("     where (isnull(a.houseID,0)=0 ");
            sb.AppendLine("         or (    dbo.Get_StrArrayStrOfIndex(d.AncestorID+Convert(varchar(15),D.ID),'|',3) IN (select HouseID from CRM_OperatorHouse WITH(NOLOCK) where OperatorCode='" + operatorCode + "' )))");
            sb.AppendLine("                 " + condition + "   ");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = (string.IsNullOrEmpty(orderby)) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select * from ");
            sb.AppendLine("(");
            // This overload skips the joins and the operator filter, and where 1=1 lets condition
            // start with and; pair it with GetByQueryCount for the total.
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from CRM_RoomDetail a WITH(NOLOCK) ");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            sb.AppendLine("where mail.rowIndex between " + ((pageSize * currentPage) + 1) + " and  " + ((pageSize * (currentPage + 1))));
            sb.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询数量
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // Uses the same bare where 1=1 plus condition as the four-argument GetByQuery, so the
            // two agree on which rows count.
            sb.AppendLine("select COUNT(*) from CRM_RoomDetail a WITH(NOLOCK) where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // Returns zero or one row for the id, with HouseName null when the layout has no
            // matching house.
            sb.AppendLine("select a.*,d.HouseName from CRM_RoomDetail a WITH(NOLOCK) ");
            sb.AppendLine("     left join CRM_HouseInfo d WITH(NOLOCK) on a.houseID=d.ID");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 院内户型与院外户型联通调用存储过程
        /// </summary>
        public DataTable GetRoomDetailByHouseID(long houseID, int getMode)
        {
            ParameterList pl = new ParameterList();
            // Both values go to the procedure as typed parameters; what getMode selects is decided
            // inside the procedure.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@GetMode", SqlDbType.Int, 4, getMode);
            DataTable retVal = new DataTable();
            ReturnCode ret = DataSource.RunProc("Crm_GetRoomDetailByHouseID", pl, retVal);
            return retVal;
        }

        /// <summary>
        /// 查询当前户型和当前测试楼栋或楼房生成的房间
        /// </summary>
        public DataTable GetRelatedRoom(long roomDetailID, long rootHouseID)
        {
            // Finds rooms of this layout in houses whose AncestorID contains |rootHouseID|, which
            // means houses below the root; the pipes keep 12 from matching inside |112|. Rooms
            // directly in the root house itself are not included.
            string sql = "SELECT * FROM dbo.CRM_RoomInfo WITH(NOLOCK) WHERE RoomDetailID=" + roomDetailID +
                         " and HouseID IN (SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|" +
                         rootHouseID + "|%')";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询当前户型和当前测试楼栋或楼房相关层级的房间
        /// </summary>
        public DataTable GetRelatedAndSelfRoom(long roomDetailID, long rootHouseID)
        {
            // Same as GetRelatedRoom, but the OR ID= branch also takes rooms that sit directly in
            // the root house.
            string sql = "SELECT * FROM dbo.CRM_RoomInfo WITH(NOLOCK) WHERE RoomDetailID=" + roomDetailID +
                         " and HouseID IN (SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|" +
                         rootHouseID + "|%' OR ID=" + rootHouseID + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
