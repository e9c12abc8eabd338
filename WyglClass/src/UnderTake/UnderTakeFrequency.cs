/*
 * Reads and writes inspection-frequency rows in UnderTake_Frequency, plus related schedule,
 * schedule-user, point and plan data. Every call goes through DataSource, either as hand-built SQL
 * or as a stored procedure. The typed Insert and Update bind each entity field as a parameter. The
 * Hashtable overloads build column lists and values from the table's keys instead. GetEntity
 * chains the private Get query into ConvertEntity, which needs the joined user-name columns that
 * only Get selects. DeletePosInfo and Delete(string) both turn a comma-separated ID string into
 * numbered parameters through BuildIdParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.UnderTake
{
    /// <summary>
    /// Declares no fields, so each method is an independent call against DataSource and instances
    /// share nothing between calls.
    /// </summary>
    public class UnderTakeFrequency : BusinessBase
    {
        #region 新增行业清洁度检查频率数据 Insert(UnderTakeFrequency UnderTakeFrequency, out long id)
        /// <summary>
        /// Inserts one row from the entity and returns its new key through id. The batch ends in
        /// select SCOPE_IDENTITY(), so one Query call both inserts and reads the key back. When
        /// that query yields no row, id is set to 0.
        /// </summary>
        public ReturnCode Insert(UnderTakeFrequencyEntity underTakeFrequency, out long id)
        {
            ParameterList paraList = new ParameterList();
            // Sizes match the SQL types: 8 for BigInt and DateTime, 4 for Int, 1 for TinyInt and
            // 50 for the Position NVarChar.
            paraList.addParameter("@ItemID", SqlDbType.BigInt, 8, underTakeFrequency.ItemID);
            paraList.addParameter("@Position", SqlDbType.NVarChar, 50, underTakeFrequency.Position);
            paraList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, underTakeFrequency.CheckLayer);
            paraList.addParameter("@CycleCount", SqlDbType.Int, 4, underTakeFrequency.CycleCount);
            paraList.addParameter("@CycleType", SqlDbType.TinyInt, 1, underTakeFrequency.CycleType);
            paraList.addParameter("@CycleValue", SqlDbType.Int, 4, underTakeFrequency.CycleValue);
            paraList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, underTakeFrequency.CreateUserID);
            paraList.addParameter("@CreateDate", SqlDbType.DateTime, 8, underTakeFrequency.CreateDate);
            paraList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, underTakeFrequency.UpdateUserID);
            paraList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, underTakeFrequency.UpdateDate);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into UnderTake_Frequency(ItemID,Position,CheckLayer,CycleCount,CycleType,CycleValue,CreateUserID,CreateDate,UpdateUserID,UpdateDate)");
            strSql.AppendLine("     values(@ItemID,@Position,@CheckLayer,@CycleCount,@CycleType,@CycleValue,@CreateUserID,@CreateDate,@UpdateUserID,@UpdateDate)");
            // SCOPE_IDENTITY returns the identity made in this batch's scope, so keys generated by
            // triggers on other tables are not picked up.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable tblID = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), paraList, tblID);
            if (tblID.Rows.Count > 0)
            {
                // SCOPE_IDENTITY yields a decimal, so the cell is converted rather than cast
                // directly to long.
                id = PublicFuction.CNullToInt64(tblID.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        #endregion

        #region 修改行业清洁度检查频率数据 Update(UnderTakeFrequency qualityFrequency)
        /// <summary>
        /// Overwrites every column of the row whose ID matches, CreateUserID and CreateDate
        /// included. The entity must therefore carry the original creation values, or they are
        /// replaced.
        /// </summary>
        public ReturnCode Update(UnderTakeFrequencyEntity qualityFrequency)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.BigInt, 8, qualityFrequency.ID);
            paraList.addParameter("@ItemID", SqlDbType.BigInt, 8, qualityFrequency.ItemID);
            paraList.addParameter("@Position", SqlDbType.NVarChar, 50, qualityFrequency.Position);
            paraList.addParameter("@CheckLayer", SqlDbType.TinyInt, 1, qualityFrequency.CheckLayer);
            paraList.addParameter("@CycleCount", SqlDbType.Int, 4, qualityFrequency.CycleCount);
            paraList.addParameter("@CycleType", SqlDbType.TinyInt, 1, qualityFrequency.CycleType);
            paraList.addParameter("@CycleValue", SqlDbType.Int, 4, qualityFrequency.CycleValue);
            paraList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, qualityFrequency.CreateUserID);
            paraList.addParameter("@CreateDate", SqlDbType.DateTime, 8, qualityFrequency.CreateDate);
            paraList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, qualityFrequency.UpdateUserID);
            paraList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, qualityFrequency.UpdateDate);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update UnderTake_Frequency set ItemID=@ItemID,Position=@Position,CheckLayer=@CheckLayer,CycleCount=@CycleCount,CycleType=@CycleType,CycleValue=@CycleValue,CreateUserID=@CreateUserID,CreateDate=@CreateDate,UpdateUserID=@UpdateUserID,UpdateDate=@UpdateDate");
            strSql.AppendLine("where ID=@ID");
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), paraList);
            return returnCode; 
        }
        #endregion

        #region 按条件查询行业清洁度检查频率数据 SearchDataByCondition(string whereCondition)
        /// <summary>
        /// Returns every column plus two computed labels. whereCondition is appended after where
        /// 1=1, so it must be empty or start with a connective such as " and ItemID=5".
        /// </summary>
        public DataTable SearchDataByCondition(string whereCondition)
        {
            DataTable dtblQualityFrequency = new DataTable();
            // CheckLayerName maps 3 and 2 to their own labels and any other value, null included,
            // to a third. CycleName joins CycleCount, a unit label picked by CycleType 1 to 8
            // (other values get a fallback label) and CycleValue. A null count or value prints as
            // 0, because ISNULL's empty string is first converted to the int column type.
            string strSql = @"select *
                        ,case when CheckLayer=3 then '总部级' when CheckLayer=2 then '分公司级' else '项目级' end CheckLayerName  
                        ,CONVERT(nvarchar(10),ISNULL(CycleCount,''))+case when CycleType=1 then '日' when CycleType=2 then '周' 
                        when CycleType=3 then '双周' when CycleType=4 then '半月' when CycleType=5 then '月' when CycleType=6 then '季'
                         when CycleType=7 then '半年' when CycleType=8 then '年' else '其它' end +CONVERT(nvarchar(10),ISNULL(CycleValue,'')) CycleName
                        from UnderTake_Frequency with(nolock) where 1=1 " + whereCondition;
            DataSource.Query(strSql.ToString(), null, dtblQualityFrequency);
            return dtblQualityFrequency;
        }
        #endregion       
     
        #region 根据巡检部位，巡检项下拉所以请查询
        /// <summary>
        /// Returns value, name and ID of System_ParamValue rows in the fixed ParamTypeID whose
        /// ParamFlag equals cid, with cid bound as a parameter.
        /// </summary>
        public DataTable SearchPositionInfo(string cid)
        { 
            string strSql = "select ParamValue,ParamValueName,ParamValueID from System_ParamValue with(nolock) Where ParamTypeID=30551205 and ParamFlag=@Cid";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@Cid", SqlDbType.NVarChar, 50, cid);
            DataTable tblSearch = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, tblSearch);
            return tblSearch;
        }
        #endregion

        #region 查询下拉框绑定巡检位置信息
        /// <summary>
        /// Uses the same ParamTypeID filter as SearchPositionInfo but returns all columns and
        /// appends where verbatim, so it must be empty or begin with "and".
        /// </summary>
        public DataTable SearchSelectInfo(string where)
        {
            string strSql = "select * from System_ParamValue with(nolock) Where ParamTypeID=30551205 " + where;
            DataTable tblSearch = new DataTable();
            DataSource.Query(strSql.ToString(), null, tblSearch);
            return tblSearch;
        }
        #endregion

        #region 批量保存巡检频率
        /// <summary>
        /// Passes ItemID and the two batch strings to UnderTake_Frequency_SaveBatch. Size -1 makes
        /// each string an unbounded NVarChar, and this class does not parse either one.
        /// </summary>
        public ReturnCode SaveBatch(string saveStr, string newStr, Int64 ItemID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ItemID", SqlDbType.BigInt, 8, ItemID);
            paraList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            paraList.addParameter("@NewSaveStr", SqlDbType.NVarChar, -1, newStr);
            // Added with no value as the fourth parameter, index 3, which is read back by position
            // after the call, so reordering the parameters breaks that lookup.
            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            ReturnCode rc = DataSource.RunProc("UnderTake_Frequency_SaveBatch", paraList);

            // For codes at or below -9010, such as -9011, Summary is replaced by the @ErrMsg text.
            // A code of -9009 or 0 keeps the summary RunProc set.
            if (rc.Code <= -9010)
                rc.Summary = paraList.getParameter(3).Value.ToString();

            return rc;
        }
        #endregion
        #region 删除巡检项部位信息
        public int DeletePosInfo(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList paraList = new ParameterList();
            string strSql = "select count(1) from UnderTake_Plan with(nolock) where FrequencyID in (" + BuildIdParameters(ids, paraList) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            // count(1) with no group by always yields exactly one row, so Rows[0] exists whenever
            // the query has run.
            int num = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return num;
        }
        #endregion

        #region 查询批量巡检频率
        /// <summary>
        /// Runs UnderTake_Plan_GetBatch and returns every result set it produces in one DataSet.
        /// The ReturnCode is not passed back, and CheckLayer is sent as BigInt.
        /// </summary>
        public DataSet GetFrequencyInfo(Int64 StandardID, Int64 PrecinctID, int CheckLayer, string saveStr)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, StandardID);
            paraList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PrecinctID);
            paraList.addParameter("@CheckLayer", SqlDbType.BigInt, 8, CheckLayer);
            paraList.addParameter("@saveStr", SqlDbType.NVarChar, -1, saveStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_GetBatch", paraList, ds);
            return ds;
        }
        #endregion

        #region 查询没有点的点位项频率(执行与总部:项目)
        /// <summary>
        /// Lists frequency IDs, grouped and ordered by ID, for items of the schedule matching
        /// StandardID, PrecinctID and CheckLayer. A frequency counts when its point has PointStatus
        /// 0 or it has no point at all. The filters on S in the where clause drop rows without a
        /// schedule match, so that left join behaves as an inner join.
        /// </summary>
        public DataTable GetOnlyPointInfo(Int64 StandardID, Int64 PrecinctID, int CheckLayer)
        {
            string strSql = @"select A.ID
                        from UnderTake_Frequency A with(nolock)
                        inner join UnderTake_CheckStandardItem B with(nolock) on B.ID=A.ItemID
                        left join UnderTake_PointItem C with(nolock) on C.ItemID=A.ItemID 
                        left join UnderTake_Point D with(nolock) on D.ID=C.PointID
                        left join UnderTake_Schdule S with(nolock) on S.CheckStandardID=B.CheckStandardID
                                  and S.PrecinctID=D.PrecinctID and S.CheckLayer=A.CheckLayer
                        where ISNULL(d.PointStatus,0)=0  and S.StandardID=" + StandardID + " and S.PrecinctID=" + PrecinctID + " and S.CheckLayer=" + CheckLayer + " group by A.ID\r\n                          order by A.ID ";
            DataTable tblSearch = new DataTable();
            DataSource.Query(strSql.ToString(), null, tblSearch);
            return tblSearch;
        }
        #endregion

        #region 查询没有点的点位项频率(执行与地区:项目)
        /// <summary>
        /// Uses the same joins as GetOnlyPointInfo but is keyed on one schedule ID and has no group
        /// by. A frequency linked to several qualifying points therefore appears once per point.
        /// </summary>
        public DataTable GetOnlyPointItemInfo(string SchduleID)
        {
            string strSql =@"select A.ID
                        from UnderTake_Frequency A with(nolock)
                        inner join UnderTake_CheckStandardItem B with(nolock) on B.ID=A.ItemID
                        left join UnderTake_PointItem C with(nolock) on C.ItemID=A.ItemID 
                        left join UnderTake_Point D with(nolock) on D.ID=C.PointID
                        left join UnderTake_Schdule S with(nolock) on S.CheckStandardID=B.CheckStandardID
                                  and S.PrecinctID=D.PrecinctID and S.CheckLayer=A.CheckLayer
                        where ISNULL(d.PointStatus,0)=0  and S.ID=@SchduleID order by A.ID ";
            ParameterList paraList = new ParameterList();
            // Bound as NVarChar, so the server converts it to the type of S.ID for the comparison.
            paraList.addParameter("@SchduleID", SqlDbType.NVarChar, 50, SchduleID);
            DataTable tblSearch = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, tblSearch);
            return tblSearch;
        }
        #endregion

        #region 查询是否生产计划表
        /// <summary>
        /// Returns the schedule's IsCreate value, or 0 when no schedule has that ID.
        /// Convert.ToInt32 throws if the stored value is DBNull.
        /// </summary>
        public int GetIsCreate(string ID)
        { 
            string strSql="SELECT IsCreate from UnderTake_Schdule with(nolock) where ID = @ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 50, ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IsCreate"]) : 0;
        }
        #endregion

        #region 批量生产计划表
        /// <summary>
        /// The three strings go into BigInt parameters, so each must hold a whole number. Any rows
        /// the procedure returns land in dt and are dropped; only the ReturnCode reaches the
        /// caller.
        /// </summary>
        public ReturnCode BatchProduce(string SchduleID, string num, string UserID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            paraList.addParameter("@Num", SqlDbType.BigInt, 8, num);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_BatchProduce", paraList, dt);
            return rc;
        }
        #endregion

        #region 重新生产计划表
        /// <summary>
        /// Takes the same inputs and handles them the same way as BatchProduce, but calls
        /// UnderTake_Plan_BatchProduceAgain.
        /// </summary>
        public ReturnCode BatchProduceAgain(string SchduleID, string num, string UserID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@SchduleID", SqlDbType.BigInt, 8, SchduleID);
            paraList.addParameter("@Num", SqlDbType.BigInt, 8, num);
            paraList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("UnderTake_Plan_BatchProduceAgain", paraList, dt);
            return rc;
        }
        #endregion

        #region 查找巡检项一定要检查的点位
        /// <summary>
        /// Returns all UnderTake_PointItem columns for links whose point has IsExamin=1 and lies in
        /// PrecinctID, and whose item belongs to StandardID. The inner joins drop links that are
        /// missing either side.
        /// </summary>
        public DataTable GetPointItemExaminInfo(Int64 StandardID, Int64 PrecinctID)
        {
            string strSql = @"select A.* from UnderTake_PointItem A with(nolock)
                        inner join UnderTake_CheckStandardItem B with(nolock) on B.ID=A.ItemID
                        inner join UnderTake_Point C with(nolock) on C.ID=A.PointID 
                        where C.IsExamin=1 and B.CheckStandardID="+StandardID+" and C.PrecinctID="+PrecinctID;
            DataTable tblSearch = new DataTable();
            DataSource.Query(strSql.ToString(), null, tblSearch);
            return tblSearch;
        }
        #endregion

        #region 删除行业清洁度检查频率数据 Delete(string ids)
        /// <summary>
        /// Deletes every row whose id appears in the comma-separated ids, with each id bound as its
        /// own parameter. Null or blank ids give in(NULL), which deletes nothing.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            ParameterList paraList = new ParameterList();
            returnCode=DataSource.Execute("Delete from UnderTake_Frequency where id in(" + BuildIdParameters(ids, paraList) + ")", paraList);
            return returnCode;
            
        }
        #endregion

        #region 删除行业清洁度检查频率数据 Delete(long id)
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
        #endregion

        #region 点位项检查人
        /// <summary>
        /// Adds one schedule-user row with all three values bound as NVarChar(50). Nothing here
        /// prevents a duplicate row for the same schedule, position and user.
        /// </summary>
        public ReturnCode InsertSchduleUser(string SchduleID, string Position, string UserID)
        {
            ReturnCode returnCode = new ReturnCode();
            string  strSql = "Insert into UnderTake_SchduleUser(SchduleID,Position,UserID) values(@SchduleID,@Position,@UserID)";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@SchduleID", SqlDbType.NVarChar, 50, SchduleID);
            paraList.addParameter("@Position", SqlDbType.NVarChar, 50, Position);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 50, UserID);
            returnCode = DataSource.Execute(strSql, paraList);
            return returnCode;
        }
        /// <summary>
        /// Removes every user row of the schedule. Calling it before InsertSchduleUser replaces
        /// that schedule's user list rather than adding to it.
        /// </summary>
        public ReturnCode DeleteSchduleUser(string SchduleID)
        {
            ReturnCode returnCode = new ReturnCode();
            string strSql = "delete from UnderTake_SchduleUser where SchduleID=@SchduleID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@SchduleID", SqlDbType.NVarChar, 50, SchduleID);
            returnCode = DataSource.Execute(strSql, paraList);
            return returnCode;
        }
        #endregion

        #region 批量点位人规则保存
        public ReturnCode SaveSchduleUser(Int64 standardID, string saveStr)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@SchduleID", SqlDbType.BigInt, 8, standardID);
            paraList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("UnderTake_SchduleUser_Save", paraList);
            return rc;
        }
        #endregion

        #region 根据id返回行业清洁度检查频率实体 GetEntity(long id)
        /// <summary>
        /// Reads the row through Get and maps it. When no row has that id, Rows[0] throws
        /// IndexOutOfRangeException rather than returning null.
        /// </summary>
        public UnderTakeFrequencyEntity GetEntity(long id)
        {
            DataTable dtblQualityFrequency = Get(id);
            return ConvertEntity(dtblQualityFrequency.Rows[0]);
        }
        #endregion


        #region 新增行业清洁度检查频率 Insert(Hashtable ht)
        /// <summary>
        /// Builds the insert from the table's entries: each key becomes a bracketed column name and
        /// each value a quoted literal. Names and values are appended in the same pass, so they
        /// stay paired even though Hashtable order is unspecified.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator sIDE = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSqlName = new StringBuilder();
            StringBuilder strSqlValue = new StringBuilder();

            while (sIDE.MoveNext())
            {
                // After CStrToSqlStr, spaces are removed and ] is doubled inside the brackets. For
                // example, a key of "Cycle Count" that the helper leaves unchanged becomes
                // [CycleCount].
                strSqlName.Append("[" + PublicFuction.CStrToSqlStr(sIDE.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exact empty string becomes Null; whitespace-only values are kept, unlike
                // Update(Hashtable), which trims first. A null value throws on ToString.
                if (!sIDE.Value.ToString().Equals(string.Empty))
                {
                    strSqlValue.Append("'" + PublicFuction.CStrToSqlStr(sIDE.Value.ToString()) + "',");
                }
                else
                {
                    strSqlValue.Append("Null,");
                }
            }

            // An empty table leaves strSql empty, so the Query below receives an empty command.
            if (strSqlName.Length > 0)
            {
                strSql.AppendLine("Insert into UnderTake_Frequency ");
                strSql.AppendLine("(");
                strSql.AppendLine(strSqlName.ToString().Substring(0, strSqlName.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strSqlValue.ToString().Substring(0, strSqlValue.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable tblID = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, tblID);
            id = tblID.Rows.Count > 0 ? PublicFuction.CNullToInt64(tblID.Rows[0][0]) : 0;
            return rc;
        }
        #endregion

        #region 修改行业清洁度检查频率 Update(Hashtable ht)
        /// <summary>
        /// Builds one Set clause from the entries and targets the row by id. Values that are empty
        /// after trimming are written as Null, and all others are quoted with single quotes
        /// doubled.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator sIDE = ht.GetEnumerator();
            strSql.AppendLine("Update UnderTake_Frequency Set");
            // num only marks the first entry: it becomes 2 after the first column, and every later
            // column is preceded by a comma. Two entries therefore give [A]='1',[B]=Null.
            int num = 1;
            while (sIDE.MoveNext())
            {
                if (num > 1)
                {
                    strSql.Append(",");
                }
                else
                    num++;
                strSql.Append("[" + sIDE.Key.ToString().Replace("]", "]]") + "]=");
                if (!sIDE.Value.ToString().Trim().Equals(string.Empty))
                {
                    strSql.Append("'" + sIDE.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            string returnString = string.Empty;
            if (strSql.Length > 0)
                strSql.AppendLine(" where ID=" + id);
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }
        #endregion

        #region 查询行业清洁度检查频率 Get
        /// <summary>
        /// Selects the frequency row with the creator's and updater's names from System_Users. The
        /// left joins keep the row when a user ID has no match, leaving that name null.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,a7.UserName as CreateUserName,a9.UserName as UpdateUserName from UnderTake_Frequency a with(nolock) ");
            strSql.AppendLine("          left join System_Users a7 with(nolock) on a.CreateUserID=a7.UserID ");
            strSql.AppendLine("          left join System_Users a9 with(nolock) on a.UpdateUserID=a9.UserID ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dtblQualityFrequency = new DataTable();
            DataSource.Query(strSql.ToString(), null, dtblQualityFrequency);
            return dtblQualityFrequency;
        }
        #endregion

        #region 将DataRow类型转换为UnderTakeFrequencyEntity类型
        /// <summary>
        /// Each numeric or date column is parsed only when its text is non-empty, so DBNull, whose
        /// ToString is empty, leaves the entity's default. Position and both user names are copied
        /// as text, so a null becomes an empty string. The row must contain CreateUserName and
        /// UpdateUserName, which Get supplies.
        /// </summary>
        private UnderTakeFrequencyEntity ConvertEntity(DataRow dr)
        {
            UnderTakeFrequencyEntity underTakeFrequency = new UnderTakeFrequencyEntity();
            if (dr["ID"].ToString() != "")
            {
                underTakeFrequency.ID = Int64.Parse(dr["ID"].ToString());
            }
            if (dr["ItemID"].ToString() != "")
            {
                underTakeFrequency.ItemID = Int64.Parse(dr["ItemID"].ToString());
            }
            underTakeFrequency.Position = dr["Position"].ToString();
            if (dr["CheckLayer"].ToString() != "")
            {
                underTakeFrequency.CheckLayer = byte.Parse(dr["CheckLayer"].ToString());
            }
            if (dr["CycleCount"].ToString() != "")
            {
                underTakeFrequency.CycleCount = int.Parse(dr["CycleCount"].ToString());
            }
            if (dr["CycleType"].ToString() != "")
            {
                underTakeFrequency.CycleType = byte.Parse(dr["CycleType"].ToString());
            }
            if (dr["CycleValue"].ToString() != "")
            {
                underTakeFrequency.CycleValue = int.Parse(dr["CycleValue"].ToString());
            }
            if (dr["CreateUserID"].ToString() != "")
            {
                underTakeFrequency.CreateUserID = Int64.Parse(dr["CreateUserID"].ToString());
            }
            underTakeFrequency.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                // The date goes to text and back through the current culture on both sides, so the
                // round trip parses consistently.
                underTakeFrequency.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                underTakeFrequency.UpdateUserID = Int64.Parse(dr["UpdateUserID"].ToString());
            }
            underTakeFrequency.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                underTakeFrequency.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            return underTakeFrequency;
        }
        #endregion

        #region 将逗号分隔的ID列表转换为参数
        private static string BuildIdParameters(string ids, ParameterList paraList)
        {
            List<string> names = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                string value = part.Trim();
                if (value.Length == 0)
                    continue;
                string name = "@Id" + names.Count;
                paraList.addParameter(name, SqlDbType.NVarChar, 50, value);
                names.Add(name);
            }
            // With no usable pieces it returns NULL, so the caller's in (NULL) list matches no
            // row.
            return names.Count > 0 ? string.Join(",", names.ToArray()) : "NULL";
        }
        #endregion

    }

}
