/*
 * Reads a house's owner or tenant history, and a customer's move-in records, with inline
 * parameterized SQL against the tenement tables. Both customer queries return the same column
 * names, so callers can bind either result the same way. BeginDate and EndDate come from the rent
 * record for tenants, and from the customer's receive and transfer dates for owners.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 房屋的业主/租户变更信息（页面 Tenement/CustomerChangeList 调用）
    /// 业主：Wygl_Tenement_Sales（TenementStatus='1' 为当前）；租户：Wygl_Tenement_RentMaster（IsCeased=1 为当前）；
    /// 入住/退房：Wygl_Tenement_ResidentMaster
    /// </summary>
    public partial class CustomerInfo
    {
        /// <summary>
        /// 获取房屋的客户基本信息
        /// </summary>
        /// <param name="type">1：业主；2：租户</param>
        /// <param name="isCurrent">0：全部；1：当前</param>
        /// <param name="houseId">房屋表内码</param>
        public DataTable GetHouseMasterInfo(string type, string isCurrent, string houseId)
        {
            string strSql;
            // Only "2" selects tenants; any other type value, including null, falls through to the
            // owner query.
            if (type == "2")
            {
                // Style 120 cut to varchar(10) keeps only the yyyy-mm-dd part of each date. The
                // IsCeased filter is appended only when isCurrent is exactly "1"; other values
                // return every rent row, newest BeginDate first.
                strSql = @"select a.ID,a.CustomerName,a.CustomerKind,case a.CustomerKind when 1 then '个人' else '单位' end as KindName,
                            ind.Gender,ind.IDNumber,ind.MobilePhone,ind.WorkPhone,ind.HomePhone,grp.LinkPhone,grp.LinkFax,
                            convert(varchar(10),m.BeginDate,120) as BeginDate,convert(varchar(10),m.EndDate,120) as EndDate
                          from Wygl_Tenement_RentMaster m with(nolock)
                          inner join Wygl_Tenement_CustomerInfo a with(nolock) on a.ID=m.RentCustomerID
                          left join Wygl_Tenement_IndividualInfo ind with(nolock) on ind.CustomerID=a.ID
                          left join Wygl_Tenement_GroupInfo grp with(nolock) on grp.CustomerID=a.ID
                          where m.HouseID=@HouseID" + (isCurrent == "1" ? " and m.IsCeased=1" : "") + @"
                          order by m.BeginDate desc";
            }
            else
            {
                // Owner rows come from the sales table. With isCurrent "1" only TenementStatus '1'
                // is kept, and rows are ordered by the customer's ReceiveDate, newest first.
                strSql = @"select a.ID,a.CustomerName,a.CustomerKind,case a.CustomerKind when 1 then '个人' else '单位' end as KindName,
                            ind.Gender,ind.IDNumber,ind.MobilePhone,ind.WorkPhone,ind.HomePhone,grp.LinkPhone,grp.LinkFax,
                            convert(varchar(10),a.ReceiveDate,120) as BeginDate,convert(varchar(10),a.TransferDate,120) as EndDate
                          from Wygl_Tenement_Sales s with(nolock)
                          inner join Wygl_Tenement_CustomerInfo a with(nolock) on a.ID=s.CustomerID
                          left join Wygl_Tenement_IndividualInfo ind with(nolock) on ind.CustomerID=a.ID
                          left join Wygl_Tenement_GroupInfo grp with(nolock) on grp.CustomerID=a.ID
                          where s.HouseID=@HouseID" + (isCurrent == "1" ? " and s.TenementStatus='1'" : "") + @"
                          order by a.ReceiveDate desc";
            }
            ParameterList pl = new ParameterList();
            // The house ID string is converted to a long and bound as a parameter, so it is never
            // spliced into the SQL text.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(houseId));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取入住和退房时间
        /// </summary>
        /// <param name="houseId">房屋表内码</param>
        /// <param name="customerId">客户表内码</param>
        public DataTable GetHouseChangeDate(string houseId, string customerId)
        {
            // Returns every residence record for the house and customer pair, newest move-in
            // first, together with the IsMoveOut flag.
            string strSql = @"select convert(varchar(10),MoveInDate,120) as MoveInDate,convert(varchar(10),MoveOutDate,120) as MoveOutDate,IsMoveOut
                              from Wygl_Tenement_ResidentMaster with(nolock)
                              where HouseID=@HouseID and CustomerID=@CustomerID
                              order by MoveInDate desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(houseId));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(customerId));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
    }
}
