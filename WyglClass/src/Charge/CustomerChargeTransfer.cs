/*
 * Moves a house's charge detail records from one occupant to another when ownership, tenancy or
 * move-in changes. When the transfer date falls inside a record's billing period, the record is
 * split at that date. Each public Do* method reads candidate records through one of the Query*
 * methods, takes the date and per-record entries from a '#'-separated TransferInfo string, and
 * picks a branch by comparing the date with the record's period. Before a branch changes a record,
 * it copies that record to the backup table. It then rewrites the record, inserts the other share
 * or reassigns the record whole, and links the backup to the newest detail and contract IDs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// Keeps no fields, so each method works only from its arguments, the database and the current
    /// web session's UserID. The private helpers are run by the Do* methods in a fixed order
    /// (backup, update, add, link) for each record.
    /// </summary>
    public class CustomerChargeTransfer
    {
        /// <summary>
        /// 业主转让时查询某个房间的收款记录
        /// </summary>
        public DataTable QueryGeneralCharge(string HouseID, string CustomerID)
        {
            // Keeps checked records (ischeck=1) of charge item types 1 and 2 whose IsPaid is not
            // 2, for this house and the given customer. Because f is tested in the WHERE, a detail
            // row whose standard or item row is missing drops out, even though f is left-joined.
            string strMainWhere = " where 1 = 1 and f.ChargeItemTypeID in ('1','2') and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@ChargeCustomerID";
            // Sorts by the house's orderstr, then charge standard, then period start. The house
            // OrderID and the meter type and order are appended after the where clause, so they
            // only break ties.
            string strOrderBy = " order by  y.orderstr,a.chargeid,a.calcstartdate  ";
            // The batch runs two statements. The first fills @CustomerID from the house's sale
            // with TenementStatus '1' and returns no rows, so the detail select is the result set
            // that DataSource.Query loads. The meter and house joins are left joins, so a record
            // without a meter still appears, with a null MeterName.
            string strSQL = " declare @CustomerID bigint " +
                   " select @CustomerID=b.id " +
                   " from Wygl_Tenement_Sales a " +
                   " left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID " +
                   " left join CRM_HouseInfo c on c.ID = a.BelongHouseID " +
                   " where a.HouseID =@HouseID and a.TenementStatus='1' " +
                   " select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName " +
                   " from Wygl_Charge_CustomerChargeDetail a  with (nolock) " +
                   " left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id " +
                   " left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID " +
                   " left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID " +
                   " left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID " +
                   " left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID " +
                   " left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID " +
                   " " + strMainWhere + strOrderBy + ",y.OrderID,d.MeterTypeID,d.OrderID";
            ParameterList p = new ParameterList();
            // HouseID is bound as bigint and the customer as a 36-character varchar, the same
            // parameter shape this class uses for customer IDs everywhere.
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            p.addParameter("@ChargeCustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
            DataTable TempTable = new DataTable();
            // DoCustomerChargeTransfer and DoCustomerChargeTransferNew loop over this table. An
            // empty table makes their loops do nothing, and they then return true because their
            // ReturnCode starts at 0.
            ReturnCode result = DataSource.Query(strSQL, p, TempTable);
            return TempTable;
        }

        /// <summary>
        /// 业主转让时查询某个房间的收款记录
        /// </summary>
        public DataTable QueryHouseGeneralCharge(string HouseID, string RentCustomerID)
        {
            // Uses the same columns and joins as QueryGeneralCharge, but selects records of every
            // customer of the house except RentCustomerID. It leaves out records with a nonzero
            // FrozenChargeSum and has no ORDER BY, so row order is left to the server.
            string strSQL = "select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName " +
                   " from Wygl_Charge_CustomerChargeDetail a   with (nolock) " +
                   " left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id " +
                   " left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID " +
                   " left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID " +
                   " left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID " +
                   " left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID " +
                   " left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID " +

                   " where 1 = 1 and f.ChargeItemTypeID in ('1','2') and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid <>@RentCustomerID " +
                   " and isnull(a.FrozenChargeSum,0)=0 --不包括挂帐的 \r\n";

            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            // RentCustomerID is compared with <>, so rows whose customerid is null are dropped as
            // well, since a comparison with null is never true in SQL.
            p.addParameter("@RentCustomerID", System.Data.SqlDbType.VarChar, 36, RentCustomerID);
            DataTable TempTable = new DataTable();
            ReturnCode result = DataSource.Query(strSQL, p, TempTable);
            return TempTable;
        }

        /// <summary>
        /// 业主转让时查询某个房间的收款记录
        /// </summary>
        public DataTable QueryGeneralCharge2(string HouseID, string NewCustomerID)
        {
            // Has no customer filter. It keeps records where ActualChargeSum - PaidChargeSum
            // differs from DelaySum and the outstanding principal is positive. Example: actual
            // 500, paid 200, frozen 0 and DelaySum 20 with nothing discounted or paid on it gives
            // 300 against 20, and 500 - 0 - 200 - 20 = 280 > 0, so the row is kept. With paid 480
            // instead, 20 equals DelaySum and the row is dropped.
            string strMainWhere = " where 1 = 1 and f.ChargeItemTypeID in ('1','2') and a.IsPaid <> 2 and a.ischeck=1 AND (ActualChargeSum-PaidChargeSum) <> DelaySum AND (ActualChargeSum - FrozenChargeSum - PaidChargeSum - (DelaySum - DelayDiscount - DelayPaidSum))>0 and y.id= @HouseID \r\n";
            string strOrderBy = " order by  y.orderstr,a.chargeid,a.calcstartdate  ";
            // Same two-statement batch and joins as QueryGeneralCharge; only the WHERE differs.
            // DoCustomerChargeTransfer2 then narrows the rows further to the IDs listed in its
            // TransferInfo.
            string strSQL = " declare @CustomerID bigint " +
                   " select @CustomerID=b.id " +
                   " from Wygl_Tenement_Sales a " +
                   " left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID " +
                   " left join CRM_HouseInfo c on c.ID = a.BelongHouseID " +
                   " where a.HouseID =@HouseID and a.TenementStatus='1' " +
                   " select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName " +
                   " from Wygl_Charge_CustomerChargeDetail a  with (nolock) " +
                   " left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id " +
                   " left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID " +
                   " left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID " +
                   " left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID " +
                   " left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID " +
                   " left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID " +
                   " " + strMainWhere + strOrderBy + ",y.OrderID,d.MeterTypeID,d.OrderID";
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            DataTable TempTable = new DataTable();
            ReturnCode result = DataSource.Query(strSQL, p, TempTable);
            return TempTable;
        }

        /// <summary>
        /// 入伙登记时查询某个上一业主收款明细表
        /// </summary>
        public DataTable QueryGeneralChargeForMoveIn(string HouseID, string CustomerID, string MoveInDate)
        {
            // Move-in form: only charge item type '1' records of the given customer for this
            // house, with the same checked and IsPaid filters as the other queries.
            string strMainWhere = " where 1 = 1 and f.ChargeItemTypeID = '1' and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@CustomerID \r\n";
            string strOrderBy = " order by  y.orderstr,a.chargeid,a.calcstartdate  ,y.OrderID ";
            // Leaves out the meter join, so unlike the other queries the table has no MeterName
            // column. DoCustomerChargeTransferForMoveIn reads no meter field, so it does not need
            // one.
            string strSQL = " select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName from Wygl_Charge_CustomerChargeDetail a  with (nolock) " +
                   " left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id " +
                   " left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID " +
                   " left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID " +
                   " left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID " +
                   " left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID " +
                   " " + strMainWhere + strOrderBy;
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
            DataTable TempTable = new DataTable();
            ReturnCode result = DataSource.Query(strSQL, p, TempTable);
            return TempTable;
        }

        /// <summary>
        /// 业主转让
        /// </summary>
        public bool DoCustomerChargeTransfer(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            string TransferDate = "";
            // The date is the first '#' element. Example: "2024-03-15#0&0&1001#1&80&1002" gives
            // "2024-03-15". A string that starts with '#' gives an empty date.
            if (TransferInfo != null && TransferInfo.Length > 0)
            {
                TransferDate = TransferInfo.Split('#')[0];
            }
            if (TransferDate == null || TransferDate.Length == 0)
            {
                // Falls back to today in yyyy-MM-dd form, which DateTime.Parse reads back for each
                // record below.
                TransferDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            // TransferInfo is '#'-separated: element 0 is the transfer date, each later element is
            // an '&'-separated entry whose fields are a flag, an amount and the charge detail ID.
            // Reaching here with a null TransferInfo throws, even though the date fallback above
            // tolerates it.
            string[] arrTransferInfo = TransferInfo.Split('#');
            // Maps each charge detail ID to its whole entry text. Example: the string above yields
            // "1001" -> "0&0&1001" and "1002" -> "1&80&1002".
            Dictionary<string, string> TransferInfoDic = new Dictionary<string, string>();
            // Starts at index 1 to skip the date. An empty element, such as the one after a
            // trailing '#', is ignored.
            for (int i = 1; i <= arrTransferInfo.Length - 1; i++)
            {
                if (!string.IsNullOrEmpty(arrTransferInfo[i]))
                {
                    // Entries are keyed by their third '&' field (the charge detail ID); only the
                    // first entry for an ID is kept, and an entry with fewer than three fields
                    // throws.
                    if (!TransferInfoDic.ContainsKey(arrTransferInfo[i].Split('&')[2]))
                    {
                        TransferInfoDic.Add(arrTransferInfo[i].Split('&')[2], arrTransferInfo[i]);
                    }
                }
            }
            ReturnCode r = new ReturnCode();
            // Because r starts at 0, a call that processes no record reports success.
            r.Code = 0;
            //查询出被转让房间的收款信息[隐含条件:被转让条件:上一业户未被转让到别的房间的收款明细项目]
            DataTable dt = QueryGeneralCharge(HouseID, OldCustomerID);
            // Holds the reassign statement for the branch that only changes CustomerID.
            string strSQL = "";
            foreach (DataRow r1 in dt.Rows)
            {
                // The ID's string form must equal the entry's third field exactly, so "1001"
                // matches but "01001" does not.
                string sChargeDetailID = r1["ID"].ToString();
                // Only records named in TransferInfo are moved; every other record of the old
                // occupant stays as it is.
                if (!TransferInfoDic.ContainsKey(sChargeDetailID))
                {
                    continue;
                }
                else
                {
                    // Records with a pending discount request are skipped, so they remain with the
                    // old occupant.
                    if (new ShouldChargeDiscount().IsInDiscountBPM(sChargeDetailID))
                    {
                        continue;
                    }
                }
                // Names over 10 characters are cut to 6 plus "..." so the edit remark written in
                // CustomerChargeDetailAdd stays short.
                string sCustomerName = r1["CustomerName"].ToString().Length > 10 ? r1["CustomerName"].ToString().Substring(0, 6) + "..." : r1["CustomerName"].ToString();
                string sHouseName = r1["HouseName"].ToString();
                string sChargeName = r1["ChargeName"].ToString();
                // Each date passes through CNullToDate before Convert.ToDateTime. The
                // should-charge date is formatted yyyy-MM-dd and the calc dates yyyy.MM.dd. Both
                // forms are ten characters and fit the 10-character varchar date parameters of the
                // add and update procedures.
                string sShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                // A direct cast; a null CalcStartDate or CalcEndDate throws here even though the
                // formatted strings above go through CNullToDate.
                DateTime dCalcStartDate = (DateTime)r1["CalcStartDate"];
                DateTime dCalcEndDate = (DateTime)r1["CalcEndDate"];
                // Parsed inside the loop, but from the same TransferDate string each time, so
                // every record is compared against one date.
                DateTime dTransferDate = DateTime.Parse(TransferDate);
                string sAmount = r1["Amount"].ToString();
                string sPrice = r1["Price"].ToString();
                string sActualChargeSum = r1["ActualChargeSum"].ToString();
                string sIsCheck = r1["IsCheck"].ToString();
                string sCheckUserID = r1["CheckUserID"].ToString();
                // CheckDate also goes through CNullToDate before formatting. It is then handed
                // unchanged to each CustomerChargeDetailUpdate call for this record.
                string sCheckDate = PublicFuction.CNullToDate(r1["CheckDate"]).ToString("yyyy-MM-dd");
                string sDiscount = r1["Discount"].ToString();
                string sIsPaid = r1["IsPaid"].ToString();
                string sChargeItemID = r1["ChargeItemID"].ToString();
                string sChargeID = r1["ChargeID"].ToString();
                string sChargeSource = r1["ChargeSource"].ToString();
                string sPaidChargeSum = r1["PaidChargeSum"].ToString();
                // In this method, a record enters a branch only when FrozenChargeSum is zero or
                // less.
                decimal dFrozenChargeSum = PublicFuction.CNullToDec(r1["FrozenChargeSum"]);
                // A first field of "0" means the split is computed by day proration; any other
                // value means the amount in the second field is used as given.
                string sOldChargeSum = "0";
                sOldChargeSum = TransferInfoDic[sChargeDetailID].Split('&')[0];
                // The second field is read even when the first is "0". It is used only when the
                // first field is not "0", or, in the ended-period branch, when the first field
                // equals "1".
                string sChargeSum = TransferInfoDic[sChargeDetailID].Split('&')[1];
                // SaveOldChargeDetail fills this value, and both link updates for this record use
                // it as their row key.
                long backUpID = 0;

                // Transfer falls strictly inside the billing period and nothing is frozen: the
                // record is cut at the day before the transfer and the rest becomes a new record
                // for the new occupant. Frozen records (FrozenChargeSum > 0) fall through every
                // branch and are left untouched.
                if (dTransferDate > dCalcStartDate && dTransferDate < dCalcEndDate && dFrozenChargeSum <= 0)
                {
                    //这种情况要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    if (sIsPaid == "0")
                    {
                        decimal NewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            // Example: actual 300 for 2024-01-01..2024-01-30, transfer 2024-01-11,
                            // flag "0". The old occupant's share is 100.0 and the new occupant's
                            // is 200.0. With a discount of 10, the old record is updated to 110
                            // and the new record gets 200.
                            NewChargeSum2 = CalcOldCustomerCharge(decimal.Parse(sActualChargeSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            // With a nonzero flag, the second field is the old occupant's share as
                            // typed. For example, "1&80&1001" keeps 80 and moves 220 of a 300
                            // record.
                            NewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        // The part after the transfer goes to the new occupant; the discount is
                        // added back to the kept part so the stored procedure can reapply it to
                        // the old record.
                        decimal OldChargeSum2 = decimal.Parse(sActualChargeSum) - NewChargeSum2;

                        NewChargeSum2 += decimal.Parse(sDiscount);

                        // The old record's end date becomes the day before the transfer, for
                        // example 2024-01-10 for a 2024-01-11 transfer. CalcStartDate is sent
                        // empty, while ShouldChargeDate is kept.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        // The new record runs from the transfer date to the original end date. In
                        // the example above, the two records then cover 01-01..01-10 and
                        // 01-11..01-30 without overlap. The shortened old occupant name goes into
                        // the edit remark that CustomerChargeDetailAdd writes.
                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                    }
                    else if (sIsPaid == "1")
                    {
                        // Same split as the unpaid case. It is then adjusted so the old record is
                        // not set below what has already been paid on it.
                        decimal NewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            NewChargeSum2 = CalcOldCustomerCharge(decimal.Parse(sActualChargeSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            NewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        decimal OldChargeSum2 = decimal.Parse(sActualChargeSum) - NewChargeSum2;
                        NewChargeSum2 += decimal.Parse(sDiscount);

                        decimal dPaidSum = decimal.Parse(sPaidChargeSum);
                        // If less has been paid than the old occupant's share, the split stays as
                        // computed; otherwise the old record is capped at exactly what was paid
                        // and the remainder moves.
                        if (dPaidSum < NewChargeSum2)
                        {
                            // Example: share 100, discount 0, paid 60. Since 60 is below 100, the
                            // split stays at 100 and 200, as in the unpaid case.
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                        else
                        {
                            // Example: actual 300, share 100, discount 0, paid 150. The old record
                            // is raised to 150 and the new record gets 300 - 150 = 150, so the
                            // paid amount stays wholly on the old occupant's record.
                            NewChargeSum2 = dPaidSum;
                            OldChargeSum2 = decimal.Parse(sActualChargeSum) - NewChargeSum2;
                            // The discount is added on top of the paid amount, so the old record
                            // is set to paid plus discount. With paid 150 and a discount of 10 it
                            // becomes 160, while the new record stays 150.
                            NewChargeSum2 += decimal.Parse(sDiscount);

                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                    }
                    // Must run after the add: it takes the highest detail ID for the house as the
                    // new record, so any other insert for the same house in between would be
                    // linked instead.
                    r = UpdateNewChargeDetailID(HouseID, backUpID);

                    // Links the backup to the latest sale (Mode 0) or rent contract (Mode 1) of
                    // the house.
                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);

                }
                else if (dTransferDate <= dCalcStartDate && dFrozenChargeSum <= 0)
                {
                    //这种情况也要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    // Here the whole period lies on or after the transfer date, and the flag and
                    // amount from TransferInfo are not used. Example for a paid record: actual 300
                    // and paid 120 leave 120 on the old record and create a record of 180 for the
                    // new occupant with the original dates.
                    if (sIsPaid == "1")
                    {
                        // A paid record keeps only the paid amount with the old occupant and the
                        // unpaid balance becomes a new record.
                        decimal NewChargeSum2 = decimal.Parse(sPaidChargeSum);
                        // The start, end and should-charge dates are all sent empty, so the amount
                        // is the only value given to the procedure besides the check fields.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        decimal OldChargeSum2 = decimal.Parse(sActualChargeSum) - decimal.Parse(sPaidChargeSum);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);

                        // Called only in the paid path, because only that path inserts a new row
                        // for this house.
                        r = UpdateNewChargeDetailID(HouseID, backUpID);
                    }
                    else
                    {
                        //如果金额全转让，则客户收款明细表只要修改客户id即可
                        strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        // Reassigning in place keeps the amount, dates and payment fields; only
                        // CustomerID changes. That is why no add and no UpdateNewChargeDetailID
                        // call follows.
                        r = DataSource.Execute(strSQL, CreateCustomerParameters(NewCustomerID, sChargeDetailID));
                    }
                    // Runs after both the split path and the reassign path, tying the backup to
                    // the house's latest sale or rent contract.
                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if (dTransferDate >= dCalcEndDate && dFrozenChargeSum <= 0)
                {
                    // An ended period is split only when the first field is "1"; any other flag
                    // leaves the record untouched and without a backup. Example: actual 300, entry
                    // "1&80&1001", discount 0 gives 80 on the old record and 220 on a new one.
                    if (sOldChargeSum == "1")
                    {
                        r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                        decimal NewChargeSum2 = decimal.Parse(sChargeSum);
                        decimal OldChargeSum2 = decimal.Parse(sActualChargeSum) - NewChargeSum2;
                        NewChargeSum2 += decimal.Parse(sDiscount);
                        // The end date is left as it was and the start is sent empty, since both
                        // records keep the full original period.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);

                        r = UpdateNewChargeDetailID(HouseID, backUpID);

                        r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                    }
                }
            }

            // Only the result of the last database call is checked; failures on earlier records or
            // steps do not change the return value, and nothing is rolled back.
            if (r.Code < 0)
                return false;
            else
                return true;

        }

        /// <summary>
        /// 新业主转让
        /// </summary>
        public bool DoCustomerChargeTransferNew(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            // Same date rule as DoCustomerChargeTransfer: the first '#' element, or today when
            // that element is empty.
            string TransferDate = "";
            if (TransferInfo != null && TransferInfo.Length > 0)
            {
                TransferDate = TransferInfo.Split('#')[0];
            }
            if (TransferDate == null || TransferDate.Length == 0)
            {
                TransferDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            ReturnCode r = new ReturnCode();
            r.Code = 0;
            //查询出被转让房间的收款信息[隐含条件:被转让条件:上一业户未被转让到别的房间的收款明细项目]
            DataTable dt = QueryGeneralCharge(HouseID, OldCustomerID);
            string strSQL = "";
            // Counts processed rows. The count selects the TransferInfo entry by position, so
            // entry 1 goes with the first row in the query's order.
            int count = 0;
            // Unlike DoCustomerChargeTransfer, there is no dictionary filter and no
            // discount-request check, so every record returned for OldCustomerID is processed.
            foreach (DataRow r1 in dt.Rows)
            {
                string sChargeDetailID = r1["ID"].ToString();
                string sCustomerName = r1["CustomerName"].ToString().Length > 10 ? r1["CustomerName"].ToString().Substring(0, 6) + "..." : r1["CustomerName"].ToString();
                string sHouseName = r1["HouseName"].ToString();
                string sChargeName = r1["ChargeName"].ToString();
                string sShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                DateTime dCalcStartDate = (DateTime)r1["CalcStartDate"];
                DateTime dCalcEndDate = (DateTime)r1["CalcEndDate"];

                DateTime dTransferDate = DateTime.Parse(TransferDate);
                string sAmount = r1["Amount"].ToString();
                string sPrice = r1["Price"].ToString();
                // Read as a decimal here, so the sums below need no parsing.
                decimal sActualChargeSum = PublicFuction.CNullToDec(r1["ActualChargeSum"]);
                string sIsCheck = r1["IsCheck"].ToString();
                string sCheckUserID = r1["CheckUserID"].ToString();
                string sCheckDate = PublicFuction.CNullToDate(r1["CheckDate"]).ToString("yyyy-MM-dd");
                string sDiscount = r1["Discount"].ToString();
                string sIsPaid = r1["IsPaid"].ToString();
                string sChargeItemID = r1["ChargeItemID"].ToString();
                string sChargeID = r1["ChargeID"].ToString();
                string sChargeSource = r1["ChargeSource"].ToString();
                string sPaidChargeSum = r1["PaidChargeSum"].ToString();
                decimal dFrozenChargeSum = PublicFuction.CNullToDec(r1["FrozenChargeSum"]);
                // The three late-fee values give the owed late fee, DelaySum - DelayDiscount -
                // DelayPaidSum, used throughout this method. For example, 30 - 5 - 5 = 20.
                decimal sDelaySum = PublicFuction.CNullToDec(r1["DelaySum"]);
                decimal sDelayDiscount = PublicFuction.CNullToDec(r1["DelayDiscount"]);
                decimal sDelayPaidSum = PublicFuction.CNullToDec(r1["DelayPaidSum"]);
                string sOldChargeSum = "0";
                count++;
                // Entries are matched to rows by position, not by ID, so TransferInfo must list
                // one entry per queried row in the query's order; a shorter list throws.
                sOldChargeSum = TransferInfo.Split('#')[count].Split('&')[0];
                // The second field is the typed share, used when the first field is not "0".
                string sChargeSum = TransferInfo.Split('#')[count].Split('&')[1];
                long backUpID = 0;

                // Unlike the older method, a transfer on the period end date is treated as a
                // split, not as an ended period.
                if (dTransferDate > dCalcStartDate && dTransferDate <= dCalcEndDate && dFrozenChargeSum <= 0)
                {
                    //这种情况要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    // Example with no owed late fee: actual 300, 30-day period, transfer on day
                    // 11, discount 0. The share is 100.0 and the new record is 200, as in
                    // DoCustomerChargeTransfer.
                    if (sIsPaid == "0")
                    {
                        decimal NewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            // Late fees still owed (DelaySum - DelayDiscount - DelayPaidSum) are
                            // left out of the proration and kept entirely on the old occupant's
                            // share. Example: 330 total with 30 owed late fee prorates 300, so a
                            // 100 share becomes 130.
                            NewChargeSum2 = CalcOldCustomerCharge(sActualChargeSum - (sDelaySum - sDelayDiscount - sDelayPaidSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                            NewChargeSum2 += sDelaySum - sDelayDiscount - sDelayPaidSum;
                        }
                        else
                        {
                            NewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        // The new occupant's part is what remains after the share, which already
                        // includes the owed late fee; for example, 330 - 130 = 200. So with flag
                        // "0", the late fee stays off the new record.
                        decimal OldChargeSum2 = sActualChargeSum - NewChargeSum2;

                        NewChargeSum2 += decimal.Parse(sDiscount);

                        // The owed late fee is taken back out of the amount passed on, since the
                        // update procedure is given the principal only.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (NewChargeSum2 - (sDelaySum - sDelayDiscount - sDelayPaidSum)).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        // The new record runs from the transfer date to the original end date, as
                        // in the other split paths.
                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                    }
                    else if (sIsPaid == "1")
                    {
                        decimal NewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            NewChargeSum2 = CalcOldCustomerCharge(sActualChargeSum - (sDelaySum - sDelayDiscount - sDelayPaidSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                            NewChargeSum2 += sDelaySum - sDelayDiscount - sDelayPaidSum;
                        }
                        else
                        {
                            NewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        decimal OldChargeSum2 = sActualChargeSum - NewChargeSum2;
                        NewChargeSum2 += decimal.Parse(sDiscount);

                        // The paid sum is compared with the share, which includes the owed late
                        // fee and the discount.
                        decimal dPaidSum = decimal.Parse(sPaidChargeSum);

                        if (dPaidSum < NewChargeSum2)
                        {
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (NewChargeSum2 - (sDelaySum - sDelayDiscount - sDelayPaidSum)).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                        else
                        {
                            // Example: actual 330, owed late fee 30, paid 200, share 130, discount
                            // 0. Paid is not below the share, so the kept amount becomes 200, the
                            // new record gets 130, and the update is sent 200 - 30 = 170.
                            NewChargeSum2 = dPaidSum;
                            OldChargeSum2 = sActualChargeSum - NewChargeSum2;
                            NewChargeSum2 += decimal.Parse(sDiscount);

                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (NewChargeSum2 - (sDelaySum - sDelayDiscount - sDelayPaidSum)).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                    }
                    // Runs after either IsPaid path. A record whose IsPaid is neither "0" nor "1"
                    // is backed up and linked without being split.
                    r = UpdateNewChargeDetailID(HouseID, backUpID);

                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if (dTransferDate <= dCalcStartDate && dFrozenChargeSum <= 0)
                {
                    //这种情况也要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    if (sIsPaid == "1")
                    {
                        // Example: actual 330, paid 100, owed late fee 30. The old record is set
                        // to 100, and a record of 330 - 100 - 30 = 200 is created for the new
                        // occupant with the original dates.
                        decimal NewChargeSum2 = decimal.Parse(sPaidChargeSum);
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        // The new record gets the unpaid principal only; owed late fees stay on
                        // the old record.
                        decimal OldChargeSum2 = sActualChargeSum - decimal.Parse(sPaidChargeSum) - (sDelaySum - sDelayDiscount - sDelayPaidSum);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        r = UpdateNewChargeDetailID(HouseID, backUpID);
                    }
                    else
                    {
                        //如果金额全转让，则客户收款明细表只要修改客户id即可
                        strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        // An unpaid record moves whole, and its late fee moves with it, because
                        // the row itself is reassigned.
                        r = DataSource.Execute(strSQL, CreateCustomerParameters(NewCustomerID, sChargeDetailID));
                    }
                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if (dTransferDate > dCalcEndDate && dFrozenChargeSum <= 0)
                {
                    // The first branch already takes the end date itself, so this branch covers
                    // only transfers after the end. As before, only flag "1" splits, and the typed
                    // share is used without any late-fee adjustment.
                    if (sOldChargeSum == "1")
                    {
                        r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                        decimal NewChargeSum2 = decimal.Parse(sChargeSum);
                        decimal OldChargeSum2 = sActualChargeSum - NewChargeSum2;
                        NewChargeSum2 += decimal.Parse(sDiscount);
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);

                        r = UpdateNewChargeDetailID(HouseID, backUpID);

                        r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                    }
                }
            }

            if (r.Code < 0)
                return false;
            else
                return true;

        }

        /// <summary>
        /// 入伙登记时调用此方式修改账单转让
        /// </summary>
        public bool DoCustomerChargeTransfer2(string HouseID, string NewCustomerID, string TransferInfo, int Mode)
        {
            // Move-in form: TransferInfo holds the date, then one '&' entry per record, then two
            // flags. Records come from QueryGeneralCharge2 regardless of customer and are filtered
            // by the entry IDs.
            string TransferDate = "";
            if (TransferInfo != null && TransferInfo.Length > 0)
            {
                TransferDate = TransferInfo.Split('#')[0];
            }
            if (TransferDate == null || TransferDate.Length == 0)
            {
                // With no date the transfer date becomes DateTime.MaxValue below and every record
                // takes the ended-period branch.
                TransferDate = "";
            }
            int iIsFirstTransfer = 0;//是否第一次转让
            int iIsLastTransfer = 0;//是否最后一次转让
            // For move-in the last two '#' elements are flags (first transfer, last transfer), so
            // entries are read only from index 1 to Length - 3.
            int iCount = TransferInfo.Split('#').Length;
            // Example: "2024-03-15#0&0&1001#1#0" splits into four elements, so the first-transfer
            // flag is 1, the last-transfer flag is 0, and only element 1 is an entry. With two or
            // fewer elements, both flags stay 0 and the dictionary stays empty, so no record is
            // touched.
            if (iCount > 2)
            {
                iIsFirstTransfer = PublicFuction.CNullToInt(TransferInfo.Split('#')[iCount - 2]);
                iIsLastTransfer = PublicFuction.CNullToInt(TransferInfo.Split('#')[iCount - 1]);
            }
            string[] arrTransferInfo = TransferInfo.Split('#');
            Dictionary<string, string> TransferInfoDic = new Dictionary<string, string>();
            if (iCount > 2)
            {
                // The bound Length - 3 stops before the two flag elements. Empty entries are
                // skipped, and only the first entry for each ID is kept.
                for (int i = 1; i <= arrTransferInfo.Length - 3; i++)
                {
                    if (!string.IsNullOrEmpty(arrTransferInfo[i]))
                    {
                        if (!TransferInfoDic.ContainsKey(arrTransferInfo[i].Split('&')[2]))
                        {
                            TransferInfoDic.Add(arrTransferInfo[i].Split('&')[2], arrTransferInfo[i]);
                        }
                    }
                }
            }

            ReturnCode r = new ReturnCode();
            r.Code = 0;
            //查询出被转让房间的收款信息[隐含条件:被转让条件:上一业户未被转让到别的房间的收款明细项目]
            DataTable dt = QueryGeneralCharge2(HouseID, NewCustomerID);
            // Holds whichever reassign statement a branch chooses before it is executed.
            string strSQL = "";
            int iCountedForSupply = 0;
            // Records missing from TransferInfo, or with a pending discount request, are skipped
            // before any other value is read from them.
            foreach (DataRow r1 in dt.Rows)
            {
                string sChargeDetailID = r1["ID"].ToString();
                if (!TransferInfoDic.ContainsKey(sChargeDetailID))
                {
                    continue;
                }
                else
                {
                    //判断是否存在打折申请表决通过申请中的账单，是的话不能转让解约
                    if (new ShouldChargeDiscount().IsInDiscountBPM(sChargeDetailID))
                    {
                        continue;
                    }
                }
                string sOldCustomerID = r1["CustomerID"].ToString();
                string sCustomerName = r1["CustomerName"].ToString().Length > 10 ? r1["CustomerName"].ToString().Substring(0, 6) + "..." : r1["CustomerName"].ToString();
                string sHouseName = r1["HouseName"].ToString();
                string sChargeName = r1["ChargeName"].ToString();
                string sShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                DateTime dCalcStartDate = (DateTime)r1["CalcStartDate"];
                DateTime dCalcEndDate = (DateTime)r1["CalcEndDate"];

                // With no date, dTransferDate is DateTime.MaxValue, and the TransferDate != ""
                // tests rule out the first two branches, so only the last branch can run.
                DateTime dTransferDate = DateTime.MaxValue;
                if (TransferDate != "")
                    dTransferDate = DateTime.Parse(TransferDate);
                string sAmount = r1["Amount"].ToString();
                string sPrice = r1["Price"].ToString();
                string sActualChargeSum = r1["ActualChargeSum"].ToString();
                string sDiscount = r1["Discount"].ToString();
                string sIsCheck = r1["IsCheck"].ToString();
                string sCheckUserID = r1["CheckUserID"].ToString();
                string sCheckDate = PublicFuction.CNullToDate(r1["CheckDate"]).ToString("yyyy-MM-dd");
                decimal dDelaySum = PublicFuction.CNullToDec(r1["DelaySum"]);
                decimal dDelayDiscount = PublicFuction.CNullToDec(r1["DelayDiscount"]);
                decimal dDelayPaidSum = PublicFuction.CNullToDec(r1["DelayPaidSum"]);
                // Frozen records are handled here, not skipped: bIsFrozen sends them into the paid
                // split paths. Their frozen sum is added back onto the record they keep.
                decimal dFrozenChargeSum = PublicFuction.CNullToDec(r1["FrozenChargeSum"]);
                string sIsPaid = r1["IsPaid"].ToString();
                string sChargeItemID = r1["ChargeItemID"].ToString();
                string sChargeID = r1["ChargeID"].ToString();
                string sChargeSource = r1["ChargeSource"].ToString();
                string sPaidChargeSum = r1["PaidChargeSum"].ToString();
                string sOldChargeSum = "0";
                // This counter advances only for rows that passed the ID and discount checks;
                // entries are looked up by charge detail ID in the dictionary built above.
                iCountedForSupply++;

                sOldChargeSum = TransferInfoDic[sChargeDetailID].Split('&')[0];
                string sChargeSum = TransferInfoDic[sChargeDetailID].Split('&')[1];
                // Outstanding principal: charge less frozen, paid and owed late fee. Example: 500
                // - 0 - 200 - (20 - 0 - 0) = 280.
                decimal dNewChargeSum = decimal.Parse(sActualChargeSum) - dFrozenChargeSum - decimal.Parse(sPaidChargeSum) - (dDelaySum - dDelayDiscount - dDelayPaidSum);
                bool bIsFrozen = false;// 判断是否挂帐
                bool Isdelay = false;

                if (dFrozenChargeSum > 0)
                {
                    bIsFrozen = true;
                }

                // Isdelay is set by any bill discount or late-fee discount.
                if (decimal.Parse(sDiscount) > 0 || dDelayDiscount > 0)
                {
                    Isdelay = true;
                }

                long backUpID = 0;

                // A transfer on the end date itself counts as a split here, as in
                // DoCustomerChargeTransferNew. Frozen records split too, unlike in the owner
                // transfer methods.
                if (dTransferDate > dCalcStartDate && dTransferDate <= dCalcEndDate && TransferDate != "")
                {
                    //这种情况要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    // Example: outstanding principal 280 (500 - 0 - 200 - 20), 30-day period,
                    // transfer on day 11. The share is round(280 * 10 / 30, 1) = 93.3, and the new
                    // occupant's part is 186.7.
                    if (sIsPaid == "0" && !bIsFrozen)
                    {
                        decimal dNewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            dNewChargeSum2 = CalcOldCustomerCharge(dNewChargeSum, dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            dNewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        // With a discount of 10 on a first transfer, the old record is updated to
                        // 103.3 and the new record gets 196.7, since the discount is added to both
                        // amounts.
                        decimal dOldChargeSum2 = dNewChargeSum - dNewChargeSum2;
                        dNewChargeSum2 += decimal.Parse(sDiscount);

                        //第一次转让时才添加以前的减免
                        if (iIsFirstTransfer == 1)
                        {
                            dOldChargeSum2 += decimal.Parse(sDiscount);
                        }

                        // The amount is sent without any late-fee adjustment, because the split
                        // base already excludes the owed late fee.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (dNewChargeSum2).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, (dOldChargeSum2).ToString(), sChargeSource, sPrice, sAmount);

                    }
                    else if (sIsPaid == "1" || bIsFrozen)
                    {
                        decimal dNewChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            dNewChargeSum2 = CalcOldCustomerCharge(dNewChargeSum, dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            dNewChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        decimal dOldChargeSum2 = dNewChargeSum - dNewChargeSum2;
                        dNewChargeSum2 += decimal.Parse(sDiscount);

                        // Paid principal only: late-fee payments are taken out. For example, paid
                        // 200 with 5 paid on late fees gives 195.
                        decimal dNewPaidSum = decimal.Parse(sPaidChargeSum) - dDelayPaidSum;

                        // Both outcomes send the same old-record amount: share plus frozen plus
                        // paid principal. The first-transfer discount is added to the new
                        // occupant's part in both.
                        if (dNewPaidSum < dNewChargeSum2)
                        {
                            //第一次转让时才添加以前的减免
                            if (iIsFirstTransfer == 1)
                            {
                                dOldChargeSum2 += decimal.Parse(sDiscount);
                            }

                            // The old record keeps its share plus frozen and already paid
                            // principal, so nothing paid leaves the old occupant.
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (dNewChargeSum2 + dFrozenChargeSum + dNewPaidSum).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, (dOldChargeSum2).ToString(), sChargeSource, sPrice, sAmount);
                        }
                        else
                        {
                            if (sOldChargeSum == "0")
                            {
                                dNewChargeSum2 = CalcOldCustomerCharge(dNewChargeSum, dCalcStartDate, dCalcEndDate, dTransferDate);
                            }
                            else
                            {
                                dNewChargeSum2 = decimal.Parse(sChargeSum);
                            }
                            dOldChargeSum2 = dNewChargeSum - dNewChargeSum2;
                            dNewChargeSum2 += decimal.Parse(sDiscount);

                            //第一次转让时才添加以前的减免
                            if (iIsFirstTransfer == 1)
                            {
                                dOldChargeSum2 += decimal.Parse(sDiscount);
                            }

                            // Example: actual 500, paid 200, frozen 0, owed late fee 20 gives
                            // principal 280, share 93.3 and a new-occupant part of 186.7. The old
                            // record becomes 93.3 + 200 = 293.3, and together the two come to 480,
                            // the charge without the owed late fee.
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, (dNewChargeSum2 + decimal.Parse(sPaidChargeSum) - dDelayPaidSum + dFrozenChargeSum).ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, TransferDate, sCalcEndDate, sShouldChargeDate, (dOldChargeSum2).ToString(), sChargeSource, sPrice, sAmount);
                        }
                    }
                    r = UpdateNewChargeDetailID(HouseID, backUpID);

                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if (dTransferDate <= dCalcStartDate && TransferDate != "")
                {
                    //这种情况也要做必要的备份工作
                    r = SaveOldChargeDetailNew(sChargeDetailID, out backUpID);

                    // The backup here comes from SaveOldChargeDetailNew, which copies
                    // ActualChargeSum as stored; the other branches' backup subtracts the unpaid
                    // late fee. Paid, frozen, or Isdelay records go through the paths below, and
                    // the rest are reassigned whole.
                    if (sIsPaid == "1" || bIsFrozen || Isdelay)
                    {
                        // On the last transfer an unpaid discounted record is reassigned whole;
                        // the amount is reset with "-1.00" only when it is also the first
                        // transfer.
                        if (sIsPaid == "0" && Isdelay && iIsLastTransfer == 1)
                        {
                            // On the last transfer, the unpaid discounted record is reassigned in
                            // place, and no new record is created.
                            strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID  WHERE ID=@ID";
                            if (iIsFirstTransfer == 1)
                            {
                                r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", "-1.00", sIsCheck, sCheckUserID, sCheckDate);
                            }
                            r = DataSource.Execute(strSQL, CreateCustomerParameters(NewCustomerID, sChargeDetailID));
                        }
                        else if (sIsPaid == "0" && Isdelay && iIsFirstTransfer == 1)
                        {
                            // Example: principal 280 and discount 10. The procedure receives 290
                            // with Discount "0", then the UPDATE folds the stored discount into
                            // ActualChargeSum and clears it while reassigning.
                            decimal dTransferChargeSum = dNewChargeSum;
                            dTransferChargeSum += decimal.Parse(sDiscount);
                            // On the first transfer the discount is folded back into the amount
                            // and cleared, so the new occupant receives the full charge.
                            strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID,ActualChargeSum = ActualChargeSum + Discount,Discount = 0 WHERE ID=@ID";
                            // The procedure call comes before the UPDATE, so the UPDATE's
                            // ActualChargeSum + Discount works on whatever values the procedure
                            // has left in the row.
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", dTransferChargeSum.ToString(), sIsCheck, sCheckUserID, sCheckDate, "0");
                            r = DataSource.Execute(strSQL, CreateCustomerParameters(NewCustomerID, sChargeDetailID));
                        }
                        else
                        {
                            // The old record keeps paid principal plus discount plus frozen.
                            // Example: paid 200, late-fee payments 5, discount 10, frozen 0 gives
                            // 205.
                            decimal dNewAmountSum = decimal.Parse(sPaidChargeSum) - dDelayPaidSum + decimal.Parse(sDiscount) + dFrozenChargeSum;
                            // Floored at zero so the kept record never goes negative after
                            // late-fee payments are removed.
                            if (dNewAmountSum < 0)
                            {
                                dNewAmountSum = 0;
                            }
                            // A positive discount is passed to the procedure as its Discount
                            // value; otherwise the shorter overload sends "-1".
                            if (decimal.Parse(sDiscount) > 0)
                            {
                                r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "",
                                    dNewAmountSum.ToString(), sIsCheck, sCheckUserID, sCheckDate, sDiscount);
                            }
                            else
                            {
                                r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "",
                                    dNewAmountSum.ToString(), sIsCheck, sCheckUserID, sCheckDate);
                            }

                            // The new record takes the outstanding principal, plus the discount
                            // only on a first transfer. For example, 280, or 290 with a discount
                            // of 10 on a first transfer.
                            decimal dTransferChargeSum = dNewChargeSum;
                            //第一次转让时才添加以前的减免
                            if (iIsFirstTransfer == 1)
                            {
                                dTransferChargeSum += decimal.Parse(sDiscount);
                            }
                            // The original detail ID is passed as RowID so the new record refers
                            // back to its source.
                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate,
                                sCalcEndDate, sShouldChargeDate, dTransferChargeSum.ToString(), sChargeSource, sPrice, sAmount,
                                sChargeDetailID);
                        }
                    }
                    else
                    {
                        //如果金额全转让，则客户收款明细表只要修改客户id即可
                        if (iIsFirstTransfer == 1)
                        {
                            // First transfer: the discount is folded into the amount as in the
                            // path above, and Discount "0" is sent to the procedure before the
                            // reassign.
                            decimal dTransferChargeSum = dNewChargeSum;
                            dTransferChargeSum += decimal.Parse(sDiscount);
                            strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID,ActualChargeSum = ActualChargeSum + Discount,Discount = 0 WHERE ID=@ID";
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", dTransferChargeSum.ToString(), sIsCheck, sCheckUserID, sCheckDate, "0");
                        }
                        else
                        {
                            // Later transfers send "-1.00" as the amount, and the SQL only changes
                            // CustomerID.
                            strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID  WHERE ID=@ID";
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", "", "-1.00", sIsCheck, sCheckUserID, sCheckDate);
                        }
                        // Runs whichever statement the two paths above set.
                        r = DataSource.Execute(strSQL, CreateCustomerParameters(NewCustomerID, sChargeDetailID));
                    }

                    // Ties the backup to the latest sale or rent contract, whichever path of this
                    // branch ran.
                    r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if (dTransferDate > dCalcEndDate || TransferDate == "")
                {
                    // With no transfer date, every listed record ends up here. Only entries
                    // flagged "1" are split; all others stay as they are.
                    if (sOldChargeSum == "1")
                    {
                        r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                        decimal dNewChargeSum2 = decimal.Parse(sChargeSum);
                        // Example: principal 280 and a typed share of 80 give 200 for the new
                        // occupant, plus the discount on a first transfer. The old record gets 80
                        // plus the discount.
                        decimal dOldChargeSum2 = dNewChargeSum - dNewChargeSum2;
                        dNewChargeSum2 += decimal.Parse(sDiscount);
                        //第一次转让时才添加以前的减免
                        if (iIsFirstTransfer == 1)
                        {
                            dOldChargeSum2 += decimal.Parse(sDiscount);
                        }

                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", sShouldChargeDate, dNewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, NewCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, dOldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);

                        r = UpdateNewChargeDetailID(HouseID, backUpID);

                        r = UpdateTenementSalesID(Mode, HouseID, backUpID);
                    }
                }
            }

            if (r.Code < 0)
                return false;
            else
                return true;

        }

        /// <summary>
        /// 入伙登记时把账单转回上一业主
        /// </summary>
        public bool DoCustomerChargeTransferForMoveIn(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            // Same date rule as DoCustomerChargeTransfer: the first '#' element, or today when
            // that element is empty.
            string TransferDate = "";
            if (TransferInfo != null && TransferInfo.Length > 0)
            {
                TransferDate = TransferInfo.Split('#')[0];
            }
            if (TransferDate == null || TransferDate.Length == 0)
            {
                TransferDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            ReturnCode r = new ReturnCode();
            r.Code = 0;
            // MoveInDate is passed but the query does not use it.
            DataTable dt = QueryGeneralChargeForMoveIn(HouseID, NewCustomerID, TransferDate);
            string strSQL = "";
            // Entries are matched to rows by position, as in DoCustomerChargeTransferNew, so
            // TransferInfo must follow this query's order.
            int count = 0;
            foreach (DataRow r1 in dt.Rows)
            {
                string sChargeDetailID = r1["ID"].ToString();
                string sCustomerName = r1["CustomerName"].ToString().Length > 10 ? r1["CustomerName"].ToString().Substring(0, 6) + "..." : r1["CustomerName"].ToString();
                string sHouseName = r1["HouseName"].ToString();
                string sChargeName = r1["ChargeName"].ToString();
                string sShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(r1["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                DateTime dCalcStartDate = (DateTime)r1["CalcStartDate"];
                DateTime dCalcEndDate = (DateTime)r1["CalcEndDate"];
                DateTime dTransferDate = DateTime.Parse(TransferDate);
                string sAmount = r1["Amount"].ToString();
                string sPrice = r1["Price"].ToString();
                string sActualChargeSum = r1["ActualChargeSum"].ToString();
                string sIsCheck = r1["IsCheck"].ToString();
                string sCheckUserID = r1["CheckUserID"].ToString();
                string sCheckDate = PublicFuction.CNullToDate(r1["CheckDate"]).ToString("yyyy-MM-dd");
                string sDiscount = r1["Discount"].ToString();
                string sIsPaid = r1["IsPaid"].ToString();
                string sChargeItemID = r1["ChargeItemID"].ToString();
                string sChargeID = r1["ChargeID"].ToString();
                string sChargeSource = r1["ChargeSource"].ToString();
                string sPaidChargeSum = r1["PaidChargeSum"].ToString();
                string sOldChargeSum = "0";
                count++;
                sOldChargeSum = TransferInfo.Split('#')[count].Split('&')[0];
                string sChargeSum = TransferInfo.Split('#')[count].Split('&')[1];
                long backUpID = 0;

                // Here the later part stays on the current record for NewCustomerID and the
                // earlier part is given back to OldCustomerID, the reverse of
                // DoCustomerChargeTransfer.
                if (dTransferDate > dCalcStartDate && dTransferDate < dCalcEndDate)
                {
                    //这种情况要做必要的备份工作
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    // Example: actual 300, period 2024-01-01..2024-01-30, move-in 2024-01-11, flag
                    // "0". OldCustomerID gets 100.0 for 01-01..01-10, and the current record keeps
                    // 200 from 01-11. A discount of 10 raises the returned part to 110.
                    if (sIsPaid == "0")
                    {
                        decimal OldChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            OldChargeSum2 = CalcOldCustomerCharge(decimal.Parse(sActualChargeSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            OldChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        decimal NewChargeSum2 = decimal.Parse(sActualChargeSum) - OldChargeSum2;
                        OldChargeSum2 += decimal.Parse(sDiscount);

                        // The current record's start becomes the transfer date, and its end is
                        // resent as the original end date.
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, dTransferDate.ToString("yyyy-MM-dd"), sCalcEndDate, sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        // The record for OldCustomerID runs from the original start to the day
                        // before the transfer.
                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, OldCustomerID, sChargeID, sCalcStartDate, dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                    }
                    else if (sIsPaid == "1")
                    {
                        decimal OldChargeSum2;
                        if (sOldChargeSum == "0")
                        {
                            OldChargeSum2 = CalcOldCustomerCharge(decimal.Parse(sActualChargeSum), dCalcStartDate, dCalcEndDate, dTransferDate);
                        }
                        else
                        {
                            OldChargeSum2 = decimal.Parse(sChargeSum);
                        }
                        decimal NewChargeSum2 = decimal.Parse(sActualChargeSum) - OldChargeSum2;
                        OldChargeSum2 += decimal.Parse(sDiscount);

                        decimal dPaidSum = decimal.Parse(sPaidChargeSum);
                        // When payment covers the old share, the current record keeps exactly the
                        // paid amount and the rest returns to the old occupant.
                        if (dPaidSum < OldChargeSum2)
                        {
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, dTransferDate.ToString("yyyy-MM-dd"), sCalcEndDate, sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, OldCustomerID, sChargeID, sCalcStartDate, dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                        else
                        {
                            // Example: actual 300, share 100, paid 150. The current record keeps
                            // 150 and OldCustomerID gets 150; the discount is not added in this
                            // path.
                            NewChargeSum2 = dPaidSum;
                            OldChargeSum2 = decimal.Parse(sActualChargeSum) - NewChargeSum2;

                            // Only the start date is sent; the end and should-charge dates go
                            // empty.
                            r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, dTransferDate.ToString("yyyy-MM-dd"), "", "", NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                            r = CustomerChargeDetailAdd(HouseID, sCustomerName, OldCustomerID, sChargeID, sCalcStartDate, dTransferDate.AddDays(-1).ToString("yyyy-MM-dd"), sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                        }
                    }
                    r = UpdateNewChargeDetailID(HouseID, backUpID);

                    // Links the backup to NewCustomerID's open move-in record (MoveInFlag 0) for
                    // this house.
                    r = UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                }
                else if (dTransferDate <= dCalcStartDate)
                {
                    // The whole period is on or after the transfer date. Only flag "1" moves the
                    // typed amount back; other records stay with NewCustomerID and are not backed
                    // up.
                    if (sOldChargeSum == "1")
                    {
                        r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                        // Example: actual 300, entry "1&80&1001". The current record drops to 220,
                        // and OldCustomerID gets 80 with the same dates; no discount is added
                        // here.
                        decimal OldChargeSum2 = decimal.Parse(sChargeSum);
                        decimal NewChargeSum2 = decimal.Parse(sActualChargeSum) - OldChargeSum2;
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, OldCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);

                        r = UpdateNewChargeDetailID(HouseID, backUpID);

                        r = UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                    }
                }
                else if (dTransferDate >= dCalcEndDate)
                {
                    // Every record ending by the transfer date is backed up; with first field "0"
                    // it is handed back to the old occupant whole.
                    r = SaveOldChargeDetail(sChargeDetailID, out backUpID);

                    // Flag "0" returns the whole record to OldCustomerID in place.
                    if (sOldChargeSum == "0")
                    {
                        strSQL = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        r = DataSource.Execute(strSQL, CreateCustomerParameters(OldCustomerID, sChargeDetailID));
                    }
                    else
                    {
                        // Otherwise the typed amount plus discount goes to OldCustomerID, and the
                        // rest stays. For example, 300 with 80 and a discount of 10 gives 90 and
                        // 220.
                        decimal OldChargeSum2 = decimal.Parse(sChargeSum);
                        decimal NewChargeSum2 = decimal.Parse(sActualChargeSum) - OldChargeSum2;
                        OldChargeSum2 += decimal.Parse(sDiscount);
                        r = CustomerChargeDetailUpdate(sChargeDetailID, sChargeID, "", "", sShouldChargeDate, NewChargeSum2.ToString(), sIsCheck, sCheckUserID, sCheckDate);

                        r = CustomerChargeDetailAdd(HouseID, sCustomerName, OldCustomerID, sChargeID, sCalcStartDate, sCalcEndDate, sShouldChargeDate, OldChargeSum2.ToString(), sChargeSource, sPrice, sAmount);
                    }
                    r = UpdateNewChargeDetailID(HouseID, backUpID);

                    r = UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                }
            }

            if (r.Code < 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 保存账单变更前的数据
        /// </summary>
        ReturnCode SaveOldChargeDetailNew(string ChargeDetailID, out long backUpID)
        {
            // Copies the record into the backup table with its ActualChargeSum unchanged. Only the
            // before-period branch of DoCustomerChargeTransfer2 uses this form.
            string strSQL = "";
            backUpID = 0;
            // INSERT ... SELECT stores the source ID in OldCustomerChargeDetailID. The trailing
            // SELECT SCOPE_IDENTITY() returns the backup row's new identity as the single result
            // value.
            strSQL =
              "INSERT INTO Wygl_Charge_CustomerChargeDetail_Backup" +
              "(OldCustomerChargeDetailID" +
              ",[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate]" +
              ",[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount]" +
              ",[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid]" +
              ",[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree]" +
              ",[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID]" +
              ",[IsEdit],[DiscountType],[PrecinctID])" +
              "SELECT @ChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate]" +
              ",[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount]" +
              ",[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid]" +
              ",[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree]" +
              ",[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID]" +
              ",[IsEdit],[DiscountType],[PrecinctID]" +
              "FROM Wygl_Charge_CustomerChargeDetail " +
              "WHERE ID = @ChargeDetailID " +
              "SELECT SCOPE_IDENTITY() ";
            ParameterList p = new ParameterList();
            p.addParameter("@ChargeDetailID", System.Data.SqlDbType.BigInt, 0, ChargeDetailID);
            DataTable result = new DataTable();
            ReturnCode r1 = DataSource.Query(strSQL, p, result);
            if (result != null)
            {
                // Rows[0] throws when the insert produces no result row; the check above only
                // guards a null table.
                backUpID = PublicFuction.CNullToInt64(result.Rows[0][0]);
            }
            return r1;
        }

        /// <summary>
        /// 保存账单变更前的数据
        /// </summary>
        ReturnCode SaveOldChargeDetail(string ChargeDetailID, out long backUpID)
        {
            // The out parameter is assigned up front, as C# requires before the method can return.
            backUpID = 0;
            string strSQL = "";
            // Unlike SaveOldChargeDetailNew, this backup stores ActualChargeSum without the late
            // fee: ActualChargeSum - DelaySum + DelayDiscount. Example: 330 with DelaySum 30 and
            // DelayDiscount 5 is stored as 305.
            strSQL =
                "INSERT INTO Wygl_Charge_CustomerChargeDetail_Backup" +
                "(OldCustomerChargeDetailID" +
                ",[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate]" +
                ",[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount]" +
                ",[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid]" +
                ",[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree]" +
                ",[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID]" +
                ",[IsEdit],[DiscountType],[PrecinctID])" +
                "SELECT @ChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate]" +
                ",[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount]" +
                ",[ActualChargeSum]-[DelaySum]+[DelayDiscount],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid]" +
                ",[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree]" +
                ",[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID]" +
                ",[IsEdit],[DiscountType],[PrecinctID]" +
                "FROM Wygl_Charge_CustomerChargeDetail " +
                "WHERE ID = @ChargeDetailID " +
                " \r\n " +
                "SELECT SCOPE_IDENTITY() ";

            ParameterList p = new ParameterList();
            p.addParameter("@ChargeDetailID", System.Data.SqlDbType.BigInt, 0, ChargeDetailID);
            DataTable result = new DataTable();
            ReturnCode r1 = DataSource.Query(strSQL, p, result);
            if (result != null)
            {
                // SCOPE_IDENTITY() gives the identity from this batch's own insert, so inserts
                // made by other sessions do not change the ID read here.
                backUpID = PublicFuction.CNullToInt64(result.Rows[0][0]);
            }
            return r1;
        }

        /// <summary>
        /// 更新账单变更后的账单ID
        /// </summary>
        ReturnCode UpdateNewChargeDetailID(string HouseID, long backUpID)
        {
            string strSQL = "";
            // @MaxID is declared varchar and receives the bigint MAX(ID), which SQL Server
            // converts on assignment.
            strSQL = "DECLARE @MaxID VARCHAR(100) \r\n";
            strSQL += "SELECT @MaxID=MAX(ID) FROM Wygl_Charge_CustomerChargeDetail  with (nolock) WHERE HouseID=@HouseID \r\n";
            // backUpID is appended as a number; 0 matches no backup row, so a failed backup leaves
            // the link unset.
            strSQL += "UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET NewCustomerChargeDetailID=@MaxID WHERE id=" + backUpID;
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            return DataSource.Execute(strSQL, p);
        }

        /// <summary>
        /// 更新租房合同为账单变更后的租房合同
        /// </summary>
        ReturnCode UpdateTenementSalesID(int Mode, string HouseID, long backUpID)
        {
            // Builds one batch: the declaration, a select chosen by Mode, and then the update of
            // the backup row.
            string strSQL = "";
            strSQL = "DECLARE @MaxSalesID VARCHAR(100) \r\n";
            // Any Mode other than 0 or 1 leaves @MaxSalesID null and clears TenementSalesID.
            if (Mode == 0)
            {
                // Mode 0 uses the highest sale ID of the house.
                strSQL += "SELECT @MaxSalesID=MAX(ID) FROM Wygl_Tenement_Sales  with (nolock) WHERE HouseID=@HouseID \r\n";
            }
            else if (Mode == 1)
            {
                // Mode 1 uses the highest rent contract ID of the house.
                strSQL += "SELECT @MaxSalesID=MAX(ID) FROM Wygl_Tenement_RentMaster with (nolock)  WHERE HouseID=@HouseID \r\n";
            }
            // backUpID is appended as a number literal; the house ID is the only bound parameter.
            strSQL += "UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET TenementSalesID =@MaxSalesID WHERE id=" + backUpID + " \r\n";
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            return DataSource.Execute(strSQL, p);
        }

        /// <summary>
        /// 更新租房合同为账单变更后的租房合同
        /// </summary>
        ReturnCode UpdateMoveInID(string HouseID, string CustomerID, long backUpID)
        {
            string strSQL = "";
            // If more than one open move-in row (MoveInFlag 0) matches, SQL Server raises an error
            // for the scalar subquery. If none matches, TenementSalesID becomes NULL.
            strSQL = "UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET TenementSalesID " +
                "=(select id from Wygl_Tenement_MoveInMaster where HouseID=@HouseID and CustomerID=@CustomerID and MoveInFlag=0) " +
                "WHERE id=" + backUpID;
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
            p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
            return DataSource.Execute(strSQL, p);
        }

        /// <summary>
        /// 新增账单
        /// </summary>
        ReturnCode CustomerChargeDetailAdd(string HouseID, string OldCustomerName, string NewCustomerID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string ChargeSource, string Price, string Amount)
        {
            // RowID "0" marks a record not tied to a source detail. Only DoCustomerChargeTransfer2
            // passes a real ID.
            return CustomerChargeDetailAdd(HouseID, OldCustomerName, NewCustomerID, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, ChargeSource, Price, Amount, "0");
        }

        /// <summary>
        /// 新增账单
        /// </summary>
        ReturnCode CustomerChargeDetailAdd(string HouseID, string OldCustomerName, string NewCustomerID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string ChargeSource, string Price, string Amount, string RowID)
        {
            ReturnCode r = new ReturnCode();
            string strSql = "";
            // The edit remark is a fixed prefix followed by the old occupant's name as passed in.
            // Callers have already cut names longer than 10 characters to 6 plus "...".
            string sEditReason = "房产转让自动结转应收款,老业主为:" + OldCustomerName;

            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, NewCustomerID);
                // Records made here carry no meter: MeterID and DummyMeterID are both sent as 0.
                p.addParameter("@MeterID", System.Data.SqlDbType.BigInt, 0, 0);
                p.addParameter("@DummyMeterID", System.Data.SqlDbType.BigInt, 0, 0);
                p.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                p.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                p.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                p.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                p.addParameter("@Price", System.Data.SqlDbType.Decimal, 0, Price);
                // Amount goes through CNullToDec, while Price and ChargeSum are passed as strings
                // for their Decimal parameters.
                p.addParameter("@Amount", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(Amount));
                p.addParameter("@ChargeSum", System.Data.SqlDbType.Decimal, 0, ChargeSum);
                // The new record is sent with Discount 0 and Rate 1, marked checked (IsCheck 1),
                // with today's date as the check date.
                p.addParameter("@Discount", System.Data.SqlDbType.Decimal, 0, 0);
                p.addParameter("@Rate", System.Data.SqlDbType.Decimal, 0, 1d);
                p.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 10, 1);
                // The user ID comes from the current web session. With no HttpContext or session,
                // this line throws, and the catch turns that into code -999.
                p.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 10, HttpContext.Current.Session["UserID"]);
                p.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 10, DateTime.Today.ToString("yyyy-MM-dd"));
                p.addParameter("@ChargeSource", System.Data.SqlDbType.VarChar, 10, ChargeSource);
                // Meter readings are sent as -1, the same values CustomerChargeDetailUpdate sends.
                p.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 0, -1d);
                p.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 0, -1d);
                p.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 0, -1d);
                p.addParameter("@Dynameter", System.Data.SqlDbType.Decimal, 0, 1d);
                // CNullToInt64 converts the RowID text, for example the "0" from the shorter
                // overload.
                p.addParameter("@RowID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RowID));
                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"]);
                // The procedure's return code is used as the new detail ID in the edit log below.
                r = DataSource.RunProc("Charge_Calc_AddChargeDetailForTransfer", p);
                p.clareParameters();
                // The procedure's code is written into the batch as a number literal. If RunProc
                // throws, control reaches the catch before this point, and no log row is written.
                strSql = "declare @NewID bigint \r\n" +
                    "select @NewID=" + r.Code.ToString() +
                    " \r\n" +
                    "INSERT INTO Wygl_Charge_ChargeDetailEdit(ChargeDetailID,UserID,OperatorDate,Remark) VALUES(@NewID,@EditUserID,@OperatorDate,@Remark)";
                ParameterList pEdit = new ParameterList();
                pEdit.addParameter("@EditUserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                // DateTime.Now.ToString() uses the server's current culture, so the stored text
                // format follows that setting.
                pEdit.addParameter("@OperatorDate", System.Data.SqlDbType.VarChar, 50, DateTime.Now.ToString());
                pEdit.addParameter("@Remark", System.Data.SqlDbType.NVarChar, 500, sEditReason);
                // The edit log result is not checked, so a failed log write still returns the
                // procedure's code.
                DataSource.Execute(strSql, pEdit);
            }
            catch (Exception e)
            {
                r.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                // -999 makes the caller's final check fail only when this is the last call it
                // makes.
                r.Code = -999;
            }
            return r;
        }

        /// <summary>
        /// 修改账单
        /// </summary>
        ReturnCode CustomerChargeDetailUpdate(string ID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string IsCheck, string CheckUserID, string CheckDate)
        {
            // "-1" is passed as Discount, which the procedure receives for the case where the
            // discount is left alone; "0" is passed elsewhere to clear it.
            return CustomerChargeDetailUpdate(ID, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, IsCheck, CheckUserID, CheckDate, "-1");
        }

        /// <summary>
        /// 修改账单
        /// </summary>
        ReturnCode CustomerChargeDetailUpdate(string ID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string IsCheck, string CheckUserID, string CheckDate, string Discount)
        {
            // Sends the record's new values to Charge_Calc_UpdateChargeDetail, passing empty date
            // strings as they are. An exception becomes code -999, with the message run through
            // GetReplacedMessage.
            ReturnCode r = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                p.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);
                p.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                p.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                p.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, ShouldChargeDate);
                p.addParameter("@ChargeSum", System.Data.SqlDbType.Decimal, 0, ChargeSum);
                // Discount is sent as varchar(10), so it carries "-1", "0", or an amount such as
                // "10.00" as text.
                p.addParameter("@Discount", System.Data.SqlDbType.VarChar, 10, Discount);
                p.addParameter("@IsCheck", System.Data.SqlDbType.VarChar, 10, IsCheck);
                p.addParameter("@CheckUserID", System.Data.SqlDbType.VarChar, 10, CheckUserID);
                p.addParameter("@CheckDate", System.Data.SqlDbType.VarChar, 10, CheckDate);
                // Updated records are always written with ChargeSource "1", whatever their
                // original source.
                p.addParameter("@ChargeSource", System.Data.SqlDbType.VarChar, 10, "1");
                p.addParameter("@LastReadDegree", System.Data.SqlDbType.Decimal, 0, -1d);
                p.addParameter("@CurrentReadDegree", System.Data.SqlDbType.Decimal, 0, -1d);
                p.addParameter("@UseDegrees", System.Data.SqlDbType.Decimal, 0, -1d);
                // As in the add, the user comes from the web session, so this also needs a live
                // request.
                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"]);
                r = DataSource.RunProc("Charge_Calc_UpdateChargeDetail", p);
                p.clareParameters();
            }
            catch (Exception e)
            {
                r.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                r.Code = -999;
            }
            return r;
        }


        /// <summary>
        /// 转让时调用一次性计算方式重新分摊金额
        /// </summary>
        ReturnCode CalcForAdministrator(string HouseID, string CustomerID, string CalcStartDate, string CalcEndDate, string CalcType, string ChargeID, DataTable dt)
        {
            // Runs Charge_Calc_Administrator with ChargeSource 1, IsCalc 0 and an empty
            // should-charge date, loading its result rows into the caller's table dt.
            ReturnCode r = new ReturnCode();
            try
            {
                ParameterList p = new ParameterList();
                p.addParameter("@HouseID", System.Data.SqlDbType.BigInt, 0, HouseID);
                p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
                p.addParameter("@CalcStartDate", System.Data.SqlDbType.VarChar, 10, CalcStartDate);
                p.addParameter("@CalcEndDate", System.Data.SqlDbType.VarChar, 10, CalcEndDate);
                p.addParameter("@ShouldChargeDate", System.Data.SqlDbType.VarChar, 10, "");
                p.addParameter("@CalcType", System.Data.SqlDbType.TinyInt, 0, CalcType);
                p.addParameter("@ChargeSource", System.Data.SqlDbType.TinyInt, 0, 1);
                p.addParameter("@IsCalc", System.Data.SqlDbType.TinyInt, 0, 0);
                p.addParameter("@ChargeID", System.Data.SqlDbType.BigInt, 0, ChargeID);                 //收费标准ID
                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                r = DataSource.RunProc("Charge_Calc_Administrator", p, dt);
                p.clareParameters();
            }
            catch (Exception e)
            {
                // Unlike the add and update wrappers, this one stores the raw exception message
                // without GetReplacedMessage.
                r.Code = -999;
                r.Summary = e.Message;
            }
            return r;
        }

        /// <summary>
        /// Computes a share with the stored procedure instead of day proration: CalcType "1" over
        /// dStartDate..dEndDate for one charge standard. The cast below requires the ChargeSum
        /// column to hold a decimal.
        /// </summary>
        public decimal CalcOldCustomerCharge(string HouseID, string CustomerID, DateTime dStartDate, DateTime dEndDate, string ChargeID)
        {
            DataTable dtCal = new DataTable();
            CalcForAdministrator(HouseID, CustomerID, dStartDate.ToString("yyyy-MM-dd"), dEndDate.ToString("yyyy-MM-dd"), "1", ChargeID, dtCal);
            if (dtCal != null && dtCal.Rows.Count > 0)
            {
                // Uses the first row's ChargeSum; with no rows or a failed calculation the share
                // is 0.
                return (decimal)dtCal.Rows[0]["ChargeSum"];
            }
            else
                return 0;
        }


        /// <summary>
        /// 计算转让时已发生的金额
        /// </summary>
        /// <param name="ActualChargeSum">该账单总计需收金额</param>
        /// <param name="dStartDate">该账单起始日期</param>
        /// <param name="dEndDate">该账单结束日期</param>
        /// <param name="dTransferDate">转让日期</param>
        public static decimal CalcOldCustomerCharge(decimal ActualChargeSum, DateTime dStartDate, DateTime dEndDate, DateTime dTransferDate)
        {
            // decimal.Round without a mode rounds a midpoint to the even digit, so 93.25 becomes
            // 93.2 and 93.35 becomes 93.4.
            decimal dCalcOldCustomerCharge = 0;
            // TimeSpan.Days counts whole days only, so a time of day can drop one. For example,
            // 2024-01-11 00:00 minus 2024-01-01 12:00 is 9 days, not 10.
            TimeSpan tsFact = dTransferDate - dStartDate;
            // A transfer date before the start gives a negative day count and so a negative share;
            // callers only use this branch when the transfer date is after the start.
            int iPaidDiff = tsFact.Days;
            // The same whole-day rule applies to the period length before one is added.
            tsFact = dEndDate - dStartDate;
            // The end date is inclusive, so one day is added; this also keeps the divisor at least
            // 1 when start equals end.
            int iAllDiff = tsFact.Days + 1;
            // Prorates by days before the transfer date over the inclusive period length, rounded
            // to one decimal. Example: 300.00 over 2024-01-01..2024-01-30 (30 days) with transfer
            // on 2024-01-11 gives 300 * 10 / 30 = 100.0 for the earlier holder; the transfer day
            // itself is not counted for them.
            dCalcOldCustomerCharge = decimal.Round(ActualChargeSum * iPaidDiff / iAllDiff, 1);
            return dCalcOldCustomerCharge;
        }


        /// <summary>
        /// 租房账单转让
        /// </summary>
        public ReturnCode RentChargeTransfer(string chargeDetailId, string rentMasterID,
            string oldChargeSum, string _oldChargeSum,
            string customerId, string transferStartDate, string transferEndDate,
            string newChargeSum, string userId)
        {
            // Passes every argument to Charge_Calc_ChargeTransfer and returns its ReturnCode
            // unchanged. The user comes from the userId argument, not from the web session, and
            // the strings are handed to ParameterList as they are.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, chargeDetailId);
            p.addParameter("@RentMasterID", System.Data.SqlDbType.BigInt, 8, rentMasterID);
            p.addParameter("@OldChargeSum", System.Data.SqlDbType.Decimal, 18, oldChargeSum);
            p.addParameter("@_OldChargeSum", System.Data.SqlDbType.Decimal, 18, _oldChargeSum);
            p.addParameter("@customerId", System.Data.SqlDbType.BigInt, 8, customerId);
            // The transfer start and end dates go to DateTime parameters as text.
            p.addParameter("@TransferStartDate", System.Data.SqlDbType.DateTime, 18, transferStartDate);
            p.addParameter("@TransferEndDate", System.Data.SqlDbType.DateTime, 18, transferEndDate);
            p.addParameter("@NewChargeSum", System.Data.SqlDbType.Decimal, 18, newChargeSum);
            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 8, userId);
            ReturnCode result = DataSource.RunProc("Charge_Calc_ChargeTransfer", p);

            return result;
        }


        /// <summary>
        /// 根据客户ID，获取客户详细信息
        /// </summary>
        public DataTable GetCustomerInfo(string CustomerID)
        {
            // Returns only the ID column: one row for each customer with this ID, or none when the
            // ID is not found.
            string strSQL = " select ID from Wygl_Tenement_CustomerInfo  with (nolock) where ID=@CustomerID";
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
            DataTable TempTable = new DataTable();
            ReturnCode result = DataSource.Query(strSQL, p, TempTable);
            return TempTable;
        }

        /// <summary>
        /// 检验业主转让是否存在已经审核的打折申请
        /// </summary>
        public string CheckCustomerChargeTransfer( string TransferInfo)
        {
            string returnValue = "";

            // Example: "2024-03-15#0&0&1001#0&0&1002#1#0" checks entries 1001 and 1002 and skips
            // the two flags. With three or fewer elements, nothing is checked and "" is returned.
            int iCount = TransferInfo.Split('#').Length;
            string[] arrTransferInfo = TransferInfo.Split('#');
            if (iCount > 2)
            {
                // Skips the last two '#' elements, matching the move-in format with its trailing
                // flags.
                for (int i = 1; i <= arrTransferInfo.Length - 3; i++)
                {
                    if (!string.IsNullOrEmpty(arrTransferInfo[i]))
                    {
                        // GetInDiscountBPM is given the third '&' field of each entry, the charge
                        // detail ID.
                        returnValue = new ShouldChargeDiscount().GetInDiscountBPM(arrTransferInfo[i].Split('&')[2]);
                        if (returnValue.Length > 0)
                        {
                            // Stops at the first entry with a discount request and returns its
                            // message; empty means none found.
                            return returnValue;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 修改账单客户时使用的参数
        /// </summary>
        ParameterList CreateCustomerParameters(string CustomerID, string ChargeDetailID)
        {
            // The names match the @CustomerID and @ID placeholders of the reassign UPDATE
            // statements that each caller runs with this list.
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 36, CustomerID);
            p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ChargeDetailID);
            return p;
        }
    }
}
