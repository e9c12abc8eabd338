/*
 * Stores and reads time-limit standards in SR_Service_TimeLimit, where each row is keyed by a
 * service type and an optional service level. The entity-based Insert first looks up a row for the
 * same type and level through GetEntity(string). If one is found, the call becomes an Update of
 * that row, so repeated inserts for one pair rewrite it instead of adding rows. Reads go through
 * two private Get queries that join the creator, updater and service type names. ConvertEntity
 * maps each row to a ServiceTimeLimitEntity, and paged reads use stored procedures. In the
 * entity-based writes and lookup, a ServiceLevelID of -1 stands for a NULL level.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using BelleRia.Base;

namespace ServiceLib
{
    /// <summary>
    /// ServiceTimeLimit 时限标准 业务逻辑类
    /// </summary>
    public class ServiceTimeLimit
    {
        /// <summary>
        /// 将实体写入数据库
        /// </summary>
        public BelleRia.Base.ReturnCode Insert(ServiceTimeLimitEntity timeLimit, out long id)
        {
            // A null typeID makes the other overload fall back to the entity's own ServiceTypeID.
            return Insert(timeLimit, null, out id);
        }

        /// <summary>
        ///  服务类型为批量增加，所以设置类型参数为，用此方法，不用重新实例化实体对象了
        /// </summary>
        /// <param name="timeLimit"></param>
        /// <param name="typeID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Insert(ServiceTimeLimitEntity timeLimit, string typeID, out long id)
        {
            // A non-empty typeID overrides the entity's ServiceTypeID, so one entity can be reused
            // for several types in a batch. The chosen value is converted once and used for the
            // lookup, the update and the insert alike.
            long nTypeID = BelleRia.Base.PublicFuction.CNullToInt64(string.IsNullOrEmpty(typeID) ? timeLimit.ServiceTypeID : typeID);

            // Builds the lookup condition for the same type and level, with level -1 matched
            // against NULL. Example: type 5 and level -1 give ' and a.ServiceTypeID=5 and
            // a.ServiceLevelID is null', while level 2 gives ' and a.ServiceTypeID=5 and
            // a.ServiceLevelID=2'.
            ServiceTimeLimitEntity dataItem = this.GetEntity(" and a.ServiceTypeID=" + nTypeID + (timeLimit.ServiceLevelID == -1 ? " and a.ServiceLevelID is null" : " and a.ServiceLevelID=" + timeLimit.ServiceLevelID));

            if (dataItem != null)
            {
                // The existing row's ID is copied in and the type is overwritten with the chosen
                // type, so a batch override reaches the database. The create stamps are moved into
                // the update stamps because Update writes only UpdateDateTime and UpdateUserID,
                // never the creation columns.
                timeLimit.ID = dataItem.ID;
                timeLimit.ServiceTypeID = nTypeID.ToString();
                timeLimit.UpdateDateTime = timeLimit.CreateDateTime;
                timeLimit.UpdateUserID = timeLimit.CreateUserID;
                // The out id reports the existing row, and the caller receives Update's return
                // code instead of an insert result.
                id = dataItem.ID;
                return Update(timeLimit);
            }
            else
            {
                ParameterList p = new ParameterList();
                p.addParameter("@PrecinctID", SqlDbType.BigInt, 8, timeLimit.PrecinctID); //调用addParameter设置参数
                p.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, nTypeID); //调用addParameter设置参数
                // Level -1 is stored as DBNull so the new row has a NULL level, which is what the
                // 'is null' lookup above finds on the next call.
                if (timeLimit.ServiceLevelID == -1)
                {
                    p.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, DBNull.Value);
                }
                else
                {
                    p.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, timeLimit.ServiceLevelID); //调用addParameter设置参数
                }
                p.addParameter("@CompleteTimeLimit", SqlDbType.Int, 4, timeLimit.CompleteTimeLimit); //调用addParameter设置参数
                p.addParameter("@BackTimeLimit", SqlDbType.Int, 4, timeLimit.BackTimeLimit); //调用addParameter设置参数
                p.addParameter("@FeedBackTimeLimit", SqlDbType.Int, 4, timeLimit.FeedBackTimeLimit); //调用addParameter设置参数
                p.addParameter("@FollowTimeLimit", SqlDbType.Int, 4, timeLimit.FollowTimeLimit); //调用addParameter设置参数
                p.addParameter("@CreateDateTime", SqlDbType.DateTime, 8, timeLimit.CreateDateTime); //调用addParameter设置参数
                p.addParameter("@CreateUserID", SqlDbType.BigInt, 8, timeLimit.CreateUserID); //调用addParameter设置参数
                p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 8, timeLimit.UpdateDateTime); //调用addParameter设置参数
                p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, timeLimit.UpdateUserID); //调用addParameter设置参数
                p.addParameter("@Remark", SqlDbType.VarChar, 500, timeLimit.Remark); //调用addParameter设置参数
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("Insert into  SR_Service_TimeLimit(PrecinctID,ServiceTypeID,ServiceLevelID,CompleteTimeLimit,BackTimeLimit,FeedBackTimeLimit,FollowTimeLimit,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID,Remark)");
                strSql.AppendLine("     values(@PrecinctID,@ServiceTypeID,@ServiceLevelID,@CompleteTimeLimit,@BackTimeLimit,@FeedBackTimeLimit,@FollowTimeLimit,@CreateDateTime,@CreateUserID,@UpdateDateTime,@UpdateUserID,@Remark)");
                // SCOPE_IDENTITY() in the same batch returns the identity created by this insert,
                // and it is read back below as the new ID.
                strSql.AppendLine("select SCOPE_IDENTITY()");
                DataTable dt = new DataTable();
                ReturnCode rc = BelleRia.DataSource.Query(strSql.ToString(), p, dt); //调用DataSource组件的Query方法执行查询

                // id becomes 0 when no row comes back. rc is returned unchanged in both cases, so
                // the id alone does not show whether the insert succeeded.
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
        }

        /// <summary>
        /// 将实体写入数据库
        /// </summary>
        public BelleRia.Base.ReturnCode Update(ServiceTimeLimitEntity timeLimit)
        {
            ParameterList p = new ParameterList();
            // The row to change is chosen by ID. ServiceTypeID is passed as the entity's string
            // without the conversion that Insert applies.
            p.addParameter("@ID", SqlDbType.BigInt, 8, timeLimit.ID); //调用addParameter设置参数
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 8, timeLimit.PrecinctID); //调用addParameter设置参数
            p.addParameter("@ServiceTypeID", SqlDbType.BigInt, 8, timeLimit.ServiceTypeID); //调用addParameter设置参数

            // This mirrors Insert: level -1 is written as NULL.
            if (timeLimit.ServiceLevelID == -1)
            {
                p.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, DBNull.Value);
            }
            else
            {
                p.addParameter("@ServiceLevelID", SqlDbType.BigInt, 8, timeLimit.ServiceLevelID); //调用addParameter设置参数
            }

            p.addParameter("@CompleteTimeLimit", SqlDbType.Int, 4, timeLimit.CompleteTimeLimit); //调用addParameter设置参数
            p.addParameter("@BackTimeLimit", SqlDbType.Int, 4, timeLimit.BackTimeLimit); //调用addParameter设置参数
            p.addParameter("@FeedBackTimeLimit", SqlDbType.Int, 4, timeLimit.FeedBackTimeLimit); //调用addParameter设置参数
            p.addParameter("@FollowTimeLimit", SqlDbType.Int, 4, timeLimit.FollowTimeLimit); //调用addParameter设置参数
            p.addParameter("@UpdateDateTime", SqlDbType.DateTime, 8, timeLimit.UpdateDateTime); //调用addParameter设置参数
            p.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, timeLimit.UpdateUserID); //调用addParameter设置参数
            p.addParameter("@Remark", SqlDbType.VarChar, 500, timeLimit.Remark); //调用addParameter设置参数
            StringBuilder strSql = new StringBuilder();
            // CreateDateTime and CreateUserID are left out of the SET list, so an update keeps the
            // original creator and creation time.
            strSql.AppendLine("Update SR_Service_TimeLimit set PrecinctID=@PrecinctID,ServiceTypeID=@ServiceTypeID,ServiceLevelID=@ServiceLevelID,CompleteTimeLimit=@CompleteTimeLimit,BackTimeLimit=@BackTimeLimit,FeedBackTimeLimit=@FeedBackTimeLimit,FollowTimeLimit=@FollowTimeLimit,UpdateDateTime=@UpdateDateTime,UpdateUserID=@UpdateUserID,Remark=@Remark");
            strSql.AppendLine("where ID=@ID");
            ReturnCode rc = BelleRia.DataSource.Execute(strSql.ToString(), p); //调用DataSource组件的execute方法执行查询
            return rc;
        }

        /// <summary>
        /// 根据编号删除记录，编号用逗号分隔
        /// </summary>
        ///<param name="ids">编号</param>
        public BelleRia.Base.ReturnCode Delete(string ids)
        {
            // Rebuilds the ID list from only those comma-separated items that parse as long after
            // trimming, so the IN list holds nothing but numbers. Example: ' 3, x,7' becomes
            // '3,7', and a null ids is treated as an empty string.
            StringBuilder idList = new StringBuilder();

            foreach (string item in (ids ?? "").Split(','))
            {
                long value;

                if (long.TryParse(item.Trim(), out value))
                {
                    idList.Append(idList.Length > 0 ? "," : "").Append(value);
                }
            }

            ReturnCode rc = new ReturnCode();
            // When no item parses, idList is empty and the statement is sent as 'in()'.
            rc = BelleRia.DataSource.Execute("Delete from SR_Service_TimeLimit where id in(" + idList + ")", null); //调用DataSource组件的execute方法执行查询
            return rc;
        }

        /// <summary>
        /// 根据编号删除记录
        /// </summary>
        ///<param name="id">编号</param>
        public BelleRia.Base.ReturnCode Delete(long id)
        {
            // Routes through the string overload, so the single ID takes the same parse-and-join
            // path.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 根据ID返回实体对象
        /// </summary>
        ///<param name="id">编号</param>
        public ServiceTimeLimitEntity GetEntity(long id)
        {
            // Expects the row to exist: an empty result makes Rows[0] throw, whereas
            // GetEntity(string) returns null in that case.
            DataTable dt = this.Get(id);
            return this.ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件返回实体对象
        /// </summary>
        ///<param name="condition">查询条件</param>
        public ServiceTimeLimitEntity GetEntity(string condition)
        {
            // condition is appended as raw SQL after 'where 1=1', so it must begin with ' and '
            // and refer to this table as alias a, as Insert does. When several rows match, only
            // the first is converted.
            DataTable dt = this.Get(condition);

            if (dt != null && dt.Rows.Count > 0)
            {
                return this.ConvertEntity(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据查询条件及分页参数返回实体列表
        /// </summary>
        public List<ServiceTimeLimitEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // totalCount is filled by GetByQuery from the stored procedure's second result set.
            // Each page row is then mapped through the same ConvertEntity used for single reads.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<ServiceTimeLimitEntity> list = new List<ServiceTimeLimitEntity>();
            ServiceTimeLimitEntity dataItem;

            foreach (DataRow row in dt.Rows)
            {
                dataItem = this.ConvertEntity(row);
                list.Add(dataItem);
            }

            return list;
        }

        /// <summary>
        /// 以哈希表的方式添加记录
        /// </summary>
        ///<param name="ht">哈希表对象</param>
        public BelleRia.Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            // Column names and values are collected in the same pass over the hashtable, so each
            // column stays aligned with its value whatever order the enumeration yields.
            IDictionaryEnumerator iht = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder tem = new StringBuilder();
            StringBuilder tem2 = new StringBuilder();

            while (iht.MoveNext())
            {
                // Each key becomes a bracketed column name: spaces are removed and any ']' is
                // doubled so the bracket stays closed.
                tem.Append("[" + PublicFuction.CStrToSqlStr(iht.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");

                // An empty-string value is written as Null. Any other value is quoted as a string
                // literal after CStrToSqlStr, which leaves conversion to the column type to SQL
                // Server.
                if (!iht.Value.ToString().Equals(""))
                {
                    tem2.Append("'" + PublicFuction.CStrToSqlStr(iht.Value.ToString()) + "',");
                }
                else
                {
                    tem2.Append("Null,");
                }
            }

            // The statement is built only when the hashtable has entries. Substring cuts off the
            // trailing comma of each list, for example '[A],[B],' becomes '[A],[B]'.
            if (tem.Length > 0)
            {
                strSql.AppendLine("Insert into SR_Service_TimeLimit ");
                strSql.AppendLine("(");
                strSql.AppendLine(tem.ToString().Substring(0, tem.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(tem2.ToString().Substring(0, tem2.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = BelleRia.DataSource.Query(strSql.ToString(), null, dt); //调用DataSource组件的Query方法执行查询
            // Unlike the entity Insert, the id is read from the first row without a row-count
            // check, so the batch must return the SCOPE_IDENTITY row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }

        /// <summary>
        /// 以哈希表的方式修改记录
        /// </summary>
        ///<param name="ht">哈希表对象</param>
        ///<param name="id">编号</param>
        public BelleRia.Base.ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator Iht = ht.GetEnumerator();
            strSql.AppendLine("Update SR_Service_TimeLimit Set");
            // len works as a first-item flag: the first pair gets no leading comma and raises len
            // to 2, and every later pair is prefixed with ','.
            int len = 1;

            while (Iht.MoveNext())
            {
                if (len > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    len++;
                }

                // Keys are bracket-quoted with any ']' doubled. Unlike the hashtable Insert,
                // spaces are kept and CStrToSqlStr is not applied.
                strSql.Append("[" + Iht.Key.ToString().Replace("]", "]]") + "]=");

                // A value that is empty after trimming becomes Null. Any other value is quoted
                // with its single quotes doubled, so it's is written as 'it''s'.
                if (!Iht.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + Iht.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            string strWhere = string.Empty;

            // strSql already holds the 'Update ... Set' header, so this test always passes and the
            // ID filter is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = BelleRia.DataSource.Execute(strSql.ToString(), null); //调用DataSource组件的execute方法执行查询
            return rc;
        }
        #region 私有方法
        //取实体的方法
        private DataTable Get(long id) //id的查询
        {
            // Runs the same select and joins as Get(string), filtered by ID. The left joins keep
            // the row when the creator, updater or service type has no match, and the matching
            // name column is then NULL.
            StringBuilder condition = new StringBuilder();
            // WITH(NOLOCK) reads without taking shared locks, so rows from uncommitted
            // transactions can appear in the result.
            condition.AppendLine("select a.*,a9.UserName as CreateUserName,a11.UserName as UpdateUserName,st.ServiceTypeName from SR_Service_TimeLimit a  WITH(NOLOCK)  ");
            condition.AppendLine("          left join System_Users a9   WITH(NOLOCK) on a.CreateUserID=a9.UserID ");
            condition.AppendLine("          left join System_Users a11   WITH(NOLOCK) on a.UpdateUserID=a11.UserID ");
            condition.AppendLine("          left join SR_ServiceType st   WITH(NOLOCK) on st.ServiceTypeID = a.ServiceTypeID");
            condition.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(condition.ToString(), null, dt);
            return dt;
        }
        private DataTable Get(string condition) //自定义条件的查询
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a9.UserName as CreateUserName,a11.UserName as UpdateUserName,st.ServiceTypeName from SR_Service_TimeLimit a  WITH(NOLOCK)  ");
            strSql.AppendLine("          left join System_Users a9   WITH(NOLOCK) on a.CreateUserID=a9.UserID ");
            strSql.AppendLine("          left join System_Users a11   WITH(NOLOCK) on a.UpdateUserID=a11.UserID ");
            strSql.AppendLine("          left join SR_ServiceType st   WITH(NOLOCK) on st.ServiceTypeID = a.ServiceTypeID");
            // 'where 1=1' lets the caller's condition be appended as a run of ' and ...' clauses
            // with no special first case. An empty condition returns every row.
            strSql.AppendLine("where 1=1 " + condition);
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        private ServiceTimeLimitEntity ConvertEntity(DataRow dr)
        {
            // Each column is parsed only when its text is non-empty; a NULL column's ToString is
            // empty, so the entity default is kept. Defaults are 0 for numbers, DateTime.MinValue
            // for dates and null for ServiceTypeID. A NULL ServiceLevelID therefore reads back as
            // 0, not the -1 that writes use.
            ServiceTimeLimitEntity timeLimit = new ServiceTimeLimitEntity();

            if (dr["ID"].ToString() != "")
            {
                timeLimit.ID = Int64.Parse(dr["ID"].ToString()); ;
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                timeLimit.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString()); ;
            }
            if (dr["ServiceTypeID"].ToString() != "")
            {
                timeLimit.ServiceTypeID = dr["ServiceTypeID"].ToString(); ;
            }
            if (dr["ServiceLevelID"].ToString() != "")
            {
                timeLimit.ServiceLevelID = Int64.Parse(dr["ServiceLevelID"].ToString()); ;
            }
            if (dr["CompleteTimeLimit"].ToString() != "")
            {
                timeLimit.CompleteTimeLimit = Int32.Parse(dr["CompleteTimeLimit"].ToString()); ;
            }
            if (dr["BackTimeLimit"].ToString() != "")
            {
                timeLimit.BackTimeLimit = Int32.Parse(dr["BackTimeLimit"].ToString()); ;
            }
            if (dr["FeedBackTimeLimit"].ToString() != "")
            {
                timeLimit.FeedBackTimeLimit = Int32.Parse(dr["FeedBackTimeLimit"].ToString()); ;
            }
            if (dr["FollowTimeLimit"].ToString() != "")
            {
                timeLimit.FollowTimeLimit = Int32.Parse(dr["FollowTimeLimit"].ToString()); ;
            }
            if (dr["CreateDateTime"].ToString() != "")
            {
                timeLimit.CreateDateTime = DateTime.Parse(dr["CreateDateTime"].ToString()); ;
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                timeLimit.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString()); ;
            }

            // The name columns are copied as text with no empty check, so a NULL name becomes an
            // empty string.
            timeLimit.CreateUserName = dr["CreateUserName"].ToString();

            if (dr["UpdateDateTime"].ToString() != "")
            {
                timeLimit.UpdateDateTime = DateTime.Parse(dr["UpdateDateTime"].ToString()); ;
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                timeLimit.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString()); ;
            }

            // ServiceTypeName is read only when its column is present, so a row from a result
            // without that join still converts. Every other column is indexed directly and has to
            // be present.
            if (dr.Table.Columns.Contains("ServiceTypeName"))
            {
                timeLimit.ServiceTypeName = PublicFuction.CNullToStr(dr["ServiceTypeName"]);
            }
            else
            {
                timeLimit.ServiceTypeName = "";
            }

            timeLimit.UpdateUserName = dr["UpdateUserName"].ToString();
            timeLimit.Remark = dr["Remark"].ToString();
            return timeLimit;
        }

        #endregion

        #region 查询方法
        /// <summary>
        /// 根据查询条件及分页参数返回数据集对象
        /// </summary>
        private DataTable GetByQuery(int pageSize,int currentPage,string condition,string orderby,out int totalCount)
        {
            // The paging procedure has to return the page rows as its first table and the total
            // count as the first cell of its second table.
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", System.Data.SqlDbType.NVarChar,1000, condition);
            p.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = BelleRia.DataSource.RunProc("SR_Service_TimeLimit_GetByQuery", p, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        ///根据查询条件及分页参数返回数据集对象
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Discards the total count for callers that need only the rows.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// 根据查询条件，返回结果的记录总数
        /// </summary>
        ///<param name="condition">查询条件</param>
        ///返回查询条件结果的记录总数
        private int GetByQueryCount(string condition)
        {
            // Counts matching rows with a separate stored procedure, reading the first cell of its
            // first table.
            ParameterList p = new ParameterList();
            p.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = BelleRia.DataSource.RunProc("SR_Service_TimeLimit_GetByQueryCount", p, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        #endregion
    }
}
