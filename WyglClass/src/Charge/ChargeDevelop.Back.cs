/*
 * Serves developer-paid charges in two ways: it reads refund amounts through two stored
 * procedures, and it offsets a table of charge details against developer gift balances.
 * AddRestDevelop_Report works on the caller's table in place. It first snapshots every ShouldPay,
 * then fetches per-house gift lines from Charge_DevelopWeChat and spends each line's remaining
 * balance against matching rows. Finally it clears DelayShouldPay wherever anything was offset and
 * can return only the rows still owing.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 开发商代缴：退款金额（charge/Develop/DevelopBack），导入后按开发商赠送冲减欠费（charge/Develop/DevelopImport）
    /// </summary>
    public partial class ChargeDevelop
    {
        #region 退款
        /// <summary>
        /// 其他类型退款的金额：应收、本次实收、累计实收、已退（依次为第0..3列）
        /// </summary>
        public DataTable GetDevelopDetailLinkMoney(int DevelopDetailID)
        {
            return LinkMoney("Charge_Develop_DetailLinkMoney", DevelopDetailID);
        }

        /// <summary>
        /// 应付退款的金额：应收、本次实收、累计实收、已退（依次为第0..3列）
        /// </summary>
        public DataTable GetDevelopDetailLinkMoney2(int DevelopDetailID)
        {
            return LinkMoney("Charge_Develop_DetailLinkMoney2", DevelopDetailID);
        }

        /// <summary>
        /// Both refund getters share this helper and differ only in the procedure name; the columns
        /// returned come from that procedure.
        /// </summary>
        private static DataTable LinkMoney(string procName, int DevelopDetailID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DevelopDetailID", SqlDbType.BigInt, 0, DevelopDetailID);
            DataTable dt = new DataTable();
            DataSource.RunProc(procName, pl, dt);
            return dt;
        }
        #endregion

        #region 开发商赠送冲减
        /// <summary>
        /// 按开发商赠送（存储过程 Charge_DevelopWeChat 取各房间赠送的应收与已缴）从前往后冲减费用明细的 ShouldPay；
        /// 增加列 oShouldPay2 记冲减前的 ShouldPay，有冲减的行 DelayShouldPay 清零
        /// </summary>
        /// <param name="dt">费用明细（含 HouseID、ChargeItemID、ShouldPay、DelayShouldPay，可含 CustomerID）</param>
        /// <param name="HouseID">房间/项目ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="IsFilter">1 只返回仍有欠费(ShouldPay&gt;0 或 DelayShouldPay&gt;0)的行，0 返回全部行</param>
        /// <param name="ChargeItemIDs">只冲减这些收费项目（逗号分隔），空为全部</param>
        public DataTable AddRestDevelop_Report(DataTable dt, string HouseID, string CustomerID, int IsFilter, string ChargeItemIDs)
        {
            // The column is added only once, so a second call on the same table snapshots the
            // already-offset ShouldPay values.
            if (!dt.Columns.Contains("oShouldPay2"))
            {
                dt.Columns.Add("oShouldPay2", typeof(string));
            }
            foreach (DataRow dr in dt.Rows)
            {
                // The snapshot is stored as text, and the final pass converts it back to decimal
                // to find which rows were offset.
                dr["oShouldPay2"] = dr["ShouldPay"].ToString();
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            DataTable dtCharge = new DataTable();
            DataSource.RunProc("Charge_DevelopWeChat", pl, dtCharge);

            // Wrapping the list in commas lets IndexOf of ",id," match whole IDs only: "3, 5"
            // becomes ",3,5,", so item 35 does not match, and ",," means no item filter.
            string onlyItems = "," + (ChargeItemIDs ?? "").Replace(" ", "") + ",";
            foreach (DataRow drCharge in dtCharge.Rows)
            {
                //剩余可冲减 = 赠送应收 - 已缴
                decimal decLeft = PublicFuction.CNullToDec(drCharge["ShouldCharge"]) - PublicFuction.CNullToDec(drCharge["PreChargePaid"]);
                long lngHouseID = PublicFuction.CNullToInt64(drCharge["HouseID"]);
                long lngCustomerID = PublicFuction.CNullToInt64(drCharge["CustomerID"]);
                // A row is matched by house only when the gift line names a house and the table
                // has a HouseID column, otherwise every house matches; the customer condition
                // follows the same rule.
                string strFilter = lngHouseID == 0 || !dt.Columns.Contains("HouseID") ? "1=1" : "HouseID=" + lngHouseID;
                if (dt.Columns.Contains("CustomerID") && lngCustomerID != 0)
                {
                    strFilter += " and CustomerID=" + lngCustomerID;
                }
                string items = string.Empty;
                // This builds an OR list of the line's charge items that pass the item filter, and
                // a line with none left is skipped.
                foreach (string str in PublicFuction.CNullToStr(drCharge["ChargeItemID"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    long itemID = PublicFuction.CNullToInt64(str);
                    if (onlyItems != ",," && onlyItems.IndexOf("," + itemID + ",") < 0)
                    {
                        continue;
                    }
                    items += (items.Length > 0 ? " or " : "") + "ChargeItemID=" + itemID;
                }
                if (items.Length == 0)
                {
                    continue;
                }
                strFilter += " and (" + items + ")";

                foreach (DataRow dr in dt.Select(strFilter))
                {
                    // The balance is spent row by row until it runs out: with 150 left and rows
                    // owing 100 and 80, the first drops to 0 with 50 left, and the second drops to
                    // 30.
                    if (decLeft <= 0)
                    {
                        break;
                    }
                    decimal decShouldPay = PublicFuction.CNullToDec(dr["ShouldPay"]);
                    // Rows owing zero or less are passed over without using any balance.
                    if (decShouldPay > 0)
                    {
                        if (decLeft >= decShouldPay)
                        {
                            dr["ShouldPay"] = 0;
                            decLeft -= decShouldPay;
                        }
                        else
                        {
                            dr["ShouldPay"] = decShouldPay - decLeft;
                            decLeft = 0;
                        }
                    }
                }
            }

            foreach (DataRow dr in dt.Rows)
            {
                // Any row whose ShouldPay fell below its snapshot loses its DelayShouldPay, even
                // when it was only partly offset.
                if (PublicFuction.CNullToDec(dr["oShouldPay2"]) - PublicFuction.CNullToDec(dr["ShouldPay"]) > 0)
                {
                    dr["DelayShouldPay"] = 0;
                }
            }
            if (IsFilter != 1)
            {
                return dt;
            }
            // The filtered result is a new table with the same columns and copied values; without
            // filtering, the caller's own modified table is returned.
            DataTable dtNew = dt.Clone();
            foreach (DataRow dr in dt.Select("ShouldPay>0 or DelayShouldPay>0"))
            {
                dtNew.Rows.Add(dr.ItemArray);
            }
            return dtNew;
        }
        #endregion
    }
}
