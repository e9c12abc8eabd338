/*
 * Changes the state of one used-bill row in Sales_Bill_BillUsed by resetting, destroying or
 * correcting it, and answers questions about the payments linked to bills. DoDestroy and DoCorrect
 * first call IsBusinessClosed with the row ID and refuse to touch a row whose non-canceled payment
 * is already closed; DoReUse makes no such check. The closing checks accept a comma-separated ID
 * list, which BindIdList turns into separate parameters. GetCustomerByHouse stands apart and
 * resolves a house to the names of its customers.
 */
using System;
using BelleRia;
using System.Data;
using BelleRia.Base;
namespace WyglClass.Charge
{
    public class SalesBillUse
    {
        public SalesBillUse()
        {
        }


        /// <summary>
        /// Puts the row back to unused by clearing or zeroing every usage, check, destroy, change
        /// and correction field, so the bill can be issued again.
        /// </summary>
        public void DoReUse(string RowID)
        {
            string Sql = @"update Sales_Bill_BillUsed set BillTitle = '', UsedDate = NULL, BillFund = 0, CheckUserID = 0, CheckDate = NULL,OpDate = NULL, DealUserID = 0, Remark = '', HouseNameList = '',IsChange = 0,ChangeDate=null,ChangeUserID=0,IsDestroy = 0, DestroyDate = null,DestroyUserID=0, IsUsed = 0, CorrectDate = null,CorrectUserID=0, IsCorrect = 0 Where ID = @RowID
";
            ParameterList parm = new ParameterList();
            parm.addParameter("@RowID", SqlDbType.VarChar, 50, RowID);
            ReturnCode rc = DataSource.Execute(Sql, parm);
            // A negative Code from DataSource signals failure, and its Summary becomes the
            // exception message.
            if (rc.Code < 0)
            {
                throw (new System.Exception(rc.Summary));
            }
        }

