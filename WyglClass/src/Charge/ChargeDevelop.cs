/*
 * Wraps the developer-paid charge procedures for listing batches and details, deleting, daily
 * closing and reopening, cancelling, red reversal and attaching a file. Most methods build a
 * ParameterList, run a Charge_Develop_* stored procedure and shape the result with the private
 * helpers at the end. Paged lists read rows from the first result table and the total from the
 * first cell of the second. Writes go through Exec, which appends the current user, and the delete
 * and closing methods return "1" or the failure text.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 开发商代缴费用（批次 System_DataImportBatch，汇总 Wygl_Charge_DevelpCharge，明细 Wygl_Charge_DevelpChargeDetail），
    /// 页面 charge/Develop/* 与 charge/Ajax/DevelopAjax 调用。查询、删除、日结等由同名存储过程 Charge_Develop_* 完成。
    /// </summary>
    public partial class ChargeDevelop
    {
        #region 查询
        /// <summary>
        /// 开发商缴费批次汇总的条数
        /// </summary>
        public int GetTotalDevelopByBatchName(string Condition, string UserID)
        {
            // Runs the same procedure as GetDevelopCharge with page size and page 0, keeping only
            // the count from its second table.
            return TotalOf(Run("Charge_Develop_DevelopChargeList", 0, 0, Condition, UserID));
        }

        /// <summary>
        /// 开发商缴费批次汇总（分页，CurrentPage 从0开始）
        /// </summary>
        public DataTable GetDevelopCharge(int PageSize, int CurrentPage, string Condition, string UserID)
        {
            // Only the rows are returned here; the count comes from GetTotalDevelopByBatchName.
            return FirstTable(Run("Charge_Develop_DevelopChargeList", PageSize, CurrentPage, Condition, UserID));
        }

        /// <summary>
        /// 批次的缴费明细（分页）；TotalWithFilter 为 1 时含小计和总计
        /// </summary>
        public DataTable GetDevelopChargeDetail(int PageSize, int CurrentPage, string Condition, string TotalWithFilter, ref int Count)
        {
            // The current user is turned into a string and parsed back to a 64-bit integer inside
            // PageParams, and @TotalWithFilter is appended after the four paging parameters.
            ParameterList pl = PageParams(PageSize, CurrentPage, Condition, SystemUsers.UserID.ToString());
            pl.addParameter("@TotalWithFilter", SqlDbType.VarChar, 10, TotalWithFilter);
            DataSet ds = new DataSet();
            DataSource.RunProc("Charge_Develop_DevelopChargeDetail", pl, ds);
            // Count is 0 when the procedure returns fewer than two tables or an empty second
            // table.
            Count = TotalOf(ds);
            return FirstTable(ds);
        }

        /// <summary>
        /// 开发商缴费明细（分页）
        /// </summary>
        public DataTable GetDevelopPaidChargeDetail(int PageSize, int CurrentPage, string Condition, ref int recordCount)
        {
            // Unlike the batch list, where the caller passes the user, this query always uses the
            // current user.
            DataSet ds = Run("Charge_Develop_PaidChargeDetail", PageSize, CurrentPage, Condition, SystemUsers.UserID.ToString());
            recordCount = TotalOf(ds);
            return FirstTable(ds);
        }

        /// <summary>
        /// 开发商缴费明细汇总（分页）
        /// </summary>
        public DataTable GetDevelopPaidChargeDetailSum(int PageSize, int CurrentPage, string Condition, ref int recordCount)
        {
            DataSet ds = Run("Charge_Develop_PaidChargeDetailSum", PageSize, CurrentPage, Condition, SystemUsers.UserID.ToString());
            recordCount = TotalOf(ds);
            return FirstTable(ds);
        }

        /// <summary>
        /// 缴费明细的操作记录（行号 BeginIndex+1 到 EndIndex）
        /// </summary>
        public DataTable GetDevelopOperation(string DevelopDetailID, string Type, int BeginIndex, int EndIndex, out int Records)
        {
            // The row bounds are passed as given, and the detail ID and Type are bound as text of
            // up to 50 characters.
            ParameterList pl = new ParameterList();
            pl.addParameter("@DevelopDetailID", SqlDbType.VarChar, 50, DevelopDetailID);
            pl.addParameter("@Type", SqlDbType.VarChar, 50, Type);
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, BeginIndex);
            pl.addParameter("@EndIndex", SqlDbType.Int, 0, EndIndex);
            DataSet ds = new DataSet();
            DataSource.RunProc("Charge_Develop_OperationDetail", pl, ds);
            Records = TotalOf(ds);
            return FirstTable(ds);
        }

        /// <summary>
        /// 缴费明细对应的收款单ID（逗号分隔）
        /// </summary>
        public string GetPaymentIds(int DevelopDetailID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DevelopDetailID", SqlDbType.BigInt, 0, DevelopDetailID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_Develop_GetPaymentIds", pl, dt);
            string ids = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // Joins the first column of every returned row with commas, so no rows give an
                // empty string.
                ids += (ids.Length > 0 ? "," : "") + PublicFuction.CNullToStr(dr[0]);
            }
            return ids;
        }

        /// <summary>
        /// 生成新的导入批次名称：项目名称 + 当天日期(yyyyMMdd) + 当天该项目的批次序号(三位)
        /// </summary>
        /// <param name="DataFlag">导入数据类型</param>
        /// <param name="ProjectName">项目名称</param>
        /// <param name="dBAccessID">数据库ID</param>
        public string GetBatchIDNew(string DataFlag, string ProjectName, string dBAccessID)
        {
            // The date in the prefix comes from the web server's clock, not the database's.
            string prefix = ProjectName + DateTime.Now.ToString("yyyyMMdd");
            string strSql = "select count(1) from System_DataImportBatch with(nolock) where DataFlag=@DataFlag and BatchName like @Prefix";
            ParameterList pl = new ParameterList();
            pl.addParameter("@DataFlag", SqlDbType.Int, 0, PublicFuction.CNullToInt(DataFlag));
            // [, % and _ are bracketed so LIKE treats them literally in the project name, and the
            // trailing % matches any sequence number after the prefix.
            pl.addParameter("@Prefix", SqlDbType.VarChar, 300, prefix.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
            DataTable dt = new DataTable();
            int dbID = PublicFuction.CNullToInt(dBAccessID);
            // A positive dBAccessID counts batches in another database, whose stored connection
            // string is looked up and decrypted, and the connection is disposed when the using
            // block ends; otherwise the default DataSource is queried.
            if (dbID > 0)
            {
                string serverDB = new DBAccessPageUrl().GetServerConnStringByDBID(dbID);
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(PublicFuction.Decrypt(serverDB)))
                {
                    DataSource.Query(conn, strSql, pl, dt);
                }
            }
            else
            {
                DataSource.Query(strSql, pl, dt);
            }
            // The next number is the count of matching names plus one, padded to three digits, so
            // two existing batches give "...003"; past 999 the number grows to four digits.
            int seq = (dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0) + 1;
            return prefix + seq.ToString("000");
        }
        #endregion

        #region 删除、日结、冲红
        /// <summary>
        /// 删除整个批次
        /// </summary>
        public string DelPatchByBatchID(int BatchID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BatchID", SqlDbType.BigInt, 0, BatchID);
            return Result(Exec("Charge_Develop_DelByBatchID", pl));
        }

        /// <summary>
        /// 删除一条批次汇总
        /// </summary>
        public string DelPatchByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return Result(Exec("Charge_Develop_DelByID", pl));
        }

        /// <summary>
        /// 删除选中的缴费明细
        /// </summary>
        public string DelByIds(string CIDs)
        {
            // CIDs is bound as a single unbounded VarChar value and is not parsed here.
            return Result(Exec("Charge_Develop_DelByIds", IdParams(CIDs)));
        }

        /// <summary>
        /// 删除条件下的全部缴费明细
        /// </summary>
        public string DelBatchAll(string Condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.VarChar, 0, Condition);
            return Result(Exec("Charge_Develop_DelBatchAll", pl));
        }

        /// <summary>
        /// 选中的缴费明细日结
        /// </summary>
        public string ClosingTypeByIds(string CIDs, string ClosingDate)
        {
            ParameterList pl = IdParams(CIDs);
            pl.addParameter("@ClosingDate", SqlDbType.VarChar, 20, ClosingDate);
            // Closing and reopening share Charge_Develop_ClosingByIds: @IsClosing 1 closes with
            // the given date, and unClosingTypeByIds sends 0 with an empty date.
            pl.addParameter("@IsClosing", SqlDbType.Int, 0, 1);
            return Result(Exec("Charge_Develop_ClosingByIds", pl));
        }

        /// <summary>
        /// 选中的缴费明细取消日结
        /// </summary>
        public string unClosingTypeByIds(string CIDs)
        {
            ParameterList pl = IdParams(CIDs);
            pl.addParameter("@ClosingDate", SqlDbType.VarChar, 20, "");
            pl.addParameter("@IsClosing", SqlDbType.Int, 0, 0);
            return Result(Exec("Charge_Develop_ClosingByIds", pl));
        }

        /// <summary>
        /// 条件下的全部缴费明细日结
        /// </summary>
        public string ClosingAll(string ClosingDate, string BatchID, string HouseName, string Name, string HouseID)
        {
            // ClosingAll and unClosingAll differ only in the IsClosing flag given to
            // ClosingParams, and both forward the date.
            return Result(Exec("Charge_Develop_ClosingAll", ClosingParams(ClosingDate, BatchID, HouseName, Name, HouseID, 1)));
        }

        /// <summary>
        /// 条件下的全部缴费明细取消日结
        /// </summary>
        public string unClosingAll(string ClosingDate, string BatchID, string HouseName, string Name, string HouseID)
        {
            return Result(Exec("Charge_Develop_ClosingAll", ClosingParams(ClosingDate, BatchID, HouseName, Name, HouseID, 0)));
        }

        /// <summary>
        /// 作废缴费明细
        /// </summary>
        public ReturnCode CancelDevelop(int ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // Cancel and red reversal return the raw ReturnCode instead of the "1" string produced
            // by the delete and closing methods.
            return Exec("Charge_Develop_Cancel", pl);
        }

        /// <summary>
        /// 冲红缴费明细
        /// </summary>
        public ReturnCode RedPushMoney(int ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return Exec("Charge_Develop_RedPush", pl);
        }

        /// <summary>
        /// 记下批次汇总的附件
        /// </summary>
        public ReturnCode UpdateFileID(long BusinessID, int FileID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@FileID", SqlDbType.BigInt, 0, FileID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, BusinessID);
            // This uses plain SQL rather than a procedure and records no user; the int FileID is
            // bound as BigInt.
            return DataSource.Execute("update Wygl_Charge_DevelpCharge set FileID=@FileID where ID=@ID", pl);
        }
        #endregion

        #region 内部
        /// <summary>
        /// Runs a paged procedure and returns the whole DataSet so callers can take both the rows
        /// and the count.
        /// </summary>
        private static DataSet Run(string procName, int PageSize, int CurrentPage, string Condition, string UserID)
        {
            DataSet ds = new DataSet();
            DataSource.RunProc(procName, PageParams(PageSize, CurrentPage, Condition, UserID), ds);
            return ds;
        }

        private static ParameterList PageParams(int PageSize, int CurrentPage, string Condition, string UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            pl.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            pl.addParameter("@Condition", SqlDbType.VarChar, 0, Condition);
            // UserID arrives as text and is converted to a 64-bit integer for the BigInt
            // parameter.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(UserID));
            return pl;
        }

        private static ParameterList IdParams(string CIDs)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@IDs", SqlDbType.VarChar, 0, CIDs);
            return pl;
        }

        private static ParameterList ClosingParams(string ClosingDate, string BatchID, string HouseName, string Name, string HouseID, int IsClosing)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ClosingDate", SqlDbType.VarChar, 20, ClosingDate);
            pl.addParameter("@BatchID", SqlDbType.VarChar, 50, BatchID);
            pl.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
            pl.addParameter("@Name", SqlDbType.VarChar, 200, Name);
            // Filter strings are forwarded as they are, and HouseID is bound as unbounded text.
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            pl.addParameter("@IsClosing", SqlDbType.Int, 0, IsClosing);
            return pl;
        }

        private static ReturnCode Exec(string procName, ParameterList pl)
        {
            // @UserID is appended last, so callers add every other parameter first and never add
            // @UserID themselves.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            return DataSource.RunProc(procName, pl);
        }

        /// <summary>
        /// 成功返回 "1"，失败返回失败信息
        /// </summary>
        private static string Result(ReturnCode rc)
        {
            // A Code of 0 or more counts as success.
            return rc.Code >= 0 ? "1" : rc.Summary;
        }

        private static DataTable FirstTable(DataSet ds)
        {
            // Returns a new empty table, not null, when the procedure returned no result set.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        private static int TotalOf(DataSet ds)
        {
            // Reads the first cell of the second result table, giving 0 when that table is absent
            // or empty.
            return ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
        }
        #endregion
    }
}
