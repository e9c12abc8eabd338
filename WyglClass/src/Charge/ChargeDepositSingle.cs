/*
 * Keeps customer deposit accounts in SQL Server. Each master row in Wygl_Charge_ChargeDeposit
 * holds a running Balance plus AddSum and SubtractSum totals. The movements written here each add
 * a row to Wygl_Charge_ChargeDepositDetail that points back to its master through MainID. The read
 * methods return balances and ledgers for the customer held in the CustomerID field, narrowed to
 * the current user's role-assigned charge items when NeedRoleRight returns true. AddBalance,
 * UpdateBalance, ToPreBalance and ToTempBalance each send one T-SQL batch that applies the amount,
 * logs the detail row, recomputes the master's sums and, when a bill type and number are given,
 * records bill usage. Data-layer failures are raised as exceptions carrying the ReturnCode
 * summary.
 */
using System;
using System.Linq;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.Collections;


namespace WyglClass.Charge
{
    public class ChargeDepositSingle
    {
        /// <summary>
        /// Customer whose accounts the query methods read and AddBalance writes for; it is bound as
        /// a BigInt parameter. The default constructor leaves it null. UpdateBalance, ToPreBalance
        /// and ToTempBalance overwrite it with the customer of the master row they just changed, so
        /// a reused instance afterwards points at that customer.
        /// </summary>
        string CustomerID;
        //带参数的构造函数，用来初始化客户ID值
        public ChargeDepositSingle(string CustomerID)
        {
            this.CustomerID = CustomerID;
        }
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ChargeDepositSingle()
        {
        }
        /// <summary>
        /// 获取客户姓名 2007-06-01
        /// </summary>
        public string GetCustomerName()
        {
            // Looks up the name for the ID in the CustomerID field. It returns an empty string
            // when no row matches and throws with the summary when the ReturnCode is zero or
            // below. Only the first column of the first row is read.
            string szText = string.Empty;
            DataTable dt = new DataTable();
            string szSql = "select CustomerName from Wygl_Tenement_CustomerInfo  with (nolock) where ID = @CustomerID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            ReturnCode rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    szText = dt.Rows[0][0].ToString();
                }
            }
            return szText;
        }

        /// <summary>
        /// 获取客户各收费项目的余额 2007-06-01
        /// </summary>
        public DataTable GetCollectivityBalance()
        {
            // When NeedRoleRight returns true, the extra clause keeps only charge items assigned
            // to any role of the current user (SystemUsers.UserID). When it returns false, every
            // charge item of the customer is returned.
            string szWhere = string.Empty;
            ChargeDepositMultipleNew my = new ChargeDepositMultipleNew();
            if (my.NeedRoleRight() == true)
            {
                szWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            // Returns one row per master account of the customer, with ChargeID, Balance and a
            // ChargeName taken from System_ParamValue under parameter type 30350004. The join is a
            // left join, so an item without a parameter row still appears with a null name. The
            // role clause is spliced between WHERE and ORDER BY, and rows are sorted by ChargeID.
            string szSql = @"select a.ChargeID, c.ParamValueName ChargeName, a.Balance
from Wygl_Charge_ChargeDeposit a with (nolock) 
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID
where a.CustomerID = @CustomerID
" + szWhere + @"
order by a.ChargeID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            ReturnCode rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }
        /// <summary>
        /// 获取客户各收费项目的余额 2007-06-01
        /// </summary>
        public DataTable GetCollectivityBalance(string chargeID)
        {
            // The ChargeDepositMultipleNew instance is only consulted when chargeID is empty.
            string szWhere = string.Empty;
            ChargeDepositMultipleNew my = new ChargeDepositMultipleNew();
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // A non-empty chargeID limits the result to that single item, and in that case the
            // role filter is not applied. An empty string gives the same all-items, role-filtered
            // result as the parameterless overload. A null chargeID throws NullReferenceException
            // on Length.
            if (chargeID.Length > 0)
            {
                szWhere += " and a.ChargeID =@ChargeID";
                pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, chargeID);
            }
            else
            {
                if (my.NeedRoleRight() == true)
                {
                    szWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
            }
            DataTable dt = new DataTable();
            string szSql = @"select a.ChargeID, c.ParamValueName ChargeName, a.Balance
from Wygl_Charge_ChargeDeposit a with (nolock) 
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID
where a.CustomerID = @CustomerID
" + szWhere + @"
order by a.ChargeID";
            ReturnCode rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取客户各收费项目的余额 2007-06-01
        /// </summary>
        public DataTable GetCollectivityBalance(long MainID)
        {
            // Returns the master row whose ID equals MainID, whatever customer it belongs to and
            // without any role filter. It yields zero rows when no row has that ID.
            string szWhere = string.Empty;
            ChargeDepositMultipleNew my = new ChargeDepositMultipleNew();
            DataTable dt = new DataTable();
            string szSql = @"select a.ChargeID, c.ParamValueName ChargeName, a.Balance
from Wygl_Charge_ChargeDeposit a with (nolock) 
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID
where a.ID = " + MainID + @"
";
            ReturnCode rc = DataSource.Query(szSql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 根据客户ID获取该客户的预收款总余额 2008-09-12
        /// </summary>
        /// <param name="customerID">客户ID</param>
        /// <returns>客户的预收款总余额</returns>
        public decimal GetCustomerTotalDeposit(long customerID)
        {
            // SUM over all of the customer's master rows. SQL returns one row even when the
            // customer has none, with a null TotalDeposit that is handed to CNullToDec. The else
            // branch is reached only when the table comes back without rows.
            string querySql = "select SUM(Balance) as TotalDeposit from Wygl_Charge_ChargeDeposit  with (nolock) where CustomerID=" + customerID;
            DataTable dt = new DataTable();
            DataSource.Query(querySql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToDec(dt.Rows[0]["TotalDeposit"]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取客户某一收费项目下明细账 2007-06-01
        /// </summary>
        public DataTable GetDetailBalance(string ChargeID)
        {
            // Same role clause as in GetCollectivityBalance. It is appended after the optional
            // ChargeID filter and before ORDER BY.
            string szWhere = string.Empty;
            ChargeDepositMultipleNew my = new ChargeDepositMultipleNew();
            if (my.NeedRoleRight() == true)
            {
                szWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            // Builds the customer's ledger from detail rows whose IsCanceled is not 1, treating
            // null as not canceled. BillNum, BillType and BillCode come from the detail row when
            // non-empty, and otherwise from the bill reached through Bill_BillDetailBusiness, then
            // Bill_BillUsedDetail, then Bill_BillUsed. IsCheck and IsBeginDeposit are turned into
            // the yes/no characters. LinkSubjectCode is the subject of the detail row named by
            // LinkID, or '' when there is none.
            string szSql = @"select a.ID, a.SubjectCode, a.ChargeID, c.ParamValueName ChargeName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance,
a.OperatorDate, a.MainID, e.HouseName,
case when isnull(a.BillNum,'')<>'' then a.BillNum else h.BillNum end as BillNum,
case when isnull(a.BillType,'')<>'' then a.BillType else h.BillType end as BillType,
case when isnull(a.BillCode,'')<>'' then a.BillCode else h.BillCode end as BillCode,
a.IsDayClosing,a.Remark,g.BillUsedID,  
case when a.IsCheck=1 then '是' else '否' end as CheckResult,a.CheckDate,ISNULL(pp.SubjectCode,'') AS LinkSubjectCode 
,case when a.IsBeginDeposit=1 then '是' else '否' end as BeginDeposit 
from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join System_ParamValue b with (nolock)  on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID
left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode
left join CRM_HouseInfo e  with (nolock) on e.ID = a.HouseID
left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = a.ID
left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID
left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID
LEFT JOIN Wygl_Charge_ChargeDepositDetail pp ON pp.ID=a.LinkID 
where isnull(a.IsCanceled,0) <> 1 and a.CustomerID = @CustomerID
";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // An empty ChargeID lists every charge item of the customer. A non-empty one adds a
            // bound equality filter. Each appended fragment ends in a line break so the next
            // clause starts cleanly.
            if (ChargeID.Length > 0)
            {
                szSql += "and a.ChargeID = @ChargeID\r\n";
                pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
            }
            // Order matters: the filters must land after the WHERE text and before ORDER BY. Rows
            // are ordered by charge item and then by operation date, which gives a running ledger
            // per item.
            szSql += szWhere;
            szSql += "order by a.ChargeID, OperatorDate";
            ReturnCode rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取客户某一收费项目下明细账 2007-06-01
        /// </summary>
        public DataTable GetDetailBalance(long RowID)
        {
            string szWhere = string.Empty;
            ChargeDepositMultipleNew my = new ChargeDepositMultipleNew();
            if (my.NeedRoleRight() == true)
            {
                szWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            string szSql = @"select a.ID, a.SubjectCode, a.ChargeID, c.ParamValueName ChargeName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance,
a.OperatorDate, a.MainID, e.HouseName,
case when isnull(a.BillNum,'')<>'' then a.BillNum else h.BillNum end as BillNum,
case when isnull(a.BillType,'')<>'' then a.BillType else h.BillType end as BillType,
case when isnull(a.BillCode,'')<>'' then a.BillCode else h.BillCode end as BillCode,
a.IsDayClosing,a.Remark,g.BillUsedID,  
case when a.IsCheck=1 then '是' else '否' end as CheckResult,a.CheckDate,ISNULL(pp.SubjectCode,'') AS LinkSubjectCode 
,case when a.IsBeginDeposit=1 then '是' else '否' end as BeginDeposit 
from Wygl_Charge_ChargeDepositDetail a with (nolock) 
left join System_ParamValue b with (nolock)  on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID
left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID
left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode
left join CRM_HouseInfo e  with (nolock) on e.ID = a.HouseID
left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = a.ID
left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID
left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID
LEFT JOIN Wygl_Charge_ChargeDepositDetail pp ON pp.ID=a.LinkID 
where isnull(a.IsCanceled,0) <> 1 and a.CustomerID = @CustomerID
";
            // A positive RowID limits the ledger to the detail rows of that one master account.
            // Zero or a negative value returns all of the customer's rows. The customer filter
            // still applies either way.
            if (RowID>0)
            {
                szSql += "and a.MainID = " + RowID + "\r\n";
            }
            szSql += szWhere;
            szSql += "order by a.ChargeID, OperatorDate";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            ReturnCode rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }


        /// <summary>
        /// 预收款录入 2008-12-05
        /// </summary>
        public void AddDeposit(string ParamString)
        {
            // Splits the input into records on '※', each record into fields on '§', and each field
            // into key and value on '￡'. A field without '￡' throws IndexOutOfRangeException. A
            // key repeated within one record makes Hashtable.Add throw ArgumentException.
            string[] ParamStringArray = ParamString.Split('※');
            foreach (string ParamInfo in ParamStringArray)
            {
                Hashtable myHashTable = new Hashtable();
                string[] myTagArray = ParamInfo.Split('§');
                foreach (string strString in myTagArray)
                {
                    string[] myString = strString.Split('￡');
                    myHashTable.Add(myString[0], myString[1]);
                }
                // Missing keys give a null lookup that is passed through CNullToStr. Balance must
                // still parse as a decimal, or decimal.Parse throws and any records already
                // processed stay written.
                string HouseID = PublicFuction.CNullToStr(myHashTable["HouseID"]);
                string CustomerID = PublicFuction.CNullToStr(myHashTable["CustomerID"]);
                string ChargeID = PublicFuction.CNullToStr(myHashTable["ChargeID"]);
                string SquareTypeID = PublicFuction.CNullToStr(myHashTable["SquareTypeID"]);
                string OperatorDate = PublicFuction.CNullToStr(myHashTable["OperatorDate"]);   //剩下的录入时间前台会传
                string BillType = PublicFuction.CNullToStr(myHashTable["BillType"]);   //单据类型
                string BillNum = PublicFuction.CNullToStr(myHashTable["BillNumber"]);   //单据号码
                string DealUserID = PublicFuction.CNullToStr(myHashTable["DealUserID"]);   //经办人
                string Balance = PublicFuction.CNullToStr(myHashTable["Balance"]);   //单据金额
                string UserID = PublicFuction.CNullToStr(myHashTable["UserID"]);   //制单人
                string SubjectCode = PublicFuction.CNullToStr(myHashTable["SubjectCode"]);   //科目编码
                string BusinessTableName = PublicFuction.CNullToStr(myHashTable["BusinessTableName"]);   //业务表名
                string BusinessID = PublicFuction.CNullToStr(myHashTable["BusinessID"]);   //业务单据ID
                string BillCode = PublicFuction.CNullToStr(myHashTable["BillCode"]);   //票据代码
                // Each record gets its own instance built from the record's CustomerID, so one
                // call can post to several customers and this object's own field is not used. Each
                // record is then sent to the 15-argument AddBalance with ContractID 0 and an empty
                // remark.
                ChargeDepositSingle singleObject = new ChargeDepositSingle(CustomerID);
                singleObject.AddBalance(ChargeID, SquareTypeID, SubjectCode, decimal.Parse(Balance), BillType, BillNum, UserID, HouseID, OperatorDate, DealUserID, BusinessTableName, BusinessID, 0, "", BillCode);
            }
        }

        /// <summary>
        /// 增加入账 2007-06-01
        /// </summary>
        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark)
        {
            // Convenience overload that stamps today's local date in yyyy-MM-dd form. It uses the
            // creating user as the dealing user, with no business link and no bill code.
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, System.DateTime.Today.ToString("yyyy-MM-dd"),UserID , "", "", ContractID, Remark,"");
        }

        /// <summary>
        /// 增加入账 2007-06-01
        /// </summary>
        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate, string BillCode)
        {
            // Adds an empty pay bank and isBeginDeposit 0, then forwards to the 14-argument
            // overload.
            AddBalance(HouseID, ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, ContractID, Remark, OperatorDate, BillCode, "", 0);
        }

        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, int isBeginDeposit)
        {
            // Reorders the arguments for the full overload. UserID serves as both the creating and
            // the dealing user, and there is no business link.
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, UserID, "", "", ContractID, Remark, BillCode, PayBankValueID, isBeginDeposit);
        }

        /// <summary>
        /// 增加入账 2007-06-01
        /// </summary>
        public void AddBalance(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string HouseID, string OperatorDate, string DealUserID, string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode)
        {
            // Fills the pay bank and begin-deposit arguments with an empty string and 0.
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, DealUserID, BusinessTableName, BusinessID, ContractID, Remark, BillCode, "", 0);
        }

        /// <summary>
        /// 增加入账 2007-06-01
        /// </summary>
        public void AddBalance(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string HouseID, string OperatorDate, string DealUserID, string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode, string PayBankValueID, int isBeginDeposit)
        {
            // The literal "空" is treated as no bill code at all.
            if(BillCode=="空")
            {
                BillCode="";
            }
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
           
          

            // The detail row's IsEnterAccount flag is 0 for subject 300135 and 1 for every other
            // subject. Only rows with the flag set to 1 count in the AddSum and SubtractSum that
            // this batch writes.
            string szIsEnterAccount = "0";
            if (SubjectCode.Equals("300135"))
            {
                szIsEnterAccount = "0";
            }
            else
            {
                szIsEnterAccount = "1";
            }            
            try
            {
                // The bank variables are always declared so the detail insert can reference them.
                // They stay NULL unless PayBankValueID is given, in which case they are filled
                // from System_ParamValue type 25051530.
                string szPayBankSql = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
                if (!String.IsNullOrEmpty(PayBankValueID))
                {
                    szPayBankSql += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID=25051530 AND ParamValueID=@pPayBankValueID \r\n";
                    pList.addParameter("@pPayBankValueID", SqlDbType.BigInt, 0, PayBankValueID);
                }
                
                string szSql = "--插入\r\n";
                // Every call inserts a new master row; it does not add to an existing account. For
                // subject 300135 the amount goes to FrozenHangSum, so Balance is not set here. For
                // example, 500 under any other subject gives Balance 500, a detail row running
                // from 0 to 500, AddSum 500 and SubtractSum 0. The same amount under 300135 leaves
                // both sums at 0.
                if (SubjectCode.Equals("300135"))
                {
                    szSql += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, FrozenHangSum,HouseID,ContractID) values (@pCustomerID, @pChargeID, @pOccurBalance,@pHouseID,@pContractID)\r\n";
                }
                else
                {
                    szSql += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, Balance,HouseID,ContractID) values (@pCustomerID, @pChargeID, @pOccurBalance,@pHouseID,@pContractID)\r\n";
                }
                
                                   
                // SCOPE_IDENTITY is read right after each insert, first for the master ID and then
                // for the detail ID. DailyClosingDay is the operator date, moved to the next day
                // once the server hour reaches the configured closing hour. A setting of 0, null
                // or outside 0 to 24 becomes 24. Since convert style 114 begins with the hour as
                // 00 to 23, a setting of 24 always gives the same day. With 18, a posting at 19:xx
                // is booked to the next day.
                szSql += @"declare @MainID bigint
select @MainID = SCOPE_IDENTITY()
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),@pOperatorDate,120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@pOperatorDate),120) 
end 
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID, HouseID, OperatorDate,DailyClosingDay,Remark,IsEnterAccount,BillNum,BillType,BillCode,PayBankName,PayBankNo,IsBeginDeposit)
values (@pCustomerID, @pChargeID, @pSubjectCode, @pSquareTypeID, 0, @pOccurBalance, @pOccurBalance, @pUserID, @MainID, @pHouseID, @pOperatorDate,@DailyClosingDay,@pRemark, @pIsEnterAccount, @pBillNum, @pBillType, @pBillCode,@PayBankName,@PayBankNo,@pIsBeginDeposit)
declare @ID bigint
select @ID = SCOPE_IDENTITY()
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @MainID and OccurBalance > 0 and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @MainID and OccurBalance < 0 and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum, AddDate = @pOperatorDate where ID = @MainID
";
                //加入业务表ID和表名关系
                if (BusinessTableName.Length > 0 && BusinessID.Length > 0)
                {
                    // The link row ties the caller's business record to the new detail row through
                    // @ID. It is written only when both the table name and the ID are non-empty.
                    szSql += "INSERT INTO Wygl_Charge_Business_RefDetail (BusinessTableName, BusinessID, ReferTableName, ReferID)\r\nVALUES (@pBusinessTableName, @pBusinessID, 'Wygl_Charge_ChargeDepositDetail',@ID)";
                    pList.addParameter("@pBusinessTableName", SqlDbType.VarChar, 0, BusinessTableName);
                    pList.addParameter("@pBusinessID", SqlDbType.BigInt, 0, BusinessID);
                }
                // Returns the new detail row's ID as the batch result. The bill exec appended
                // later still follows it.
                szSql += " select @ID ID \r\n";
               
                DataTable dtpreBusinessID = new DataTable();
                string szBillSql = string.Empty;
                // Bill usage is recorded only when both BillType and BillNum are non-empty. The
                // content text is the subject name followed by the charge item name in brackets,
                // for example "SubjectName[ItemName]". Either part is left out when its lookup
                // finds no row, and these lookups run as separate queries before the batch.
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    string ChargeInfo = string.Empty;
                    DataTable dtsubject = new DataTable();
                    ParameterList subjectList = new ParameterList();
                    subjectList.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                    DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = @SubjectCode", subjectList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + dtsubject.Rows[0][0].ToString();
                    }
                    dtsubject = new DataTable();
                    ParameterList chargeList = new ParameterList();
                    chargeList.addParameter("@ChargeID", SqlDbType.VarChar, 0, ChargeID ?? "");
                    DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = @ChargeID", chargeList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + "[" + dtsubject.Rows[0][0].ToString() + "]";
                    }
                    // The exec is appended after the detail insert so @BusinessID=@ID links the
                    // bill to the detail row just created. ChargeItemID and ChargeID both receive
                    // the charge ID, and the amount is posted as quantity 1 at a price equal to
                    // OccurBalance.
                    szBillSql = " exec Charge_Bill_AddUsedDetail @BillType=@pBillType,@BillNum=@pBillNum,@BillCode=@pBillCode,@CustomerID=@pCustomerID,@HouseID=@pHouseID,@ChargeItemID=@pChargeID,@ChargeID=@pChargeID,@SubjectCode=@pSubjectCode,@Amount=1,@Price=@pOccurBalance,@BillFund=@pOccurBalance,@Content=@pContent,@Remark=@pRemark,@TotalRemark=@pRemark,@UserID=@pUserID,@OpUserID=@pDealUserID,@OperatorDate=@pOperatorDate,@TableName='Wygl_Charge_ChargeDepositDetail',@BusinessID=@ID";
                    pList.addParameter("@pContent", SqlDbType.VarChar, 0, ChargeInfo);
                    pList.addParameter("@pDealUserID", SqlDbType.Int, 0, DealUserID);
                }
                // These parameters are shared by every part of the batch. The bill-only parameters
                // were added above only when the exec is present.
                pList.addParameter("@pCustomerID", SqlDbType.BigInt, 0, CustomerID);
                pList.addParameter("@pChargeID", SqlDbType.BigInt, 0, ChargeID);
                pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
                pList.addParameter("@pHouseID", SqlDbType.BigInt, 0, HouseID);
                pList.addParameter("@pContractID", SqlDbType.BigInt, 0, ContractID);
                pList.addParameter("@pOperatorDate", SqlDbType.VarChar, 0, OperatorDate ?? "");
                pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
                pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
                pList.addParameter("@pRemark", SqlDbType.VarChar, 0, Remark ?? "");
                pList.addParameter("@pIsEnterAccount", SqlDbType.VarChar, 0, szIsEnterAccount);
                pList.addParameter("@pBillNum", SqlDbType.VarChar, 0, BillNum);
                pList.addParameter("@pBillType", SqlDbType.VarChar, 0, BillType);
                pList.addParameter("@pBillCode", SqlDbType.VarChar, 0, BillCode ?? "");
                pList.addParameter("@pIsBeginDeposit", SqlDbType.Int, 0, isBeginDeposit);
                // The three parts must run in this order: the bank variables are declared before
                // the insert uses them, and @ID exists before the bill exec reads it. A ReturnCode
                // of zero or below throws.
                rc = DataSource.Query(szPayBankSql + szSql + szBillSql, pList, dtpreBusinessID);

                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the data layer, is raised again as a new plain
                // Exception that keeps only the message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 冲销 2007-06-01
        /// </summary>
        public void Cancel(string RowID, string OpType, string UserID)
        {
            // Passes the detail row ID, the operation type (at most 2 characters) and the user to
            // Charge_Calc_ChargeDepositCancel.
            ParameterList pList = new ParameterList();
            pList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
            pList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            ReturnCode rc = DataSource.RunProc("Charge_Calc_ChargeDepositCancel", pList);
            // Only negative codes are errors here; zero is accepted. Code -2 means the entry is
            // already handed over, -3 already written off, -4 later operations exist, and -5 the
            // matching deposit has later carry-forward, refund or transfer entries. Any other
            // negative code throws with the procedure's summary.
            if (rc.Code < 0)
            {
                if (rc.Code == -2)
                {
                    throw new Exception("已交账无法冲销！");
                }
                else
                    if (rc.Code == -3)
                {
                    throw new Exception("已核销无法冲销！");
                }
                else
                    if (rc.Code == -4)
                {
                    throw new Exception("这笔业务存在后续操作，无法冲销！");
                }
                else
                    if (rc.Code == -5)
                    {
                        throw new Exception("此业务对应的预收款业务后有预收款结转、预收款退款、预收款转出，必须先冲销对应的预收款后面的操作！");
                    }
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 修改交易 2007-06-01
        /// </summary>
        public void UpdateBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode)
        {
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // Subject 302002 is handled as a refund: the caller passes a positive amount and it is
            // negated. A refund of 100 is therefore applied as -100.
            if (SubjectCode.Equals("302002"))
            {
                OccurBalance = OccurBalance * -1;
            }
            try
            {
                // Adds a movement to the existing master row @pRowID. Customer, house, charge item
                // and the before balance are read from that master row and not from the caller.
                // The daily closing day uses the same hour rule as AddBalance, but the operator
                // date is converted to datetime before a day is added.
                string szSql = @"--前余额
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),@pOperatorDate,120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,@pOperatorDate)),120) 
end 
declare @BeforeBalance decimal(9,2)
declare @CustomerID bigint
declare @HouseID bigint
declare @ChargeID int ,@BusinessID bigint 
select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
";
                if (SubjectCode.Equals("302002"))  //如果是退款的则需要判断退款是否大于余额
                {
                    // The guard compares Balance plus the negated amount with 0. For example, a
                    // balance of 80 and a refund of 100 gives -20, so RETURN stops the batch
                    // before the update and nothing is changed. A refund equal to the balance is
                    // allowed and leaves 0.
                    szSql += @"IF EXISTS(SELECT 1 FROM Wygl_Charge_ChargeDeposit WHERE ID = @pRowID AND Balance+@pOccurBalance<0)
BEGIN
    RETURN
END
";
                }
                // The balance is read before and after the update so the detail row records both.
                // Unlike AddBalance, the recomputed AddSum and SubtractSum count all non-canceled
                // detail rows of the master regardless of IsEnterAccount.
                szSql += @"--更新
