/*
 * Reads and writes parking schedule rows in Wygl_Tenement_ParkingSchedule through the BelleRia
 * DataSource helpers. The typed Insert and Update bind entity fields as parameters, while the
 * Hashtable overloads build the column list and quoted values straight into the SQL text. Reads go
 * through the Wygl_Tenement_ParkingSchedule_GetByQuery procedure, whose first result set holds the
 * page rows and whose second holds the total count, and ConvertEntity maps each row to an entity.
 * Deletes pass their comma-separated IDs through ToSafeIdList before the IN clause is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

//功能描述：车位计划数据库操作类。
namespace WyglClass.Tenement
{
    /// <summary>
    /// Holds no fields, so each method builds its own parameters and SQL and one instance can serve
    /// any number of calls.
    /// </summary>
    public class ParkingSchedule
    {
        #region 数据操作

        /// <summary>
        /// 添加车位计划。
        /// </summary>
        /// <param name="parkingSchedule">车位计划(传入参数)</param>
        /// <param name="id">添加成功后返回的车位计划ID</param>
        /// <returns></returns>
        public ReturnCode Insert(ParkingScheduleEntity parkingSchedule, out long id)
        {
            // Parameter sizes follow the SQL types: 4 for int, 8 for bigint and datetime, and the
            // character length for nvarchar columns.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ScheduleName", System.Data.SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear", System.Data.SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", System.Data.SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            pl.addParameter("@FinishRate", System.Data.SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pl.addParameter("@InspectByOrderID", System.Data.SqlDbType.Int, 4, parkingSchedule.InspectByOrderID);
            pl.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pl.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            pl.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            

            StringBuilder strSql = new StringBuilder();
            // IsAudit, AuditUserID and AuditDate are written as the literals 0, 0 and null, so
            // every new schedule starts unaudited whatever the entity holds; CreateDate and
            // UpdateDate are not in the column list.
            strSql.AppendLine("Insert into  Wygl_Tenement_ParkingSchedule(ScheduleName,InspectByOrderID,ScheduleYear,ScheduleDate,ScheduleUserID,HouseID,FinishRate,IsAudit,AuditUserID,AuditDate,Remark,CreateUserID,UpdateUserID)");
            strSql.AppendLine("     values(@ScheduleName,@InspectByOrderID,@ScheduleYear,@ScheduleDate,@ScheduleUserID,@HouseID,@FinishRate,0,0,null,@Remark,@CreateUserID,@UpdateUserID)");

            // The insert and SELECT SCOPE_IDENTITY() run as one batch, so the value returned is
            // the identity generated by this insert and not one from another scope.
            strSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt=new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), pl,dt);

            // When the batch returns no row, id falls back to 0, so 0 means no new ID was read; rc
            // still carries the status from Query.
            if (dt.Rows.Count>0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rc;
        }

        /// <summary>
        /// 更新车位计划。
        /// </summary>
        /// <param name="parkingSchedule">车位计划</param>
        /// <returns></returns>
        public ReturnCode Update(ParkingScheduleEntity parkingSchedule)
        {
            ParameterList pl = new ParameterList();

            // ID is used only in the WHERE clause, and CreateUserID is not bound, so the creator
            // recorded at insert stays unchanged.
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.ID);
            pl.addParameter("@ScheduleName", System.Data.SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pl.addParameter("@ScheduleYear", System.Data.SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pl.addParameter("@ScheduleDate", System.Data.SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pl.addParameter("@ScheduleUserID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pl.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            pl.addParameter("@FinishRate", System.Data.SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pl.addParameter("@InspectByOrderID", System.Data.SqlDbType.Int, 4, parkingSchedule.InspectByOrderID);
            pl.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pl.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            pl.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            

            StringBuilder strSql = new StringBuilder();
            // The audit columns are reset to 0, 0 and null on every update, so any edit clears an
            // earlier audit and the schedule must be audited again.
            strSql.AppendLine("Update Wygl_Tenement_ParkingSchedule set ScheduleName=@ScheduleName,InspectByOrderID=@InspectByOrderID,ScheduleYear=@ScheduleYear,ScheduleDate=@ScheduleDate,ScheduleUserID=@ScheduleUserID,HouseID=@HouseID,FinishRate=@FinishRate,IsAudit=0,AuditUserID=0,AuditDate=null,Remark=@Remark,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            strSql.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(strSql.ToString(), pl);

            return rc;
        }

        /// <summary>
        /// 根据传过来的Id删除车位计划(多个用逗号分开)。
        /// </summary>
        /// <param name="ids">Id参数(多个用逗号分开)</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();            
            // The ID list is reduced to its numeric parts before it is joined into the IN clause;
            // for example "3, '7',abc" becomes "3,7".
            rc= DataSource.Execute("Delete from Wygl_Tenement_ParkingSchedule where id in(" + ToSafeIdList(ids)+ ")",null);
            return rc;
        }

        /// <summary>
        /// 根据车位计划ID删除车位计划。
        /// </summary>
        /// <param name="id">车位计划ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Routes through the string overload, so a single ID takes the same filtering and
            // IN-clause path as a list.
            return Delete(id.ToString());
        }

        #region 查询

        /// <summary>
        /// 根据ID查询车位计划信息
        /// </summary>
        /// <param name="id">车位计划ID</param>
        /// <returns></returns>
        public ParkingScheduleEntity GetEntity(long id)
        {
            // Get asks for page 0 with a page size of 1, and the first row is read without a count
            // check, so the ID must match a record.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件查询出所有的车位计划信息对象，适合于分页方法。
        /// </summary>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询的sql字符串，如果没有，传入“”空字符串，注：此参数不包含where关键字</param>
        /// <param name="orderby">排序的字段,不包含order by(如：userid desc)</param>
        /// <param name="totalCount">返回查询的条件符合的条数(输出参数)</param>
        /// <returns>车位计划实体类列表</returns>
        public List<ParkingScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the procedure's second result set, while the list holds only
            // the rows of the requested page.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ParkingScheduleEntity> entityList = new List<ParkingScheduleEntity>();
            ParkingScheduleEntity entity;
            // Each row goes through ConvertEntity, which reads columns by name, so the procedure's
            // rows must carry every column it reads.
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion
        #endregion

        #region 语 句 插 入 更 新

        /// <summary>
        /// 添加车位计划
        /// </summary>
        /// <param name="ht">hashtable</param>
        /// <returns>插入的ID</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator ide = ht.GetEnumerator();
 
            StringBuilder sqlField = new StringBuilder();
            StringBuilder sqlValues = new StringBuilder();
            StringBuilder strSql = new StringBuilder();

            // Keys and values are appended in the same pass, so the n-th column name always lines
            // up with the n-th value even though Hashtable order is not defined.
            while (ide.MoveNext())
            {
                // Column names have spaces removed and closing brackets doubled before being
                // wrapped in square brackets.
                sqlField.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ","").Replace("]","]]") + "],");
                // An empty string value is written as SQL Null rather than an empty literal; for
                // Remark "x" and HouseID "" the lists become [Remark],[HouseID] and 'x',Null, in
                // enumeration order.
                if (!ide.Value.ToString().Equals(""))
                {
                    sqlValues.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    sqlValues.Append("Null,");
                }


            }

            if (sqlField.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Tenement_ParkingSchedule ");
                strSql.AppendLine("(");
                // Substring(0, Length - 1) cuts the trailing comma the loop leaves on both the
                // column list and the value list.
                strSql.AppendLine(sqlField.ToString().Substring(0, sqlField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(sqlValues.ToString().Substring(0, sqlValues.ToString().Length - 1));
                strSql.AppendLine(")");

                strSql.AppendLine("select SCOPE_IDENTITY()");
            }            

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // Here the first row is read directly, so the statement must produce a row for id to
            // be set.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return rc; 
        }

        /// <summary>
        /// 更新车位计划
        /// </summary>
        /// <param name="ht">hashtable</param>
        /// <param name="id">ID</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            strSql.AppendLine("Update Wygl_Tenement_ParkingSchedule Set");
            // ifirst works as a first-pair flag: it moves from 1 to 2 after the first pair, and
            // from then on each pair is preceded by a comma, so A "1" and B "" give
            // [A]='1',[B]=Null.
            int ifirst = 1;
            while (ide.MoveNext())
            {
                if (ifirst > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    ifirst++;
                }
                // Keys are bracketed with closing brackets doubled, the same way as in the
                // Hashtable Insert.
                strSql.Append("[" + ide.Key.ToString().Replace("]","]]") +"]=");
                // Values are trimmed only for the emptiness test, so whitespace-only values become
                // Null while other values keep their spaces; single quotes inside a value are
                // doubled.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'"+ide.Value.ToString().Replace("'","''")+"'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            // The numeric id is appended in the WHERE clause, which limits the update to that one
            // schedule row.
            if (strSql.Length > 0)
            {
                //根据ID主键更新车位计划信息
                
                    strSql.AppendLine(" where ID=" + id + "");
            }

            return DataSource.Execute(strSql.ToString(), null);
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// Maps a cycle type code to its display label after trimming, for example " 5 " gives 月;
        /// any other non-empty code gives 其它, the same as "0", and null or empty input gives 未知.
        /// </summary>
        public static string GetCycleType(string iTypeId)
        {
            if (!string.IsNullOrEmpty(iTypeId))
            {
                switch(iTypeId.Trim().ToLower())
                {
                    case "0":
                        return "其它";
                    case "1":
                        return "日";
                    case "2":
                        return "周";                        
                    case "3":
                        return "双周";
                    case "4":
                        return "半月";
                    case "5":
                        return "月";                        
                    case "6":
                        return "季";
                    case "7":
                        return "半年";                        
                    case "8":
                        return "年";
                    case "9":
                        return "双月";
                    default:
                        return "其它";
                
                }
                
            }
            return "未知";
        }

        #endregion

        #region 自定义方法

        private DataTable Get(long id)
        {
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id + "", "");
            return dt;
        }

        /// <summary>
        /// HouseName is read only when the column exists, and every other column is read by name
        /// and must be present. A database null turns into an empty string through ToString, so the
        /// matching property keeps its default; non-empty values are parsed with int, long,
        /// decimal, byte or DateTime Parse and must fit those types.
        /// </summary>
        private ParkingScheduleEntity ConvertEntity(DataRow dr)
        {
            ParkingScheduleEntity entity = new ParkingScheduleEntity();

            if(dr.Table.Columns.Contains("HouseName"))
                entity.HouseName = dr["HouseName"].ToString();

            if(dr["InspectByOrderID"].ToString()!="")
            {
                entity.InspectByOrderID=int.Parse(dr["InspectByOrderID"].ToString());
            }
            if(dr["ID"].ToString()!="")
            {
                entity.ID=long.Parse(dr["ID"].ToString());
            }
            entity.ScheduleName=dr["ScheduleName"].ToString();
            if(dr["ScheduleYear"].ToString()!="")
            {
                entity.ScheduleYear=int.Parse(dr["ScheduleYear"].ToString());
            }
            if(dr["ScheduleDate"].ToString()!="")
            {
                entity.ScheduleDate=DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if(dr["ScheduleUserID"].ToString()!="")
            {
                entity.ScheduleUserID=long.Parse(dr["ScheduleUserID"].ToString());
            }
            entity.ScheduleUserName=dr["ScheduleUserName"].ToString();
            if(dr["HouseID"].ToString()!="")
            {
                entity.HouseID=long.Parse(dr["HouseID"].ToString());
            }
            if(dr["FinishRate"].ToString()!="")
            {
                entity.FinishRate=decimal.Parse(dr["FinishRate"].ToString());
            }
            if(dr["IsAudit"].ToString()!="")
            {
                entity.IsAudit=byte.Parse(dr["IsAudit"].ToString());
            }
            if(dr["AuditUserID"].ToString()!="")
            {
                entity.AuditUserID=long.Parse(dr["AuditUserID"].ToString());
            }
            entity.AuditUserName=dr["AuditUserName"].ToString();
            if(dr["AuditDate"].ToString()!="")
            {
                entity.AuditDate=DateTime.Parse(dr["AuditDate"].ToString());
            }
            entity.Remark=dr["Remark"].ToString();
            if(dr["CreateUserID"].ToString()!="")
            {
                entity.CreateUserID=long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName=dr["CreateUserName"].ToString();
            if(dr["CreateDate"].ToString()!="")
            {
                entity.CreateDate=DateTime.Parse(dr["CreateDate"].ToString());
            }
            if(dr["UpdateUserID"].ToString()!="")
            {
                entity.UpdateUserID=long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName=dr["UpdateUserName"].ToString();
            if(dr["UpdateDate"].ToString()!="")
            {
                entity.UpdateDate=DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return entity;
        }

        /// <summary>
        /// 根据条件查询出所有的车位计划信息，适合于分页方法。
        /// </summary>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询的sql字符串，如果没有，传入“”空字符串，注：此参数不包含where关键字</param>
        /// <param name="orderby">排序的字段,不包含order by(如：userid desc)</param>
        /// <param name="totalCount">返回查询的条件符合的条数(输出参数)</param>
        /// <returns>车位计划DataTable表</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            #region 存储过程调用

            ParameterList parameterList = new ParameterList();
            // currentPage is sent as @PageIndex, and Get passes 0 for its single-row lookup.
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The code reads two result sets from the procedure: the page rows in table 0 and the
            // total count in the first cell of table 1.
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingSchedule_GetByQuery", parameterList, ds);
            #endregion

            //取总条数
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            
            return ds.Tables[0];
        }

        /// <summary>
        /// 查出结果集(自定义)
        /// </summary>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询的sql字符串，如果没有，传入“”空字符串，注：此参数不包含where关键字</param>
        /// <param name="orderby">排序的字段,不包含order by(如：userid desc)</param>
        /// <returns>返回结果集</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the count for callers that only need the rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 根据表的自定义查询条件返回符合条件的条数(自定义方法)
        /// </summary>
        /// <param name="condition">查询的sql字符串，如果没有，传入“”空字符串，注：此参数不包含where关键字</param>
        /// <returns>符合条件的条数</returns>        
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
                
            DataSet ds = new DataSet();
            // Runs the separate count procedure with the same condition text and reads the count
            // from the first cell of its first result set.
            ReturnCode rc=DataSource.RunProc("Wygl_Tenement_ParkingSchedule_GetByQueryCount", pl, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 只保留逗号分隔的数字ID
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Null or empty input is returned as given. Otherwise each comma-separated part is
            // trimmed of spaces and single quotes and kept only if it parses as a long, then
            // rewritten from the parsed value; " 12 ,'5',x" gives "12,5", and input with no
            // numeric parts gives an empty string.
            if (string.IsNullOrEmpty(ids))
                return ids;

            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list.ToArray());
        }
        #endregion
        
    }
}
