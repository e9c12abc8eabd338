/*
 * Reads and writes rows of Quality_QualityPointExamin and converts them to and from
 * QualityPointExaminEntity. The entity-based Insert and Update bind typed parameters, while the
 * Hashtable overloads write column names and quoted literals straight into the SQL text; both
 * return the ReturnCode from DataSource. Reads go through Get for a single row, which adds
 * HouseName and PositionName by left joins, or through the paging procedure in GetByQuery, and
 * ConvertEntity maps every returned row. Deletes, whether for one id or a comma list, pass through
 * ToIdList, so only parsed integers reach the statement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Data.SqlClient;
namespace WyglClass.Quality
{
    public class QualityPointExamin
    {
        #region insert
        /// <summary>
        /// Inserts one row with bound parameters. The trailing SELECT SCOPE_IDENTITY() in the same
        /// batch returns the new identity in the first cell of tb. When that table comes back
        /// empty, id is set to 0, so 0 means no key was read. The ReturnCode is passed through
        /// unchanged.
        /// </summary>
        public ReturnCode Insert(QualityPointExaminEntity task, out long id)
        {
            ParameterList parameterList = new ParameterList();
			
			parameterList.addParameter("@PExaminName", SqlDbType.NVarChar, 100,task.PExaminName);
			parameterList.addParameter("@PrecinctID", SqlDbType.Int, 8,task.PrecinctID);
			parameterList.addParameter("@Position", SqlDbType.NVarChar, 50,task.Position);
			parameterList.addParameter("@FileID", SqlDbType.Int, 8,task.FileID);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Quality_QualityPointExamin(PrecinctID,Position,FileID,PExaminName)");
            sbSql.AppendLine("     values(@PrecinctID,@Position,@FileID,@PExaminName)");
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable tb = new DataTable();
            // Query is used rather than Execute because the batch returns a result set holding the
            // identity.
            ReturnCode rc = DataSource.Query(sbSql.ToString(), parameterList, tb);
            if (tb.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(tb.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion

        #region update
        /// <summary>
        /// Replaces all four editable columns of the row whose ID equals task.ID with task's
        /// values. A caller must start from the full entity to keep fields it does not mean to
        /// change.
        /// </summary>
        public ReturnCode Update(QualityPointExaminEntity task)
        {
            ParameterList parameterList = new ParameterList();
       
			parameterList.addParameter("@ID", SqlDbType.BigInt, 8,task.ID);
			parameterList.addParameter("@PExaminName", SqlDbType.NVarChar, 100,task.PExaminName);
			parameterList.addParameter("@PrecinctID", SqlDbType.Int, 8,task.PrecinctID);
			parameterList.addParameter("@Position", SqlDbType.NVarChar, 50,task.Position);
			parameterList.addParameter("@FileID", SqlDbType.Int, 8,task.FileID);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Quality_QualityPointExamin set PrecinctID=@PrecinctID,Position=@Position,FileID=@FileID,PExaminName=@PExaminName");
            sbSql.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), parameterList);
            return rc;
        }
        #endregion
		#region delete
        /// <summary>
        /// Deletes every row whose id appears in ids, a comma-separated list that ToIdList turns
        /// into the literal IN list.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from Quality_QualityPointExamin where id in ("+ToIdList(ids)+");", null);
            return rc;
        }

        /// <summary>
        /// Splits on commas, trims each part and keeps only the parts that parse as long, written
        /// back with ToString, so " 3, x,5" becomes "3,5". When nothing parses, including null or
        /// empty input, it returns the word NULL. The statement then reads "id in (NULL)", which
        /// matches no row, rather than "in ()", which is a syntax error.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim(), out value))
                        list.Add(value.ToString());
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "NULL";
        }
        #endregion

        #region 抽查岗位类别
        /// <summary>
        /// Queries System_ParamValue for parameter type 30551205, the same type that Get joins to
        /// turn Position into PositionName.
        /// </summary>
        public ReturnCode SearchCheckPost()
        {
            ReturnCode rc = new ReturnCode();
            DataTable tb = new DataTable();
            rc = DataSource.Query("select * from System_ParamValue where ParamTypeID=30551205;", null, tb);
            return rc;
        }
        #endregion
        #region delete

        /// <summary>
        /// Routes a single id through the string overload, so it gets the same IN-list statement.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// The id must exist. When no row matches, Get returns an empty table and Rows[0] throws.
        /// </summary>
        public QualityPointExaminEntity GetEntity(long id)
        {
            DataTable tb = Get(id);
            return ConvertEntity(tb.Rows[0]);
        }
        #endregion

        #region GetListByQuery
        /// <summary>
        /// Converts each row of the returned page in order. totalCount comes from the procedure's
        /// second result set, not from the number of rows converted here.
        /// </summary>
        public List<QualityPointExaminEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable tb = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualityPointExaminEntity> listQualityPointExamin = new List<QualityPointExaminEntity>();
            foreach (DataRow dr in tb.Rows)
            {
                QualityPointExaminEntity entity = ConvertEntity(dr);
                listQualityPointExamin.Add(entity);
            }
            return listQualityPointExamin;
        }
        #endregion
        #region insert
        /// <summary>
        /// Builds the INSERT from ht. Each key becomes a bracketed column name with spaces removed
        /// and ']' doubled. Each value becomes a quoted literal after PublicFuction.CStrToSqlStr,
        /// and an empty string becomes Null. Columns and values are appended in the same
        /// enumeration pass, so their positions line up even though Hashtable order is unspecified.
        /// For example, {FileID:"", Position:"A"} yields [FileID] paired with Null and [Position]
        /// paired with the quoted Position value.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                sbField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                else
                    sbValue.Append("Null,");
            }
            // The statement text is built only when ht had at least one entry. The Substring calls
            // drop the trailing comma left on each list.
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityPointExamin ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable tb = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, tb);
            // As in the entity Insert, the identity is read from the first cell of the
            // SCOPE_IDENTITY result, or 0 when no row comes back.
            id = tb.Rows.Count > 0 ? PublicFuction.CNullToInt64(tb.Rows[0][0]) : 0;
            return rc;
        }

        #endregion
        #region update
        /// <summary>
        /// Builds [key]='value' pairs from ht, with ']' doubled in keys and single quotes doubled
        /// in values. A value that is empty after Trim is written as Null, so whitespace-only text
        /// clears the column here, while Insert quotes it. The WHERE clause uses the id argument,
        /// not any ID entry in ht.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update Quality_QualityPointExamin Set");
            int j = 1;
            while (myEnumerator.MoveNext())
            {
                // j works as a first-item flag. The first pair gets no comma and raises j to 2,
                // and every later pair is preceded by a comma.
                if (j > 1)
                    sbSql.Append(",");
                else
                    j++;
                sbSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                    sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                else
                    sbSql.Append("Null");
            }
            string condition = string.Empty;
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
        #endregion
        #region Get
        /// <summary>
        /// Loads one row by id, adding the house name from CRM_HouseInfo via PrecinctID and the
        /// position label from System_ParamValue. The ParamTypeID filter sits in the ON clause of
        /// the left join, so a row whose Position has no match is still returned, with PositionName
        /// null. Because id is a long, its text holds only digits and a sign.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select A.*,B.HouseName,C.ParamValueName PositionName  ");
            sbSql.AppendLine(" from [Quality_QualityPointExamin] A ");
            sbSql.AppendLine(" left join CRM_HouseInfo B on B.ID=A.PrecinctID ");
            sbSql.AppendLine(" left join System_ParamValue C on C.ParamValueID=A.Position and ParamTypeID=30551205 ");
            sbSql.AppendLine("where A.ID=" + id);
            DataTable tb = new DataTable();
            DataSource.Query(sbSql.ToString(), null, tb);
            return tb;
        }
        #endregion
        #region ConvertEntity
        /// <summary>
        /// Copies columns into a new entity. A DBNull cell becomes an empty string through
        /// ToString, so each check leaves the property at its default for nulls instead of letting
        /// long.Parse throw. HouseName and PositionName are read only if the row's table has those
        /// columns, so rows from a result without the joins still convert.
        /// </summary>
        private QualityPointExaminEntity ConvertEntity(DataRow dr)
        {
            QualityPointExaminEntity entity = new QualityPointExaminEntity();
			            if (dr["ID"].ToString() != "")
            {
                entity.ID =(long)(long.Parse(dr["ID"].ToString()));
            }
			            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID =(long)(long.Parse(dr["PrecinctID"].ToString()));
            }
			            if (dr["PExaminName"].ToString() != "")
            {
                entity.PExaminName =(string)(dr["PExaminName"].ToString());
            }
			            if (dr["Position"].ToString() != "")
            {
                entity.Position =(string)(dr["Position"].ToString());
            }
			            if (dr["FileID"].ToString() != "")
            {
                entity.FileID = (long)(long.Parse(dr["FileID"].ToString()));
            }
            if (dr.Table.Columns.Contains("HouseName"))
            {
                if (dr["HouseName"].ToString() != "")
                {
                    entity.HouseName = (string)(dr["HouseName"].ToString());
                }
            }
            if (dr.Table.Columns.Contains("PositionName"))
            {
                if (dr["PositionName"].ToString() != "")
                {
                    entity.PositionName = (string)(dr["PositionName"].ToString());
                }
            }

			
            return entity;
        }
        #endregion

        #region GetByQuery
        /// <summary>
        /// Calls the paging procedure with the page index, page size, filter text and sort text.
        /// The procedure must return two result sets: the page rows first, then a single-cell total
        /// that is read from Tables[1].Rows[0][0].
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet set = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPointExamin_GetByQuery", parameterList, set);
            totalCount = PublicFuction.CNullToInt(set.Tables[1].Rows[0][0]);
            return set.Tables[0];
        }

        /// <summary>
        /// Runs the same paged query and discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion
    }
}
