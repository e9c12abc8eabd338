/*
 * Builds and runs T-SQL batches that create warehouse issue bills and warehouse-to-warehouse move
 * bills, and that check and uncheck move bills. The methods that create bills first test month
 * closing and bill-number uniqueness. Every method then joins header inserts, detail inserts and
 * SH_MaterialBalance updates into one string, wraps it in BEGIN/COMMIT TRANSACTION and passes it
 * to BelleRia.DataSource.Execute, with values placed as literals through SqlText and SqlNumber. A
 * move is a pair of headers linked through RefID: addMoveBill freezes stock at the source,
 * MoveBillCheck shifts amount and balance between the warehouses and releases the freeze, and
 * MoveUnCheck undoes that check.
 */
using System;
using System.Globalization;
using System.Linq;
using BelleRia.Base;
using System.Data;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 出入库单表
    /// </summary>
    public partial class StoreHouseBill : BelleRia.BusinessBase
    {
        /// <summary>
        /// 增加出入库单(出库单)
        /// </summary>
        /// <param name="BillNo">单据编号</param>
        /// <param name="IsManuCode">是否是手动录入的单据</param>
        /// <param name="InOutOpDate">出入库日期</param>
        /// <param name="Flag">出入库标志</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="IsRed">是否红单</param>
        /// <param name="InOutUserID">操作员</param>
        /// <param name="DrawUserID">领用人</param>
        /// <param name="DrawDepartmentID">领用部门</param>
        /// <param name="CreateUserID">单据录入人</param>
        /// <param name="UpdateUserID">更新单据人</param>
        /// <param name="Remark">备注</param>
        /// <param name="BillDetails">出入库单明细列表</param>
        /// <param name="TableName">业务名称</param>
        /// <param name="BusinessID">业务主键</param>
        /// <param name="Usage">材料用途</param>
        /// <param name="ManuBillNo">出库对应单据号(如物资申请单单号)</param>
        /// <param name="DrawUName">外部人员姓名</param>
        /// <param name="ShareDeptID">共用部门</param>
        /// <param name="CostDeparmetID">成本核算部门</param>
        /// <returns></returns>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, 
                              string StoreHouseID, string IsRed, string InOutUserID, string DrawUserID, 
                              string DrawDepartmentID, string CreateUserID, string UpdateUserID, 
                              string Remark, string[] BillDetails, string TableName, string BusinessID, 
                              string Usage, string ManuBillNo, string DrawUName, string ShareDeptID,
          		              string CostDeparmetID,string ApplyBuyBillNo,out string summary)
        {
            // rc is replaced by the Execute result before it is read, so this first instance is
            // never consulted.
            ReturnCode rc = new ReturnCode();
            int iTemp = 0;
            summary = string.Empty;
            // An automatic number needs BillNo to hold at least three '&'-separated parts, which
            // go to ConfirmRoleCode; fewer parts throw IndexOutOfRangeException before any SQL
            // runs.
            if (!IsManuCode)
            {
                BillNo = PublicFuction.ConfirmRoleCode("30502025", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }
            // The three guards return early with a message in summary and run no SQL: -1 for a
            // closed current month, -2 for an open previous month, -3 for a duplicate bill number.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                summary = "本月已经结账,不能操作";
                return -1;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                summary = "上月没有结账,不能操作"; 
                return -2;
            }
            if (IsExistBillNo(BillNo))
            {
                summary = "单据号已存在";
                return -3;
            }
            // The header stores StoreHouseID in both StoreHouseID and InStoreHouseID. Any numeric
            // argument that SqlNumber rejects throws ArgumentException here, before anything is
            // executed.
            string commandText = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,DrawUserID," +
                                    "DrawDepartmentID,IsRed,CreateUserID,UpdateUserID,Remark,MaterialUsage,ManuBillNo,DrawUName,ShareDeptID,CostDeparmetID) VALUES('" + SqlText(BillNo) + "'," + SqlNumber(StoreHouseID) + "," +
                                    SqlNumber(StoreHouseID) + ",'" + SqlText(InOutOpDate) + "','" + SqlText(Flag) + "'," + SqlNumber(InOutUserID) + "," + PublicFuction.CNullToInt64(DrawUserID) +
                                    ",'" + SqlText(DrawDepartmentID) + "'," + SqlNumber(IsRed) + "," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark) + "','" + SqlText(Usage) + "','" + SqlText(ManuBillNo) + "','"+SqlText(DrawUName)+"','"+SqlText(ShareDeptID)+"',"+
          		                    "'"+SqlText(CostDeparmetID)+"') ";
            // These T-SQL variables are declared once and reused by every detail row; each row
            // re-selects @MaterialID and @BillID before its insert; a material code that
            // matches no row rolls back the whole batch and raises an error.
            string commandText_BillDetails = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n"; ; 
            // A null BillDetails yields a bill with a header and no detail rows. Each detail
            // string is '&'-separated, needs at least 12 fields (field 0 is not read) and may
            // carry a material remark as field 12.
            if (BillDetails != null)
            {
                int OrderID = 0;
                foreach (string sBillDetail in BillDetails)
                {
                    // OrderID starts at 1 and follows the order of the array.
                    OrderID++;
                    string[] arrBillDetail = sBillDetail.Split('&');
                    string MaterialCode = arrBillDetail[1];//物料编号
                    string BatchNo = arrBillDetail[2];//批次
                    string Price = arrBillDetail[3];//价格
                    string Amount = arrBillDetail[4];//数量
                    string Balance = arrBillDetail[5];//金额
                    string NoTaxAmount = arrBillDetail[6];//不含税金额
                    string FromDetialID = arrBillDetail[10];
                    // When CheckIsSL returns 0, the row amount is capped at the stock balance
                    // queried for this warehouse, material and batch. For example, Balance "120.5"
                    // with 100 left becomes "100". decimal.Parse uses the current culture and
                    // throws on text it cannot read.
                    if (CheckIsSL(BatchNo) == 0)
                    {
                        decimal leftBalance = QueryMaterialBalance(StoreHouseID, MaterialCode, BatchNo);
                        if (decimal.Parse(Balance) > leftBalance)
                        {
                            Balance = leftBalance.ToString();
                        }
                    }
                    string DetailRemark = arrBillDetail[7];//单据明细Remark
                    string CostCheckItemID = arrBillDetail[8];
                    string DetailDrawUserID = arrBillDetail[9];//领用人
                    string BillDetailUserName = arrBillDetail[11];
                    string this_materialRemark = string.Empty;
                    if (arrBillDetail.Length > 12) { this_materialRemark = arrBillDetail[12]; }
                    // A positive detail user ID is kept only if CheckDrawUserName accepts the
                    // typed name, otherwise it becomes 0. With no ID, UpdateDrawUserID derives one
                    // from the typed name.
                    if (PublicFuction.CNullToInt64(DetailDrawUserID) > 0)//设置了领用人，检查自由录入 领用人名称 和 领用人ID 是否一致
                    {
                        if (!CheckDrawUserName(BillDetailUserName, PublicFuction.CNullToInt64(DetailDrawUserID)))
                            DetailDrawUserID ="0";//不一致 设置领用人为0
                    }
                    else
                    {
                        DetailDrawUserID = PublicFuction.CNullToStr(UpdateDrawUserID(BillDetailUserName));
                    }

                    // Resetting @MaterialID to NULL matters from the second row on: without it, an
                    // unknown code would keep the previous row's ID and pass the existence test.
                    // @BillID is found by BillNo, so it relies on the header INSERT placed earlier
                    // in the same batch.
                    commandText_BillDetails += " SET @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + SqlText(MaterialCode) + "' " +
                                                " IF @MaterialID IS NULL BEGIN ROLLBACK TRANSACTION RAISERROR('物料编号不存在',16,1) RETURN END " +
                                                " SELECT @BillID=ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + SqlText(BillNo) + "' " +
                                                " INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxAmount,UpdateUserID," +
                                                "Remark,CostCheckItemID,DrawUserID,FromDetialID,DrawUserName,MaterialRemark)" +
                                                "Values(@BillID," + OrderID + ",@MaterialID,'" + SqlText(BatchNo) + "'," + SqlNumber(Price) + "," + SqlNumber(Amount) + "," + SqlNumber(Balance) +
                                                "," + SqlNumber(NoTaxAmount) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(DetailRemark) + "'," + SqlNumber(CostCheckItemID) + "," + PublicFuction.CNullToInt64(DetailDrawUserID) + "," + SqlNumber(FromDetialID) + ",'"+SqlText(BillDetailUserName)+"','"+SqlText(this_materialRemark)+"' ) ";
                    // Stock is frozen only for non-red rows that pass the CheckIsSL test. If no
                    // SH_MaterialBalance row matches the material, warehouse and batch, the UPDATE
                    // changes nothing and the batch goes on.
                    if (IsRed != "1" && CheckIsSL(BatchNo) == 0)
                    {
                        commandText_BillDetails += "UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + SqlNumber(Amount) + " WHERE MaterialID=@MaterialID AND StoreHouseID=" + 
                            SqlNumber(StoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "' \r\n";
                    }
                }
            }
            string commandText_other = "";
            // The link row for SR_Services uses @BillID as it was last set by the detail rows.
            if (TableName == "SR_Services")
            {
                commandText_other = " INSERT INTO Wygl_Charge_Business_RefDetail(BusinessTableName,BusinessID,ReferTableName,ReferID) VALUES('" + TableName +
                                    "'," + SqlNumber(BusinessID) + ",'SH_StoreHouseBill',@BillID) ";
            }
            
            // The order of the parts matters: the header must exist before the detail SELECTs look
            // up its ID by BillNo.
            commandText = commandText + commandText_BillDetails + commandText_other;
            commandText = "BEGIN TRANSACTION \r\n" + commandText + " \r\nCOMMIT TRANSACTION";
            rc = BelleRia.DataSource.Execute(commandText, null);
            // The Execute result code becomes the return value, except on the two paths below.
            iTemp = rc.Code;

            // For the two equipment tables, the method returns the new header ID read back by
            // BillNo, or -110 when no row is found, and it skips the automatic check below.
            if (TableName == "Wygl_Equip_Maintain" || TableName == "Wygl_Equip_MaintainPlan")
            {
                commandText = " SELECT ID FROM SH_StoreHouseBill   with (nolock) where BillNo='" + SqlText(BillNo) + "'";
                DataTable dtBill = new DataTable();
                rc      = BelleRia.DataSource.Query(commandText, null, dtBill);
                summary = rc.Summary; 
                if (dtBill != null && dtBill.Rows.Count > 0)
                {
                    return Convert.ToInt32(dtBill.Rows[0]["ID"]);
                }
                else
                {
                    return -110;
                }
            }
            // The parameter defaults to "1". Only "0" checks the new bill straight away through
            // OutBillCheck, with the current user as both checker and updater; the result of that
            // check is ignored.
            string SystemSet = (new BelleRia.Ado.SystemParamValue()).getParamValue("30502010", "1");
            if (SystemSet == "0")
            {
                DataTable bill = this.Query(" and a.BillNo='" + SqlText(BillNo) + "'");
                // The automatic check runs only when the BillNo filter finds exactly one bill.
                if (bill.Rows.Count == 1)
                {
                    int i = new StoreHouseBill().OutBillCheck(bill.Rows[0]["ID"].ToString(), BelleRia.Ado.SystemUsers.UserID.ToString(), BelleRia.Ado.SystemUsers.UserID.ToString());
                }
            }
            
            return iTemp;
        }

        /// <summary>
        /// 增加移库单
        /// </summary>
        /// <param name="BillNo">单据编号</param>
        /// <param name="IsManuCode">是否手动输入编号</param>
        /// <param name="InOutOpDate">操作日期</param>
        /// <param name="MoveOutStoreHouseID">调出仓库</param>
        /// <param name="MoveInStoreHouseID">调入仓库</param>
        /// <param name="InOutUserID">操作人</param>
        /// <param name="CreateUserID">制单人</param>
        /// <param name="UpdateUserID">修改人</param>
        /// <param name="Remark">备注</param>
        /// <param name="BillDetails">明细列表</param>
        /// <returns></returns>
        public int addMoveBill(string BillNo, bool IsManuCode, string InOutOpDate, string MoveOutStoreHouseID, string MoveInStoreHouseID, string InOutUserID,
                               string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails)
        {
            // This uses the same three-part BillNo rule and the same -1/-2/-3 guards as
            // addDrawOut, but sets no message. Month closing is tested against both warehouses.
            if (!IsManuCode)
            {
                BillNo = PublicFuction.ConfirmRoleCode("30502030", BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
            }
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID))
            {
                return -1;
            }
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, MoveOutStoreHouseID, MoveInStoreHouseID))
            {
                return -2;
            }
            if (IsExistBillNo(BillNo))
            {
                return -3;
            }
            // The first header (flag 9008) stores the source as StoreHouseID and the target as
            // InStoreHouseID.
            string commandText = "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,CreateUserID,UpdateUserID,Remark) VALUES('" + SqlText(BillNo) + "'," + SqlNumber(MoveOutStoreHouseID) + "," +
                                SqlNumber(MoveInStoreHouseID) + ",'" + SqlText(InOutOpDate) + "','9008'," + SqlNumber(InOutUserID) + "," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark) + "') ";
            commandText += " declare @ID bigint \r\n";
            commandText += " SELECT  @ID=ID FROM SH_StoreHouseBill WHERE BillNo='" + SqlText(BillNo) + "'";
            // The companion header, BillNo plus "_1" with flag 9009, swaps the two warehouses and
            // takes the first header's ID as RefID.
            commandText += "INSERT INTO SH_StoreHouseBill(BillNo,StoreHouseID,InStoreHouseID,InOutOpdate,BusinessFlag,InOutUserID,RefID,CreateUserID,UpdateUserID,Remark) VALUES('" + SqlText(BillNo) + "_1'," + SqlNumber(MoveInStoreHouseID) + "," +
                                SqlNumber(MoveOutStoreHouseID) + ",'" + SqlText(InOutOpDate) + "','9009'," + SqlNumber(InOutUserID) + ",@ID," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark) + "') ";
            // @ID is then reused for the companion's ID and written back into the first header, so
            // each header's RefID points to the other.
            commandText += " SELECT  @ID=ID FROM SH_StoreHouseBill WHERE BillNo='" + SqlText(BillNo) + "_1'";
            commandText += " UPDATE SH_StoreHouseBill SET RefID=@ID WHERE BillNo='" + SqlText(BillNo) + "'";

            // Each detail string needs at least eight '&'-separated fields, and field 0 is not
            // read.
            string commandText_BillDetails = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @BillID_I bigint \r\ndeclare @count int \r\ndeclare @leftBalance money \r\n";
            if (BillDetails != null)
            {
                int OrderID = 0;
                foreach (string sBillDetail in BillDetails)
                {
                    OrderID++;
                    string MaterialCode = sBillDetail.Split('&')[1];//物料编号
                    string BatchNo = sBillDetail.Split('&')[2];//批次
                    string Price = sBillDetail.Split('&')[3];//价格
                    string Amount = sBillDetail.Split('&')[4];//数量
                    string Balance = sBillDetail.Split('&')[5];//金额
                    string DetailRemark = sBillDetail.Split('&')[6];//单据明细Remark
                    string OutDetialID = sBillDetail.Split('&')[7]; //调出单明细ID

                    commandText_BillDetails += " SELECT @MaterialID=ID FROM Sh_Material WHERE MaterialCode='" + SqlText(MaterialCode) + "'" +
                                               " SELECT @BillID=ID FROM SH_StoreHouseBill WHERE BillNo='" + SqlText(BillNo) + "'" +
                                               " SELECT @BIllID_I=ID FROM SH_StoreHouseBill WHERE BillNo='" + SqlText(BillNo) + "_1'";
                    // At the source warehouse, an existing balance row for the material and batch
                    // gets Amount added to FreezeAmount. Otherwise a row is inserted with zero
                    // amount and zero balance and FreezeAmount set to Amount, so that a later
                    // check has a row to deduct from.
                    commandText_BillDetails += " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + SqlNumber(MoveOutStoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "'"+
                                               " IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+(" + SqlNumber(Amount) + ") WHERE MaterialID=@MaterialID AND StoreHouseID=" + SqlNumber(MoveOutStoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "'" +
                                               " ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID,FreezeAmount) VALUES(@MaterialID,'" + SqlText(BatchNo) + "'," + SqlNumber(MoveOutStoreHouseID) + ",0," + SqlNumber(Price) + ",0," + SqlNumber(UpdateUserID) + "," + decimal.Parse(Amount) + ") \r\n";
                    // Two detail rows with the same OrderID and values are written, one under each
                    // header. Only the 9008 row records the source detail ID in fromDetialID.
                    commandText_BillDetails += "     INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark,fromDetialID) \r\n" +
                                               "     Values(@BillID," + OrderID + ",@MaterialID,'" + SqlText(BatchNo) + "'," + SqlNumber(Price) + "," + SqlNumber(Amount) + "," + SqlNumber(Balance) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(DetailRemark) + "','" + SqlText(OutDetialID) + "')\r\n" +
                                               "      INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,Remark)\r\n" +
                                               "     Values(@BillID_I," + OrderID + ",@MaterialID,'" + SqlText(BatchNo) + "'," + SqlNumber(Price) + "," + SqlNumber(Amount) + "," + SqlNumber(Balance) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(DetailRemark) + "') \r\n ";
                }
            }

            commandText = commandText + commandText_BillDetails;
            commandText = "BEGIN TRANSACTION \r\n" + commandText + " \r\nCOMMIT TRANSACTION";
            // The return value is the Execute result code; the three guards return -1, -2 and -3.
            return BelleRia.DataSource.Execute(commandText, null).Code;
        }
        
        /// <summary>
        /// 调拨单的审核方法
        /// </summary>
        /// <param name="BillID">调出单的ID</param>
        /// <param name="CheckUserID">审核人</param>
        /// <param name="UpdateUserID">审核人</param>
        /// <returns></returns>
        public int MoveBillCheck(string BillID, string CheckUserID, string UpdateUserID)
        {
            // All statements are collected into one batch, and the bill is marked checked only if
            // the whole batch commits.
            string commandText = " declare @count bigint ";
            string cidvalue = "";
            string commandText_u = "SELECT a.*,b.StoreHouseID,b.InStoreHouseID,b.BusinessFlag,b.RefID FROM Sh_StoreHouseBillDetail a   with (nolock) left join SH_StoreHouseBill b  with (nolock)  on a.StoreHouseBillID= b.id WHERE a.StoreHouseBillID=" + SqlNumber(BillID);
            DataTable dtBill = new DataTable();
            BelleRia.DataSource.Query(commandText_u, null, dtBill);
            // Each detail row of the given header, joined with that header, adds one deduction at
            // the source and one addition at the target.
            for (int i = 0; i <= dtBill.Rows.Count - 1; i++)
            {
                cidvalue = dtBill.Rows[i]["RefID"].ToString();
                string MaterialID = dtBill.Rows[i]["MaterialID"].ToString();
                string Amount = dtBill.Rows[i]["Amount"].ToString();
                string Price = dtBill.Rows[i]["Price"].ToString();
                string BusinessFlag = dtBill.Rows[i]["BusinessFlag"].ToString();

                // The ternaries resolve the same warehouse pair from either header. For a 9008
                // header (StoreHouseID 3, InStoreHouseID 7), the source is 3 and the target is 7.
                // For its 9009 partner (StoreHouseID 7, InStoreHouseID 3), the source is still
                // InStoreHouseID 3 and the target is still StoreHouseID 7.
                string StoreHouseID = ((BusinessFlag == "9008") ? dtBill.Rows[i]["StoreHouseID"].ToString() : dtBill.Rows[i]["InStoreHouseID"].ToString());
                string InStoreHouseID = ((BusinessFlag == "9009") ? dtBill.Rows[i]["StoreHouseID"].ToString() : dtBill.Rows[i]["InStoreHouseID"].ToString());
                string BatchNo = dtBill.Rows[i]["BatchNo"].ToString();
                // The source loses Amount from both Amount and FreezeAmount, which releases the
                // freeze set by addMoveBill. Its Balance drops by Amount times Price, computed in
                // C#: Amount 5 at Price 2 removes 10.
                commandText += " UPDATE SH_MaterialBalance SET Amount=Amount-" + PublicFuction.CNullToDec(Amount) + ",Balance=Balance-" + PublicFuction.CNullToDec(Amount) * PublicFuction.CNullToDec(Price) + ",FreezeAmount=FreezeAmount-" + PublicFuction.CNullToDec(Amount) + " ,UpdateUserID=" +
                    SqlNumber(UpdateUserID) + ",UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID='" + SqlText(MaterialID) + "' AND StoreHouseID='" + SqlText(StoreHouseID) + "' AND BatchNo='" + SqlText(BatchNo) + "' \r\n";

                // If the target warehouse has no balance row for the material and batch, one is
                // inserted holding the moved amount, its price and amount times price. Otherwise
                // the same quantities are added to the existing row.
                commandText += " select @count=count(*) from SH_MaterialBalance   with (nolock) WHERE MaterialID='" + SqlText(MaterialID) + "' AND StoreHouseID=" + SqlNumber(InStoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "' \r\n" +
                             " if @count>0 update SH_MaterialBalance set Amount=Amount+" + PublicFuction.CNullToDec(Amount) + ",Balance=Balance+" + PublicFuction.CNullToDec(Amount) * PublicFuction.CNullToDec(Price) + " ,UpdateUserID=" + SqlNumber(UpdateUserID) + ",UpdateDate='" + DateTime.Now.ToString() + "' WHERE MaterialID='" + SqlText(MaterialID) + "' AND StoreHouseID='" + SqlText(InStoreHouseID) + "' AND BatchNo='" + SqlText(BatchNo) + "' " +
                             "\r\nelse insert into SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Price,Balance,UpdateUserID) values('" + SqlText(MaterialID) + "','" + SqlText(BatchNo) + "'," + SqlNumber(InStoreHouseID) + "," + PublicFuction.CNullToDec(Amount) +
                             "," + PublicFuction.CNullToDec(Price) + "," + PublicFuction.CNullToDec(Amount) * PublicFuction.CNullToDec(Price) + "," + SqlNumber(UpdateUserID) + ")";
            }
            string commandText_r = commandText;
            // Both the given header and its RefID partner are marked checked, limited to flags
            // 9008 and 9009. cidvalue comes from the last detail row read, and every row read
            // belongs to the same header.
            commandText_r += "update SH_StoreHouseBill set isCheck=1,CheckUserID='" + SqlText(CheckUserID) + "',CheckDate=getdate() where id in ('" + SqlText(cidvalue) + "','" + SqlText(BillID) + "') and businessFlag in('9008','9009') --更新调拨（出入）单为已审核 \r\n";
            commandText_r = "BEGIN TRANSACTION \r\n" + commandText_r + " \r\nCOMMIT TRANSACTION";
            return BelleRia.DataSource.Execute(commandText_r, null).Code;
        }

        /// <summary>
        /// 调拨单反审核
        /// </summary>
        /// <param name="CID">调出或调入单的ID</param>
        /// <returns></returns>
        public int MoveUnCheck(string CID)
        {
            // CID is a comma-separated list of header IDs of either flag. Each is mapped to the
            // 9008 header of its pair, with duplicates skipped. For example, "12,13", where 13 is
            // a 9009 header whose RefID is 12, becomes "12". IDs that are not found or have other
            // flags are dropped.
            string cids = "";
            foreach (string sCID in CID.Split(','))
            {
                string commandText_cf = " select * from Sh_StoreHouseBill   with (nolock) where ID  =" + SqlNumber(sCID) + " ";
                DataTable dtTest = new DataTable();
                BelleRia.DataSource.Query(commandText_cf, null, dtTest);

                if (dtTest.Rows.Count > 0)
                {
                    string BusinessFlag = dtTest.Rows[0]["BusinessFlag"].ToString();
                    string RefID = dtTest.Rows[0]["RefID"].ToString();
                    if (BusinessFlag == "9008")
                    {
                        if (("," + cids + ",").Contains("," + sCID + ","))
                            continue;
                        else
                            cids += sCID + ",";
                    }
                    else if (BusinessFlag == "9009")
                    {
                        if (("," + cids + ",").Contains("," + RefID + ","))
                            continue;
                        else
                            cids += RefID + ",";
                    }
                }
            }
            // This drops the trailing comma left by the loop.
            if (cids.Length > 0) cids = cids.Substring(0, cids.Length - 1);

            string commandText = "";
            commandText += " declare @MaterialID bigint, @Amount decimal(18,4),@Price money,@StoreHouseID bigint,@Batch varchar(50),@InStoreHouseID bigint,@RefID bigint ";
            foreach (string sCID in cids.Split(','))
            {
                #region 判断是否移库单拉动的出库单
                // If any bill is an issue bill raised from this move, the method returns -3 before
                // executing anything, so none of the listed bills is unchecked.
                if (IsOutFromMoveBill(sCID))
                {
                    return -3;
                }
                #endregion

                // Only checked headers (isCheck=1) contribute rows, so calling again on a bill
                // that is already unchecked changes no balances.
                string commandText_u = "select a.StoreHouseID,a.InStoreHouseID,a.RefID,b.* from SH_StoreHouseBill a   with (nolock) left join SH_StoreHouseBillDetail b   with (nolock) on a.ID = b.StoreHouseBillID where a.isCheck=1 and a.ID=" + SqlNumber(sCID) + " ";
                DataTable dtMaterial = new DataTable();
                BelleRia.DataSource.Query(commandText_u, null, dtMaterial);
                string refID = "";
                for (int i = 0, count = dtMaterial.Rows.Count; i < count; i++)
                {
                    string StoreHouseID = dtMaterial.Rows[i]["StoreHouseID"].ToString();
                    string InStoreHouseID = dtMaterial.Rows[i]["InStoreHouseID"].ToString();
                    refID = dtMaterial.Rows[i]["RefID"].ToString();
                    string BatchNo = dtMaterial.Rows[i]["BatchNo"].ToString();
                    string MaterialID = dtMaterial.Rows[i]["MaterialID"].ToString();
                    string Amount = dtMaterial.Rows[i]["Amount"].ToString();
                    string Price = dtMaterial.Rows[i]["Price"].ToString();
                    // This mirrors MoveBillCheck. The source (StoreHouseID of the 9008 header)
                    // gets back Amount, Balance and FreezeAmount, which puts the stock back into
                    // the frozen state addMoveBill set up. The target loses Amount and Amount
                    // times Price, computed in SQL. The acting user comes from SystemUsers, not
                    // from a parameter.
                    commandText += "  UPDATE SH_MaterialBalance SET Amount=Amount+" + 
                        PublicFuction.CNullToDec(Amount) + ",Balance=Balance+" + PublicFuction.CNullToDec(Amount) + "*" + PublicFuction.CNullToDec(Price) + ",FreezeAmount=FreezeAmount+" +
                        PublicFuction.CNullToDec(Amount) + " ,UpdateUserID=" + BelleRia.Ado.SystemUsers.UserID + ",UpdateDate=getdate() WHERE MaterialID=" + SqlNumber(MaterialID)   +
                        " AND StoreHouseID=" + SqlNumber(StoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "'" +
                        "  UPDATE SH_MaterialBalance SET Amount=Amount-" + PublicFuction.CNullToDec(Amount) + ",Balance=Balance-" + PublicFuction.CNullToDec(Amount) + "*" + PublicFuction.CNullToDec(Price) + " ,UpdateUserID=" +
                        BelleRia.Ado.SystemUsers.UserID + ",UpdateDate=getdate() WHERE MaterialID=" + SqlNumber(MaterialID) + " AND StoreHouseID=" + SqlNumber(InStoreHouseID) + " AND BatchNo='" + SqlText(BatchNo) + "'  ";
                }
                // If no checked rows were found, refID stays empty and SqlNumber turns it into
                // null, so only sCID's own header is reset.
                commandText += "update SH_StoreHouseBill set isCheck=0,CheckUserID=null,CheckDate=null where ID in (" + SqlNumber(refID) + "," + SqlNumber(sCID) + ")  \r\n";
            }
            commandText = "BEGIN TRANSACTION \r\n" + commandText + " \r\nCOMMIT TRANSACTION";
            return BelleRia.DataSource.Execute(commandText, null).Code;
        }

        /// <summary>
        /// This doubles each single quote so the value can sit inside a quoted SQL literal. A null
        /// input returns null, which C# string concatenation turns into empty text, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns "null" for a null or empty input, and the input unchanged when it is the word null
        /// in any case or parses as an invariant-culture decimal; anything else throws
        /// ArgumentException, so a malformed number stops the whole build of the command text
        /// before anything is executed.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (string.IsNullOrEmpty(value))
                return "null";
            // The null test trims its input, but the value is returned untrimmed.
            // NumberStyles.Float allows spaces, a sign, a decimal point and an exponent, so "1e3"
            // is returned as written, while "1,000" has a thousands separator and throws.
            if (string.Equals(value.Trim(), "null", StringComparison.OrdinalIgnoreCase)
                || decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            throw new ArgumentException("数值格式不正确");
        }
    }
}