update Wygl_Charge_ChargeDeposit set Balance = Balance + @pOccurBalance where ID =@pRowID
--后余额
declare @AfterBalance decimal(9,2)
select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,Remark,BillNum,BillType,BillCode)
values (@CustomerID, @ChargeID, @pSubjectCode, @pSquareTypeID,@pOperatorDate, @BeforeBalance, @pOccurBalance, @AfterBalance, @pUserID,@pRowID,@DailyClosingDay,@pRemark, @pBillNum, @pBillType, @pBillCode)
 select @BusinessID = SCOPE_IDENTITY() 
declare @AddSum decimal(9,2)
declare @SubtractSum decimal(9,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = @pRowID
";
                // A refund stamps SubtractDate on the master row; any other subject stamps
                // AddDate.
                if (SubjectCode.Equals("302002"))
                {
                    szSql += "update Wygl_Charge_ChargeDeposit set SubtractDate = @pOperatorDate where ID = @pRowID\r\n";
                }
                else
                {
                    szSql += "update Wygl_Charge_ChargeDeposit set AddDate = @pOperatorDate where ID = @pRowID\r\n";
                }


                // The final select returns the new detail ID first, because the C# code reads
                // column 0 as the business ID for the bill.
                szSql = szSql + "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
                DataTable dtpreBusinessID = new DataTable();
                string szBusinessID = "0";
                string ChargeItemID = "0";
                string HouseID = "0";

                pList.addParameter("@pRowID", SqlDbType.BigInt, 0, RowID);
                pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
                pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
                pList.addParameter("@pOperatorDate", SqlDbType.VarChar, 0, OperatorDate ?? "");
                pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
                pList.addParameter("@pRemark", SqlDbType.VarChar, 0, Remark ?? "");
                pList.addParameter("@pBillNum", SqlDbType.VarChar, 0, BillNum ?? "");
                pList.addParameter("@pBillType", SqlDbType.VarChar, 0, BillType ?? "");
                pList.addParameter("@pBillCode", SqlDbType.VarChar, 0, BillCode ?? "");
                rc = DataSource.Query(szSql, pList, dtpreBusinessID);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                // When the refund guard returns early there is no result row, so the refund is
                // rejected with an error before any bill is added.
                if (SubjectCode.Equals("302002") && (dtpreBusinessID == null || dtpreBusinessID.Rows.Count == 0))
                {
                    throw new Exception("退款金额大于余额！");
                }
                if (dtpreBusinessID != null && dtpreBusinessID.Rows.Count > 0)
                {
                    // Takes the master row's customer, charge item and house from the batch result
                    // so the bill is recorded against the account actually changed. This step
                    // overwrites the instance's CustomerID field.
                    szBusinessID = dtpreBusinessID.Rows[0][0].ToString();
                    CustomerID = dtpreBusinessID.Rows[0]["CustomerID"].ToString();
                    ChargeItemID = dtpreBusinessID.Rows[0]["ChargeID"].ToString();
                    HouseID = dtpreBusinessID.Rows[0]["HouseID"].ToString();
                }
                // As in AddBalance, bill usage needs both BillType and BillNum. Here it runs as a
                // separate procedure call after the balance batch has returned. The content uses
                // the master's charge item, and the procedure's ChargeID is passed as 0.
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    string ChargeInfo = string.Empty;
                    DataTable dtsubject = new DataTable();
                    ParameterList subjectList = new ParameterList();
                    subjectList.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                    DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = @SubjectCode", subjectList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + dtsubject.Rows[0][0].ToString();
                    }
                    dtsubject = new DataTable();
                    ParameterList chargeList = new ParameterList();
                    chargeList.addParameter("@ChargeID", SqlDbType.VarChar, 0, ChargeItemID);
                    DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = @ChargeID", chargeList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + "[" + dtsubject.Rows[0][0].ToString() + "]";
                    }
                    // A fresh parameter list is needed because the procedure's parameter names
                    // differ from those of the batch.
                    pList = new ParameterList();
                    pList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    pList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    pList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                    pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                    pList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                    pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                    pList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                    pList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                    pList.addParameter("@Price", SqlDbType.Decimal, 0, OccurBalance);
                    pList.addParameter("@BillFund", SqlDbType.Decimal, 0, OccurBalance);
                    pList.addParameter("@Content", SqlDbType.VarChar, 200, ChargeInfo);
                    pList.addParameter("@Remark", SqlDbType.VarChar, 200, "");
                    pList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                    // An empty OperatorDate is passed as empty. Any other value is cut to its
                    // first 10 characters, so a yyyy-MM-dd HH:mm value becomes its date part. A
                    // non-empty value shorter than 10 characters throws
                    // ArgumentOutOfRangeException, and a null one throws NullReferenceException.
                    pList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate == "" ? "" : OperatorDate.Substring(0, 10));
                    pList.addParameter("@TableName", SqlDbType.VarChar, 50, "Wygl_Charge_ChargeDepositDetail");
                    pList.addParameter("@BusinessID", SqlDbType.Int, 0, szBusinessID);
                    // Unlike the batch check, only a negative code counts as failure here.
                    rc = DataSource.RunProc("Charge_Bill_AddUsedDetail", pList);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 修改交易----预收款客户转移使用 2009-06-02
        /// </summary>
        public void UpdateBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode,string PayBankNo,long customerID,int isCharge)
        {
            // Same flow as the other UpdateBalance. It also writes PayBankNo and IsCharge, and
            // records a second customer in the detail row's PurveyCompanyID.
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302002"))
            {
                OccurBalance = OccurBalance * -1;
            }
            try
            {
                // @CustomerID2 starts as the master row's customer, so PurveyCompanyID equals the
                // account owner unless customerID overrides it.
                string szSql = @"--前余额
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) 
begin 
     set @DailyClosingHour = 24 
end 
if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) 
begin 
     set @DailyClosingDay = convert(varchar(10),@pOperatorDate,120) 
