/*
 * Backs a page that records a developer-paid amount against a charge batch. On each load,
 * Page_Load fills the bank drop-down, lists the user's database accounts through BindDBAccess and
 * GetJsArray when that setting is on, and turns the CID query value into a batch ID and name. The
 * browser then calls two AjaxPro methods: GetPaidMoney shows the totals, and SavePaidMoney creates
 * a new paid batch and runs the transfer procedure. Both Ajax methods use a per-account connection
 * when dBAccessID parses above zero, and the default DataSource connection otherwise.
 */
namespace WebRoot.PropertyManagement.charge.Develop
{
    using AjaxPro;
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using WebRoot.OfficeManagement.SystemManager.system;
    using WyglClass.Charge;

    public partial class BatchPaidMoney : BasePage
    {
        /// <summary>
        /// Stays "0" unless the UsingDBAccess app setting is present; only the value "1" makes
        /// Page_Load call BindDBAccess.
        /// </summary>
        protected string usingDBAccess = "0";
        /// <summary>
        /// Filled by BindDBAccess through GetJsArray's out parameter; stays 0 when account binding
        /// is off or the user has no accounts.
        /// </summary>
        protected long DBAccessID = 0;
        /// <summary>
        /// Set from the first row of GetDevelopBatchInfo when CID matches a record; otherwise this
        /// keeps 0 and nBatchName stays empty.
        /// </summary>
        protected int nBatchID = 0;
        protected string nBatchName = "";

        /// <summary>
        /// Returns two sums joined by a pipe, both counting only rows that are neither canceled nor
        /// frozen. The first is ShouldCharge for rows whose ChargeBatchID matches; the second is
        /// ChargePaid for rows whose BatchID matches. For example, sums of 1500 and 600 give
        /// "1500|600". Any failed query throws with the DataSource summary.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetPaidMoney(string BatchID,string dBAccessID)
        {
            // The connection string is looked up even when dBAccessID is zero or does not parse;
            // only the branch below decides whether it is used.
            string serverDB = new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));
            ReturnCode rCode = new ReturnCode();
            string str = "";
            DataTable dt = new DataTable();
            string sql = "select Sum(ShouldCharge) from Wygl_Charge_DevelpChargeDetail where isnull(IsCanceled,0)=0 and isnull(IsFrozen,0)=0 and ChargeBatchID=@BatchID";
            ParameterList para = new ParameterList();
            para.addParameter("@BatchID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BatchID));
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection DBConnection = new SqlConnection(PublicFuction.Decrypt(serverDB));
                rCode = DataSource.Query(DBConnection, sql, para, dt);
            }
            else
            {
                rCode = DataSource.Query(sql, para, dt);
            }
            if (rCode.Code < 0)
            {
                throw new Exception(rCode.Summary);
            }
            // An aggregate query without GROUP BY always returns one row, so Rows[0] exists; a SUM
            // over no matching rows is NULL and goes through CNullToDec.
            str = PublicFuction.CNullToDec(dt.Rows[0][0]) + "|";

            // A fresh table and parameter list keep the first query's result and parameter out of
            // the second query.
            dt = new DataTable();
            sql = "select Sum(ChargePaid) from Wygl_Charge_DevelpChargeDetail where isnull(IsCanceled,0)=0 and isnull(IsFrozen,0)=0 and BatchID=@BatchID";
            para = new ParameterList();
            para.addParameter("@BatchID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(BatchID));
            if (PublicFuction.CNullToInt(dBAccessID) > 0)
            {
                SqlConnection DBConnection = new SqlConnection(PublicFuction.Decrypt(serverDB));
                rCode = DataSource.Query(DBConnection, sql, para, dt);
            }
            else
            {
                rCode = DataSource.Query(sql, para, dt);
            }
            if (rCode.Code < 0)
            {
                throw new Exception(rCode.Summary);
            }
            str += PublicFuction.CNullToDec(dt.Rows[0][0]);
            return str;


        }

