/*
 * Supports the late-fee discount workflow. It lists receivables for discount, merges chosen items
 * under a generated key, and checks whether charge details already sit in an open discount flow.
 * It also reads the details stored for a flow from a separate business database. GetModifyInfo and
 * both MergeSelct overloads delegate to stored procedures and return their result tables.
 * GetModifyInfoDetail takes a DefGuid key, uses GetBllServer to find that flow's decrypted
 * connection string, and queries that database.
 */
using System.Data;
using System.Collections.Generic;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using BelleRia;
using System;

namespace WyglClass.Charge
{
    public class ShouldChargeDelayDiscount
    {
        /// <summary>
        /// 获得应收款
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetModifyInfo(string condition)
        {
            // ConditionToDict returns null for an empty condition, and each key read below must be
            // present, or the lookup throws.
            Dictionary<string, string> values = ConditionToDict(condition);
            ParameterList parm = new ParameterList();
            parm.addParameter("@HouseID", SqlDbType.VarChar, -1, values["HouseID"]);
            parm.addParameter("@CustomerName", SqlDbType.VarChar, 80, values["CustomerName"]);
            parm.addParameter("@ChargeItemID", SqlDbType.VarChar, 10, values["ChargeItemID"]);
            parm.addParameter("@ChargeID", SqlDbType.VarChar, 10, values["ChargeID"]);
            parm.addParameter("@BeginDate", SqlDbType.VarChar, 10, values["CalcStartDate"]);
            parm.addParameter("@EndDate", SqlDbType.VarChar, 10, values["CalcEndDate"]);
            parm.addParameter("@IsPaidArray", SqlDbType.VarChar, 10, values["IsPaid"]);
            // Fixed inputs: IsExcludeDelay is 1, only the first page is read, at most 2000 rows
            // come back, and the query is scoped to the current user.
            parm.addParameter("@IsExcludeDelay", SqlDbType.Int, 0, 1);
            parm.addParameter("@PageIndex", SqlDbType.Int, 0, 1);
            parm.addParameter("@PageRows", SqlDbType.Int, 0, 2000);
            parm.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Calc_BindShouldForDelayDiscount", parm, dt);
            return dt;
        }
        /// <summary>
        /// 获得修改账单详细信息
        /// </summary>
        /// <param name="queryGuid"></param>
        /// <returns></returns>
        public DataTable GetModifyInfoDetail(string queryGuid)
        {
            ParameterList parm = new ParameterList();
            parm.addParameter("@QueryGuid", SqlDbType.VarChar, 50,queryGuid);

            // The flow's database connection is looked up through the main server's connection
            // string; GetBllServer returns null when that lookup finds nothing or fails.
            DBAccessPageUrl dba = new DBAccessPageUrl();
            string connString = dba.GetMainServer();
            SqlConnection conn = GetBllServer(queryGuid,connString);
            // BeforeAmount is exposed as ActualChargeSum and ChargeDetailID as ID, and CalcDate
            // joins both period dates as yyyy-mm-dd~yyyy-mm-dd.
            string sql = @"SELECT a.*,b.CustomerName,c.ChargeName,a.BeforeAmount AS ActualChargeSum,a.ChargeDetailID AS ID,
                            (CONVERT(VARCHAR(10),a.CalcStartDate,120) + '~' + CONVERT(VARCHAR(10),a.CalcEndDate,120)) AS CalcDate
                            FROM Wygl_BPM_ShouldChargeDelayDiscountInfoDetail a  with (nolock) 
                            LEFT  JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID
                            LEFT JOIN dbo.Wygl_Charge_ChargeStandard c  with (nolock) ON c.ID = a.ChargeID
                            WHERE a.DefGuid = @QueryGuid";
            DataTable dt = new DataTable();
            DataSource.Query(conn,sql,parm,dt);

            return dt;
        }
        /// <summary>
        /// 修改结果合并查询
        /// </summary>
        /// <param name="info"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, out string guid)
        {
            // A fresh key is generated on each call; it is returned through guid and also sent to
            // the procedure as @DefGuid.
            guid = GuidTo16String();
            ParameterList parm = new ParameterList();
            parm.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);
            parm.addParameter("@DefGuid", SqlDbType.VarChar, 50,guid);
            parm.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_ShouldChargeDelayDiscount_SelectMerge", parm, dt);
            return dt;
        }
        /// <summary>
        /// 修改结果合并查询(按计算方式修改)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="DiscountCalcType">违约金计算方式</param>
        /// <param name="NewSubCharge">金额</param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public DataTable MergeSelct(string info, string DiscountCalcType, string NewSubCharge, out string guid)
        {
            // Works like the other overload, but also passes the late-fee calculation method and
            // the new amount, and calls a different procedure.
            guid = GuidTo16String();
            ParameterList parm = new ParameterList();
            parm.addParameter("@ItemInfo", SqlDbType.VarChar, 0, info);

            parm.addParameter("@DiscountCalcType", SqlDbType.VarChar, 50, DiscountCalcType);
            parm.addParameter("@NewSubCharge", SqlDbType.VarChar, 50, NewSubCharge);            

            parm.addParameter("@DefGuid", SqlDbType.VarChar, 50, guid);
            parm.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_ShouldChargeDelayDiscount_SelectAllMerge", parm, dt);
            return dt;
        }
        /// <summary>
        /// 在减免流程存在且未暂存的账目直接修改
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool IsInModifyBPM(string ids)
        {
            bool result = false;
            ParameterList parm = new ParameterList();
            // A detail counts when a non-canceled flow with IsSubmitCheck 1 or 3 contains it, and
            // a single matching ID makes the result true. A NULL IsCanceled fails the = 0 test
            // here.
            string sql = @"SELECT 1
                            FROM Wygl_BPM_ShouldChargeDelayDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDelayDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + BindIdList(ids, parm) + ")";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, parm, dt);
            if (dt != null && dt.Rows.Count > 0)
                result = true;

