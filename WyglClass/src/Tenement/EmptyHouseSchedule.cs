/*
 * Persists empty-house schedule records in the Wygl_Tenement_EmptyHouseSchedule table through the
 * BelleRia DataSource. Records are written either from a typed EmptyHouseScheduleEntity with bound
 * parameters or from a Hashtable of column/value pairs turned into SQL text. Reads go through the
 * stored procedure Wygl_Tenement_EmptyHouseSchedule_GetByQuery, which returns a page of rows plus
 * a total count, and ConvertEntity maps each row to an entity. The typed Insert and Update both
 * write the audit columns as cleared values, so saving through them leaves the record unaudited.
 * Deletes take a comma-separated id list that SafeIds reduces to parsed integers before it goes
 * into the statement.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Holds no fields; each method builds its own parameters and SQL and calls the static
    /// DataSource, so nothing carries over between calls on one instance.
    /// </summary>
    public class EmptyHouseSchedule
    {
        /// <summary>
        /// Binds the entity's columns as typed parameters and sends the insert and SELECT
        /// SCOPE_IDENTITY() as one batch, so the new row's identity comes back as the single cell
        /// of dt. If dt has no row, id is 0 while the DataSource ReturnCode is still returned, so
        /// callers need to check both.
        /// </summary>
        public ReturnCode Insert(EmptyHouseScheduleEntity EmptyHouseSchedule, out long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, EmptyHouseSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear",SqlDbType.Int, 4, EmptyHouseSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate",SqlDbType.DateTime, 8, EmptyHouseSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID",SqlDbType.BigInt, 8, EmptyHouseSchedule.ScheduleUserID);
            pl.addParameter("@HouseID",SqlDbType.BigInt, 8, EmptyHouseSchedule.HouseID);
            pl.addParameter("@FinishRate",SqlDbType.Decimal, 5, EmptyHouseSchedule.FinishRate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, EmptyHouseSchedule.Remark);
            pl.addParameter("@CreateUserID",SqlDbType.BigInt, 8, EmptyHouseSchedule.CreateUserID);
            pl.addParameter("@UpdateUserID",SqlDbType.BigInt, 8, EmptyHouseSchedule.UpdateUserID);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Wygl_Tenement_EmptyHouseSchedule(ScheduleName,ScheduleYear,ScheduleDate,ScheduleUserID,HouseID,FinishRate,IsAudit,AuditUserID,AuditDate,Remark,CreateUserID,UpdateUserID)" );
            // IsAudit, AuditUserID and AuditDate are written as the literals 0, 0 and null instead
            // of entity values, so a new schedule starts unaudited. CreateDate and UpdateDate are
            // not listed, which leaves them to whatever the table supplies.
            sbSql.AppendLine("     values(@ScheduleName,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@HouseID,@FinishRate,0,0,null,@Remark,@CreateUserID,@UpdateUserID)");
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt=new DataTable();
            ReturnCode result = DataSource.Query(sbSql.ToString(), pl,dt);
            if (dt.Rows.Count > 0)
            {
                // SCOPE_IDENTITY() returns a numeric value, so CNullToInt64 converts it to long.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// Overwrites every editable column of the row with the given ID and resets IsAudit,
        /// AuditUserID and AuditDate, so editing an audited schedule makes it unaudited again.
        /// CreateUserID is left as stored, and an ID that matches no row updates nothing.
        /// </summary>
        public ReturnCode Update(EmptyHouseScheduleEntity EmptyHouseSchedule)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@ID",SqlDbType.BigInt, 8, EmptyHouseSchedule.ID);
            pl.addParameter("@ScheduleName",SqlDbType.NVarChar, 100, EmptyHouseSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear",SqlDbType.Int, 4, EmptyHouseSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate",SqlDbType.DateTime, 8, EmptyHouseSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID",SqlDbType.BigInt, 8, EmptyHouseSchedule.ScheduleUserID);
            pl.addParameter("@HouseID",SqlDbType.BigInt, 8, EmptyHouseSchedule.HouseID);
            pl.addParameter("@FinishRate",SqlDbType.Decimal, 5, EmptyHouseSchedule.FinishRate);
            pl.addParameter("@Remark",SqlDbType.NVarChar, 500, EmptyHouseSchedule.Remark);
            pl.addParameter("@UpdateUserID",SqlDbType.BigInt, 8, EmptyHouseSchedule.UpdateUserID);

            // UpdateDate comes from the entity rather than the server clock, so the caller must
            // set it before calling.
            pl.addParameter("@UpdateDate",SqlDbType.DateTime, 8, EmptyHouseSchedule.UpdateDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Wygl_Tenement_EmptyHouseSchedule set ScheduleName=@ScheduleName,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,HouseID=@HouseID,FinishRate=@FinishRate,IsAudit=0,AuditUserID=0,AuditDate=null,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sbSql.AppendLine("where ID=@ID");
            ReturnCode result = DataSource.Execute(sbSql.ToString(), pl);
            return result;
        }

        /// <summary>
        /// SafeIds filters the list first, so "3,'7', x,9" becomes "3,7,9". Callers need at least
        /// one numeric id, because with none the statement ends in an empty in() that SQL Server
        /// rejects.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            result = DataSource.Execute("Delete from Wygl_Tenement_EmptyHouseSchedule where id in(" + SafeIds(ids) + ")", null);
            return result;
        }

        public ReturnCode Delete(long id)
        {
            // A single id goes through the same text path and SafeIds filtering as a list.
            return Delete(id.ToString());
        }

        /// <summary>
        /// Reads the row through the paged stored procedure with page size 1 and takes Rows[0]. An
        /// id with no row leaves the table empty and Rows[0] throws IndexOutOfRangeException, so
        /// the id must exist.
        /// </summary>
        public EmptyHouseScheduleEntity GetEntity(long id)
        {

            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// condition and orderby go to the stored procedure as text. totalCount is the first cell
        /// of the procedure's second result set, separate from the rows in this page, and rows are
        /// mapped in the order the procedure returns them.
        /// </summary>
        public List<EmptyHouseScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EmptyHouseScheduleEntity> list = new List<EmptyHouseScheduleEntity>();
            EmptyHouseScheduleEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Each Hashtable key becomes a bracket-quoted column and each value a quoted literal, and
        /// a value whose ToString() is empty is written as Null. Hashtable order is arbitrary, but
        /// keys and values are appended in the same pass, so column and value positions always line
        /// up.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator en = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strFileds = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (en.MoveNext())
            {
                // The key passes through CStrToSqlStr, then loses all spaces, then QuoteColumn
                // brackets it, so spaces in a key never reach the column name.
                strFileds.Append(QuoteColumn(PublicFuction.CStrToSqlStr(en.Key.ToString()).Replace(" ", "")) + ",");
                // Values must not be null, since ToString() is called on each; an empty string is
                // how a caller writes Null.
                if (!en.Value.ToString().Equals(""))
                {
                    // Numbers and dates are sent as quoted strings too, so SQL Server converts
                    // them to the column type implicitly.
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            // The Hashtable needs at least one entry: with none, strSql stays empty, dt gets no
            // row, and Rows[0] below throws.
            if (strFileds.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Tenement_EmptyHouseSchedule ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop; the value list is trimmed
                // the same way.
                strSql.AppendLine(strFileds.ToString().Substring(0, strFileds.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(strSql.ToString(), null, dt);

            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return result;
        }

        /// <summary>
        /// Builds "Update ... Set [k1]='v1',[k2]=Null where ID=&lt;id&gt;" from the Hashtable.
        /// Unlike the Hashtable Insert, keys keep their spaces and skip CStrToSqlStr, and a
        /// whitespace-only value also counts as empty and is written as Null. Audit columns change
        /// only if the Hashtable names them.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {

            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator en = ht.GetEnumerator();

            strSql.AppendLine("Update Wygl_Tenement_EmptyHouseSchedule Set");
            // i only marks the first entry: it becomes 2 there, so every later entry gets a
            // leading comma. Two entries A=1 and B=2 give [A]='1',[B]='2'.
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append(QuoteColumn(en.Key.ToString()) + "=");
                if (!en.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so the value it's is written as 'it''s'.
                    strSql.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }

            }
            string strCondition = string.Empty;
            // strSql already holds the Update header here, so this test always passes and the
            // where clause is always added.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id + "");
            }
            ReturnCode result = DataSource.Execute(strSql.ToString(), null);
            return result;
        }

        #region 私有方法

        /// <summary>
        /// 得到周期类型
        /// </summary>
        /// <param name="iTypeId"></param>
        /// <returns></returns>
        public static string GetCycleType(string iTypeId)
        {
            // Null or empty input returns "未知". Any other code outside "0" to "8", whitespace-only
            // input included, falls to default and gets the same label as "0".
            if (!string.IsNullOrEmpty(iTypeId))
            {
                // Trim lets " 3 " match case "3"; ToLower does not change digit codes.
                switch (iTypeId.Trim().ToLower())
                {
                    case "0": //其它
                        return "其它";
                    case "1"://日
                        return "日巡检";
                    case "2"://周
                        return "周巡检";
                    case "3"://双周
                        return "双周巡检";
                    case "4"://半月
                        return "半月巡检";
                    case "5": //月
                        return "月巡检";
                    case "6": //季
                        return "季巡检";
                    case "7"://半年
                        return "半年巡查";
                    case "8"://年
                        return "年巡检";
                    default:
                        return "其它";

                }
            }
            return "未知";
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each token, and keeps only tokens
        /// that parse as long, written back with long.ToString(). For example, " 12 ,'5',abc,,007"
        /// gives "12,5,7". Null input is treated as empty and gives an empty string, and a token
        /// too large for long is dropped.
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

        /// <summary>
        /// Brackets the name and doubles any ']' inside it, so a]b becomes [a]]b], the SQL Server
        /// delimited form.
        /// </summary>
        private static string QuoteColumn(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        #region 得到一个对象实体

        private DataTable Get(long id)
        {
            // For id 42 the condition text is " and A.ID=42", with page index 0 and page size 1.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id + "", "");
            return dt;
        }

        /// <summary>
        /// Only HouseName is optional. Every other column read here, including joined ones such as
        /// ScheduleUserName and AuditUserName, must be in the result or dr[...] throws
        /// ArgumentException. A null cell gives "" from ToString() and is skipped, so that property
        /// keeps the value the entity started with.
        /// </summary>
        private EmptyHouseScheduleEntity ConvertEntity(DataRow dr)
        {
            EmptyHouseScheduleEntity entity = new EmptyHouseScheduleEntity();
            if (dr.Table.Columns.Contains("HouseName"))
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            entity.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                entity.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                // The cell's ToString() text and DateTime.Parse both use the current culture, so
                // the round trip relies on them matching.
                entity.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                entity.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            }
            entity.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FinishRate"].ToString() != "")
            {
                entity.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            }
            if (dr["IsAudit"].ToString() != "")
            {
                // Byte.Parse accepts only 0 to 255, so IsAudit must stay in that range.
                entity.IsAudit = Byte.Parse(dr["IsAudit"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                entity.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            entity.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                entity.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            entity.Remark =dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return entity;
        }

        #endregion 得到一个对象实体

        #region 分页查询

        /// <summary>
        /// Expects two result sets from the procedure: table 0 is the page of rows, and the first
        /// cell of table 1 is the total count. If either is missing, indexing Tables or Rows
        /// throws.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode result = BelleRia.DataSource.RunProc("Wygl_Tenement_EmptyHouseSchedule_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// For callers that only want rows; the count is still fetched and then discarded.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// Uses a separate count-only procedure whose single value is the first cell of table 0.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode result = BelleRia.DataSource.RunProc("Wygl_Tenement_EmptyHouseSchedule_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion 分页查询

        #endregion 私有方法

    }
}
