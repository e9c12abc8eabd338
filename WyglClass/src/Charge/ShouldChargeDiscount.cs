/*
 * Backs the receivable discount workflow screens. It loads candidate charge rows through a stored
 * procedure and merges selected rows under a generated key. It reads the merged detail back,
 * checks whether charge details already belong to an active discount or modify workflow, and
 * re-posts discount rows that failed. Detail reads and re-posts run against a per-task business
 * database. That database's encrypted connection string is looked up on the main server through
 * GetBllServer (by merge key) or GetTaskServer (by TaskID). MergeSelct hands the key out through
 * its out parameter, and GetModifyInfoDetail later uses the same key to find both the database and
 * the rows. Lookup errors and re-post results are written to the operation log through AddLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Charge
{
    public partial class ShouldChargeDiscount
    {
        /// <summary>
        /// 绑定调整数据
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetModifyInfo(string condition)
        {
            // The condition string must contain the keys HouseID, CustomerName, ChargeItemID,
            // ChargeID, CalcStartDate, CalcEndDate and IsPaid, because each one is read below with
            // the dictionary indexer, which throws KeyNotFoundException for a missing key.
            Dictionary<string, string> conditionInputs = this.ConditionToDict(condition);

            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, -1, conditionInputs["HouseID"]);
            Parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 80, conditionInputs["CustomerName"]);
            Parameters.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 10, conditionInputs["ChargeItemID"]);
            Parameters.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 10, conditionInputs["ChargeID"]);
            // The screen's CalcStartDate and CalcEndDate values are passed to the procedure as
            // @BeginDate and @EndDate.
            Parameters.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, conditionInputs["CalcStartDate"]);
            Parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, conditionInputs["CalcEndDate"]);
            Parameters.addParameter("@IsPaidArray", System.Data.SqlDbType.VarChar, 10, conditionInputs["IsPaid"]);
            // The last four parameters are fixed rather than taken from the condition: 1 for
            // @IsExcludeDelay, page 1 with 20000 rows per page, and the current user's ID.
            Parameters.addParameter("@IsExcludeDelay", System.Data.SqlDbType.Int
                , 0, 1);
            Parameters.addParameter("@PageIndex", System.Data.SqlDbType.Int
                , 0, 1);
            Parameters.addParameter("@PageRows", System.Data.SqlDbType.Int
                , 0, 20000);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int
                , 0, BelleRia.Ado.SystemUsers.UserID);

            System.Data.DataTable dt = new DataTable();
            // The procedure's result set is filled into dt, and dt is returned as it is.
            ReturnCode rCode = DataSource.RunProc("Charge_Calc_BindShouldForModify", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// Reads the merged detail rows stored under the key that MergeSelct returned, from the
        /// business database that belongs to that key.
        /// </summary>
        public System.Data.DataTable GetModifyInfoDetail(string queryGuid)
        {

            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@QueryGuid", System.Data.SqlDbType.VarChar, 50, queryGuid);
            DBAccessPageUrl pageinfo = new DBAccessPageUrl();
            string strMainConn = pageinfo.GetMainServer();
            // GetBllServer resolves the key to its task's business database, and returns null when
            // no matching row is found or the lookup throws.
            SqlConnection bllConn = this.GetBllServer(queryGuid, strMainConn);

            // The left joins keep detail rows even when the customer, charge standard or discount
            // type lookup finds nothing. CalcDate is built as two 10-character yyyy-mm-dd dates
            // joined by '~'. DiscountType is matched against System_ParamValue rows of one fixed
            // ParamTypeID to get its display name.
            string sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID ,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c with (nolock)  ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.DefGuid = @QueryGuid";

            DataTable dt = new DataTable();
            DataSource.Query(bllConn, sql, Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 合并选中项数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, out string guid)
        {
            // This key becomes @DefGuid, under which the procedure stores the merged rows. The
            // caller keeps it to read those rows back with GetModifyInfoDetail or to pass them to
            // EditMergeSelct.
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar,50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode Rcode = DataSource.RunProc("Charge_ShouldChargeDiscount_SelectMerge", Parameters, dt);
            return dt;
        }
        /// <summary>
        /// Same flow as the overload above, but it also passes the chosen DiscountType,
        /// DiscountCalcType and NewSubCharge values and calls the SelectAllMerge procedure instead.
        /// </summary>
        public DataTable MergeSelct(string info,string DiscountType,string DiscountCalcType,string NewSubCharge, out string guid)
        {
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 50 , DiscountType);
            Parameters.addParameter("@DiscountCalcType", System.Data.SqlDbType.VarChar, 50, DiscountCalcType);
            Parameters.addParameter("@NewSubCharge", System.Data.SqlDbType.VarChar, 50, NewSubCharge);

            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode Rcode = DataSource.RunProc("Charge_ShouldChargeDiscount_SelectAllMerge", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 合并选中项数据是否已提交
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public Boolean IsInDiscountBPM(string ids)
        {
            // Returns true when any of the given charge detail IDs belongs to a discount workflow
            // that has IsCanceled = 0 and IsSubmitCheck of 1 or 3.
            Boolean ReturnValue = false;
            // ToIdList rebuilds the ID list, so only parsed integers are placed in the IN clause.
            // When no ID parses, the clause becomes IN(NULL), which matches no row, and the method
            // returns false.
            string sql = @"SELECT 1
                            FROM Wygl_BPM_ShouldChargeDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + this.ToIdList(ids) + ")";


            DataTable dt = new DataTable();
            // This Query overload takes no connection, unlike the detail reads, which target the
            // task's business database.
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ReturnValue = true;
            }
            return ReturnValue;
        }

        /// <summary>
        /// Uses the same filter as IsInDiscountBPM, but returns the distinct Number of each
        /// matching workflow, each in brackets and joined by commas. For example, numbers N1 and N2
        /// give "[N1],[N2]". With no match it returns an empty string.
        /// </summary>
        public String GetInDiscountBPM(string ids)
        {
            String ReturnValue = "";
            string sql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + this.ToIdList(ids) + ")";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ReturnValue = ReturnValue + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (ReturnValue.Length > 0)
            {
                // Removes the trailing comma the loop leaves behind. The length check keeps an
                // empty result as "".
                ReturnValue = ReturnValue.Substring(0, ReturnValue.Length - 1);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Same as GetInDiscountBPM, but reads the modify workflow tables, so it reports IDs held
        /// by an active modify workflow.
        /// </summary>
        public String GetInModifyBPM(string ids)
        {
            String ReturnValue = "";
            string sql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + this.ToIdList(ids) + ")";



            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ReturnValue = ReturnValue + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (ReturnValue.Length > 0)
            {
                ReturnValue = ReturnValue.Substring(0, ReturnValue.Length - 1);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Each comma-separated item is trimmed of spaces and then of single quotes, and kept only
        /// if it parses as a long. The value is rewritten from the parsed number, so "'12', 007 ,x"
        /// becomes "12,7". Duplicates are kept. An empty input, or one with nothing parsable, gives
        /// the literal NULL.
        /// </summary>
        private string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(item.Trim().Trim('\''), out id))
                    {
                        list.Add(id.ToString());
                    }
                }
            }
            return list.Count > 0 ? string.Join(",", list) : "NULL";
        }

        /// <summary>
        /// Finds the business database for a merge key. It queries the main server for the
        /// configuration row whose ParamValueID equals the DBID of the discount task linked to this
        /// DefGuid.
        /// </summary>
        private SqlConnection GetBllServer(string defGuid, string mainConnString)
        {
            SqlConnection conn = null;
            string connstr = string.Empty;
            // The inner query collects the TaskIDs whose discount info rows carry this DefGuid.
            // TOP 1 takes a single DBID from those tasks, with no ORDER BY to decide which one.
            string sql = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount  with (nolock) WHERE TaskID IN(
		                            SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeDiscountInfo  with (nolock) WHERE DefGuid = @DefGuid
                                )
                            )";
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, defGuid);
            DataTable dt = new DataTable();
            try
            {
                SqlConnection dbConn = new SqlConnection(mainConnString);
                DataSource.Query(dbConn, sql, Parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // ParamValue holds an encrypted connection string. Only the first row is
                    // decrypted and used.
                    connstr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connstr);
                }
            }
            catch (Exception ex)
            {
                // Any exception is caught, logged with the DefGuid, message and stack trace, and
                // the method returns null instead of throwing.
                string msg = string.Format("应收款减免流程DefGuid={0}" + ex.Message + " " + ex.StackTrace, defGuid);
                this.AddLog(msg);
            }
            return conn;
        }
        /// <summary>
        /// Inserts one row into System_OperationLog with the current user, server time from
        /// GETDATE(), an empty IP and TypeID 0. Summary is declared as VarChar(500).
        /// </summary>
        private void AddLog(string msg)
        {
            string sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
            Parameters.addParameter("@Summary", System.Data.SqlDbType.VarChar, 500, msg);

            DataSource.Execute(sql, Parameters);
        }
        /// <summary>
        /// Multiplies (byte + 1) for each of the 16 GUID bytes into a long. The multiplication
        /// wraps on overflow in the default unchecked context. It then subtracts the current tick
        /// count and formats the result as lowercase hex, so the length varies and a negative
        /// result prints as 16 two's-complement digits.
        /// </summary>
        public string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// Parses "key∝value" pairs separated by '§'. For example, "HouseID∝12§IsPaid∝0" gives
        /// {HouseID: "12", IsPaid: "0"}. Empty segments are skipped, and a null or empty condition
        /// returns null.
        /// </summary>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> inputs = null;

            if (!string.IsNullOrEmpty(condition))
            {
                inputs = new Dictionary<string, string>();

                string[] arrConditions = condition.Split('§');
                foreach (string cond in arrConditions)
                {
                    if (!string.IsNullOrEmpty(cond))
                    {
                        string[] arrValues = cond.Split('∝');
                        // A segment without '∝' makes index [1] throw IndexOutOfRangeException.
                        // Pieces after a second '∝' are ignored, and a repeated key keeps its last
                        // value.
                        inputs[arrValues[0]] = arrValues[1];
                    }
                }
            }

            return inputs;
        }


        /// <summary>
        /// Same lookup as GetBllServer, but it finds the discount task's DBID directly by TaskID.
        /// It also returns null when nothing is found or an exception is caught and logged.
        /// </summary>
        private SqlConnection GetTaskServer(string TaskID, string mainConnString)
        {
            SqlConnection conn = null;
            string connstr = string.Empty;
            string sql = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDiscount  with (nolock) WHERE TaskID =@TaskID)";
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
            DataTable dt = new DataTable();
            try
            {
                SqlConnection dbConn = new SqlConnection(mainConnString);
                DataSource.Query(dbConn, sql, Parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    connstr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connstr);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("应收款减免流程TaskID={0}" + ex.Message + " " + ex.StackTrace, TaskID);
                this.AddLog(msg);
            }
            return conn;
        }
        /// <summary>
        /// Returns the task's detail rows whose errormsg is not '成功'. Rows whose errormsg is NULL
        /// are also excluded, because &lt;&gt; against NULL is unknown in SQL.
        /// </summary>
        public System.Data.DataTable GetModifyInfoFailDetail(string TaskID)
        {

            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
            DBAccessPageUrl pageinfo = new DBAccessPageUrl();
            string strMainConn = pageinfo.GetMainServer();
            SqlConnection bllConn = this.GetTaskServer(TaskID, strMainConn);

            string sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            ,a.ChargeSum,a.Discount,p1.ParamValueName as DiscountTypeName,a.FrozenChargeSum
                            FROM Wygl_BPM_ShouldChargeDiscountInfoDetail a with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c  with (nolock) ON c.ID = a.ChargeID
                            LEFT JOIN System_ParamValue p1  with (nolock) on p1.ParamValue = a.DiscountType and p1.ParamTypeID = 30350016
                            WHERE a.TaskID = @TaskID and  a.errormsg <> '成功'";

            DataTable dt = new DataTable();
            DataSource.Query(bllConn, sql, Parameters, dt);
            return dt;
        }
        /// <summary>
        /// Re-posts the listed detail IDs of one task, one at a time, and returns a summary of
        /// total, succeeded and failed counts.
        /// </summary>
        public String DoModifyFailDiscount(string IDs, string TaskID)
        {

            DBAccessPageUrl pageinfo = new DBAccessPageUrl();
            string strMainConn = pageinfo.GetMainServer();
            SqlConnection bllConn = this.GetTaskServer(TaskID, strMainConn);

            // CheckTask must pass before anything is posted. When it fails, the refusal message is
            // returned as the result instead of throwing.
            if (this.CheckTask(TaskID, strMainConn) == 0)
            {
                return "流程未批准 或 批准未超过一天 ,暂不允许手动调整！";
            }

            // Split always returns at least one element, so the length check passes even for an
            // empty IDs string, which yields one empty item.
            string[] strs = IDs.Split(',');
            int iSum = 0;
            if (strs.Length > 0)
            {
                for (int i = 0; i < strs.Length; i++)
                {
                    DataTable dt = new DataTable();

                    ParameterList Parameters = new ParameterList();
                    Parameters.addParameter("@InfoID", System.Data.SqlDbType.BigInt, 8,
                                            PublicFuction.CNullToInt64(strs[i]));
                    Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8,
                                            BelleRia.Ado.SystemUsers.UserID);
                    // Each ID is posted on the task's business database. A return Code of zero or
                    // below counts as a failure and is logged with the TaskID and InfoID, and the
                    // loop moves on to the next ID.
                    ReturnCode Rcode = DataSource.RunProc(bllConn, "Wygl_ShouldChargeModify_BPM_BatchDiscount_2",
                                                          Parameters, dt);
                    if(Rcode.Code <= 0 )
                    {
                        iSum = iSum + 1;
                        string msg = string.Format("应收款减免流程出错:TaskID={0},InfoID={1}",TaskID,strs[i]);
                        this.AddLog(msg);
                    }
                }
            }

            // Worked case: IDs "5,7,9" with one failure gives a total of 3, 2 succeeded and 1
            // failed. The same summary is logged and returned.
            string msg2 = string.Format("重新调整减免未成功的记录TaskID={0},InfoID={1}", TaskID, "共调整" + strs.Length + "个，成功" + (strs.Length - iSum) + "个，失败" + iSum + "个！");
            this.AddLog(msg2);

            return "共调整" + strs.Length + "个，成功" + (strs.Length - iSum) + "个，失败" + iSum + "个！";
        }
        /// <summary>
        /// Same as the first MergeSelct, but it reuses an existing DefGuid instead of generating
        /// one, so the procedure works on the rows already stored under that key.
        /// </summary>
        public DataTable EditMergeSelct(string info, string guid)
        {
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode Rcode = DataSource.RunProc("Charge_ShouldChargeDiscount_EditSelectMerge", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 检验减免流程是否批准1天以上，未超过1天暂不允许调整
        /// </summary>
        /// <returns></returns>
        private int CheckTask(string TaskID, string mainConnString)
        {
            SqlConnection conn = new SqlConnection(mainConnString);
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);
            // The BPM database name comes from a setting and is concatenated into a three-part
            // table name, while TaskID stays a parameter.
            string sql = @" SELECT * FROM " + BelleRia.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks" +
                         "   with (nolock) WHERE convert(varchar(10),dateadd(day,1,FinishAt),120)<convert(varchar(10),GETDATE(),120) and TaskID=@TaskID ";

            DataTable dt = new DataTable();
            DataSource.Query(conn, sql, Parameters, dt);
            if (dt.Rows.Count > 0)
            {
                return 1;
            }
            else return 0;
        }
        /// <summary>
        /// Like DoModifyFailDiscount, but it gathers every row of the task whose errormsg is not
        /// '成功' and posts each row's ID column.
        /// </summary>
        public String DoModifyAllFailDiscount(string TaskID)
        {
            DBAccessPageUrl pageinfo = new DBAccessPageUrl();
            string strMainConn = pageinfo.GetMainServer();
            SqlConnection bllConn = this.GetTaskServer(TaskID, strMainConn);

            if (this.CheckTask(TaskID, strMainConn) == 0)
            {
                return "流程未批准 或 批准未超过一天 ,暂不允许手动调整！";
            }

            string sql = "select * from Wygl_BPM_ShouldChargeDiscountInfoDetail  with (nolock)" +
                          " where taskID=@TaskID and errormsg <> '成功'   ";
            ParameterList taskParameters = new ParameterList();
            taskParameters.addParameter("@TaskID", System.Data.SqlDbType.VarChar, 50, TaskID);

            DataTable dt = new DataTable();
            DataSource.Query(bllConn, sql, taskParameters, dt);
            int iSum = 0;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataTable dt1 = new DataTable();

                    ParameterList Parameters = new ParameterList();
                    Parameters.addParameter("@InfoID", System.Data.SqlDbType.BigInt, 8,
                                            PublicFuction.CNullToInt64(dt.Rows[i]["ID"]));
                    Parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8,
                                            BelleRia.Ado.SystemUsers.UserID);
                    ReturnCode Rcode = DataSource.RunProc(bllConn, "Wygl_ShouldChargeModify_BPM_BatchDiscount_2",
                                                          Parameters, dt1);
                    if (Rcode.Code <= 0)
                    {
                        iSum = iSum + 1;
                        string msg = string.Format("应收款减免流程出错:TaskID={0},InfoID={1}", TaskID, PublicFuction.CNullToStr(dt.Rows[i]["ID"]));
                        this.AddLog(msg);
                    }
                }
            }
            string msg2 = string.Format("重新调整减免未成功的记录TaskID={0},InfoID={1}", TaskID, "共调整" + dt.Rows.Count + "个，成功" + (dt.Rows.Count - iSum) + "个，失败" + iSum + "个！");
            this.AddLog(msg2);

            // When no failing rows exist, the loop does not run and the summary reports 0 total, 0
            // succeeded and 0 failed.
            return "共调整" + dt.Rows.Count + "个，成功" + (dt.Rows.Count - iSum) + "个，失败" + iSum + "个！";
        }

    }
}