end 
else 
begin 
     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,@pOperatorDate)),120) 
end 
declare @BeforeBalance decimal(9,2)
declare @CustomerID bigint
declare @CustomerID2 bigint
declare @HouseID bigint
declare @ChargeID int ,@BusinessID bigint 
select @HouseID = HouseID,@CustomerID = CustomerID,@CustomerID2=CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID" + "\r\n";
                // A positive customerID replaces @CustomerID2. Zero or a negative value keeps the
                // master's customer.
                if (customerID > 0)
                {
                    szSql += " select @CustomerID2 = " + customerID;
                }
                if (SubjectCode.Equals("302002"))  //如果是退款的则需要判断退款是否大于余额
                {
                    szSql += @"IF EXISTS(SELECT 1 FROM Wygl_Charge_ChargeDeposit WHERE ID = @pRowID AND Balance+@pOccurBalance<0)
BEGIN
    RETURN
END
";
                }
                // The detail insert writes @CustomerID2 into PurveyCompanyID. The sums and date
                // stamps that follow behave as in the other overload.
                szSql += @"--更新
update Wygl_Charge_ChargeDeposit set Balance = Balance + @pOccurBalance where ID =@pRowID
--后余额
declare @AfterBalance decimal(9,2)
select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,Remark,BillNum,BillType,BillCode,PayBankNo,IsCharge,PurveyCompanyID)
values (@CustomerID, @ChargeID, @pSubjectCode, @pSquareTypeID,@pOperatorDate, @BeforeBalance, @pOccurBalance, @AfterBalance, @pUserID,@pRowID,@DailyClosingDay,@pRemark, @pBillNum, @pBillType, @pBillCode,@pPayBankNo, @pIsCharge,@CustomerID2)
 select @BusinessID = SCOPE_IDENTITY() 
