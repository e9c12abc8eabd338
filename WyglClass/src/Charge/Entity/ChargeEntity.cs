using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 电子发票返回值信息
    /// </summary>
    public class arSalesOrdersLinesList
    {
        /// <summary>
        /// Param1
        /// </summary>
        public string lineNum { get; set; }
        /// <summary>
        /// Param2
        /// </summary>
        public string amount { get; set; }
        /// <summary>
        /// Param3
        /// </summary>
        public string quantity { get; set; }
        /// <summary>
        /// Param4
        /// </summary>
        public string productNumber { get; set; }
        /// <summary>
        /// Param5
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// Param6
        /// </summary>
        public string unitCode { get; set; }
        /// <summary>
        /// Param7
        /// </summary>
        public string unitCodeName { get; set; }
        /// <summary>
        /// Param8
        /// </summary>
        public string unitPrice { get; set; }
        /// <summary>
        /// Param9
        /// </summary>
        public string comments { get; set; }
        /// <summary>
        /// Param10
        /// </summary>
        public string incomeType { get; set; }
        /// <summary>
        /// Param11
        /// </summary>
        public string status { get; set; }
    }

    /// <summary>
    /// Receipt message sent to the finance system: one shared head plus any number of receipt
    /// headers.
    /// </summary>
    public class ReceiptEntity
    {
        /// <summary>
        /// Param1
        /// </summary>
        public shead shead { get; set; }
        /// <summary>
        /// Param2
        /// </summary>
        public List<arReceiptHeadersList> arReceiptHeadersList { get; set; }
    }

    /// <summary>
    /// One receipt header. Its line list and pay-type line list are separate collections, each with
    /// its own line numbering and amounts. Amounts and timestamps are carried as strings, so no
    /// numeric or date check happens here.
    /// </summary>
    public class arReceiptHeadersList
    {
        /// <summary>
        /// Param1
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Param2
        /// </summary>
        public string receiptOperatorNum { get; set; }
        /// <summary>
        /// Param3
        /// </summary>
        public string receiptOperatorName { get; set; }
        /// <summary>
        /// Param4
        /// </summary>
        public string generationSource { get; set; }
        /// <summary>
        /// Param5
        /// </summary>
        public string documentTypeCode { get; set; }
        /// <summary>
        /// Param6
        /// </summary>
        public string sourceSystemNum { get; set; }
        /// <summary>
        /// Param7
        /// </summary>
        public string operationUnit { get; set; }
        /// <summary>
        /// Param8
        /// </summary>
        public string sourceSystem { get; set; }
        /// <summary>
        /// Param9
        /// </summary>
        public string receiptTimestamp { get; set; }
        /// <summary>
        /// Param10
        /// </summary>
        public string receiptRecordTimestamp { get; set; }
        /// <summary>
        /// Param11
        /// </summary>
        public string storeId { get; set; }
        /// <summary>
        /// Param12
        /// </summary>
        public string storeName { get; set; }
        /// <summary>
        /// Param13
        /// </summary>
        public string receiptStatusCode { get; set; }
        /// <summary>
        /// Param14
        /// </summary>
        public string companyCode { get; set; }
        /// <summary>
        /// Param15
        /// </summary>
        public string merchantNumber { get; set; }
        /// <summary>
        /// Param16
        /// </summary>
        public string merchantName { get; set; }
        /// <summary>
        /// Param17
        /// </summary>
        public string accountingDate { get; set; }
        /// <summary>
        /// Param18
        /// </summary>
        public string receiptAmount { get; set; }
        /// <summary>
        /// Param19
        /// </summary>
        public string comments { get; set; }
        /// <summary>
        ///  Param20
        /// </summary>
        public string isVirtualReceipt { get; set; }

        /// <summary>
        /// Paramlist
        /// </summary>
        public List<arReceiptLinesList> arReceiptLinesList { get; set; }

        /// <summary>
        /// Param20
        /// </summary>
        public List<arReceiptPayTypeLines> arReceiptPayTypeLines { get; set; }
    }

    /// <summary>
    /// Receipt line within a header. The amount is a string and is never parsed here.
    /// </summary>
    public class arReceiptLinesList
    {
        /// <summary>
        /// Param1
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Param2
        /// </summary>
        public string lineNum { get; set; }
        /// <summary>
        /// Param3
        /// </summary>
        public string currencyCode { get; set; }
        /// <summary>
        /// Param4
        /// </summary>
        public string currencyName { get; set; }
        /// <summary>
        /// Param5
        /// </summary>
        public string receiveTypeCode { get; set; }
        /// <summary>
        /// Param6
        /// </summary>
        public string virtualReceiptType { get; set; }
        /// <summary>
        /// Param7
        /// </summary>
        public string receiptAmount { get; set; }
    }

    /// <summary>
    /// How a receipt was paid. The typeLineNum field numbers these lines apart from the receipt
    /// lines.
    /// </summary>
    public class arReceiptPayTypeLines
    {
        /// <summary>
        /// Param1
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// Param2
        /// </summary>
        public string typeLineNum { get; set; }
        /// <summary>
        /// Param3
        /// </summary>
        public string receiptMethod { get; set; }
        /// <summary>
        /// Param4
        /// </summary>
        public string receiptMethodMeaning { get; set; }
        /// <summary>
        /// Param5
        /// </summary>
        public string paymentOrderNum { get; set; }
        /// <summary>
        /// Param6
        /// </summary>
        public string bankAccountNumber { get; set; }
        /// <summary>
        /// Param7
        /// </summary>
        public string receiptAmount { get; set; }
    }


    /// <summary>
    /// 授权信息结果集
    /// </summary>
    public class AuthToken
    {
        /// <summary>
        /// token信息
        /// </summary>
        public string access_token { get; set; }
        /// <summary>
        /// access_token【bearer】
        /// </summary>
        public string token_type { get; set; }
        /// <summary>
        /// 刷新token的机器码
        /// </summary>
        public string refresh_token { get; set; }
        /// <summary>
        /// token获取时间
        /// </summary>
        public string expires_in { get; set; }
        /// <summary>
        /// 调取权限校验范围
        /// </summary>
        public string scope { get; set; }
    }

    /// <summary>
    /// Wraps only the shared head of a reply, with no body.
    /// </summary>
    public class returnList
    {
        /// <summary>
        /// 授权验签返回值发票明细信息体
        /// </summary>
        public shead shead { get; set; }
    }


    /// <summary>
    /// Customer sync request. The upper-case property names are kept as they stand, so serialized
    /// field names match them.
    /// </summary>
    public class CustomerSyncEntity
    {
        public shead SHEAD { get; set; }

        public sbody SBODY { get; set; }
    }

    /// <summary>
    /// Body of the customer sync request. All fields are strings, so the date range is passed as
    /// text.
    /// </summary>
    public class sbody
    {
        public string VKORG { get; set; }

        public string DATEFROM { get; set; }

        public string DATETO { get; set; }

        public string ZXTBS { get; set; }

        public string KTOKD { get; set; }
    }

    #region 收费参数

    /// <summary>
    /// 票据条件
    /// </summary>
    public class BillCondition
    {
        /// <summary>
        /// 税率
        /// </summary>
        public decimal Tax { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 园区简称
        /// </summary>
        public string PrecinctShortName { get; set; }

        /// <summary>
        /// 客户税号
        /// </summary>
        public string TaxNo { get; set; }

        /// <summary>
        /// 缴费单ID串
        /// </summary>
        public string ChargePaymentIDs { get; set; }

        /// <summary>
        /// 预存单ID串
        /// </summary>
        public string ChargePreIDs { get; set; }

        /// <summary>
        /// Sets only the grouping fields. Both ID strings start empty and are filled afterwards
        /// through AddChargeID.
        /// </summary>
        public BillCondition(decimal Tax, long CustomerID, string CustomerName, long HouseID, string PrecinctShortName, string TaxNo)
        {
            this.Tax = Tax;
            this.CustomerID = CustomerID;
            this.CustomerName = CustomerName;
            this.HouseID = HouseID;
            this.PrecinctShortName = PrecinctShortName;
            this.TaxNo = TaxNo;
            // Both ID strings start empty rather than null, so the Length checks in AddChargeID
            // work on the first call.
            this.ChargePaymentIDs = "";
            this.ChargePreIDs = "";
        }

        /// <summary>
        /// 是否一致的条件
        /// </summary>
        /// <param name="condition">待比较对象</param>
        /// <returns>是否相同条件</returns>
        public bool IsEquals(BillCondition condition)
        {
            // Conditions are tested in a fixed order and the first mismatch returns false, so each
            // differing field costs one parameter lookup. Each optional check reads a fresh system
            // parameter value on every call, so a settings change applies to the next comparison
            // without a restart. Only a value of exactly "1" turns a check on.
            if (new BelleRia.Ado.SystemParamValue().getParamValue("303534055", "1") == "1" &&
                condition.Tax != this.Tax)
                return false;
            else if (new BelleRia.Ado.SystemParamValue().getParamValue("303534055", "2") == "1" &&
                condition.CustomerID != this.CustomerID)
                return false;
            else if (new BelleRia.Ado.SystemParamValue().getParamValue("303534055", "3") == "1" &&
                condition.HouseID != this.HouseID)
                return false;
            else if (condition.PrecinctShortName != this.PrecinctShortName)
                return false;
            else if (new BelleRia.Ado.SystemParamValue().getParamValue("303534094", "1") == "1" &&
                condition.TaxNo != this.TaxNo)
                return false;

            // Reached only when every enabled condition matches. With all optional checks off, two
            // conditions match whenever their precinct short names are equal. CustomerName is
            // never compared, so one group can hold items whose customer names differ.
            return true;
        }

        /// <summary>
        /// 添加单据ID
        /// </summary>
        /// <param name="ChargeID">单据ID</param>
        /// <param name="CalcStartDate">起租日</param>
        public void AddChargeID(string ChargeID, string CalcStartDate)
        {
            // A non-empty start date files the ID under payment IDs and an empty one under
            // pre-stored IDs. The comparison is ordinal, so a null date goes to payment IDs, while
            // a whitespace-only date also counts as non-empty.
            if (CalcStartDate != "")
            {
                // A comma is added only once the string already has content. For example, adding
                // 15 and then 22 gives "15,22". No duplicate check is made, so adding the same ID
                // twice lists it twice.
                this.ChargePaymentIDs += (this.ChargePaymentIDs.Length > 0 ? "," : "") + ChargeID;
            }
            else
            {
                // Same joining rule as for payment IDs, kept in a separate string so each ID
                // string lists one document kind only.
                this.ChargePreIDs += (this.ChargePreIDs.Length > 0 ? "," : "") + ChargeID;
            }
        }
    }

    /// <summary>
    /// 收费单项目
    /// </summary>
    public class BillChargeItem
    {
        /// <summary>
        /// 收款人姓名
        /// </summary>
        public string SKRUserName { get; set; }

        /// <summary>
        /// 开票人姓名
        /// </summary>
        public string KPRUserName { get; set; }

        /// <summary>
        /// 复核人姓名
        /// </summary>
        public string FHRUserName { get; set; }

        /// <summary>
        /// 是否可开票
        /// </summary>
        public int IsCanBill { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 园区简称
        /// </summary>
        public string PrecinctShortName { get; set; }

        /// <summary>
        /// 客户税号
        /// </summary>
        public string TaxNo { get; set; }

        /// <summary>
        /// 缴费单ID
        /// </summary>
        public string ChargePaymentID { get; set; }

        /// <summary>
        /// 起租日
        /// </summary>
        public string CalcStartDate { get; set; }

        /// <summary>
        /// 票据小类 0-无类型/1-25万/2-12万
        /// </summary>
        public int DZReceiptType { get; set; }

        /// <summary>
        /// Ticket tax type, carried alongside the receipt type with no meaning given in this file.
        /// </summary>
        public int DZTaxType { get; set; }

        /// <summary>
        /// 票据类型 天诚：0-收据/1-发票,地税：0-电子收据/1-电子发票
        /// </summary>
        public int DzBillType { get; set; }

        /// <summary>
        /// 发票号
        /// </summary>
        public string BillNo { get; set; }
    }

    #endregion

    #region 票据日报表

    /// <summary>
    /// One row of the daily bill-usage report. The Is* fields are stored as ints, not bools, so
    /// they keep the column type of their source.
    /// </summary>
    public class BillUsedDailyReportEntity
    {
        public int SquareTypeID { get; set; }
        public string SquareTypeName { get; set; }
        public int BillType { get; set; }
        public string BillTypeName { get; set; }
        public decimal BillFund { get; set; }
        public string BillNum { get; set; }
        public int IsUsed { get; set; }
        public int IsDestroy { get; set; }
        public int IsReplace { get; set; }
        public int IsLate { get; set; }

    }
    #endregion
}