        public void DoDestroy(string UsedDate, string BillTitle, string TotalBalance, string Remark, string itemInfo, string DestroyUserID, string RowID)
        {
            if (IsBusinessClosed(RowID))
            {
                throw new System.Exception("业务已结账！禁止票据操作！");
            }
            // Only Remark and the destroying user come from the arguments; the row is marked
            // destroyed, not used and not corrected, and stamped with the server time.
            string Sql = @"update Sales_Bill_BillUsed set Remark = @Remark, IsUsed = 0,IsCorrect=0, IsDestroy = 1, DestroyDate = getDate(), DestroyUserID = @DestroyUserID where ID = @RowID
";
            ParameterList parm = new ParameterList();
            parm.addParameter("@Remark", SqlDbType.VarChar, -1, Remark);
            parm.addParameter("@DestroyUserID", SqlDbType.VarChar, 50, DestroyUserID);
            parm.addParameter("@RowID", SqlDbType.VarChar, 50, RowID);
            ReturnCode rc = DataSource.Execute(Sql, parm);
            if (rc.Code < 0)
            {
                throw (new System.Exception(rc.Summary));
            }

        }
        public void DoCorrect(string billTitle, string houseList, string usedDate, string totalBalance, string remark, string CorrectUserID, string RowID)
        {
            if (IsBusinessClosed(RowID))
            {
                throw new System.Exception("业务已结账！禁止票据操作！");
            }
            // A correction re-issues the bill with a new title, house list, date and amount,
            // records the correcting user also as the dealing user, and sets both IsUsed and
            // IsCorrect.
            string Sql = @"update Sales_Bill_BillUsed set BillTitle = @BillTitle,HouseNameList = @HouseList,UsedDate = @UsedDate,DealUserID = @CorrectUserID,BillFund = @TotalBalance, Remark = @Remark, IsUsed = 1, IsCorrect = 1, CorrectDate = getDate(), CorrectUserID = @CorrectUserID where ID = @RowID
";
            ParameterList parm = new ParameterList();
            parm.addParameter("@BillTitle", SqlDbType.VarChar, -1, billTitle);
            parm.addParameter("@HouseList", SqlDbType.VarChar, -1, houseList);
            parm.addParameter("@UsedDate", SqlDbType.VarChar, 50, usedDate);
            parm.addParameter("@CorrectUserID", SqlDbType.VarChar, 50, CorrectUserID);
            parm.addParameter("@TotalBalance", SqlDbType.VarChar, 50, totalBalance);
            parm.addParameter("@Remark", SqlDbType.VarChar, -1, remark);
            parm.addParameter("@RowID", SqlDbType.VarChar, 50, RowID);
            ReturnCode rc = DataSource.Execute(Sql, parm);
            if (rc.Code < 0)
            {
                throw (new System.Exception(rc.Summary));
            }

        }
        /// <summary>
        /// Returns true as soon as any non-canceled payment tied to the listed bill rows has
        /// IsClosing above 0; no matching payments gives false. A NULL IsClosing reads as an empty
        /// string, and int.Parse throws on it.
        /// </summary>
        public bool IsBusinessClosed(string RowIDArray)
        {
            bool result = false;
            DataTable dt = new DataTable();
            ParameterList parm = new ParameterList();
            string Sql = @"select IsClosing    
from Sales_Charge_ChargePayment  with (nolock) where BillUsedID in (" + BindIdList(RowIDArray, parm) + @") and IsCanceled = 0";
            ReturnCode rc = DataSource.Query(Sql, parm, dt);
            if (rc.Code < 0)
            {
                throw (new System.Exception(rc.Summary));
            }
            foreach (DataRow dr in dt.Rows)
            {
                if (int.Parse(dr["IsClosing"].ToString()) > 0)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Defaults the other way from IsBusinessClosed: the result is true unless some
        /// non-canceled payment has IsDayClosing equal to 0. With no matching payments it stays
        /// true, so a bill with no payment counts as day-closed.
        /// </summary>
        public bool IsBusinessDayClosed(string RowIDArray)
        {
            bool result = true;
            DataTable dt = new DataTable();
            ParameterList parm = new ParameterList();
            string Sql = @"select IsDayClosing    
from Sales_Charge_ChargePayment  with (nolock) where BillUsedID in (" + BindIdList(RowIDArray, parm) + @") and IsCanceled = 0";
            ReturnCode rc = DataSource.Query(Sql, parm, dt);
            if (rc.Code < 0)
            {
                throw (new System.Exception(rc.Summary));
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    int temp = int.Parse(row["IsDayClosing"].ToString());
                    if (temp == 0)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
        private static string BindIdList(string ids, ParameterList parm)
        {
            string[] items = ids.Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                names[i] = "@Id" + i;
                parm.addParameter(names[i], SqlDbType.VarChar, 50, items[i].Trim());
            }
            return string.Join(",", names);
        }
        /// <summary>
        /// 根据房屋获得客户
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string GetCustomerByHouse(string HouseID)
        {
            string CustomerName = "";
            DataTable dt = new DataTable();
            // The batch first tries the newest contract for the house whose BStatus is not 2, then
            // the newest such reservation, then the newest small reservation whose PrecinctID
            // differs from its HouseID; only the first source found is used. For contracts and
            // reservations, FOR XML PATH joins all customer names, each with a leading space, and
            // STUFF drops the first character, so customers A and B come back as "A B".
            string Sql = @"declare @HouseID bigint 
declare @BusinessID bigint 
set @HouseID = @HouseIDValue 
if exists (select 1 from sales_contract  with (nolock) where HouseID = @HouseID and BStatus <> 2) 
begin 
select top 1 @BusinessID = ID from sales_contract  with (nolock) where HouseID = @HouseID and BStatus <> 2  
order by ID desc 
;with CustomerUserInfo as 
(SELECT ContractID,STUFF(( 
SELECT ' ' + subTitle.CustomerName FROM  
(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1 with (nolock)  inner join Wygl_Tenement_CustomerInfo b1  with (nolock) on b1.ID = a1.CustomerID 
where a1.ContractID = @BusinessID) as subTitle 
WHERE subTitle.ContractID = a.ContractID FOR XML PATH('')),1, 1, '') AS CustomerName 
FROM Sales_ContractCustomer a  with (nolock) 
inner join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID  
where a.ContractID = @BusinessID 
GROUP BY a.ContractID)	 
select * from CustomerUserInfo  with (nolock) where ContractID = @BusinessID 
end 
else if exists (select 1 from sales_Reserve with (nolock)  where HouseID = @HouseID and BStatus <> 2) 
begin 
select top 1 @BusinessID = ID from sales_Reserve  with (nolock) where HouseID = @HouseID and BStatus <> 2  
order by ID desc 
;with CustomerUserInfo as 
(SELECT ReserveID,STUFF(( 
SELECT ' ' + subTitle.CustomerName FROM  
(select a1.ReserveID,b1.CustomerName from Sales_ReserveCustomer a1  with (nolock) inner join Wygl_Tenement_CustomerInfo b1  with (nolock) on b1.ID = a1.CustomerID 
where a1.ReserveID = @BusinessID) as subTitle 
WHERE subTitle.ReserveID = a.ReserveID FOR XML PATH('')),1, 1, '') AS CustomerName 
FROM Sales_ReserveCustomer a  with (nolock) 
inner join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID  
where a.ReserveID = @BusinessID 
GROUP BY a.ReserveID) 
select * from CustomerUserInfo  with (nolock) where ReserveID = @BusinessID 
end  
else if exists (select 1 from sales_SmallReserve with (nolock)  where PrecinctID <> HouseID and HouseID = @HouseID and BStatus <> 2) 
begin 
select top 1 @BusinessID = ID from sales_SmallReserve with (nolock)  where PrecinctID <> HouseID and HouseID = @HouseID and BStatus <> 2  
order by ID desc 
select b.CustomerName FROM Sales_SmallReserve a with (nolock)  
inner join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID  
where a.ID = @BusinessID 
end  
";
            ParameterList parm = new ParameterList();
            parm.addParameter("@HouseIDValue", SqlDbType.VarChar, 50, HouseID);
            BelleRia.Base.ReturnCode rc = DataSource.Query(Sql, parm, dt);
            // When no branch matches, the batch returns no rows and the method returns an empty
            // string; otherwise only the first row is read.
            if (dt.Rows.Count > 0)
            {
                CustomerName = dt.Rows[0]["CustomerName"].ToString();
            }
            return CustomerName;
        }
    }
}