        /// <summary>
        /// Adds one option per database account of the current user, then selects the option whose
        /// value equals the ID that GetJsArray reports as checked.
        /// </summary>
        private void BindDBAccess()
        {
            DBAccess[] all_DBAccess = new DBAccessPageUrl().GetDBAccessByUserID(SystemUsers.UserID);
            foreach (DBAccess item in all_DBAccess)
            {
                this.DBAccess.Items.Add(new ListItem(item.DBAccessName.ToString(), item.DBAccessID.ToString()));
            }
            string jsArray = GetJsArray(all_DBAccess, out DBAccessID);
            if (this.DBAccess != null && this.DBAccess.Items.FindByValue(DBAccessID.ToString()) != null)
            {
                this.DBAccess.Items.FindByValue(DBAccessID.ToString()).Selected = true;
            }
        }

        /// <summary>
        /// Builds a JavaScript-style array of [id,checked,'name','conn'] entries and reports the
        /// checked account ID. When several entries have IsChecked 1, the last one wins. When none
        /// do, the first entry is picked and marked checked, so IDs 3 and 7, both unchecked, give
        /// 3. An empty array gives "[]" and 0.
        /// </summary>
        private string GetJsArray(DBAccess[] dbArray, out long checkedDBAccessID)
        {
            string str = string.Empty;
            long dBAccessID = 0;
            foreach (DBAccess access in dbArray)
            {
                // The comma goes before every entry except the first, so no leading or trailing
                // comma appears.
                if (!string.IsNullOrEmpty(str))
                {
                    str = str + ",";
                }
                str = str + "[" + access.DBAccessID + "," + access.IsChecked + ",'" + access.DBAccessName + "','" + access.ConnStr + "']";
                if (access.IsChecked == 1)
                {
                    dBAccessID = access.DBAccessID;
                }
            }
            if ((dbArray.Length > 0) && (dBAccessID == 0))
            {
                dBAccessID = dbArray[0].DBAccessID;
                dbArray[0].IsChecked = 1;
            }
            checkedDBAccessID = dBAccessID;
            return ("[" + str + "]");
        }

        /// <summary>
        /// Looks up the account's connection string, passes it through PublicFuction.Decrypt and
        /// returns a new SqlConnection without opening it.
        /// </summary>
        public SqlConnection DBConnection(int dBAccessID)
        {
            string sql = new DBAccessPageUrl().GetServerConnStringByDBID(dBAccessID);
            SqlConnection DBConnection = new SqlConnection(PublicFuction.Decrypt(sql));
            return DBConnection;
        }

        /// <summary>
        /// Maps a develop-charge record ID to its import batch ID and name by joining on BatchID.
        /// An empty ID returns an empty table without querying. This method always uses the default
        /// connection.
        /// </summary>
        public DataTable GetDevelopBatchInfo(string DevelopID)
        {
            DataTable dt = new DataTable();
            if (string.IsNullOrEmpty(DevelopID))
                return dt;
            string sql = @"select b.ID,b.BatchName 
from Wygl_Charge_DevelpCharge a with(nolock)
inner join System_DataImportBatch b with(nolock) on a.BatchID=b.ID
where a.ID=@DevelopID";
            ParameterList para = new ParameterList();
            para.addParameter("@DevelopID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(DevelopID));
            DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// Creates a new import batch for a paid amount and passes it to the
        /// Wygl_System_TransDataForDevelopPaidCharge procedure, along with the user, amount, date,
        /// bank number and square type. Returns the procedure's return code as a string, or a fixed
        /// message when the new batch ID comes back as 0.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string SavePaidMoney(string money, string date, string hidBatchID, string SquareTypeID, string PayBankNo,string dBAccessID)
        {
            try
            {
                string serverDB = new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(dBAccessID));
                ReturnCode rCode = new ReturnCode();
                string sql = "select PrecinctID from Wygl_Charge_DevelpCharge where BatchID=@BatchID";
                ParameterList queryPara = new ParameterList();
                queryPara.addParameter("@BatchID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(hidBatchID));
                DataTable dtPrecinct = new DataTable();
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(serverDB));
                    rCode = DataSource.Query(conn, sql, queryPara, dtPrecinct);
                }
                else
                {
                    rCode = DataSource.Query(sql, queryPara, dtPrecinct);
                }
                if (rCode.Code < 0)
                {
                    throw new Exception(rCode.Summary);
                }
                // Only the first row's PrecinctID is used; when no row matches, Rows[0] throws,
                // and the catch below rethrows that.
                string stratoutDate = new WyglClass.Charge.ChargeDevelop().GetBatchIDNew("1001", PublicFuction.CNullToStr(dtPrecinct.Rows[0][0]), dBAccessID);
                // The batch name repeats the generated value around "D_", so "X" becomes "XD_X".
                // AddFileInfo stores this name and GetBatchId looks it up by the same name.
                stratoutDate = stratoutDate + "D_" + stratoutDate;

                rCode = new SystemDataImport().AddFileInfo(stratoutDate, stratoutDate, 0, "", 1001);
                long batchId = new SystemDataImport().GetBatchId(stratoutDate, dBAccessID);
                if (PublicFuction.CNullToInt64(batchId) == 0)
                    return "添加已付批次失败,请重新操作";

                ParameterList para = new ParameterList();
                para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, batchId);
                para.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
                // @BatchName receives the incoming hidBatchID string as given.
                para.addParameter("@BatchName", System.Data.SqlDbType.VarChar, 200, hidBatchID);
                para.addParameter("@PaidMoney", System.Data.SqlDbType.Decimal, 200, PublicFuction.CNullToDec(money));
                para.addParameter("@PaidDate", System.Data.SqlDbType.VarChar, 200, date);
                para.addParameter("@PayBankNo", System.Data.SqlDbType.VarChar, 200, PayBankNo);
                para.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(SquareTypeID));

