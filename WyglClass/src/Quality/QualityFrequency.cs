/*
 * Reads and writes quality-check frequency rows in Quality_QualityFrequency, and also works on the
 * related schedule, plan, point-item and schedule-user tables. All of it goes through the
 * inherited DataSource. The typed Insert and Update bind every entity field as a parameter. The
 * Hashtable overloads build column lists and quoted values from the table's keys. Reads either
 * fill a DataTable from inline SQL or call stored procedures, and GetEntity and GetListByQuery
 * turn rows into QualityFrequencyEntity objects through ConvertEntity. Text ID lists go through
 * SafeIdList, which keeps only digits, commas and minus signs, before they are placed into IN
 * clauses.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using BelleRia;
using BelleRia.Base;
using System.Security.Cryptography;
namespace WyglClass.Quality
{
    /// <summary>
    /// The class declares no fields, so each call builds its own statement or procedure call and
    /// keeps nothing between calls.
    /// </summary>
    public class QualityFrequency : BusinessBase
    {
        /// <summary>
        /// 新增插入
        /// </summary>
        public ReturnCode Insert(QualityFrequencyEntity qualityFrequency, out long id)
        {
            // Parameter sizes follow the column types: 8 for BigInt and DateTime, 4 for Int, 1 for
            // TinyInt and 50 characters for Position.
            ParameterList param = new ParameterList();
            param.addParameter("@ItemID", SqlDbType.BigInt, 8, qualityFrequency.ItemID);
            param.addParameter("@Position", SqlDbType.NVarChar, 50, qualityFrequency.Position);
            param.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityFrequency.CheckLayer);
            param.addParameter("@CycleCount", SqlDbType.Int, 4, qualityFrequency.CycleCount);
            param.addParameter("@CycleType", SqlDbType.TinyInt, 1, qualityFrequency.CycleType);
            param.addParameter("@CycleValue", SqlDbType.Int, 4, qualityFrequency.CycleValue);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityFrequency.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityFrequency.CreateDate);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityFrequency.UpdateUserID);
            param.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityFrequency.UpdateDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Quality_QualityFrequency(ItemID,Position,CheckLayer,CycleCount,CycleType,CycleValue,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");                                     
            sbSql.AppendLine("     values(@ItemID,@Position,@CheckLayer,@CycleCount,@CycleType,@CycleValue,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");

            // SCOPE_IDENTITY in the same batch returns the identity value created by this insert,
            // so the query yields one row whose first cell becomes id.
            sbSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dataTable = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), param, dataTable);
            // When the query returns no row, id falls back to 0, and rc still carries the status
            // from DataSource.Query.
            if (dataTable.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dataTable.Rows[0][0]);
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
        public ReturnCode Update(QualityFrequencyEntity qualityFrequency)
        {
            // Every column, creation fields included, is overwritten from the entity, so the
            // entity must still hold the original CreateUserID and CreateDate or those values are
            // replaced.
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, qualityFrequency.ID);
            param.addParameter("@ItemID", SqlDbType.BigInt, 8, qualityFrequency.ItemID);
            param.addParameter("@Position", SqlDbType.NVarChar, 50, qualityFrequency.Position);
            param.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityFrequency.CheckLayer);
            param.addParameter("@CycleCount", SqlDbType.Int, 4, qualityFrequency.CycleCount);
            param.addParameter("@CycleType", SqlDbType.TinyInt, 1, qualityFrequency.CycleType);
            param.addParameter("@CycleValue", SqlDbType.Int, 4, qualityFrequency.CycleValue);
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityFrequency.CreateUserID);
            param.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityFrequency.CreateDate);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityFrequency.UpdateUserID);
            param.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityFrequency.UpdateDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Quality_QualityFrequency set ItemID=@ItemID,Position=@Position,CheckLayer=@CheckLayer,CycleCount=@CycleCount,CycleType=@CycleType,CycleValue=@CycleValue,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            // Only the row with the matching ID changes; an ID with no row changes nothing.
            sbSql.AppendLine("where ID=@ID");

            ReturnCode rc = DataSource.Execute(sbSql.ToString(), param);
            return rc;
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        public DataTable SearchDataByCondition(string whereCondition)
        {
            DataTable dtb = new DataTable();
            // CheckLayer 3 maps to 总部级, 2 to 分公司级 and any other value to 项目级. CycleName joins
            // count, type word and value: CycleCount 2, CycleType 2 and CycleValue 3 give "2周3". A
            // null count or value becomes 0 through ISNULL's int conversion. The "where 1=1" lets
            // whereCondition be empty or begin with AND.
            string sql = @"select *
                        ,case when CheckLayer=3 then '总部级' when CheckLayer=2 then '分公司级' else '项目级' end CheckLayerName  
                        ,CONVERT(nvarchar(10),ISNULL(CycleCount,''))+case when CycleType=1 then '日' when CycleType=2 then '周' 
                        when CycleType=3 then '双周' when CycleType=4 then '半月' when CycleType=5 then '月' when CycleType=6 then '季'
                         when CycleType=7 then '半年' when CycleType=8 then '年' else '其它' end +CONVERT(nvarchar(10),ISNULL(CycleValue,'')) CycleName
                        from Quality_QualityFrequency with(nolock) where 1=1 " + whereCondition;
            DataSource.Query(sql.ToString(), null, dtb);
            return dtb;
        }
        /// <summary>
        /// 根据条件查询岗位信息
        /// </summary>
        public DataTable SearchPositionInfo(string cid)
        {
            // The rows come from System_ParamValue under one fixed ParamTypeID and are narrowed to
            // those whose ParamFlag equals cid.
            string sql = "select ParamValue,ParamValueName,ParamValueID from System_ParamValue with(nolock) Where ParamTypeID=30551205 and ParamFlag=@cid";
            ParameterList param = new ParameterList();
            param.addParameter("@cid", SqlDbType.NVarChar, 50, cid);
            DataTable dtb = new DataTable();
            DataSource.Query(sql.ToString(), param, dtb);
            return dtb;
        }
        /// <summary>
        /// 根据条件查询岗位信息
        /// </summary>
        public DataTable SearchSelectInfo(string where)
        {
            // The where text is appended after the fixed type filter, so it must be empty or start
            // with AND.
            string sql = "select * from System_ParamValue with(nolock) Where ParamTypeID=30551205 "+where;
            DataTable dtb = new DataTable();
            DataSource.Query(sql.ToString(), null, dtb);
            return dtb;
        }
        /// <summary>
        /// 批量保存
        /// </summary>
        public ReturnCode SaveBatch(string saveStr,string newStr,long ItemID)
        {
            // The parameters must be added in this order, because @ErrMsg is read back below by
            // position 3.
            ParameterList param = new ParameterList();
            param.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            param.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            param.addParameter("@newSaveStr", SqlDbType.NVarChar, -1, newStr);
            param.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);

            ReturnCode rc = DataSource.RunProc("Quality_QualityFrequency_SaveBatch", param);
            // Return codes of -9010 or lower replace rc.Summary with the @ErrMsg text. Other codes
            // keep the summary that RunProc set.
            if (rc.Code <= -9010)
                rc.Summary = param.getParameter(3).Value.ToString();

            return rc;
        }
        /// <summary>
        /// 删除岗位职责前校验，
        /// </summary>
        public int DeletePosInfo(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // SafeIdList filters ids before they go into the IN list, so "12, 15;x" becomes
            // "12,15".
            string sql = "select count(1) from Quality_QualityPlan with(nolock) where FrequencyID in (" + SafeIdList(ids) + ")";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            // The first cell of the first table is the number of plan rows that reference any of
            // the given frequencies; 0 means none do.
            int i = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return i;
        }
        /// <summary>
        /// 获取频率信息
        /// </summary>
        public DataSet GetFrequencyInfo(long StandardID, long PrecinctID, int CheckLayer,string saveStr)
        {
            // The procedure's result sets are returned as they are, and the DataSet is returned
            // whatever rc holds.
            ParameterList param = new ParameterList();
            param.addParameter("@StandardID", SqlDbType.BigInt, 8, StandardID);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PrecinctID);
            // The int CheckLayer is bound as BigInt.
            param.addParameter("@CheckLayer", SqlDbType.BigInt, 8, CheckLayer);
            param.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_GetBatch", param, ds);

            return ds;
        }
        /// <summary>
        /// 获取只有检查点没有检查项的质量计划频率信息
        /// </summary>
        public DataTable GetOnlyPointInfo(long StandardID, long PrecinctID, int CheckLayer)
        {
            // The WHERE clause tests columns of the left-joined schedule S, so rows with no
            // matching schedule, or with no point D to supply PrecinctID, are dropped. Rows pass
            // the status test only when the point's PointStatus is 0 or null. GROUP BY A.ID
            // returns each frequency ID once, in ascending order.
            string sql = @"select A.ID
                        from  Quality_QualityFrequency A with(nolock)
                        inner join Quality_QualityCheckStandardItem B with(nolock) on B.ID=A.ItemID
                        left join Quality_QualityPointItem C with(nolock) on C.ItemID=A.ItemID 
                        left join Quality_QualityPoint D with(nolock) on D.ID=C.PointID
                        left join Quality_QualitySchdule S with(nolock) on S.StandardID=B.QualityCheckStandardID
                                  and S.PrecinctID=D.PrecinctID and S.CheckLayer=A.CheckLayer
                        where ISNULL(d.PointStatus,0)=0  and S.StandardID=" + StandardID + " and S.PrecinctID=" + PrecinctID + " and S.CheckLayer=" + CheckLayer + " group by A.ID\r\n                          order by A.ID ";
            DataTable dtb = new DataTable();
            DataSource.Query(sql.ToString(), null, dtb);

            return dtb;
        }

        public DataTable GetOnlyPointItemInfo(string SchduleID)
        {
            // Same joins and filters as GetOnlyPointInfo, but keyed on one schedule ID and without
            // GROUP BY. A frequency ID can therefore appear once for each point item that matches.
            string sql = @"select A.ID
                        from  Quality_QualityFrequency A with(nolock)
                        inner join Quality_QualityCheckStandardItem B with(nolock) on B.ID=A.ItemID
                        left join Quality_QualityPointItem C with(nolock) on C.ItemID=A.ItemID 
                        left join Quality_QualityPoint D with(nolock) on D.ID=C.PointID
                        left join Quality_QualitySchdule S with(nolock) on S.StandardID=B.QualityCheckStandardID
                                  and S.PrecinctID=D.PrecinctID and S.CheckLayer=A.CheckLayer
                        where ISNULL(d.PointStatus,0)=0  and S.ID=@SchduleID order by A.ID ";
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            DataTable dtb = new DataTable();
            DataSource.Query(sql.ToString(), param, dtb);

            return dtb;
        }
        /// <summary>
        /// 编辑、详细时判断计划是否生成了计划
        /// </summary>
        public int GetIsCreate(string ID)
        {
            string sql = "SELECT IsCreate from Quality_QualitySchdule where ID = @ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dtb = new DataTable();
            DataSource.Query(sql, param, dtb);

            // A missing schedule gives 0, the same as a schedule whose IsCreate is 0.
            return dtb.Rows.Count > 0 ? Convert.ToInt32( dtb.Rows[0]["IsCreate"]) : 0;
        }
        /// <summary>
        /// 自动生成计划
        /// </summary>
        public ReturnCode BatchProduce(string SchduleID,string num,string UserID)
        {
            // The DataTable receives whatever the procedure selects but is not returned; only rc
            // reaches the caller.
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            param.addParameter("@Num", SqlDbType.BigInt, 8, num);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataTable dtb = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_BatchProduce", param, dtb);

            return rc;
        }
        /// <summary>
        /// 第二次生成计划
        /// </summary>
        public ReturnCode BatchProduceAgain(string SchduleID, string num, string UserID)
        {
            // Takes the same parameters as BatchProduce; only the procedure name differs.
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            param.addParameter("@Num", SqlDbType.BigInt, 8, num);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataTable dtb = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityPlan_BatchProduceAgain", param, dtb);

            return rc;
        }
        /// <summary>
        /// 修复问题数据
        /// </summary>
        public ReturnCode RepairQualityPlan(string SchduleID, string UserID)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            // @IsShow is always passed as 0.
            param.addParameter("@IsShow", SqlDbType.TinyInt, 4, 0);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataTable dtb = new DataTable();
            ReturnCode rc = DataSource.RunProc("Quality_QualityFrequency_Generate_Repair", param, dtb);

            return rc;
        }

        /// <summary>
        /// 获取设置抽检的检查点检查项
        /// </summary>
        public DataTable GetPointItemExaminInfo(long StandardID, long PrecinctID)
        {
            // Returns point items whose point has IsExamin=1 and whose item belongs to the given
            // standard, within the given precinct. Both IDs are numeric, so only digits and a sign
            // enter the SQL.
            string sql = "select A.* from Quality_QualityPointItem A with(nolock)\r\n                        inner join Quality_QualityCheckStandardItem B with(nolock) on B.ID=A.ItemID\r\n                        inner join Quality_QualityPoint C with(nolock) on C.ID=A.PointID \r\n                        where C.IsExamin=1 and B.QualityCheckStandardID=" + StandardID + " and C.PrecinctID=" + PrecinctID;
            DataTable dtb = new DataTable();
            DataSource.Query(sql.ToString(), null, dtb);

            return dtb;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // After SafeIdList, an input such as "3,a4 ,-5" deletes IDs 3, 4 and -5.
            rc = DataSource.Execute("Delete from Quality_QualityFrequency where id in(" + SafeIdList(ids) + ")", null);
            return rc;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // The single ID is turned into text and sent through the list overload.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 插入计划岗位人员
        /// </summary>
        public ReturnCode InsertSchduleUser(string SchduleID,string Position,string UserID)
        {
            ReturnCode rc = new ReturnCode();
            // Adds one row per call. Position takes up to 50 characters, the same as the frequency
            // table's Position.
            string sql = "Insert into Quality_QualitySchduleUser(SchduleID,Position,UserID) values(@SchduleID,@Position,@UserID)";
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            param.addParameter("@Position", SqlDbType.NVarChar, 50, Position);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            rc = DataSource.Execute(sql, param);
            return rc;
        }
        /// <summary>
        /// 删除计划岗位人员
        /// </summary>
        public ReturnCode DeleteSchduleUser(string SchduleID)
        {
            ReturnCode rc = new ReturnCode();
            // Removes every user row for the schedule. Calling it before InsertSchduleUser
            // therefore replaces the list instead of adding to it.
            string sql = "delete from Quality_QualitySchduleUser where SchduleID=@SchduleID";
            ParameterList param = new ParameterList();
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            rc = DataSource.Execute(sql, param);
            return rc;
        }
        /// <summary>
        /// 保存计划岗位人员
        /// </summary>
        public ReturnCode SaveSchduleUser(long standardID,string saveStr)
        {
            ParameterList param = new ParameterList();
            // The value named standardID is bound to the procedure's @SchduleID parameter.
            param.addParameter("@SchduleID", SqlDbType.BigInt, 8, standardID);
            param.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Quality_QualitySchduleUser_Save", param);

            return rc;
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        public QualityFrequencyEntity GetEntity(long id)
        {
            // Get returns at most the row with this id. With no such row, Rows[0] throws, so id
            // must exist.
            DataTable dtb = Get(id);
            return ConvertEntity(dtb.Rows[0]);
        }

        /// <summary>
        /// 分页查询实体列表
        /// </summary>
        public List<QualityFrequencyEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // GetByQuery fills totalCount from the procedure's second result set; this method only
            // maps the page rows.
            DataTable dtb = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<QualityFrequencyEntity> list = new List<QualityFrequencyEntity>();
            QualityFrequencyEntity entity;
            foreach (DataRow dr in dtb.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 新增插入
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Field names and values are appended in the same loop, so they stay paired even
            // though Hashtable order is unspecified.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // Each key becomes a bracketed column name with spaces removed and "]" doubled.
                // For example, key "Item ID" becomes [ItemID].
                sbFields.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string is stored as NULL, and any other value is quoted as text.
                // {CycleCount:"3", Position:""} gives values '3',Null in the order the keys come
                // out.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    sbValues.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValues.Append("Null,");
                }
            }
            // With an empty table no statement is built, so the query runs with empty text and id
            // falls back to 0.
            if (sbFields.Length > 0)
            {
                sbSql.AppendLine("Insert into Quality_QualityFrequency ");
                sbSql.AppendLine("(");
                // Substring drops the trailing comma left by the last field, and the same is done
                // for the values below.
                sbSql.AppendLine(sbFields.ToString().Substring(0, sbFields.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValues.ToString().Substring(0, sbValues.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dataTable = new DataTable();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), null, dataTable);
            // As in the typed Insert, SCOPE_IDENTITY supplies the new id, and 0 means no row came
            // back.
            id = dataTable.Rows.Count > 0 ? PublicFuction.CNullToInt64(dataTable.Rows[0][0]) : 0;
            return rc;
        }

        /// <summary>
        /// 修改
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            sbSql.AppendLine("Update Quality_QualityFrequency Set");
            // index starts at 1 and becomes 2 after the first key. Every later key is therefore
            // preceded by a comma, and the first is not.
            int index = 1;
            while (enumerator.MoveNext())
            {
                if (index > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    index++;
                }
                sbSql.Append("[" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Only the emptiness test trims the value; a non-blank value is stored untrimmed
                // with single quotes doubled. A value of " " becomes Null.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }
            if (sbSql.Length > 0)
            {
                // The numeric id is appended directly, so {CycleCount:"3"} with id 7 gives
                // "[CycleCount]='3' where ID=7".
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }

        private DataTable Get(long id)
        {
            StringBuilder sbSql = new StringBuilder();
            // Two left joins on System_Users add the creator and updater names. The row is still
            // returned when either user is missing, with the name left null.
            sbSql.AppendLine("select a.*,a7.UserName as CreateUserName,a9.UserName as UpdateUserName from Quality_QualityFrequency a with(nolock) ");
            sbSql.AppendLine("          left join System_Users a7 with(nolock) on a.CreateUserID=a7.UserID ");
            sbSql.AppendLine("          left join System_Users a9 with(nolock) on a.UpdateUserID=a9.UserID ");
            // id is a long, so only digits and a sign enter the SQL.
            sbSql.AppendLine("where a.Id=" + id);
            DataTable dtb = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dtb);
            return dtb;
        }

        private QualityFrequencyEntity ConvertEntity(DataRow dr)
        {
            QualityFrequencyEntity entity = new QualityFrequencyEntity();
            // A database null turns into "" through ToString, so each nullable column is parsed
            // only when present. Otherwise the entity keeps its default value.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["ItemID"].ToString() != "")
            {
                entity.ItemID = long.Parse(dr["ItemID"].ToString());
            }
            // Text columns are copied directly, so a null Position becomes "". The row must
            // contain every column named here, including CreateUserName and UpdateUserName, or the
            // indexer throws.
            entity.Position = dr["Position"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                entity.CheckLayer = byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["CycleCount"].ToString() != "")
            {
                entity.CycleCount = int.Parse(dr["CycleCount"].ToString());
            }
            if (dr["CycleType"].ToString() != "")
            {
                entity.CycleType = byte.Parse(dr["CycleType"].ToString());
            }
            if (dr["CycleValue"].ToString() != "")
            {
                entity.CycleValue = int.Parse(dr["CycleValue"].ToString());
            }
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

        /// <summary>
        /// The procedure must return the page rows in its first table and the total count in the
        /// first cell of its second table.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            param.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            param.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityFrequency_GetByQuery", param, ds);
            // Reading Tables[1] fails if the procedure returns fewer than two result sets.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Runs the same query and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Quality_QualityFrequency_GetByQueryCount", param, ds);
            // The count is read from the first cell of the procedure's only expected result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        private static string SafeIdList(string ids)
        {
            // A null input becomes "", and every character except digits, commas and minus signs
            // is removed.
            return Regex.Replace(ids ?? "", @"[^\d,\-]", "");
        }

        public QualityFrequency()
        {
        }
    }
}