declare @AddSum decimal(9,2)
declare @SubtractSum decimal(9,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = @pRowID
";
                if (SubjectCode.Equals("302002"))
                {
                    szSql += "update Wygl_Charge_ChargeDeposit set SubtractDate = @pOperatorDate where ID = @pRowID\r\n";
                }
                else
                {
                    szSql += "update Wygl_Charge_ChargeDeposit set AddDate = @pOperatorDate where ID = @pRowID\r\n";
                }


                szSql = szSql + "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
                DataTable dtpreBusinessID = new DataTable();
                string szBusinessID = "0";
                string ChargeItemID = "0";
                string HouseID = "0";

                pList.addParameter("@pRowID", SqlDbType.BigInt, 0, RowID);
                pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
                pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
                pList.addParameter("@pOperatorDate", SqlDbType.VarChar, 0, OperatorDate ?? "");
                pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
                pList.addParameter("@pRemark", SqlDbType.VarChar, 0, Remark ?? "");
                pList.addParameter("@pBillNum", SqlDbType.VarChar, 0, BillNum ?? "");
                pList.addParameter("@pBillType", SqlDbType.VarChar, 0, BillType ?? "");
                pList.addParameter("@pBillCode", SqlDbType.VarChar, 0, BillCode ?? "");
                pList.addParameter("@pPayBankNo", SqlDbType.VarChar, 0, PayBankNo ?? "");
                // isCharge is an int and is passed through CNullToInt before binding.
                pList.addParameter("@pIsCharge", SqlDbType.Int, 0, PublicFuction.CNullToInt(isCharge));
                rc = DataSource.Query(szSql, pList, dtpreBusinessID);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (SubjectCode.Equals("302002") && (dtpreBusinessID == null || dtpreBusinessID.Rows.Count == 0))
                {
                    throw new Exception("退款金额大于余额！");
                }
                if (dtpreBusinessID != null && dtpreBusinessID.Rows.Count > 0)
                {
                    szBusinessID = dtpreBusinessID.Rows[0][0].ToString();
                    // Overwrites the instance's CustomerID with the master row's customer, as the
                    // other overload does.
                    CustomerID = dtpreBusinessID.Rows[0]["CustomerID"].ToString();
                    ChargeItemID = dtpreBusinessID.Rows[0]["ChargeID"].ToString();
                    HouseID = dtpreBusinessID.Rows[0]["HouseID"].ToString();
                }
                // Bill usage follows the same rules as the other overload: both fields are
                // required, the procedure runs after the batch, and a non-empty date is cut to 10
                // characters.
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    string ChargeInfo = string.Empty;
                    DataTable dtsubject = new DataTable();
                    ParameterList subjectList = new ParameterList();
                    subjectList.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                    DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = @SubjectCode", subjectList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + dtsubject.Rows[0][0].ToString();
                    }
                    dtsubject = new DataTable();
                    ParameterList chargeList = new ParameterList();
                    chargeList.addParameter("@ChargeID", SqlDbType.VarChar, 0, ChargeItemID);
                    DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = @ChargeID", chargeList, dtsubject);
                    if (dtsubject.Rows.Count > 0)
                    {
                        ChargeInfo = ChargeInfo + "[" + dtsubject.Rows[0][0].ToString() + "]";
                    }
                    pList = new ParameterList();
                    pList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    pList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    pList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                    pList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                    pList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                    pList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                    pList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                    pList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                    pList.addParameter("@Price", SqlDbType.Decimal, 0, OccurBalance);
                    pList.addParameter("@BillFund", SqlDbType.Decimal, 0, OccurBalance);
                    pList.addParameter("@Content", SqlDbType.VarChar, 200, ChargeInfo);
                    pList.addParameter("@Remark", SqlDbType.VarChar, 200, "");
                    pList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                    pList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate == "" ? "" : OperatorDate.Substring(0, 10));
                    pList.addParameter("@TableName", SqlDbType.VarChar, 50, "Wygl_Charge_ChargeDepositDetail");
                    pList.addParameter("@BusinessID", SqlDbType.Int, 0, szBusinessID);
                    rc = DataSource.RunProc("Charge_Bill_AddUsedDetail", pList);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 结转预收款账
        /// </summary>
        /// <param name="RowID">ChargeDeposit表主键</param>
        /// <param name="SquareTypeID">计算方式 日结、月结</param>
        /// <param name="SubjectCode">科目</param>
        /// <param name="OccurBalance">发生额</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="UserID">用戶ID</param>
        public void ToPreBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID,  string UserID)
        {
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // Subject 302005 is negated, so the deposit account is reduced by the amount. Any
            // other subject adds the amount as given. No check against the balance is made here.
            if (SubjectCode.Equals("302005"))//将保证金转为预收款
            {
                OccurBalance = OccurBalance * -1;
            }
            
            // Dates come from the server clock: the detail row's OperatorDate is today's date and
            // DailyClosingDay follows the closing-hour rule applied to the current time. There is
            // no bill and no remark on this path.
            string szSql = @"--前余额
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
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
declare @BeforeBalance decimal(9,2)
declare @CustomerID bigint
declare @HouseID bigint
declare @ChargeID int ,@BusinessID bigint 
select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
--更新
update Wygl_Charge_ChargeDeposit set Balance = Balance + @pOccurBalance where ID =@pRowID
--后余额
declare @AfterBalance decimal(9,2)
select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)
values (@CustomerID, @ChargeID, @pSubjectCode, @pSquareTypeID,convert(varchar(10),getdate(),120), @BeforeBalance, @pOccurBalance, @AfterBalance, @pUserID,@pRowID,@DailyClosingDay,@HouseID)
 select @BusinessID = SCOPE_IDENTITY() 