                //本地外地服务器
                if (PublicFuction.CNullToInt(dBAccessID) > 0)
                {
                    //帐套
                    DataTable dt = new DataTable();
                    // The per-account branch calls the overload that takes a connection and an
                    // output table; the default branch calls the procedure with parameters only.
                    rCode = DataSource.RunProc(DBConnection(PublicFuction.CNullToInt(dBAccessID)), "Wygl_System_TransDataForDevelopPaidCharge", para, dt);
                }
                else
                {
                    rCode = DataSource.RunProc("Wygl_System_TransDataForDevelopPaidCharge", para);
                }

                return rCode.Code.ToString();
            }
            catch (Exception ex)
            {
                // A new Exception carrying only the message is thrown, so the caller sees the
                // original text.
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Runs on every request: it registers both types for AjaxPro, rebuilds the square-type
        /// list, binds accounts when enabled and resolves CID.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(BatchPaidMoney));
            Utility.RegisterTypeForAjax(typeof(DataImport));
            DataTable Banks = new DataTable();
            string sqls = "select ParamValueName Label, ParamValue Value from System_ParamValue  with (nolock) where ParamTypeID = '30350002'  order by orderid asc ";
            DataSource.Query(sqls, null,Banks);
            // Clearing first keeps postbacks from duplicating options; the first option has an
            // empty value and stands for no selection.
            this.sSquareTypeID.Items.Clear();
            this.sSquareTypeID.Items.Add (new ListItem("请选择",""));
            foreach (DataRow dr in Banks.Rows)
            {
                this.sSquareTypeID.Items.Add(new ListItem(dr["Label"].ToString(),dr["Value"].ToString()));
            }

            #region "DBAccess"
            // AppSettings returns null for a missing key, which falls back to "0".
            usingDBAccess = ConfigurationSettings.AppSettings["UsingDBAccess"] != null ? ConfigurationSettings.AppSettings["UsingDBAccess"] : "0";
            if (usingDBAccess == "1")
            {
                BindDBAccess();
            }
            #endregion

            // CID may be absent; GetDevelopBatchInfo then returns an empty table and the batch
            // fields keep their defaults.
            string cid = Request["CID"];
            DataTable dtDevelopBatchInfo = GetDevelopBatchInfo(cid);
            if (dtDevelopBatchInfo != null && dtDevelopBatchInfo.Rows.Count > 0)
            {
                nBatchID = PublicFuction.CNullToInt(dtDevelopBatchInfo.Rows[0][0]);
                nBatchName = PublicFuction.CNullToStr(dtDevelopBatchInfo.Rows[0][1]);
            }
        }
    }
}
