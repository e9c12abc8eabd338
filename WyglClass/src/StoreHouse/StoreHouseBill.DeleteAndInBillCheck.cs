/*
 * Edits, deletes, approves and unapproves stock bills by building one multi-statement T-SQL batch
 * per call and running it inside SET XACT_ABORT ON with BEGIN/COMMIT TRANSACTION, so that its
 * statements all apply or all roll back. Most methods first read the bill and its
 * SH_StoreHouseBillDetail rows with separate queries and check month closing, backflush references
 * and IsCheck, returning a negative code before anything is written. Pending loss, transfer and
 * move bills reserve stock in SH_MaterialBalance.FreezeAmount, while approving an inbound bill
 * moves its quantities into Amount and Balance. delete and deleteDrawOut may call InBillUnCheck or
 * OutBillUnCheck on a fresh instance, which commit their own batch before the delete batch is
 * sent.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 库存单据类
    /// </summary>
    public partial class StoreHouseBill : BusinessBase
    {
        #region 告损方法

        /// <summary>
        /// 更新告损单据
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="BillNo"></param>
        /// <param name="InOutOpDate"></param>
        /// <param name="StoreHouseID"></param>        
        /// <param name="InOutUserID"></param>
        /// <param name="UpdateUserID"></param>
        /// <param name="UpdateDate"></param>
        /// <param name="Remark"></param>
        /// <param name="BillDetails"></param>
        /// <param name="LossCheckUserID"></param>
        /// <returns></returns>
        public int updateLoss(string ID, string BillNo, string InOutOpDate, string StoreHouseID, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark,
            string[] BillDetails, string LossCheckUserID)
        {
            // Both closing checks run before any SQL is built, so a refused edit changes nothing:
            // -1 when the month of InOutOpDate is already closed, -2 when the previous month is
            // still open. The third argument is the literal "0" here, where the delete methods
            // pass a storehouse ID.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate,StoreHouseID,"0") ) return -1;
            
            if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0")) return -2;

            // IsExistsBackFlush is true when some detail row's BackflushDetailId points at a
            // detail row of this bill; such a bill is left untouched and -4 is returned.
            if (IsExistsBackFlush(ID) == true)
            {
                return -4;
            }
            // SqlNumber throws on non-numeric IDs, so bad input stops here and no SQL is built.
            ID = SqlNumber(ID);
            StoreHouseID = SqlNumber(StoreHouseID);
            InOutUserID = SqlNumber(InOutUserID);
            UpdateUserID = SqlNumber(UpdateUserID);
            LossCheckUserID = SqlNumber(LossCheckUserID);
            BillNo = SqlText(BillNo);
            InOutOpDate = SqlText(InOutOpDate);
            UpdateDate = SqlText(UpdateDate);
            Remark = SqlText(Remark);
            // The header UPDATE is built first but sent last, at the head of the combined batch.
            // It writes the new StoreHouseID and BillNo and resets BuyBillID to 0.
            string strSql = "UPDATE SH_StoreHouseBill SET BillNo='" + BillNo + "',BuyBillID=0,StoreHouseID=" + StoreHouseID + ",InOutOpdate='" + InOutOpDate +
                "',InOutUserID=" + InOutUserID + ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate + "',Remark='" + Remark +
                "',LossCheckUserID=" + LossCheckUserID + " WHERE ID=" + ID + " \r\n";
            // The variables are declared once and reused by the statements added for every detail
            // row. The DELETE of the old detail rows runs after the header update in the same
            // batch.
            string strDetail = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            strDetail = strDetail + " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ID;

            // The bill is read now, before the batch runs, so strStoreHouseID is the storehouse
            // saved on the old version of the bill. The freeze release below therefore hits the
            // balance rows that the old version reserved, even if StoreHouseID is being changed.
            // If the bill is not found, it stays "0".
            string strStoreHouseID = "0";
            string strQuery = "SELECT * FROM Sh_StoreHouseBill   with (nolock) WHERE ID=" + ID;
            DataTable dtStoreHouseBill = new DataTable();
            BelleRia.DataSource.Query(strQuery, null, dtStoreHouseBill);
            if (dtStoreHouseBill.Rows.Count == 1)
            {
                strStoreHouseID = dtStoreHouseBill.Rows[0]["StoreHouseID"].ToString();
            }

            // Each old detail row adds one UPDATE that gives back its reservation. For example, an
            // old row with Amount 5 on batch B adds FreezeAmount=FreezeAmount-5 for its
            // MaterialID, the old storehouse and B. The values are captured now, even though the
            // rows themselves are deleted earlier in the batch.
            strQuery = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + ID;
            dtStoreHouseBill = new DataTable();
            BelleRia.DataSource.Query(strQuery, null, dtStoreHouseBill);
            for (int i = 0; i <= dtStoreHouseBill.Rows.Count - 1; i++)
            {
                string BatchNo = SqlText(dtStoreHouseBill.Rows[i]["BatchNo"].ToString());
                strDetail += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + dtStoreHouseBill.Rows[i]["Amount"].ToString() + " WHERE MaterialID=" +
                    dtStoreHouseBill.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=" + strStoreHouseID + " AND BatchNo='" + BatchNo + "'";

            }

            // With BillDetails null, the old details are still deleted and their freezes released,
            // so the bill ends up with no detail rows.
            if (BillDetails != null)
            {
                int i = 0;
                // i starts at 1 for the first element and is written as OrderID, so the saved
                // order follows the array order.
                foreach (String row in BillDetails)
                {
                    i = i + 1;
                    // Each element is an '&'-separated record. Field 0 is not read, and fields 1
                    // to 10 give material code, batch, price, amount, balance, buy date, out date,
                    // check result, remark and source detail ID. A record with fewer than 11
                    // fields makes the indexer throw IndexOutOfRangeException before any SQL is
                    // sent.
                    String MaterialCode = SqlText(row.Split('&')[1]);
                    String BatchNo = SqlText(row.Split('&')[2]);
                    String Price = SqlNumber(row.Split('&')[3]);
                    String Amount = SqlNumber(row.Split('&')[4]);
                    String Balance = SqlNumber(row.Split('&')[5]);
                    String LossMaterialBuyDate = SqlText(row.Split('&')[6]);
                    String LossMaterialOutDate = SqlText(row.Split('&')[7]);
                    String LossCheckResult = SqlText(row.Split('&')[8]);
                    String LossRemark = SqlText(row.Split('&')[9]);
                    // The source detail ID goes through SqlText and is written as a quoted string
                    // into fromDetialID.
                    String lastMaterialDetailID = SqlText(row.Split('&')[10]);

                    // @MaterialID is found by material code and @BillID by the new BillNo. The
                    // header UPDATE runs earlier in the same batch, so the new number already
                    // matches. A SELECT assignment that matches no row leaves the variable
                    // unchanged, so an unknown code reuses the previous row's material ID, or NULL
                    // for the first row.
                    strDetail += " SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + MaterialCode + "' " +
                        "SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + BillNo + "' " +
                        "INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,UpdateUserID,LossMaterialBuyDate,LossMaterialOutDate,LossCheckResult,Remark,fromDetialID)" +
                        "Values(@BillID," + i + ",@MaterialID,'" + BatchNo + "'," + Price + "," + Amount + "," + Balance + "," + UpdateUserID + ",'" +
                        LossMaterialBuyDate + "','" + LossMaterialOutDate + "','" + LossCheckResult + "','" + LossRemark + "','"+ lastMaterialDetailID +"') ";

                    // If the balance row exists, the loss amount is added to FreezeAmount; if not,
                    // a new row is inserted with Amount and Balance at 0 and FreezeAmount set to
                    // the loss quantity.
                    strDetail += " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' " +
                      "IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + decimal.Parse(Amount) + ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate +
                      "' WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' " +
                      "ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,FreezeAmount,UpdateUserID) VALUES(@MaterialID,'" + BatchNo +
                      "'," + StoreHouseID + ",0,0," + decimal.Parse(Amount) + "," + UpdateUserID + ") \r\n";

                }
            }
            // The detail statements follow the header UPDATE. The new freezes use the new
            // StoreHouseID passed in, while the releases use the storehouse read earlier.
            strSql+= strDetail;

            // With XACT_ABORT ON, any runtime error rolls back the whole transaction. Releasing
            // the old freezes, deleting the old details, inserting the new ones and adding the new
            // freezes happen together or not at all.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            // The result is the Code of the ReturnCode from DataSource.Execute. The guard codes
            // -1, -2 and -4 are returned before this point.
            return DataSource.Execute(strSql,null).Code;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="CID">需要删除的ID号</param>
        /// <returns>
        /// Code大于只等于0时，返回的是删除成功的行数  
        /// Code小于0时，返回一下错误代码;
        /// -1;年关帐 
        /// -2;月关帐
        /// -3;入库单审核状态不能被删除 
        /// -4;入库单被一张移库单引用，并且该移库单的调出仓库已经做了调出， -4被返回
        /// </returns>
        public int delete(string CID)
        {
            // SqlIdList passes each comma-separated part through SqlNumber. The rebuilt list is
            // used in the leading count and is then split again, so each bill is handled one at a
            // time.
            CID = SqlIdList(CID);
            // Any value of this parameter other than "0" makes an approved bill (IsCheck "1")
            // refusable with -3. "0" takes the unapprove-then-delete path below.
            string IsEnableAudit = new SystemParamValue().getParamValue("30502010", "1");
            string strSql = "declare @storehouseid bigint ";
            string str1 = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";
            int count = 0;
            int flag = 0;

            strSql = strSql + " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";

            string[] strCID = CID.Split(',');
            for (int p = 0; p < strCID.Length; p++)
            {
                // StoreHouseID, InStoreHouseID and InOutOpDate are declared outside the loop and
                // only refreshed when the bill row exists. An ID with no bill is therefore checked
                // against the previous bill's values, or against empty strings if it is the first.
                string s = strCID[p];
                str1 = "SELECT * FROM SH_StoreHouseBill WHERE ID=" + s;
                DataTable dt = new DataTable();
                DataSource.Query(str1, null, dt);
                if (dt.Rows.Count > 0)
                {
                    StoreHouseID = dt.Rows[0]["StoreHouseID"].ToString();
                    InStoreHouseID = dt.Rows[0]["InStoreHouseID"].ToString();
                    InOutOpDate = dt.Rows[0]["InOutOpDate"].ToString();

                    // With auditing on, an approved bill sets flag to -3 and is skipped. With
                    // auditing off, a bill in an open month whose previous month is closed, and
                    // that is not referenced by a move-out, is first unapproved through
                    // InBillUnCheck. That call commits on its own, and a negative result ends the
                    // whole method with that code before this batch is sent.
                    if (IsEnableAudit != "0")
                    {
                        if (dt.Rows[0]["IsCheck"].ToString() == "1")
                        {
                            flag = -3;
                            continue;
                        }
                    }
                    else if (!MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID) && MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID) && !IsOutFromMoveBill(s))
                    {
                        StoreHouseBill bill = new StoreHouseBill();
                        int num = bill.InBillUnCheck(s, SystemUsers.UserID.ToString());

                        if (num < 0) return num;
                    }
                }
                
                // The checks run in order -1, -2, -4. Each refused bill overwrites flag, so only
                // the last refusal's code can be returned.
                if ( MonthClosing.IsThisMonthClosing(InOutOpDate,StoreHouseID,StoreHouseID) )
                    flag = -1;
                else if ( !MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID))
                    flag = -2;
                else if (IsOutFromMoveBill(s))
                    flag = -4;
                else
                {
                    // Deletes the bill's detail rows and header, clears
                    // SH_MaterialApplyBuyBillDetail.StoreHouseBillID back to 0, and removes its
                    // rows in SH_StoreHouseBill_ApplyBuyDetail. Nothing runs until the whole batch
                    // is sent after the loop.
                    strSql = strSql +
                        " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + s + ") \n" +
                        " Delete SH_StoreHouseBill Where  ID IN( " + s + ") \n" +
                        " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + s + ") \n " +
                        "DELETE FROM SH_StoreHouseBill_ApplyBuyDetail WHERE StoreHouseBillID IN( " + s + ") \n";
                   
                    strSql += " Update SH_CheckResult SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + s + ") \n"; //删除关联检验单

                    // count is the number of bills queued for deletion, not a row count reported
                    // by the database.
                    count++;
                }
            }
            // All queued bills share one transaction, so if one statement fails, none of the
            // queued bills is deleted.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            DataTable dtAll = new DataTable();
            // The batch goes through DataSource.Query into dtAll. The value returned below comes
            // only from count and flag.
            DataSource.Query(strSql, null, dtAll);
            // Example: for IDs "3,4", where 3 is refused with -1 and 4 is queued, the method
            // returns 1. If both are refused, it returns the flag of bill 4.
            if (count == 0)
            {
                return flag;
            }
            else
                return count;
        }
        #endregion

        #region 删除调拨

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="CID">需要删除的ID号</param>
        /// <returns>
        /// Code大于只等于0时，返回的是删除成功的行数  
        /// Code小于0时，返回一下错误代码;
        /// -1;年关帐 
        /// -2;月关帐
        /// -3;调拨单据审核过的不能被删除
        /// -9100;单据已经被回冲了
        /// </returns>
        public int deleteDrawOut(string CID)
        {
            // The ID list is normalised the same way as in delete before any check.
            CID = SqlIdList(CID);


            //判断参数设置，是否启用审核功能，ture为启用，false表示不启用
            string IsEnableAudit = new SystemParamValue().getParamValue("30502010", "1");

            // IsBackflushOrRedOffset is asked about the whole normalised list at once, and a true
            // answer stops the call with -9100 before any bill is read.
            if (IsBackflushOrRedOffset(CID))
            {
                return -9100;
            }

            // @isred holds each bill's IsRed value when the batch runs, and decides whether its
            // freeze is released.
            string strSql = " declare @storehouseid bigint \r\n declare @isred tinyint \r\n";
            string str1 = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";
            int count = 0;
            int flag = 0;

            strSql = strSql + " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";

            string[] strCID = CID.Split(',');
            for (int p = 0; p < strCID.Length; p++)
            {
                string s = strCID[p];
                str1 = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + s;
                DataTable dt = new DataTable();
                DataSource.Query(str1, null, dt);
                if (dt.Rows.Count > 0)
                {
                    StoreHouseID = dt.Rows[0]["StoreHouseID"].ToString();
                    InStoreHouseID = dt.Rows[0]["InStoreHouseID"].ToString();
                    InOutOpDate = dt.Rows[0]["InOutOpDate"].ToString();

                    // With auditing off, every bill that exists is passed to OutBillUnCheck first,
                    // with no month checks beforehand. A negative code returns at once, and
                    // unapprovals already done for earlier IDs stay committed.
                    if (IsEnableAudit != "0")
                    {
                        if (dt.Rows[0]["IsCheck"].ToString() == "1")
                        {
                            flag = -3;
                            continue;
                        }
                    }
                    else //如果没有启动审核功能
                    {
                        //重新生成审核单据,如果当前出库的库存量加上归还单(单据日期小于当前出库单据)的数量仍然小于负数则不允许反审核
                        StoreHouseBill bill = new StoreHouseBill();
                        int num = bill.OutBillUnCheck(s, SystemUsers.UserID.ToString());

                        if (num < 0) return num;
                    }
                }
                // Only the two closing checks apply here. Each refusal overwrites flag, and the
                // bill's statements are not added.
                if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID))
                    flag = -1;
                else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID))
                    flag = -2;
                else
                {
                    // The storehouse and IsRed are read again inside the batch, so the statements
                    // that follow use the values current at execution time.
                    strSql += " SELECT  @storehouseid=StoreHouseID,@isred=IsRed FROM SH_StoreHouseBill  with (nolock)  WHERE ID=" + s + " \n";




                    str1 = "SELECT * FROM Sh_StoreHouseBillDetail  with (nolock)  WHERE StoreHouseBillID=" + s;
                    DataTable dt1 = new DataTable();
                    DataSource.Query(str1, null, dt1);
                    // Each detail releases its Amount from FreezeAmount only when @isred<>1. A
                    // bill with IsRed 1 leaves freezes alone, and a NULL IsRed also skips the
                    // update, because a comparison with NULL is not true. Example: Amount 3 gives
                    // FreezeAmount-3 at the bill's storehouse and batch.
                    for (int i = 0; i <= dt1.Rows.Count - 1; i++)
                    {
                        strSql += " IF @isred<>1  UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + dt1.Rows[i]["Amount"].ToString() + " WHERE MaterialID=" +
                            dt1.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + SqlText(dt1.Rows[i]["BatchNo"].ToString()) + "' ";
                    }

                    // The bill's details and header are deleted after its freeze release, and the
                    // link in SH_CheckResult is reset to 0.
                    strSql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + s + ") \n" +
                           " Delete SH_StoreHouseBill Where  ID IN( " + s + ") \n";
                    strSql += " Update SH_CheckResult SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + s + ") \n"; //删除关联检验单
                    // count grows only for queued bills. It decides, as in delete, between
                    // returning the count and the last flag.
                    count++;
                }
            }
            // As in the other delete methods, the queued statements of all bills run in one
            // transaction through Query.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            DataTable dtAll = new DataTable();
            DataSource.Query(strSql, null, dtAll);
            if (count == 0)
            {
                return flag;
            }
            else
                return count;
        }
        #endregion

        #region 删除移库

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="CID">需要删除的ID号</param>
        /// <returns>
        /// Code大于只等于0时，返回的是删除成功的行数  
        /// Code小于0时，返回一下错误代码;
        /// -1;年关帐 
        /// -2;月关帐
        /// -3;移库单据有效的不能被删除
        /// -5;被当前报工引用
        /// </returns>
        public int deleteMove(string CID)
        {
            // IDs are normalised through SqlIdList before they are put into the SQL.
            CID = SqlIdList(CID);
            // @lastrefid starts at 0, and after each bill it holds that bill's RefID, or 0 when it has none.
            string strSql = " declare @storehouseid bigint \r\n declare @instorehouseid bigint \r\n declare @flag varchar(20) \r\n declare @refid bigint \r\n declare @lastrefid bigint \r\n set @lastrefid=0 \r\n";
            string str1 = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";
            int count = 0;
            int flag = 0;
            // IsCheck is declared outside the loop, so an ID with no bill row keeps the previous
            // bill's value.
            string IsCheck = "0";
            strSql = strSql + " Select Count(*) As Count From SH_StoreHouseBill  with (nolock)  Where ID IN( " + CID + ") \n";

            string[] strCID = CID.Split(',');
            for (int p = 0; p < strCID.Length; p++)
            {
                string s = strCID[p];
                str1 = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + s;
                DataTable dt = new DataTable();
                DataSource.Query(str1, null, dt);
                if (dt.Rows.Count > 0)
                {
                    StoreHouseID = dt.Rows[0]["StoreHouseID"].ToString();
                    InStoreHouseID = dt.Rows[0]["InStoreHouseID"].ToString();
                    InOutOpDate = dt.Rows[0]["InOutOpDate"].ToString();
                    IsCheck = dt.Rows[0]["IsCheck"].ToString();
                }
                
                // Here the third closing argument is InStoreHouseID. The checks run in order -1,
                // -2, -3 (the bill is referenced by a move-out), then -4 for IsCheck "1".
                if (MonthClosing.IsThisMonthClosing(InOutOpDate,StoreHouseID,InStoreHouseID))
                    flag = -1;
                else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, InStoreHouseID))
                    flag = -2;
                else if (IsOutFromMoveBill(s))
                    flag = -3;
                else if (IsCheck == "1")
                    flag = -4;
                else
                {
                    // A backflush reference returns -5 at once. The batch built so far is dropped,
                    // so no bill in the call is deleted.
                    if (IsExistsBackFlush(s))
                    {
                        return -5;
                    }

                    // The batch reads the bill's source storehouse, destination storehouse,
                    // BusinessFlag and RefID into variables at execution time.
                    strSql += " SELECT @storehouseid=StoreHouseID,@instorehouseid=InStoreHouseID,@flag=BusinessFlag,@refid=RefID FROM SH_StoreHouseBill WHERE ID=" + s + " \n";
                    // The freeze release sits inside IF @lastrefid<>ID BEGIN ... END. It is
                    // skipped when the previous bill's RefID is this bill, so a pair is released
                    // only once. SET @refid=@refid changes nothing but keeps the block non-empty
                    // when the bill has no details, since T-SQL rejects an empty BEGIN...END.
                    strSql += " IF @lastrefid<>" + s + " BEGIN SET @refid=@refid";

                    str1 = "SELECT * FROM Sh_StoreHouseBillDetail  with (nolock)  WHERE StoreHouseBillID=" + s;
                    DataTable dt1 = new DataTable();
                    DataSource.Query(str1, null, dt1);
                    for (int i = 0; i <= dt1.Rows.Count - 1; i++)
                    {
                        string BatchNo = SqlText(dt1.Rows[i]["BatchNo"].ToString());
                        // When BusinessFlag is '9008', the quantity is released at the source
                        // storehouse. Otherwise it is released at the destination storehouse. The
                        // amount is wrapped in parentheses, so a negative Amount still gives valid
                        // SQL.
                        strSql += " IF @flag='9008' BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt1.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" +
                            dt1.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + BatchNo + "' END " +
                            " ELSE  BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt1.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" +
                            dt1.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@instorehouseid  AND BatchNo='" + BatchNo + "' END ";
                    }
                    strSql += " END";
                    // RefID is kept for the next bill's check, with NULL turned into 0.
                    strSql += " SET @lastrefid=ISNULL(@refid,0) \r\n";

                    strSql += " DELETE SH_StoreHouseBillDetail WHERE StoreHouseBillID=" + s;
                    strSql += " DELETE SH_StoreHouseBill WHERE ID=" + s;

                    // The paired bill named by RefID is deleted with this one. When @refid is
                    // NULL, or that bill was already deleted, these statements match no rows.
                    strSql += " DELETE SH_StoreHouseBillDetail WHERE StoreHouseBillID=@refid";
                    strSql += " DELETE SH_StoreHouseBill WHERE ID=@refid";

                    count++;
                }
            }
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            DataTable dtAll = new DataTable();
            DataSource.Query(strSql, null, dtAll);
            if (count == 0)
            {
                return flag;
            }
            else
                return count;
        }
        #endregion

        #region 删除告损单
        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="CID">需要删除的ID号</param>
        /// <returns>
        /// Code大于只等于0时，返回的是删除成功的行数  
        /// Code小于0时，返回一下错误代码;
        /// -1;年关帐 
        /// -2;月关帐
        /// -99;已经审核单据不能被删除
        /// </returns>
        public int deleteLoss(string CID)
        {
            // The IDs are normalised through SqlIdList before they are built into the SQL.
            CID = SqlIdList(CID);
            string strSql = " declare @storehouseid bigint \r\n declare @isred tinyint \r\n";
            string str1 = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";
            string IsCheck = "0";
            var flag = 0;
            int count = 0;

            strSql = strSql + " Select Count(*) As Count From SH_StoreHouseBill  with (nolock)  Where ID IN( " + CID + ") \n";

            string[] strCID = CID.Split(',');
            for (int p = 0; p < strCID.Length; p++)
            {
                string s = strCID[p];
                str1 = "SELECT * FROM SH_StoreHouseBill  with (nolock)  WHERE ID=" + s;
                DataTable dt = new DataTable();
                DataSource.Query(str1, null, dt);
                if (dt.Rows.Count > 0)
                {
                    StoreHouseID = dt.Rows[0]["StoreHouseID"].ToString();
                    InStoreHouseID = dt.Rows[0]["InStoreHouseID"].ToString();
                    InOutOpDate = dt.Rows[0]["InOutOpDate"].ToString();
                    IsCheck = dt.Rows[0]["IsCheck"].ToString();
                }
                // The closing checks come first, then an approved bill (IsCheck "1") gives -99. As
                // elsewhere, only the last refusal is kept.
                if (MonthClosing.IsThisMonthClosing(InOutOpDate,StoreHouseID,StoreHouseID))
                    flag = -1;
                else if (!MonthClosing.IsLastMonthClosing(InOutOpDate,StoreHouseID,StoreHouseID))
                    flag = -2;
                else if (IsCheck == "1")
                    flag = -99;
                else//因为出库是负数所以要加
                {

                    // A backflush reference returns -4 at once, and nothing queued for earlier IDs
                    // is run.
                    if (IsExistsBackFlush(s))
                    {
                        return -4;
                    }

                    strSql += " SELECT  @storehouseid=StoreHouseID FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + s + " \n";

                    str1 = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + s;
                    DataTable dt1 = new DataTable();
                    DataSource.Query(str1, null, dt1);
                    // The freeze is released only when the bill's IsCheck, read through
                    // CNullToInt, is 2 or less. Each detail subtracts its Amount at the storehouse
                    // read inside the batch.
                    if (PublicFuction.CNullToInt(dt.Rows[0]["IsCheck"]) <= 2)
                    {
                        for (int i = 0; i <= dt1.Rows.Count - 1; i++)
                        {
                            string BatchNo = SqlText(dt1.Rows[i]["BatchNo"].ToString());
                            strSql += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + dt1.Rows[i]["Amount"].ToString() + " WHERE MaterialID=" +
                                dt1.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + BatchNo + "'";
                        }
                    }

                    // Only the details and the header are deleted. Unlike delete, no link rows in
                    // other tables are reset.
                    strSql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + s + ") \n" +
                        " Delete SH_StoreHouseBill Where  ID IN( " + s + ") \n";
                    count++;
                }
            }
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            DataTable dtAll = new DataTable();
            DataSource.Query(strSql, null, dtAll);
            if (count == 0)
            {
                return flag;
            }
            else
                return count;
        }
        #endregion

        /// <summary>
        /// 判断入库单是否已被回冲领料引用。
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsExistsBackFlush(string ID)
        {
            // The inner query collects the detail IDs of the given bill, and the outer query looks
            // for any detail row whose BackflushDetailId is in that set. For a bill with no
            // details, the left join yields only NULL, which matches nothing, so the result is
            // false.
            string strSql = @" select 1 from SH_StoreHouseBillDetail   with (nolock) where BackflushDetailId in ( select b.ID from SH_StoreHouseBill a  with (nolock)  left join SH_StoreHouseBillDetail b  with (nolock)  on a.ID = b.StoreHouseBillID  where a.ID = '" + SqlText(ID) + "') ";

            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            if (dt.Rows.Count > 0) return true; else return false;

        }

        /// <summary>
        /// Rebuilds a comma-separated ID list with each element passed through SqlNumber. For
        /// example "12,7" becomes the two cleaned values joined again with ",".
        /// </summary>
        private static string SqlIdList(string CID)
        {
            return string.Join(",", CID.Split(',').Select(v => SqlNumber(v)));
        }
        /// <summary>
        /// 审核入库单，并将单据明细的数量计入库存
        /// </summary>
        /// <param name="BillID">入库单据ID</param>
        /// <param name="CheckUserID">审核人ID</param>
        /// <param name="UpdateUserID">操作用户ID</param>
        /// <returns>  
        /// -9100 : 单据已经被回冲了，不能审核
        /// 其他为执行结果代码
        /// </returns>
        public int InBillCheck(string BillID, string CheckUserID, string UpdateUserID)
        {
            // A bill that IsBackflushOrRedOffset reports returns -9100 before its ID is normalised
            // or anything is read.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;
            }

            BillID = SqlNumber(BillID);
            CheckUserID = SqlNumber(CheckUserID);
            UpdateUserID = SqlNumber(UpdateUserID);
            string strSql = "";
            // CheckDate is DateTime.Now formatted in the current culture and written as a quoted
            // string, so SQL Server must be able to parse that format.
            string CheckDate = System.DateTime.Now.ToString();

            //更改审核状态
            string strUpdate = "UPDATE SH_StoreHouseBill SET IsCheck=1,CheckUserID=" + CheckUserID + ",CheckDate='" + CheckDate + "'  WHERE ID=" + BillID + " \r\n";

            // The detail select runs first; the status update is sent inside the stock
            // transaction below, so the bill is only marked approved when the balance batch
            // succeeds.
            string strQuery = " SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=" + BillID;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strQuery, null, dt);
            // XACT_ABORT and @count open the batch, with the status update placed before the
            // upserts.
            strSql = "SET XACT_ABORT ON \r\nDECLARE @count int \r\n" + strUpdate;

            // A bill with no detail rows is still marked approved, with no balance changes.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string MaterialID = dr["MaterialID"].ToString();
                    string BatchNo = SqlText(dr["BatchNo"].ToString());
                    string StoreHouseID = dr["StoreHouseID"].ToString();
                    string Amount = dr["Amount"].ToString();
                    decimal Price = PublicFuction.CNullToDec(dr["Price"]);
                    decimal Balance = PublicFuction.CNullToDec(dr["Balance"]);
                    // Upsert per detail row. An existing balance row gets Amount and Balance added
                    // and Price overwritten; otherwise a new row is inserted. Example: a row with
                    // Amount 10, plus a detail with Amount 4 and Balance 40, ends with Amount 14,
                    // Balance raised by 40 and Price set to the detail's price.
                    strSql += " SELECT @count=COUNT(*) FROM SH_MaterialBalance   with (nolock) WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' " +
                        "IF @count>0 UPDATE SH_MaterialBalance SET Amount=Amount+(" + Amount + "),Balance=Balance+(" + Balance + "),Price=" + Price + ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + System.DateTime.Now.ToString() + "' WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + BatchNo + "' " +
                        "ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,Price,UpdateUserID) VALUES(" + MaterialID + ",'" + BatchNo +
                        "'," + StoreHouseID + "," + Amount + "," + Balance + "," + Price + "," + UpdateUserID + ") \r\n";
                }
            }

            // BEGIN TRANSACTION is put in front of the whole text, so the status update and every
            // upsert commit together.
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute(strSql, null);

            // Only Code 100 from Execute leads to BuyBill.ChangeCheckState with the bill ID as
            // Int64, and that call's code becomes the result. Any other Code is returned as it is.
            if (rc.Code == 100)
            {
                rc = new BuyBill().ChangeCheckState(PublicFuction.CStrToInt64(BillID));
            }
            return rc.Code;
        }

        /// <summary>
        /// 反审核入库单，如果库存剩余数量不足则不允许反审核
        /// </summary>
        /// <param name="BillID">入库单据ID</param>
        /// <param name="UpdateUserID">操作用户ID</param>
        /// <returns>  
        /// -9030 : 已有归还单，不能反审核
        /// -10 : 已经关帐
        /// -5 : 数量不足大于数据库的数量所以失败失败。                  
        /// -9100  单据已经被回冲了，不能反审核
        /// 其他为执行结果代码
        /// </returns>
        public int InBillUnCheck(string BillID, string UpdateUserID)
        {
            // Bills that IsBackflushOrRedOffset reports return -9100, and bills for which
            // MaterialReturned.IsRetunedBill returns 1 return -9030, both before the ID is
            // normalised.
            if (IsBackflushOrRedOffset(BillID))
            {
                return -9100;
            }

            int isRetunedState = new MaterialReturned().IsRetunedBill(BillID);
            if (isRetunedState == 1)
            {
                return -9030;
            }

            BillID = SqlNumber(BillID);
            UpdateUserID = SqlNumber(UpdateUserID);
            string strWhere = "";
            string strSql = "";
            string StoreHouseID = "";
            string InStoreHouseID = "";
            string InOutOpDate = "";
            //入库单验证月结 年结
            string str1 = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + BillID;
            DataTable dt1 = new DataTable();
            BelleRia.DataSource.Query(str1, null, dt1);
            if (dt1.Rows.Count > 0)
            {
                StoreHouseID = dt1.Rows[0]["StoreHouseID"].ToString();
                InStoreHouseID = dt1.Rows[0]["InStoreHouseID"].ToString();
                InOutOpDate = dt1.Rows[0]["InOutOpDate"].ToString();
            }
            // Only the current month's closing is checked here; a closed month returns -10.
            // Whether the previous month is closed is not checked. If the bill is missing, empty
            // strings are passed.
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, StoreHouseID))
            {
                return -10; //年结
            }
            //重新生成审核单据,如果剩余数量小于负数则不能反审核
            string str = " SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=" + BillID;
            DataTable dt = new DataTable();

            BelleRia.DataSource.Query(str, null, dt);
            strWhere = "";

            // Pre-check before any write: for each detail, the available stock is
            // Amount-FreezeAmount of the matching balance row. If that is less than the detail's
            // Amount, -5 is returned. Example: Amount 10 and FreezeAmount 4 leave 6, so a detail
            // of 7 fails. A detail with no balance row passes this check.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string MaterialID = dr["MaterialID"].ToString();
                    string BatchNo = SqlText(dr["BatchNo"].ToString());
                    string StoreHouseID_In = dr["StoreHouseID"].ToString();
                    string Amount = dr["Amount"].ToString();


                    strWhere = " SELECT Amount-FreezeAmount as BalanceAmount FROM SH_MaterialBalance  with (nolock)  WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID_In + " AND BatchNo='" + BatchNo + "'";

                    DataTable dtMaterialBalance = new DataTable();
                    BelleRia.DataSource.Query(strWhere, null, dtMaterialBalance);
                    if (dtMaterialBalance != null && dtMaterialBalance.Rows.Count > 0)
                    {
                        string BalanceAmount = dtMaterialBalance.Rows[0]["BalanceAmount"].ToString();

                        if (decimal.Parse(BalanceAmount) < decimal.Parse(Amount))
                        {
                            return -5;
                        }
                    }
                }
            }


            //更改审核状态
            string strUpdate = "UPDATE SH_StoreHouseBill SET IsCheck=0,CheckUserID=0 WHERE ID=" + BillID + " \r\n";
            // The details are queried a second time here to build the write statements, after the
            // pre-check has passed.
            str = " SELECT A.*,B.StoreHouseID FROM [SH_StoreHouseBillDetail] A   with (nolock) LEFT JOIN [SH_StoreHouseBill] B   with (nolock) ON A.StoreHouseBillID=B.ID WHERE A.StoreHouseBillID=" + BillID;
            dt = new DataTable();
            BelleRia.DataSource.Query(str, null, dt);
            // As in InBillCheck, XACT_ABORT is set and the status reset (IsCheck 0, CheckUserID 0)
            // comes before the balance changes.
            strSql = "SET XACT_ABORT ON \r\n" + strUpdate;
            strWhere = "";

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string MaterialID = dr["MaterialID"].ToString();
                    string BatchNo = SqlText(dr["BatchNo"].ToString());
                    string StoreHouseID_In = dr["StoreHouseID"].ToString();
                    string Amount = dr["Amount"].ToString();
                    decimal Price = PublicFuction.CNullToDec(dr["Price"]);
                    decimal Balance = PublicFuction.CNullToDec(dr["Balance"]);
                    // Subtracts the detail's Amount and Balance from the matching balance row and
                    // leaves Price unchanged.
                    strSql += " UPDATE SH_MaterialBalance SET Amount=Amount-(" + Amount + "),Balance=Balance-(" + Balance + "),UpdateUserID=" + UpdateUserID +
                        ",UpdateDate='" + System.DateTime.Now.ToString() + "' WHERE MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID_In + " AND BatchNo='" + BatchNo + "'  \n";
                    // A balance row whose Amount falls to exactly 0 is deleted, whatever its
                    // Balance or FreezeAmount. The "---" in the string comments out the rest of
                    // that SQL line, and the trailing \n ends it, so the next statement still
                    // runs.
                    strSql += "delete from SH_MaterialBalance  where amount=0 and MaterialID=" + MaterialID + " AND StoreHouseID=" + StoreHouseID_In + " AND BatchNo='" + BatchNo + "' ---如果数量为0,则删除此库存 \n";

                }
            }

            // The transaction covers the status reset, all subtractions and the zero-row deletes
            // together.
            strSql = "BEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.Execute(strSql, null);

            // As in InBillCheck, Code 100 leads to BuyBill.ChangeCheckState, whose code is then
            // returned.
            if (rc.Code == 100)
            {
                rc = new BuyBill().ChangeCheckState(PublicFuction.CStrToInt64(BillID));
            }
            return rc.Code;
        }
    }
}