declare @AddSum decimal(9,2)
declare @SubtractSum decimal(9,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = @pRowID
";
            if (SubjectCode.Equals("302005"))
            {
                // A 302005 transfer stamps SubtractDate on the master row; any other subject
                // stamps AddDate, both with the current server time.
                szSql += "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = @pRowID\r\n";
            }
            else
            {
                szSql += "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = @pRowID\r\n";
            }


            szSql = szSql + "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            DataTable dt = new DataTable();
            string szBusinessID = "0";
            string szChargeID = "0";
            string HouseID = "0";
            pList.addParameter("@pRowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
            pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
            pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
            pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
            rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            // Takes the new detail ID, customer and house from the result. The customer overwrites
            // the instance field, and both values feed the prepayment posting.
            if (dt != null && dt.Rows.Count > 0)
            {
                szBusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                szChargeID = dt.Rows[0]["ChargeID"].ToString();
                HouseID = dt.Rows[0]["HouseID"].ToString();
            }
            ChargePrePaymentSingle preSingle = new ChargePrePaymentSingle();
            // The prepayment posting gets the opposite sign, under subject 301020, for the
            // caller's ChargeItemID, with the new detail ID as its business link. For example, 300
            // under 302005 applies -300 to the deposit and +300 to the prepayment.
            szSql = preSingle.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID, OccurBalance * -1, "0", UserID, true, "", "", szBusinessID);
            dt = new DataTable();                 
            // Runs as a second, separate query after the deposit batch has returned.
            rc = DataSource.Query(szSql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
        }
        /// <summary>
        /// 结转预收款账（使用票据）
        /// </summary>
        public void ToPreBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID, string BillType, string BillNum, string BillCode, string Remark, string UserID)
        {
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // The date is taken from the client clock, while the deposit batch dates its rows with
            // the server clock.
            string szOperatorDate = DateTime.Now.ToString("yyyy-MM-dd"); 
            if (SubjectCode.Equals("302005"))//将保证金转为预收款
            {
                OccurBalance = OccurBalance * -1;
            }

            string szSql = @"--前余额
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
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
declare @BeforeBalance decimal(9,2)
declare @CustomerID bigint
declare @HouseID bigint
declare @ChargeID int ,@BusinessID bigint 
select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
--更新
update Wygl_Charge_ChargeDeposit set Balance = Balance + @pOccurBalance where ID =@pRowID
--后余额
declare @AfterBalance decimal(9,2)
select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)
values (@CustomerID, @ChargeID, @pSubjectCode, @pSquareTypeID,convert(varchar(10),getdate(),120), @BeforeBalance, @pOccurBalance, @AfterBalance, @pUserID,@pRowID,@DailyClosingDay,@HouseID)
 select @BusinessID = SCOPE_IDENTITY() 
