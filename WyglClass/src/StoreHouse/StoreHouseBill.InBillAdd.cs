/*
 * Records a warehouse bill with its detail lines, either from '&'-delimited detail strings (add)
 * or from arrival-receive data (AddByReceive, BatchAddByReceive). Both routes build
 * StoreHouseBillDetailEntity lists and end in the 19-argument addBill. That method settles the
 * bill number, checks month-closing state and bill-number uniqueness, and gets a file ID if none
 * was given. It then builds one T-SQL script: the header insert, a detail insert per line, links
 * that depend on the type, a reference-price log and an optional balance upsert. The whole script
 * runs in a single transaction. EscapeSqlText and EscapeSqlNumber shape every caller-supplied
 * value that is concatenated into that SQL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;
using System.Web;
using BelleRia.Ado;
using System.Data.SqlClient;
namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 仓库入库盘点出库业务类
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {
        /// <summary>
        /// 仓库入库出库业务添加
        /// </summary>
        /// <param name="BillNo">单号</param>
        /// <param name="IsManuCode">是否手动输入单号</param>
        /// <param name="BuyBillID">请购单ID</param>
        /// <param name="InOutOpDate">入库出库日期</param>
        /// <param name="Flag">业务标识</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="PurveyID">供应商ID</param>
        /// <param name="PurveyCompanyName">供应商公司名称</param>
        /// <param name="IsEstimated">是否估价</param>
        /// <param name="InOutUserID">送货人ID</param>
        /// <param name="CreateUserID">添加人</param>
        /// <param name="UpdateUserID">修改人</param>
        /// <param name="Remark">备注</param>
        /// <param name="InvoiceNo">发货单号</param>
        /// <param name="BillDetails">明细项 "请购单明细ID&amp;物资编码&amp;批号&amp;单价&amp;数量&amp;合计金额&amp;备注&amp;采购人姓名&amp;采购人ID&amp;采购联系电话&amp;生产日期&amp;有效期[&amp;不含税单价&amp;税率]"</param>
        /// <param name="ManuBillNo">手动输入的单号</param>
        /// <param name="FileID">入ID</param>
        /// <returns>
        /// 0:成功
        /// -1:该月已结账
        /// -2:前一个月未结账
        /// -99:操作失败
        /// -3:编号已存在
        /// </returns>
        public int add(string BillNo, bool IsManuCode, string BuyBillID, string InOutOpDate, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, string[] BillDetails, string ManuBillNo, long FileID)
        {
            // Entities are built here and handed to addBill, which reads MaterialCode, Price and
            // Balance as given, because this route uses inStoreHouseType 0 or 1, never 2.
            List<StoreHouseBillDetailEntity> bList = new List<StoreHouseBillDetailEntity>();
            //入库明细项
            if (BillDetails != null)
            {
                int i = 0;
                // Each line must split into at least 12 '&' fields, or the indexing below throws
                // IndexOutOfRangeException before anything is written.
                foreach (string detail in BillDetails)
                {
                    i++;
                    string ApplyBuyBillDetailID = detail.Split('&')[0];//明细ID(请购单明细ID)
                    string MaterialCode = detail.Split('&')[1];//物资编码
                    // The batch number is field 2 of the line; an empty one takes the bill number
                    // in addBill.
                    string BatchNo = detail.Split('&')[2];//批号
                    string Price = detail.Split('&')[3];//价格
                    string Amount = detail.Split('&')[4];//数量
                    string Balance = detail.Split('&')[5];//小计金额
                    string Remark1 = detail.Split('&')[6];//备注
                    string Purvey = detail.Split('&')[7];//采购人姓名
                    string PurveyID1 = detail.Split('&')[8];//采购人ID
                    string PurveyPhone = detail.Split('&')[9];//采购人电话
                    string ProductDate = detail.Split('&')[10];//产品日期
                    string ValidDate = detail.Split('&')[11];//有效期
                    string NoTaxAmount = "";//单价(不含税)
                    string TaxRate = "";//税率
                    // The tax fields are read only when there are at least 14 fields; a line with
                    // exactly 13 leaves both as empty strings.
                    if (detail.Split('&').Length > 13)
                    {
                        NoTaxAmount = detail.Split('&')[12];//单价(不含税)
                        TaxRate = detail.Split('&')[13];//税率
                    }

                    StoreHouseBillDetailEntity bDetail = new StoreHouseBillDetailEntity();
                    bDetail.ApplyBuyBillDetailID = PublicFuction.CNullToInt64(ApplyBuyBillDetailID);
                    bDetail.MaterialCode = MaterialCode;
                    bDetail.BatchNo = BatchNo;
                    bDetail.Price = PublicFuction.CNullToDec(Price);
                    bDetail.Amount = PublicFuction.CNullToDec(Amount);
                    bDetail.Balance = PublicFuction.CNullToDec(Balance);
                    bDetail.Remark = Remark1;
                    bDetail.Purvey = Purvey;
                    bDetail.PurveyID = PublicFuction.CNullToInt(PurveyID1);
                    bDetail.PurveyPhone = PurveyPhone;
                    bDetail.ProductDate = PublicFuction.CNullToDate(ProductDate);
                    bDetail.ValidDate = PublicFuction.CNullToDate(ValidDate);
                    bDetail.NoTaxAmount = PublicFuction.CNullToDec(NoTaxAmount);
                    bDetail.TaxRate = PublicFuction.CNullToStr(TaxRate);
                    bList.Add(bDetail);
                }
            }

            // A BuyBillID of "0" selects type 0 and any other value selects type 1, which decides
            // the bill-number rule and the apply-buy links in addBill. FileID is passed by value
            // into add, so an ID allocated there does not reach add's caller.
            return this.addBill(BillNo,IsManuCode,BuyBillID,BuyBillID=="0"?0:1,InOutOpDate, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InOutUserID, CreateUserID, UpdateUserID, Remark, InvoiceNo, bList, ManuBillNo, 0, ref FileID).Code;
        }



        #region 到货接收生成入库单


        /// <summary>
        ///  物资到货主表和明细表分拆出来一个物资入库单表和入库明细表，
        ///  物资收发主表在物资详单表内，有业务标识，
        ///  入库的业务标识都是9020（就是物资仓库入库），入库单表的物资入库单主表的状态都是待入库，
        ///  就是1，物资入库明细表分拆出来后和物资收发交易明细表数据是一一对应的关系
        /// </summary>
        /// <param name="receiveList"></param>
        public List<ArrivalReceiveAddResultEntity> BatchAddByReceive(List<ArrivalReceiveEntity> receiveList)
        {
            // Results keep the input order, one per receive item. Each item runs its own addBill
            // transaction, so a failed item does not undo earlier ones.
            List<ArrivalReceiveAddResultEntity> resultList = new List<ArrivalReceiveAddResultEntity>();
            for (int i = 0; i < receiveList.Count; i++)
            {
                ArrivalReceiveAddResultEntity entity = this.AddByReceive(receiveList[i]);
                resultList.Add(entity);
            }
            return resultList;
        }


        public ArrivalReceiveAddResultEntity AddByReceive(ArrivalReceiveEntity item)
        {

            Material material = new Material();
            // The arrival bill supplies the warehouse, supplier ID and supplier name for the new
            // bill.
            ArrivalBillEntity arrivalBill = new ArrivalBill().Query(item.ArrivalBillID);
            string StoreHouseID = arrivalBill.StoreHouseID.ToString();
            //入库明细项
            List<StoreHouseBillDetailEntity> bList = new List<StoreHouseBillDetailEntity>();
            ArrivalBillDetail detailDAL = new ArrivalBillDetail();
            if (item.DetailList != null)
            {
                foreach (ArrivalReceiveDetailEntity receiveDetail in item.DetailList)
                {
                    // Only the arrival detail ID, received count and material ID are set; for type
                    // 2, addBill derives the price, material code and balance in SQL.
                    StoreHouseBillDetailEntity bDetail = new StoreHouseBillDetailEntity();
                    bDetail.ArrivalBillDetailID = receiveDetail.BillDetailID;
                    bDetail.Amount = (decimal)receiveDetail.MaterialReceiveCount;
                    bDetail.MaterialID = receiveDetail.MaterialID;
                    bList.Add(bDetail);
                }
            }
            // Starting at 0 makes addBill allocate a new file ID, which comes back through ref and
            // is reported in the result.
            long FileID = 0;
            // An empty BillNo with IsManuCode false lets type 2 generate the number. BuyBillID
            // "0", IsEstimated "0" and the flag "9020" are fixed here. The current user is both
            // creator and updater.
            BelleRia.Base.ReturnCode rc = this.addBill("", false, "0",
                2, DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(DateTime.Now)), "9020",
                StoreHouseID, arrivalBill.PurveyID.ToString(), arrivalBill.PurveyName, "0", item.ReceiveUserID.ToString(),
                SystemUsers.UserID.ToString(), SystemUsers.UserID.ToString(), item.Remark, "", bList, "", item.ArrivalBillID, ref FileID);

       

            // OpDateTime is taken again at return and can differ slightly from the date written on
            // the bill.
            return new ArrivalReceiveAddResultEntity() {
             ArrivalBillID = item.ArrivalBillID,
            FileID=FileID,
            OpDateTime=DateTime.Now,
            Result=rc};
        }



        #endregion

        #region 原来的方法
        /// <summary>
        /// 出入库业务添加
        /// </summary>
        /// <param name="BillNo"></param>
        /// <param name="IsManuCode"></param>
        /// <param name="BuyBillID"></param>
        /// <param name="inStoreHouseType">入库类型  0：物资入库； 1：物资领用(先进先出) ；2：到货物资入库；</param>
        /// <param name="InOutOpDate"></param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="Remark"></param>
        /// <param name="InvoiceNo"></param>
        /// <param name="BillDetails"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID,int inStoreHouseType, string InOutOpDate, string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark, string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails, string ManuBillNo, long ArrivalBillID ,ref long FileID)
        {
            // This 100 is only a starting value; each path returns either an early code or the
            // ReturnCode from executing the SQL.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            // With IsManuCode true, BillNo is used unchanged. Types other than 0, 1 and 2 also
            // keep it unchanged.
            if (!IsManuCode)
            {
                if (inStoreHouseType == 0)
                {
                    // Types 0 and 1 need BillNo to hold at least three '&'-separated parts, which
                    // are passed to ConfirmRoleCode.
                    BillNo = PublicFuction.ConfirmRoleCode("30502020", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                }
                else if (inStoreHouseType == 1)
                {
                    BillNo = PublicFuction.ConfirmRoleCode("30502015", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
                }
                else if (inStoreHouseType == 2)
                {
                    // Type 2 ignores the incoming BillNo and strips every '&' from the generated
                    // code.
                    BillNo = PublicFuction.GetRoleCode(null, "30502060").Replace("&", "");//到货物资入库
                }
            }
            // The checks run in order, so a closed current month (-1) wins over an unclosed
            // previous month (-2), and both win over a duplicate number (-3).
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
           
            // The check runs on the settled number; the SQL below later finds the header again by
            // this number, so the number must be unique.
            if (IsExistBillNo(BillNo))
            {
                rc.Code = -3;
                return rc;
            }
            string IsHasConfigValue = new SystemParamValue().getParamValue("30502010", "1");//出入库是否需要审核
            string IsSystemUsersEndowConfigValue = new SystemParamValue().getParamValue("3050201510", "1");//是否允许修改单价
            // DateTime.Parse throws on a date it cannot read, after the closing checks but before
            // any SQL has run.
            string iYear = System.DateTime.Parse(InOutOpDate).ToString("yyyy");
            string iMonth = System.DateTime.Parse(InOutOpDate).ToString("MM");
            //往入库月份记录表入数据
            new MonthClosing().DoPreMonthClosing(iYear, iMonth, UpdateUserID,StoreHouseID);
            #region 关联FileID
            // A nonzero FileID is kept; a zero one is replaced, and the caller sees the new value
            // through ref.
            if (FileID == 0)
            {
                FileID = new SystemFile().getFileId();
            }
            #endregion
            string strSql = "";
            if (IsHasConfigValue == "0")//出入库不需要审核
            {
                // Without audit, the header is inserted as already checked by the current user at
                // server time. StoreHouseID fills both warehouse columns.
                strSql = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID," +
                "PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,IsCheck,CheckUserID,CheckDate,ArrivalBillID,FileID) " +
                "VALUES('" + EscapeSqlText(BillNo) + "'," + EscapeSqlNumber(BuyBillID) + "," + EscapeSqlNumber(StoreHouseID) + "," + EscapeSqlNumber(StoreHouseID) + ",'" + EscapeSqlText(InOutOpDate) + "','" + EscapeSqlText(Flag) + "'," + EscapeSqlNumber(InOutUserID) + "," +
                EscapeSqlNumber(PurveyID) + ",'" + EscapeSqlText(PurveyCompanyName) + "'," + EscapeSqlNumber(CreateUserID) + "," + EscapeSqlNumber(UpdateUserID) + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(InvoiceNo) + "',"+EscapeSqlNumber(IsEstimated) +",'"+EscapeSqlText(ManuBillNo)+"',1,'"+SystemUsers.UserID+"',getdate()," + ArrivalBillID+"," + FileID + ") ";
            }
            else
            {
                strSql = "INSERT INTO SH_StoreHouseBill(BillNo,BuyBillID,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID," +
               "PurveyID,PurveyCompanyName,CreateUserID,UpdateUserID,Remark,InvoiceNo,IsEstimated,ManuBillNo,ArrivalBillID,FileID) " +
               "VALUES('" + EscapeSqlText(BillNo) + "'," + EscapeSqlNumber(BuyBillID) + "," + EscapeSqlNumber(StoreHouseID) + "," + EscapeSqlNumber(StoreHouseID) + ",'" + EscapeSqlText(InOutOpDate) + "','" + EscapeSqlText(Flag) + "'," + EscapeSqlNumber(InOutUserID) + "," +
               EscapeSqlNumber(PurveyID) + ",'" + EscapeSqlText(PurveyCompanyName) + "'," + EscapeSqlNumber(CreateUserID) + "," + EscapeSqlNumber(UpdateUserID) + ",'" + EscapeSqlText(Remark) + "','" + EscapeSqlText(InvoiceNo) + "'," + EscapeSqlNumber(IsEstimated) + ",'" + EscapeSqlText(ManuBillNo) + "'," + ArrivalBillID + "," + FileID + ") ";
            }

            if (inStoreHouseType == 2)
            {
                // For arrival receipt, the same batch marks the arrival bill checked.
                strSql += " update SH_MaterialArrivalBill set MaterialCheckDate = getdate(),CheckState=1,UpdateUserID=" + EscapeSqlNumber(UpdateUserID) + ",UpdateDateTime=getdate() where ID=" + ArrivalBillID;
            }
            // The variables are declared once and reused for every line, so each line overwrites
            // them. A SELECT assignment that matches no row leaves a variable with its previous
            // line's value, or NULL on the first line.
            StringBuilder strExtraSql = new StringBuilder("declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @MaterialCode varchar(100) \r\ndeclare @Price money \r\ndeclare @Balance money \r\ndeclare @Amount decimal(18,4) \r\ndeclare @NoTaxAmount decimal(18,4) \r\ndeclare @TaxRate varchar(20) \r\ndeclare @RefPrice money \r\ndeclare @count int \r\n");
            //物资单价改变日志
            if (BillDetails != null)
            {
                int toCnt = 0;
                foreach (StoreHouseBillDetailEntity downBill in BillDetails)
                {
                    toCnt++;
                    // The default batch is written back into the caller's entity, so the list
                    // shows it after the call.
                    if (string.IsNullOrEmpty(downBill.BatchNo))
                    {
                        downBill.BatchNo = BillNo;
                    }

                    strExtraSql.AppendLine(" SELECT @Amount=" + downBill.Amount);
                    strExtraSql.AppendLine(" SELECT @NoTaxAmount=" + PublicFuction.CNullToDec(downBill.NoTaxAmount));
                    strExtraSql.AppendLine(" SELECT @TaxRate='" + EscapeSqlText(PublicFuction.CNullToStr(downBill.TaxRate)) + "'");//税率

                    if (inStoreHouseType == 2)
                    {
                        strExtraSql.AppendLine(" SELECT @MaterialID=" + downBill.MaterialID);
                        //一个请购明细单对应一个入库明细
                        strExtraSql.AppendLine(" SELECT @Price= b.Price from SH_MaterialArrivalBillDetail a,SH_MaterialApplyBuyBillDetail b where a.MaterialApplyBuyBillDetailID = b.ID and a.ID=" + downBill.ArrivalBillDetailID);
                        strExtraSql.AppendLine(" SELECT @MaterialCode=a.MaterialCode from Sh_Material a where a.ID=@MaterialID");
                        strExtraSql.AppendLine(" SELECT @Balance=@Price*@Amount");
                    }
                    else
                    {
                        // For other types the material is found by code, and the price and balance
                        // are taken as supplied, without recomputing the balance.
                        strExtraSql.AppendLine(" SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + EscapeSqlText(downBill.MaterialCode) + "'");
                        strExtraSql.AppendLine(" SELECT @Price=" + downBill.Price);
                        strExtraSql.AppendLine(" SELECT @MaterialCode='" + EscapeSqlText(downBill.MaterialCode) + "'");
                        strExtraSql.AppendLine(" SELECT @Balance=" + downBill.Balance);
                    }

                    // The header row has no known ID until the batch runs, so each line looks it
                    // up by the unique bill number.
                    strExtraSql.AppendLine(" SELECT @BillID=ID FROM SH_StoreHouseBill where BillNo='" + EscapeSqlText(BillNo) + "'");
                    strExtraSql.AppendLine(" INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,TaxRate,UpdateUserID,Remark,Purvey,PurveyPhone,ProductDate,ValidDate,PurveyID)");
                    // The BatchNo column gets downBill.BatchNo, the same batch the balance update
                    // uses.
                    strExtraSql.AppendLine("Values(@BillID," + toCnt + ",@MaterialID,'" + EscapeSqlText(downBill.BatchNo) + "',@Price,@Amount,@Balance,@NoTaxAmount,@TaxRate," + EscapeSqlNumber(UpdateUserID) + ",'" + EscapeSqlText(downBill.Remark) + "','" + EscapeSqlText(downBill.Purvey) + "','" + EscapeSqlText(downBill.PurveyPhone) + "','"
                    + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(downBill.ProductDate)) + "','" + DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(downBill.ValidDate)) + "','" + (downBill.PurveyID) + "') ");


                    // Type 1 links each line to its apply-buy detail and stamps that detail with
                    // the new bill ID.
                    if (inStoreHouseType == 1)
                    {
                        strExtraSql.AppendLine("INSERT INTO SH_StoreHouseBill_ApplyBuyDetail(StoreHouseBillID,MaterialApplyBuyDetailID,Price,Amount,Balance) ");
                        strExtraSql.AppendLine(" VALUES(@BillID," + downBill.ApplyBuyBillDetailID + ",@Price,@Amount,@Balance)");

                        strExtraSql.AppendLine(" Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=@BillID WHERE ID=" + downBill.ApplyBuyBillDetailID);
                    }
                    else if (inStoreHouseType == 2)
                    {
                        // Type 2 writes the received amount back to the arrival detail.
                        strExtraSql.AppendLine(" update SH_MaterialArrivalBillDetail set MaterialReceiveCount=@Amount,UpdateUserID=" + EscapeSqlNumber(UpdateUserID) + ",UpdateDateTime = getdate() where ID=" + downBill.ArrivalBillDetailID);
                    }

                    // The old price is read before the update so that the log can show both
                    // values. In T-SQL a NULL @RefPrice makes the IF comparison unknown, so no log
                    // row is written, although the update still runs because of isnull.
                    if (IsSystemUsersEndowConfigValue == "1")
                    {
                        strExtraSql.AppendLine("  select @RefPrice = RefPrice from Sh_Material WHERE MaterialCode=@MaterialCode ");
                        strExtraSql.AppendLine("  Update Sh_Material set RefPrice=@Price WHERE MaterialCode=@MaterialCode And isnull(RefPrice,0)<>@Price");
                        strExtraSql.AppendLine("  IF (@RefPrice<>@Price) BEGIN ");
                        // HttpContext.Current must be available here, because the client IP is
                        // read from the current request.
                        strExtraSql.AppendLine("  INSERT INTO System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID) SELECT " + SystemUsers.UserID + ",'员工['+A.UserName+']修改物资编号['+@MaterialCode+']的单价，从['+CONVERT(VARCHAR(50),@RefPrice)+']修改为['+convert(varchar,@Price) +']',getdate(),'" + EscapeSqlText(HttpContext.Current.Request.UserHostAddress) + "',null FROM SYSTEM_USERS A WHERE USERID =" + SystemUsers.UserID + "  ");
                        strExtraSql.AppendLine("  END ");
                    }

                    // Without audit, stock is posted at once, one row per material, warehouse and
                    // batch. For example, an existing 10 units worth 100 plus an incoming 5 at
                    // price 12 with balance 60 gives 15 units, 160 and price 12.
                    if (IsHasConfigValue == "0")
                    {//出入库不需要审核
                     //物资期初余额表
                        strExtraSql.AppendLine(" SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + EscapeSqlNumber(StoreHouseID) + @" AND BatchNo='" + EscapeSqlText(downBill.BatchNo) + @"'
                                        IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(@Amount),Balance=Balance+(@Balance),Price=@Price,UpdateUserID=" + EscapeSqlNumber(UpdateUserID)
                                 + ",UpdateDate='" + System.DateTime.Now.ToString() + @"' WHERE MaterialID=@MaterialID AND StoreHouseID=" + EscapeSqlNumber(StoreHouseID) + @" AND BatchNo='" + EscapeSqlText(downBill.BatchNo) + @"'
                                        ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(@MaterialID,'" + EscapeSqlText(downBill.BatchNo) + @"'," + EscapeSqlNumber(StoreHouseID) + ",@Amount,@Balance,@Price," + EscapeSqlNumber(UpdateUserID) + @") 
");
                    }
                }
            }
            // Header statements come first so that the @BillID lookups in the detail statements
            // find the new row.
            strSql += strExtraSql.ToString();
            // With XACT_ABORT ON, a runtime error in any statement rolls back the whole batch:
            // header, details, links and balances.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            return BelleRia.DataSource.Execute(strSql, null);
        }


        /// <summary>
        /// 出入库业务添加
        /// </summary>
        /// <param name="BillNo"></param>
        /// <param name="IsManuCode"></param>
        /// <param name="BuyBillID"></param>
        /// <param name="inStoreHouseType">入库类型  0：物资入库； 1：物资领用(先进先出) ；2：到货物资入库；</param>
        /// <param name="InOutOpDate"></param>
        /// <param name="BalanceDate">结算日期</param>
        /// <param name="InvoiceDate">发票日期</param>
        /// <param name="sBillType">发票类型</param>
        /// <param name="Flag"></param>
        /// <param name="StoreHouseID"></param>
        /// <param name="PurveyID"></param>
        /// <param name="PurveyCompanyName"></param>
        /// <param name="IsEstimated"></param>
        /// <param name="InOutUserID"></param>
        /// <param name="CreateUserID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="Remark"></param>
        /// <param name="InvoiceNo"></param>
        /// <param name="BillDetails"></param>
        /// <param name="ManuBillNo"></param>
        /// <param name="ArrivalBillID">到货单ID</param>
        /// <param name="FileID"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode addBill(string BillNo, bool IsManuCode, string BuyBillID, int inStoreHouseType, string InOutOpDate, string BalanceDate, string InvoiceDate, string sBillType,
            string Flag, string StoreHouseID, string PurveyID, string PurveyCompanyName, string IsEstimated, string InOutUserID, string CreateUserID, string UpdateUserID, string Remark,
            string InvoiceNo, List<StoreHouseBillDetailEntity> BillDetails, string ManuBillNo, long ArrivalBillID, ref long FileID, string TableName1, string BusinessID)
        {
            // Forwards every argument to the overload that takes one more trailing argument,
            // passing 0 for it.
            return addBill(BillNo, IsManuCode, BuyBillID, inStoreHouseType, InOutOpDate, BalanceDate, InvoiceDate, sBillType, Flag, StoreHouseID, PurveyID, PurveyCompanyName, IsEstimated, InOutUserID, CreateUserID,
                UpdateUserID, Remark, InvoiceNo, BillDetails, ManuBillNo, ArrivalBillID, ref FileID, TableName1, BusinessID, 0);
        }



        #endregion

        /// <summary>
        /// SQL 字符串常量转义
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote keeps the value inside its quoted literal, so it's
            // becomes it''s. A null stays null and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// SQL 整数值校验，非整数时返回 NULL
        /// </summary>
        private static string EscapeSqlNumber(string value)
        {
            long number;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 42 "
            // gives "42". Values such as "4.5", "" or null give the bare SQL NULL.
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }
    }
}