            return result;
        }
        /// <summary>
        /// 存在于减免申请里的单据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public string GetInDiscountBPM(string ids)
        {
            string result = "";
            ParameterList parm = new ParameterList();
            // Unlike IsInModifyBPM, isnull treats a NULL IsCanceled as not canceled.
            string sql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeDelayDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDelayDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE isnull(a.IsCanceled,0) = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(" + BindIdList(ids, parm) + ")";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sql, parm, dt);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    result += "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            // Each flow number is wrapped in brackets and followed by a comma, and the trailing
            // comma is cut here. Flows A and B give "[A],[B]", and no match gives an empty string.
            if (result.Length > 0)
            {
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }
        private static string BindIdList(string ids, ParameterList parm)
        {
            // Binds each trimmed comma-separated ID as @Id0, @Id1 and so on, and returns those
            // names joined by commas for the IN list.
            string[] items = ids.Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = "@Id" + i;
                parm.addParameter(names[i], SqlDbType.VarChar, 50, items[i].Trim());
            }
            return string.Join(",", names);
        }
        /// <summary>
        /// 获得对应的业务库连接
        /// </summary>
        /// <param name="mainConnString"></param>
        /// <returns></returns>
        private SqlConnection GetBllServer(string defGuid, string mainConnString)
        {
            SqlConnection conn = null;
            string connInfo = string.Empty;
            // Takes the DBID of the first flow tied to the DefGuid through
            // ShouldChargeDelayDiscountInfo, then reads the parameter row of one fixed type whose
            // ParamValueID equals it; that row's ParamValue holds the encrypted connection string.
            string sql = @"select * from System_ParamValue  with (nolock) where ParamTypeID = 90100585 and ParamValueID = (
                                SELECT TOP 1 DBID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscount  with (nolock) WHERE TaskID IN(
		                            SELECT TaskID FROM dbo.Wygl_BPM_ShouldChargeDelayDiscountInfo  with (nolock) WHERE DefGuid = @DefGuid
                                )
                            )";
            DataTable dt = new DataTable();
            try
            {
                SqlConnection sqlConn = new SqlConnection(mainConnString);
                ParameterList parm = new ParameterList();
                parm.addParameter("@DefGuid", SqlDbType.VarChar, 50, defGuid);
                BelleRia.DataSource.Query(sqlConn, sql, parm, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is used; with no row, conn stays null.
                    connInfo = BelleRia.Base.PublicFuction.Decrypt(BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0]["ParamValue"]));
                    conn = new SqlConnection(connInfo);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or decryption is written to the operation log together
                // with the DefGuid, and null is returned instead of an exception.
                string msg = string.Format("违约金减免流程DefGuid={0}" + ex.Message + " " + ex.StackTrace, defGuid);
                AddLog(msg);
            }
            return conn;
        }
        /// <summary>
        /// 添加日志记录
        /// </summary>
        /// <param name="msg"></param>
        private void AddLog(string msg)
        {
            // The log row gets the current user, the server time, an empty IP and TypeID 0;
            // Summary is bound with length 500.
            string sql = @"INSERT INTO dbo.System_OperationLog( UserID ,Summary ,OperatorDate ,IP ,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList parm = new ParameterList();
            parm.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            parm.addParameter("@Summary", SqlDbType.VarChar, 500, msg);
            BelleRia.DataSource.Execute(sql, parm);
        }
        /// <summary>
        /// 将一个guid转换成16进制的字符串 架自己的，和加密没有关系
        /// </summary>
        /// <returns></returns>
        public string GuidTo16String()
        {
            // Multiplies each byte value plus one over the 16 bytes of a new GUID. Long arithmetic
            // is unchecked by default, so the product wraps around instead of throwing.
            // Subtracting the current ticks and formatting with x gives lowercase hex, which is 16
            // digits when the difference is negative.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 将条件转成字典格式
        /// </summary> 
        /// <returns></returns>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // A null or empty condition returns null rather than an empty dictionary.
            Dictionary<string, string> dict = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();
                // Pairs are split on § and each key from its value on ∝. Empty segments are
                // skipped, a repeated key keeps its last value, and a segment without ∝ throws on
                // array2[1]. Example: "HouseID∝12§IsPaid∝0" gives HouseID=12 and IsPaid=0.
                string[] arrays = condition.Split('§');
                foreach (string str in arrays)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        string[] array2 = str.Split('∝');
                        dict[array2[0]] = array2[1];
                    }
                }
            }
            return dict;
        }
    }
}
