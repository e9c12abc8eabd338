/*
 * Creates stock receipt bills and stock issue bills by building one T-SQL batch as text and
 * running it in a single transaction. Each public path first fixes the bill number, then rejects
 * the request if the month is closed (-1), the previous month is not closed (-2) or the number is
 * taken (-3), and only then builds the statements. The header INSERT comes first in the batch
 * because every detail statement finds the new bill again by its number through @BillID. System
 * parameters decide whether the bill is stored as already checked, whether stock balances change,
 * and whether reference prices are rewritten. SqlText and SqlNumber turn each value into a SQL
 * literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;
using System.Web;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 库房单据添加等操作
    /// </summary>
    public partial class StoreHouseBill : BelleRia.BusinessBase
    {
        /// <summary>
        /// 新增入库单
        /// </summary>
        /// <param name="BillNo">入库单号</param>
        /// <param name="IsManuCode">是否手工编号</param>
        /// <param name="BuyBillID">采购单ID</param>
        /// <param name="inStoreHouseType">入库类型0=采购1=领料2=物资质检入库</param>
        /// <param name="InOutOpDate">入库日期</param>
        /// <param name="BalanceDate">结算日期</param>
        /// <param name="InvoiceDate">开票日期</param>
        /// <param name="sBillType">发货单类型0=普通物资1=备件2=材料</param>
        /// <param name="Flag">出入库标志1=出库2=入库</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="PurveyID">供应商ID</param>
        /// <param name="PurveyCompanyName">供应商单位名称</param>
        /// <param name="IsEstimated">是否暂估</param>
        /// <param name="InOutUserID">出入库员工ID</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">更新人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">发票号</param>
        /// <param name="BillDetails">入库单明细</param>
        /// <returns>0失败1成功 -3入库单号已使用 -2后续月已结账 -1指定月已结账</returns>
        public BelleRia.Base.ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string BalanceDate, string InvoiceDate,
            string sBillType, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails
            , string ManuBillNo, long ArrivalBillID, ref long FileID, string TableName1, string BusinessID, int BillSource)
        {
            // rc is returned only on the early exits, with its code overwritten; once the batch
            // runs, the ReturnCode from DataSource.Execute is returned instead.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            // For types 0 and 1 an automatic BillNo must hold at least three '&'-separated parts
            // ("A&B&C" gives A, B, C), or the Split indexing throws IndexOutOfRangeException. Type
            // 2 ignores the incoming value and takes a fresh code with every '&' removed. Any
            // other type keeps BillNo as passed.
            if (!IsManuCode)
            {
                if (inStoreHouseType == 0)
                    BillNo = PublicFuction.ConfirmRoleCode("30502020", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                else if (inStoreHouseType == 1)
                    BillNo = PublicFuction.ConfirmRoleCode("30502015", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                else if (inStoreHouseType == 2)
                    BillNo = PublicFuction.GetRoleCode(null, "30502060").Replace("&", "");
            }

            // All three checks run before anything is written, in this order, and use the final
            // bill number, so a generated number is checked for duplicates too.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                rc.Code = -1;
                return rc;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                rc.Code = -2;
                return rc;
            }

            if (IsExistBillNo(BillNo))
            {
                rc.Code = -3;
                return rc;
            }

            // Both parameters default to "1". The first selects the header shape and whether
            // SH_MaterialBalance is changed here. The second, when "1", turns on the reference
            // price update for each line.
            string WaterAreaQmtBasedelWztype = new SystemParamValue().getParamValue("30502010", "1");

            string ProfitAccountingWzRk = new SystemParamValue().getParamValue("3050201510", "1");
            // DateTime.Parse uses the current culture, so an unreadable date throws here, after
            // the closing checks have passed. "yyyy" and "MM" give a four-digit year and a
            // two-digit month, for example "03" for March.
            string sYear = DateTime.Parse(InOutOpDate).ToString("yyyy");
            string sMonth = DateTime.Parse(InOutOpDate).ToString("MM");
            //补录以前月份的数据需要同步关账到库存期末
            MonthClosing monthClosing = new MonthClosing();
            // This runs as its own call before the batch is even built, so it is not part of the
            // transaction opened inside the batch.
            monthClosing.DoPreMonthClosing(sYear, sMonth, UpdateUserID, StoreHouseID);

            // FileID is passed by ref: a caller passing 0 gets the new id back even if the later
            // insert fails.
            if (FileID == 0)
            {
                SystemFile objFile = new SystemFile();
                FileID = objFile.getFileId();

            }
            string strAddBill = "";
            // With the parameter at "0", the header is written with IsCheck=1, the current user as
            // checker and getdate() as check date, and stock balances are updated by this batch.
            // With any other value those columns are left out and no balance statement is added.
            if (WaterAreaQmtBasedelWztype == "0")
            {
                strAddBill = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BalanceDate,InvoiceDate,BillType,BusinessFlag" +
                    ",InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,IsCheck,CheckUserID,CheckDate,ArrivalBillID,FileID,BillSource) " +
                    "VALUES('" + SqlText(BillNo) + "'," + SqlNumber(BuyBillID) + "," + SqlNumber(StoreHouseID) + "," + SqlNumber(StoreHouseID) + ",'" + SqlText(InOutOpDate) + "',";

                // An empty or null date is written as SQL null rather than as an empty quoted
                // string.
                if (!string.IsNullOrEmpty(BalanceDate))
                    strAddBill += "'" + SqlText(BalanceDate) + "',";
                else
                    strAddBill += "null,";
                if (!string.IsNullOrEmpty(InvoiceDate))
                    strAddBill += "'" + SqlText(InvoiceDate) + "',";
                else
                    strAddBill += "null,";

                // Values must stay in the same order as the column list above, ending with
                // ArrivalBillID, FileID and BillSource.
                strAddBill += "'" + SqlText(sBillType) + "','" + SqlText(Flag) + "'," + SqlNumber(InOutUserID) + "," + SqlNumber(PurveyID) + ",'" + SqlText(PurveyCompanyName) + "'," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark)
                    + "','" + SqlText(InvoiceNo) + "'," + SqlNumber(IsEstimated) + ",'" + SqlText(ManuBillNo) + "',1,'" + SystemUsers.UserID + "',getdate()," + ArrivalBillID + "," + FileID + ",'" + BillSource+ "') ";
            }
            else
            {
                strAddBill = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BalanceDate,InvoiceDate,BillType,BusinessFlag" +
                  ",InOutUserID,PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,ArrivalBillID,FileID,BillSource) " +
                  "VALUES('" + SqlText(BillNo) + "'," + SqlNumber(BuyBillID) + "," + SqlNumber(StoreHouseID) + "," + SqlNumber(StoreHouseID) + ",'" + SqlText(InOutOpDate) + "',";

                if (!string.IsNullOrEmpty(BalanceDate))
                    strAddBill += "'" + SqlText(BalanceDate) + "',";
                else
                    strAddBill += " null,";
                if (!string.IsNullOrEmpty(InvoiceDate))
                    strAddBill += "'" + SqlText(InvoiceDate) + "',";
                else
                    strAddBill += "null,";
                // Same value order as the other branch but without IsCheck, CheckUserID and
                // CheckDate.
                strAddBill += "'" + SqlText(sBillType) + "','" + SqlText(Flag) + "'," + SqlNumber(InOutUserID) + "," + SqlNumber(PurveyID) + ",'" + SqlText(PurveyCompanyName) + "'," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark)
                    + "','" + SqlText(InvoiceNo) + "'," + SqlNumber(IsEstimated) + ",'" + SqlText(ManuBillNo) + "'," + ArrivalBillID + "," + FileID + ",'" + BillSource + "') ";
            }

            //如果是物资检测入库的话就需要更新到货单的已检测状态
            if (inStoreHouseType == 2)
                strAddBill += " update SH_MaterialArrivalBill set MaterialCheckDate = getdate(),CheckState=1,UpdateUserID=" + SqlNumber(UpdateUserID) + ",UpdateDateTime=getdate() where ID=" + ArrivalBillID;

            // These variables are declared once for the whole batch and reused by every line. In
            // T-SQL a SELECT assignment that matches no row leaves the variable unchanged, so it
            // keeps the previous line's value.
            StringBuilder strDetail = new StringBuilder();
            strDetail.Append("declare @MaterialID bigint \r\n");
            strDetail.Append("declare @BillID bigint \r\n");
            strDetail.Append("declare @MaterialCode varchar(100) \r\n");
            strDetail.Append("declare @Price money \r\n");
            strDetail.Append("declare @Balance money \r\n");
            strDetail.Append("declare @Amount decimal(18,4) \r\n");
            strDetail.Append("declare @RefPrice money \r\n");
            strDetail.Append("declare @count int \r\n");
            if (BillDetails != null)
            {
                // iOrder is 1 for the first line, so OrderID runs 1, 2, 3 in list order.
                int iOrder = 0;
                foreach (StoreHouseBillDetailEntity model in BillDetails)
                {
                    iOrder++;
                    // The entity is a class, so the batch number assigned below is also visible in
                    // the caller's list after the call.
                    if (string.IsNullOrEmpty(model.BatchNo))
                    {
                        // A line without its own batch number takes the bill number, and the
                        // detail row and the balance lookup below both key on this value.
                        model.BatchNo = BillNo;
                    }
                    strDetail.AppendLine(" SELECT @Amount=" + SqlNumber(model.Amount));
                    // For quality-checked receipts (type 2) the line's own Price and Balance are
                    // not used. The price comes from the apply-buy detail linked to the arrival
                    // detail, and the balance is price times amount, for example 12.5 × 4 = 50.
                    // Other types resolve the material by code and take price and balance from the
                    // line as given.
                    if (inStoreHouseType == 2)
                    {
                        strDetail.AppendLine(" SELECT @MaterialID=" + SqlNumber(model.MaterialID));
                        strDetail.AppendLine(" SELECT @Price= b.Price from SH_MaterialArrivalBillDetail a,SH_MaterialApplyBuyBillDetail b where a.MaterialApplyBuyBillDetailID = b.ID and a.ID=" + SqlNumber(model.ArrivalBillDetailID));
                        strDetail.AppendLine(" SELECT @MaterialCode=a.MaterialCode from Sh_Material a where a.ID=@MaterialID");
                        strDetail.AppendLine(" SELECT @Balance=@Price*@Amount");
                    }
                    else
                    {
                        strDetail.AppendLine(" SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + SqlText(model.MaterialCode) + "'");
                        strDetail.AppendLine(" SELECT @Price=" + SqlNumber(model.Price));
                        strDetail.AppendLine(" SELECT @MaterialCode='" + SqlText(model.MaterialCode) + "'");
                        strDetail.AppendLine(" SELECT @Balance=" + SqlNumber(model.Balance));
                    }                 
                    // This lookup works only because the header INSERT appears earlier in the same
                    // batch and the number was checked as unused. It is repeated for every line.
                    strDetail.AppendLine(" SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + SqlText(BillNo) + "'");
                    strDetail.AppendLine(" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,Application,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID)");
                    // NoTaxAmount and TaxRate go in as quoted text. ProductDate and ValidDate pass
                    // through DateTimeExtend and are then quoted.
                    strDetail.AppendLine("Values(@BillID," + iOrder + ",@MaterialID,'" + SqlText(model.BatchNo) + "',@Price,@Amount,@Balance,'" + SqlText(model.NoTaxAmount) + "','" + SqlText(model.TaxRate) + "','" + SqlText(model.Application) + "'," + SqlNumber(UpdateUserID) + ",'" + SqlText(model.Remark) + "','" + SqlText(model.Purvey) + "','" + SqlText(model.PurveyPhone) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(model.ProductDate)) + "','"
                        + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(model.ValidDate)) + "','" + SqlText(model.PurveyID) + "') ");

                    //如果是按采购入库则修改采购单状态
                    if (inStoreHouseType == 1)
                    {
                        // For type 1 each line records its link to the apply-buy detail, with the
                        // same price, amount and balance, and stamps that apply-buy detail with
                        // the new bill id.
                        strDetail.AppendLine("INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,Price,Amount,Balance) ");
                        strDetail.AppendLine(" VALUES(@BillID," + SqlNumber(model.ApplyBuyBillDetailID) + ",@Price,@Amount,@Balance)");
                        strDetail.AppendLine(" Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID=" + SqlNumber(model.ApplyBuyBillDetailID));

                    }
                    // For type 2 the arrival detail's received count is set to this line's amount,
                    // replacing any earlier value rather than adding to it.
                    if (inStoreHouseType == 2)
                    {
                        //如果是物资质检入库的话则修改到货单明细的已处理状态
                        strDetail.AppendLine(" update SH_MaterialArrivalBillDetail set MaterialReceiveCount=@Amount,UpdateUserID=" + SqlNumber(UpdateUserID) + ",UpdateDateTime = getdate() where ID=" + SqlNumber(model.ArrivalBillDetailID));
                    }

                    //更新参考价格
                    if (ProfitAccountingWzRk == "1")
                    {
                        // The old RefPrice is read before the update so the log entry can show
                        // both values. The update skips rows whose price (null counted as 0)
                        // already equals @Price.
                        strDetail.AppendLine("  select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode=@MaterialCode ");
                        strDetail.AppendLine("  Update Sh_Material set RefPrice=@Price WHERE MaterialCode=@MaterialCode And isnull(RefPrice,0)<>@Price");

                        //单价不同时更新记录日志
                        strDetail.AppendLine("  IF (@RefPrice<>@Price) BEGIN ");
                        // The log row takes the caller's address from HttpContext.Current, so this
                        // path needs an active HTTP request while the batch is being built.
                        strDetail.AppendLine("  INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID.ToString() + ",'员工['+A.UserName+']修改物资编号['+@MaterialCode+']的单价，从['+CONVERT(VARCHAR(50),@RefPrice)+']修改为['+convert(varchar,@Price) +']',getdate(),'" + HttpContext.Current.Request.UserHostAddress + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID.ToString() + "  ");
                        strDetail.AppendLine("  END ");
                    }

                    ///库存更新
                    if (WaterAreaQmtBasedelWztype == "0")
                    {
                        // Upsert keyed by material, store house and batch number. Amount and
                        // balance are added and the price is replaced, for example 10 units worth
                        // 100 plus 5 at 12 worth 60 gives 15, 160 and price 12. UpdateDate is the
                        // application server's clock formatted in the current culture.
                        strDetail.AppendLine(" SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + SqlNumber(StoreHouseID) + " AND BatchNo='" + SqlText(model.BatchNo) + "'"+
                            " IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(@Amount),Balance=Balance+(@Balance),Price=@Price,UpdateUserID=" + SqlNumber(UpdateUserID) + ",UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID=@MaterialID AND StoreHouseID=" + SqlNumber(StoreHouseID) + " AND BatchNo='" + SqlText(model.BatchNo) + "' ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(@MaterialID,'" + SqlText(model.BatchNo) + "'," + SqlNumber(StoreHouseID) + ",@Amount,@Balance,@Price," + SqlNumber(UpdateUserID) + ") \r\n");
                    }
                }
            }

            // Detail statements follow the header so that @BillID can find the inserted row.
            strAddBill += strDetail.ToString();



            // @BillID is set only inside the detail loop, so with a null or empty detail list this
            // link row gets a null ReferID.
            if (TableName1 == "SR_Services")
            {
                strAddBill = strAddBill + " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName1 + "'," + SqlNumber(BusinessID) + ",'SH_StoreHouseBill',@BillID) ";
            }
            // With XACT_ABORT on, a runtime error rolls back the whole batch, so header, details,
            // balances, prices and log rows commit together or not at all.
            strAddBill = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strAddBill + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(strAddBill, null);
        }


        /// <summary>
        /// 新增出库单
        /// </summary>
        /// <param name="BillNo">出库单号</param>
        /// <param name="IsManuCode">是否手工编号</param>
        /// <param name="InOutOpDate">日期</param>
        /// <param name="Flag">出入库标志1=出库2=入库</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="IsRed">1=退库单</param>
        /// <param name="InOutUserID">员工ID</param>
        /// <param name="DrawUserID">领用人</param>
        /// <param name="DrawDepartmentID">领用部门</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">更新人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="BillDetails">入库单明细</param>
        /// <returns>0失败 -3 出库单号已使用 -2后续月已结账 -1指定月已结账</returns>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID, string CreateUserID,
            string UpdateUserID, string Remark, string[] BillDetails, string TableName, string BusinessID, string Usage, string ManuBillNo)
        {
            int iResult = 0;
            // Same three-part '&' rule as for receipts, with one fixed code for every issue bill.
            if (!IsManuCode)
            {
                BillNo = PublicFuction.ConfirmRoleCode("30502025", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }

            // Unlike addBill, there is no month-closing sync and no file id here; the three checks
            // still run before any write.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -1;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -2;
            }

            if (IsExistBillNo(BillNo))
            {
                return -3;
            }

            // The header stores the store house in both columns. DrawDepartmentID is quoted as
            // text, while IsRed is written as a number.
            string strAddBill = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID" +
                ",DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo) " +
                "VALUES('" + SqlText(BillNo) + "'," + SqlNumber(StoreHouseID) + "," + SqlNumber(StoreHouseID) + ",'" + SqlText(InOutOpDate) + "','" + SqlText(Flag) + "'," + SqlNumber(InOutUserID) + "," + SqlNumber(DrawUserID) + ",'"
                + SqlText(DrawDepartmentID) + "'," + SqlNumber(IsRed) + "," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark) + "','" + SqlText(Usage) + "','" + SqlText(ManuBillNo) + "') ";

            // Only three variables are needed because price, amount and balance go into each
            // statement as literals.
            string strDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            if (BillDetails != null)
            {
                int iOrder = 0;
                // Each entry needs at least ten '&'-separated fields: material code, bill number,
                // batch number, price, amount, balance, remark, cost check item, product id and
                // source detail id. Fewer fields throw IndexOutOfRangeException. Field 1 fills the
                // BatchNo column and the freeze key, while field 2 is used only in the
                // available-stock query.
                foreach (string single in BillDetails)
                {
                    iOrder++;
                    string sMaterialCode = single.Split('&')[0];
                    string sBillNo = single.Split('&')[1];
                    string sBatchNo = single.Split('&')[2];
                    string sPrice = single.Split('&')[3];
                    string sAmount = single.Split('&')[4];
                    string sBalance = single.Split('&')[5];


                    string sRemark = single.Split('&')[6];
                    string sCostCheckItemID = single.Split('&')[7];
                    string productId = single.Split('&')[8];
                    string DetialID = single.Split('&')[9];
                    //最大可出库值
                    decimal QMaxAmount = QueryMaterialBalance(StoreHouseID, sMaterialCode, sBatchNo);
                    if (decimal.Parse(sAmount) > QMaxAmount)
                    {
                        sAmount = QMaxAmount.ToString();
                    }

                    // Material and bill ids are looked up again for every line; the header INSERT
                    // must precede these statements in the batch.
                    strDetail = strDetail + " SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + SqlText(sMaterialCode) + "' SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + SqlText(BillNo) + "' " +
                        "INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID" +
                        ",Remark,CostCheckItemID,DrawUserID,FromDetialID)" +
                        "Values(@BillID," + iOrder + ",@MaterialID,'" + SqlText(sBillNo) + "'," + SqlNumber(sPrice) + "," + SqlNumber(sAmount) + "," + SqlNumber(sBalance) + "," + SqlNumber(UpdateUserID) +
                        ",'" + SqlText(sRemark) + "'," + SqlNumber(sCostCheckItemID) + "," + SqlNumber(productId) + ","+ SqlNumber(DetialID) +") ";

                    // Only bills whose IsRed is not "1" raise FreezeAmount by the capped amount;
                    // return bills freeze nothing. If no balance row matches, the UPDATE changes
                    // no rows.
                    if (IsRed != "1")
                    {
                        strDetail = strDetail + "UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + SqlNumber(sAmount) + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + SqlNumber(StoreHouseID) + " AND BatchNo='" + SqlText(sBillNo) + "' \r\n";
                    }
                }
            }

            strAddBill = strAddBill + strDetail;

            if (TableName == "SR_Services")
            {
                strAddBill = strAddBill + " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName + "'," + SqlNumber(BusinessID) + ",'SH_StoreHouseBill',@BillID) ";
            }
            strAddBill = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strAddBill + " \r\nCOMMIT TRANSACTION";
            // Only the Code of the ReturnCode is kept.
            iResult = DataSource.Execute(strAddBill, null).Code;
            // For these two table names the method returns the new bill's ID instead of the
            // execute code, or -110 when the bill cannot be found. The bill-check step in the else
            // branch is skipped for them.
            if (TableName == "Wygl_Equip_Maintain" || TableName == "Wygl_Equip_MaintainPlan")
            {
                string strSql = " SELECT ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + SqlText(BillNo) + "'";
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // Unboxing to Int64 requires the ID column to come back as a bigint; any other
                    // type throws InvalidCastException before the narrowing to int.
                    return (int)(Int64)dt.Rows[0]["ID"];
                }
                else
                {
                    return -110;
                }

            }
            else
            {
                // When this parameter is "0", a bill found by its number in exactly one row is
                // checked at once with the current user as both users. The check's result is
                // discarded, and iResult is returned either way.
                SystemParamValue paramValue = new SystemParamValue();
                string WaterAreaQmtBasedelWztype = paramValue.getParamValue("30502010", "1");
                if (WaterAreaQmtBasedelWztype == "0")
                {
                    DataTable dt = Query(" and a.BillNo='" + SqlText(BillNo) + "'");
                    if (dt.Rows.Count == 1)
                    {
                        var result = new StoreHouseBill().OutBillCheck(dt.Rows[0]["ID"].ToString(), SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
                    }
                };
                return iResult;
            }
        }

        /// <summary>
        /// 新增出库单
        /// </summary>
        /// <param name="BillNo">出库单号</param>
        /// <param name="IsManuCode">是否手工编号</param>
        /// <param name="InOutOpDate">日期</param>
        /// <param name="Flag">出入库标志1=出库2=入库</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="IsRed">1=退库单</param>
        /// <param name="InOutUserID">员工ID</param>
        /// <param name="DrawUserID">领用人</param>
        /// <param name="DrawDepartmentID">领用部门</param>
        /// <param name="CreateUserID">创建人ID</param>
        /// <param name="UpdateUserID">更新人ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="BillDetails">入库单明细</param>
        /// <returns>0失败 -3 出库单号已使用 -2后续月已结账 -1指定月已结账</returns>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed, string InOutUserID, string DrawUserID, string DrawDepartmentID, string CreateUserID,
            string UpdateUserID, string Remark, string[] BillDetails, string TableName, string BusinessID, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID)
        {
            // Forwards with empty strings for the cost department and the apply-buy bill number.
            return addDrawOut(
                  BillNo,
                  IsManuCode,
                  InOutOpDate,
                  Flag,
                  StoreHouseID,
                  IsRed,
                  InOutUserID,
                  DrawUserID,
                  DrawDepartmentID,
                  CreateUserID,
                  UpdateUserID,
                  Remark,
                  BillDetails,
                  TableName,
                  BusinessID,
                  Usage,
                  ManuBillNo,
                  DrawUName,
                  ShareDeptID,
                  "",
                  "");
        }

        /// <summary>
        /// 新增出库单
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed, string InOutUserID,
            string DrawUserID, string DrawDepartmentID, string CreateUserID,
            string UpdateUserID, string Remark, string[] BillDetails, string TableName,
            string BusinessID, string Usage, string ManuBillNo, string DrawUName, string ShareDeptID, string CostDeparmetID
            , string ApplyBuyBillNo)
        {
            // Forwards to the overload that also reports a result description, which is discarded
            // here.
            string sResultDesc = string.Empty;
            return addDrawOut(
              BillNo,
              IsManuCode,
              InOutOpDate,
              Flag,
              StoreHouseID,
              IsRed,
              InOutUserID,
              DrawUserID,
              DrawDepartmentID,
              CreateUserID,
              UpdateUserID,
              Remark,
              BillDetails,
              TableName,
              BusinessID,
              Usage,
              ManuBillNo,
              DrawUName,
              ShareDeptID,
              CostDeparmetID,
              ApplyBuyBillNo,
              out sResultDesc);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil. A null value returns null,
            // which concatenates between the caller's quotes as ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 将数值转换为SQL数值文本，null 保持为 null
        /// </summary>
        private static string SqlNumber(object value)
        {
            // Numbers are re-parsed with the invariant culture so a decimal comma never reaches
            // the SQL; an empty or null input, like the word "null", passes through as SQL null.
            string text = value == null ? string.Empty : value.ToString().Trim();
            // Empty or whitespace input gives "null", so an optional numeric field can be left
            // blank.
            if (string.IsNullOrEmpty(text))
                return "null";
            if (string.Equals(text, "null", StringComparison.OrdinalIgnoreCase))
                return "null";
            decimal number;
            // NumberStyles.Float accepts signs, a decimal point and exponents, so "1e3" becomes
            // 1000. It does not accept thousands separators, so "1,5" throws FormatException while
            // the batch text is being built, before anything reaches the database.
            if (!decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw new FormatException("Value is not a valid number: " + text);
            // Decimal keeps the scale of the input, so " 12.50 " is written as 12.50.
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
