/*
 * Runs SQL Server statements for a debt-collection workflow: a pool of law offices and lawyers,
 * sent charge letters, litigation records tied to a letter or to raw charge lines, and summaries
 * of those charge lines. The class holds no state, and each public method builds its own SQL text.
 * Caller values are either bound as named parameters in a ParameterList or formatted into the
 * text, then passed to DataSource.Query or DataSource.Execute. The paged queries share one shape:
 * an optional recursive expansion of house IDs into #House, a numbered SELECT INTO #tb, then one
 * page slice and a total count. Records also rely on call order: AddOrUpdateLitigationRecord
 * creates rows, UpdateLitigationRecordInFlow ties them to a workflow task, and later calls find
 * them by that task ID; UpdateLetterFlowState does the same for letters.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using BelleRia.Ado;
using WyglClass.Charge.Entity;


namespace WyglClass.Charge
{
    /// <summary>
    /// Has no fields, so instances carry nothing between calls. Every method that has a try block
    /// rethrows whatever its DataSource call raises, so the caller sees each failure.
    /// </summary>
    public class LitigationManagementPool
    {

        /// <summary>
        /// 查询律所库信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryLaywerPool(string strWhere, int start, int end)
        {
            // The batch yields two result sets in order: the rows numbered start through end, then
            // the total row count. A caller can therefore show one page and work out the page
            // count from a single round trip.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                // ROW_NUMBER over CreateTime descending gives the newest office number 1. The page
                // filter reads this OrderNumber, so the ORDER BY at the end of the SELECT INTO
                // does not decide which rows fall on a page.
                strSql.Append(" SELECT ROW_NUMBER() OVER(ORDER BY a.CreateTime DESC) AS OrderNumber,a.ID,a.Remark,a.OfficeName,a.OfficePhone,e.Province,e.City,a.Address,b.ParamValueName AS OfficeLevel, ");
                strSql.Append(" c.ParamValueName AS CooperationType,d.ParamValueName AS LaywerStrenthType,a.LaywerName,a.LaywerPhone,a.Contract");
                strSql.Append(" ,a.CaseProvince,a.CaseCity INTO #tb FROM System_LaywerPool a WITH ( NOLOCK )");
                // Each of the three System_ParamValue joins turns a stored code into its
                // ParamValueName within one ParamTypeID. Because they are LEFT JOINs, an office
                // whose code has no match still appears, with NULL for that name.
                strSql.Append(" LEFT JOIN System_ParamValue b WITH ( NOLOCK ) ON a.OfficeLevel = b.ParamValueID AND b.ParamTypeID = 30350110 ");
                strSql.Append(" LEFT JOIN System_ParamValue c WITH ( NOLOCK ) ON a.CooperationType = c.ParamValueID AND c.ParamTypeID = 30350120 ");
                strSql.Append(" LEFT JOIN System_ParamValue d WITH ( NOLOCK ) ON a.LaywerStrenthType = d.ParamValueID AND d.ParamTypeID = 30350130 ");
                // strWhere lands right after the Public_Info ON condition and no WHERE of its own
                // precedes it. An empty string returns every System_LaywerPool row, deleted ones
                // included. A fragment that opens with WHERE filters the rows, while one that
                // opens with AND joins into the ON condition instead.
                strSql.AppendFormat(" LEFT JOIN Public_Info e WITH ( NOLOCK ) ON a.AreaCode = e.ID {0} ORDER BY a.CreateTime DESC; ", strWhere);
                // BETWEEN includes both ends: start = 11 and end = 20 return OrderNumber 11
                // through 20, which is ten rows.
                strSql.AppendFormat(" SELECT * FROM #tb WHERE #tb.OrderNumber BETWEEN {0} AND {1}; ", start, end);
                // #tb is dropped in the same batch. A temporary table lasts for the session, and a
                // later SELECT INTO #tb on the same session would fail if the table still existed.
                strSql.AppendFormat(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb; ");
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 新增或修改律所资源
        /// </summary>
        /// <param name="addEntity"></param>
        /// <returns></returns>
        public  bool AddOrUpdateLaywerPool(string id,LaywerPoolEntity addEntity,Int64 userId)
        {
            try
            {              
                // All entity fields are bound once here and used by both branches. Each branch
                // then adds only the extra parameters its own statement names.
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@OfficeName",SqlDbType.VarChar,100,addEntity.OfficeName);
                paralist.addParameter("@OfficePhone",SqlDbType.VarChar,20,addEntity.OfficePhone);
                paralist.addParameter("@AreaCode",SqlDbType.VarChar,20,addEntity.AreaCode);
                paralist.addParameter("@OfficeLevel",SqlDbType.VarChar,20,addEntity.OfficeLevel);         
                paralist.addParameter("@CooperationType",SqlDbType.VarChar,20,addEntity.CooperationType);
                paralist.addParameter("@LaywerName",SqlDbType.VarChar,20,addEntity.LaywerName);
                paralist.addParameter("@LaywerPhone",SqlDbType.VarChar,20,addEntity.LaywerPhone);
                paralist.addParameter("@LaywerStrenthType",SqlDbType.VarChar,20,addEntity.LaywerStrenthType);
                paralist.addParameter("@Remark",SqlDbType.VarChar,2000,addEntity.Remark);
                paralist.addParameter("@Address",SqlDbType.VarChar,1000,addEntity.Address);
                paralist.addParameter("@CaseProvince",SqlDbType.VarChar,20,addEntity.CaseProvince);
                paralist.addParameter("@CaseCity",SqlDbType.VarChar,20,addEntity.CaseCity);
                StringBuilder strSql = new StringBuilder();
                // A null or empty id means a new record. Any other value is taken as the ID of the
                // existing row to update.
                if (string.IsNullOrEmpty(id))
                {
                    // A new contract file ID is fetched before the batch runs. The IF below
                    // decides whether the inserted row actually stores it.
                    long contract = new SystemFile().getFileId();
                    paralist.addParameter("@Contract", SqlDbType.VarChar, 1000, contract);
                    paralist.addParameter("@IsDeleted",SqlDbType.Bit,0,0);  
                    paralist.addParameter("@CreateTime",SqlDbType.DateTime,0,DateTime.Now);  
                    paralist.addParameter("@CreateUser",SqlDbType.VarChar,20,userId);
                    // The branch depends on whether this user has System_File rows with FileID =
                    // 0. With none, the office is inserted without a Contract value. With some, it
                    // is inserted with @Contract and the same batch sets those rows' FileID to it.
                    // For example, if getFileId returns 900 and the user has two such rows, the
                    // office gets Contract 900 and both rows get FileID 900.
                    strSql.Append(" IF NOT EXISTS (SELECT * FROM System_File WITH(NOLOCK) WHERE CreateUserID = @CreateUser AND FileID = 0) BEGIN ");
                    strSql.Append(" INSERT INTO System_LaywerPool ([ID],[OfficeName],[OfficePhone],[AreaCode],[OfficeLevel],[CooperationType], ");
                    strSql.Append(" [LaywerName],[LaywerPhone],[LaywerStrenthType],[Remark],[IsDeleted],[CreateTime],[CreateUser],[Address],CaseProvince,CaseCity) ");
                    // NEWID() creates the row key inside SQL Server. The caller therefore gets
                    // only the success flag from this method and never the new ID.
                    strSql.Append("  VALUES (NEWID(),@OfficeName,@OfficePhone,@AreaCode,@OfficeLevel,@CooperationType,@LaywerName,@LaywerPhone");
                    strSql.Append("  ,@LaywerStrenthType,@Remark,@IsDeleted,@CreateTime,@CreateUser,@Address,@CaseProvince,@CaseCity); END");
                    strSql.Append(" ELSE BEGIN INSERT INTO System_LaywerPool ([ID],[OfficeName],[OfficePhone],[AreaCode],[OfficeLevel],[CooperationType], ");
                    strSql.Append(" [LaywerName],[LaywerPhone],[LaywerStrenthType],[Remark],[Contract],[IsDeleted],[CreateTime],[CreateUser],[Address],CaseProvince,CaseCity) ");
                    strSql.Append("  VALUES (NEWID(),@OfficeName,@OfficePhone,@AreaCode,@OfficeLevel,@CooperationType,@LaywerName,@LaywerPhone");
                    strSql.Append("  ,@LaywerStrenthType,@Remark,@Contract,@IsDeleted,@CreateTime,@CreateUser,@Address,@CaseProvince,@CaseCity);");
                    strSql.Append(" UPDATE System_File SET FileID = @Contract WHERE CreateUserID = @CreateUser AND FileID = 0 END ");
                    // The return value is whether the Code of the Execute result is greater than
                    // zero.
                    return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;
                }
                else
                {
                    // An existing Contract is kept, so files already linked to it stay linked.
                    // Only a record without a Contract gets a new file ID.
                    if (string.IsNullOrEmpty(addEntity.Contract))
                    {
                        long contract = new SystemFile().getFileId();
                        paralist.addParameter("@Contract", SqlDbType.VarChar, 1000, contract);
                    }
                    else
                    {
                        paralist.addParameter("@Contract", SqlDbType.VarChar, 1000, addEntity.Contract);
                    }
                    paralist.addParameter("@LastUpdateTime",SqlDbType.DateTime,0,DateTime.Now);  
                    paralist.addParameter("@UpdateUser",SqlDbType.VarChar,20,userId);
                    // @CreateUser is bound to the editing user because the trailing System_File
                    // update selects that user's FileID = 0 rows, not those of the record's
                    // creator.
                    paralist.addParameter("@CreateUser", SqlDbType.VarChar, 20, userId);
                    paralist.addParameter("@ID", SqlDbType.VarChar, 50, id);
                    // Contract is always written here. A record that had none therefore receives
                    // the new ID even when the user has no FileID = 0 rows to attach.
                    strSql.Append(" UPDATE System_LaywerPool SET OfficeName = @OfficeName,OfficePhone = @OfficePhone,AreaCode = @AreaCode,OfficeLevel = @OfficeLevel,");
                    strSql.Append(" CooperationType = @CooperationType,LaywerName = @LaywerName,LaywerPhone = @LaywerPhone,LaywerStrenthType = @LaywerStrenthType,");
                    strSql.AppendFormat(" Remark = @Remark,LastUpdateTime = @LastUpdateTime");
                    strSql.Append(" ,Address = @Address,UpdateUser = @UpdateUser,Contract=@Contract,CaseProvince = @CaseProvince,CaseCity = @CaseCity WHERE ID = @ID;");
                    // This runs in the same batch as the record update and links the user's FileID
                    // = 0 rows to the record's Contract. For example, Contract 900 with three such
                    // rows sets all three to 900.
                    strSql.Append(" UPDATE System_File SET FileID = @Contract WHERE CreateUserID = @CreateUser AND FileID = 0");
                    return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;

                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="areaCode"></param>
        /// <param name="officeName"></param>
        /// <param name="laywerName"></param>
        /// <returns></returns>
        public bool CheckLaywer(string areaCode,string officeName,string laywerName,string editID)
        {
            // Returns true when a non-deleted pool row already has the same AreaCode, OfficeName
            // and LaywerName, so a caller can reject a duplicate before calling
            // AddOrUpdateLaywerPool.
            try
            {
                DataTable dt = new DataTable();
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@AreaCode", SqlDbType.VarChar, 20, areaCode);
                paralist.addParameter("@OfficeName", SqlDbType.VarChar, 100, officeName);
                paralist.addParameter("@LaywerName", SqlDbType.VarChar, 20, laywerName);
                StringBuilder strSql = new StringBuilder();
                // The trailing space matters because the optional ID condition below is appended
                // directly after it.
                strSql.Append("SELECT 1 FROM System_LaywerPool WITH(NOLOCK) WHERE AreaCode = @AreaCode AND OfficeName = @OfficeName AND LaywerName = @LaywerName AND IsDeleted = 0 ");
                // When editing, the record's own row is left out. Otherwise saving a record with
                // unchanged names would match itself and report a duplicate. Editing row X
                // therefore returns false unless some other row Y has the same three values.
                if (!string.IsNullOrEmpty(editID))
                {
                    strSql.Append("AND ID != @EditID");
                    paralist.addParameter("@EditID", SqlDbType.VarChar, 50, editID);
                }
                DataSource.Query(strSql.ToString(),paralist,dt);
                // Any returned row counts, so several matches give the same true as one.
                return dt.Rows.Count > 0 ? true : false;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除律所信息
        /// </summary>
        /// <param name="poolIdList"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool DeleteLaywerPool(List<string> poolIdList, long userId)
        {
            try
            {             
                // This is a soft delete: rows are set to IsDeleted = 1 with the time and the user
                // rather than removed. Queries that test IsDeleted = 0 then no longer see them.
                ParameterList paralist = new ParameterList();
                List<string> idNames = new List<string>();
                // Each ID gets its own parameter, named from the list's running count. For
                // example, ["a", "b"] yields WHERE ID IN (@ID0,@ID1). A null poolIdList throws
                // NullReferenceException at ToArray.
                foreach (string poolId in poolIdList.ToArray())
                {
                    idNames.Add("@ID" + idNames.Count);
                    paralist.addParameter(idNames[idNames.Count - 1], SqlDbType.VarChar, 50, poolId);
                }
                // With no IDs the list becomes ('') so that the statement stays valid SQL, since
                // IN () is a syntax error.
                if (idNames.Count == 0)
                    idNames.Add("''");
                StringBuilder strSql = new StringBuilder();
                // userId is a long, so formatting it into the text can only produce digits and an
                // optional minus sign.
                strSql.AppendFormat("UPDATE System_LaywerPool SET IsDeleted = 1,LastUpdateTime = GETDATE(),UpdateUser = '{0}' WHERE ID IN ({1});", userId, string.Join(",", idNames.ToArray()));
                return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;   
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新催款函流程状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskId"></param>
        /// <param name="state"></param>
        /// <param name="serialNum"></param>
        /// <returns></returns>
        public bool UpdateLetterFlowState(string id,long taskId,int state,string serialNum)
        {
            // The method has two modes. With an id, it finds the letter whose Title equals that id
            // and links it to the task by setting TaskID, TaskState and SerialNum. Without an id,
            // it updates TaskState and SerialNum on letters whose TaskID already equals taskId, so
            // this mode finds only letters that were linked earlier.
            try
            {
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@SerialNum", SqlDbType.VarChar, 100, serialNum);
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(id))
                {
                    // The id argument is bound as @Title and compared with the Title column, not
                    // with an ID column.
                    paralist.addParameter("@Title", SqlDbType.VarChar, 1000, id);
                    // taskId and state are numeric types, so they are formatted into the text
                    // directly. The serial number stays a bound parameter.
                    strSql.AppendFormat(" UPDATE Wygl_Charge_ChargeLetter SET TaskID = {0},TaskState={1}", taskId, state);
                    strSql.Append(" ,SerialNum = @SerialNum WHERE Title = @Title;");
                }
                else
                {
                    strSql.AppendFormat(" UPDATE Wygl_Charge_ChargeLetter SET TaskState={0}", state);
                    strSql.AppendFormat(" ,SerialNum = @SerialNum WHERE TaskID = {0};", taskId);
                }
                return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 查询已发送的催款记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public  DataSet GetChargeRecord(string strWhere, int start, int end, string houseId)
        {
            // Lists sent letter details that belong to a task, have TaskState 1 and are not
            // canceled. There is one row per letter detail and charge item, and the result is
            // paged into page rows followed by the total count.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                // With houseId, the listed houses are expanded into #House. The CTE's anchor takes
                // the listed IDs, and each recursion adds houses whose ParentID is already in the
                // CTE, so passing one parent also covers every house beneath it. SQL Server's
                // default limit of 100 recursion levels applies.
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    // Single quotes are doubled so that the list stays a single SQL literal:
                    // 12,3'4 becomes '12,3''4'. The IDs come from the F1 column that
                    // dbo.f_splitstr returns for the list and ','.
                    strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ",houseId.Replace("'", "''"));
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
                // OperDate descending puts the most recent letters first, and HouseID orders the
                // details within a letter.
                strSql.Append("SELECT  ROW_NUMBER() OVER(ORDER BY a.OperDate DESC,b.HouseID) AS OrderNumber,c.HouseName ,");
                strSql.Append("        a.TaskID ,                                                                       ");
                strSql.Append("        b.HouseID ,                                                                      ");
                strSql.Append("        b.CustomerID ,                                                                   ");
                strSql.Append("        d.CustomerName ,                                                                 ");
                strSql.Append("        t1.LackChargeSum ,                                                               ");
                strSql.Append("        CONVERT(VARCHAR(10), t1.CalcStartDate, 120) AS CalcStartDate ,                   ");
                strSql.Append("        CONVERT(VARCHAR(10), t1.CalcEndDate, 120) AS CalcEndDate ,                       ");
                strSql.Append("        CONVERT(VARCHAR(10), b.SentDate, 120) AS SentDate ,                              ");
                // ISNULL turns each missing number into an empty string. Without it, one NULL part
                // would make the whole concatenation NULL. A mobile number A, no work number and a
                // home number C give "A  C".
                strSql.Append("        ISNULL(e.MobilePhone, '') + ' ' + ISNULL(e.WorkPhone,                            ");
                strSql.Append("                                              '') + ' '                                  ");
                strSql.Append("        + ISNULL(e.HomePhone, '') AS Phone ,                                             ");
                strSql.Append("        t1.ChargeItemID ,                                                                ");
                strSql.Append("        t1.ChargeItemName,a.SerialNum INTO #tb                                           ");
                strSql.Append("FROM    Wygl_Charge_ChargeLetter a WITH ( NOLOCK )                                       ");
                strSql.Append("        LEFT JOIN Wygl_Charge_ChargeLetterDetail b WITH ( NOLOCK ) ON a.ID = b.LetterID  ");
                strSql.Append("        LEFT JOIN CRM_HouseInfo c WITH ( NOLOCK ) ON b.HouseID = c.ID                    ");
                strSql.Append("        LEFT JOIN Wygl_Tenement_CustomerInfo d WITH ( NOLOCK ) ON b.CustomerID = d.ID    ");
                // This is a plain JOIN, so letter details with no linked charge lines for their
                // item drop out. For each letter detail and charge item, t1 takes the earliest
                // CalcStartDate, the latest CalcEndDate and the sum of ActualChargeSum minus
                // PaidChargeSum as the amount owed. Charges of 100 and 80 with 30 paid give a
                // LackChargeSum of 150.
                strSql.Append("        JOIN ( SELECT  a.LetterDetailID ,                                           ");
                strSql.Append("                            MIN(CalcStartDate) AS CalcStartDate ,                        ");
                strSql.Append("                            MAX(CalcEndDate) AS CalcEndDate ,                            ");
                strSql.Append("                            SUM(ActualChargeSum                                          ");
                strSql.Append("                                - PaidChargeSum) AS LackChargeSum ,                      ");
                strSql.Append("                            b.ChargeItemID ,                                             ");
                strSql.Append("                            c.ChargeItemName ,                                           ");
                strSql.Append("                            CASE WHEN SUM(b.PaidChargeSum                                ");
                strSql.Append("                                          - b.ShouldPaid) >= 0                           ");
                strSql.Append("                                 THEN 1                                                  ");
                strSql.Append("                                 ELSE 0                                                  ");
                strSql.Append("                            END AS IsPaid                                                ");
                strSql.Append("                    FROM    Wygl_Charge_ChargeLetterAndCharge a                          ");
                strSql.Append("                            WITH ( NOLOCK )                                              ");
                strSql.Append("                            JOIN Wygl_Charge_CustomerChargeDetail b                      ");
                strSql.Append("                            WITH ( NOLOCK ) ON a.ChargeDetailID = b.ID                   ");
                strSql.Append("                            LEFT JOIN Wygl_Charge_ChargeItem c ON b.ChargeItemID = c.ID  ");
                strSql.Append("                    GROUP BY a.LetterDetailID ,                                          ");
                strSql.Append("                            b.ChargeItemID ,                                             ");
                strSql.Append("                            c.ChargeItemName                                             ");
                // Matching on ChargeItemID as well as LetterDetailID ties each detail to the
                // totals for its own charge item only.
                strSql.Append("                  ) t1 ON t1.LetterDetailID = b.ID AND t1.ChargeItemID = b.ChargeItemID  ");
                strSql.Append("        LEFT JOIN Wygl_Tenement_IndividualInfo e ON b.CustomerID = e.CustomerID          ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    // The inner join limits rows to the expanded houses. It is added only when
                    // #House was created above, because otherwise the table would not exist.
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = b.HouseID                                  ");
                }
                strSql.Append("WHERE   a.TaskID IS NOT NULL                                                             ");
                strSql.Append("        AND a.TaskState = 1 AND b.IsSent = 1                                             ");
                // strWhere follows the fixed conditions, so it must be empty or start with AND. It
                // can refer to the aliases a, b, c, d, e and t1.
                strSql.AppendFormat("        AND a.IsCanceled = 0 {0} ;  ", strWhere);
                strSql.AppendFormat("  SELECT * FROM #tb WHERE #tb.OrderNumber BETWEEN {0} AND {1}; ", start, end);
                strSql.Append("  SELECT COUNT(*) FROM #tb;DROP TABLE #tb;  ");
                // #House is dropped after #tb for the same session reason. Its drop is added only
                // when the table was created.
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   drop table #House;  ");
                }
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 查询诉讼登记
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public  DataSet QueryLitigationRecord(string strWhere, int start, int end, string houseId, string state = "")
        {
            // Combines two kinds of litigation record and pages the result. Records raised from a
            // letter (LetterTaskID != 0) take their period and amounts from that letter's detail.
            // Records made directly from charge lines (LetterTaskID = 0) compute them from the IDs
            // stored in their own ChargeDetailID. UNION ALL requires both branches to return the
            // same columns in the same order.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId.Replace("'", "''"));
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
                // OrderNumber is computed over the combined rows. CalcStartDate and CalcEndDate
                // are already yyyy-mm-dd strings here because of style 120, and such strings sort
                // as text in the same order as the dates they show.
                strSql.Append(" SELECT  ROW_NUMBER() OVER (ORDER BY HouseID,CustomerID,ChargeItemID,CalcStartDate,CalcEndDate DESC,CaseCreateTime DESC) AS OrderNumber,*	 ");
                strSql.Append(" INTO #tb                                                                                                                                     ");
                strSql.Append(" FROM (SELECT a.LitigationTaskID,c.HouseName,a.HouseID,a.ID,a.LetterTaskID,a.CustomerID,e.CustomerName,a.ChargeItemID,f.ChargeItemName,       ");
                strSql.Append(" CONVERT(VARCHAR(10),t1.CalcStartDate,120) AS CalcStartDate,CONVERT(VARCHAR(10),t1.CalcEndDate,120) AS CalcEndDate,t1.LackChargeSum,          ");
                strSql.Append(" CONVERT(VARCHAR(10),a.LitigationStartTime,120) AS LitigationStartTime,CONVERT(VARCHAR(10),a.LitigationEndTime,120) AS LitigationEndTime ,    ");
                // te is a second join to Wygl_Tenement_CustomerInfo that turns the Trustee ID into
                // TrusteeName. It is separate from e, which names the record's own customer.
                strSql.Append(" a.LitigationMoney,a.Trustee,te.CustomerName AS TrusteeName,a.CaseNumber,CONVERT(VARCHAR(10),a.CaseCreateTime,120) AS CaseCreateTime,a.Court,g.ParamValueName AS CourtName , ");
                // OfficeName + '_' + LaywerName is NULL when a record has no matching pool row,
                // because the LEFT JOIN then supplies NULLs.
                strSql.Append(" a.LitigationStage,h.ParamValueName AS LitigationStageName,b.OfficeName + '_' + b.LaywerName AS LaywerName,t1.PaidSum,a.LetterSerialNum,      ");
                strSql.Append(" CONVERT(VARCHAR(10),t1.PaidDate,120) AS PaidDate,a.LitigationTaskState,a.LitigationSerialNum,a.ChargeDetailID,a.IsApply,a.LaywerID,          ");
                strSql.Append(" ISNULL(b2.MobilePhone,'') + ISNULL(b2.WorkPhone,'') + ' ' + ISNULL(b2.HomePhone, '') AS Phone                                                ");
                strSql.Append(" FROM Wygl_Charge_LitigationRecord a WITH ( NOLOCK )                                                                                          ");
                strSql.Append(" LEFT JOIN dbo.System_LaywerPool b WITH ( NOLOCK ) ON a.LaywerID = b.ID                                                                       ");
                strSql.Append(" LEFT JOIN dbo.CRM_HouseInfo c WITH ( NOLOCK ) ON a.HouseID = c.ID                                                                            ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_CustomerInfo e WITH ( NOLOCK ) ON a.CustomerID = e.ID                                                                ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_CustomerInfo te WITH ( NOLOCK ) ON a.Trustee = te.ID                                                                ");
                strSql.Append(" LEFT JOIN Wygl_Charge_ChargeItem f WITH ( NOLOCK ) ON a.ChargeItemID = f.ID                                                                  ");
                strSql.Append(" LEFT JOIN dbo.System_ParamValue g WITH ( NOLOCK ) ON a.Court = g.ParamValueID AND g.ParamTypeID = '30350150'                                 ");
                strSql.Append(" LEFT JOIN System_ParamValue h WITH ( NOLOCK ) ON a.LitigationStage = h.ParamValueID AND h.ParamTypeID = '30350140'                           ");
                // The letter branch finds the letter by TaskID, then the letter's detail for the
                // same house, customer and charge item. t1 totals that detail's charge lines as in
                // GetChargeRecord and also returns PaidSum and the latest PaidDate. Because these
                // are LEFT JOINs, a record with no matching letter or detail still appears, with
                // NULL amounts.
                strSql.Append(" LEFT JOIN dbo.Wygl_Charge_ChargeLetter letter WITH ( NOLOCK ) ON a.LetterTaskID = letter.TaskID                                              ");
                strSql.Append(" LEFT JOIN Wygl_Charge_ChargeLetterDetail d WITH (NOLOCK) ON letter.ID = d.LetterID AND a.HouseID = d.HouseID AND a.CustomerID = d.CustomerID AND a.ChargeItemID = d.ChargeItemID ");
                strSql.Append(" LEFT JOIN (SELECT a.LetterDetailID,MIN(CalcStartDate) AS CalcStartDate,MAX(CalcEndDate) AS CalcEndDate,                                           ");
                strSql.Append(" SUM(ActualChargeSum - PaidChargeSum) AS LackChargeSum,b.ChargeItemID,c.ChargeItemName,SUM(b.PaidChargeSum) AS PaidSum,                       ");
                strSql.Append(" MAX(b.PaidDate) AS PaidDate FROM Wygl_Charge_ChargeLetterAndCharge a WITH (NOLOCK)                                                           ");
                strSql.Append(" JOIN Wygl_Charge_CustomerChargeDetail b WITH ( NOLOCK ) ON a.ChargeDetailID = b.ID                                                           ");
                strSql.Append(" LEFT JOIN Wygl_Charge_ChargeItem c WITH ( NOLOCK ) ON b.ChargeItemID = c.ID                                                                  ");
                strSql.Append(" GROUP BY a.LetterDetailID,b.ChargeItemID,c.ChargeItemName) t1 ON t1.LetterDetailID = d.ID AND t1.ChargeItemID = a.ChargeItemID               ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_IndividualInfo b2 WITH ( NOLOCK ) ON e.ID = b2.CustomerID                                                            ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
                }
                // strWhere is inserted into both branches, so it must start with AND. It should
                // use only aliases the branches share: a, b, c, e, te, f, g, h, t1 and b2. The
                // aliases letter and d exist only in this branch.
                strSql.AppendFormat(" WHERE a.IsDeleted = 0 AND a.LetterTaskID != 0  {0}                                                                           ", strWhere);
                if(!string.IsNullOrEmpty(state))
                {
                    // The payment state is 0 when nothing is paid, 1 when something is paid and
                    // something is still owed, and 2 when nothing is owed. The cases are tested in
                    // order, so PaidSum 0 with LackChargeSum 0 counts as 0. With no t1 match,
                    // PaidSum is NULL, no case applies, and any state filter excludes the row. A
                    // state of "0,2" becomes IN (0,2).
                    strSql.AppendFormat(" AND CASE WHEN (PaidSum = 0) THEN 0 WHEN (PaidSum > 0 AND LackChargeSum != 0) THEN 1 WHEN (LackChargeSum = 0) THEN 2 END IN ({0})", ToIntegerList(state));
                }
                strSql.Append(" UNION ALL                                                                                                                                    ");
                strSql.Append(" SELECT a.LitigationTaskID,c.HouseName,a.HouseID,a.ID,a.LetterTaskID,a.CustomerID,e.CustomerName,a.ChargeItemID,f.ChargeItemName,             ");
                strSql.Append(" CONVERT(VARCHAR(10),t1.CalcStartDate,120) AS CalcStartDate,CONVERT(VARCHAR(10),t1.CalcEndDate,120) AS CalcEndDate ,      ");
                strSql.Append(" t1.LackChargeSum,                                                                ");
                strSql.Append(" CONVERT(VARCHAR(10),a.LitigationStartTime,120) AS LitigationStartTime,CONVERT(VARCHAR(10),a.LitigationEndTime,120) AS LitigationEndTime ,    ");
                strSql.Append(" a.LitigationMoney,a.Trustee,te.CustomerName AS TrusteeName,a.CaseNumber,CONVERT(VARCHAR(10),a.CaseCreateTime,120) AS CaseCreateTime,a.Court,g.ParamValueName AS CourtName , ");
                strSql.Append(" a.LitigationStage,h.ParamValueName AS LitigationStageName,b.OfficeName + '_' + b.LaywerName AS LaywerName,                                   ");
                strSql.Append(" t1.PaidSum,a.LetterSerialNum,CONVERT(VARCHAR(10), t1.PaidDate, 120) AS PaidDate,                        ");
                strSql.Append(" a.LitigationTaskState,a.LitigationSerialNum,a.ChargeDetailID,a.IsApply,a.LaywerID,                                                           ");
                strSql.Append(" ISNULL(b2.MobilePhone,'')+ISNULL(b2.WorkPhone,'')+' '+ISNULL(b2.HomePhone,'') AS Phone                                                       ");
                strSql.Append(" FROM Wygl_Charge_LitigationRecord a WITH ( NOLOCK )                                                                                          ");
                strSql.Append(" LEFT JOIN dbo.System_LaywerPool b WITH ( NOLOCK ) ON a.LaywerID = b.ID                                                                       ");
                strSql.Append(" LEFT JOIN dbo.CRM_HouseInfo c WITH ( NOLOCK ) ON a.HouseID = c.ID                                                                            ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_CustomerInfo e WITH ( NOLOCK ) ON a.CustomerID = e.ID                                                                ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_CustomerInfo te WITH ( NOLOCK ) ON a.Trustee = te.ID                                                                ");
                strSql.Append(" LEFT JOIN Wygl_Charge_ChargeItem f WITH ( NOLOCK ) ON a.ChargeItemID = f.ID                                                                  ");
                strSql.Append(" LEFT JOIN dbo.System_ParamValue g WITH ( NOLOCK ) ON a.Court = g.ParamValueID AND g.ParamTypeID = '30350150'                                 ");
                strSql.Append(" LEFT JOIN System_ParamValue h WITH ( NOLOCK ) ON a.LitigationStage = h.ParamValueID AND h.ParamTypeID = '30350140'                           ");
                // For direct records, t1 joins each record to the charge lines whose ID is among
                // the F1 values dbo.f_splitstr returns for its ChargeDetailID. Only lines that are
                // checked and already due are kept. It then groups them per record and per house,
                // customer and charge item to get the period, the owed and paid sums, and the
                // latest PaidDate.
                strSql.Append(" LEFT JOIN (SELECT cd.HouseID,cd.CustomerID,cd.ChargeItemID,lr.ID,MIN(cd.CalcStartDate) AS CalcStartDate,MAX(cd.CalcEndDate) AS CalcEndDate,    ");
                strSql.Append(" SUM(cd.ActualChargeSum - cd.PaidChargeSum) AS LackChargeSum , SUM(cd.PaidChargeSum) AS PaidSum ,MAX(cd.PaidDate) AS PaidDate       ");
                strSql.Append(" FROM Wygl_Charge_LitigationRecord lr WITH (NOLOCK) LEFT JOIN  Wygl_Charge_CustomerChargeDetail cd WITH ( NOLOCK ) ON cd.ID IN  (SELECT F1 FROM dbo.f_splitstr(lr.ChargeDetailID,','))  ");
                strSql.Append("  WHERE cd.IsCheck = 1 AND cd.ShouldChargeDate <= GETDATE()  AND lr.IsDeleted = 0 ");
                // Joining on the record's own ID as well as house, customer and item keeps each
                // record to its own lines when several records cover the same combination.
                strSql.Append(" GROUP BY cd.HouseID,cd.CustomerID,cd.ChargeItemID,lr.ID ) t1 ON a.HouseID = t1.HouseID                                  ");
                strSql.Append(" AND a.CustomerID = t1.CustomerID AND a.ChargeItemID = t1.ChargeItemID AND a.ID = t1.ID                                                    ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_IndividualInfo b2 WITH ( NOLOCK ) ON e.ID = b2.CustomerID                                                            ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                           ");
                }
                // The same strWhere and state filter as in the first branch are applied here to
                // the direct records.
                strSql.AppendFormat(" WHERE a.IsDeleted = 0 AND a.LetterTaskID = 0 {0}                                                      ", strWhere);
                if (!string.IsNullOrEmpty(state))
                {
                    strSql.AppendFormat(" AND CASE WHEN (PaidSum = 0) THEN 0 WHEN (PaidSum > 0 AND LackChargeSum != 0) THEN 1 WHEN (LackChargeSum = 0) THEN 2 END IN ({0})", ToIntegerList(state));
                }
                // SQL Server requires a derived table to have an alias, so the union is named
                // result.
                strSql.Append(" ) AS result;  ");  
                // Calling with start 1 and end int.MaxValue returns every row, which
                // QueryLitigationRecord(string) relies on.
                strSql.AppendFormat(" SELECT * FROM #tb WHERE OrderNumber BETWEEN {0} AND {1};                                            ", start, end);
                strSql.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                             ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   drop table #House;                                                                                          ");
                }
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds a comma list as checked integers for an IN clause. Blank entries are dropped
        /// and the rest are trimmed, parsed with the invariant culture and formatted again, so " 1,
        /// +2," becomes "1,2". An entry that is not an integer throws FormatException, and one
        /// outside the int range throws OverflowException, so the batch is never sent.
        /// </summary>
        private static string ToIntegerList(string values)
        {
            return string.Join(",", values.Split(',')
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .Select(v => int.Parse(v.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture))
                .ToArray());
        }

        /// <summary>
        /// 更改是否申请状态
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public bool UpdateIsApply(string flow, string condition)
        {
            // Sets IsApply = 1 on litigation records under one workflow serial number. condition
            // is a comma list of HouseID_CustomerID_ChargeItemID entries. Each non-empty entry
            // adds its own UPDATE with numbered parameters, and all of them run in one Execute
            // call.
            try
            {
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@Flow", SqlDbType.VarChar, 100, flow);
                int index = 0;
                StringBuilder strSql = new StringBuilder();
                // For example, "10_20_30,11_21_31" binds @HouseID0 = 10, @CustomerID0 = 20 and
                // @ChargeItemID0 = 30, then @HouseID1 = 11, and so on. An entry with fewer than
                // three parts throws IndexOutOfRangeException, and a null condition throws
                // NullReferenceException.
                foreach(var con in condition.Split(','))
                {
                    // Empty entries, such as one after a trailing comma, are skipped without
                    // advancing index, so the parameter numbers stay consecutive.
                    if (!string.IsNullOrEmpty(con))
                    {
                        paralist.addParameter("@CustomerID" + index, SqlDbType.VarChar, 50, con.Split('_')[1]);
                        paralist.addParameter("@HouseID" + index, SqlDbType.VarChar, 50, con.Split('_')[0]);
                        paralist.addParameter("@ChargeItemID" + index, SqlDbType.VarChar, 50, con.Split('_')[2]);
                        strSql.AppendFormat(" UPDATE Wygl_Charge_LitigationRecord SET IsApply = 1 WHERE LitigationSerialNum = @Flow AND CustomerID = @CustomerID{0} AND HouseID = @HouseID{0} AND ChargeItemID = @ChargeItemID{0} ; ", index);
                        index++;
                    }
                }
                return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 查询诉讼登记
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable QueryLitigationRecord(string ids)
        {
            // Quotes inside the IDs are doubled first, then each ID is wrapped in quotes: "x,y"
            // becomes AND a.ID IN ('x','y'). Spaces are kept, so "x, y" looks for ' y'.
            var list = ids.Replace("'", "''").Split(',');
            string strWhere = string.Format(" AND a.ID IN ({0})", "'" + string.Join("','", list) + "'");
            // The range 1 to int.MaxValue returns every match, with no house expansion and no
            // payment-state filter. This method has no try block, so exceptions from the query
            // reach the caller directly.
            DataSet ds = QueryLitigationRecord(strWhere, 1, int.MaxValue, "","");
            // Tables[0] holds the page rows and the count table is ignored. The method returns
            // null when the DataSet is null or has no tables.
            if (ds != null && ds.Tables.Count > 0)
                return ds.Tables[0];
            return null;
        }

        /// <summary>
        /// 新增或修改诉讼登记
        /// </summary>
        /// <param name="id"></param>
        /// <param name="addEntityList"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public  bool AddOrUpdateLitigationRecord(string id, List<LitigationRecordEntity> addEntityList,long userId)
        {
            // Each entity is written by its own statement, with its own ParameterList and Execute
            // call. When one call throws, the entities before it have already been written and the
            // ones after it are not attempted.
            try
            {
                foreach (LitigationRecordEntity addEntity in addEntityList)
                {
                    ParameterList paralist = new ParameterList();
                    paralist.addParameter("@LetterTaskID", SqlDbType.BigInt, 0, addEntity.LetterTaskID);
                    paralist.addParameter("@LetterSerialNum", SqlDbType.VarChar, 50, addEntity.LetterSerialNum);
                    paralist.addParameter("@HouseID", SqlDbType.BigInt, 0, addEntity.HouseID);
                    paralist.addParameter("@CustomerID", SqlDbType.BigInt, 0, addEntity.CustomerID);
                    paralist.addParameter("@LitigationStage", SqlDbType.VarChar, 50, addEntity.LitigationStage);
                    // An empty LitigationMoney is passed as null rather than as an empty string.
                    // LaywerID below gets the same treatment.
                    paralist.addParameter("@LitigationMoney", SqlDbType.Decimal, 4, string.IsNullOrEmpty(addEntity.LitigationMoney) ? null : addEntity.LitigationMoney);
                    paralist.addParameter("@LitigationStartTime", SqlDbType.DateTime, 0, addEntity.LitigationStartTime);
                    paralist.addParameter("@LitigationEndTime", SqlDbType.DateTime, 0, addEntity.LitigationEndTime);
                    paralist.addParameter("@Court", SqlDbType.VarChar, 50, addEntity.Court);
                    paralist.addParameter("@Trustee", SqlDbType.VarChar, 50, addEntity.Trustee);
                    paralist.addParameter("@CaseNumber", SqlDbType.VarChar, 50, addEntity.CaseNumber);
                    paralist.addParameter("@CaseCreateTime", SqlDbType.DateTime, 0, addEntity.CaseCreateTime);
                    paralist.addParameter("@LaywerID", SqlDbType.VarChar, 50, string.IsNullOrEmpty(addEntity.LaywerID) ? null : addEntity.LaywerID);
                    paralist.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, addEntity.ChargeItemID);
                    // ChargeDetailID holds the comma list of charge-line IDs that
                    // QueryLitigationRecord reads for records with LetterTaskID 0. The size 8000
                    // is the largest length a VarChar allows.
                    paralist.addParameter("@ChargeDetailID", SqlDbType.VarChar, 8000, addEntity.ChargeDetailID);
                    StringBuilder strSql = new StringBuilder();
                    // With no id, each entity becomes a new row with its own NEWID().
                    // LitigationTaskID and its state are not set here;
                    // UpdateLitigationRecordInFlow sets them.
                    if (string.IsNullOrEmpty(id))
                    {
                        paralist.addParameter("@IsDeleted", SqlDbType.Bit, 0, 0);
                        paralist.addParameter("@CreateTime", SqlDbType.DateTime, 0, DateTime.Now);
                        paralist.addParameter("@CreateUser", SqlDbType.VarChar, 20, userId);
                        strSql.Append(" INSERT INTO Wygl_Charge_LitigationRecord (ID,LetterTaskID,HouseID,CustomerID,LitigationStage ");
                        strSql.Append(" ,LitigationMoney,LitigationStartTime,LitigationEndTime,Court,Trustee,CaseNumber ");
                        strSql.Append(" ,CreateTime,CreateUser,IsDeleted,CaseCreateTime,LaywerID,ChargeItemID,LetterSerialNum,ChargeDetailID) ");
                        strSql.Append("  VALUES (NEWID(),@LetterTaskID,@HouseID,@CustomerID,@LitigationStage,@LitigationMoney,@LitigationStartTime,@LitigationEndTime");
                        strSql.Append("  ,@Court,@Trustee,@CaseNumber,@CreateTime,@CreateUser,@IsDeleted,@CaseCreateTime,@LaywerID,@ChargeItemID,@LetterSerialNum,@ChargeDetailID);");
                        DataSource.Execute(strSql.ToString(), paralist);
                    }
                    else
                    {
                        paralist.addParameter("@LastUpdateTime", SqlDbType.DateTime, 0, DateTime.Now);
                        paralist.addParameter("@UpdateUser", SqlDbType.VarChar, 20, userId);
                        // With an id, every entity updates the same row WHERE ID = @ID, so after
                        // the loop that row holds the values of the last entity in the list.
                        paralist.addParameter("@ID", SqlDbType.VarChar, 50, id);
                        strSql.Append(" UPDATE Wygl_Charge_LitigationRecord SET LetterTaskID = @LetterTaskID,HouseID = @HouseID,CustomerID = @CustomerID,LitigationStage = @LitigationStage,");
                        strSql.Append(" LitigationMoney = @LitigationMoney,LitigationStartTime = @LitigationStartTime,LitigationEndTime = @LitigationEndTime,Court = @Court,");
                        strSql.AppendFormat(" Trustee = @Trustee,CaseNumber = @CaseNumber,LaywerID = @LaywerID,ChargeItemID=@ChargeItemID,ChargeDetailID=@ChargeDetailID");
                        strSql.Append(" ,LastUpdateTime = @LastUpdateTime,UpdateUser = @UpdateUser,CaseCreateTime = @CaseCreateTime,LetterSerialNum = @LetterSerialNum WHERE ID = @ID;");
                        DataSource.Execute(strSql.ToString(), paralist);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns true whenever no exception escaped, including for an empty list, which
            // executes nothing. The Execute results are not checked.
            return true;
        }

        /// <summary>
        /// 删除诉讼登记
        /// </summary>
        /// <param name="poolIdList"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public  bool DeleteLitigationRecord(List<string> poolIdList, long userId)
        {
            // Soft-deletes litigation records the same way DeleteLaywerPool handles pool rows. It
            // binds one @IDn parameter per ID, uses ('') when the list is empty, and sets
            // IsDeleted = 1 with the time and user. QueryLitigationRecord's IsDeleted = 0
            // condition then hides these rows.
            try
            {
                ParameterList paralist = new ParameterList();
                List<string> idNames = new List<string>();
                foreach (string poolId in poolIdList.ToArray())
                {
                    idNames.Add("@ID" + idNames.Count);
                    paralist.addParameter(idNames[idNames.Count - 1], SqlDbType.VarChar, 50, poolId);
                }
                if (idNames.Count == 0)
                    idNames.Add("''");
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("UPDATE Wygl_Charge_LitigationRecord SET IsDeleted = 1,LastUpdateTime = GETDATE(),UpdateUser = '{0}' WHERE ID IN ({1});", userId, string.Join(",", idNames.ToArray()));
                return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 流程操作更新诉讼登记
        /// </summary>
        /// <param name="id"></param>
        /// <param name="taskId"></param>
        /// <param name="state"></param>
        /// <param name="serialNum"></param>
        /// <returns></returns>
        public  bool UpdateLitigationRecordInFlow(string id, long taskId, int state, string serialNum, string laywerID)
        {
            // Works like UpdateLetterFlowState for litigation records, with id taken as a comma
            // list of record IDs. With IDs, the records get LitigationTaskID, LitigationTaskState
            // and LitigationSerialNum. Without IDs, records already linked to taskId get a new
            // state and serial number. In either mode a non-empty laywerID also sets LaywerID, and
            // an empty one leaves that column unchanged.
            try
            {
                // A null id becomes an empty string so that Split does not throw. IdList is used
                // only when id is non-empty.
                var IdList = (id ?? string.Empty).Split(',').ToList();
                ParameterList paralist = new ParameterList();
                paralist.addParameter("@SerialNum", SqlDbType.VarChar, 100, serialNum);
                // @LaywerID is bound under the same condition that adds it to the SET list below.
                // The two checks must stay in step, because SQL that names @LaywerID without a
                // bound parameter fails as an undeclared variable.
                if (!string.IsNullOrEmpty(laywerID))
                    paralist.addParameter("@LaywerID", SqlDbType.VarChar, 50, laywerID);
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(id))
                {
                    List<string> idNames = new List<string>();
                    // For example, "r1,r2" gives WHERE ID IN (@ID0,@ID1). An empty entry, as in
                    // "r1,,r2", becomes a parameter with an empty value.
                    foreach (string recordId in IdList)
                    {
                        idNames.Add("@ID" + idNames.Count);
                        paralist.addParameter(idNames[idNames.Count - 1], SqlDbType.VarChar, 50, recordId);
                    }
                    strSql.AppendFormat(" UPDATE Wygl_Charge_LitigationRecord SET LitigationTaskID = {0},LitigationTaskState={1}", taskId, state);
                    if (!string.IsNullOrEmpty(laywerID))
                    {
                        strSql.Append(" ,LaywerID=@LaywerID");
                    }
                    strSql.AppendFormat(" ,LitigationSerialNum = @SerialNum WHERE ID IN ({0});", string.Join(",", idNames.ToArray()));
                }
                else
                {
                    strSql.AppendFormat(" UPDATE Wygl_Charge_LitigationRecord SET LitigationTaskState={0}", state);
                    if (!string.IsNullOrEmpty(laywerID))
                    {
                        strSql.Append(" ,LaywerID=@LaywerID");
                    }
                    strSql.AppendFormat(" ,LitigationSerialNum = @SerialNum WHERE LitigationTaskID = {0};", taskId);
                }
                return (DataSource.Execute(strSql.ToString(), paralist)).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取律师姓名
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public DataTable GetLaywer(string area)
        {
            // Returns non-deleted pool rows as an ID and an OfficeName_LaywerName display name,
            // optionally filtered by case area. area has the form "Province_City", and each side
            // filters only when non-empty: "P_" filters by province alone and "_C" by city alone.
            // A null or empty area returns all rows, while a non-empty area without an underscore
            // throws IndexOutOfRangeException at Split('_')[1].
            try
            {
                DataTable dt = new DataTable();
                ParameterList paralist = new ParameterList();
                StringBuilder strSql = new StringBuilder();
                // If either OfficeName or LaywerName is NULL, the combined LaywerName is NULL.
                strSql.Append(" SELECT ID,(OfficeName + '_' + LaywerName) AS LaywerName FROM dbo.System_LaywerPool WITH(NOLOCK) WHERE IsDeleted = 0 ");
                if (!string.IsNullOrEmpty(area))
                {
                    if (!string.IsNullOrEmpty(area.Split('_')[0]))
                    {
                        strSql.Append(" AND CaseProvince = @CaseProvince ");
                        paralist.addParameter("@CaseProvince", SqlDbType.VarChar, 20, area.Split('_')[0]);
                    }
                    if (!string.IsNullOrEmpty(area.Split('_')[1]))
                    {
                        strSql.Append(" AND CaseCity = @CaseCity ");
                        paralist.addParameter("@CaseCity", SqlDbType.VarChar, 20, area.Split('_')[1]);
                    }
                }
                DataSource.Query(strSql.ToString(), paralist, dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 查询催款详情
        /// </summary>
        /// <returns></returns>
        public DataSet QueryLetterDetail(string strWhere,int start,int end,string houseId)
        {
            // Lists every letter detail with its totalled charge lines and pages the result the
            // same way as the other queries. It does not apply the sent, task-state or cancel
            // conditions that GetChargeRecord uses.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId.Replace("'", "''"));
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
                // Within each house and customer, rows are numbered by the raw dates from t1, with
                // the latest end date and then the latest letter SentDate first.
                strSql.Append("SELECT ROW_NUMBER() OVER (ORDER BY b.HouseID,b.CustomerID,t1.CalcStartDate,t1.CalcEndDate DESC,a.SentDate DESC) AS OrderNumber, ");
                strSql.Append("        b.HouseID ,c.HouseName ,                                                                                  ");
                strSql.Append("        b.CustomerID , b.SentNo,a.SerialNum,a.TaskID,                                                             ");
                strSql.Append("        e.CustomerName ,                                                                                          ");
                strSql.Append("        CONVERT(VARCHAR(10),  t1.CalcStartDate , 120) AS CalcStartDate ,                                          ");
                strSql.Append("        CONVERT(VARCHAR(10),  t1.CalcEndDate , 120) AS CalcEndDate ,                                              ");
                strSql.Append("        t1.LackChargeSum ,                                                                                        ");
                strSql.Append("        t1.PaidSum ,f.ChargeItemName,                                                                             ");
                strSql.Append("        CONVERT(VARCHAR(10),  t1.PaidDate , 120) AS PaidDate ,                                                    ");
                strSql.Append("        CONVERT(VARCHAR(10),  b.SentDate , 120) AS SentDate                                                       ");
                strSql.Append("INTO    #tb                                                                                                       ");
                strSql.Append("FROM    Wygl_Charge_ChargeLetter a WITH ( NOLOCK )                                                                ");
                strSql.Append("        LEFT JOIN Wygl_Charge_ChargeLetterDetail b WITH ( NOLOCK ) ON a.ID = b.LetterID                           ");
                strSql.Append("        LEFT JOIN dbo.CRM_HouseInfo c WITH ( NOLOCK ) ON b.HouseID = c.ID                                         ");
                strSql.Append("        LEFT JOIN dbo.Wygl_Tenement_CustomerInfo e WITH ( NOLOCK ) ON b.CustomerID = e.ID                         ");
                strSql.Append("        LEFT JOIN dbo.Wygl_Charge_ChargeItem f ON b.ChargeItemID = f.ID                                           ");
                // t1 groups charge lines by letter detail and charge item to get the owed sum, the
                // paid sum and the latest PaidDate. The inner JOIN drops letter details that have
                // no linked charge lines.
                strSql.Append("        JOIN ( SELECT  a.LetterDetailID ,b.ChargeItemID,                                                          ");
                strSql.Append("                            MIN(CalcStartDate) AS CalcStartDate ,                                                 ");
                strSql.Append("                            MAX(CalcEndDate) AS CalcEndDate ,                                                     ");
                strSql.Append("                            SUM(ActualChargeSum - PaidChargeSum) AS LackChargeSum ,                               ");
                strSql.Append("                            SUM(b.PaidChargeSum) AS PaidSum ,                                                     ");
                strSql.Append("                            MAX(b.PaidDate) AS PaidDate                                                           ");
                strSql.Append("                    FROM    Wygl_Charge_ChargeLetterAndCharge a WITH ( NOLOCK )                                   ");
                strSql.Append("                            JOIN Wygl_Charge_CustomerChargeDetail b WITH ( NOLOCK ) ON a.ChargeDetailID = b.ID    ");
                strSql.Append("                    GROUP BY a.LetterDetailID,b.ChargeItemID                                                      ");
                strSql.Append("                  ) t1 ON t1.LetterDetailID = b.ID AND t1.ChargeItemID = b.ChargeItemID                           ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = b.HouseID                                                           ");
                }
                // No WHERE comes before strWhere here, so a filtering fragment must start with
                // WHERE itself. An empty string returns every row.
                strSql.AppendFormat(" {0};                                                                                                 ", strWhere);
                strSql.AppendFormat(" SELECT * FROM #tb WHERE OrderNumber BETWEEN {0} AND {1};                                            ", start, end);
                strSql.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                             ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   drop table #House;                                                                                          ");
                }
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 账单明细
        /// </summary>
        /// <returns></returns>
        public DataSet CustomerChargeDetailQuery(string strWhere, string houseId, int start, int end)
        {
            // Totals charge lines that are already due, one row per customer, house and charge
            // item. Each page row also gets the comma list of line IDs, in the form a litigation
            // record stores in ChargeDetailID.
            try
            {
                DataSet ds = new DataSet();
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append(" create table #House(HouseID	bigint); ");
                    strSql.AppendFormat(" ;with cte as (select ID from CRM_HouseInfo with (nolock) where ID IN(SELECT F1 FROM dbo.f_splitstr('{0}',','))  ", houseId.Replace("'", "''"));
                    strSql.Append(" union all   select b.ID from CRM_HouseInfo b  ");
                    strSql.Append(" with (nolock) inner join cte c on b.ParentID = c.ID )   ");
                    strSql.Append(" insert #House select ID from cte;       ");
                }
                // In a grouped SELECT, ROW_NUMBER numbers the groups, not the lines, so three
                // lines for one customer, house and item make a single numbered row.
                strSql.Append(" SELECT ROW_NUMBER() OVER (ORDER BY a.HouseID,a.CustomerID,a.ChargeItemID ) AS OrderNumber,       ");
                strSql.Append(" a.CustomerID,a.HouseID,a.ChargeItemID,MIN(a.CalcStartDate) AS CalcStartDate,                             ");
                // ChargeSum is the total unpaid remainder, ActualChargeSum minus PaidChargeSum for
                // each line. Lines of 100 with 40 paid and 60 with 0 paid give 120.
                strSql.Append(" MAX(a.CalcEndDate) AS CalcEndDate,SUM(a.ActualChargeSum - a.PaidChargeSum) AS ChargeSum,b.CustomerName,y.HouseName,d.ChargeItemName INTO #tb       ");
                strSql.Append(" FROM  Wygl_Charge_CustomerChargeDetail a WITH (NOLOCK)                                                   ");
                strSql.Append(" LEFT JOIN Wygl_Tenement_CustomerInfo b WITH ( NOLOCK ) ON a.CustomerID = b.ID                            ");
                strSql.Append(" LEFT JOIN Wygl_Charge_ChargeItem d WITH ( NOLOCK ) ON d.ID = a.ChargeItemID                              ");
                // The INNER JOIN drops lines whose house row is missing or marked deleted. ISNULL
                // treats a NULL IsDelete as not deleted.
                strSql.Append(" INNER JOIN CRM_HouseInfo y WITH ( NOLOCK ) ON a.HouseID = y.ID AND ISNULL(y.IsDelete,0) = 0              ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   inner JOIN #House cte on cte.HouseID = a.HouseID                                                   ");
                }
                // Only lines whose ShouldChargeDate is at or before the current server time are
                // totalled. strWhere follows this condition, so it must start with AND.
                strSql.AppendFormat(" WHERE a.ShouldChargeDate <= GETDATE() {0} ", strWhere);
                strSql.Append(" GROUP BY a.CustomerID,a.HouseID,a.ChargeItemID,b.CustomerName,y.HouseName,d.ChargeItemName ");
                // This runs only for the page rows, not all of #tb. For each row, FOR XML PATH('')
                // joins ',' + ID for the group's lines that are checked (IsCheck = 1), have an
                // IsPaid other than 2, and fall inside the group's date span. STUFF then removes
                // the leading comma: IDs 5, 7 and 9 give ",5,7,9" and then "5,7,9". With no such
                // line, the column is NULL.
                strSql.Append(" SELECT STUFF((SELECT ',' + CAST(ID AS VARCHAR(20)) FROM Wygl_Charge_CustomerChargeDetail WHERE a.HouseID = HouseID AND a.CustomerID = CustomerID AND a.ChargeItemID = ChargeItemID  AND IsPaid != 2 AND IsCheck = 1 ");
                strSql.AppendFormat(" AND CalcStartDate >= a.CalcStartDate AND CalcEndDate <= a.CalcEndDate FOR XML PATH('')),1, 1, '') AS ChargeDetailID,a.* FROM #tb a WHERE OrderNumber BETWEEN {0} AND {1};                               ", start, end);
                strSql.Append(" SELECT COUNT(*) FROM #tb;DROP TABLE #tb;                                                                  ");
                if (!string.IsNullOrEmpty(houseId))
                {
                    strSql.Append("   drop table #House;                                                                                   ");
                }
                DataSource.Query(strSql.ToString(), ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 查询费用项目
        /// </summary>
        /// <returns></returns>
        public DataTable GetChargeItem()
        {
            // Returns every column of the charge items whose IsWork is not 0. A NULL IsWork makes
            // the comparison unknown, so those rows are left out as well. The query needs no
            // parameters, so null is passed in place of a parameter list.
            try
            {
                DataTable dt = new DataTable();
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" SELECT * FROM Wygl_Charge_ChargeItem WITH(NOLOCK) WHERE IsWork != 0 ");
                DataSource.Query(strSql.ToString(), null, dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
