/*
 * Reads a department's payroll or pooled-cost voucher amounts for a month through stored
 * procedures, turns each row into a SalaryData entry, serializes the list to JSON and posts it
 * with B1ServiceClient.PostPayroll. Before posting, the month is rewritten: annual-bonus runs use
 * the year plus "-13", and other runs use the previous month. Each sync writes AddLog rows at
 * start, on receiving the response and on the outcome, all keyed by the rewritten month. The
 * response is parsed as SalaryResponseData, and a Result of "0" maps to ReturnCode 100; every
 * other outcome maps to -100 with a Summary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Newtonsoft.Json;

using BelleRia;
using BelleRia.Base;
using BelleRia.Log;
using BelleRia.Tools;
using BelleRia.Ado;
using BelleRia.Tools.OSS;
using B1ServiceClient = WyglClass.SalarySync.B1ServiceClient;

namespace WyglClass.HumanResource
{
    #region 月薪数据同步到第三方公司
    /// <summary>
    /// 月薪数据同步到第三方公司
    /// </summary>
    public class SalarySync
    {
        /// <summary>
        /// 月薪数据同步到第三方公司
        /// </summary>
        /// <param name="SalaryMonth">月薪月份</param>
        /// <param name="DepartmentID">部门ID</param>
        /// <returns></returns>
        public ReturnCode doSalarySync(string SalaryMonth, string DepartmentID, string IsAnnualBonus, string Address)
        {
            ReturnCode rCode = new ReturnCode();

            try
            {
                ParameterList sqlParam = new ParameterList();
                // The procedure is filtered by month, department, the bonus flag and the current
                // user. The month here is the caller's value, before the shift applied for
                // posting.
                sqlParam.addParameter("@SalaryMonth", System.Data.SqlDbType.VarChar, 20, SalaryMonth);
                sqlParam.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, DepartmentID);
                sqlParam.addParameter("@IsAnnualBonus", System.Data.SqlDbType.VarChar, 0, IsAnnualBonus);
                sqlParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

                DataTable dt = new DataTable();
                DataSource.RunProc("HR_SalaryVoucher_AmountQuery", sqlParam, dt);
                string summary = "";
                // An empty result means no voucher exists for this month and department. The else
                // branch reports that without calling the remote service.
                if (dt.Rows.Count > 0)
                {
                    List<SalaryData> Equipments = new List<SalaryData>();
                    // Each row becomes one payload entry. A DBNull column becomes "" through
                    // ToString, so missing amounts are sent as empty strings rather than zero.
                    for (int i = 0, lenth = dt.Rows.Count; i < lenth; i++)
                    {
                        SalaryData po = new SalaryData();
                        DataRow dr = dt.Rows[i];
                        po.AccountName = dr["AccountName"].ToString();
                        po.projectCode = dr["deptAbbreviation"].ToString();
                        po.projectName = dr["DepartmentName"].ToString();
                        po.payrollCode = dr["SalaryID"].ToString();
                        po.payrollName = dr["SalaryName"].ToString();
                        po.amount = dr["Amount"].ToString();
                        Equipments.Add(po);
                    }

                    // The payload is serialized before SalaryMonth is rewritten. SalaryMonth
                    // travels separately as the first PostPayroll argument.
                    string detailsJsonstring = JsonConvert.SerializeObject(Equipments);
                    // An annual bonus is posted as a thirteenth month of the year. A bonus run for
                    // any month of year Y is sent as "Y-13".
                    if (IsAnnualBonus == "1")
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        SalaryMonth = dateNow.Year.ToString() + "-13"; //年终奖推送13月数据
                    }
                    else
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        // A salary month M of year Y is sent as M-1 of Y. January rolls back to
                        // December of Y-1 through AddMonths.
                        dateNow = dateNow.AddMonths(-1);//工资属于上月工资,则上传时需要月份-1
                        SalaryMonth = dateNow.ToString("yyyy-MM");
                    }

                    summary = "开始同步到第三方工资数据：" + detailsJsonstring;
                    // From here on, every log row carries the shifted month, so the log for one
                    // run is found under the posted month rather than the requested one.
                    this.AddLog(SalaryMonth, DepartmentID, summary);
                    string SzfsResponse = "";
                    // An empty Address or "0" uses the parameterless client. Any other value,
                    // including null, is passed as the second constructor argument.
                    if (Address != "" && Address != "0")
                    {
                        B1ServiceClient client = new B1ServiceClient("SAPService", Address);
                        SzfsResponse = client.PostPayroll(SalaryMonth, detailsJsonstring);
                    }
                    else
                    {
                        B1ServiceClient client = new B1ServiceClient();
                        SzfsResponse = client.PostPayroll(SalaryMonth, detailsJsonstring);

                    }

                    summary = "第三方返回结果," + SzfsResponse;
                    this.AddLog(SalaryMonth, DepartmentID, summary);

                    // The raw response is logged before parsing, so a reply that is not JSON is
                    // still recorded. A failed parse lands in the catch block.
                    SalaryResponseData resp = JsonConvert.DeserializeObject<SalaryResponseData>(SzfsResponse);

                    if (resp.Result == "0")
                    {
                        summary = "同步到第三方工资数据成功," + SzfsResponse;
                        this.AddLog(SalaryMonth, DepartmentID, summary);

                        rCode.Code = 100;
                    }
                    else
                    {
                        summary = "同步到第三方工资数据失败," + SzfsResponse;
                        this.AddLog(SalaryMonth, DepartmentID, summary);

                        rCode.Code = -100;
                        // The service's data field is surfaced to the caller as the failure
                        // reason.
                        rCode.Summary = "同步到第三方工资数据失败：" + resp.data;
                    }
                }
                else
                {
                    // The error message names the unshifted period: the year alone for a bonus
                    // run, or the year and month as requested otherwise.
                    if (IsAnnualBonus == "1")
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        SalaryMonth = dateNow.ToString("yyyy");
                        summary = "同步到第三方工资数据失败,请先生成'" + SalaryMonth + "'年对应部门的年终奖凭证！";
                    }
                    else
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        SalaryMonth = dateNow.ToString("yyyy-MM");
                        summary = "同步到第三方工资数据失败,请先生成'" + SalaryMonth + "'月对应部门的工资凭证！";
                    }

                    this.AddLog(SalaryMonth, DepartmentID, summary);

                    rCode.Code = -100;
                    rCode.Summary = summary;
                }
            }
            catch (Exception ex)
            {
                string summary = "同步到第三方工资数据失败," + ex.Message;
                // The log insert's own ReturnCode is replaced, and its Code and Summary are
                // overwritten with the failure. SalaryMonth may already be shifted, depending on
                // where the exception was thrown.
                rCode = this.AddLog(SalaryMonth, DepartmentID, summary);
                rCode.Code = -100;
                rCode.Summary = summary;
            }

            return rCode;
        }

        /// <summary>
        /// 日志打印
        /// </summary>
        /// <param name="SalaryMonth">月薪月份</param>
        /// <param name="DepartmentID">部门ID</param>
        /// <param name="Summary">日志内容</param>
        /// <returns></returns>
        public ReturnCode AddLog(string SalaryMonth, string DepartmentID, string Summary)
        {
            ReturnCode rCode = new ReturnCode();
            // One row is written per call, stamped with the database server time and the current
            // user.
            string sql = "INSERT INTO BCRM_Salary_Voucher_SyncLog(SalaryMonth,DepartmentID,Summary,CreateUserID,CreateTime)" +
                         "VALUES(@SalaryMonth,@DepartmentID,@Summary,@CreateUserID,GETDATE())";

            ParameterList sqlParam = new ParameterList();
            sqlParam.addParameter("@SalaryMonth", System.Data.SqlDbType.VarChar, 20, SalaryMonth);
            sqlParam.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, DepartmentID);
            sqlParam.addParameter("@Summary", System.Data.SqlDbType.Text, 0, Summary);
            sqlParam.addParameter("@CreateUserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

            // The insert's ReturnCode is returned as is. The sync methods ignore it except in
            // their catch blocks.
            rCode = DataSource.Execute(sql, sqlParam);

            return rCode;
        }

        /// <summary>
        /// 统筹费用同步到第三方公司
        /// </summary>
        public ReturnCode doCostSync(string SalaryMonth, string DepartmentID, string Address, string IsAnnualBonus)
        {
            // Unlike doSalarySync, Address comes before IsAnnualBonus here, so callers must pass
            // the arguments in this order.
            ReturnCode rCode = new ReturnCode();

            try
            {
                ParameterList sqlParam = new ParameterList();
                sqlParam.addParameter("@SalaryMonth", System.Data.SqlDbType.VarChar, 20, SalaryMonth);
                sqlParam.addParameter("@DepartmentID", System.Data.SqlDbType.VarChar, 0, DepartmentID);
                sqlParam.addParameter("@IsAnnualBonus", System.Data.SqlDbType.VarChar, 0, IsAnnualBonus);
                sqlParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);

                DataSet ds = new DataSet();
                // The procedure is read as two result sets. Set 0 lists the cost items
                // (OverallCostID, OverallCostName); set 1 has one row per department, with one
                // column per cost item named by OverallCostName.
                DataSource.RunProc("HR_SalaryVoucher_CostQuery", sqlParam, ds);

                DataTable dtList = new DataTable();
                DataTable dtValues = new DataTable();
                // With no tables returned, both tables stay empty, and the else branch below
                // reports missing cost configuration.
                if (ds.Tables.Count > 0)
                {
                    dtList = ds.Tables[0];
                    dtValues = ds.Tables[1];
                }

                string summary = "";
                if (dtValues.Rows.Count > 0)
                {
                    List<SalaryData> Equipments = new List<SalaryData>();
                    if (dtValues.Rows.Count > 0 && dtList.Rows.Count > 0)
                    {
                        // This builds a cross product ordered by cost item first. For example, 2
                        // cost items and 3 department rows give 6 entries: all 3 departments for
                        // item one, then all 3 for item two.
                        for (int i = 0, lenth = dtList.Rows.Count; i < lenth; i++)  //统筹列
                        {
                            string OverallCostID = dtList.Rows[i]["OverallCostID"].ToString();
                            string OverallCostName = dtList.Rows[i]["OverallCostName"].ToString();
                            for (int j = 0, jl = dtValues.Rows.Count; j < jl; j++)  //数据行
                            {
                                SalaryData po = new SalaryData();
                                DataRow dr = dtValues.Rows[j];

                                po.AccountName = "";
                                po.projectCode = dr["deptAbbreviation"].ToString();
                                po.projectName = dr["DepartmentName"].ToString();
                                po.payrollCode = OverallCostID;
                                po.payrollName = OverallCostName;
                                // The amount is looked up by the column whose name equals the cost
                                // item's name. Set 1 must carry a column spelled exactly like each
                                // OverallCostName.
                                po.amount = dr[OverallCostName].ToString();
                                Equipments.Add(po);
                            }
                        }
                    }

                    // When set 1 has rows but set 0 is empty, the list stays empty and "[]" is
                    // still posted.
                    string detailsJsonstring = JsonConvert.SerializeObject(Equipments);
                    // The same month rewrite as doSalarySync is applied: "Y-13" for a bonus run,
                    // otherwise the previous month.
                    if (IsAnnualBonus == "1")
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        SalaryMonth = dateNow.ToString("yyyy") + "-13"; //年终奖推送13月数据
                    }
                    else
                    {
                        var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                        dateNow = dateNow.AddMonths(-1);//工资属于上月工资,则上传时需要月份-1
                        SalaryMonth = dateNow.ToString("yyyy-MM");
                    }

                    summary = "开始同步到第三方统筹数据：" + detailsJsonstring;
                    this.AddLog(SalaryMonth, DepartmentID, summary);
                    string SzfsResponse = "";
                    if (Address != "" && Address != "0")
                    {
                        B1ServiceClient client = new B1ServiceClient("SAPService", Address);
                        SzfsResponse = client.PostPayroll(SalaryMonth, detailsJsonstring);
                    }
                    else
                    {
                        B1ServiceClient client = new B1ServiceClient();
                        SzfsResponse = client.PostPayroll(SalaryMonth, detailsJsonstring);
                    }

                    summary = "第三方统筹同步返回结果," + SzfsResponse;
                    this.AddLog(SalaryMonth, DepartmentID, summary);
                    SalaryResponseData resp = JsonConvert.DeserializeObject<SalaryResponseData>(SzfsResponse);
                    if (resp.Result == "0")
                    {
                        summary = "同步到第三方统筹数据成功," + SzfsResponse;
                        this.AddLog(SalaryMonth, DepartmentID, summary);
                        rCode.Code = 100;
                    }
                    else
                    {
                        summary = "同步到第三方统筹数据失败," + SzfsResponse;
                        this.AddLog(SalaryMonth, DepartmentID, summary);
                        rCode.Code = -100;
                        rCode.Summary = "同步到第三方统筹数据失败：" + resp.data;
                    }
                }
                else
                {
                    // This branch formats the requested month as year-month without the one-month
                    // shift, even for bonus runs.
                    var dateNow = PublicFuction.CNullToDate(SalaryMonth);
                    SalaryMonth = dateNow.ToString("yyyy-MM");
                    summary = "同步到第三方统筹数据失败,请配置统筹费用！";
                    this.AddLog(SalaryMonth, DepartmentID, summary);

                    rCode.Code = -100;
                    rCode.Summary = summary;
                }
            }
            catch (Exception ex)
            {
                string summary = "同步到第三方统筹数据失败," + ex.Message;
                rCode = this.AddLog(SalaryMonth, DepartmentID, summary);
                rCode.Code = -100;
                rCode.Summary = summary;
            }

            return rCode;
        }
    }
    #endregion

    #region 实体对象

    /// <summary>
    /// Newtonsoft serializes these public fields under their own names, so renaming a field changes
    /// the JSON keys the remote service receives. Every value, including amount, is a string.
    /// </summary>
    public class SalaryData
    {
        public string projectCode;  //项目编码
        public string projectName;  //项目名称
        public string AccountName; //账套名称
        public string payrollCode; //工资项目编码
        public string payrollName;   //工资项目名称
        public string amount;  //金额
    }

    /// <summary>
    /// Result is compared with "0" to decide success. data is only copied into the failure Summary.
    /// </summary>
    public class SalaryResponseData
    {
        public string Result;
        public string data;
    }
    #endregion
}
