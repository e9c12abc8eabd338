/*
 * Backs bill supplementary entry: it lists charge records through a paged stored procedure, and it
 * saves or cancels bill entries for the selected IDs. It also supplies lookups for bill type
 * names, the next automatic bill number and a bill usage ID. Filter values arrive as one encoded
 * string, which ConditionToDict splits into key/value pairs before QueryBillInput turns them into
 * procedure parameters. Save and cancel report failures through ReturnCode instead of throwing,
 * using the procedure's first result cell as the message when one comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using BelleRia.Log;

namespace WyglClass.Charge
{
    public class BillInput
    {
        #region 其他代码
        /// <summary>
        /// The condition must hold every key read below. ConditionToDict returns null for an empty
        /// string, and the dictionary indexer throws on a missing key.
        /// </summary>
        public DataTable QueryBillInput(string condition,int pageSize, int curPage, out int total, out int isAuto)  
        {
            total = 0;
            Dictionary<string, string> dict = ConditionToDict(condition);
            // IsAuto is only handed back to the caller; it is not sent to the procedure.
            isAuto = PublicFuction.CNullToInt(dict["IsAuto"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, PublicFuction.CNullToStr(dict["BillNo"]).Trim());
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dict["HouseID"]));       
            pl.addParameter("@HouseName", SqlDbType.VarChar, 400, PublicFuction.CNullToStr(dict["HouseName"]).Trim()); 
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(dict["CustomerName"]).Trim());
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["CalType"]));   
            pl.addParameter("@IsBillInput", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["IsBillInput"]));
            pl.addParameter("@PayChannel", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["PayChannel"]));
            pl.addParameter("@PayType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["PayType"])); 
            pl.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(dict["BusinessType"]));
           
            // Dates travel as trimmed text sized for 10 characters, in the same form the caller
            // typed them.
            pl.addParameter("@BeginPayDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["BeginPayDate"]).Trim());           
            pl.addParameter("@EndPayDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["EndPayDate"]).Trim());
            pl.addParameter("@BeginShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["BeginShouldChargeDate"]).Trim());           
            pl.addParameter("@EndShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(dict["EndShouldChargeDate"]).Trim());
            
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 4, curPage);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Bill_InputSearch", pl, ds);
            // The procedure is expected to return two tables: the page of rows and a table whose
            // first cell holds the total. Any other shape leaves an empty table and a total of 0.
            if (ds != null && ds.Tables.Count == 2)
            {
                dt = ds.Tables[0];
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return dt;
        }

        /// <summary>
        /// 保存正常收费，滞纳金收费结果
        /// </summary>
        /// <param name="calType">收费结果类别1-正常收费结果2-滞纳金收费结果</param>
        /// <param name="ids">多个主键之间以逗号间隔</param>
        /// <param name="AlipayIDs">银通多个主键之间以逗号间隔</param> 
        /// <returns></returns>
        public ReturnCode SaveBillInput(string calType, string ids, string AlipayIDs, int BusinessType,string billInfo)
        {
            ReturnCode rt = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // ids and AlipayIDs are comma-separated lists, each passed whole as one string.
                pl.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
                pl.addParameter("@AlipayIDs", SqlDbType.VarChar, 0, AlipayIDs);
                pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                pl.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(calType));
                pl.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(BusinessType));
                pl.addParameter("@BillInfo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(billInfo));
                DataTable dt = new DataTable();
                rt = DataSource.RunProc("Wygl_Bill_InputSave", pl, dt);
                // On a negative code, the first cell of the returned table, when present, replaces
                // the summary as the error message.
                if (rt.Code < 0)                
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rt.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    } 
                }
            }
            catch (Exception e)
            {
                // Any exception becomes code -100 with a prefixed message and is also logged, so
                // callers only need to check Code.
                rt.Code = -100;
                rt.Summary = PublicFuction.GetReplacedMessage("保存票据补录失败:" + e.Message);
                DBLogger log = new DBLogger();
                log.LogException("保存票据补录失败,Method=SaveBillInput()", e);
            }
            return rt;
        }
        /// <summary>
        /// 获取票据名称
        /// </summary>
        /// <returns></returns>
        public DataTable GetBillNameInfo()
        {
            string sql="select BillType, SimpleName from Bill_BillBookSerailRule  with (nolock) ";
            DataTable dt = new DataTable();
            ReturnCode rt=DataSource.Query(sql, null, dt);
            // A failed query is raised as an exception carrying the summary, unlike the ReturnCode
            // style of the save methods.
            if (rt.Code < 0)
            {
                throw new Exception(rt.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取票据名称
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetBillNameDict()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            DataTable dt = GetBillNameInfo();
            if (dt != null && dt.Rows.Count > 0)
            {
                string billType=string.Empty;
                string simpleName=string.Empty;            
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    billType = PublicFuction.CNullToStr(dt.Rows[k]["BillType"]);
                    simpleName = PublicFuction.CNullToStr(dt.Rows[k]["SimpleName"]);
                    // Maps BillType to SimpleName. Dictionary.Add throws if the table holds the
                    // same BillType twice.
                    dict.Add(billType, simpleName);
                }
            }
            return dict;
        }

        public string GetAutoBillNum(string billType)
        {
            string result = string.Empty;
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            // Any exception or an empty result yields an empty string. The procedure's return code
            // is not consulted.
            try
            {
                ReturnCode rt = DataSource.RunProc("Charge_Bill_GetAutoBillNum", pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Parses text of the form "key∝value§key∝value". For "BillNo∝A1§HouseID∝5" the result is
        /// {BillNo: A1, HouseID: 5}, and empty input returns null rather than an empty dictionary.
        /// </summary>
        public Dictionary<string, string> ConditionToDict(string condition)
        {
            Dictionary<string, string> dict = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();
                foreach(string obj in condition.Split('§'))
                {
                    // Empty pieces, such as the one after a trailing '§', are skipped.
                    if (!string.IsNullOrEmpty(obj))
                    {
                        string[] arr = obj.Split('∝');
                        // A later duplicate key overwrites an earlier one. A piece without '∝'
                        // throws IndexOutOfRangeException, and any text after a second '∝' is
                        // dropped.
                        dict[arr[0]] = arr[1];
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// 根据票据号查票据使用ID
        /// </summary>
        /// <param name="BillNum"></param>
        /// <returns></returns>
        public int GetBillUsedID(string BillNum,int BillType,string BillCode)
        {
            // ISNULL makes a stored null BillCode match an empty BillCode argument.
            string sql =  "SELECT * FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum=@BillNum AND BillType=@BillType AND ISNULL(BillCode,'')=@BillCode";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNum", SqlDbType.VarChar, 255, PublicFuction.CNullToStr(BillNum));
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, BillType.ToString());
            pl.addParameter("@BillCode", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(BillCode));
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // Returns the ID of the first matching row, or 0 when nothing matches.
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["ID"]);
            }
            return 0;
        }
        #endregion


      

        /// <summary>
        /// 取消票据补录
        /// </summary>
        /// <param name="calType">收费结果类别1-正常收费结果2-滞纳金收费结果</param>
        /// <param name="ids">多个主键之间以逗号间隔</param>
        /// <param name="AlipayIDs">银通多个主键之间以逗号间隔</param>
        /// <returns></returns>
        public ReturnCode SaveBillCanel(string calType, string ids, string AlipayIDs, int BusinessType)
        {
            ReturnCode rt = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
                pl.addParameter("@AlipayIDs", SqlDbType.VarChar, 0, AlipayIDs);
                pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                pl.addParameter("@CalType", SqlDbType.Int, 4, PublicFuction.CNullToInt(calType));
                pl.addParameter("@BusinessType", SqlDbType.Int, 4, PublicFuction.CNullToInt(BusinessType));
                DataTable dt = new DataTable();
                rt = DataSource.RunProc("Wygl_Bill_InputCanel", pl, dt);
                // Failure handling matches SaveBillInput. On success, a returned first cell
                // replaces the code, so the procedure can report its own result value.
                if (rt.Code < 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        rt.Summary = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                }
                else if (dt.Rows.Count > 0)
                {
                    rt.Code = PublicFuction.CNullToInt(dt.Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                // Uses the same -100 code and message prefix as SaveBillInput, with the method
                // name changed in the log.
                rt.Code = -100;
                rt.Summary = PublicFuction.GetReplacedMessage("保存票据补录失败:" + e.Message);
                DBLogger log = new DBLogger();
                log.LogException("保存票据补录失败,Method=SaveBillCanel()", e);
            }
            return rt;
        }
    }
}
