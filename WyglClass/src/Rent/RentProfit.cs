/*
 * Reads, imports and deletes rent adjustment rows. Query returns raw rows from the charge level
 * table, filtered by the caller's clause. Rent_ProfitImport hands one imported adjustment line to
 * a stored procedure, and Delete removes rows by a comma-separated ID list.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;


namespace WyglClass.Rent
{
    /// <summary>
    /// 租金调价-主表
    /// </summary>
    public class RentProfit
    {
        public DataTable Query(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" select * ");
            strSql.AppendLine(" from Wygl_Rent_RentContractChargeLevel A");
            strSql.AppendLine(" where 1=1 ");
            strSql.AppendLine(strWhere);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 调整租金-数据导入
        /// </summary>
        /// <param name="CustomerName">客户姓名</param>
        /// <param name="HouseName">房屋名称</param>
        /// <param name="ShouldChargeDate">应缴日期</param>
        /// <param name="CalcBeginDate">计费开始日</param>
        /// <param name="CalcEndDate">计费结束日</param>
        /// <param name="ProfitAmount">调整金额</param>
        /// <param name="ProfitValue">调整比例</param>
        /// <returns></returns>
        public ReturnCode Rent_ProfitImport(string CustomerName, string HouseName, string ShouldChargeDate,  
            string CalcBeginDate, string CalcEndDate, string ProfitAmount, string ProfitValue)
        {
            ReturnCode rt = new ReturnCode();
            try
            {
                ParameterList param = new ParameterList();

                param.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                param.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                // Dates are normalized through CNullToDate to yyyy-MM-dd text and passed as
                // varchar(10).
                param.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToDate(ShouldChargeDate).ToString("yyyy-MM-dd"));
                param.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToDate(CalcBeginDate).ToString("yyyy-MM-dd"));
                param.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToDate(CalcEndDate).ToString("yyyy-MM-dd"));
                param.addParameter("@ProfitAmount", SqlDbType.Money, 0, ProfitAmount);
                param.addParameter("@ProfitValue", SqlDbType.Money, 0, ProfitValue);
                // A missing session UserID throws here, and the catch block reports it.
                param.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

                rt = DataSource.RunProc("Rent_ProfitImport", param);
                // Two return codes from the procedure get readable messages: no matching rent
                // charge standard or a billing period outside the contract's rent term, and a
                // receivable amount of zero or less. Other codes are left unchanged.
                if (rt.Code == -1220) rt.Summary = "没有对应的租金收费标准或计费周期不在合同租金有效期内。";
                if (rt.Code == -1221) rt.Summary = "应收租金金额小于等于0，不能产生应收款项。";
                param.clareParameters();
            }
            catch (Exception ex)
            {
                // Any exception, from a conversion or from the procedure call, becomes code -999
                // with its message passed through GetReplacedMessage, so the caller still gets a
                // ReturnCode.
                rt.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rt.Code = -999;
            }
            return rt;
        }

        public ReturnCode Delete(string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(" Delete from Wygl_Rent_RentContractChargeLevel where ID in(" + ToIdList(id) + ")");
            return DataSource.Execute(strSql.ToString(), null);
        }

        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = long.Parse(parts[i].Trim()).ToString();
            return string.Join(",", parts);
        }

    }
}
