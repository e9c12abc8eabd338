/*
 * Manages the life cycle of issued bills stored in Bill_BillUsed and their lines in
 * Bill_BillUsedDetail. It covers filling in a blank bill, resetting it, voiding it, verifying and
 * unverifying in batches, reversing through a stored procedure and changing the payer, plus
 * several read queries. Each call builds SQL text or names a stored procedure, binds values in a
 * ParameterList and hands both to DataSource; a negative ReturnCode.Code is turned into an
 * exception carrying Summary or a fixed message. Bills are linked to charge records along
 * Bill_BillUsed → Bill_BillUsedDetail → Bill_BillDetailBusiness, whose TableName and BusinessID
 * pick a row in one of four business tables. Voiding, payer change, unverifying and hanging first
 * call IsBusinessClosed and refuse when it returns true. Comma-separated ID lists pass CheckIdList
 * before they become part of SQL text.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
namespace WyglClass.Charge
{
    /// <summary>
    /// The class holds no fields, and methods create their own ParameterList and DataTable, so
    /// calls share only database state and one instance can serve repeated calls.
    /// </summary>
    public class BillUse
    {
        public BillUse()
        {
        }
        #region 使用票据
        /// <summary>
        /// 确认使用票据
        /// </summary>
        /// <param name="itemInfo">相关的票据明细</param>
        public void DoUse(
            string UsedDate, string BillTitle, string TotalBalance,
            string Remark, string itemInfo, string DealuserID, string RowID)
        {
            // The statement ends with a line break because a detail insert for each line is
            // appended to the same string below. The header update and all line inserts therefore
            // reach the database as one batch in one Execute call. IsUsed becomes 1 and OpDate
            // takes the server time.
            string sql = "update Bill_BillUsed set BillTitle = @BillTitle, UsedDate = @UsedDate, BillFund = @BillFund"
                + ", Remark = @Remark, IsUsed = 1"
                + ", DealUserID = @DealUserID, OpDate = getDate()"
                + " where ID = @RowID\r\n";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BillTitle", System.Data.SqlDbType.VarChar, 4000, BillTitle);
            paramList.addParameter("@UsedDate", System.Data.SqlDbType.VarChar, 100, UsedDate);
            paramList.addParameter("@BillFund", System.Data.SqlDbType.VarChar, 100, TotalBalance);
            paramList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, Remark);
            paramList.addParameter("@DealUserID", System.Data.SqlDbType.Int, 0, DealuserID);
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            // index gives every detail line its own parameter names, because one batch cannot bind
            // @Content to several values. Example: two lines produce @Content0 to @DetailFund0 and
            // @Content1 to @DetailFund1.
            int index = 0;
            // itemInfo holds lines separated by '§', each with fields separated by '￡' in the
            // order content, amount, price, fund. Example: "Water￡2￡5￡10§Power￡1￡3￡3" yields two
            // inserts. A line with fewer than four fields makes the indexing below throw before
            // anything is sent, and an empty itemInfo still splits into one empty line, which
            // fails the same way.
            foreach (string item in itemInfo.Split('§'))
            {
                string[] info = item.Split('￡');
                // Every insert reuses @RowID, so the new lines attach to the bill updated at the
                // top of the batch. Existing detail rows of the bill are left in place; DoReUse is
                // the method that deletes them.
                sql += "insert into Bill_BillUsedDetail (BillUsedID, Content, Amount, Price, BillFund) values (@RowID, @Content"
                    + index + ", @Amount" + index + ", @Price" + index + ", @DetailFund" + index + ")\r\n";
                paramList.addParameter("@Content" + index, System.Data.SqlDbType.VarChar, 4000, info[0]);
                paramList.addParameter("@Amount" + index, System.Data.SqlDbType.VarChar, 100, info[1]);
                paramList.addParameter("@Price" + index, System.Data.SqlDbType.VarChar, 100, info[2]);
                paramList.addParameter("@DetailFund" + index, System.Data.SqlDbType.VarChar, 100, info[3]);
                index++;
            }

            // Nothing is written until this single call; a negative code is raised with the data
            // layer's Summary text.
            ReturnCode code = DataSource.Execute(sql, paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }
        /// <summary>
        /// Returns a bill to the blank state. Header fields, customer, houses, payer-change, void,
        /// day-closing and verification flags are cleared, IsUsed is set to 0, and the same batch
        /// deletes the detail lines that point at the row. IsBusinessClosed is not consulted here,
        /// unlike in DoDestroy.
        /// </summary>
        public void DoReUse(string RowID)
        {
            // The update and the delete share the one @RowID parameter and are separated by a
            // semicolon, so both run in one Execute call.
            string sql = "update Bill_BillUsed set BillTitle = '', UsedDate = NULL, BillFund = 0, CheckUserID = NULL, CheckDate = NULL,"
                + "OpDate = NULL, DealUserID = NULL, Remark = '', CustomerID = NULL, HouseList = '',"
                + "IsChange = 0,ChangeDate=null,ChangeUserID=null,"    //换收费对象
                + "IsDestroy = 0,IsDayClosing=0,"    //是否作废
                + "DestroyDate = NULL, IsUsed = 0,"
                + "IsCheck=0"
                + " Where ID = @RowID;delete from Bill_BillUsedDetail where BillUsedID = @RowID\r\n";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            ReturnCode code = DataSource.Execute(sql, paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }
        /// <summary>
        /// Only RowID and CheckUserID are used; the bill fields are ignored. Verification goes
        /// through CheckBill's stored procedure with an empty account-book list, voucher number and
        /// check date, and RowID is bound there as BigInt.
        /// </summary>
        public void DoCheck(string UsedDate, string BillTitle, string TotalBalance, string Remark
            , string itemInfo, string CheckUserID, string RowID)
        {
            CheckBill(RowID, string.Empty, CheckUserID, "", "");
        }
        /// <summary>
        /// Voids a bill. It refuses with the closed-accounts message when IsBusinessClosed finds a
        /// closed linked business row. Otherwise it sets IsDestroy to 1 and IsUsed to 0, stamps the
        /// destroy date and user, and overwrites Remark. Detail lines stay in place, and of the
        /// parameters only Remark, DestroyUserID and RowID are used.
        /// </summary>
        public void DoDestroy(string UsedDate, string BillTitle, string TotalBalance, string Remark
            , string itemInfo, string DestroyUserID, string RowID)
        {
            // The check is a separate query that runs before the update, so it reads the state at
            // that moment. RowID passes through CheckIdList there, so a value that does not parse
            // as a long throws the ID format error.
            if (this.IsBusinessClosed(RowID))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }
            string sql = "update Bill_BillUsed set Remark = @Remark" +
                ", IsUsed = 0, IsDestroy = 1, DestroyDate = getDate(), DestroyUserID = @DestroyUserID where ID = @RowID\r\n";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, Remark);
            paramList.addParameter("@DestroyUserID", System.Data.SqlDbType.Int, 0, DestroyUserID);
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            ReturnCode code = DataSource.Execute(sql, paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }
        #endregion
        #region 批量操作
        /// <summary>
        /// 批量发票票据核销
        /// </summary>
        public void DoBatchCheck(string CheckUserID, string BillDetailID)
        {
            // Verifies every used bill of one bill-stock detail (BillDetailID) at once. The second
            // statement recounts CheckedNum after the first has run in the same batch, so the
            // count includes the rows just verified; swapping the two would store the old count.
            // Bills with IsUsed = 0, such as voided or reset ones, are skipped by the filter.
            string sql = "update Bill_BillUsed set IsUsed = 1, IsCheck = 1, CheckUserID = @CheckUserID, CheckDate = getDate() where BillDetailID = @BillDetailID and IsUsed = 1\r\n"
                + "update Bill_BillInfoDetail set CheckedNum = (select count(*) from Bill_BillUsed where BillDetailID = @BillDetailID and IsUsed = 1 and IsCheck = 1) where ID = @BillDetailID\r\n";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CheckUserID", System.Data.SqlDbType.Int, 0, CheckUserID);
            paramList.addParameter("@BillDetailID", System.Data.SqlDbType.BigInt, 0, BillDetailID);
            ReturnCode code = DataSource.Execute(sql, paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }

        /// <summary>
        /// 根据勾选核销
        /// </summary>
        public void BatchCheck(string CheckUserID, string ID)
        {
            // Verifies the ticked bills whose IDs arrive as a comma list in ID. The batch first
            // selects generated UPDATE statements for the linked payment records, then updates the
            // bills, then recounts CheckedNum. The generated statements are run one by one after
            // the batch returns.
            string sql = "";
            // CheckIdList throws unless every comma piece parses as a long, so only numeric IDs
            // reach the SQL text below. Example: "12,15" gives two pieces and two selects joined
            // by Union.
            string[] UIDArray = CheckIdList(ID).Split(new char[] { ',' });
            for (int i = 0; i < UIDArray.Length; i++)
            {
                // For each Wygl_Charge_ChargePayment row linked to bill c.id through its detail
                // lines, this select produces the text of an UPDATE that sets isCheck, CheckDate
                // and the verifying user on that payment; @CheckUserID is turned into text inside
                // the generated statement. Example: BusinessID 88 and user 7 yield 'update
                // Wygl_Charge_ChargePayment set isCheck = 1 , CheckDate = getdate() ,CheckUserID =
                // 7 from Wygl_Charge_ChargePayment where id =88'. Only payments are covered here,
                // not the other three business tables.
                sql += @"select  'update ' + a.TableName + ' set isCheck = 1 , CheckDate = getdate() ,CheckUserID = ' + convert(varchar(20), @CheckUserID) + ' from ' + a.TableName + ' where id =' + convert(varchar(20),a.BusinessID ) as ExecSql  
 from Bill_BillDetailBusiness a  
 inner join Bill_BillUsedDetail b on a.billdetailid = b.id 
 inner join Bill_BillUsed c on c.id = b.billusedid 
 where a.TableName='Wygl_Charge_ChargePayment' and  c.id = " +
        UIDArray[i] + " \n";
                // Union, unlike Union All, also removes duplicate statement text, so a payment
                // linked to several lines of the ticked bills is updated once.
                if (i != UIDArray.Length - 1)
                    sql += " Union \n";
            }

            // This comes after the selects, so it runs after them in the same batch; ID is the raw
            // list that CheckIdList accepted. Only bills already marked used are verified, and
            // IsUsed = 1 in the SET leaves them used.
            sql = sql + "update Bill_BillUsed set IsUsed = 1, IsCheck = 1, CheckUserID = @CheckUserID" +
                ", CheckDate = getDate() where ID in( " + ID + ") and IsUsed = 1\r\n";

            // Recounts CheckedNum for all Bill_BillInfoDetail rows, not only those of the ticked
            // bills. The left join with isnull writes 0 for stock details that have no verified
            // used bill. Example: a detail with 3 verified used bills gets 3, and one with none
            // gets 0.
            sql += "update Bill_BillInfoDetail set CheckedNum =  isnull(b.checkedcount,0) from Bill_BillInfoDetail a \n left join  \n " +
             " (select billdetailid,count(*) checkedcount from Bill_BillUsed where  IsUsed = 1  \n and IsCheck = 1 group by billdetailid) b on a.id = b.billdetailid \n";

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CheckUserID", System.Data.SqlDbType.Int, 0, CheckUserID);

            DataTable dt = new DataTable();
            // dt is read below for an ExecSql column, which only the Union select produces.
            ReturnCode code = DataSource.Query(sql, paramList, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Each generated statement is sent on its own without parameters, after the
                    // batch has already verified the bills.
                    DataSource.Execute(dt.Rows[i]["ExecSql"].ToString(), null);
                }
            }
        }

        /// <summary>
        /// 根据勾选反核销
        /// </summary>
        public void BatchUnCheck(string CheckUserID, string ID)
        {
            // Reverses BatchCheck for the ticked bills. The generated statements reset isCheck,
            // CheckDate and CheckUserID on linked payments, then the bills are set back to
            // unverified and CheckedNum is recounted. The CheckUserID argument is not used
            // anywhere in the method.
            string sql = "";
            string[] UIDArray = CheckIdList(ID).Split(new char[] { ',' });
            for (int i = 0; i < UIDArray.Length; i++)
            {
                // The c.IsCheck = 1 filter limits the generated updates to bills that are still
                // verified. The select sits ahead of the bill update in the batch, so it sees the
                // bills before IsCheck is cleared; placed after the update, the filter would match
                // nothing and no payment would be unverified.
                sql += @" select   'update ' + a.TableName + ' set isCheck = 0 , CheckDate = null ,CheckUserID = 0 from ' + a.TableName + ' where id =' + convert(varchar(20),a.BusinessID ) as ExecSql 
 from Bill_BillDetailBusiness a  
 inner join Bill_BillUsedDetail b on a.billdetailid = b.id 
 inner join Bill_BillUsed c on c.id = b.billusedid 
 where a.TableName='Wygl_Charge_ChargePayment'  and c.IsCheck = 1 and  c.id = " +
        UIDArray[i] + " \n";
                if (i != UIDArray.Length - 1)
                    sql += " Union \n";
            }

            // Only rows that are both used and verified change; CheckUserID goes to 0 rather than
            // NULL, and CheckDate goes to NULL.
            sql = sql + "update Bill_BillUsed set IsUsed = 1, IsCheck = 0, CheckUserID = 0 " +
                ", CheckDate = NULL  where ID in( " + ID + ") and IsUsed = 1 and IsCheck = 1 \r\n";
            // This is the same global recount as in BatchCheck, so after unverifying, CheckedNum
            // in each stock detail drops by the number of its bills that were cleared.
            sql += "update Bill_BillInfoDetail set CheckedNum = isnull(b.checkedcount,0) from Bill_BillInfoDetail a \n left join  \n " +
             " (select billdetailid,count(*) checkedcount from Bill_BillUsed where  IsUsed = 1  \n and IsCheck = 1 group by billdetailid) b on a.id = b.billdetailid \n";

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, null, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    DataSource.Execute(dt.Rows[i]["ExecSql"].ToString(), null);
                }
            }
        }

        #endregion

        #region 发票票据联查
        /// <summary>
        /// Lists used bills that have a customer (CustomerID &gt; 0), with customer, house, bill
        /// type name, a yes/no verification label and the names of the issuing and verifying users.
        /// Customers come from a derived table of sale and rent customers. It is narrowed by house
        /// when HouseID is above 0, and by the operator's houses when the session user ID is not
        /// "1". strWhere is appended after the fixed WHERE, so it must start with a connective such
        /// as " and ...". Rows are ordered by bill type, then bill number.
        /// </summary>
        public DataTable BillUsedQuery(string strWhere, int HouseID)
        {
            string sql = string.Empty;

            // A negative HouseID is treated as 0, which turns the house filter off below.
            if (HouseID < 0)
            {
                HouseID = 0;
            }

            // UserID is read from the current HTTP session, so the method needs a request context
            // whose session holds that key; a missing key makes ToString throw
            // NullReferenceException.
            sql += @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" +HttpContext.Current.Session["UserID"].ToString()+ @" 
 select b.CustomerName,d.Housename,g.ParamValueName BillTypeName,IsCheckName = case IsCheck when 0 then '否' when 1 then '是' end, 
 h.UserName DealUserName,i.UserName CheckUserName, 
 a.* from Bill_BillUsed a  with (nolock)  
 inner join Wygl_Tenement_CustomerInfo b  with (nolock) on a.CustomerID = b.ID 
 inner join (  
 		select CustomerID from Wygl_Tenement_Sales  a  with (nolock)  
      inner join CRM_HouseInfo b  with (nolock) on a.HouseID = b.ID ";
            if (HouseID > 0)
            {
                // This is added to the inner join condition, and the path test matches the chosen
                // house and everything below it. Example: a house with ancestorid '|1|5|' and id 9
                // forms '|1|5|9|', which matches HouseID 5 or 9 but not 7.
                sql += @" 	and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  
";
            }

            // Users other than ID "1" see only houses related to a house they operate. The join
            // matches when the operator's house lies below this house or this house lies below it,
            // and the WHERE keeps rows of the current user.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            { 
                sql += @" Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  
  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = @UserID 
";            
            }
            
            // The rent branch repeats the same house and operator filters for
            // Wygl_Tenement_RentMaster, so customers from either source pass. Union removes
            // repeated customer IDs, so a customer with several houses still joins each bill once.
            sql +=@" 		Union  
 		select RentCustomerID from Wygl_Tenement_RentMaster a with (nolock)  
      inner join CRM_HouseInfo b  with (nolock) on a.HouseID = b.ID ";
            if (HouseID > 0)
            {
                    sql += @" 		and (b.ancestorid + convert(varchar(20),b.id ) + '|'  like  '%|'+@HouseID+'|%' )  
";
            }
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            { 
                sql += @" Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),b.id)+'|%'  
  or b.AncestorID + convert(varchar(20),b.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = @UserID 
";            
            }
            
            // The inner join on Bill_BillInfoDetail drops bills without a stock detail, while the
            // type name and user names come from left joins and may be NULL.
            sql += @" ) c on a.CustomerID = c.CustomerID 
 inner join CRM_HouseInfo d  with (nolock) on d.ID = b.HouseID  
 inner join Bill_BillInfoDetail e  with (nolock) on a.BillDetailID = e.ID 
 left  join System_ParamValue g  with (nolock) on g.ParamTypeID = '30350005' and g.ParamValue = e.BillType 
 left  join System_Users h  with (nolock) on h.UserID = a.DealUserID 
 left  join System_Users i  with (nolock) on i.UserID = a.CheckUserID 
 where a.IsUsed = 1 and a.CustomerID > 0 
";
            // A null or empty strWhere adds nothing, leaving only the fixed filters.
            if ((strWhere != null) && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += @" Order By  e.BillType,a.BillNum ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);

            return dt;
        }
        #endregion
        /// <summary>
        /// 换收费对象
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="BillNo"></param>
        /// <param name="BillType"></param>
        public void DoChange(string RowID, string BillNo, string BillType)
        {
            // Changes the payer through the stored procedure Charge_Calc_ChangeBillNo, passing the
            // bill row, the new bill number and the type. It first refuses when the linked
            // business is closed.
            if (this.IsBusinessClosed(RowID))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }
            ReturnCode code = new ReturnCode();
            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@BillUsedID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(RowID));
                paramList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 40, BillNo);
                paramList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, BillType);

                code = DataSource.RunProc("Charge_Calc_ChangeBillNo", paramList);
                paramList.clareParameters();
                if (code.Code < 0)
                {
                    // A negative code throws an Exception with no message of its own. The catch
                    // below rewraps it, so the caller receives the default exception text rather
                    // than Summary.
                    throw new Exception();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the try block, including data-layer ones, is replaced by a
                // plain Exception with the same Message, so the original type and stack trace are
                // not passed on.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 冲销
        /// </summary>
        public void DoCancel(string RowID, string BillNum, string UserID)
        {
            //BillFlag=1 只允许选择正常的发票
            DoCancel(RowID, BillNum, UserID, "1");
        }


        /// <summary>
        /// In the four-argument form the caller chooses BillFlag, while the three-argument form
        /// fixes it to "1".
        /// </summary>
        public void DoCancel(string RowID, string BillNum, string UserID, string BillFlag)
        {
            // Passes an empty BillCode, which the five-argument overload leaves out of the
            // parameter list.
            DoCancel(RowID, BillNum, UserID, BillFlag, "");
        }


        /// <summary>
        /// Reverses the business behind a bill through Charge_Calc_CancelByBill. BillNum, RowID and
        /// BillCode are added only when non-empty, so the procedure can be addressed by bill
        /// number, by bill row or by both; BillFlag and UserID are always sent. BillNum and RowID
        /// must not be null, because their Length is read.
        /// </summary>
        public void DoCancel(string RowID, string BillNum, string UserID, string BillFlag, string BillCode)
        {
            ParameterList paramList = new ParameterList();
            if (BillNum.Length > 0)
            {
                paramList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 20, BillNum);
            }
            if (RowID.Length > 0)
            {
                paramList.addParameter("@BillUsedID", System.Data.SqlDbType.BigInt, 0, RowID);
            }
            if (!string.IsNullOrEmpty(BillCode))
            {
                paramList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 50, BillCode);
            }
            paramList.addParameter("@BillFlag", System.Data.SqlDbType.VarChar, 20, BillFlag);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            ReturnCode code = DataSource.RunProc("Charge_Calc_CancelByBill", paramList);
            // Known negative codes from the procedure map to fixed messages, while -11 and any
            // unlisted code use the procedure's Summary. Example: -3 yields the already-verified
            // message and -4 the already-closed one. Codes -8 and -14 produce the same text.
            if (code.Code < 0)
            {
                string error = "";
                if (code.Code == -565)
                {
                    error = "没有冲销启用发票的权限！";
                }
                else if (code.Code == -570)
                {
                    error = "没有冲销废弃发票的权限！";
                }
                else if (code.Code == -4)
                {
                    error = "已交账不允许冲销！";
                }
                else if (code.Code == -3)
                {
                    error = "已核销不允许冲销！";
                }
                else if (code.Code == -5)
                {
                    error = "必须先冲销其后的缴款记录才能对冲正进行冲销！";
                }
                else if (code.Code == -6)
                {
                    error = "必须先冲销销账记录才能进行挂账冲销！";
                }
                else if (code.Code == -7)
                {
                    error = "冲销的减免金额必须小于或等于对应的应收款的总减免金额！";
                }
                else if (code.Code == -8)
                {
                    error = "对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！";
                }
                else if (code.Code == -9)
                {
                    error = "冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！";
                }
                else if (code.Code == -10)
                {
                    error = "必须先冲销其对应的退款业务才能进行销账冲销！";
                }
                else if (code.Code == -11)
                {
                    error = code.Summary;
                }
                else if (code.Code == -12)
                {
                    error = "冲销此笔流水将导致预收款余额为负！";
                }
                else if (code.Code == -13)
                {
                    error = "对应业务已核销或交账！";
                }
                else if (code.Code == -14)
                {
                    error = "对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！";
                }
                else if (code.Code == -20)
                {
                    error = "该票据已产生报税单，不允许冲销！";
                }
                else if (code.Code == -24)
                {
                    error = "这笔业务存在后续操作，无法冲销！";
                }
                else if (code.Code == -101)
                {
                    error = "冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！";
                }
                else if (code.Code == -102)
                {
                    error = "必须先冲销违约金然后才能冲销本金！";
                }
                else if (code.Code == -999)
                {
                    error = "该笔业务通过移动缴款，无法冲销！";
                }
                else if (code.Code == -555)
                {
                    error = "该记录有红冲记录且已更换收费对象，不允许冲销！";
                }
                else if (code.Code == -556)
                {
                    error = "该应收款已经被拆分，不允许冲销！";
                }
                else
                {
                    error = code.Summary;
                }

                // The failure is written to the operation log with the message and RowID before
                // the exception leaves, so a refusal is recorded even if the caller swallows the
                // exception.
                SystemOperationLog log = new SystemOperationLog();
                log.add("冲销失败,失败原因:" + error + ",发票编号:" + RowID);

                throw new Exception(error);
            }
        }

        /// <summary>
        /// 是否交账
        /// </summary>
        /// <param name="RowIDArray">票据使用ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <returns></returns>
        public bool IsBusinessClosed(string RowIDArray)
        {
            // Returns true as soon as one linked business row is closed. A bill without links in
            // Bill_BillDetailBusiness gives no rows and therefore false.
            bool isClosing = false;
            DataTable dt = new DataTable();
            //判断业务是否结账
            string sql = @"select isnull(b.IsClosing, 0) + isnull(c.IsClosing,0) + isnull(d.IsClosing,0) + isnull(e.IsClosing,0) IsClosing from (
    select TableName, BusinessID from Bill_BillDetailBusiness  with (nolock) where BillDetailID in (
        select ID from Bill_BillUsedDetail  with (nolock) where BillUsedID in (" + CheckIdList(RowIDArray) + @")
    )
) a
left join Wygl_Charge_ChargePayment b  with (nolock) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID
left join Wygl_Charge_PrePaymentDetail c  with (nolock) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID
left join Wygl_Charge_ChargeDepositDetail d  with (nolock) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID
left join Card_CustomerCardDetail e  with (nolock) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID";
            // Each row is one link from a detail line of the listed bills to a business record.
            // TableName lets only one of the four left joins match; the others give NULL and count
            // as 0 through isnull, so the sum equals that record's IsClosing. Example: a payment
            // with IsClosing 1 yields 1 and makes the method return true. The ID list is spliced
            // into the text after CheckIdList accepts it.
            ReturnCode code = DataSource.Query(sql, null, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            foreach (DataRow dr in dt.Rows)
            {
                // The sum is parsed as an int, and a row counts as closed when it is above 0.
                if (int.Parse(dr["IsClosing"].ToString()) > 0)
                {
                    isClosing = true;
                    break;
                }
            }
            return isClosing;
        }

        /// <summary>
        /// 是否日结
        /// </summary>
        /// <param name="RowIDArray">票据使用ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <returns></returns>
        public bool IsBusinessDayClosed(string RowIDArray)
        {
            // Returns true unless some linked, uncanceled business record has IsDayClosing 0. A
            // system parameter read through SystemParamValue and passed through
            // PublicFuction.CNullToInt chooses between two query variants.
            int IsEnableCheckDayClosing = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10000000","76"));
            // Starts true, so a bill with no linked business rows counts as day-closed.
            bool isClosing = true;
            DataTable dt = new DataTable();
            // The list is validated once and reused by both query variants.
            RowIDArray = CheckIdList(RowIDArray);
            //判断业务是否日结
            string sql = @"select isnull(b.IsDayClosing,1) IsDayClosing1, isnull(c.IsDayClosing,1) IsDayClosing2, isnull(d.IsDayClosing,1) IsDayClosing3, isnull(e.IsDayClosing,1) IsDayClosing4 from (
    select TableName, BusinessID from Bill_BillDetailBusiness WITH(NOLOCK) where BillDetailID in (
        select ID from Bill_BillUsedDetail WITH(NOLOCK)  where BillUsedID in (" + RowIDArray + @")
    )
) a
left join Wygl_Charge_ChargePayment b WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID and b.IsCanceled = 0 and b.SubjectCode!='300140' 
left join Wygl_Charge_PrePaymentDetail c WITH(NOLOCK) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID and isnull(c.IsCanceled,0) = 0 
left join Wygl_Charge_ChargeDepositDetail d WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID and isnull(d.IsCanceled,0) = 0 
left join Card_CustomerCardDetail e WITH(NOLOCK) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID and isnull(e.IsCanceled,0) = 0 ";

            // When the parameter is 0, records whose SubjectCode is '300135' are also kept out of
            // the joins, so they count as closed and cannot make the result false.
            if (IsEnableCheckDayClosing == 0)
            {
                sql = @"select isnull(b.IsDayClosing,1) IsDayClosing1, isnull(c.IsDayClosing,1) IsDayClosing2, isnull(d.IsDayClosing,1) IsDayClosing3, isnull(e.IsDayClosing,1) IsDayClosing4 from (
    select TableName, BusinessID from Bill_BillDetailBusiness WITH(NOLOCK) where BillDetailID in (
        select ID from Bill_BillUsedDetail WITH(NOLOCK) where BillUsedID in (" + RowIDArray + @")
    )
) a
left join Wygl_Charge_ChargePayment b WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargePayment' and b.ID = a.BusinessID and b.IsCanceled = 0 and b.SubjectCode!='300140' AND b.SubjectCode <> '300135' 
left join Wygl_Charge_PrePaymentDetail c WITH(NOLOCK) on a.TableName = 'Wygl_Charge_PrePaymentDetail' and c.ID = a.BusinessID and isnull(c.IsCanceled,0) = 0 AND c.SubjectCode <> '300135' 
left join Wygl_Charge_ChargeDepositDetail d WITH(NOLOCK) on a.TableName = 'Wygl_Charge_ChargeDepositDetail' and d.ID = a.BusinessID and isnull(d.IsCanceled,0) = 0 AND d.SubjectCode <> '300135' 
left join Card_CustomerCardDetail e WITH(NOLOCK) on a.TableName = 'Card_CustomerCardDetail' and e.ID = a.BusinessID and isnull(e.IsCanceled,0) = 0 AND e.SubjectCode <> '300135' ";
            }

            // isnull(...,1) makes a join that does not match count as closed. For a given link
            // only the table named in TableName can match, and canceled records or excluded
            // subject codes also fail the join. A row therefore reports 0 only when its matching,
            // uncanceled record has IsDayClosing 0. Example: a payment with IsDayClosing 0 gives
            // 0,1,1,1, and the method returns false.
            ReturnCode code = DataSource.Query(sql, null, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    int IsDayClosing1 = int.Parse(dr["IsDayClosing1"].ToString());
                    int IsDayClosing2 = int.Parse(dr["IsDayClosing2"].ToString());
                    int IsDayClosing3 = int.Parse(dr["IsDayClosing3"].ToString());
                    int IsDayClosing4 = int.Parse(dr["IsDayClosing4"].ToString());

                    // A zero in any of the four columns means that record is not yet day-closed,
                    // and the loop stops at the first such row.
                    if (IsDayClosing1 == 0 || IsDayClosing2 == 0 || IsDayClosing3 == 0 || IsDayClosing4 == 0)
                    {
                        isClosing = false;
                        break;
                    }
                }
            }

            return isClosing;
        }

        /// <summary>
        /// 该发票是否已挂账(还有挂账记录)
        /// </summary>
        /// <param name="RowID">票据使用ID</param>
        /// <returns></returns>
        public bool IsBillHang(string RowID)
        {
            // Returns true when the bill has at least one payment record, linked through its
            // detail lines, that is not canceled and has IsEnterAccount 0. The SQL returns a
            // single row holding 1 or 0, which is compared as text.
            bool booResult = false;

            string sql = @"if exists (select 1 from Wygl_Charge_ChargePayment with (nolock) where isnull(IsCanceled,0) = 0 and IsEnterAccount = 0 and ID in (
select BusinessID from Bill_BillDetailBusiness with (nolock) where TableName = 'Wygl_Charge_ChargePayment' and BillDetailID in (select ID from Bill_BillUsedDetail  with (nolock) where BillUsedID = @RowID)))
select 1 else select 0";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paramList, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (dr[0].ToString().Equals("1"))
                {
                    booResult = true;
                }
            }

            return booResult;
        }

        /// <summary>
        /// 获取收据账本信息
        /// </summary>
        public DataTable GetBillAccountBook(string RowID, string UserID)
        {
            // Returns whatever rows Charge_Calc_GetBillAccoutBook fills into the table for this
            // bill and user; a negative code throws.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowID);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);

            DataTable dataTable = new DataTable();
            ReturnCode code = DataSource.RunProc("Charge_Calc_GetBillAccoutBook", paramList, dataTable);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }

            return dataTable;
        }

        /// <summary>
        /// 销账号(缴款))
        /// </summary>
        /// <param name="RowIDArray">票据使用ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <param name="PrecinctIDAccountBook">账本ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <param name="UserID">销账人员</param>
        public void CheckBill(string RowIDArray, string PrecinctIDAccountBook, string UserID, string VoucherNum, string CheckDate)
        {
            // Verifies through Charge_Calc_BillCheck. RowIDArray is bound as BigInt, and
            // PrecinctIDAccountBook is passed as text of up to 500 characters. Empty voucher and
            // date strings, as DoCheck sends them, go through unchanged.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowIDArray);
            paramList.addParameter("@PrecinctIDAccountBook", System.Data.SqlDbType.VarChar, 500, PrecinctIDAccountBook);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            paramList.addParameter("@VoucherNum", System.Data.SqlDbType.VarChar, 200, VoucherNum);
            paramList.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 100, CheckDate);

            ReturnCode code = DataSource.RunProc("Charge_Calc_BillCheck", paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }

        /// <summary>
        /// 销账号(缴款))
        /// </summary>
        /// <param name="RowIDArray">票据使用ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <param name="PrecinctIDAccountBook">账本ID数组，格式为：ID1,ID2,ID3,...,IDn</param>
        /// <param name="UserID">销账人员</param>
        /// <param name="SpecialRemark">特殊备注 用于其他模块调用 比如票据转移</param>
        public void CheckBill(string RowIDArray, string PrecinctIDAccountBook, string UserID, string VoucherNum, string CheckDate, string SpecialRemark)
        {
            // Calls the same procedure as the five-argument overload, plus @SpecialRemark (VarChar
            // 100). The two bodies are otherwise identical, so a change to one usually belongs in
            // both.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowIDArray);
            paramList.addParameter("@PrecinctIDAccountBook", System.Data.SqlDbType.VarChar, 500, PrecinctIDAccountBook);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            paramList.addParameter("@VoucherNum", System.Data.SqlDbType.VarChar, 200, VoucherNum);
            paramList.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 100, CheckDate);
            paramList.addParameter("@SpecialRemark", System.Data.SqlDbType.VarChar, 100, SpecialRemark);

            ReturnCode code = DataSource.RunProc("Charge_Calc_BillCheck", paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }

        /// <summary>
        /// Reverses verification through Charge_Calc_BillUnCheck after the closing check. Code -2
        /// is tested before the general negative test, so it gets its own message about existing
        /// write-off records; other negative codes use Summary.
        /// </summary>
        public void UnCheckBill(string RowIDArray, string UserID)
        {
            if (this.IsBusinessClosed(RowIDArray))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowIDArray);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);

            ReturnCode code = DataSource.RunProc("Charge_Calc_BillUnCheck", paramList);
            if (code.Code == -2)
            {
                throw new Exception("存在销账记录，不允许反销号！请冲销销账记录再来反销号！");
            }
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }

        /// <summary>
        /// Uses the same guard and binding as UnCheckBill but calls Charge_Calc_BillHang, and any
        /// negative code is raised with Summary.
        /// </summary>
        public void HangBill(string RowIDArray, string UserID)
        {
            if (this.IsBusinessClosed(RowIDArray))
            {
                throw new Exception("业务已结账！禁止票据操作！");
            }

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, RowIDArray);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);

            ReturnCode code = DataSource.RunProc("Charge_Calc_BillHang", paramList);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
        }

        /// <summary>
        /// 通过发票号获取发票金额
        /// </summary>
        public string GetBillFund(string BillNo)
        {
            // Returns "0.00" when no bill has this number, otherwise the first row's billfund as
            // text. When several bills share the number, which row comes first is not fixed,
            // because the query has no ORDER BY.
            string fund = "0.00";
            string sql = @"select billfund from bill_billused with (nolock) where billnum = @BillNum";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 40, BillNo);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paramList, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                fund = dt.Rows[0][0].ToString();
            }

            return fund;
        }

        /// <summary>
        /// Narrows the match to number and type, with the same "0.00" default and first-row rule.
        /// </summary>
        public string GetBillFund(string BillNo, string BillType)
        {
            string fund = "0.00";
            string sql = @"select billfund from bill_billused with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 40, BillNo);
            paramList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, BillType);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paramList, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                fund = dt.Rows[0][0].ToString();
            }

            return fund;
        }

        /// <summary>
        /// Narrows further by BillCode, with the same default and first-row rule.
        /// </summary>
        public string GetBillFund(string BillNo, string BillType, string BillCode)
        {
            string fund = "0.00";
            string sql = @"select billfund from bill_billused with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType AND BillCode = @BillCode";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 40, BillNo);
            paramList.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, BillType);
            paramList.addParameter("@BillCode", System.Data.SqlDbType.VarChar, 50, BillCode);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(sql, paramList, dt);
            if (code.Code < 0)
            {
                throw new Exception(code.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                fund = dt.Rows[0][0].ToString();
            }

            return fund;
        }

        /// <summary>
        /// 获取缴纳方式列表 组装返回给前台
        /// </summary>
        /// <returns></returns>
        public string GetSquareTypeList(long billUsedId, int isChange)
        {
            // Sums detail BillFund per payment method name across the four business tables. Each
            // branch joins a bill's lines to one table through Bill_BillDetailBusiness and looks
            // up the name of SquareTypeID. UNION ALL keeps equal rows so the amounts add up,
            // whereas UNION would merge two lines with the same method and amount. Groups are
            // ordered by the method's OrderId.
            string _wsql = @" SELECT t.ParamValueName,t.OrderId,SUM(BillFund) AS BillFund  FROM (
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c with (nolock)  ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargePayment'
	                        LEFT JOIN Wygl_Charge_ChargePayment d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_PrePaymentDetail'
	                        LEFT JOIN dbo.Wygl_Charge_PrePaymentDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Wygl_Charge_ChargeDepositDetail'
	                        LEFT JOIN dbo.Wygl_Charge_ChargeDepositDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID
	                        UNION ALL
	                        SELECT p1.ParamValueName,b.BillFund,p1.OrderId
	                        FROM Bill_BillUsed a with (nolock) 
	                        LEFT JOIN Bill_BillUsedDetail b  with (nolock) ON a.ID = b.BillUsedID
	                        INNER JOIN Bill_BillDetailBusiness c  with (nolock) ON c.BillDetailID = b.ID AND c.TableName = 'Card_CustomerCardDetail'
	                        LEFT JOIN dbo.Card_CustomerCardDetail d  with (nolock) ON d.ID = c.BusinessID
	                        LEFT JOIN System_ParamValue p1  with (nolock) ON p1.ParamValue = d.SquareTypeID AND ParamTypeID = 30350002
	                        WHERE a.ID = @BillUsedID
                        ) t
                        GROUP BY t.ParamValueName,t.OrderId
                        ORDER BY t.OrderId";

            // With isChange 1, the WHERE of all four branches is rewritten to target the bills
            // that replaced this one: ToBillUsedId of rows whose FromBillUsedId is billUsedId.
            // Replace is case-sensitive and needs the exact text "WHERE a.ID = @BillUsedID", so
            // editing that text in the query would silently disable the switch.
            if (isChange == 1)
            {
                _wsql = _wsql.Replace("WHERE a.ID = @BillUsedID", "where a.ID in (select ToBillUsedId from Bill_BillUsedChangeDetail  with (nolock) where  FromBillUsedId = @BillUsedID)");
            }

            ParameterList wparam = new ParameterList();
            wparam.addParameter("@BillUsedID", System.Data.SqlDbType.BigInt, 0, billUsedId);
            DataTable _SquareTypeList = new DataTable();
            DataSource.Query(_wsql, wparam, _SquareTypeList);
            string squaretypelist = string.Empty;
            // Builds "name:fund;" for each group. Example: groups Cash 100.00 and Card 50.00 give
            // "Cash:100.00;Card:50.00" once the trailing semicolon is cut below, and no rows give
            // an empty string.
            if (_SquareTypeList != null && _SquareTypeList.Rows.Count > 0)
            {
                for (int i = 0; i < _SquareTypeList.Rows.Count; i++)
                {
                    squaretypelist += PublicFuction.CNullToStr(_SquareTypeList.Rows[i]["ParamValueName"]) + ":" + PublicFuction.CNullToStr(_SquareTypeList.Rows[i]["BillFund"]) + ";";
                }
            }
            if (squaretypelist.Length > 0)
            {
                // Removes only the final ';'. It is skipped when nothing was appended, where
                // Substring would receive a length of -1.
                squaretypelist = squaretypelist.Substring(0, squaretypelist.Length - 1);
            }
            return squaretypelist;
        }

        /// <summary>
        /// 新冲销业务，参数@BillUsedID传IDindex
        /// </summary>
        public void DoCancelNew(string RowID, string UserID, string BillFlag, string Remark)
        {
            // Calls the same procedure as DoCancel but addresses it only by bill row, with a
            // Remark of up to 200 characters and no BillNum or BillCode. Nothing is logged, and
            // codes -565 and -570 are not mapped, so they fall through to Summary. The other
            // mapped codes throw the same texts as DoCancel.
            ParameterList paramList = new ParameterList();
            if (RowID.Length > 0)
            {
                paramList.addParameter("@BillUsedID", System.Data.SqlDbType.BigInt, 0, RowID);
            }
            paramList.addParameter("@BillFlag", System.Data.SqlDbType.VarChar, 20, BillFlag);
            paramList.addParameter("@UserID", System.Data.SqlDbType.Int, 0, UserID);
            paramList.addParameter("@Remark", System.Data.SqlDbType.VarChar, 200, Remark);
            ReturnCode code = DataSource.RunProc("Charge_Calc_CancelByBill", paramList);
            if (code.Code < 0)
            {
                if (code.Code == -4)
                {
                    throw new Exception("已交账不允许冲销！");
                }
                else if (code.Code == -3)
                {
                    throw new Exception("已核销不允许冲销！");
                }
                else if (code.Code == -5)
                {
                    throw new Exception("必须先冲销其后的缴款记录才能对冲正进行冲销！");
                }
                else if (code.Code == -6)
                {
                    throw new Exception("必须先冲销销账记录才能进行挂账冲销！");
                }
                else if (code.Code == -7)
                {
                    throw new Exception("冲销的减免金额必须小于或等于对应的应收款的总减免金额！");
                }
                else if (code.Code == -8)
                {
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                }
                else if (code.Code == -9)
                {
                    throw new Exception("冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！");
                }
                else if (code.Code == -10)
                {
                    throw new Exception("必须先冲销其对应的退款业务才能进行销账冲销！");
                }
                else if (code.Code == -11)
                {
                    throw new Exception(code.Summary);
                }
                else if (code.Code == -12)
                {
                    throw new Exception("冲销此笔流水将导致预收款余额为负！");
                }
                else if (code.Code == -13)
                {
                    throw new Exception("对应业务已核销或交账！");
                }
                else if (code.Code == -14)
                {
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                }
                else if (code.Code == -20)
                {
                    throw new Exception("该票据已产生报税单，不允许冲销！");
                }
                else if (code.Code == -24)
                {
                    throw new Exception("这笔业务存在后续操作，无法冲销！");
                }
                else if (code.Code == -101)
                {
                    throw new Exception("冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！");
                }
                else if (code.Code == -102)
                {
                    throw new Exception("必须先冲销违约金然后才能冲销本金！");
                }
                else if (code.Code == -999)
                {
                    throw new Exception("该笔业务通过移动缴款，无法冲销！");
                }
                else if (code.Code == -555)
                {
                    throw new Exception("该记录有红冲记录且已更换收费对象，不允许冲销！");
                }
                else if (code.Code == -556)
                {
                    throw new Exception("该应收款已经被拆分，不允许冲销！");
                }
                else
                {
                    throw new Exception(code.Summary);
                }
            }
        }

        /// <summary>
        /// 校验ID列表只含数字，格式为：ID1,ID2,ID3,...,IDn
        /// </summary>
        private static string CheckIdList(string idList)
        {
            // Returns the input unchanged after checking that every comma-separated piece,
            // trimmed, parses as a long; null or empty passes straight through. Example: "12, 15"
            // is accepted and returned with its space, while "12,,15" and "12,a" throw the ID
            // format error.
            if (string.IsNullOrEmpty(idList))
            {
                return idList;
            }
            foreach (string id in idList.Split(','))
            {
                long value;
                if (!long.TryParse(id.Trim(), out value))
                {
                    throw new Exception("票据ID格式错误！");
                }
            }
            return idList;
        }
    }
}
