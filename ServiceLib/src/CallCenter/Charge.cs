/*
 * Computes a customer's charge position. GetCharge combines the sum of ShouldPay from the
 * charge-detail procedure with the total prepayment balance. Both queries use SystemUsers.UserID
 * as the user filter.
 */
namespace ServiceLib.CallCenter
{
    using BelleRia;
    using BelleRia.Ado;
    using BelleRia.Base;
    using ServiceLib.Entity;
    using System.Data;

    public class Charge
    {
        public Charge()
        {
        }

        /// <summary>
        /// Sums prepayment balances for the customer. NULL balances count as 0, and an empty match
        /// yields 0. The filter on x keeps only prepayments whose house's parent is linked to the
        /// current user in CRM_OperatorHouse.
        /// </summary>
        public decimal BingAllPreCharge(long CustomerID)
        {
            DataTable dt = new DataTable();
            string cmdText = "select isnull(sum(isnull(a.Balance,0)),0) as AllBalance\r\nfrom Wygl_Charge_PrePayment a\r\nleft join Wygl_Charge_ChargeItem c on c.ID = a.ChargeItemID\r\nleft join CRM_HouseInfo y on a.HouseID = y.ID\r\nleft join CRM_OperatorHouse x on y.ParentID=x.HouseID \r\nwhere  x.OperatorCode = @UserID And A.CustomerID=@CustomerID ";
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataSource.Query(cmdText, p, dt);
            decimal AllBalance = 0M;
            if (dt.Rows.Count > 0)
            {
                AllBalance = PublicFuction.CNullToDec(dt.Rows[0]["AllBalance"]);
            }
            return AllBalance;
        }

        /// <summary>
        /// Runs the detail procedure with empty house, item and date filters and fixed CollectType
        /// "0" and LastTable "3". It adds up ShouldPay over every returned row, and returns 0 when
        /// there are none.
        /// </summary>
        public decimal BindAllCharge(long CustomerID)
        {
            DataTable dt = new DataTable();
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            p.addParameter("@HouseArray", SqlDbType.VarChar, 0x1f40, string.Empty);
            p.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, string.Empty);
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, string.Empty);
            p.addParameter("@CollectType", SqlDbType.VarChar, 20, "0");
            p.addParameter("@LastTable", SqlDbType.VarChar, 20, "3");
            p.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            ReturnCode rt = new ReturnCode();
            rt = DataSource.RunProc("Charge_Calc_BindChargeDetailList", p, dt);
            decimal ShouldPay = 0M;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ShouldPay += PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]);
            }
            return ShouldPay;
        }

        public CustomerChargeEntity GetCharge(long CustomerID)
        {
            // The two totals come from separate queries with no shared transaction.
            return new CustomerChargeEntity { CustomerID = CustomerID, ShouldPay = this.BindAllCharge(CustomerID), AllBalance = this.BingAllPreCharge(CustomerID) };
        }
    }
}
