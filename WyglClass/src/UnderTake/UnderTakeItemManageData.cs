/*
 * Reads and writes rows of UnderTake_ItemManageData and its detail table
 * UnderTake_ItemManageDataDetail, sending every statement or stored-procedure call through
 * DataSource and reporting the outcome as a ReturnCode. Master rows are inserted and updated
 * either from a typed entity with bound parameters or from a Hashtable of column/value pairs
 * turned into SQL text. Reads go through the private Get and GetByQuery, and ConvertEntity turns
 * each returned row into an entity. Detail rows for a master are first copied from
 * System_ParamValue by InsertDetail, and UpdateFile later sets their FileID. UnderTakePlanEntity
 * is a separate property bag that holds no database logic.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.UnderTake
{
	/// <summary>
	/// ItemManageData数据访问层。
	/// </summary>
    /// <summary>
    /// ItemManageData数据访问层。
    /// </summary>
    public class UnderTakeItemManageData
    {

        /// <summary>
        /// 插入一条数据.
        /// </summary>
        public ReturnCode Insert(UnderTakeItemManageDataEntity underTakeItemManageData, out long id)
        {
            // Only these five columns are written, so UpdateUserID, CreateDate, UpdateDate and any
            // other column get whatever the table itself supplies.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakeItemManageData.PrecinctID);
            parameters.addParameter("@PrecinctName", SqlDbType.VarChar, 100, underTakeItemManageData.PrecinctName);
            parameters.addParameter("@DataName", SqlDbType.VarChar, 100, underTakeItemManageData.DataName);
            parameters.addParameter("@CheckDate", SqlDbType.DateTime, 8, underTakeItemManageData.CheckDate);
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeItemManageData.CreateUserID);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  UnderTake_ItemManageData(PrecinctID,PrecinctName,DataName,CheckDate,CreateUserID)");
            strSql.AppendLine("     values(@PrecinctID,@PrecinctName,@DataName,@CheckDate,@CreateUserID)");
            // SCOPE_IDENTITY runs in the same batch as the insert, so it returns the identity
            // created by this insert and comes back as the single cell of dtTemp.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dtTemp = new DataTable();
            ReturnCode retValue = DataSource.Query(strSql.ToString(), parameters, dtTemp);
            // When the query yields no row, id is set to 0, so callers should read retValue and
            // treat an id of 0 as no new row.
            if (dtTemp.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dtTemp.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return retValue;
           
        }

        /// <summary>
        /// 修改一条数据.
        /// </summary>
        public ReturnCode Update(UnderTakeItemManageDataEntity underTakeItemManageData)
        {
            ParameterList parameters = new ParameterList();
            // CreateUserID is not part of this update, so the creator stays as inserted, and the
            // statement does not touch UpdateUserID or UpdateDate.
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, underTakeItemManageData.ID);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 8, underTakeItemManageData.PrecinctID);
             parameters.addParameter("@PrecinctName", SqlDbType.VarChar, 100, underTakeItemManageData.PrecinctName);
            parameters.addParameter("@DataName", SqlDbType.VarChar, 100, underTakeItemManageData.DataName);
            parameters.addParameter("@CheckDate", SqlDbType.DateTime, 8, underTakeItemManageData.CheckDate);
        
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update UnderTake_ItemManageData set PrecinctID=@PrecinctID,PrecinctName=@PrecinctName,DataName=@DataName,CheckDate=@CheckDate");
            strSql.AppendLine("where ID=@ID");
            ReturnCode retValue = DataSource.Execute(strSql.ToString(), parameters);
            return retValue;
        }


        /// <summary>
        /// 删除一条数据.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode retValue = new ReturnCode();
            // Every character except digits, commas and minus signs is removed before the list is
            // spliced into in(...); for example "12, 34;x" becomes "12,34", and a null ids is
            // handled as an empty string.
            string safeIds = System.Text.RegularExpressions.Regex.Replace(ids ?? "", @"[^0-9,\-]", "");
            retValue = DataSource.Execute("Delete from UnderTake_ItemManageData where id in(" + safeIds + ")");
            return retValue;
        }

        /// <summary>
        /// 删除一条数据.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // A single id is turned into a one-element list so that the string overload builds the
            // only delete statement.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 得到一个对象实体.
        /// </summary>
        public UnderTakeItemManageDataEntity GetEntity(long id)
        {
            // Get filters on one id; when no row matches, the table is empty and reading Rows[0]
            // throws instead of returning null.
            DataTable dtTemp = Get(id);
            return ConvertEntity(dtTemp.Rows[0]);
        }

        /// <summary>
        /// 得到一个对象实体.
        /// </summary>
        public List<UnderTakeItemManageDataEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The rows and totalCount come from the same stored-procedure call, and the list keeps
            // the order in which the procedure returns the rows.
            DataTable dtTemp = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<UnderTakeItemManageDataEntity> entityList = new List<UnderTakeItemManageDataEntity>();
            foreach (DataRow dr in dtTemp.Rows)
            {
                UnderTakeItemManageDataEntity entity = ConvertEntity(dr);
                entityList.Add(entity);
            }
            return entityList;
        }

        /// <summary>
        /// 插入一条扩展表数据
        /// </summary>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            // Column names and values are appended in one pass over the enumerator, so each value
            // stays lined up with its key even though Hashtable gives no fixed order.
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder StrSQL = new StringBuilder();
            StringBuilder strKey = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Each key becomes a bracketed column name: it is passed through CStrToSqlStr, its
                // spaces are removed, and any ] is doubled, so a key "My Col" turns into
                // "[MyCol],".
                strKey.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is exactly empty is written as Null, while every other value
                // becomes a quoted string literal, so numbers and dates depend on SQL Server
                // converting that text.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            // With an empty Hashtable no statement is built, StrSQL stays empty, and the query
            // that follows returns no rows, so id ends up as 0.
            if (strKey.Length > 0)
            {
                StrSQL.AppendLine("Insert into UnderTake_ItemManageData ");
                StrSQL.AppendLine("(");
                // Substring drops the trailing comma left by the loop, so "[A],[B]," becomes
                // "[A],[B]"; the value list on the next lines is trimmed the same way.
                StrSQL.AppendLine(strKey.ToString().Substring(0, strKey.ToString().Length - 1));
                StrSQL.AppendLine(")");
                StrSQL.AppendLine("values");
                StrSQL.AppendLine("(");
                StrSQL.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                StrSQL.AppendLine(")");
                StrSQL.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dtTemp = new DataTable();
            ReturnCode retValue = DataSource.Query(StrSQL.ToString(), null, dtTemp);
            if (dtTemp.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dtTemp.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return retValue;
        }

        /// <summary>
        /// 修改一条扩展表中的数据
        /// </summary>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            // Unlike the Hashtable Insert, keys here keep their spaces and skip CStrToSqlStr, and
            // only single quotes in values are doubled.
            StringBuilder StrSQL = new StringBuilder();
            System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StrSQL.AppendLine("Update UnderTake_ItemManageData Set");
            // index marks whether the first pair has been written: the first pass only raises it
            // to 2, and every later pass adds a comma before its pair, which gives
            // "[A]='1',[B]=Null".
            int index = 1;
            while (myEnumerator.MoveNext())
            {
                if (index > 1)
                {
                    StrSQL.Append(",");
                }
                else
                {
                    index++;
                }
                StrSQL.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Values are trimmed before the check, so a value of only spaces becomes Null
                // here, while Insert writes such a value as a quoted string.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    StrSQL.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    StrSQL.Append("Null");
                }
            }
            // StrSQL already holds the "Update ... Set" header at this point, so this condition is
            // always true and the where clause is always appended.
            if (StrSQL.Length > 0)
            {
                // id is a long, so the text added to the where clause consists only of digits and
                // an optional minus sign.
                StrSQL.AppendLine(" where ID=" + id);
            }
            ReturnCode retValue = DataSource.Execute(StrSQL.ToString());
            return retValue;
        }


        /// <summary>
        /// 获取检查记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetItemManageDataDetail(long id)
        {
            StringBuilder StrSQL = new StringBuilder();
            // This returns every detail row whose MastID matches, including the rows seeded by
            // InsertDetail, and an empty table when there are none.
            StrSQL.AppendLine("select * from UnderTake_ItemManageDataDetail a");
            StrSQL.AppendLine("where a.MastID =" + id);

            DataTable dtValue = new DataTable();
            DataSource.Query(StrSQL.ToString(), null, dtValue);
            return dtValue;
        }

        /// <summary>
        /// 获取检查记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetItemManageDataParam()
        {
            StringBuilder StrSQL = new StringBuilder();
            // This returns the same System_ParamValue rows, selected by the same ParamTypeID, that
            // InsertDetail copies into the detail table.
            StrSQL.AppendLine(" select * from System_ParamValue where ParamTypeID = '30560205' ");

            DataTable dtValue = new DataTable();
            DataSource.Query(StrSQL.ToString(), null, dtValue);
            return dtValue;
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode InsertDetail(string id)
        {
            // Each matching System_ParamValue row becomes one detail row of the master, with its
            // name and value copied over and FileID set to 0 until UpdateFile links an attachment;
            // nothing checks for existing rows, so a second call for the same master adds the set
            // again.
            ReturnCode rturnvalue = new ReturnCode();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MastID", SqlDbType.BigInt, 8, id);
            // The creator is taken from the current BelleRia.Ado.SystemUsers.UserID, not passed in
            // by the caller.
            parameters.addParameter("@CreateUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            rturnvalue = DataSource.Execute("Insert into UnderTake_ItemManageDataDetail (MastID,DataFileName,DataFileValue,FileID,CreateUserID)\r\n"
                + "  select @MastID,ParamValueName,ParamValue,0,@CreateUserID from System_ParamValue where ParamTypeID = '30560205'", parameters);
            return rturnvalue;
        }

        /// <summary>
        /// 更新将附件的ID保存到表
        /// </summary>
        /// <param name="fileid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode UpdateFile(long fileid, string id)
        {
            // The id here is the detail row's own ID, not the MastID of the master, so one
            // attachment is linked to one parameter row.
            ReturnCode rturnvalue = new ReturnCode();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@FileID", SqlDbType.BigInt, 8, fileid);
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
            rturnvalue = DataSource.Execute("Update UnderTake_ItemManageDataDetail set fileid = @FileID where id =@ID ", parameters);
            return rturnvalue;
        }

        /// <summary>
        /// This runs the stored procedure UnderTake_ItemManageData_SaveFile and returns only its
        /// ReturnCode, and whatever result sets it produces in dataSet are discarded.
        /// </summary>
        public ReturnCode SaveFile(string id, string SaveStr)
        {
            ReturnCode retValue = new ReturnCode();
            ParameterList parameters = new ParameterList();
            // id is sent as a 32-bit Int here, while the other methods send ids as BigInt, and
            // SaveStr is declared as NVarChar with a size of 1000.
            parameters.addParameter("@id", SqlDbType.Int, 4, id);
            parameters.addParameter("@SaveStr", SqlDbType.NVarChar, 1000, SaveStr);

            DataSet dataSet = new DataSet();
            retValue = DataSource.RunProc("UnderTake_ItemManageData_SaveFile", parameters, dataSet);
            return retValue;

        }
        #region 私有方法.
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        private DataTable Get(Int64 id)
        {
            // The two left joins to System_Users (a5 for the creator, a7 for the last updater)
            // provide the CreateUserName and UpdateUserName columns that ConvertEntity reads; a
            // row with no matching user is still returned, with an empty name.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a5.UserName as CreateUserName,a7.UserName as UpdateUserName from UnderTake_ItemManageData a ");
            strSql.AppendLine("          left join System_Users a5 on a.CreateUserID=a5.UserID ");
            strSql.AppendLine("          left join System_Users a7 on a.UpdateUserID=a7.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// 对象实体绑定数据
        /// </summary>
        private UnderTakeItemManageDataEntity ConvertEntity(DataRow dr)
        {
            // The row must contain every column named below, or the indexer throws; Get's select
            // provides them, and GetByQuery rows need them from the stored procedure.
            UnderTakeItemManageDataEntity entity = new UnderTakeItemManageDataEntity();
            // DBNull turns into "" through ToString, so each nullable column is checked for an
            // empty string, and a null leaves the entity property at its default value.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["PrecinctID"].ToString() != "")
            {
                entity.PrecinctID = Int64.Parse(dr["PrecinctID"].ToString());
            }
            entity.PrecinctName = dr["PrecinctName"].ToString();
            entity.DataName = dr["DataName"].ToString();
            if (dr["CheckDate"].ToString() != "")
            {
                // Dates are parsed from their ToString text, so the string written by the current
                // culture is read back by DateTime.Parse under that same culture.
                entity.CheckDate = DateTime.Parse(dr["CheckDate"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return entity;
        }

        /// <summary>
        /// UnderTake_ItemManageData_GetByQuery is expected to return two result sets: the page of
        /// rows in table 0 and the total count in the first cell of table 1.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
             ParameterList parameters = new ParameterList();
          
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsTemp = new DataSet();
            ReturnCode retValue = DataSource.RunProc("UnderTake_ItemManageData_GetByQuery", parameters, dsTemp);
            // retValue is not checked; the count is read directly from the second table, so a call
            // that returns fewer than two tables throws here.
            totalCount = PublicFuction.CNullToInt(dsTemp.Tables[1].Rows[0][0]);
            return dsTemp.Tables[0];
        }

        /// <summary>
        /// This overload hides the total count for callers that need only the page of rows.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalcount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalcount);
        }

        /// <summary>
        /// This count-only procedure takes just the condition and returns the count in the first
        /// cell of its first table.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dsTemp = new DataSet();
            ReturnCode retValue = DataSource.RunProc("UnderTake_ItemManageData_GetByQueryCount", parameters, dsTemp);
            return PublicFuction.CNullToInt(dsTemp.Tables[0].Rows[0][0]);
        }

        #endregion
    }
    #region 实体类.
    /// <summary>
    /// UnderTakePlanEntity对应表 UnderTake_Plan.
    /// 序列化方式:XMLSerializer .
    /// </summary>
    ///[说明]
    /// <history>
    /// [2007-6-9] 创建.
    /// </history>
    public class UnderTakePlanEntity
    {
        /// <summary>
        /// 构造函数.
        /// </ summary>
        public UnderTakePlanEntity()
        {

        }
        /// <summary>
        /// 构造函数.
        /// </ summary>
        public UnderTakePlanEntity(long iD, long schduleID, long pointItemID, long precinctID, byte isChecked,
            DateTime planDate, long planUserID, string planUserName, long checkUserID, string checkUserName, DateTime checkDate,
             DateTime checkStart, DateTime checkEnd, decimal itemScore, decimal checkScore, int itemCount, int noPassCount, long createUserID,
            string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate,
            long FrequencyID, DateTime PlanEndDate, long CycleCount, long CycleType, long CycleValue)
        {
            // The constructor takes 28 arguments by position, and FrequencyID and PlanEndDate come
            // after updateDate instead of next to PlanDate, so callers must follow the parameter
            // order, not the order in which the properties are declared.
            this._ID = iD;
            this._SchduleID = schduleID;
            this._PointItemID = pointItemID;
            this._PrecinctID = precinctID;
            this._IsChecked = isChecked;
            this._PlanDate = planDate;
            this._PlanUserID = planUserID;
            this._PlanUserName = planUserName;
            this._CheckUserID = checkUserID;
            this._CheckUserName = checkUserName;
            this._CheckDate = checkDate;
            this._CheckStart = checkStart;
            this._CheckEnd = checkEnd;
            this._ItemScore = itemScore;
            this._CheckScore = checkScore;
            this._ItemCount = itemCount;
            this._NoPassCount = noPassCount;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._FrequencyID = FrequencyID;
            this._PlanEndDate = PlanEndDate;
            this._CycleCount = CycleCount;
            this._CycleType = CycleType;
            this._CycleValue = CycleValue;
        }
        #region 公共属性.

        /// <summary>
        /// Each property is a plain get/set over its backing field with no checks; after the
        /// parameterless constructor, the numbers are 0, the strings null and the dates
        /// DateTime.MinValue.
        /// </summary>
        private long _ID;
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        private long _SchduleID;
        public long SchduleID
        {
            set { _SchduleID = value; }
            get { return _SchduleID; }
        }
        private long _PointItemID;
        public long PointItemID
        {
            set { _PointItemID = value; }
            get { return _PointItemID; }
        }
        private long _PrecinctID;
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }
        /// <summary>
        /// IsChecked is stored as a byte, not a bool, so it holds whatever numeric value the caller
        /// gives it.
        /// </summary>
        private byte _IsChecked;
        public byte IsChecked
        {
            set { _IsChecked = value; }
            get { return _IsChecked; }
        }
        private DateTime _PlanDate;
        public DateTime PlanDate
        {
            set { _PlanDate = value; }
            get { return _PlanDate; }
        }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        private DateTime _PlanEndDate;
        public DateTime PlanEndDate
        {
            set { _PlanEndDate = value; }
            get { return _PlanEndDate; }
        }
        private long _PlanUserID;
        public long PlanUserID
        {
            set { _PlanUserID = value; }
            get { return _PlanUserID; }
        }
        private string _PlanUserName;
        public string PlanUserName
        {
            set { _PlanUserName = value; }
            get { return _PlanUserName; }
        }
        private long _CheckUserID;
        public long CheckUserID
        {
            set { _CheckUserID = value; }
            get { return _CheckUserID; }
        }
        private string _CheckUserName;
        public string CheckUserName
        {
            set { _CheckUserName = value; }
            get { return _CheckUserName; }
        }
        private DateTime _CheckDate;
        public DateTime CheckDate
        {
            set { _CheckDate = value; }
            get { return _CheckDate; }
        }
        private DateTime _CheckStart;
        public DateTime CheckStart
        {
            set { _CheckStart = value; }
            get { return _CheckStart; }
        }
        private DateTime _CheckEnd;
        public DateTime CheckEnd
        {
            set { _CheckEnd = value; }
            get { return _CheckEnd; }
        }
        private decimal _ItemScore;
        public decimal ItemScore
        {
            set { _ItemScore = value; }
            get { return _ItemScore; }
        }
        private decimal _CheckScore;
        public decimal CheckScore
        {
            set { _CheckScore = value; }
            get { return _CheckScore; }
        }
        private int _ItemCount;
        public int ItemCount
        {
            set { _ItemCount = value; }
            get { return _ItemCount; }
        }
        private int _NoPassCount;
        public int NoPassCount
        {
            set { _NoPassCount = value; }
            get { return _NoPassCount; }
        }
        private long _CreateUserID;
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        private string _CreateUserName;
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        private long _UpdateUserID;
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        private string _UpdateUserName;
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
        /// <summary>
        /// 周期参数
        /// </summary>
        private long _FrequencyID;
        public long FrequencyID
        {
            set { _FrequencyID = value; }
            get { return _FrequencyID; }
        }
        private long _CycleCount;
        public long CycleCount
        {
            set { _CycleCount = value; }
            get { return _CycleCount; }
        }
        private long _CycleType;
        public long CycleType
        {
            set { _CycleType = value; }
            get { return _CycleType; }
        }
        private long _CycleValue;
        public long CycleValue
        {
            set { _CycleValue = value; }
            get { return _CycleValue; }
        }
        #endregion
    }
    #endregion
}