declare @AddSum decimal(9,2)
declare @SubtractSum decimal(9,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = @pRowID
";
            if (SubjectCode.Equals("302005"))
            {
                szSql += "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = @pRowID\r\n";
            }
            else
            {
                szSql += "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = @pRowID\r\n";
            }


            szSql = szSql + "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            DataTable dt = new DataTable();
            string szBusinessID = "0";
            string szChargeID = "0";
            string HouseID = "0";
            pList.addParameter("@pRowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
            pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
            pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
            pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
            rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                szBusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                szChargeID = dt.Rows[0]["ChargeID"].ToString();
                HouseID = dt.Rows[0]["HouseID"].ToString();
            }
            ChargePrePaymentSingle preSingle = new ChargePrePaymentSingle();
            // Same deposit batch as the plain overload. Here the prepayment SQL also receives the
            // bill fields, the remark, the client date and the bill code.
            szSql = preSingle.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID, OccurBalance*-1, "0", UserID, true,BillType,BillNum, szBusinessID, Remark, szOperatorDate, BillCode);
            dt = new DataTable();
            string szBillsql = "";
            ParameterList billList = null;
            // Bill usage is appended only when both BillType and BillNum are non-empty. It is
            // posted against the prepayment side with the prepayment amount, which is the negated
            // OccurBalance: 300 under 302005 gives a bill amount of 300.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {
                decimal preAmount = OccurBalance * -1;
                szBillsql = " exec Charge_Bill_AddUsedDetail @BillType=@pBillType,@BillNum=@pBillNum,@BillCode=@pBillCode,@CustomerID=@pCustomerID,@HouseID=@pHouseID"
                        + ",@ChargeItemID=@pChargeItemID,@ChargeID=0,@SubjectCode=@pSubjectCode,@Amount=1,@Price=@pPreAmount"
                        + ",@BillFund=@pPreAmount,@Content='',@TotalRemark=@pRemark,@UserID=@pUserID,@OperatorDate=@pOperatorDate";
                // The exec links the bill to Wygl_Charge_PrePaymentDetail through @preBusinessID.
                // This method does not declare that variable, so the text returned by
                // GetPrePaymentSql has to declare it for the combined batch to run.
                szBillsql += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
                billList = new ParameterList();
                billList.addParameter("@pBillType", SqlDbType.VarChar, 0, BillType);
                billList.addParameter("@pBillNum", SqlDbType.VarChar, 0, BillNum);
                billList.addParameter("@pBillCode", SqlDbType.VarChar, 0, BillCode ?? "");
                billList.addParameter("@pCustomerID", SqlDbType.BigInt, 0, CustomerID);
                billList.addParameter("@pHouseID", SqlDbType.BigInt, 0, HouseID);
                billList.addParameter("@pChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                billList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                billList.addParameter("@pPreAmount", SqlDbType.Decimal, 0, preAmount);
                billList.addParameter("@pRemark", SqlDbType.VarChar, 0, Remark ?? "");
                billList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
                billList.addParameter("@pOperatorDate", SqlDbType.VarChar, 0, szOperatorDate);
            }
            // The prepayment SQL and the bill exec go out as one batch. billList stays null when
            // there is no bill, so the prepayment SQL runs without bound parameters.
            rc = DataSource.Query(szSql + szBillsql, billList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 业务单票据使用 2007-06-01
        /// </summary>
        public void OpBill(string OpType, string BusinessID, string TableName)
        {
            ParameterList pList = new ParameterList();
          
            // Passes the operation type as a SmallInt together with the business record's ID and
            // table name to Charge_Bill_Operate. Only a negative return code throws.
            pList.addParameter("@OpType", SqlDbType.SmallInt, 0, OpType);
            pList.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            pList.addParameter("@TableName", SqlDbType.VarChar, 50, TableName);
            ReturnCode rc = DataSource.RunProc("Charge_Bill_Operate", pList);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 临时转预收款
        /// </summary>
        /// <param name="RowID">ChargeDeposit表主键</param>
        /// <param name="SquareTypeID">计算方式 日结、月结</param>
        /// <param name="SubjectCode">科目</param>
        /// <param name="OccurBalance">发生额</param>
        /// <param name="ChargeItemID">收费项目</param>
        /// <param name="ChargeStandardID">收费标准ID</param>
        /// <param name="ShouldChargeDate">应收日期</param>
        /// <param name="CalcStartDate">计算开始日</param>
        /// <param name="CalcEndDate">计算结束日</param>
        /// <param name="Price">单价</param>
        /// <param name="BillType">单据大类</param>
        /// <param name="BillNum">单据号</param>
        /// <param name="BillCode">票据代码</param>
        /// <param name="Remark">备注</param>
        /// <param name="UserID">用戶ID</param>
        public void ToTempBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID, string ChargeStandardID, string ShouldChargeDate, string CalcStartDate, string CalcEndDate, string Price, string BillType, string BillNum, string BillCode, string Remark, string UserID)
        {
            ParameterList pList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // Subject 302006 is negated, so the deposit account is reduced. Any other subject adds
            // the amount as given.
            if (SubjectCode.Equals("302006"))  //将已结转预收款转为临时交费收款
            {
                OccurBalance = OccurBalance * -1;
            }
            // Same batch as ToPreBalance: server dates, before and after balances around the
            // update, recomputed sums, and the new detail ID returned first.
            string szSql = @"--前余额
declare @DailyClosingHour int --日结时间 
declare @DailyClosingDay varchar(10) --日结日期 
select @DailyClosingHour = ParamValue from System_ParamValue where ParamTypeID='10000000' and paramValueID = '91' 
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
declare @BeforeBalance decimal(9,2)
declare @CustomerID bigint
declare @HouseID bigint
declare @ChargeID int ,@BusinessID bigint 
select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
--更新
update Wygl_Charge_ChargeDeposit set Balance = Balance + @pOccurBalance where ID =@pRowID
--后余额
declare @AfterBalance decimal(9,2)
select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit where ID = @pRowID
insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)
values (@CustomerID, @ChargeID, @pSubjectCode, @pSquareTypeID,convert(varchar(10),getdate(),120), @BeforeBalance, @pOccurBalance, @AfterBalance, @pUserID,@pRowID,@DailyClosingDay,@HouseID)
 select @BusinessID = SCOPE_IDENTITY() 
declare @AddSum decimal(9,2)
declare @SubtractSum decimal(9,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail where MainID = @pRowID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1
update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = @pRowID
";
            if (SubjectCode.Equals("302005"))
            {
                szSql += "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = @pRowID\r\n";
            }
            else
            {
                szSql += "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = @pRowID\r\n";
            }


            szSql = szSql + "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            DataTable dt = new DataTable();
            string szBusinessID = "0";
            string szChargeID = "0";
            string HouseID = "0";
            pList.addParameter("@pRowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@pOccurBalance", SqlDbType.Decimal, 0, OccurBalance);
            pList.addParameter("@pSubjectCode", SqlDbType.VarChar, 0, SubjectCode);
            pList.addParameter("@pSquareTypeID", SqlDbType.VarChar, 0, SquareTypeID ?? "");
            pList.addParameter("@pUserID", SqlDbType.Int, 0, UserID);
            rc = DataSource.Query(szSql, pList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            // Takes the new detail ID, customer and house from the result. The customer overwrites
            // the instance field.
            if (dt != null && dt.Rows.Count > 0)
            {
                szBusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                szChargeID = dt.Rows[0]["ChargeID"].ToString();
                HouseID = dt.Rows[0]["HouseID"].ToString();
            }
            ChargePrePaymentSingle preSingle = new ChargePrePaymentSingle();
            // Posts the opposite amount under subject 301020 for the caller's ChargeItemID, in a
            // second query linked to the new detail ID. ChargeStandardID, the three dates, Price,
            // the bill fields and Remark are not passed on.
            szSql = preSingle.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID, OccurBalance * -1, "0", UserID, true, "", "", szBusinessID);
            dt = new DataTable();
            rc = DataSource.Query(szSql, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 付款业務
        /// </summary>
        /// <returns>返回单据ID 用作单据打印参数</returns>
        public long ChargeDepositReturned(long RowID, string OccurBalance,string OperatorDate,int IsTempCharge)
        {
            long RID = 0;
            ParameterList pList = new ParameterList();
            // Sends the master row ID, the amount converted by CNullToDec, the operator date, the
            // temporary-charge flag and the current SystemUsers.UserID to
            // Charge_Charge_ChargeDepositReturned.
            pList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            pList.addParameter("@OccurBalance", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(OccurBalance));
            pList.addParameter("@OperatorDate", SqlDbType.VarChar, 0, OperatorDate);
            pList.addParameter("@IsTempCharge",SqlDbType.Int,0,IsTempCharge);
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_Charge_ChargeDepositReturned", pList, dt);
            if (dt.Rows.Count > 0)
            {
                // Returns the first column of the procedure's first result row as the bill ID for
                // printing. It returns 0 when the procedure yields no rows.
                RID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return RID;
        }

        /// <summary>
        /// 根据Wygl_Charge_ChargeDeposit表的主键ID获取预收款账总余额
        /// </summary>
        /// <param name="DepositRowID">Wygl_Charge_ChargeDeposit表的主键ID</param>
        /// <returns>预收款账总余额</returns>
        public decimal GetTotalDepositByID(long DepositRowID) 
        {
            // Reads the Balance of a single master row and returns 0 when no row has that ID.
            string querySql = "select Balance from Wygl_Charge_ChargeDeposit  with (nolock) where ID="+DepositRowID;
            DataTable dt = new DataTable();
            DataSource.Query(querySql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToDec(dt.Rows[0]["Balance"]);
            }
            else
            {
                return 0;
            }
        }
    }
}
