/*
 * Reads and writes rows of the Wygl_PDA_InspectWarnUser table, where each row pairs a project
 * house with up to five user ids, each with a day count. Writes go one of three ways:
 * parameterized SQL built from an InspectWarnUserEntity, SQL text built from a Hashtable of column
 * names and values, or the Wygl_PDA_InspectWarnUser_Save procedure. Reads go through Get or the
 * paged GetByQuery procedure, and ConvertEntity maps each DataRow back into an entity. Every
 * database call goes through the shared BelleRia DataSource, and results come back as ReturnCode
 * values. The class holds no fields, so each call stands alone.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Keeps no state between calls; each method builds its own ParameterList or SQL text and runs
    /// it at once through DataSource.
    /// </summary>
    public class InspectWarnUser
    {
        #region 表插入

        /// <summary>
        /// 新增信息
        /// </summary>
        /// <param name="inspectWarnUser">InspectWarnUserEntity实体</param>
        /// <param name="id">新增记录的ID</param>
        public ReturnCode Insert(InspectWarnUserEntity inspectWarnUser, out Int64 id)
        {
            //创建参数化的SQL
            ParameterList paramList = new ParameterList();

            //为SQL命令添加参数及参数值
            paramList.addParameter("@ProjHouseID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjHouseID);
            // Parameters are added in the same order as the column list below; user ids are BigInt
            // with size 8 and day counts are Int with size 4.
            paramList.addParameter("@ProjUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjUserID);
            paramList.addParameter("@ProjDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ProjDays);
            paramList.addParameter("@BranchUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.BranchUserID);
            paramList.addParameter("@BranchDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.BranchDays);
            paramList.addParameter("@ViceUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ViceUserID);
            paramList.addParameter("@ViceDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ViceDays);
            paramList.addParameter("@ManagerUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ManagerUserID);
            paramList.addParameter("@ManagerDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ManagerDays);
            paramList.addParameter("@ChairmanUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ChairmanUserID);
            paramList.addParameter("@ChairmanDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ChairmanDays);
            paramList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.CreateUserID);
            paramList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.UpdateUserID);
            // CreateDate and UpdateDate come from the entity as they are, so the caller must fill
            // them before inserting.
            paramList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, inspectWarnUser.CreateDate);
            paramList.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, inspectWarnUser.UpdateDate);


            //定义SQL命令语句字符串
            System.Text.StringBuilder sqltxt = new System.Text.StringBuilder();
            // ID is not in the column list; the database assigns it, and SCOPE_IDENTITY in the
            // same batch returns that new value.
            sqltxt.AppendLine("Insert into  Wygl_PDA_InspectWarnUser(ProjHouseID,ProjUserID,ProjDays,BranchUserID,BranchDays,ViceUserID,ViceDays,ManagerUserID,ManagerDays,ChairmanUserID,ChairmanDays,CreateUserID,UpdateUserID,CreateDate,UpdateDate)");
            sqltxt.AppendLine("     values(@ProjHouseID,@ProjUserID,@ProjDays,@BranchUserID,@BranchDays,@ViceUserID,@ViceDays,@ManagerUserID,@ManagerDays,@ChairmanUserID,@ChairmanDays,@CreateUserID,@UpdateUserID,@CreateDate,@UpdateDate)");
            // The new identity comes back as a one-row, one-column result, so Query with a
            // DataTable is used here rather than Execute.
            sqltxt.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode WorkReturn = DataSource.Query(sqltxt.ToString(), paramList, dt);
            // When the batch returns no row, for example because the insert failed, id falls back
            // to 0; the caller should check WorkReturn as well as id.
            if (dt.Rows.Count > 0)
            {
                // CNullToInt64 turns the identity value into Int64, so a new identity of 42 gives
                // id = 42.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else {
                id = 0;
            }
            return WorkReturn;
        }
        #endregion

        #region 表更新
        /// <summary>
        /// 更新信息
        /// </summary>
        /// <param name="inspectWarnUser">InspectWarnUserEntity实体</param>
        public ReturnCode Update(InspectWarnUserEntity inspectWarnUser)
        {
            //创建参数化的SQL
            ParameterList paramList = new ParameterList();

            //为SQL命令添加参数及参数值
            paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ID);
            paramList.addParameter("@ProjHouseID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjHouseID);
            paramList.addParameter("@ProjUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjUserID);
            paramList.addParameter("@ProjDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ProjDays);
            paramList.addParameter("@BranchUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.BranchUserID);
            paramList.addParameter("@BranchDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.BranchDays);
            paramList.addParameter("@ViceUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ViceUserID);
            paramList.addParameter("@ViceDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ViceDays);
            paramList.addParameter("@ManagerUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ManagerUserID);
            paramList.addParameter("@ManagerDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ManagerDays);
            paramList.addParameter("@ChairmanUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ChairmanUserID);
            paramList.addParameter("@ChairmanDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ChairmanDays);
            // Create and update fields are also written, so a caller that only loaded part of an
            // entity will overwrite CreateUserID and CreateDate with whatever the entity holds,
            // default values included.
            paramList.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.CreateUserID);
            paramList.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.UpdateUserID);
            paramList.addParameter("@CreateDate", System.Data.SqlDbType.DateTime, 8, inspectWarnUser.CreateDate);
            paramList.addParameter("@UpdateDate", System.Data.SqlDbType.DateTime, 8, inspectWarnUser.UpdateDate);

            //定义SQL命令语句字符串
            StringBuilder sqltxt = new StringBuilder();
            // The SET list names every column, so this update replaces the whole row rather than
            // only the changed fields.
            sqltxt.AppendLine("Update Wygl_PDA_InspectWarnUser set ProjHouseID=@ProjHouseID,ProjUserID=@ProjUserID,ProjDays=@ProjDays,BranchUserID=@BranchUserID,BranchDays=@BranchDays,ViceUserID=@ViceUserID,ViceDays=@ViceDays,ManagerUserID=@ManagerUserID,ManagerDays=@ManagerDays,ChairmanUserID=@ChairmanUserID,ChairmanDays=@ChairmanDays,CreateUserID=@CreateUserID,UpdateUserID=@UpdateUserID,CreateDate=@CreateDate,UpdateDate=@UpdateDate");
            sqltxt.AppendLine("where ID=@ID");

            //执行语句
            ReturnCode WorkReturn = BelleRia.DataSource.Execute(sqltxt.ToString(), paramList);
            return WorkReturn;
        }

        /// <summary>
        /// 保存(存储过程)
        /// </summary>
        /// <param name="inspectWarnUser">信息实体</param>
        public ReturnCode Save(InspectWarnUserEntity inspectWarnUser)
        {
            // Save hands the work to the Wygl_PDA_InspectWarnUser_Save stored procedure instead of
            // building SQL text, so the procedure decides what happens for a given ID.
            ParameterList paramList = new ParameterList();

            // @ErrMsg must stay the first parameter added, because the error branch below reads it
            // back by index 0.
            paramList.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 80);
            paramList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ID);
            paramList.addParameter("@ProjHouseID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjHouseID);
            paramList.addParameter("@ProjUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ProjUserID);
            paramList.addParameter("@ProjDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ProjDays);
            paramList.addParameter("@BranchUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.BranchUserID);
            paramList.addParameter("@BranchDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.BranchDays);
            paramList.addParameter("@ViceUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ViceUserID);
            paramList.addParameter("@ViceDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ViceDays);
            paramList.addParameter("@ManagerUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ManagerUserID);
            paramList.addParameter("@ManagerDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ManagerDays);
            paramList.addParameter("@ChairmanUserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.ChairmanUserID);
            paramList.addParameter("@ChairmanDays", System.Data.SqlDbType.Int, 4, inspectWarnUser.ChairmanDays);
            // Only UpdateUserID is sent, under the name @UserID; create and update dates and
            // CreateUserID are not passed to the procedure.
            paramList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, inspectWarnUser.UpdateUserID);

            ReturnCode WorkReturn = BelleRia.DataSource.RunProc("Wygl_PDA_InspectWarnUser_Save", paramList);
            // Return codes at or below -9010 are treated as procedure errors; for those, the text
            // left in @ErrMsg replaces Summary. For example, Code -9011 takes its Summary from
            // @ErrMsg, while Code -9009 keeps whatever Summary DataSource set.
            if (WorkReturn.Code <= -9010)
            {
                WorkReturn.Summary = paramList.getParameter(0).Value.ToString();
            }
            return WorkReturn;
        }

        #endregion

        #region 表删除
        /// <summary>
        ///删除信息
        /// </summary>
        /// <param name="ids">列表id集</param>
        public ReturnCode Delete(string ids)
        {
            // This initial ReturnCode is replaced by the result of Execute below.
            ReturnCode WorkReturn = new ReturnCode();

            // idList collects only values that parse as long, joined by commas, so the delete
            // statement only ever receives digits, minus signs and commas from this input.
            StringBuilder idList = new StringBuilder();
            if (ids != null)
            {
                // Input such as "1, '2',x" splits into "1", " '2'" and "x"; after the checks below
                // this yields "1,2".
                foreach (string part in ids.Split(','))
                {
                    long value;
                    // Spaces are trimmed first and then single quotes, so quoted ids like '7' are
                    // accepted; parts that still fail to parse, such as "x" or "", are skipped.
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        // A comma is added only between kept values, so skipped parts never leave
                        // stray or doubled commas.
                        if (idList.Length > 0)
                        {
                            idList.Append(",");
                        }
                        idList.Append(value);
                    }
                }
            }

            // A null ids argument, or one with no valid numbers, leaves idList empty, so the IN
            // list is empty.
            WorkReturn = DataSource.Execute("Delete from Wygl_PDA_InspectWarnUser where id in(" + idList.ToString() + ")", null);

            return WorkReturn;
        }


        /// <summary>
        ///删除信息
        /// </summary>
        /// <param name="id">列表id</param>
        public ReturnCode Delete(Int64 id)
        {
            // Reuses the string overload: the single id becomes a one-item list such as "15".
            return Delete(id.ToString());
        }
        #endregion
        #region 查询方法
        /// <summary>
        /// 获取一个信息实体
        /// </summary>
        /// <param name="id"></param>
        public InspectWarnUserEntity GetEntity(Int64 id)
        {
            // Get returns at most the rows matching a.Id; only the first row is mapped.
            DataTable dt = Get(id);
            // A missing record gives null rather than an empty entity, so callers must check for
            // null.
            if (dt.Rows.Count == 0) return null;
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 获取流程的实体集合
        /// </summary>
        public List<InspectWarnUserEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is filled by GetByQuery from the procedure's second result table and is
            // passed straight out to the caller.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<InspectWarnUserEntity> BankInfoEntityList = new List<InspectWarnUserEntity>();
            InspectWarnUserEntity managersummaryEntity;
            // Rows keep the order the procedure returns them in; each row is mapped on its own by
            // ConvertEntity.
            foreach (DataRow dr in dt.Rows)
            {
                managersummaryEntity = ConvertEntity(dr);
                BankInfoEntityList.Add(managersummaryEntity);
            }
            return BankInfoEntityList;
        }
        #endregion
         #region 将HASHTABLE各字段内容插入数据库
        /// <summary>
        /// 将HASHTABLE各字段内容插入数据库
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>

        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Keys and values are read in one pass, so each column name and its value land at the
            // same position in the column list and the values list, even though Hashtable
            // enumeration order is not fixed.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            System.Text.StringBuilder strsql = new System.Text.StringBuilder();
            System.Text.StringBuilder field = new System.Text.StringBuilder();
            System.Text.StringBuilder fieldValue = new System.Text.StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Each key is run through CStrToSqlStr, has its spaces removed and has "]"
                // doubled, then is wrapped in brackets and followed by a comma; for example, key
                // "Proj Days" becomes [ProjDays],.
                field.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes SQL Null; a value of "  " is written as a
                // quoted string, unlike in the Hashtable Update below, which trims first.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    // Values are sent as quoted text, so SQL Server converts them to each column's
                    // type; "3" for ProjDays becomes '3' and is stored as the number 3.
                    fieldValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    fieldValue.Append("Null,");
                }
            }
            // With an empty Hashtable, no statement text is built at all.
            if (field.Length > 0)
            {
                strsql.AppendLine("Insert into Wygl_PDA_InspectWarnUser ");
                strsql.AppendLine("(");
                // Substring drops the trailing comma added after the last column; the same is done
                // for the values on the next block.
                strsql.AppendLine(field.ToString().Substring(0, field.ToString().Length - 1));
                strsql.AppendLine(")");
                strsql.AppendLine("values");
                strsql.AppendLine("(");
                strsql.AppendLine(fieldValue.ToString().Substring(0, fieldValue.ToString().Length - 1));
                strsql.AppendLine(")");
                // As in the entity Insert, the new identity is read back in the same batch.
                strsql.AppendLine("select SCOPE_IDENTITY()");
               
            }
            DataTable dt = new DataTable();
            ReturnCode WorkReturn = DataSource.Query(strsql.ToString(), null, dt);
            // id is 0 whenever the result table has no rows, just as in the entity Insert.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return WorkReturn;
        }
        #endregion

        #region 根据HASHTABLE为表更新各字段内容
        /// <summary>
        /// 根据HASHTABLE为表更新各字段内容
        /// </summary>
		/// <param name="ht"></param>
        /// <param name="id"></param>
        public ReturnCode Update(System.Collections.Hashtable ht, Int64 id)
        {
            StringBuilder strsql = new StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strsql.AppendLine("Update Wygl_PDA_InspectWarnUser Set");
            // saveFlag starts at 1 and becomes 2 after the first column, so a comma is written
            // before every column except the first.
            int saveFlag = 1;
            while (myEnumerator.MoveNext())
            {
                if (saveFlag > 1)
                {
                    strsql.Append(",");
                }
                else
                {
                    saveFlag++;
                }
                // Keys here only have "]" doubled inside the brackets; unlike Insert, spaces are
                // not removed and CStrToSqlStr is not applied.
                strsql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for the empty check: "  " becomes Null, while "a " is
                // written untrimmed as 'a '.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    // Single quotes are doubled, so O'Neil is written as 'O''Neil'.
                    strsql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strsql.Append("Null");
                }
            }
            
            // strsql already holds the "Update ... Set" line at this point, so this check is
            // always true and the WHERE clause is always added.
            if (strsql.Length > 0)
            {
                // id is a long, so it is formatted into the text as plain digits, giving for
                // example "where ID=15".
                strsql.AppendLine(" where ID=" + id);
            }
           ReturnCode WorkReturn = DataSource.Execute(strsql.ToString(), null);
            return WorkReturn;
        }
        #endregion


        #region 查询方法

        /// <summary>
        /// 获取当前项目的预警人
        /// </summary>
        /// <param name="id"></param>
        private DataTable Get(Int64 id)
        {
           
            //定义SQL命令语句字符串
            StringBuilder sqltxt = new StringBuilder();
            // a is the warn-user row, b is the project house, and a2 to a8 are the same users
            // table joined once for each user id column; the aliases give ConvertEntity its column
            // names ProjHouseName, ProjUserName and the others.
            sqltxt.AppendLine("select a.*,b.HouseName ProjHouseName,a2.UserName as ProjUserName,a3.UserName as BranchUserName,a4.UserName as ViceUserName,a5.UserName as ManagerUserName,a6.UserName as ChairmanUserName,a7.UserName as CreateUserName,a8.UserName as UpdateUserName from Wygl_PDA_InspectWarnUser a ");
            sqltxt.AppendLine("          left join crm_houseInfo b on a.ProjHouseID=b.ID");//项目
            // Left joins keep the row even when a user id has no matching user; the name column is
            // then DBNull, which ConvertEntity turns into an empty string.
            sqltxt.AppendLine("          left join System_Users a2 on a.ProjUserID=a2.UserID ");
            sqltxt.AppendLine("          left join System_Users a3 on a.BranchUserID=a3.UserID ");
            sqltxt.AppendLine("          left join System_Users a4 on a.ViceUserID=a4.UserID ");
            sqltxt.AppendLine("          left join System_Users a5 on a.ManagerUserID=a5.UserID ");
            sqltxt.AppendLine("          left join System_Users a6 on a.ChairmanUserID=a6.UserID ");
            sqltxt.AppendLine("          left join System_Users a7 on a.CreateUserID=a7.UserID ");
            sqltxt.AppendLine("          left join System_Users a8 on a.UpdateUserID=a8.UserID ");
            sqltxt.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            // The ReturnCode from Query is not checked; if the query fails, dt has no rows and
            // GetEntity returns null.
            DataSource.Query(sqltxt.ToString(), null, dt);

            return dt;
        }
        /// <summary>
        /// 转换实体类
        /// </summary>
        /// <param name="dr"></param>
        private InspectWarnUserEntity ConvertEntity(DataRow dr)
        {
            InspectWarnUserEntity inspectWarnUser = new InspectWarnUserEntity();
            // ProjHouseName and the five Days columns are only read when they are present in the
            // row's table, so rows that lack them keep the entity's default values.
            if (dr.Table.Columns.Contains("ProjHouseName"))
            {
                inspectWarnUser.ProjHouseName = dr["ProjHouseName"].ToString();
            }
            // DBNull.ToString() gives "", so this check skips SQL nulls; a non-empty value that is
            // not a number would make int.Parse throw.
            if (dr.Table.Columns.Contains("ProjDays") && dr["ProjDays"].ToString()!="")
            {
                inspectWarnUser.ProjDays = int.Parse(dr["ProjDays"].ToString());
            }
            if (dr.Table.Columns.Contains("BranchDays") && dr["BranchDays"].ToString() != "")
            {
                inspectWarnUser.BranchDays = int.Parse(dr["BranchDays"].ToString());
            }
            if (dr.Table.Columns.Contains("ViceDays") && dr["ViceDays"].ToString() != "")
            {
                inspectWarnUser.ViceDays = int.Parse(dr["ViceDays"].ToString());
            }
            if (dr.Table.Columns.Contains("ManagerDays") && dr["ManagerDays"].ToString() != "")
            {
                inspectWarnUser.ManagerDays = int.Parse(dr["ManagerDays"].ToString());
            }
            if (dr.Table.Columns.Contains("ChairmanDays") && dr["ChairmanDays"].ToString() != "")
            {
                inspectWarnUser.ChairmanDays = int.Parse(dr["ChairmanDays"].ToString());
            }
            // From here on, columns are read without a Contains check, so every row passed in must
            // have ID, all the user id and user-name columns, and both date columns, or the
            // indexer throws.
            if (dr["ID"].ToString() != "")
            {
                inspectWarnUser.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["ProjHouseID"].ToString() != "")
            {
                inspectWarnUser.ProjHouseID = long.Parse(dr["ProjHouseID"].ToString());
            }
            if (dr["ProjUserID"].ToString() != "")
            {
                inspectWarnUser.ProjUserID = long.Parse(dr["ProjUserID"].ToString());
            }
            // User names are copied without an empty check; a null name from the left join becomes
            // "".
            inspectWarnUser.ProjUserName = dr["ProjUserName"].ToString();
            if (dr["BranchUserID"].ToString() != "")
            {
                inspectWarnUser.BranchUserID = long.Parse(dr["BranchUserID"].ToString());
            }
            inspectWarnUser.BranchUserName = dr["BranchUserName"].ToString();
            if (dr["ViceUserID"].ToString() != "")
            {
                inspectWarnUser.ViceUserID = long.Parse(dr["ViceUserID"].ToString());
            }
            inspectWarnUser.ViceUserName = dr["ViceUserName"].ToString();
            if (dr["ManagerUserID"].ToString() != "")
            {
                inspectWarnUser.ManagerUserID = long.Parse(dr["ManagerUserID"].ToString());
            }
            inspectWarnUser.ManagerUserName = dr["ManagerUserName"].ToString();
            if (dr["ChairmanUserID"].ToString() != "")
            {
                inspectWarnUser.ChairmanUserID = long.Parse(dr["ChairmanUserID"].ToString());
            }
            inspectWarnUser.ChairmanUserName = dr["ChairmanUserName"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                inspectWarnUser.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            inspectWarnUser.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["UpdateUserID"].ToString() != "")
            {
                inspectWarnUser.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            inspectWarnUser.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                // DateTime.Parse reads the value's string form, so it follows the current
                // culture's date format.
                inspectWarnUser.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateDate"].ToString() != "")
            {
                inspectWarnUser.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            // Fields whose column was null or missing keep the defaults of InspectWarnUserEntity.
            return inspectWarnUser;

        }

        /// <summary>
        /// The Wygl_PDA_InspectWarnUser_GetByQuery procedure pages and filters the rows itself;
        /// condition and orderby are passed through unchanged as NVarChar values of up to 1000 and
        /// 250 characters.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            // The returned ReturnCode is not checked; the DataSet is expected to hold two tables.
            ReturnCode wr = DataSource.RunProc("Wygl_PDA_InspectWarnUser_GetByQuery", paramList, ds);
            // The second result table holds the total row count in its first cell; with pageSize
            // 10 and a count of 23, totalCount is 23 while Tables[0] holds at most one page of
            // rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            // The first result table holds the rows for the requested page only.
            return ds.Tables[0];
        }

        /// <summary>
        /// Same query as above when the caller has no use for the total; the count is read and then
        /// thrown away.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // The starting value does not matter, because the out parameter overwrites it.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

        }

        /// <summary>
        /// Asks the Wygl_PDA_InspectWarnUser_GetByQueryCount procedure for the number of rows
        /// matching condition, without fetching any rows.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            // The ReturnCode is not checked; the first cell of the first table is taken as the
            // count.
            ReturnCode wr = DataSource.RunProc("Wygl_PDA_InspectWarnUser_GetByQueryCount", paramList, ds);

            // CNullToInt converts the count cell to an int.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        #endregion

     
    }
}
