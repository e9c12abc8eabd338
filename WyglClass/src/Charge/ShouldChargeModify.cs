/*
 * Backs the receivable modify workflow screens. It loads candidate charge rows through a stored
 * procedure and merges selected rows under a generated key. It reads the merged modify detail back
 * and checks whether charge details already belong to an active modify workflow. The merge key
 * returned by MergeSelct is the same value GetModifyInfoDetail passes to GetBllServer. That method
 * resolves it, on the main server, to the task's business database, whose encrypted connection
 * string it decrypts. Lookup failures are written to the operation log through AddLog.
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
    public partial class ShouldChargeModify
    {
        /// <summary>
        /// 绑定调整数据
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetModifyInfo(string condition)
        {
            // The condition must contain HouseID, CustomerName, ChargeItemID, ChargeID,
            // CalcStartDate, CalcEndDate and IsPaid, because each key is read with the indexer,
            // which throws for a missing key.
            Dictionary<string, string> conditionInputs = ConditionToDict(condition);


            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@HouseID", System.Data.SqlDbType.VarChar, -1, conditionInputs["HouseID"]);
            Parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 80, conditionInputs["CustomerName"]);
            Parameters.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 10, conditionInputs["ChargeItemID"]);
            Parameters.addParameter("@ChargeID", System.Data.SqlDbType.VarChar, 10, conditionInputs["ChargeID"]);
            Parameters.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, conditionInputs["CalcStartDate"]);
            Parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, conditionInputs["CalcEndDate"]);
            Parameters.addParameter("@IsPaidArray", System.Data.SqlDbType.VarChar, 10, conditionInputs["IsPaid"]);
            Parameters.addParameter("@IsExcludeDelay", System.Data.SqlDbType.Int
                , 0, 1);
            Parameters.addParameter("@PageIndex", System.Data.SqlDbType.Int
                , 0, 1);
            // Asks for page 1 with 2000 rows per page, together with 1 for @IsExcludeDelay and the
            // current user's ID.
            Parameters.addParameter("@PageRows", System.Data.SqlDbType.Int
                , 0, 2000);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int
                , 0, BelleRia.Ado.SystemUsers.UserID);

            System.Data.DataTable dt = new DataTable();
            ReturnCode rCode = DataSource.RunProc("Charge_Calc_BindShouldForModify", Parameters, dt);
            return dt;
        }

        public System.Data.DataTable GetModifyInfoDetail(string queryGuid)
        {

            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@QueryGuid", System.Data.SqlDbType.VarChar, 50, queryGuid);
            DBAccessPageUrl pageinfo = new DBAccessPageUrl();
            string strMainConn = pageinfo.GetMainServer();
            // The key also selects the database: GetBllServer follows it through the modify info
            // table to the task's DBID, and returns null when nothing is found or the lookup
            // throws.
            SqlConnection bllConn = this.GetBllServer(queryGuid, strMainConn);

            // ChargeDetailID is exposed under the alias ID. CalcDate joins the two yyyy-mm-dd
            // dates with '~'. Left joins keep rows whose customer or charge standard is missing.
            string sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID AS ID,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            FROM Wygl_BPM_ShouldChargeModifyInfoDetail a  with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c  with (nolock) ON c.ID = a.ChargeID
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
            // The generated key is stored as @DefGuid with the merged rows and is handed back to
            // the caller for later reads.
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar,50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode Rcode = DataSource.RunProc("Charge_ShouldChargeModify_SelectMerge", Parameters, dt);
            return dt;
        }
        /// <summary>
        /// Same as the overload above, but it also passes DiscountCalcType and NewSubCharge and
        /// calls the SelectAllMerge procedure.
        /// </summary>
        public DataTable MergeSelct(string info, string DiscountCalcType, string NewSubCharge, out string guid)
        {
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DiscountCalcType", System.Data.SqlDbType.VarChar, 50, DiscountCalcType);
            Parameters.addParameter("@NewSubCharge", System.Data.SqlDbType.VarChar, 50, NewSubCharge);

            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode Rcode = DataSource.RunProc("Charge_ShouldChargeModify_SelectAllMerge", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 合并选中项数据是否已提交
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public Boolean IsInModifyBPM(string ids)
        {
            // Returns true when any given charge detail ID belongs to a modify workflow with
            // IsCanceled = 0 and IsSubmitCheck of 1 or 3. When no ID parses, the clause becomes
            // IN(NULL) and the method returns false.
            Boolean ReturnValue = false;
            string sql = @"SELECT 1
                            FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + this.ToIdList(ids) + ")";


            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ReturnValue = true;
            }
            return ReturnValue;
        }

        /// <summary>
        /// Keeps only items that parse as a long after trimming spaces and single quotes, so "'12',
        /// 007 ,x" becomes "12,7". Otherwise it returns NULL.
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
        /// Looks up, on the main server, the configuration row for the DBID of the modify task
        /// linked to this DefGuid. TOP 1 picks one DBID, with no ORDER BY. The row's ParamValue is
        /// decrypted into the connection string.
        /// </summary>
        private SqlConnection GetBllServer(string defGuid, string mainConnString)
        {
            SqlConnection conn = null;
            string connstr = string.Empty;
            string sql = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeModify  with (nolock) WHERE TaskID IN(
		                            SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeModifyInfo  with (nolock) WHERE DefGuid = @DefGuid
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
                    connstr = PublicFuction.Decrypt(PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connstr);
                }
            }
            catch (Exception ex)
            {
                // Logs the DefGuid, exception message and stack trace, and the method then returns
                // null instead of throwing.
                string msg = string.Format("应收款调整流程DefGuid={0}" + ex.Message + " " + ex.StackTrace, defGuid);
                this.AddLog(msg);
            }
            return conn;
        }
        /// <summary>
        /// Writes the message to System_OperationLog with the current user, GETDATE(), an empty IP
        /// and TypeID 0. Summary is declared as VarChar(500).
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
        /// Multiplies (byte + 1) over the 16 GUID bytes, wrapping on overflow, then subtracts the
        /// current ticks and formats the result as lowercase hex of varying length.
        /// </summary>
        public string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// Splits on '§' into segments and each segment on '∝' into key and value. For example,
        /// "ChargeID∝3§IsPaid∝1" gives two entries. A null or empty condition returns null.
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
                        // A segment without '∝' throws IndexOutOfRangeException. A repeated key
                        // keeps its last value.
                        inputs[arrValues[0]] = arrValues[1];
                    }
                }
            }

            return inputs;
        }

    }
}
