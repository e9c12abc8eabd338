/*
 * Builds and runs T-SQL batches as concatenated strings: stock loss bills are added, checked and
 * unchecked, and existing stock bills are edited. Every write path puts its statements inside one
 * BEGIN TRANSACTION … COMMIT TRANSACTION batch and returns the Code of DataSource.Execute.
 * Month-closing checks come first and return -1 or -2 before any SQL text is built. The loss path
 * goes in three steps: addLoss raises FreezeAmount in SH_MaterialBalance, LossCheck takes the
 * frozen quantity and its value out of stock, and uncheck puts them back. The update overloads
 * rewrite the header row and replace all detail rows of a bill.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// Returns -1 when the month of InOutOpDate is already closed for the store, -2 when the
        /// previous month is not closed, and -3 when the bill number exists; otherwise it returns
        /// the Code of executing one batch. Each BillDetails entry is '&amp;'-separated and needs
        /// at least 11 fields (indexes 1 to 10 are read, index 0 is ignored), or Split indexing
        /// throws IndexOutOfRangeException.
        /// </summary>
        public int addLoss(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails, string LossCheckUserID)
        {
            //自动生成编号
            string RoleCode = "30502035";
            // For generated numbers, BillNo must carry at least three '&'-separated parts, e.g.
            // "A&B&C" passes "A", "B" and "C" to ConfirmRoleCode with RoleCode. The number
            // returned then replaces BillNo for the existence check and the inserts.
            if (!IsManuCode)
            {
                BillNo = PublicFuction.ConfirmRoleCode(RoleCode, BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }
            //当月已经决算了
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -1;
            }

            // Both closing checks run on the raw InOutOpDate and StoreHouseID, before any value is
            // passed through SqlNumber or SqlText.
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -2;
            }
            //存在入库单号
            if (IsExistBillNo(BillNo))
            {
                return -3;
            }
            // Values are converted only after the checks above, so from here on the locals hold
            // their SqlNumber or SqlText form, ready to be spliced into the SQL text.
            StoreHouseID = SqlNumber(StoreHouseID);
            InOutUserID = SqlNumber(InOutUserID);
            CreateUserID = SqlNumber(CreateUserID);
            UpdateUserID = SqlNumber(UpdateUserID);
            LossCheckUserID = SqlNumber(LossCheckUserID);
            BillNo = SqlText(BillNo);
            InOutOpDate = SqlText(InOutOpDate);
            Flag = SqlText(Flag);
            Remark = SqlText(Remark);

            // The same store ID fills both StoreHouseID and InStoreHouseID, so a loss bill records
            // one store on both sides.
            string sqlStr = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,CreateUserID,UpdateUserID,Remark,LossCheckUserID) " +
                                "VALUES('" + BillNo + "'," + StoreHouseID + "," + StoreHouseID + ",'" + InOutOpDate + "','" + Flag + "'," + InOutUserID + "," + CreateUserID + "," + UpdateUserID + ",'" + Remark + "'," + LossCheckUserID + ") ";
            // These T-SQL variables are declared once for the whole batch and are reassigned for
            // each detail row.
            string sqlStrDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            if (BillDetails != null)
            {
                // OrderID is the 1-based position in BillDetails, e.g. the third entry gets
                // OrderID 3.
                int i = 0;
                foreach (string billdetail in BillDetails)
                {
                    i++;
                    string OrderID = i.ToString();
                    string MaterialCode = SqlText(billdetail.Split('&')[1]);
                    string BatchNo = SqlText(billdetail.Split('&')[2]);
                    string Price = SqlNumber(billdetail.Split('&')[3]);
                    string Amount = SqlNumber(billdetail.Split('&')[4]);
                    string Balance = SqlNumber(billdetail.Split('&')[5]);
                    string LossMaterialBuyDate = SqlText(billdetail.Split('&')[6]);
                    string LossMaterialOutDate = SqlText(billdetail.Split('&')[7]);
                    string LossCheckResult = SqlText(billdetail.Split('&')[8]);
                    string DetailRemark = SqlText(billdetail.Split('&')[9]);
                    string fromDetialID = SqlText(billdetail.Split('&')[10]);
                    // @BillID is read back by BillNo inside the same batch, so this only finds the
                    // bill because the header INSERT is placed ahead of the detail text.
                    sqlStrDetail = sqlStrDetail + " SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + MaterialCode + "' " +
                                                " SELECT @BillID=ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + BillNo + "' " +
                                           "INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,LossMaterialBuyDate,LossMaterialOutDate,LossCheckResult,Remark,fromDetialID)" +
                                          "Values(@BillID," + OrderID + ",@MaterialID,'" + BatchNo + "'," + Price + "," + Amount + "," + Balance + "," + UpdateUserID + ",'" + LossMaterialBuyDate + "','" + LossMaterialOutDate + "','" + LossCheckResult + "','"+DetailRemark+"','"+fromDetialID+"') ";
                    // If a balance row for this material, store and batch exists, its FreezeAmount
                    // grows by Amount; otherwise a row is inserted with Amount and Balance at 0
                    // and FreezeAmount equal to Amount. E.g. Amount 5 on a new batch gives (0, 0,
                    // 5). decimal.Parse runs in C# while the string is built, so an unparseable
                    // Amount throws before anything is executed.
                    sqlStrDetail = sqlStrDetail + " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' " +
                                                    "IF @count>0  UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + Amount + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' \r\n " +
                         "ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,FreezeAmount,UpdateUserID) " +
                            "VALUES(@MaterialID,'" + BatchNo + "'," + StoreHouseID + ",0,0," + decimal.Parse(Amount) + "," + UpdateUserID + ") \r\n";
                }
            }
            sqlStr = sqlStr + sqlStrDetail;
            // The header statement and every detail statement run inside one transaction wrapper.
            sqlStr = "BEGIN TRANSACTION \r\n" + sqlStr + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sqlStr, null).Code;
        }

        /// <summary>
        /// Loads the bill with its detail rows only while isCheck=0, and adds one
        /// SH_MaterialBalance update per row. The update subtracts Amount from Amount and from
        /// FreezeAmount, and Amount*Price from Balance. E.g. Amount 5 and Price 2 give Amount-5,
        /// Balance-5*2 and FreezeAmount-5. The statement that marks the bill checked is appended
        /// whatever number of rows came back.
        /// </summary>
        public int LossCheck(string LossID, string CheckUserID, string UpdateUserID)
        {
            LossID = SqlNumber(LossID);
            string sqlStr = "";
            // StoreHouseID comes from the header row and is repeated on every joined detail row,
            // which is why the loop reads it per row.
            string sq = "select a.StoreHouseID,b.* from SH_StoreHouseBill a   with (nolock) left join SH_StoreHouseBillDetail b   with (nolock) on a.ID = b.StoreHouseBillID where a.isCheck=0 and a.ID=" + LossID + " ";
            DataTable dtdd = new DataTable();
            DataSource.Query(sq, null, dtdd);
            for (int i = 0; i < dtdd.Rows.Count; i++)
            {
                string StoreHouseID = dtdd.Rows[i]["StoreHouseID"].ToString();
                string BatchNo = SqlText(dtdd.Rows[i]["BatchNo"].ToString());
                string MaterialID = dtdd.Rows[i]["MaterialID"].ToString();
                string Amount = dtdd.Rows[i]["Amount"].ToString();
                string Price = dtdd.Rows[i]["Price"].ToString();
                // UpdateDate here is the application server's DateTime.Now rendered with ToString,
                // while uncheck uses the database's getdate().
                sqlStr += "  UPDATE SH_MaterialBalance SET Amount=Amount-" + PublicFuction.CNullToDec(Amount) + ",Balance=Balance-" + PublicFuction.CNullToDec(Amount) + "*" + PublicFuction.CNullToDec(Price) + ",FreezeAmount=FreezeAmount-" + PublicFuction.CNullToDec(Amount) + " ,UpdateUserID=" + UpdateUserID + ",UpdateDate='" + System.DateTime.Now.ToString() + "' WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' ";
            }
            // Marks the bill checked, stores CheckUserID as a quoted value and stamps CheckDate
            // with the database time.
            sqlStr += "update SH_StoreHouseBill set isCheck=1,CheckUserID='" + CheckUserID + "',CheckDate=getdate() where ID=" + LossID + "  \r\n";
            sqlStr = "BEGIN TRANSACTION \r\n" + sqlStr + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sqlStr, null).Code;

        }

        /// <summary>
        /// CID is a comma-separated ID list that goes through SqlIdList and is then split. For each
        /// ID, only a bill with isCheck=1 has its balances restored: Amount, Balance (Amount*Price)
        /// and FreezeAmount are added back, which mirrors LossCheck. Its check fields are then
        /// cleared. All IDs share one transaction, and UpdateUserID comes from SystemUsers.UserID,
        /// not from a parameter.
        /// </summary>
        public int uncheck(string CID)
        {
            string sqlStr = "";
            DataTable dt = new DataTable();
            sqlStr += " ";
            CID = SqlIdList(CID);
            // E.g. "12,15" gives two passes, each with its own query and its own header reset.
            string[] c = CID.Split(',');
            for (int j = 0; j < c.Length; ++j)
            {
                string sq = "select a.StoreHouseID,b.* from SH_StoreHouseBill a   with (nolock) left join SH_StoreHouseBillDetail b   with (nolock) on a.ID = b.StoreHouseBillID where a.isCheck=1 and a.ID=" + c[j] + " ";
                DataTable dtdd = new DataTable();
                DataSource.Query(sq, null, dtdd);
                for (int i = 0; i < dtdd.Rows.Count; i++)
                {
                    string StoreHouseID = dtdd.Rows[i]["StoreHouseID"].ToString();
                    string BatchNo = SqlText(dtdd.Rows[i]["BatchNo"].ToString());
                    string MaterialID = dtdd.Rows[i]["MaterialID"].ToString();
                    string Amount = dtdd.Rows[i]["Amount"].ToString();
                    string Price = dtdd.Rows[i]["Price"].ToString();
                    // Uses getdate() for UpdateDate, so the timestamp comes from the database
                    // server.
                    sqlStr += "  UPDATE SH_MaterialBalance SET Amount=Amount+" + PublicFuction.CNullToDec(Amount) + ",Balance=Balance+" + PublicFuction.CNullToDec(Amount) + "*" + PublicFuction.CNullToDec(Price) + ",FreezeAmount=FreezeAmount+" + PublicFuction.CNullToDec(Amount) + " ,UpdateUserID=" + SystemUsers.UserID + ",UpdateDate=getdate() WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' ";
                }
                // Each pass resets only the bill c[j], so bills that were not checked are also
                // reset to isCheck=0 even though no balance rows were added for them.
                sqlStr += "update SH_StoreHouseBill set isCheck=0,CheckUserID=null,CheckDate=null where ID in (" + c[j] + ")  \r\n";
            }
           
            sqlStr = "BEGIN TRANSACTION \r\n" + sqlStr + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sqlStr, null).Code;
        }

        /// <summary>
        /// Edits a purchase-linked stock bill with the same -1 and -2 closing checks. It then runs
        /// a pre-month-closing step, rewrites the header, and rebuilds the detail rows together
        /// with their links to apply-buy details. The returned value is the Code of the batch.
        /// </summary>
        public int update(string ID, string BillNo, string BuyBillID, string InOutOpDate, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InVoiceNo, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string ManuBillNo)
        {
            //当月已经决算了,校验月结参数
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -1;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -2;
            }
            // With the default value "1", every detail row also syncs the material's RefPrice to
            // the row price and logs the change.
            string sp_value = new SystemParamValue().getParamValue("3050201510", "1");

            #region 预备月结
            //初始化预备月结信息
            string YearF = System.DateTime.Parse(InOutOpDate).ToString("yyyy");
            // DateTime.Parse throws FormatException on an unparseable InOutOpDate. The year goes
            // out as four digits and the month as two.
            string MonthF = System.DateTime.Parse(InOutOpDate).ToString("MM");
            MonthClosing BB = new MonthClosing();
            // DoPreMonthClosing runs on its own before the batch, outside its transaction, so its
            // effects remain even if the later batch fails. It receives the raw UpdateUserID and
            // StoreHouseID.
            BB.DoPreMonthClosing(YearF, MonthF, UpdateUserID, StoreHouseID);
            #endregion
            ID = SqlNumber(ID);
            BuyBillID = SqlNumber(BuyBillID);
            StoreHouseID = SqlNumber(StoreHouseID);
            PurveyID = SqlNumber(PurveyID);
            IsEstimated = SqlNumber(IsEstimated);
            InOutUserID = SqlNumber(InOutUserID);
            UpdateUserID = SqlNumber(UpdateUserID);
            BillNo = SqlText(BillNo);
            InOutOpDate = SqlText(InOutOpDate);
            PurveyCompanyName = SqlText(PurveyCompanyName);
            InVoiceNo = SqlText(InVoiceNo);
            UpdateDate = SqlText(UpdateDate);
            Remark = SqlText(Remark);
            ManuBillNo = SqlText(ManuBillNo);

            string sqlStr = "UPDATE SH_StoreHouseBill SET BillNo='" + BillNo + "'" +
                            ",BuyBillID=" + BuyBillID + ",InVoiceNo='" + InVoiceNo +
                            "',StoreHouseID=" + StoreHouseID + ",InOutOpdate='" + InOutOpDate + "'" +
                            ",InOutUserID=" + InOutUserID + ",PurveyID=" + PurveyID + ",PurveyCompanyName='" + PurveyCompanyName + "'" +
                            ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate + "',Remark='" + Remark + "'" +
                            ",IsEstimated=" + IsEstimated + ",ManuBillNo='" + ManuBillNo + "' WHERE ID=" + ID + " \r\n";

            // @RefPrice holds the material's old reference price for the price-change log below.
            string sqlStrDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\n declare @RefPrice money  \r\ndeclare @count int \r\n";
            // The detail set is fully replaced: existing detail rows are deleted, apply-buy
            // details that pointed at this bill are reset to 0, and link rows are removed. Each
            // detail entry then re-adds its row, link and pointer.
            sqlStrDetail += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ID;
            sqlStrDetail += " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID=" + ID;
            //新增=》编辑和审批时删除申购单
            sqlStrDetail += " DELETE FROM SH_StoreHouseBill_ApplyBuyDetail WHERE StoreHouseBillID=" + ID;

            if (BillDetails != null)
            {
                int i = 0;
                foreach (string billdetail in BillDetails)
                {
                    i++;
                    string OrderID = i.ToString();
                    // Field 0 carries the apply-buy detail ID and field 2 is not read. Entries
                    // need at least 12 fields.
                    string MaterialApplyBuyDetailID = SqlNumber(billdetail.Split('&')[0]);//申购单详细ID
                    string MaterialCode = SqlText(billdetail.Split('&')[1]);
                    // The batch number of every detail row is the bill number itself, already in
                    // its SqlText form.
                    string BatchNo = BillNo;
                    string Price = SqlNumber(billdetail.Split('&')[3]);
                    string Amount = SqlNumber(billdetail.Split('&')[4]);
                    string Balance = SqlNumber(billdetail.Split('&')[5]);
                    string DetailRemark = SqlText(billdetail.Split('&')[6]);
                    string Purvey = SqlText(billdetail.Split('&')[7]);
                    string DetailPurveyID = SqlText(billdetail.Split('&')[8]);
                    string PurveyPhone = SqlText(billdetail.Split('&')[9]);
                    string ProductDate = SqlText(billdetail.Split('&')[10]);
                    string ValidDate = SqlText(billdetail.Split('&')[11]);
                    string NoTaxAmount = "0";
                    string TaxRate = "";
                    // NoTaxAmount and TaxRate are read only when an entry has at least 14 fields.
                    // E.g. 12 fields keep 0 and "", while 14 fields read indexes 12 and 13.
                    if (billdetail.Split('&').Length > 13)
                    {
                        NoTaxAmount = SqlNumber(billdetail.Split('&')[12]);
                        TaxRate = SqlText(billdetail.Split('&')[13]);
                    }
                    // @BillID is looked up by the new BillNo, which the header UPDATE at the front
                    // of the batch has already written.
                    sqlStrDetail = sqlStrDetail + " SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + MaterialCode + "' " +
                                                        " SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + BillNo + "' " +
                                                   "INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID)" +
                                                  "Values(@BillID," + OrderID + ",@MaterialID,'" + BatchNo + "'," + Price + "," + Amount + "," + Balance + "," + NoTaxAmount + ",'" + TaxRate + "'," + UpdateUserID + ",'" + DetailRemark + "','" + Purvey + "','" + PurveyPhone + "','" + ProductDate + "','" + ValidDate + "','" + DetailPurveyID + "') ";
                    //新增=》编辑和审批时,增加申购信息
                    sqlStrDetail = sqlStrDetail + "INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,Price,Amount,Balance) \r\nVALUES(@BillID," + MaterialApplyBuyDetailID + "," + Price + "," + Amount + "," + Balance + ") \r\n";
                    // Points the apply-buy detail back at this bill, the reverse of the reset done
                    // before the loop.
                    sqlStrDetail = sqlStrDetail + " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID=" + MaterialApplyBuyDetailID;
                    // Reads the old RefPrice and updates the material only when isnull(RefPrice,0)
                    // differs from the row price. A log row is written only when the old value
                    // differs from the new one, so when the old RefPrice is NULL the price is
                    // updated but @RefPrice<>Price is not true and nothing is logged.
                    if (sp_value == "1")
                    {
                        sqlStrDetail += " select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode='" + MaterialCode + "' ";
                        sqlStrDetail += " Update Sh_Material set RefPrice=" + Price + " WHERE MaterialCode='" + MaterialCode + "' And isnull(RefPrice,0)<>" + Price + "";
                        sqlStrDetail += " IF (@RefPrice<>" + Price + ") BEGIN ";
                        // The log summary is built in SQL from the user's name in SYSTEM_USERS,
                        // the material code and the old and new price. The IP comes from
                        // HttpContext.Current, so this path needs an active HTTP request.
                        sqlStrDetail += " INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID.ToString() + ",'员工[' + A.UserName + ']修改物资编号[" + MaterialCode + "]的单价，从[' + CONVERT(VARCHAR(50),@RefPrice) +']修改为[" + Price + "]',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID.ToString() + "  ";
                        sqlStrDetail += " END ";
                    }
                }

            }

            sqlStr += sqlStrDetail;
            sqlStr = "BEGIN TRANSACTION \r\n" + sqlStr + " \r\nCOMMIT TRANSACTION";
            return DataSource.Execute(sqlStr, null).Code;
        }

        /// <summary>
        /// 修改单据
        /// </summary>
        public int update(string ID,
                         string BillNo,
                         string InOutOpDate,
                         string BalanceDate,
                         string InvoiceDate,
                         string sBillType,
                         string Flag,
                         string StoreHouseID,
                         string PurveyID,
                         string PurveyCompanyName,
                         string IsEstimated,
                         string InOutUserID,
                         string UpdateUserID,
                         string UpdateDate,
                         string Remark,
                         string[] BillDetails,
                         string InvoiceNo,
                string ManuBillNo)
        {
            // Forwards with BillSource 0 and IsProductDate "", so detail field 13 is read as
            // ValidDate and ProductDate stays empty.
            return update(ID,
                          BillNo,
                          InOutOpDate,
                          BalanceDate,
                          InvoiceDate,
                          sBillType,
                          Flag,
                          StoreHouseID,
                          PurveyID,
                          PurveyCompanyName,
                          IsEstimated,
                          InOutUserID,
                          UpdateUserID,
                          UpdateDate,
                          Remark,
                          BillDetails,
                          InvoiceNo,
                         ManuBillNo,
                         0,
                        "");
        }
        /// <summary>
        /// Edits a stock bill that has no purchase link, with the -1 and -2 closing checks first.
        /// BuyBillID is forced to 0 and BusinessFlag is taken from Flag. When parameter 30502010 is
        /// "0", the bill is unchecked before the edit and checked again afterwards.
        /// </summary>
        public int update(string ID,
                        string BillNo,
                        string InOutOpDate,
                        string BalanceDate,
                        string InvoiceDate,
                        string sBillType,
                        string Flag,
                        string StoreHouseID,
                        string PurveyID,
                        string PurveyCompanyName,
                        string IsEstimated,
                        string InOutUserID,
                        string UpdateUserID,
                        string UpdateDate,
                        string Remark,
                        string[] BillDetails,
                        string InvoiceNo,
                        string ManuBillNo,
                        Int32 BillSource,
                        string IsProductDate)
        {
            //当月已经决算了,校验月结参数
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -1;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID,"0"))
            {
                return -2;
            }
            //判断参数决算时回填审批是否必填
            string sp_value = new SystemParamValue().getParamValue("30502010", "1");

            // Unchecking happens before DoPreMonthClosing and before the batch, so a negative
            // result from InBillUnCheck returns before any edit, while a positive one leaves the
            // bill unchecked until the recheck below.
            if (sp_value == "0")
            {
                StoreHouseBill billBLL = new StoreHouseBill();
                int backValue = billBLL.InBillUnCheck(ID, SystemUsers.UserID.ToString());
                if (backValue < 0) return backValue;
            }

            // Same RefPrice sync switch as in the purchase-linked update, default "1".
            string sp_value1 = new SystemParamValue().getParamValue("3050201510", "1");


            #region 预备月结
            //初始化预备月结信息
            string YearF = System.DateTime.Parse(InOutOpDate).ToString("yyyy");
            string MonthF = System.DateTime.Parse(InOutOpDate).ToString("MM");
            MonthClosing BB = new MonthClosing();
            BB.DoPreMonthClosing(YearF, MonthF, UpdateUserID, StoreHouseID);
            #endregion
            ID = SqlNumber(ID);
            // Flag goes through SqlNumber and is written unquoted to BusinessFlag, unlike addLoss,
            // which quotes it as text.
            Flag = SqlNumber(Flag);
            StoreHouseID = SqlNumber(StoreHouseID);
            PurveyID = SqlNumber(PurveyID);
            IsEstimated = SqlNumber(IsEstimated);
            InOutUserID = SqlNumber(InOutUserID);
            UpdateUserID = SqlNumber(UpdateUserID);
            BillNo = SqlText(BillNo);
            InOutOpDate = SqlText(InOutOpDate);
            BalanceDate = SqlText(BalanceDate);
            InvoiceDate = SqlText(InvoiceDate);
            sBillType = SqlText(sBillType);
            PurveyCompanyName = SqlText(PurveyCompanyName);
            UpdateDate = SqlText(UpdateDate);
            Remark = SqlText(Remark);
            InvoiceNo = SqlText(InvoiceNo);
            ManuBillNo = SqlText(ManuBillNo);

            string sqlStr = "UPDATE SH_StoreHouseBill SET BillNo='" + BillNo + "'" +
                            ",BuyBillID=0" +
                            ",BusinessFlag=" + Flag +
                            ",StoreHouseID=" + StoreHouseID + ",InOutOpdate='" + InOutOpDate + "',";
            // An empty or null BalanceDate writes NULL; otherwise the value is quoted. InvoiceDate
            // below follows the same rule.
            if (!string.IsNullOrEmpty(BalanceDate))
            { sqlStr = sqlStr + "BalanceDate='" + BalanceDate + "',"; }
            else
            { sqlStr = sqlStr + " BalanceDate=null,"; }
            if (!string.IsNullOrEmpty(InvoiceDate))
            { sqlStr = sqlStr + "InvoiceDate='" + InvoiceDate + "',"; }
            else
            { sqlStr = sqlStr + " InvoiceDate=null,"; }

            // BillSource is written as quoted text of the integer, e.g. 0 becomes '0'.
            sqlStr = sqlStr + " BillType='" + sBillType + "'" +
                            ",InOutUserID=" + InOutUserID + ",PurveyID=" + PurveyID + ",PurveyCompanyName='" + PurveyCompanyName + "'" +
                            ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate + "',Remark='" + Remark + "'" +
                            ",InvoiceNo='" + InvoiceNo + "',IsEstimated=" + IsEstimated + ",ManuBillNo='" + ManuBillNo + "',BillSource='" + BillSource + "'  WHERE ID=" + ID + " \r\n";

            string sqlStrDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @RefPrice money  \r\ndeclare @count int \r\n";
            // Only detail rows are deleted here; apply-buy links are not touched, unlike the
            // purchase-linked update.
            sqlStrDetail += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ID;

            if (BillDetails != null)
            {
                int i = 0;
                foreach (string billdetail in BillDetails)
                {
                    i++;
                    string OrderID = i.ToString();
                    // Fields 1 to 12 are material code, batch, price, amount, balance, no-tax
                    // amount, tax rate, application, remark, supplier, supplier ID and phone.
                    // Field 0 is not read.
                    string MaterialCode = SqlText(billdetail.Split('&')[1]);
                    string BatchNo = SqlText(billdetail.Split('&')[2]);
                    string Price = SqlNumber(billdetail.Split('&')[3]);
                    string Amount = SqlNumber(billdetail.Split('&')[4]);
                    string Balance = SqlNumber(billdetail.Split('&')[5]);
                    string NoTaxAmount = SqlNumber(billdetail.Split('&')[6]);
                    string TaxRate = SqlText(billdetail.Split('&')[7]);
                    string Application = SqlText(billdetail.Split('&')[8]);
                    string DetailRemark = SqlText(billdetail.Split('&')[9]);
                    string Purvey = SqlText(billdetail.Split('&')[10]);
                    string DetailPurveyID = SqlText(billdetail.Split('&')[11]);
                    string PurveyPhone = SqlText(billdetail.Split('&')[12]);

                    string ProductDate = "";
                    string ValidDate = "";

                    // With IsProductDate "0", fields 13 and 14 are ProductDate and ValidDate, so
                    // 15 fields are needed. Otherwise field 13 is ValidDate and ProductDate is
                    // stored as an empty string.
                    if (IsProductDate == "0")
                    {
                        ProductDate = SqlText(billdetail.Split('&')[13]);
                        ValidDate = SqlText(billdetail.Split('&')[14]);
                    }
                    else
                    {
                        ValidDate = SqlText(billdetail.Split('&')[13]);
                    }
                    sqlStrDetail = sqlStrDetail + " SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + MaterialCode + "' " +
                                                       " SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + BillNo + "' " +
                                                    "INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,Application,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID)" +
                                                   "Values(@BillID," + OrderID + ",@MaterialID,'" + BatchNo + "'," + Price + "," + Amount + "," + Balance + "," + NoTaxAmount + ",'" + TaxRate + "','" + Application + "'," + UpdateUserID + ",'" + DetailRemark + "','" + Purvey + "','" + PurveyPhone + "','" + ProductDate + "','" + ValidDate + "','" + DetailPurveyID + "') ";
                    // Same RefPrice sync and logging as in the purchase-linked update, including
                    // the NULL old-price case.
                    if (sp_value1 == "1")
                    {
                        sqlStrDetail += " select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode='" + MaterialCode + "' ";
                        sqlStrDetail += " Update Sh_Material set RefPrice=" + Price + " WHERE MaterialCode='" + MaterialCode + "' And isnull(RefPrice,0)<>" + Price + "";
                        sqlStrDetail += " IF (@RefPrice<>" + Price + ") BEGIN ";
                        sqlStrDetail += " INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID.ToString() + ",'员工[' + A.UserName + ']修改物资编号[" + MaterialCode + "]的单价，从[' + CONVERT(VARCHAR(50),@RefPrice) +']修改为[" + Price + "]',getdate(),'" + System.Web.HttpContext.Current.Request.UserHostAddress + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID.ToString() + "  ";
                        sqlStrDetail += " END ";
                    }
                }

            }

            sqlStr += sqlStrDetail;
            sqlStr = "BEGIN TRANSACTION \r\n" + sqlStr + " \r\nCOMMIT TRANSACTION";
            // The result code is kept so that the recheck can still run. The recheck runs whenever
            // sp_value is "0", whatever the value of i2.
            int i2 = DataSource.Execute(sqlStr, null).Code;
            if (sp_value == "0")
            {
                StoreHouseBill billBLL = new StoreHouseBill();
                // The current user is passed as both the check user and the update user. A
                // negative recheck result replaces i2 as the return value.
                int backValue = billBLL.InBillCheck(ID, SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString());
                if (backValue < 0) return backValue;
            }
            return i2;
        }
    }
}
