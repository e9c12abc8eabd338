/*
 * Keeps a customer's prepayment ledger in SQL Server. It reads summary balances and detail rows,
 * finds the customers of a house and the houses of a customer (limited to houses the operator may
 * see), and writes ledger entries. Every write goes through a GetPrePaymentSql overload, which
 * builds one T-SQL script that inserts a Wygl_Charge_PrePaymentDetail row and then rebuilds the
 * matching Wygl_Charge_PrePayment summary row from all live detail rows. SaveBalance runs one such
 * script, optionally with a bill-usage step and an electronic-invoice post, and SaveData chains an
 * outgoing and incoming pair per transfer in a single batch. The customer ID given to the
 * constructor is the state shared by the read methods and SaveBalance; values enter the SQL either
 * as ParameterList parameters or through the SqlNumber and SqlText helpers.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Security.Cryptography;
using System.Globalization;

namespace WyglClass.Charge
{
    /// <summary>
    /// 预收款管理类
    /// </summary>
    public class ChargePrePaymentSingle
    {
        /// <summary>
        /// Set only by the one-argument constructor; the parameterless constructor leaves it null,
        /// which is harmless for methods that take their own customer ID but makes SaveBalance
        /// throw ArgumentException in SqlNumber and makes the read methods query with a null value.
        /// </summary>
        private string CustomerID;      //客户ID



        /// <summary>
        /// 预收款管理类
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        public ChargePrePaymentSingle(string CustomerID)
        {
            // Stored without validation, so a non-integer ID is only rejected later, when
            // SaveBalance passes it through SqlNumber while building its script.
            this.CustomerID = CustomerID;
        }

        /// <summary>
        /// 预收款管理类
        /// </summary>
        public ChargePrePaymentSingle()
        {
        }

        /// <summary>
        /// 获取客户名称
        /// </summary>
        /// <returns>客户名称</returns>
        public string GetCustomerName()
        {
            // Stays empty when no customer row matches, so an unknown ID returns an empty name
            // instead of throwing.
            string strName = string.Empty;
            DataTable dt = new DataTable();

            // Looks up the name by the constructor's CustomerID, bound as a VarChar(50) parameter.
            string sql = "select CustomerName from Wygl_Tenement_CustomerInfo with (nolock) where ID = @CustomerID";
            ParameterList npl = new ParameterList();
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            ReturnCode result = DataSource.Query(sql, npl, dt);
            // A ReturnCode of zero or less is treated as failure and its Summary becomes the
            // exception message; most query methods in this class use the same test.
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }

            if (dt.Rows.Count > 0)
            {
                // Only the first row's first column is read; any further rows are ignored.
                strName = dt.Rows[0][0].ToString();
            }

            return strName;
        }

        /// <summary>
        /// 汇总金额显示
        /// </summary>
        /// <returns>DataTable汇总表</returns>
        public DataTable GetCollectivityBalance()
        {
            DataTable dt = new DataTable();

            // Gives one line per summary row of the customer, ordered by item; the left join keeps
            // rows whose ChargeItemID has no item record, with a null ChargeItemName. Summary rows
            // of the same item that differ by house or developer flag appear as separate lines.
            string sql = @"select a.ChargeItemID, c.ChargeItemName, a.Balance
from Wygl_Charge_PrePayment a  with (nolock) 
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
where a.CustomerID = @CustomerID
order by a.ChargeItemID";
            ParameterList npl = new ParameterList();
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, this.CustomerID);
            ReturnCode result = DataSource.Query(sql, npl, dt);
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }

            return dt;
        }

        /// <summary>
        /// 明细数据显示
        /// </summary>
        /// <param name="ChargeItemID">收费项目Id</param>
        /// <returns>DataTable汇总表</returns>
        public DataTable GetDetailBalance(string ChargeItemID)
        {
            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();

            // Cancelled rows (IsCanceled = 1) are left out, while a null IsCanceled counts as
            // live. SquareTypeName is taken from the System_ParamValue entries of type 30350002
            // whose ParamValue equals the row's SquareTypeID. The text ends with a line break so
            // an added filter or the order by starts on a new line.
            string sql = @"select a.ID, a.CustomerID, a.ChargeItemID, c.ChargeItemName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance, a.OperatorDate, e.UserName
from Wygl_Charge_PrePaymentDetail a  with (nolock) 
left join System_ParamValue b  with (nolock) on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID
left join Wygl_Charge_ChargeItem c  with (nolock) on c.ID = a.ChargeItemID
left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode
left join System_Users e  with (nolock) on e.UserID = a.UserID
where isnull(IsCanceled,0) <> 1 and a.CustomerID = @CustomerID
";
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, this.CustomerID);
            // An empty ChargeItemID returns detail for every item, and a null one throws
            // NullReferenceException at Length. For example, "5" appends the clause and binds a
            // second parameter, leaving only item 5's rows.
            if (ChargeItemID.Length > 0)
            {
                // The appended clause ends with its own line break so the order by that follows
                // stays on its own line.
                sql = sql + "and a.ChargeItemID = @ChargeItemID\r\n";
                npl.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            }
            // Orders by item first, then OperatorDate, so each item's rows appear in sequence and
            // their Before and After balances can be read as a running chain.
            sql += "order by a.ChargeItemID, OperatorDate";

            ReturnCode result = DataSource.Query(sql, npl, dt);
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }

            return dt;
        }

        /// <summary>
        /// 存数据库
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">科目性质</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string UserID)
        {
            // Shortest form, with no bill, remark, date or bill code. Because BillType is empty
            // here, the bill-usage step in the full overload is never built.
            this.SaveBalance(HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, IsPublic, "", "", UserID, "", "", "");
        }

        /// <summary>
        /// 存数据库
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">科目性质</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="UserID">操作人</param>
        /// <param name="Remark">摘要</param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode)
        {
            // Fills the pay-method, finance-code, developer and invoice arguments with empty
            // strings and zeros; a DzTaxType of 0 means no electronic invoice is posted.
            SaveBalance(HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, IsPublic, BillType, BillNum, UserID, Remark, OperatorDate, BillCode, "", "", 0, 0, "", "", "", "");
        }

        /// <summary>
        /// 存数据库
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID">付款方式(银行名称/POS)</param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <param name="DzTaxType">是否电子税票</param>
        /// <param name="BillRemark">备注</param>
        /// <param name="CustomerTaxCode">客户纳税人识别号</param>
        /// <param name="CustomerAddressPhone">客户地址、电话</param>
        /// <param name="CustomerBankAccount">客户开户行及账号</param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {
            // SqlNumber rejects an empty string, so a missing house is written as house 0 instead
            // of raising ArgumentException.
            if (HouseID.Length == 0)
            {
                HouseID = "0";
            }
            ParameterList npl = new ParameterList();

            ReturnCode result = new ReturnCode();
            // IsPrefix true places the variable declarations at the head of the script, which the
            // bill step below needs for @preBusinessID. DepositDetailID is fixed at "0". The
            // script inserts one detail row, rebuilds the summary row and ends by selecting
            // @preBusinessID, the new detail row's ID.
            string sql = GetPrePaymentSql(this.CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode, PayBankValueID, CW_Code, IsDevelopers);

            DataTable dt = new DataTable();
            string sqlU = string.Empty;
            // The bill-usage step is appended only when BillType and BillNum are both non-empty;
            // otherwise sqlU stays empty and the ledger script runs alone.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {
                decimal Price = OccurBalance;
                // Repeats the sign flip done inside GetPrePaymentSql so the bill amount carries
                // the same sign as the stored OccurBalance; for example, 100 with subject 301005
                // becomes -100 in both places.
                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                {
                    Price = OccurBalance * -1;
                }
                // The full OperatorDate has already gone into GetPrePaymentSql. Only the bill step
                // gets the first 10 characters, the date part of a yyyy-MM-dd HH:mm:ss value, and
                // a non-empty value shorter than 10 characters throws ArgumentOutOfRangeException.
                if (OperatorDate != "")
                    OperatorDate = OperatorDate.Substring(0, 10);
                //单据信息
                sqlU = " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum='" + SqlText(BillNum) + "',@BillCode='" + SqlText(BillCode) + "',@CustomerID='" + SqlText(this.CustomerID) + "',@HouseID=" + SqlNumber(HouseID) + ",@ChargeItemID=" + SqlNumber(ChargeItemID) + ",@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + Price + ",@BillFund=" + Price + ",@Content='',@TotalRemark='" + SqlText(Remark) + "',@UserID=" + SqlNumber(UserID) + ",@OperatorDate='" + SqlText(OperatorDate) + "',@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                // Selects the new detail ID again after the procedure call, as a result set of its
                // own.
                sqlU += " select @preBusinessID as BusinessID ";
            }

            // One call runs the ledger write and the bill step in the same batch, so both share
            // the declared variables. No parameters are passed because every value is already
            // embedded in the text.
            result = DataSource.Query(sql + sqlU, null, dt);

            // Throwing here means no invoice is posted for a failed write.
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }

            // The electronic invoice is posted after the result code is checked. It reads the
            // first cell of the first row returned, so an empty result throws
            // IndexOutOfRangeException.
            if (DzTaxType > 0)
            {
                //预收款流水
                string DZYSKLSH = GuidTo16String();
                // Only a positive DzTaxType gets this far. The invoice serial comes from
                // GuidTo16String, and the customer's tax code, address and phone, and bank account
                // go both to the constructor and to the call.
                BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", "", "", "");
                // The first cell of dt is the value the generated script selects at its end,
                // @preBusinessID, which ties the invoice to the new detail row.
                billTax.PostDZFPBillInfo(DZYSKLSH, BillRemark, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "");
            }
        }

        /// <summary>
        /// 存数据库
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="IsPublic"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        /// <param name="Remark"></param>
        /// <param name="OperatorDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="PayBankValueID">付款方式(银行名称/POS)</param>
        /// <param name="calcStartDate">计费开始时间</param>
        /// <param name="calcEndDate">计费结束时间</param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <param name="DzTaxType">是否电子税票</param>
        /// <param name="BillRemark">备注</param>
        /// <param name="CustomerTaxCode">客户纳税人识别号</param>
        /// <param name="CustomerAddressPhone">客户地址、电话</param>
        /// <param name="CustomerBankAccount">客户开户行及账号</param>
        public void SaveBalance(string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string IsPublic, string BillType, string BillNum, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string calcStartDate, string calcEndDate, string CW_Code, int IsDevelopers, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount)
        {
            // Uses the same house-0 substitution as the 20-argument overload, for the same reason.
            if (HouseID.Length == 0)
            {
                HouseID = "0";
            }

            ParameterList npl = new ParameterList();

            ReturnCode result = new ReturnCode();
            // Differs from the 20-argument SaveBalance only in passing calcStartDate and
            // calcEndDate, which the 20-argument GetPrePaymentSql writes to CalcStartDate and
            // CalcEndDate of the detail row.
            string sql = GetPrePaymentSql(this.CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, true, BillType, BillNum, "0", Remark, OperatorDate, BillCode, PayBankValueID, calcStartDate, calcEndDate, CW_Code, IsDevelopers);

            DataTable dt = new DataTable();
            string sqlU = string.Empty;
            // The bill-usage step is built only when BillType and BillNum are both set, exactly as
            // in the other full overload.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {
                decimal Price = OccurBalance;
                // The same sign flip as GetPrePaymentSql, so the bill price matches the stored
                // amount.
                if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
                {
                    Price = OccurBalance * -1;
                }
                // Only the bill step sees the truncated date; the ledger script already holds the
                // full value.
                if (OperatorDate != "")
                    OperatorDate = OperatorDate.Substring(0, 10);
                //单据信息
                sqlU = " exec Charge_Bill_AddUsedDetail @BillType='" + SqlText(BillType) + "',@BillNum='" + SqlText(BillNum) + "',@BillCode='" + SqlText(BillCode) + "',@CustomerID='" + SqlText(this.CustomerID) + "',@HouseID=" + SqlNumber(HouseID) + ",@ChargeItemID=" + SqlNumber(ChargeItemID) + ",@ChargeID=0,@SubjectCode='" + SqlText(SubjectCode) + "',@Amount=1,@Price=" + Price + ",@BillFund=" + Price + ",@Content='',@TotalRemark='" + SqlText(Remark) + "',@UserID=" + SqlNumber(UserID) + ",@OperatorDate='" + SqlText(OperatorDate) + "',@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                // Returns the new detail ID again after the procedure call.
                sqlU += " select @preBusinessID as BusinessID ";
            }

            // The ledger write and bill step run as one batch sharing @preBusinessID.
            result = DataSource.Query(sql + sqlU, null, dt);

            // Failure stops the method before any invoice is posted.
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }

            // Posted after the result check; reads the first cell of the first row.
            if (DzTaxType > 0)
            {
                //预收款流水
                string DZYSKLSH = GuidTo16String();
                // The invoice is built only for a positive DzTaxType, with a fresh serial from
                // GuidTo16String.
                BillTax billTax = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", "", "", "");
                // Reads the new detail row's ID from the first cell that the script's final select
                // returns.
                billTax.PostDZFPBillInfo(DZYSKLSH, BillRemark, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark, "", PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "");
            }
        }

        /// <summary>
        /// 显示科目借贷方
        /// </summary>
        /// <param name="ChargeItem">收费项目号</param>
        /// <returns>DataTable收费项目</returns>
        public DataTable GetBalance(Int64 ChargeItem)
        {
            DataTable dt = new DataTable();

            // Item '0' is left out here and added back by the union below, so it is always listed
            // whether or not ChargeItem filters the rest. ChargeItem is an Int64 and is appended
            // as text; 0 means all items. For example, ChargeItem 7 yields item 7's rows plus the
            // '0' row.
            string sql = " where a.CustomerID=@CustomerID and a.ChargeItemID<>'0'";
            if (ChargeItem != 0)
                sql = sql + " and a.ChargeItemID=" + ChargeItem;

            string sqlSelItem = " select a.ChargeItemID,b.ChargeItemName,a.Balance from Wygl_Charge_PrePayment a  with (nolock) \n left join Wygl_Charge_ChargeItem b  with (nolock) on a.ChargeItemID=b.ID ";
            // This half always labels its rows with the literal 综合预收款. Union drops duplicate rows,
            // so two summary rows with the same item, name and balance, such as two houses that
            // both hold 100 on item '0', come back as one line.
            string sqlSelItemAll = " union \n  select ChargeItemID,'综合预收款',Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID=@CustomerID and ChargeItemID='0'";
            ParameterList npl = new ParameterList();
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            // The text is assembled as select, where clause, then union part; changing that order
            // breaks the SQL because the where clause must follow the first select.
            ReturnCode result = DataSource.Query(sqlSelItem + sql + sqlSelItemAll, npl, dt);
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取集团预收款
        /// </summary>
        /// <returns>集团预收款</returns>
        public decimal GetCollPrePay()
        {
            try
            {
                DataTable dtTemp = new DataTable();
                // If no item-'0' row exists, the assigning select changes nothing, and the second
                // isnull turns the still-null @Balance into 0.00. The script therefore returns one
                // row holding one value.
                string sql1 = "declare @Balance decimal(18,2) \n select @Balance=isnull(Balance,0.00) from Wygl_Charge_PrePayment  with (nolock) where CustomerID=@CustomerID and ChargeItemID='0' select @Balance=isnull(@Balance,0.00) \n select @Balance ";
                ParameterList npl = new ParameterList();
                npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, this.CustomerID);
                // The ReturnCode is discarded here; only an exception ends the method early.
                DataSource.Query(sql1, npl, dtTemp);
                return PublicFuction.CNullToDec(dtTemp.Rows[0][0]);
            }
            catch (System.Exception ex)
            {
                // Every exception is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 根据房屋得到客户
        /// </summary>
        /// <param name="HouseId">房屋Id</param>
        /// <returns>客户信息</returns>
        public DataTable GetCustomerByHouse(string HouseId)
        {
            // Owners and tenants of the house are gathered into #temp with a label: TenementStatus
            // and IsCeased values 1 and 0 choose the current or historical label. The case has no
            // else, so any other value gives NULL, which the not-null CustomerType column rejects.
            // Distinct merges a customer listed twice under the same label, and the temp table is
            // dropped in the same batch.
            string sql = @"create table #temp(
	CustomerType varchar(20) not null,
	CustomerID bigint not null
)
insert into #temp select case TenementStatus when 1 then '当前业主' when 0 then '历史业主' end CustomerType, CustomerID from Wygl_Tenement_Sales where HouseID = @HouseId
insert into #temp select case IsCeased when 1 then '当前租户' when 0 then '历史租户' end CustomerType, RentCustomerID CustomerID from Wygl_Tenement_RentMaster where HouseID = @HouseId
select distinct a.CustomerType, a.CustomerID, b.CustomerName
from #temp a
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
drop table #temp";
            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();
            npl.addParameter("@HouseId", SqlDbType.VarChar, 50, HouseId);
            // The ReturnCode is not inspected, so callers receive dt as DataSource.Query left it.
            ReturnCode result = DataSource.Query(sql, npl, dt);

            return dt;
        }

        /// <summary>
        /// 根据房屋Id得到默认客户
        /// </summary>
        /// <param name="HouseId">房屋ID</param>
        /// <returns>默认房屋客户</returns>
        public DataTable GetDefaultCustomerByHouse(string HouseId)
        {
            // If the house has any rent record with IsCeased = 1, those renters become the
            // defaults, labelled 租户; only otherwise are owners with TenementStatus 1 used,
            // labelled 业主. The exists over #temp holds exactly when #temp has rows, so the result
            // is either the named customers or one row of empty strings, never an empty table. For
            // example, a house with such a rent record and an owner returns only the renter.
            string sql = @"create table #temp(
	CustomerType varchar(20) not null,
	CustomerID bigint not null
)
 if (exists (select 1 from Wygl_Tenement_RentMaster  with (nolock) where IsCeased = 1 and HouseID=@HouseId) )
		begin 
			insert into #temp select '租户' CustomerType, RentCustomerID from Wygl_Tenement_RentMaster where IsCeased = 1 and HouseID = @HouseId
		end 
 else 		begin 
			insert into #temp select '业主' CustomerType, CustomerID from Wygl_Tenement_Sales where TenementStatus = 1 and HouseID = @HouseId
		end 
 if exists (select 1 from #temp a left join Wygl_Tenement_CustomerInfo b on b.ID = a.CustomerID)		begin  			select distinct a.CustomerType, a.CustomerID, b.CustomerName
			from #temp a
			left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
		end 
 else 
		begin  
			select '' as  CustomerType ,'' as  CustomerID , '' as CustomerName
		end 
	drop table #temp";
            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();
            npl.addParameter("@HouseId", SqlDbType.VarChar, 50, HouseId);
            // As in GetCustomerByHouse, the ReturnCode is not checked here.
            ReturnCode result = DataSource.Query(sql, npl, dt);

            return dt;
        }

        /// <summary>
        /// 冲正或冲销
        /// </summary>
        /// <param name="RowID">RowID</param>
        /// <param name="OpType">操作类型</param>
        /// <param name="UserID">用户方</param>
        public void Cancel(string RowID, string OpType, string UserID)
        {
            ParameterList npl = new ParameterList();

            // RowID and UserID arrive as strings but are bound as BigInt and Int; the conversion
            // happens in ParameterList or the provider.
            npl.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            npl.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
            npl.addParameter("@UserID", SqlDbType.Int, 0, UserID);

            // The procedure's ReturnCode selects the outcome. Each known negative code below maps
            // to a fixed message and is checked before the general negative case.
            ReturnCode result = DataSource.RunProc("Charge_Calc_ChargePrePaymentCancel2", npl);
            if (result.Code == -2)
                throw new Exception("冲销此笔流水将导致预收款余额为负！");
            if (result.Code == -3)
                throw new Exception("对应业务已核销或交账！");
            if (result.Code == -4)
                throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
            if (result.Code == -5)
                throw new Exception("挂账已销账不能冲销，必须先冲销销账记录！");
            if (result.Code == -7)
                throw new Exception("冲销此业务后，对应的应收款的减免金额会小于零，不允许冲销！");
            if (result.Code == -8)
                throw new Exception("此业务对应的押金业务不是最后一笔，不允许冲销！");
            if (result.Code == -9)
                throw new Exception("先冲销此业务对应的缴款红冲业务后的缴款记录才能对冲正进行冲销！");
            if (result.Code == -21)
                throw new Exception("营改增发票不允许在已缴款中冲销，请到票据查询界面做冲销！");
            // Any other negative code, such as -1 or -6, raises the procedure's Summary. Zero and
            // positive codes count as success here, unlike the query methods that also reject
            // zero.
            if (result.Code < 0)
                throw new Exception(result.Summary);
        }

        /// <summary>
        /// 预收款票据重复性检查
        /// </summary>
        /// <param name="OpType">打印类型</param>
        /// <param name="BusinessID">特定业务ID</param>
        /// <param name="TableName">表名</param>
        public void OpBill(string OpType, string BusinessID, string TableName)
        {
            ParameterList npl = new ParameterList();

            // OpType is bound as SmallInt and BusinessID as BigInt from their string values.
            npl.addParameter("@OpType", SqlDbType.SmallInt, 0, OpType);
            npl.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            npl.addParameter("@TableName", SqlDbType.VarChar, 50, TableName);

            ReturnCode result = DataSource.RunProc("Charge_Bill_Operate", npl);
            // Only a negative code fails; zero counts as success.
            if (result.Code < 0)
                throw new Exception(result.Summary);
        }

        /// <summary>
        /// 根据Rowid获得表头信息
        /// </summary>
        /// <param name="RowID">明细行Id</param>
        /// <returns>DataTable预收款缴款表</returns>
        public DataTable GetPrePayment(string RowID)
        {
            DataTable dt = new DataTable();

            // RowID selects a summary row in Wygl_Charge_PrePayment. A missing house name falls
            // back to '', a missing item name to 综合预收款, and a null IsDevelopers reads as 0.
            string sql = @"select a.CustomerID, b.CustomerName, a.HouseID, isnull(c.HouseName,'') HouseName, a.ChargeItemID, isnull(d.ChargeItemName,'综合预收款') ChargeItemName, a.Balance, a.IsPublic
,isnull(a.IsDevelopers,0) IsDevelopers from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo c  with (nolock) on c.ID = a.HouseID
left join Wygl_Charge_ChargeItem d  with (nolock) on d.ID = a.ChargeItemID
where a.ID = @RowID";

            ParameterList npl = new ParameterList();
            npl.addParameter("@RowID", SqlDbType.VarChar, 50, RowID);
            ReturnCode result = DataSource.Query(sql, npl, dt);
            if (result.Code <= 0)
            {
                throw new Exception(result.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 根据明细的Rowid获得表头信息
        /// </summary>
        /// <param name="RowID">prepayment表的rowid</param>
        /// <returns>DataTable收费项目</returns>
        public DataTable GetPrePaymentDetail(string RowID)
        {
            // RowID here selects a detail row, unlike GetPrePayment. The calc dates are the
            // CalcStartDate and CalcEndDate columns that the 20-argument GetPrePaymentSql fills;
            // missing item names fall back to 综合预收款.
            string sql = @"select distinct a.HouseID, y.HouseName, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName, 
 a.CalcStartDate,a.CalcEndDate 
from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
where a.ID = @RowID ";

            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();
            npl.addParameter("@RowID", SqlDbType.VarChar, 50, RowID);
            // The ReturnCode is not checked here.
            ReturnCode result = DataSource.Query(sql, npl, dt);

            return dt;
        }

        /// <summary>
        /// 根据客户Id获得明细信息
        /// </summary>
        /// <param name="CustomerID">客户Id</param>
        /// <param name="UserID">操作员Id</param>
        /// <returns>DataTable预收款</returns>
        public DataTable GetPrePaymentDetail(string CustomerID, string UserID)
        {
            // The operator join admits a house y if the operator's assigned house z.HouseID is y
            // itself or appears in y's '|'-delimited ancestor path, or if y appears in z's
            // ancestor path. For example, y.AncestorID '|1|4|' with y.ID 9 gives '|1|4|9|', which
            // matches an assigned house 4. The where on z.OperatorCode turns the left join into a
            // filter, so houses with no matching operator row drop out.
            string sql = @"select distinct a.HouseID, y.HouseName, a.ChargeItemID, isnull(b.ChargeItemName,'综合预收款') ChargeItemName 
from Wygl_Charge_PrePaymentDetail a with (nolock) 
left join Wygl_Charge_ChargeItem b  with (nolock) on b.ID = a.ChargeItemID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where a.CustomerID = @CustomerID and z.OperatorCode = @UserID";

            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            npl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            ReturnCode result = DataSource.Query(sql, npl, dt);

            // The ReturnCode is not checked here.
            return dt;
        }

        /// <summary>
        /// 根据客户Id获得明细汇总信息
        /// </summary>
        /// <param name="CustomerID">客户Id</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="IsDevelopers">1:开发商</param>
        /// <param name="UserID">操作员Id</param>
        /// <returns>汇总信息</returns>
        public DataTable GetPrePaymentDetailSum(string CustomerID, string HouseID, string ChargeItemID, int IsDevelopers, string UserID)
        {
            ParameterList npl = new ParameterList();
            string where = string.Empty;
            // Each non-empty filter adds its clause and its parameter together, so the two stay in
            // step, and an empty argument drops that filter. Each clause starts with "and" because
            // the base query already ends with the operator condition.
            if (CustomerID.Length > 0)
            {
                where = where + " and a.CustomerID = @CustomerID";
                npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            }
            if (HouseID.Length > 0)
            {
                where = where + " and a.HouseID = @HouseID";
                npl.addParameter("@HouseID", SqlDbType.VarChar, 50, HouseID);
            }
            if (ChargeItemID.Length > 0)
            {
                where = where + " and a.ChargeItemID = @ChargeItemID";
                npl.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            }
            where = where + " and isnull(a.IsDevelopers,0) = " + IsDevelopers;

            // The inner distinct on a.ID keeps each summary row once even when several
            // operator-house rows grant access: a 500 balance reached through two assigned houses
            // sums to 500, not 1000. The outer group is by CustomerName, so different customers
            // with the same name share one total.
            string sql = @"select a.CustomerName, isnull(sum(a.Balance),0) Balance from (select distinct a.ID, b.CustomerName, a.Balance
from Wygl_Charge_PrePayment a with (nolock) 
left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID
left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID
left join CRM_OperatorHouse z with (nolock)  on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where z.OperatorCode = @UserID" +
where + @"
) a
group by a.CustomerName";
            // Unlike the optional filters, @UserID is always bound, because the base query always
            // tests the operator.
            npl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, npl, dt);

            return dt;
        }

        /// <summary>
        /// 根据客户查询对应的所有房屋 
        /// </summary>
        /// <param name="CustomerID">客户Id</param>
        /// <param name="UserID">操作员Id</param>
        /// <returns>根据客户查询对应的所有房屋</returns>
        public DataTable GetHouseByCustomer(string CustomerID, string UserID)
        {
            // Owner and tenant links are combined with union. Here any TenementStatus or IsCeased
            // other than 1 counts as historical, unlike GetCustomerByHouse. Union drops duplicate
            // house and label pairs but keeps a house that appears both as owned and as rented.
            // MainHouseID is the house itself when the customer record's HouseID equals it, and
            // otherwise 0.
            string sql = @"select a.HouseID, b.HouseName, b.ResKind, a.IsHistoryName, isnull(c.HouseID, 0) MainHouseID from (
select HouseID, IsHistoryName = case TenementStatus when 1 then '当前业主' else '历史业主' end
from Wygl_Tenement_Sales  with (nolock) 
where CustomerID = @CustomerID
union
select HouseID, IsHistoryName = case IsCeased when 1 then '当前租户' else '历史租户' end
from Wygl_Tenement_RentMaster with (nolock) 
where RentCustomerID = @CustomerID
) a
left join CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID
left join Wygl_Tenement_CustomerInfo c  with (nolock) on c.ID = @CustomerID and c.HouseID = a.HouseID
left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|' like + '%|' + convert(varchar(20),z.HouseID) + '|%'
where z.OperatorCode = @UserID";

            DataTable dt = new DataTable();
            ParameterList npl = new ParameterList();
            npl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            npl.addParameter("@UserID", SqlDbType.VarChar, 50, UserID);
            ReturnCode result = DataSource.Query(sql, npl, dt);

            // Only a negative code throws here, while most query methods in this class also reject
            // zero.
            if (result.Code < 0)
            {
                throw new Exception(result.Summary);
            }

            return dt;
        }

        /// <summary>
        /// 预收款转出
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="ParamInfo">数据包</param>
        /// <param name="UserID">操作人ID</param>
        public void SaveData(string CustomerID, string HouseID, string ChargeItemID, string ParamInfo, string UserID)
        {
            // Defaults IsDevelopers to 0, so transfers touch only non-developer ledgers.
            SaveData(CustomerID, HouseID, ChargeItemID, 0, ParamInfo, UserID);
        }

        /// <summary>
        /// 预收款转出
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <param name="ParamInfo">数据包</param>
        /// <param name="UserID">操作人ID</param>
        public void SaveData(string CustomerID, string HouseID, string ChargeItemID, int IsDevelopers, string ParamInfo, string UserID)
        {
            StringBuilder sb = new StringBuilder();
            // GetPrefix declares every variable the per-transfer fragments use, once for the whole
            // batch. T-SQL refuses a second declare of the same variable in one batch, which is
            // why the fragments below are built with IsPrefix false.
            sb.Append(GetPrefix());

            // Transfers are separated by §, and the fields of each transfer by ￡: target customer,
            // target house, target item, amount, and an optional remark. For example,
            // "12￡0￡5￡100.00" moves 100.00 from this source ledger to customer 12, house 0, item 5
            // with an empty remark.
            string[] strArray = ParamInfo.Split('§');

            foreach (string strDetail in strArray)
            {
                string[] strDetailArray = strDetail.Split('￡');

                string toCustomerID = strDetailArray[0];
                string toHouseID = strDetailArray[1];
                string toChargeItemID = strDetailArray[2];
                // An entry with fewer than four fields, including the single empty entry that an
                // empty ParamInfo yields, throws IndexOutOfRangeException before this line.
                // decimal.Parse uses the current culture and throws FormatException on bad text.
                decimal Balance = decimal.Parse(strDetailArray[3]);
                string remark = "";
                if (strDetailArray.Length > 4)
                    remark = strDetailArray[4];
                //转出
                sb.Append(GetClear());
                // The outgoing row uses subject 301007, which GetPrePaymentSql negates, so the
                // source ledger falls by Balance and its new ID lands in @preBusinessID. The
                // GetClear before it resets anything a previous pair left in the shared variables.
                sb.Append(GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301007", "1", Balance, "0", UserID, false, string.Empty, string.Empty, string.Empty, "0", IsDevelopers));

                //转入
                sb.Append(GetClear());
                // The incoming row uses subject 301006, stays positive, and stores its ID in
                // @preBusinessID2, so the two IDs of the pair do not overwrite each other. Both
                // sides use SquareTypeID "1", IsPublic "0", no bill and DepositDetailID "0".
                sb.Append(GetPrePaymentSql(toCustomerID, toHouseID, toChargeItemID, "301006", "1", Balance, "0", UserID, false, string.Empty, string.Empty, string.Empty, "0", IsDevelopers));

                // Links the pair: each row's TransID points at the other row's ID; both rows keep the remark.
                sb.Append(GetPostfixNew());
                // Runs after both inserts of the pair, while @preBusinessID and @preBusinessID2
                // still hold this pair's IDs; the next iteration overwrites them.
                sb.Append("update Wygl_Charge_PrePaymentDetail set Remark = '" + SqlText(remark) + "' where ID in (@preBusinessID, @preBusinessID2)\r\n");
            }

            // All transfers go to the server as one batch in a single Execute call with no
            // parameters, and one ReturnCode reports on the whole set.
            ReturnCode result = DataSource.Execute(sb.ToString(), null);

            if (result.Code < 0)
            {
                throw new Exception(result.Summary);
            }
        }

        /// <summary>
        /// 预收款转出sql语句得到头
        /// </summary>
        /// <returns>SQL语句</returns>
        private string GetPrefix()
        {
            // Declares the balance, ID, daily-closing and pay-bank variables at decimal(18,2). The
            // 14-argument GetPrePaymentSql inserts @PayBankName and @PayBankNo without declaring
            // them, so its IsPrefix false output needs this header ahead of it in the batch.
            string sqlStr = "declare @BeforeBalance decimal(18,2)\r\ndeclare @AddSum decimal(18,2)\r\ndeclare @SubtractSum decimal(18,2)\r\ndeclare @Balance decimal(18,2)\r\ndeclare @MaxID bigint,@preBusinessID bigint,@preBusinessID2 bigint \r\ndeclare @DailyClosingHour int --日结时间 \r\ndeclare @DailyClosingDay varchar(10) --日结日期 \r\nDECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";

            return sqlStr;
        }

        /// <summary>
        /// 预收款转出sql语句得到尾
        /// </summary>
        /// <param name="Offset">偏移量</param>
        /// <returns>SQL语句</returns>
        private string GetPostfix(int Offset)
        {
            // @MaxID takes @preBusinessID; the text after -- is a SQL comment up to the line
            // break, so no Max query runs. For example, Offset 1 with @preBusinessID 500 sets
            // TransID 501 on row 500.
            string sqlStr = "select @MaxID = @preBusinessID --Max(ID) from Wygl_Charge_PrePaymentDetail\r\n" +
                "update Wygl_Charge_PrePaymentDetail set TransID = @MaxID + " + Offset + " where ID = @MaxID\r\n";

            return sqlStr;
        }

        private string GetPostfixNew()
        {
            string sqlStr = " update Wygl_Charge_PrePaymentDetail set TransID =@preBusinessID where ID = @preBusinessID2   \r\n update Wygl_Charge_PrePaymentDetail set TransID=@preBusinessID2 where ID = @preBusinessID\r\n";
            return sqlStr;

        }

        /// <summary>
        /// 预收款转出sql语句得到中间部分
        /// </summary>
        /// <returns>SQL语句</returns>
        private string GetClear()
        {
            // An assigning select leaves the variable unchanged when no row matches. Without this
            // reset, a transfer into a ledger with no summary row yet would reuse the
            // @BeforeBalance of the previous fragment.
            string sqlStr = "select @BeforeBalance = 0, @AddSum = 0, @SubtractSum = 0, @Balance = 0, @MaxID = 0\r\n";

            return sqlStr;
        }

        /// <summary>
        /// 预收款sql语句
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="SquareTypeID">科目区分</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        /// <param name="IsPrefix">是否加头</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="DepositDetailID">押金记录ID</param>
        /// <returns>SQL语句</returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID)
        {
            // Each ID must pass SqlNumber, which throws ArgumentException unless the string parses
            // as a whole number, so an empty HouseID or DepositDetailID fails here. The text
            // fields then get their quotes doubled by SqlText.
            CustomerID = SqlNumber(CustomerID);
            HouseID = SqlNumber(HouseID);
            ChargeItemID = SqlNumber(ChargeItemID);
            IsPublic = SqlNumber(IsPublic);
            UserID = SqlNumber(UserID);
            DepositDetailID = SqlNumber(DepositDetailID);
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            //预收款冲销的时候应是负数
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
            {
                // For example, 50 with subject 301002 is stored as -50, so it falls into
                // SubtractSum and lowers Balance; every other code keeps the caller's sign.
                OccurBalance = OccurBalance * -1;
            }

            //命令体===========================================
            string sqlPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @preBusinessID2 bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
";
            // Rows with subject 300135 are written with IsEnterAccount 0, which keeps them out of
            // the three sums below; their amount is added to FrozenHangSum instead.
            string strIsEnterAccount;
            if (SubjectCode.Equals("300135"))
            {
                strIsEnterAccount = "0";
            }
            else
            {
                strIsEnterAccount = "1";
            }
            // The closing hour comes from System_ParamValue, and null, 0 or a value outside 0–24
            // falls back to 24. Style 114 starts with the two-digit 24-hour hour, so the day is
            // today when the current hour is below the closing hour and tomorrow otherwise: with
            // 18, 17:59 files today and 18:00 files tomorrow. @BeforeBalance is Balance plus
            // FrozenHangSum, so Balance 200 and FrozenHangSum 50 with OccurBalance 30 give
            // AfterBalance 280.
            string sqlStr = @"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +
@"
--插入
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID +
"', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + strIsEnterAccount + ",@DailyClosingDay," + DepositDetailID + ")\r\n";

            //带号码的修正
            if (SubjectCode.Equals("301006"))
            {
                // Subject 301006 is the incoming side in SaveData, so its identity goes to
                // @preBusinessID2, and the outgoing side's @preBusinessID survives for
                // GetPostfixNew.
                sqlStr = sqlStr + " Select @preBusinessID2 = SCOPE_IDENTITY() \r\n";
            }
            else
            {
                // SCOPE_IDENTITY returns the identity of the detail row inserted just above in
                // this scope.
                sqlStr = sqlStr + " Select @preBusinessID = SCOPE_IDENTITY() \r\n";
            }

                // The summary is rebuilt from the detail table, not incremented. The three sums
                // cover every live, entered row for the key, including the one just inserted; for
                // example, live rows 100, 80 and -30 give AddSum 180, SubtractSum -30 and Balance
                // 150.
                sqlStr = sqlStr +
@"--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1\r\n" +
 "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1\r\n" +
 "select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1\r\n";

            if (SubjectCode.Equals("300135"))
            {
                // For 300135 the balances are recomputed as usual but FrozenHangSum also grows by
                // this amount: FrozenHangSum 50 with OccurBalance 30 becomes 80 while Balance is
                // unchanged. A new summary row starts FrozenHangSum at the amount. IsPublic is
                // written only when the summary row is created.
                sqlStr = sqlStr +
                               @"if (exists(select Balance from Wygl_Charge_PrePayment with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + @")
	end
	Select @preBusinessID preBusinessID 
" ;
            }
            else if (SubjectCode.Equals("301006"))
            {
                // The same upsert without FrozenHangSum, but the closing select returns
                // @preBusinessID2 to match where the identity was stored.
                sqlStr = sqlStr +
               @"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + @")
	end
	Select @preBusinessID2 preBusinessID 
";
            }
            else
            {
                // Default upsert for every other subject; the closing select returns
                // @preBusinessID as the script's one result row.
                sqlStr = sqlStr +
@"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + @")
	end
	Select @preBusinessID preBusinessID 
";
            }

            // With IsPrefix false, the caller must declare these variables once for the batch.
            if (IsPrefix)
            {
                return sqlPrefix + sqlStr;
            }
            else
            {
                return sqlStr;
            }
        }

        /// <summary>
        /// 预收款sql语句带税率
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="SquareTypeID">科目区分</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        /// <param name="IsPrefix">是否加头</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="PayBankValueID">付款方式(银行名称/POS)</param>
        /// <param name="DepositDetailID">押金记录ID</param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <returns>SQL语句</returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string PayBankValueID, string DepositDetailID, int IsDevelopers)
        {
            // Validation is the same as in the 12-argument overload. When a pay method is given,
            // SquareTypeID must also be an integer because it is embedded unquoted in the pay-bank
            // lookup.
            CustomerID = SqlNumber(CustomerID);
            HouseID = SqlNumber(HouseID);
            ChargeItemID = SqlNumber(ChargeItemID);
            IsPublic = SqlNumber(IsPublic);
            UserID = SqlNumber(UserID);
            DepositDetailID = SqlNumber(DepositDetailID);
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                PayBankValueID = SqlNumber(PayBankValueID);
                SquareTypeID = SqlNumber(SquareTypeID);
            }
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            //预收款冲销的时候应是负数
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
            {
                OccurBalance = OccurBalance * -1;
            }
            // Starts as a single space, so with no pay method nothing is added and @PayBankName
            // and @PayBankNo are inserted as null. This overload never declares them, so the
            // caller's header, such as GetPrefix, must.
            string SqlPayType = " ";
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                // The pay method's name and code are read from param type 25051530 by
                // ParamValueID. If SquareTypeID is a type-30350002 value with CW_Code '04', they
                // are replaced by the entry under that square type for the house's precinct, and a
                // missing code becomes 'POS'.
                SqlPayType = SqlPayType + "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WHERE ParamTypeID=25051530 AND ParamValueID=" + PayBankValueID + " \r\n";
                SqlPayType = SqlPayType + "  IF EXISTS(SELECT 1 FROM dbo.System_ParamValue WHERE ParamTypeID='30350002' and ParamValue=" + SquareTypeID + " AND CW_Code='04')" +
                      "  BEGIN  " +
                      " SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WITH(NOLOCK) " +
                      " WHERE ParamTypeID=25051530 AND fatherParamTypeID=" + SquareTypeID + " and PrecinctID  in (select PrecinctID from CRM_RoomInfo  with (nolock) where HouseID=" + HouseID + ")  " +
                      " select @PayBankNo=isnull(@PayBankNo,'POS')  " +
                      " end   " +
                      "  ";
            }
            //命令体===========================================
            string sqlPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @preBusinessID2 bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
";
            string strIsEnterAccount;
            // The same IsEnterAccount split as the 12-argument overload keeps 300135 rows out of
            // the sums.
            if (SubjectCode.Equals("300135"))
            {
                strIsEnterAccount = "0";
            }
            else
            {
                strIsEnterAccount = "1";
            }
            // Uses the same daily-closing and before-balance logic as the 12-argument overload,
            // but every lookup and sum is also keyed on isnull(IsDevelopers,0). Developer and
            // non-developer ledgers of the same customer, house and item therefore stay apart:
            // IsDevelopers 1 reads and updates only the summary row flagged 1.
            string sqlStr = @"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),getdate(),120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) 
end 
select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +" and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
--插入
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,PayBankName,PayBankNO,IsDevelopers)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID +
"', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + strIsEnterAccount + ",@DailyClosingDay," + DepositDetailID + ",@PayBankName,@PayBankNo,"+ IsDevelopers + ")\r\n";

            //带号码的修正
            if (SubjectCode.Equals("301006"))
            {
                // The incoming transfer side again keeps its identity in @preBusinessID2.
                sqlStr = sqlStr + " Select @preBusinessID2 = SCOPE_IDENTITY() \r\n";
            }
            else
            {
                sqlStr = sqlStr + " Select @preBusinessID = SCOPE_IDENTITY() \r\n";
            }

            // The sums carry the same developer filter, so they count only rows of this ledger.
            sqlStr = sqlStr +
@"--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +"\r\n";

            if (SubjectCode.Equals("300135"))
            {
                // Frozen amounts move FrozenHangSum on the ledger with the matching developer
                // flag, and a new row records the flag.
                sqlStr = sqlStr +
                               @"if (exists(select Balance from Wygl_Charge_PrePayment with (nolock)  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers +@"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +" and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
	end
	Select @preBusinessID preBusinessID 
";
            }
            else if (SubjectCode.Equals("301006"))
            {
                sqlStr = sqlStr +
@"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + ","+ IsDevelopers +@")
	end
	Select @preBusinessID2 preBusinessID 
";
            }
            else
            {
                sqlStr = sqlStr +
@"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + ","+ IsDevelopers +@")
	end
	Select @preBusinessID preBusinessID 
";
            }

            // The pay-bank block goes before the body so the variables are set before the insert
            // reads them; the prefix, when requested, still comes first.
            sqlStr = SqlPayType + sqlStr;
                      
            if (IsPrefix)
            {
                return sqlPrefix + sqlStr;
            }
            else
            {
                return sqlStr;
            }
        }


        /// <summary>
        /// 预收款sql语句带单据号
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="SquareTypeID">科目区分</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        /// <param name="IsPrefix">是否加头</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="DepositDetailID">押金记录ID</param>
        /// <returns>SQL语句</returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode)
        {
            // Delegates with no pay method, no finance code and IsDevelopers 0.
            return this.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, OccurBalance, IsPublic, UserID, IsPrefix, BillType, BillNum, DepositDetailID, Remark, OperatorDate, BillCode, "", "", 0);
        }

        /// <summary>
        /// 预收款sql语句带单据号
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="SquareTypeID">科目区分</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        /// <param name="IsPrefix">是否加头</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="DepositDetailID">押金记录ID</param>
        /// <param name="PayBankValueID">付款方式(银行名称/POS)</param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <returns>SQL语句</returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CW_Code, int IsDevelopers)
        {
            // This overload also quotes Remark, OperatorDate, BillCode and CW_Code, because it
            // stores them.
            CustomerID = SqlNumber(CustomerID);
            HouseID = SqlNumber(HouseID);
            ChargeItemID = SqlNumber(ChargeItemID);
            IsPublic = SqlNumber(IsPublic);
            UserID = SqlNumber(UserID);
            DepositDetailID = SqlNumber(DepositDetailID);
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                PayBankValueID = SqlNumber(PayBankValueID);
                SquareTypeID = SqlNumber(SquareTypeID);
            }
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            Remark = SqlText(Remark);
            OperatorDate = SqlText(OperatorDate);
            BillCode = SqlText(BillCode);
            CW_Code = SqlText(CW_Code);
            //预收款冲销的时候应是负数
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
            {
                OccurBalance = OccurBalance * -1;
            }
            // Unlike the 14-argument overload, this one declares @PayBankName and @PayBankNo
            // itself, so its output does not depend on GetPrefix for them.
            string SqlPayType = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
           
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                SqlPayType = SqlPayType + "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WHERE ParamTypeID=25051530 AND ParamValueID=" + PayBankValueID + " \r\n";
                // The same pay-bank override applies: a type-30350002 square type with CW_Code
                // '04' takes the precinct's entry and defaults the code to 'POS'.
                SqlPayType = SqlPayType + "  IF EXISTS(SELECT 1 FROM dbo.System_ParamValue WHERE ParamTypeID='30350002' and ParamValue=" + SquareTypeID + " AND CW_Code='04')" +
                      "  BEGIN  " +
                      " SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WITH(NOLOCK) " +
                      " WHERE ParamTypeID=25051530 AND fatherParamTypeID=" + SquareTypeID + " and PrecinctID  in (select PrecinctID from CRM_RoomInfo  with (nolock) where HouseID=" + HouseID + ")  " +
                      " select @PayBankNo=isnull(@PayBankNo,'POS')  " +
                      " end   " +
                      "  ";
            }
            //命令体===========================================
            string sqlPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
";
            string strIsEnterAccount;
            if (SubjectCode.Equals("300135"))
            {
                strIsEnterAccount = "0";
            }
            else
            {
                strIsEnterAccount = "1";
            }
            // An empty OperatorDate becomes the current local time as yyyy-MM-dd HH:mm:ss. It is
            // set after SqlText, and that format contains no quotes.
            if (OperatorDate == "")
            {
                OperatorDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            }
            // When CW_Code is '2', the finance code and company code come from CW_Code2 and
            // CompanyCode2 of the house that dbo.Get_StrArrayStrOfIndex picks at index 3 of this
            // house's '|'-joined path. Any other value reads only CW_Code and leaves the company
            // code ''. If no house matches, both stay ''.
            string sqlStr = " DECLARE @CW_CompanyCode VARCHAR(1000)  SELECT @CW_CompanyCode=''  DECLARE @CW_CodeName VARCHAR(1000)  SELECT @CW_CodeName=''  if('" + CW_Code + "'='2')  begin  select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2  from CRM_HouseInfo with (nolock) where ID in  (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = " + HouseID + " )  end  else  begin  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID in  (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = " + HouseID + "  )  end ";
            // The closing day follows the hour of OperatorDate rather than the server clock, and
            // converting the string to varchar(10) keeps its first 10 characters as the day.
            // F_GetTaxAmount receives the signed amount, bill type, code, number and house, and
            // its three results go onto the detail row. The tax variables are declared only in
            // sqlPrefix.
            sqlStr = sqlStr + @"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),convert(datetime,'" + OperatorDate + "'),114)) < @DailyClosingHour) " +
"\r\nbegin \r\n     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\nend \r\nelse \r\nbegin \r\n     " +
"set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + "')),120) \r\nend \r\nselect @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment " +
"where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +" and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
--插入
SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" + ChargeItemID + "," + OccurBalance + ",'" + BillType + "','" + BillCode + "','" + BillNum + "','" + HouseID +
@"')
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNO,CW_Code,CW_CompanyCode,IsDevelopers)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID +
"','" + OperatorDate + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum + "'," + strIsEnterAccount + ",@DailyClosingDay," + DepositDetailID + ",'" + Remark + "','" + BillCode + "',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,@CW_CodeName,@CW_CompanyCode," + IsDevelopers +@")
 Select @preBusinessID = SCOPE_IDENTITY() 
--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +"\r\n";

            // This overload has no 301006 branch: every subject other than 300135 takes the
            // default upsert, and the identity is always kept in @preBusinessID.
            if (SubjectCode.Equals("300135"))
            {
                // Frozen-hang handling matches the other overloads, scoped to the developer flag.
                sqlStr = sqlStr +
                               @"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +" and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
	end
	Select @preBusinessID preBusinessID 
";
            }
            else
            {
                sqlStr = sqlStr +
@"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + ","+ IsDevelopers +@")
	end
	Select @preBusinessID preBusinessID 
";
            }

            // The pay-bank declarations and lookup run before the finance-code block and the
            // insert that reads them.
            sqlStr = SqlPayType + sqlStr;

            // The tax and balance variables come from sqlPrefix, so with IsPrefix false the caller
            // must declare them.
            if (IsPrefix)
            {
                return sqlPrefix + sqlStr;
            }
            else
            {
                return sqlStr;
            }
        }

        /// <summary>
        /// 预收款sql语句带单据号
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="SquareTypeID">科目区分</param>
        /// <param name="OccurBalance">发生金额</param>
        /// <param name="IsPublic">是否公摊</param>
        /// <param name="UserID">操作人</param>
        /// <param name="IsPrefix">是否加头</param>
        /// <param name="BillType">单据类型</param>
        /// <param name="BillNum">单据号码</param>
        /// <param name="DepositDetailID">押金记录ID</param>
        /// <param name="PayBankValueID">付款方式(银行名称/POS)</param>
        /// <param name="calcStartDate">计费开始时间</param>
        /// <param name="calcEndDate">计费结束时间</param>
        /// <param name="CW_Code"></param>
        /// <param name="IsDevelopers">1:表示开发商</param>
        /// <returns>SQL语句</returns>
        public string GetPrePaymentSql(string CustomerID, string HouseID, string ChargeItemID, string SubjectCode, string SquareTypeID, decimal OccurBalance, string IsPublic, string UserID, bool IsPrefix, string BillType, string BillNum, string DepositDetailID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string calcStartDate, string calcEndDate, string CW_Code, int IsDevelopers)
        {
            // Identical to the 18-argument overload except that calcStartDate and calcEndDate are
            // quoted and written as text to CalcStartDate and CalcEndDate; empty strings are
            // written as ''.
            CustomerID = SqlNumber(CustomerID);
            HouseID = SqlNumber(HouseID);
            ChargeItemID = SqlNumber(ChargeItemID);
            IsPublic = SqlNumber(IsPublic);
            UserID = SqlNumber(UserID);
            DepositDetailID = SqlNumber(DepositDetailID);
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                PayBankValueID = SqlNumber(PayBankValueID);
                SquareTypeID = SqlNumber(SquareTypeID);
            }
            SubjectCode = SqlText(SubjectCode);
            SquareTypeID = SqlText(SquareTypeID);
            BillType = SqlText(BillType);
            BillNum = SqlText(BillNum);
            Remark = SqlText(Remark);
            OperatorDate = SqlText(OperatorDate);
            BillCode = SqlText(BillCode);
            calcStartDate = SqlText(calcStartDate);
            calcEndDate = SqlText(calcEndDate);
            CW_Code = SqlText(CW_Code);
            //预收款冲销的时候应是负数
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005") || SubjectCode.Equals("301007"))
            {
                OccurBalance = OccurBalance * -1;
            }
            // This overload declares the pay-bank variables itself, so it runs without GetPrefix.
            string SqlPayType = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                SqlPayType = SqlPayType + "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WHERE ParamTypeID=25051530 AND ParamValueID=" + PayBankValueID + " \r\n";
                // Uses the same square-type override and 'POS' default for the pay-bank code as
                // the other overloads.
                SqlPayType = SqlPayType + "  IF EXISTS(SELECT 1 FROM dbo.System_ParamValue WHERE ParamTypeID='30350002' and ParamValue=" + SquareTypeID + " AND CW_Code='04')" +
                      "  BEGIN  " +
                      " SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue WITH(NOLOCK) " +
                      " WHERE ParamTypeID=25051530 AND fatherParamTypeID=" + SquareTypeID + " and PrecinctID  in (select PrecinctID from CRM_RoomInfo  with (nolock) where HouseID=" + HouseID + ")  " +
                      " select @PayBankNo=isnull(@PayBankNo,'POS')  " +
                      " end   " +
                      "  ";
            }
            //命令体===========================================
            string sqlPrefix = @"declare @BeforeBalance decimal(14,2)
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
declare @preBusinessID bigint 
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
";
            string strIsEnterAccount;
            if (SubjectCode.Equals("300135"))
            {
                strIsEnterAccount = "0";
            }
            else
            {
                strIsEnterAccount = "1";
            }
            // An empty date becomes the current local time before it is embedded; a quoted value
            // has already passed through SqlText.
            if (OperatorDate == "")
            {
                OperatorDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            // The finance and company codes are chosen by CW_Code exactly as in the 18-argument
            // overload.
            string sqlStr = " DECLARE @CW_CompanyCode VARCHAR(1000)  SELECT @CW_CompanyCode=''  DECLARE @CW_CodeName VARCHAR(1000)  SELECT @CW_CodeName=''  if('" + CW_Code + "'='2')  begin  select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2  from CRM_HouseInfo with (nolock) where ID in  (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = " + HouseID + " )  end  else  begin  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID in  (select dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar(20),ID)+'|','|',3) from CRM_HouseInfo where ID = " + HouseID + "  )  end ";
            // The closing day and tax figures follow OperatorDate, and the calc dates are written
            // verbatim after the other insert values.
            sqlStr = sqlStr + @"select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),convert(datetime,'" + OperatorDate + "'),114)) < @DailyClosingHour) " +
"\r\nbegin \r\n     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\nend \r\nelse \r\nbegin \r\n     " +
"set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + "')),120) \r\nend \r\nselect @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment " +
"where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers +@" 
--插入
SELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" + ChargeItemID + "," + OccurBalance + ",'" + BillType + "','" + BillCode + "','" + BillNum + "','" + HouseID +
@"')
insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, BillType, BillNum,IsEnterAccount,DailyClosingDay,DepositDetailID,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNO,CalcStartDate,CalcEndDate,CW_Code,CW_CompanyCode,IsDevelopers)
values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", '" + SubjectCode + "', '" + SquareTypeID +
"','" + OperatorDate + "', isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0)+" + OccurBalance + ", " + UserID + ", '" + BillType + "', '" + BillNum +
"'," + strIsEnterAccount + ",@DailyClosingDay," + DepositDetailID + ",'" + Remark + "','" + BillCode + "',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,'" + calcStartDate + "','" + calcEndDate + "',@CW_CodeName,@CW_CompanyCode," + IsDevelopers +
@")
 Select @preBusinessID = SCOPE_IDENTITY() 
--更新
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance > 0 and isnull(IsCanceled,0) = 0 and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and OccurBalance < 0 and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +
 "\r\nselect @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsCanceled,0) = 0  and IsEnterAccount = 1 and isnull(IsDevelopers,0)=" + IsDevelopers +"\r\n";

            // Only two branches exist here, so the identity always lands in @preBusinessID.
            if (SubjectCode.Equals("300135"))
            {
                sqlStr = sqlStr +
                               @"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0),FrozenHangSum=FrozenHangSum+ " + OccurBalance + @"  where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +" and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,FrozenHangSum,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + OccurBalance + "," + IsDevelopers + @")
	end
	Select @preBusinessID preBusinessID 
";
            }
            else
            {
                sqlStr = sqlStr +
@"if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID + " and isnull(IsDevelopers,0)=" + IsDevelopers + @"))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where CustomerID = " + CustomerID + " and HouseID = " + HouseID + " and ChargeItemID = " + ChargeItemID +"  and isnull(IsDevelopers,0)=" + IsDevelopers +
@"
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance, IsPublic,IsDevelopers) values (" + CustomerID + ", " + HouseID + ", " + ChargeItemID + ", isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0), " + IsPublic + "," + IsDevelopers + @")
	end
	Select @preBusinessID preBusinessID 
";
            }

            // The pay-bank block is placed before the body, with the optional prefix placed first.
            sqlStr = SqlPayType + sqlStr;
            if (IsPrefix)
            {
                return sqlPrefix + sqlStr;
            }
            else
            {
                return sqlStr;
            }
        }
        /// <summary>
        /// 随机生成16位数
        /// </summary>
        /// <returns>16唯一字符串</returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, so a'b
            // becomes a''b. Null passes through unchanged, and C# string concatenation later
            // renders it as empty text.
            return value == null ? value : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            long number;
            // Only validates: the original string is returned, not the parsed number, so spaces
            // around it or a leading sign, which NumberStyles.Integer allows, stay as written.
            // Null, empty text and decimals such as "1.5" throw ArgumentException.
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException("参数必须为整数：" + value);
            }
            return value;
        }

        private string GuidTo16String()
        {
            // Multiplies byte+1 over the 16 GUID bytes, each factor 1 to 256, so the product
            // overflows long and wraps in the default unchecked context. Subtracting
            // DateTime.Now.Ticks and formatting as lowercase hex yields at most 16 digits; a
            // negative result prints as its 16-digit two's complement.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
