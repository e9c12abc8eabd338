/*
 * Reads and writes rows of Quality_QualitySolution and deletes its Quality_QualitySolutionItem
 * rows through the static DataSource helper, returning a ReturnCode from each write. The typed
 * Insert and Update bind every entity field as a parameter. The Hashtable overloads build the
 * column list from the table's keys and bind each non-empty value as a numbered @pN parameter.
 * Reads go through Get or the paging procedure, and ConvertEntity maps each row into a
 * QualitySolutionEntity. Id lists for deletes pass through CleanIds, so only parsed integers are
 * concatenated into the SQL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
using System.Collections;
using System.Text;

namespace WyglClass.Quality
{
    public class QualitySolution
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="qualitySolution"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Insert(QualitySolutionEntity qualitySolution, out long id)
        {
            // The insert and SELECT SCOPE_IDENTITY() run as one batch, so the identity of the new
            // row is read in the same scope and comes back as the first cell of the result table.
            ParameterList pList = new ParameterList();
            pList.addParameter("@SolutionName", SqlDbType.NVarChar, 500, qualitySolution.SolutionName);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySolution.CreateUserID);
            pList.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySolution.CreateDate);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySolution.UpdateUserID);
            pList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySolution.UpdateDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  Quality_QualitySolution(SolutionName,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            sb.AppendLine("     values(@SolutionName,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            sb.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sb.ToString(),pList,dt);
            // When the result table has no row, id is 0 and the caller must rely on rc for the
            // outcome.
            if (dt.Rows.Count > 0)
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
        /// 修改
        /// </summary>
        /// <param name="qualitySolution"></param>
        /// <returns></returns>
        public ReturnCode Update(QualitySolutionEntity qualitySolution)
        {
            // Every column, including CreateUserID and CreateDate, is overwritten from the entity,
            // so callers must pass the original create values or they are replaced.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, qualitySolution.ID);
            pList.addParameter("@SolutionName", SqlDbType.NVarChar, 500, qualitySolution.SolutionName);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualitySolution.CreateUserID);
            pList.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualitySolution.CreateDate);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualitySolution.UpdateUserID);
            pList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualitySolution.UpdateDate);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update Quality_QualitySolution set SolutionName=@SolutionName,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            sb.AppendLine("where ID=@ID");

           ReturnCode rc= DataSource.Execute(sb.ToString(),pList);
            return rc;
        }

        /// <summary>
        /// 删除方案
        /// </summary>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // Example: ids "5, '7', x" becomes "5,7" through CleanIds, giving "... where id
            // in(5,7)". Null or empty ids reach the statement unchanged.
            rc = DataSource.Execute("Delete from Quality_QualitySolution where id in(" + CleanIds(ids) + ")", null);
            return rc;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // A long always prints as digits that parse back, so CleanIds keeps the single id.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 得到整个实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public QualitySolutionEntity GetEntity(long id)
        {
           // Rows[0] is read without a check, so the id must exist.
           DataTable dt= Get(id);
           return ConvertEntity(dt.Rows[0]);
        }
        public List<QualitySolutionEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount comes from the second result table of the paging procedure, and rows keep
            // the order the procedure returns.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualitySolutionEntity> list = new List<QualitySolutionEntity>();
            QualitySolutionEntity entity;
            foreach (DataRow row in dt.Rows)
            {
                entity = ConvertEntity(row);
                list.Add(entity);
            }
            return list;
        }
       /// <summary>
        /// 新增
       /// </summary>
       /// <param name="ht"></param>
       /// <param name="id"></param>
       /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
          // Hashtable order is not fixed, but keys and values are appended in the same pass, so
          // column n always lines up with value n.
          IDictionaryEnumerator ide = ht.GetEnumerator();
          StringBuilder sb = new StringBuilder();
          StringBuilder sb1 = new StringBuilder();
          StringBuilder sb2 = new StringBuilder();
          ParameterList pList = new ParameterList();
          int paramIndex = 0;
          while (ide.MoveNext())
          {
              // The key passes through CStrToSqlStr, then spaces are removed and "]" is doubled so
              // the name stays inside its brackets. For example, "Solution Name" becomes
              // [SolutionName].
              sb1.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
              // Empty values become the literal Null and take no parameter number. For example,
              // the pairs A="x", B="", C="y" give values @p0,Null,@p1 if enumerated in that order.
              if (!ide.Value.ToString().Equals(""))
              {
                  string paramName = "@p" + paramIndex++;
                  pList.addParameter(paramName, SqlDbType.NVarChar, -1, ide.Value.ToString());
                  sb2.Append(paramName + ",");
              }
              else
              {
                sb2.Append("Null,");
              }
          }
          if (sb1.Length > 0)
          {
              sb.AppendLine("Insert into Quality_QualitySolution ");
              sb.AppendLine("(");

              // Each builder ends with a comma, and Substring drops that last character before the
              // list is closed.
              sb.AppendLine(sb1.ToString().Substring(0, sb1.ToString().Length - 1));
              sb.AppendLine(")");
              sb.AppendLine("values");
              sb.AppendLine("(");
              sb.AppendLine(sb2.ToString().Substring(0, sb2.ToString().Length - 1));
              sb.AppendLine(")");
              sb.AppendLine("select SCOPE_IDENTITY()");
          }
          DataTable dt = new DataTable();
          ReturnCode rc = DataSource.Query(sb.ToString(), pList, dt);
          // Reads the new identity; 0 when the batch returns no row, as in the typed Insert.
          id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
          return rc;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // id is a long, so the where clause concatenates only digits.
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            ParameterList pList = new ParameterList();
            int paramIndex = 0;

            sb.AppendLine("Update Quality_QualitySolution Set");
            // index changes after the first pair, so a comma is written before every pair except
            // the first.
            int index = 1;
            while (ide.MoveNext())
            {
                if (index > 1)
                {
                    sb.Append(",");
                }
                else
                {
                    index++;
                }
                // Unlike the Hashtable Insert, only "]" is doubled here. CStrToSqlStr and space
                // removal are not applied to the key.
                sb.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed for the emptiness test, so whitespace-only values become
                // Null. Other values are bound untrimmed. Insert's test does not trim.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    pList.addParameter(paramName, SqlDbType.NVarChar, -1, ide.Value.ToString());
                    sb.Append(paramName);
                }
                else
                {
                    sb.Append("Null");
                }
            }

            string condi = string.Empty; ;
            // sb already holds "Update ... Set", so the where clause is always appended.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sb.ToString(), pList);
            return rc;
        }
        /// <summary>
        /// 保存方案检查项
        /// </summary>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode SaveItemSolution(string saveStr,long ItemID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            pList.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            // @ErrMsg is added third, and that position is read back below.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100 );
            ReturnCode rc = DataSource.RunProc("Quality_QualitySolutionItem_SaveBatch", pList);
            // When rc.Code is -9010 or lower, Summary is replaced with the value in parameter
            // index 2. The parameters must therefore stay in the order ItemID, saveStr, ErrMsg.
            if (!(rc.Code > -9010))
                rc.Summary = pList.getParameter(2).Value.ToString();
            return rc;
        }
        public ReturnCode DeleteItemSolution(string Ids)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("delete   from Quality_QualitySolutionItem ");
            // Ids are filtered by CleanIds, as in Delete, before they are concatenated into the in
            // list.
            sb.AppendLine("where Id in( " + CleanIds(Ids) + " )");
            return DataSource.Execute(sb.ToString(), null);


        }

        #region 方法

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each part, and keeps only parts
        /// that parse as long, written back in plain form. For example, "1, '02',abc,3" becomes
        /// "1,2,3". Null or empty input is returned as is. When no part parses, the result is "".
        /// </summary>
        private static string CleanIds(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    parts.Add(value.ToString());
                }
            }
            return string.Join(",", parts.ToArray());
        }

        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();

            // System_Users is joined twice, once for the creator and once for the updater. The
            // left joins keep the solution row when a user is missing, leaving that name null.
            sb.AppendLine("select a.*,a2.UserName as CreateUserName,a4.UserName as UpdateUserName from Quality_QualitySolution a ");
            sb.AppendLine("          left join System_Users a2 on a.CreateUserID=a2.UserID ");
            sb.AppendLine("          left join System_Users a4 on a.UpdateUserID=a4.UserID ");

            // id is a long, so only digits enter the statement.
            sb.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        private QualitySolutionEntity ConvertEntity(DataRow dr)
        {
            QualitySolutionEntity entity = new QualitySolutionEntity();
            // A DBNull cell prints as "", so a null column is skipped and the property keeps its
            // default. A non-null value is parsed from its text form.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            // Text columns are copied directly, so a null name becomes "".
            entity.SolutionName = dr["SolutionName"].ToString();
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
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList param = new ParameterList();
            // The procedure returns the page rows in table 0 and the total count in the first cell
            // of table 1.
            param.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc=DataSource.RunProc("Quality_QualitySolution_GetByQuery", param, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Calls the counting overload and discards the count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
          int totalCount=0;
            return GetByQuery(pageSize, currentPage, condition, orderby,out totalCount);
        }
        private int GetByQueryCount(string condition)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualitySolution_GetByQueryCount", param, ds);
            // The count is the first cell of the first result table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion
    }
}
