/*
 * Reads and writes property-ownership records. Query methods concatenate T-SQL over the sales,
 * customer, house and room tables, run it through BelleRia.DataSource.Query and hand back the
 * filled DataTable. Write methods either load a ParameterList and call a stored procedure (add,
 * stop, cancel), or execute a hand-built batch wrapped in begin/commit transaction (edit, update,
 * meter-degree delete). Many queries limit rows to houses tied to the session's or a passed UserID
 * through pipe-delimited AncestorID paths in crm_operatorhouse. The static region forwards
 * customer, vehicle and alarm data to nwibms classes, several of them gated by System_ParamValue
 * switches that are read again on every call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using BelleRia.Base;
using System.Data.SqlClient;

using System.Web;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Holds no fields, so every method is independent: each one builds its own SQL, its own
    /// DataTable or ParameterList, and its own ReturnCode.
    /// </summary>
    public class OwnerInfo
    {
        /// <summary>
        /// Nothing to initialise; callers can create an instance per use because no state carries
        /// over between calls.
        /// </summary>
        public OwnerInfo()
        {

        }


        /// <summary>
        /// 根据物业部位查找业主详细数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindTenement(string HouseID, string Condition)
        {
            // Every failure in this block is caught and rethrown as a new Exception that keeps
            // only the message text. This includes a missing Session["UserID"] and the error
            // raised when RCode is negative, so callers always see a plain Exception.
            try
            {
                // Each date CASE turns null or empty into '' and anything else into style-126 text
                // cut to varchar(10), which is the year-month-day part. The operator join keeps a
                // house if its id appears in the assigned house's path, or if the assigned HouseID
                // appears in the house's own path. Example: y.AncestorID "|1|5|" with y.id 12
                // gives "|1|5|12|", which matches an assignment on house 5. Because the WHERE
                // filters on x, a house matched by several assignments of the user yields one row
                // per match.
                string sSql = @" select a.ContractID,a.ContractName, 
 case when isnull(a.ContractDate,'') = '' then '' when isnull(a.ContractDate,'') <> '' then convert(varchar(10),a.ContractDate,126) end ContractDate, 
 case when isnull(a.FromDate,'') = '' then '' when isnull(a.FromDate,'') <> '' then convert(varchar(10),a.FromDate,126) end FromDate, 
 case when isnull(a.ToDate,'') = '' then '' when isnull(a.ToDate,'') <> '' then convert(varchar(10),a.ToDate,126) end ToDate, 
 a.UnitPrice,a.Amount,convert(decimal(20,2),c.ChargeArea) ChargeArea ,a.Remark,b.CustomerID CustomerNum,b.CustomerName,isnull(y.HouseName,'') HouseName, 
 case when TenementStatus = '1' then '当前业主' when TenementStatus = '0' then '历史业主' else '未知' end TenementStatusName from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" and isnull(y.isDelete,0)=0 
";
                // An empty or "0" HouseID disables the subtree filter. Otherwise only houses whose
                // full path contains |HouseID| stay. Example: HouseID "5" keeps house 5 and every
                // house below it, such as the path "|1|5|12|".
                if (HouseID != "" && HouseID != "0")
                {
                    sSql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|" + HouseID + "|%' ) \n";
                }
                // Condition is appended verbatim after the WHERE clause, so a caller must pass a
                // fragment that starts with " and ...". It must also carry no ORDER BY of its own,
                // because one follows. A null Condition appends nothing.
                sSql += Condition;
                // Sorts by the sales row ID, so rows come back in the order the sales records were
                // created.
                sSql += " order by a.ID ";
                DataTable dt = new DataTable();
                // Query fills dt in place. A negative ReturnCode.Code marks failure, and its
                // Message is the only detail passed on.
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 客户业主
        /// </summary>
        /// <param name="HouseID">部位</param>
        /// <param name="HouseType">住宅类型</param>
        /// <param name="HouseKind">住宅形态</param>
        /// <param name="Status">入住状态</param>
        /// <param name="CustomerID">客户编号</param>
        /// <returns></returns>
        public DataTable FindCustomerTenement(string HouseID, string ResKind, string HouseKind, string Status, string CustomerID)
        {
            // Forwards with an empty CustomerName, so only the CustomerID list can narrow by
            // customer. The value named ResKind here lands in the HouseType slot of the full
            // overload.
            return FindCustomerTenement(HouseID, ResKind, HouseKind, Status, CustomerID, "");

        }

        /// <summary>
        /// 客户业主
        /// </summary>
        /// <param name="HouseID">部位</param>
        /// <param name="HouseType">住宅类型</param>
        /// <param name="HouseKind">住宅形态</param>
        /// <param name="Status">入住状态</param>
        /// <param name="CustomerID">客户编号</param>
        /// <param name="CustomerName">客户名称</param>
        /// <returns></returns>
        public DataTable FindCustomerTenement(string HouseID, string HouseType, string HouseKind, string Status, string CustomerID, string CustomerName)
        {
            try
            {
                // Wraps two SELECTs joined by UNION inside derived table m so one ORDER BY covers
                // both. The first half lists owners from Wygl_Tenement_Sales with TenementStatus
                // mapped to current/historical owner labels. Missing room rows give ChargeArea and
                // FloorSpace of 0 and an empty HouseName. UNION drops rows that are identical in
                // every column.
                string sSql = @"SELECT * FROM (	Select 
		A.ID,
		A.CustomerName,
		ISNULL(y.HouseName,'') HouseName ,
		ISNULL(z.[ChargeArea],0) ChargeArea,
		ISNULL(z.[FloorSpace],0) FloorSpace,
		case s.[TenementStatus] 
			WHEN 0 THEN '历史业主'
			WHEN 1 THEN  '当前业主'
			else  '未知'
	END Status,
  y.[OrderStr]
	From Wygl_Tenement_CustomerInfo A with(nolock) 
	Left Join Wygl_Tenement_Sales S with(nolock) On A.ID = S.CustomerID 
	Left Join Crm_HouseInfo y with(nolock) On s.HouseID = Y.ID 
	LEFT JOIN [CRM_RoomInfo] z with(nolock) ON s.[HouseID] =  z.[HouseID]
	Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
	or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
                // The subtree filter is applied through an IN subquery on S.HouseID rather than on
                // the joined y, with the same path match as in FindTenement. An empty or "0"
                // HouseID skips it.
                if (!HouseID.Equals("") && !HouseID.Equals("0"))
                {
                    sSql += @" and S.HouseID IN( 
 Select ID From Crm_HouseInfo y with(nolock) 
 Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|" + HouseID + "|%'  ) ";
                }
                // HouseType goes into IN (...) unchanged, so it must already be a comma-separated
                // list of SQL literals, for example "1,2". An empty string skips the filter.
                if (!HouseType.Equals(""))
                {
                    sSql += " and z.[HouseType] IN (" + HouseType + ") ";
                }
                // HouseKind follows the same rule: a ready-made literal list such as "3" or "3,4",
                // or empty to skip.
                if (!HouseKind.Equals(""))
                {
                    sSql += " and z.HouseKind in (" + HouseKind + ") ";
                }
                // In this owner half Status is compared with TenementStatus. The tenant half below
                // compares the same value with IsCeased, so one Status value filters both halves
                // at once.
                if (!Status.Equals(""))
                {
                    sSql += " and s.[TenementStatus] = " + Status + " ";
                }

                // A non-empty CustomerID other than "0" wins, and it may hold several
                // comma-separated IDs. Only when it is empty or "0" is the name filter used.
                if (!CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    sSql += "  and a.ID in (" + CustomerID + ") ";
                }
                else if (CustomerName.Length > 0)
                {
                    // SqlEscape doubles single quotes so the name stays inside the literal.
                    // Percent and underscore in the name still act as LIKE wildcards, and the
                    // leading and trailing % make it a contains match.
                    sSql += " and a.CustomerName like '%" + SqlEscape(CustomerName) + "%'";
                }

                //租户归属
                sSql += @" Union
	Select 
		A.ID,
		A.CustomerName,
		ISNULL(y.HouseName,'') HouseName ,
		ISNULL(z.[ChargeArea],0) ChargeArea,
		ISNULL(z.[FloorSpace],0) FloorSpace,
		case s.[IsCeased] 
			WHEN 0 THEN '历史租户'
			WHEN 1 THEN  '当前租户'
			else  '未知'
	END Status,
  y.[OrderStr]
	From Wygl_Tenement_CustomerInfo A with(nolock) 
	Left Join Wygl_Tenement_RentMaster S with(nolock) On A.ID = S.RentCustomerID 
	Left Join Crm_HouseInfo y with(nolock) On s.HouseID = Y.ID 
	LEFT JOIN [CRM_RoomInfo] z with(nolock) ON s.[HouseID] =  z.[HouseID]
	Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
	or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
                // The same subtree filter is repeated for the tenant half, because each UNION
                // branch needs its own WHERE conditions.
                if (!HouseID.Equals("") && !HouseID.Equals("0"))
                {
                    sSql += @" and S.HouseID IN( 
 Select ID From Crm_HouseInfo y with(nolock) 
 Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|" + HouseID + "|%'  ) ";
                }
                // The room-type filter is repeated here, so both halves read the same
                // z.[HouseType] list.
                if (!HouseType.Equals(""))
                {
                    sSql += " and z.[HouseType] IN (" + HouseType + ") ";
                }
                // The room-form filter is repeated here with the same literal-list rule.
                if (!HouseKind.Equals(""))
                {
                    sSql += " and z.HouseKind in (" + HouseKind + ") ";
                }
                // Here Status filters IsCeased, which the CASE above labels 1 as current tenant
                // and 0 as historical tenant. Status "1" therefore gives current owners and
                // current tenants together.
                if (!Status.Equals(""))
                {
                    sSql += "  and s.[IsCeased] = " + Status;
                }

                // The tenant half matches the ID list on s.RentCustomerID, which equals A.ID
                // through the join, so the result is the same customer set as the owner half.
                if (!CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    sSql += " and s.RentCustomerID in (" + CustomerID + ") ";
                }
                else if (CustomerName.Length > 0)
                {
                    sSql += " and a.CustomerName like '%" + SqlEscape(CustomerName) + "%'";
                }

                // Closes derived table m. The final sort is by house OrderStr, then customer ID,
                // then house name, so owner and tenant rows for the same house sit together.
                sSql += ") m ORDER BY OrderStr, m.ID,[HouseName]";
                DataTable dt = new DataTable();
                // Runs the whole UNION batch in one call. A negative code is rethrown with the
                // database message.
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 根据物业部位，客户类型查找业主数据信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public DataTable FindOwner(string HouseID, string Status)
        {

            try
            {
                // HouseID is concatenated without quotes, so it must be numeric text. Status is
                // quoted and escaped. Returns every sales column plus the customer number and
                // name, and BelongHouseName becomes '' when no belong-house row exists. No
                // operator restriction applies.
                string sSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID 
 where a.HouseID = " + HouseID + " and a.TenementStatus='" + SqlEscape(Status) + "'";
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 根据物业部位，客户类型查找新业主数据信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public DataTable FindOwnerNew(string HouseID, string Status)
        {

            try
            {
                // Same filter as FindOwner(HouseID, Status), but with a fixed column list. The
                // sales ID, HouseID and TenementStatus columns are not in the result, so callers
                // of the two methods cannot swap them.
                string sSql = @" select a.CustomerID,a.ContractID,a.BookDate,a.ContractDate,a.FromDate,a.ToDate,a.UnitPrice,
a.PayKind,a.Remark,a.ContractText,a.BelongHouseID,a.ContractName,a.SalesTeam,a.NewContractDate,
a.LicenseID,a.ReceiveDate,a.MortgageFundDate,a.Amount,a.IsMainHouse,a.FileID,
b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID 
 where a.HouseID = " + HouseID + " and a.TenementStatus='" + SqlEscape(Status) + "'";
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// 根据销售ID查找我个该业主关系
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable FindOwner(string ID)
        {
            try
            {
                // Looks up one sales record by its primary ID and returns an empty table when none
                // matches. ID must be numeric text because it is not quoted.
                string sSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID 
 where a.ID = " + ID;
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 根据销售ID查找我个该业主关系
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable FindOwnerNew(string ID)
        {
            try
            {
                // Same single-record lookup as FindOwner(ID), restricted to the explicit column
                // list also used by FindOwnerNew(HouseID, Status).
                string sSql = @" select a.CustomerID,a.ContractID,a.BookDate,a.ContractDate,a.FromDate,a.ToDate,a.UnitPrice,
a.PayKind,a.Remark,a.ContractText,a.BelongHouseID,a.ContractName,a.SalesTeam,a.NewContractDate,
a.LicenseID,a.ReceiveDate,a.MortgageFundDate,a.Amount,a.IsMainHouse,a.FileID,
b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID 
 where a.ID = " + ID;
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// 根据部位找当前客户数据
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable FindCurrOwnerByHouseID(string HouseID)
        {
            try
            {
                // Returns only customer columns (b.*) for sales with TenementStatus '1' on the
                // house. Several current sales give several rows. A sale whose customer row is
                // missing gives an all-null row because of the left join.
                string sSql = @" select b.* from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 where a.HouseID = " + HouseID + " and a.TenementStatus='1'";
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// The operator check uses the UserID argument instead of the session. The ReturnCode is
        /// not examined, so a failing query returns the table as Query left it instead of throwing.
        /// </summary>
        public DataTable GetHouse(string CustomerID, string UserID)
        {
            // Lists houses the customer currently owns (TenementStatus 1) that fall inside the
            // user's assigned house trees. It uses the same two-way AncestorID match as the
            // session-based queries.
            string sSql = @"select a.HouseID, b.HouseName
from Wygl_Tenement_Sales a with(nolock)
left join CRM_HouseInfo b with(nolock) on b.ID = a.HouseID
left join CRM_OperatorHouse x with(nolock) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.CustomerID = " + CustomerID + " and a.TenementStatus = 1 and x.OperatorCode = " + UserID
;
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Like GetHouse, this takes UserID explicitly and does not check the ReturnCode.
        /// </summary>
        public DataTable GetHouseAll(string CustomerID, string HouseID, string UserID)
        {
            // Four branches joined by UNION, each limited to the user's houses. The branches are:
            // houses the customer currently owns; houses the customer rents with IsCeased = 1;
            // houses rented with IsCeased = 1 by anyone who has any rent record on HouseID; and
            // houses currently owned by anyone holding an IsCeased = 1 rent record on HouseID.
            // UNION removes duplicate HouseID/HouseName pairs across branches.
            string sSql = @"select a.HouseID, b.HouseName
from Wygl_Tenement_Sales a WITH(NOLOCK)
left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID
left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.CustomerID = " + CustomerID + " and a.TenementStatus = 1 and x.OperatorCode = " + UserID +
@" 
union 
select a.HouseID,b.HouseName
from wygl_Tenement_RentMaster a WITH(NOLOCK)
left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID
left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.RentCustomerID = " + CustomerID + @"
and a.IsCeased = 1 and x.OperatorCode = " + UserID + @"
union 
select a.HouseID,b.HouseName
from wygl_Tenement_RentMaster a WITH(NOLOCK)
left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID
left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.Rentcustomerid in (select Rentcustomerid from wygl_Tenement_RentMaster WITH(NOLOCK) where houseid =" + HouseID + @")
and a.IsCeased = 1 and x.OperatorCode = " + UserID + @"
union
select a.HouseID, b.HouseName
from Wygl_Tenement_Sales a WITH(NOLOCK)
left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID
left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'
where a.customerid in (select Rentcustomerid from wygl_Tenement_RentMaster WITH(NOLOCK) where houseid = " + HouseID + " and IsCeased = 1)\r\n" +
"and a.TenementStatus = 1 and x.OperatorCode = " + UserID + @"
";
            // HouseID is placed inside two subqueries, so it must be numeric text even when the
            // caller only cares about the customer branches.
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dt);
            return dt;
        }


        /// <summary>
        /// 获取历史业主列表
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable BindOwner(string HouseID)
        {
            try
            {
                // Lists historical owners (TenementStatus '0') of a house, newest sales record
                // first. CID exposes the customer row ID next to the customer number. UserName
                // comes from system_users through the sale's OpUserID and is null when no user
                // matches.
                string sSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,b.ID CID,C.UserName  from Wygl_Tenement_Sales a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join system_users c with(nolock) on a.OpUserID = c.UserID where a.HouseID = " + HouseID + " and a.TenementStatus='0' order by a.ID desc ";
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 判断销售ID是否为前业主 
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public bool IsPreOwnerOfCurrOwner(string HouseID, string SalesID)
        {
            try
            {
                // max(ID) picks the most recently created historical sale on the house. The
                // aggregate always returns exactly one row, which is null when the house has no
                // historical sale.
                string sSql = @" select max(ID) as ID from Wygl_Tenement_Sales a with(nolock) 
 where a.HouseID = " + HouseID + " and a.TenementStatus='0'";
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                // With an aggregate and no GROUP BY this count is always 1, so the else branch
                // does not run for a successful query.
                if (dt.Rows.Count > 0)
                {
                    // The null of an empty house turns into "" through ToString, so any non-empty
                    // SalesID compares false. Example: historical IDs 7 and 12 give a max of 12,
                    // so SalesID "12" returns true and "7" returns false.
                    return SalesID.Equals(dt.Rows[0]["ID"].ToString());
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        /// <summary>
        /// 业主信息新增
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        /// <param name="BelongHouseID"></param>
        /// <param name="IsChangeHouseChargeStandardCustomer">1新增业主修改部位收费标准客户.0不修改</param>
        /// <param name="BookDate"></param>
        /// <param name="PayKind"></param>
        /// <param name="SalesTeam"></param>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID, string BelongHouseID, int IsChangeHouseChargeStandardCustomer, string BookDate, int PayKind, string SalesTeam, int IsTransfer, string OldContractDate)
        {
            // The full add path that the shorter overloads feed. Every value travels as a typed
            // parameter to the stored procedure Tenement_Owner_Add, so nothing here is
            // concatenated into SQL.
            ReturnCode objCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();


                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                // An empty or null IsMainHouse is sent as "0".
                pl.addParameter("@IsMainHouse", SqlDbType.VarChar, 20, (string.IsNullOrEmpty(IsMainHouse) ? "0" : IsMainHouse));
                pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID);
                pl.addParameter("@ContractName", SqlDbType.VarChar, 60, ContractName);
                // Date strings go through AddParameter, which sends DBNull for blank text and a
                // converted DateTime otherwise. The name is passed without "@" because
                // AddParameter adds it.
                AddParameter(pl, "ContractDate", ContractDate);
                pl.addParameter("@LicenseID", SqlDbType.VarChar, 20, LicenseID);
                AddParameter(pl, "FromDate", FromDate);
                AddParameter(pl, "ToDate", ToDate);
                AddParameter(pl, "ReceiveDate", ReceiveDate);
                AddParameter(pl, "MoveInDate", MoveInDate);
                AddParameter(pl, "MortgageFundDate", MortgageFundDate);
                pl.addParameter("@UnitPrice", SqlDbType.Decimal, 0, UnitPrice);
                pl.addParameter("@Amount", SqlDbType.Decimal, 0, Amount);
                // An empty CurrencyID is sent as "0" so the Int parameter always has a value.
                pl.addParameter("@CurrencyID", SqlDbType.Int, 0, (CurrencyID.Length == 0) ? "0" : CurrencyID);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@ContractText", SqlDbType.Text, 0, ContractText);
                pl.addParameter("@FileID", SqlDbType.Int, 250, FileID);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@BelongHouseID", SqlDbType.BigInt, 0, BelongHouseID);
                // Carries the switch described in the parameter docs; the value is handed to the
                // procedure unchanged.
                pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
                //合同签订日期、合同关联部位、合同销售小组、以及是否转正式
                AddParameter(pl, "BookDate", BookDate);
                // PayKind is sent as TinyInt, so it must fit 0–255.
                pl.addParameter("@PayKind", SqlDbType.TinyInt, 0, PayKind);
                pl.addParameter("@SalesTeam", SqlDbType.NVarChar, 100, SalesTeam);
                pl.addParameter("@IsTransfer", SqlDbType.Int, 4, IsTransfer);
                // OldContractDate is also sent as a DateTime, or as DBNull when blank.
                AddParameter(pl, "OldContractDate", OldContractDate);
                // RunProc returns a ReturnCode, and a negative Code signals failure.
                objCode = BelleRia.DataSource.RunProc("Tenement_Owner_Add", pl);
                // The parameter list is cleared right after the call; the list is local and not
                // reused.
                pl.clareParameters();
                if (objCode.Code < 0)
                {
                    // The exception carries no message. After the catch wraps it, the caller gets
                    // the framework's default Exception message rather than database detail.
                    throw (new Exception());
                }
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }


        /// <summary>
        /// 业主信息新增
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        /// <param name="BelongHouseID"></param>
        /// <param name="IsChangeHouseChargeStandardCustomer">1新增业主修改部位收费标准客户.0不修改</param>
        /// <param name="BookDate"></param>
        /// <param name="PayKind"></param>
        /// <param name="SalesTeam"></param>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID, string BelongHouseID, int IsChangeHouseChargeStandardCustomer, string BookDate, int PayKind, string SalesTeam, string OldContractDate)
        {
            // Fills the newer fields with defaults: BookDate "" becomes DBNull, PayKind 0,
            // SalesTeam "" and IsTransfer 0. OldContractDate is passed through unchanged.
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID,
                FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate, UnitPrice, Amount, CurrencyID, Remark,
                ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer,
                "", 0, "", 0, OldContractDate);
        }
        /// <summary>
        /// 业主信息新增
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        /// <param name="BelongHouseID"></param>
        /// <param name="IsChangeHouseChargeStandardCustomer">1新增业主修改部位收费标准客户</param>
        /// <param name="IsTransfer"></param>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID, string BelongHouseID, int IsChangeHouseChargeStandardCustomer, int IsTransfer, string OldContractDate)
        {
            // Same defaults as the previous overload, except that IsTransfer comes from the
            // caller.
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID,
                FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate, UnitPrice, Amount, CurrencyID, Remark,
                ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer,
                "", 0, "", IsTransfer, OldContractDate);
        }


        /// <summary>
        /// 业主信息新增
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        /// <param name="BelongHouseID"></param>
        /// <param name="IsChangeHouseChargeStandardCustomer">1新增业主修改部位收费标准客户</param>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID, string BelongHouseID, int IsChangeHouseChargeStandardCustomer)
        {
            // Has no OldContractDate argument, so ContractDate is sent a second time in that
            // position. Both date parameters therefore carry the same value.
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID,
                FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate, UnitPrice, Amount, CurrencyID, Remark,
                ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer, "",
                0, "", 0, ContractDate);
        }

        /// <summary>
        /// 修改业主信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        public void EditOwner(string ID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID)
        {

            // Forwards empty strings for the move-out, transfer, belong-house and mortgage fields.
            // Those columns are therefore overwritten with '' by the full EditOwner.
            // OldContractDate is null, so the ContractDate column is left unchanged.
            EditOwner(ID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID, FromDate, ToDate, ReceiveDate, MoveInDate, UnitPrice, Amount, CurrencyID, Remark, ContractText, FileID, "", "", "", "", "", "", "", null);
        }

        /// <summary>
        /// 修改业主信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        /// <param name="FromDate"></param>
        /// <param name="ToDate"></param>
        /// <param name="UnitPrice"></param>
        /// <param name="Amount"></param>
        /// <param name="CurrencyID"></param>
        /// <param name="Remark"></param>
        /// <param name="ContractText"></param>
        /// <param name="FileID"></param>
        public void EditOwner(string ID, string IsMainHouse, string ContractID, string ContractName, string ContractDate, string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID,
            string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate, string BelongHouseID, string MortgageFundDate, string OldContractDate)
        {
            try
            {
                // Builds one batch that updates the sales row and then the customer row inside a
                // single explicit transaction. The ContractDate argument is written to the
                // NewContractDate column. Every text value is quoted through SqlEscape, while
                // UnitPrice, Amount and FileID are concatenated as numbers.
                string sSql = @" begin transaction 
update Wygl_Tenement_Sales set ContractID='" + SqlEscape(ContractID) + @"',ContractName='" + SqlEscape(ContractName) + @"', 
NewContractDate='" + SqlEscape(ContractDate) + @"',LicenseID='" + SqlEscape(LicenseID) + @"',FromDate='" + SqlEscape(FromDate) + @"',ToDate='" + SqlEscape(ToDate) + @"',
MortgageFundDate='" + SqlEscape(MortgageFundDate) + @"',
ReceiveDate='" + SqlEscape(ReceiveDate) + @"',MoveInDate='" + SqlEscape(MoveInDate) + @"',UnitPrice=" + UnitPrice + @",Amount=" + Amount + @",CurrencyID='" + SqlEscape(CurrencyID) + @"', 
NewAddress='" + SqlEscape(NewAddress) + @"',NewContactInfo='" + SqlEscape(NewContactInfo) + @"',MoveHouseCard='" + SqlEscape(MoveHouseCard) + @"',MoveHouseDate='" + SqlEscape(MoveHouseDate) + @"',TransferDate='" + SqlEscape(TransferDate) + @"', 
Remark='" + SqlEscape(Remark) + @"',ContractText='" + SqlEscape(ContractText) + @"',FileID=" + FileID + @", BelongHouseID='" + SqlEscape(BelongHouseID) + @"'
";
                // Only a non-empty OldContractDate overwrites the ContractDate column. Otherwise
                // the earlier contract date stays as stored.
                if (!string.IsNullOrEmpty(OldContractDate))
                {
                    sSql += ",ContractDate='" + SqlEscape(OldContractDate) + "'";
                }

                // After the WHERE on the sales ID, the customer of that sale gets the first
                // character of CustomerType set to '1', keeping characters 2–8. Example:
                // '00110000' becomes '10110000'. Each statement is followed by an @@Error check.
                sSql += @" where ID = " + ID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 update Wygl_Tenement_CustomerInfo set CustomerType = '1'+substring(CustomerType,2,7)  where ID=(select CustomerID  from Wygl_Tenement_Sales where ID=" + ID + @" ) 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction"; ;

                // Execute runs the whole batch in one round trip, and a negative code is rethrown
                // with its message.
                ReturnCode RCode = BelleRia.DataSource.Execute(sSql, null);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }
        //UpdateOwnerInfoByMeterDegrees的时候删除抄表数据以便重新计入
        public void DelMeterDegreesOnUpdate(string SalesID)
        {
            // Captures the charge-detail ID linked to the sale's meter readings before deleting
            // those readings, because that link is gone once the reading rows are deleted. Only
            // readings with IsClosing = 0 are deleted. If no reading exists, the variable stays
            // null and the second DELETE matches nothing.
            string sSql = @"begin transaction
 declare @CustomerChargeDetailID bigint 
select  @CustomerChargeDetailID =  CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees with(nolock) 
 where  SalesRecordID =" + SalesID + @"
delete from Wygl_Charge_HouseMeterDegrees  where SalesRecordID = " + SalesID + @" and IsClosing=0
delete from [Wygl_Charge_CustomerChargeDetail] where ID =@CustomerChargeDetailID
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
 commit transaction";
            try
            {
                // SalesID is concatenated unquoted in two places, so it must be numeric text.
                ReturnCode RCode = BelleRia.DataSource.Execute(sSql, null);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        //验证房间是否存在有未结账的抄表，用户保存转让时判断费用计算日期
        public DataTable IsExistsNotClosingMeterDegreesOnHouse(string HouseID)
        {
            // Returns every reading on the house with IsClosing = 0 and flag = 0, so callers
            // decide by Rows.Count. HouseID must be numeric text.
            string sSql = " select * from Wygl_Charge_HouseMeterDegrees with(nolock)   where IsClosing=0 and flag=0 and HouseID=" + HouseID;
            try
            {
                DataTable dt = new DataTable();
                ReturnCode RCode = BelleRia.DataSource.Query(sSql, null, dt);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
                return dt;
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// 业主信息中止
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Remark"></param>
        /// <param name="DealUserID"></param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID)
        {
            // Forwards empty strings: the two date fields become DBNull through AddParameter, the
            // text fields are sent empty, and IsStopTransfer is 0.
            StopOwner(CustomerID, HouseID, Remark, DealUserID, "", "", "", "", "", 0);
        }
        /// <summary>
        /// 业主信息中止
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Remark"></param>
        /// <param name="DealUserID"></param>
        /// <param name="IsStopTransfer"></param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID, int IsStopTransfer)
        {
            // Same defaults as the four-argument overload, but the caller chooses IsStopTransfer.
            StopOwner(CustomerID, HouseID, Remark, DealUserID, "", "", "", "", "", IsStopTransfer);
        }
        /// <summary>
        /// 业主信息中止
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Remark"></param>
        /// <param name="DealUserID"></param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID, string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate, int IsStopTransfer)
        {
            // Calls Tenement_Owner_Stop without the @IsChangeHouseChargeStandardCustomer
            // parameter. It does not forward to the eleven-argument overload, so a change to the
            // shared parameters has to be made in both methods.
            ReturnCode objCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                // The move date and transfer date go through AddParameter, so blank strings reach
                // the procedure as DBNull.
                AddParameter(pl, "MoveHouseDate", MoveHouseDate);
                AddParameter(pl, "TransferDate", TransferDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@IsStopTransfer", SqlDbType.Int, 0, IsStopTransfer);
                objCode = BelleRia.DataSource.RunProc("Tenement_Owner_Stop", pl);
                pl.clareParameters();
                if (objCode.Code < 0)
                {
                    // As in AddOwner, the thrown exception carries no message of its own.
                    throw (new Exception());
                }
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }

        }

        /// <summary>
        /// 新增一个修改部位收费标准客户功能,新增下列参数：
        ///  int IsChangeHouseChargeStandardCustomer
        ///  填写值:1，中止当前业主，创建一个新业主，房间收费标准客户修改为新业主.
        ///  不填写或填写其它值，只修改合同表数据.
        ///  在存储中收业主的存储tenement_owner_add，中止业主的存储tenement_owner_stop当中增加一个参数
        ///  INT IsChangeHouseChargeStandardCustomer
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Remark"></param>
        /// <param name="DealUserID"></param>
        /// <param name="NewAddress"></param>
        /// <param name="NewContactInfo"></param>
        /// <param name="MoveHouseCard"></param>
        /// <param name="MoveHouseDate"></param>
        /// <param name="TransferDate"></param>
        /// <param name="IsStopTransfer"></param>
        /// <param name="IsChangeHouseChargeStandardCustomer">0不修改部位收费标准客户，1修改部位收费标准客户</param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID, string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate, int IsStopTransfer, int IsChangeHouseChargeStandardCustomer)
        {
            // Identical to the ten-argument StopOwner except for the extra
            // @IsChangeHouseChargeStandardCustomer Int parameter.
            ReturnCode objCode = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                AddParameter(pl, "MoveHouseDate", MoveHouseDate);
                AddParameter(pl, "TransferDate", TransferDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@IsStopTransfer", SqlDbType.Int, 0, IsStopTransfer);
                pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
                objCode = BelleRia.DataSource.RunProc("Tenement_Owner_Stop", pl);
                pl.clareParameters();
                if (objCode.Code < 0)
                {
                    throw (new Exception());
                }
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }


        /// <summary>
        /// 更改业主数据
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="ContractID"></param>
        /// <param name="ContractName"></param>
        /// <param name="ContractDate"></param>
        public void UpdateOwner(string OldSalesID, string NewSalesID, string ContractID, string ContractName, string ContractDate, string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate)
        {
            try
            {
                // Writes the move-out details onto the outgoing sale first, inside an open
                // transaction that is committed at the end of the batch. OldSalesID is
                // concatenated unquoted and must be numeric text.
                string sSql = @" begin transaction 
 update Wygl_Tenement_Sales set  NewAddress='" + SqlEscape(NewAddress) + @"',NewContactInfo='" + SqlEscape(NewContactInfo) + @"',MoveHouseCard='" + SqlEscape(MoveHouseCard) + @"',MoveHouseDate='" + SqlEscape(MoveHouseDate) + @"',TransferDate='" + SqlEscape(TransferDate) + @"' 
 where ID = " + OldSalesID + @" 
 if @@Error<>0 
 begin 
  rollback transaction 
 end 
";
                // An empty NewSalesID leaves out the second UPDATE, so only the outgoing sale
                // changes. Otherwise the incoming sale gets the contract ID, name and date in the
                // same transaction.
                if (NewSalesID.Length > 0)
                {
                    sSql = sSql + @" update Wygl_Tenement_Sales set ContractID='" + SqlEscape(ContractID) + @"',ContractName='" + SqlEscape(ContractName) + @"', 
 ContractDate='" + SqlEscape(ContractDate) + @"' where ID=" + NewSalesID + @" if @@Error<>0 
 begin 
  rollback transaction 
 end 
";
                }
                // Appended in both cases, so the batch always ends the transaction it opened.
                sSql += " commit transaction";
                ReturnCode RCode = BelleRia.DataSource.Execute(sSql, null);
                if (RCode.Code < 0)
                    throw (new Exception(RCode.Message));
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        /// <summary>
        /// 添加日期字段
        /// </summary>
        /// <param name="pl"></param>
        /// <param name="Parameter"></param>
        /// <param name="ParameterValue"></param>
        private void AddParameter(ParameterList pl, string Parameter, string ParameterValue)
        {
            // Whitespace-only text counts as blank. A null value throws on Trim, so callers pass
            // "" for an absent date.
            if (ParameterValue.Trim().Equals(""))
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, System.DBNull.Value);
            }
            else
            {
                // Non-blank text is converted by PublicFuction.CStrToDate before being sent.
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, BelleRia.Base.PublicFuction.CStrToDate(ParameterValue));
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value stays inside a '...' literal; for example
            // it's becomes it''s. A null input returns null, which concatenates as nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Lists current owners (TenementStatus '1') with their house, optionally narrowed to a
        /// subtree and an extra WHERE fragment. The return code of Query is not checked.
        /// </summary>
        public DataTable OwnerQuery(string strWhere, int HouseID)
        {
            string sSql = string.Empty;
            // A negative HouseID is clamped to 0, which turns the subtree filter off.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // @HouseID is declared as varchar so it can be joined with '%|' and '|%' in the LIKE
            // without a cast. @UserID holds the session user for the operator join.
            sSql = sSql + @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
 select a.ID CustomerID,a.customername ,b.houseid from  wygl_tenement_customerinfo a with(nolock) 
inner join wygl_tenement_sales b with(nolock) on a.id = b.customerid and b.TenementStatus = '1' 
left join CRM_HouseInfo y with(nolock) on b.HouseID = y.ID 
";
            //超级管理员不受部位权限限制
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                // For every session user other than "1" the operator-house join and its WHERE are
                // added, the same two-way path match as the other queries.
                sSql = sSql + @" Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = @UserID 
";
            }
            else
            {
                // "Where 1=1" gives the unrestricted branch a WHERE clause, so the conditions
                // below can always start with And.
                sSql = sSql + @" Where 1=1 ";
            }
            // Only a positive HouseID adds the subtree condition. Example: 5 keeps houses whose
            // path plus id contains |5|.
            if (HouseID > 0)
            {
                sSql = sSql + " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            // strWhere is appended raw and must begin with " And ...". Null and empty are both
            // skipped.
            if (strWhere != null && !strWhere.Equals(""))
            {
                sSql = sSql + strWhere;
            }
            // Sorts by a.customerid, which here is the customer number column rather than the row
            // ID aliased as CustomerID.
            sSql = sSql + " Order By a.customerid  ";
            DataTable ds = new DataTable();
            BelleRia.DataSource.Query(sSql, null, ds);
            return ds;
        }
        public string TestContractID(string ContractID)
        {
            DataTable dt = new DataTable();
            // Asks only whether any sales row already uses the contract ID, and returns a single
            // returnvalues column of 1 or 0.
            string strSQL = " if exists(select 1 from Wygl_Tenement_Sales with(nolock) where ContractID='" + SqlEscape(ContractID) + @"') 
 begin 
 select 1 as returnvalues 
 end 
 else 
 begin 
 select 0 as returnvalues 
 end";
            try
            {
                BelleRia.DataSource.Query(strSQL, null, dt);
                // Returns "1" when the contract ID exists and "0" otherwise.
                return dt.Rows[0]["returnvalues"].ToString();
            }
            catch
            {
                // Any exception, including reading a row that was never filled, yields "0", the
                // same answer as "not found".
                return "0";
            }
        }
        public void CancelSale(string HouseID, string CustomerID, string UserID)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                // Sends all three IDs as BigInt parameters to Tenement_CancelSale. Empty strings
                // are passed through to the parameter list as given.
                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                parameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                parameter.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                code = BelleRia.DataSource.RunProc("Tenement_CancelSale", parameter);
                parameter.clareParameters();
                if (code.Code < 0)
                {
                    throw (new Exception());
                }
            }
            catch (Exception e)
            {
                throw (new Exception(e.Message));
            }
        }

        #region IBMS
        /// <summary>
        /// Returns true at once when customer sync is switched off, so callers cannot tell
        /// "skipped" from "synced". Otherwise it sends the room code and customer data to
        /// nwibms.CustomerSync and reports whether the returned Code was positive.
        /// </summary>
        public static bool IBMS_AddCustomer(string HouseID, string CustomerID)
        {
            string RoomCode = "";
            string CustomerCode = "";
            string CustomerName = "";
            string HelpInput = "";
            string Gender = "";
            string Birthday = "";
            bool bReturn = false;

            if (!IBMS_Enable_SyncCustomer())
                return true;

            // The room's HelpInput is read and passed to nwibms.PublicFuns.TransformRoomCode. When
            // no room row exists, an empty string is transformed instead.
            string sSqlHelpInput = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=" + HouseID;
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSqlHelpInput, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                HelpInput = dtHelpInput.Rows[0]["HelpInput"].ToString();
            }
            RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

            // Looks the customer up by row ID but sends a.CustomerID, the customer number, as the
            // code. Gender 1 maps to '男' (male) and anything else, including null, maps to '女'
            // (female).
            string sSql = @"SELECT a.CustomerID,a.CustomerName,case when b.Gender=1 then '男' else '女' end as gender,b.birthday FROM Wygl_Tenement_CustomerInfo a with(nolock) 
LEFT JOIN Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID 
WHERE a.ID=" + CustomerID;
            DataTable dtCustomer = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtCustomer);
            if (dtCustomer != null && dtCustomer.Rows.Count > 0)
            {
                CustomerCode = dtCustomer.Rows[0]["CustomerID"].ToString();
                CustomerName = dtCustomer.Rows[0]["CustomerName"].ToString();
                Gender = dtCustomer.Rows[0]["gender"].ToString();
                Birthday = dtCustomer.Rows[0]["Birthday"].ToString();
            }

            // The external call is made only when room code, customer code and name are all
            // non-empty. Otherwise the method returns false without contacting the service.
            if (RoomCode.Length > 0 && CustomerCode.Length > 0 && CustomerName.Length > 0)
            {
                nwibms.CustomerSync CS = new nwibms.CustomerSync();
                ReturnCode rc = CS.SyncCustomer(RoomCode, CustomerCode, CustomerName, Gender, Birthday, "");
                // Only a positive Code counts as success; zero and negatives return false.
                bReturn = (rc.Code > 0) ? true : false;
            }
            else
            {
                bReturn=false;
            }

            return bReturn;

        }

        /// <summary>
        /// Replaces a customer's relation list in the external system. All existing relations are
        /// deleted first and then each entry is re-added, so a null or empty RelationInfos clears
        /// them and returns true.
        /// </summary>
        public static bool IBMS_AddRelationCustomer(string CustomerCode, string RelationInfos)
        {
            string RoomCode = "";
            string CustomerName = "";
            string Relation = "";
            string RelationName = "";
            bool bReturn = false;
            string Gender = "";
            string Birthday = "";

            if (!IBMS_Enable_SyncCustomer())
                return true;

            // The deletion runs before RelationInfos is validated, so it happens even when no new
            // relations follow.
            nwibms.CustomerSync CS = new nwibms.CustomerSync();
            CS.DelRelationCustomer(CustomerCode);

            if (RelationInfos == null || RelationInfos.Length == 0)
                return true;

            // Entries are separated by '/', and each entry is "customerNumber§relationSetID".
            // Example: "1001§3/1002§5" gives two entries, the first being customer 1001 with
            // relation set row 3.
            string[] Array1 = RelationInfos.Split('/');
            for (int i = 0; i < Array1.Length; i++)
            {
                // Each entry must contain '§', otherwise reading Array2[1] below throws. The
                // customer number is concatenated unquoted, so it must be numeric text.
                string[] Array2 = Array1[i].Split('§');
                string sSql = @"SELECT a.CustomerName,case when b.Gender=1 then '男' else '女' end as gender,b.birthday FROM Wygl_Tenement_CustomerInfo a with(nolock) 
LEFT JOIN Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID 
WHERE a.CustomerID=" + Array2[0];
                DataTable dtCustomer = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtCustomer);
                // CustomerName, Gender and Birthday are not reset per entry. An entry whose
                // customer is not found reuses the previous entry's values.
                if (dtCustomer != null && dtCustomer.Rows.Count > 0)
                {
                    CustomerName = dtCustomer.Rows[0]["CustomerName"].ToString();
                    Gender = dtCustomer.Rows[0]["gender"].ToString();
                    Birthday = dtCustomer.Rows[0]["Birthday"].ToString();
                }

                Relation = Array2[1];
                sSql = "SELECT RelationName FROM CRM_CustomerRelationSet with(nolock) WHERE id ="+Relation;
                dtCustomer = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtCustomer);
                if (dtCustomer != null && dtCustomer.Rows.Count > 0)
                {
                    // When no relation set row matches, the raw ID string from the entry is sent
                    // as the relation.
                    Relation = dtCustomer.Rows[0]["RelationName"].ToString();
                }

                if (CustomerCode.Length > 0 && CustomerName.Length > 0)
                {
                    ReturnCode rc = CS.SyncRelationCustomer(CustomerCode, Relation, CustomerName, Gender, Birthday);
                    bReturn = (rc.Code > 0) ? true : false;
                }
                else
                {
                    bReturn = false;
                }
            }
            // Only the last entry's outcome is returned; earlier failures are overwritten by later
            // results.
            return bReturn;
        }

        /// <summary>
        /// Returns true when vehicle sync is switched off. Otherwise it resolves the room code and
        /// brand name, then calls nwibms.AutoInfoSync.AddAutoInfo.
        /// </summary>
        public static bool IBMS_AddAutoInfo(string HouseID, string AutoDescription, string AutoNo, string AutoBrandID, string ReservationTime)
        {
            string HelpInput = "";
            string RoomCode = "";
            string AutoBrandName = "";
            bool bReturn = false;

            if (!IBMS_Enable_SyncAuto())
                return true;

            // Any exception, from the lookups or the external call, turns into a false result.
            try
            {
                string sSql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=" + HouseID;
                DataTable dtHelpInput = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtHelpInput);
                if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
                {
                    HelpInput = dtHelpInput.Rows[0]["HelpInput"].ToString();
                }
                RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

                // The brand name comes from System_ParamValue under a fixed ParamTypeID. An
                // unknown AutoBrandID leaves the name empty, and the vehicle is still sent.
                sSql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=" + AutoBrandID;
                dtHelpInput = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtHelpInput);
                if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
                {
                    AutoBrandName = dtHelpInput.Rows[0]["ParamValueName"].ToString();
                }


                // Only the room code is required. An empty code returns false without calling the
                // service.
                if (RoomCode.Length > 0)
                {
                    nwibms.AutoInfoSync AIS = new nwibms.AutoInfoSync();
                    ReturnCode Code = AIS.AddAutoInfo(RoomCode, AutoDescription, AutoNo, AutoBrandName, ReservationTime);
                    bReturn = (Code.Code > 0) ? true : false;
                }
                else
                {
                    bReturn = false;
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors IBMS_AddAutoInfo but calls AddOuterAutoInfo and has no try/catch, so lookup or
        /// service exceptions reach the caller.
        /// </summary>
        public static bool IBMS_AddOuterAutoInfo(string HouseID, string AutoDescription, string AutoNo, string AutoBrandID, string ReservationTime)
        {
            string HelpInput = "";
            string RoomCode = "";
            string AutoBrandName = "";
            bool bReturn = false;

            if (!IBMS_Enable_SyncAuto())
                return true;

            string sSql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=" + HouseID;
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                HelpInput = dtHelpInput.Rows[0]["HelpInput"].ToString();
            }
            RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

            sSql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=" + AutoBrandID;
            dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                AutoBrandName = dtHelpInput.Rows[0]["ParamValueName"].ToString();
            }


            if (RoomCode.Length > 0)
            {
                nwibms.AutoInfoSync AIS = new nwibms.AutoInfoSync();
                ReturnCode Code = AIS.AddOuterAutoInfo(RoomCode, AutoDescription, AutoNo, AutoBrandName, ReservationTime);
                bReturn = (Code.Code > 0) ? true : false;
            }
            else
            {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Maps the local record ID to the AutoID stored in Wygl_Tenement_AutoRecord and asks the
        /// service to delete that ID. Returns true when vehicle sync is off.
        /// </summary>
        public static bool IBMS_DelAutoInfo(string ID)
        {
            bool bReturn = false;
            string AutoID = "";

            if (!IBMS_Enable_SyncAuto())
                return true;

            try
            {
                string sSql = "SELECT AutoID FROM [Wygl_Tenement_AutoRecord] with(nolock) WHERE ID=" + ID;
                DataTable dtAutoID = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtAutoID);
                if (dtAutoID != null && dtAutoID.Rows.Count > 0)
                {
                    AutoID = dtAutoID.Rows[0]["AutoID"].ToString();
                }

                // With no stored AutoID there is nothing to delete remotely, and the method
                // returns false.
                if (AutoID.Length > 0)
                {
                    nwibms.AutoInfoSync AIS = new nwibms.AutoInfoSync();
                    ReturnCode Code = AIS.DelAutoInfo(AutoID);
                    bReturn = (Code.Code > 0) ? true : false;
                }
                else
                {
                    bReturn = false;
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves both the stored AutoID and the brand name before updating. An unknown brand
        /// sends an empty brand name; a missing AutoID returns false.
        /// </summary>
        public static bool IBMS_UpdateAutoInfo(string ID, string NewAutoNo, string AutoDescription, string AutoBrandID)
        {
            bool bReturn = false;
            string AutoID = "";
            string AutoBrandName = "";

            if (!IBMS_Enable_SyncAuto())
                return true;

            try
            {
                string sSql = "SELECT AutoID FROM [Wygl_Tenement_AutoRecord] with(nolock) WHERE ID=" + ID;
                DataTable dtAutoID = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtAutoID);
                if (dtAutoID != null && dtAutoID.Rows.Count > 0)
                {
                    AutoID = dtAutoID.Rows[0]["AutoID"].ToString();
                }

                sSql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=" + AutoBrandID;
                dtAutoID = new DataTable();
                BelleRia.DataSource.Query(sSql, null, dtAutoID);
                if (dtAutoID != null && dtAutoID.Rows.Count > 0)
                {
                    AutoBrandName = dtAutoID.Rows[0]["ParamValueName"].ToString();
                }

                if (AutoID.Length > 0)
                {
                    nwibms.AutoInfoSync AIS = new nwibms.AutoInfoSync();
                    ReturnCode Code = AIS.UpdateAutoInfo(AutoID, NewAutoNo, AutoDescription, AutoBrandName);
                    bReturn = (Code.Code > 0) ? true : false;
                }
                else
                {
                    bReturn = false;
                }
                return bReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Not gated by any switch. It converts the house to a room code (an empty HelpInput when
        /// the room is missing) and returns the service's table unchanged.
        /// </summary>
        public static DataTable IBMS_QueryAutoInOutRecord(string CustomerName, string HouseID, string AutoNo, string InOut, string StartTime, string EndTime)
        {
            string HelpInput = "";
            string RoomCode = "";

            string sSql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=" + HouseID;
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                HelpInput = dtHelpInput.Rows[0]["HelpInput"].ToString();
            }
            RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

            nwibms.AutoInfoSync AIS = new nwibms.AutoInfoSync();
            DataTable dt = AIS.QueryAutoInOutRecord(CustomerName, RoomCode, AutoNo, InOut, StartTime, EndTime);
            return dt;
        }

        /// <summary>
        /// Turns the customer row ID into the customer number before asking nwibms.CardInfo. When
        /// the row is missing, the query runs with an empty number.
        /// </summary>
        public static DataTable IBMS_QueryCardInfo(string ID)
        {
            string CustomerID = "";

            string sSql = "SELECT CustomerID FROM Wygl_Tenement_CustomerInfo with(nolock) WHERE ID=" + ID;
            DataTable dtCustomerID = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtCustomerID);
            if (dtCustomerID != null && dtCustomerID.Rows.Count > 0)
            {
                CustomerID = dtCustomerID.Rows[0]["CustomerID"].ToString();
            }

            nwibms.CardInfo CI = new nwibms.CardInfo();
            DataTable dt = CI.QueryCardInfo(CustomerID);
            return dt;
        }

        /// <summary>
        /// Not gated by a switch. It parses RoomCode into plot, unit, floor and room numbers and
        /// passes them with the message to nwibms.SendMessage; ReturnInfo receives the service's
        /// reply text.
        /// </summary>
        public static bool IBMS_SendMessage(string RoomCode, string Message,ref string ReturnInfo)
        {

            int PlotID = 0;
            int UnitID = 0;
            int FloorID = 0;
            int HouseID = 0;
            // The two-part form "plot-floorroom" has no unit, so UnitID is fixed at 1. The last
            // two digits are the room and the rest is the floor. Example: "3-1205" gives plot 3,
            // unit 1, floor 12, room 5.
            if (RoomCode.Split('-').Length == 2)
            {
                PlotID = int.Parse(RoomCode.Split('-')[0]);
                UnitID = 1;
                FloorID = int.Parse(RoomCode.Split('-')[1].Substring(0, RoomCode.Split('-')[1].Length-2));
                HouseID = int.Parse(RoomCode.Split('-')[1].Substring(RoomCode.Split('-')[1].Length -2, 2));
            }

            else
            {
                // The three-part form adds the unit. Example: "3-2-0803" gives plot 3, unit 2,
                // floor 8, room 3. Any other number of segments leaves all four values at 0, and
                // the last segment needs at least three digits or the parse throws.
                if (RoomCode.Split('-').Length == 3)
                {
                    PlotID = int.Parse(RoomCode.Split('-')[0]);
                    UnitID = int.Parse(RoomCode.Split('-')[1]);
                    FloorID = int.Parse(RoomCode.Split('-')[2].Substring(0, RoomCode.Split('-')[2].Length - 2));
                    HouseID = int.Parse(RoomCode.Split('-')[2].Substring(RoomCode.Split('-')[2].Length - 2, 2));
                }
            }

            nwibms.SendMessage SM = new nwibms.SendMessage();
            return SM.Send(PlotID, UnitID, FloorID, HouseID, Message, ref ReturnInfo);

            
        }
        /// <summary>
        /// Passes empty plot, unit and floor names, so only the time range and title narrow the
        /// result.
        /// </summary>
        public static DataTable IBMS_QueryFixInfo(string StartTime, string EndTime, string title, string HouseID)
        {
            string PlotName = "";
            string FloorUnitName = "";
            string FloorName = "";
            nwibms.FixInfo FI = new nwibms.FixInfo();
            DataTable dt = FI.Query(StartTime, EndTime, title, PlotName, FloorUnitName, FloorName);
            return dt;
        }

        /// <summary>
        /// Copies every '报修' (repair report) entry from nwibms.FixInfo into IBMS_WarningLog,
        /// skipping alarm IDs already logged. It then runs Services_IBMSFixToServices once, and
        /// only when at least one entry came back. It returns true in every case.
        /// </summary>
        public static bool IBMS_FixInfoToService()
        {
            nwibms.FixInfo FI = new nwibms.FixInfo();
            DataTable dt = FI.Query("", "", "报修", "", "", "");
            int i = 0;
            string strSql = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                for (i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // Columns are read by their Chinese names from the service table. Alarm ID,
                    // status and the building, unit and room values are later concatenated without
                    // quotes, so they must be numeric text.
                    string AlarmID = dt.Rows[i]["报警ID"].ToString();
                    string AlarmAbruptTime = dt.Rows[i]["报警时间"].ToString();
                    string AlarmTitle = dt.Rows[i]["报警主题"].ToString();
                    string AlarmContent = dt.Rows[i]["报警内容"].ToString();
                    string AlarmDisposalOpinion = dt.Rows[i]["报警处理意见"].ToString();
                    string AlarmDisposalTime = dt.Rows[i]["报警处理时间"].ToString();
                    string AlarmDisposalUser = dt.Rows[i]["报警处理人"].ToString();
                    string AlarmDisposalLeader = dt.Rows[i]["报警责任人"].ToString();
                    string AlarmDisposalResult = dt.Rows[i]["报警处理结果"].ToString();
                    string AlarmFeedbackTime = dt.Rows[i]["报警回馈时间"].ToString();
                    string AlarmLayStatus = dt.Rows[i]["报警状态"].ToString();
                    string PlotID = dt.Rows[i]["楼"].ToString();
                    string UnitID = dt.Rows[i]["单元"].ToString();
                    string HouseID = dt.Rows[i]["房间"].ToString();
                    // The IF NOT EXISTS check on 报警ID makes repeated runs insert each alarm only
                    // once.
                    strSql = @"IF NOT EXISTS(SELECT 1 FROM IBMS_WarningLog with(nolock) WHERE 报警ID=" + AlarmID + @") 
INSERT INTO IBMS_WarningLog(报警ID,报警时间,报警主题,报警内容,报警处理意见,报警处理时间,报警处理人,报警责任人,报警处理结果,报警回馈时间,报警状态,楼,单元,房间) 
VALUES(" + AlarmID + ",'" + SqlEscape(AlarmAbruptTime) + "','" + SqlEscape(AlarmTitle) + "','" + SqlEscape(AlarmContent) + "','" + SqlEscape(AlarmDisposalOpinion) + "','" + SqlEscape(AlarmDisposalTime) + "','" + SqlEscape(AlarmDisposalUser) + "','" + SqlEscape(AlarmDisposalLeader) + "','" + SqlEscape(AlarmDisposalResult) + "','" + SqlEscape(AlarmFeedbackTime) + "'," + AlarmLayStatus + "," + PlotID + "," + UnitID + "," + HouseID + ")";


                    // The Execute result is not examined, so a failing row does not stop the loop.
                    BelleRia.DataSource.Execute(strSql, null);
                }

                ReturnCode objCode = BelleRia.DataSource.RunProc("Services_IBMSFixToServices", null);

            }


            return true;
        }

        /// <summary>
        /// A direct passthrough to nwibms.BAControl with no switch check.
        /// </summary>
        public static DataTable IBMS_GetBAControl(string BAControlName, string StartTime, string EndTime, string BAStatus)
        {
            nwibms.BAControl BAC = new nwibms.BAControl();
            DataTable dt = BAC.GetBAControlData(BAControlName, StartTime, EndTime, BAStatus);
            return dt;

        }

        /// <summary>
        /// Returns true when time-message reminders are switched off. Otherwise it logs abnormal
        /// device statuses and raises a reminder for each newly logged one.
        /// </summary>
        public static bool IBMS_BAToReminder()
        {
            if (!IBMS_Enable_TimeMessage())
                return true;
            nwibms.BAControl BAC = new nwibms.BAControl();
            DataTable dt = BAC.GetBAControlData("", "", "", "");
            int i = 0;
            string strSql = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                for (i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    string DeviceName = dt.Rows[i]["设备描述"].ToString();
                    string DeviceType = dt.Rows[i]["设备型号"].ToString();
                    string DeviceIP = dt.Rows[i]["IP地址"].ToString();
                    string PortName = dt.Rows[i]["楼名称"].ToString();
                    string HouseName = dt.Rows[i]["单元名称"].ToString();
                    string PortNo = dt.Rows[i]["端口号"].ToString();
                    string PortDescription = dt.Rows[i]["端口描述"].ToString();
                    string Status = dt.Rows[i]["状态"].ToString();
                    string CurTime = dt.Rows[i]["时间"].ToString();
                    // Statuses '未知', '运行' and '正常' (unknown, running, normal) are skipped; only
                    // other statuses are stored.
                    if (Status == "未知" || Status == "运行" || Status == "正常")
                            continue;
                    // A status is new only when device description, port and time together are
                    // unseen. In that case one status row and one System_TimeMessage row from user
                    // 1 to user 1 are inserted in the same BEGIN block, so later runs do not
                    // repeat the reminder.
                    strSql = @"IF NOT EXISTS(SELECT 1 FROM IBMS_BAControlStatus with(nolock) WHERE 设备描述='" + SqlEscape(DeviceName) + "' AND 端口号='" + SqlEscape(PortNo) + @"' AND 时间='" + SqlEscape(CurTime) + @"') 
BEGIN 
INSERT INTO IBMS_BAControlStatus(设备描述,设备型号,IP地址,楼名称,单元名称,端口号,端口描述,状态,时间) 
VALUES('" + SqlEscape(DeviceName) + "','" + SqlEscape(DeviceType) + "','" + SqlEscape(DeviceIP) + "','" + SqlEscape(PortName) + "','" + SqlEscape(HouseName) + "','" + SqlEscape(PortNo) + "','" + SqlEscape(PortDescription) + "','" + SqlEscape(Status) + @"','" + SqlEscape(CurTime) + @"') 
INSERT INTO System_TimeMessage(touserid,senduserid,content,location) VALUES(1,1,'BA设备状态提醒','javascript:top.ResultFrame.location=''../PropertyManagement/Equip/Equip/BAControlIndex.aspx'';') 
END 
";


                    BelleRia.DataSource.Execute(strSql, null);
                }


            }
            
            
            
            return true;

        }

        /// <summary>
        /// Logs repair reports and raises one reminder per inserted report, after the time-message
        /// switch check.
        /// </summary>
        public static bool IBMS_FixInfoToReminder()
        {
            if (!IBMS_Enable_TimeMessage())
                return true;

            int i = 0;
            string strSql = "";
            // Reads the highest alarm ID already logged and passes it to the seven-argument
            // FixInfo.Query.
            strSql = "select max(报警ID) as 报警ID_MAX FROM IBMS_WarningLog with(nolock) ";
            DataTable dt1 = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt1);
            string FixID = "0";
            // An aggregate without GROUP BY always yields one row. An empty log gives null, which
            // becomes "" and is replaced by "0".
            if (dt1 != null && dt1.Rows.Count >=0)
            {
                FixID = dt1.Rows[0][0].ToString();
                if (FixID.Length == 0)
                    FixID = "0";
            }
            nwibms.FixInfo FI = new nwibms.FixInfo();
            DataTable dt = FI.Query("", "", "报修", "", "", "",FixID);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (i = 0; i <= dt.Rows.Count - 1; i++)
                {

                    string AlarmID = dt.Rows[i]["报警ID"].ToString();
                    string AlarmAbruptTime = dt.Rows[i]["报警时间"].ToString();
                    string AlarmTitle = dt.Rows[i]["报警主题"].ToString();
                    string AlarmContent = dt.Rows[i]["报警内容"].ToString();
                    string AlarmDisposalOpinion = dt.Rows[i]["报警处理意见"].ToString();
                    string AlarmDisposalTime = dt.Rows[i]["报警处理时间"].ToString();
                    string AlarmDisposalUser = dt.Rows[i]["报警处理人"].ToString();
                    string AlarmDisposalLeader = dt.Rows[i]["报警责任人"].ToString();
                    string AlarmDisposalResult = dt.Rows[i]["报警处理结果"].ToString();
                    string AlarmFeedbackTime = dt.Rows[i]["报警回馈时间"].ToString();
                    string AlarmLayStatus = dt.Rows[i]["报警状态"].ToString();
                    string PlotID = dt.Rows[i]["楼"].ToString();
                    string UnitID = dt.Rows[i]["单元"].ToString();
                    string HouseID = dt.Rows[i]["房间"].ToString();
                    // Unlike the earlier warning-log sync there is no existence check, so every
                    // returned row is inserted together with a '报修提醒' (repair reminder) message to
                    // user 1.
                    strSql = @"INSERT INTO IBMS_WarningLog(报警ID,报警时间,报警主题,报警内容,报警处理意见,报警处理时间,报警处理人,报警责任人,报警处理结果,报警回馈时间,报警状态,楼,单元,房间) 
VALUES(" + AlarmID + ",'" + SqlEscape(AlarmAbruptTime) + "','" + SqlEscape(AlarmTitle) + "','" + SqlEscape(AlarmContent) + "','" + SqlEscape(AlarmDisposalOpinion) + "','" + SqlEscape(AlarmDisposalTime) + "','" + SqlEscape(AlarmDisposalUser) + "','" + SqlEscape(AlarmDisposalLeader) + "','" + SqlEscape(AlarmDisposalResult) + "','" + SqlEscape(AlarmFeedbackTime) + "'," + AlarmLayStatus + "," + PlotID + "," + UnitID + "," + HouseID + @") 
INSERT INTO System_TimeMessage(touserid,senduserid,content,location) VALUES(1,1,'报修提醒','javascript:top.ResultFrame.location=''../CrmManagement/ServiceManagement/FixReportIndex.aspx'';') 
";
                    BelleRia.DataSource.Execute(strSql, null);
                }
            }
            return true;
        }

        /// <summary>
        /// 自动抄表是否启用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_AutoMeterRead()
        {
            // Each switch below reads ParamValue for one fixed ParamTypeID on every call. Only the
            // exact text "1" counts as enabled; a missing row or any other value means disabled.
            string value = "";

            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100600'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 与小区接口同步客户是否启用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_SyncCustomer()
        {
            string value = "";

            // Read by IBMS_AddCustomer and IBMS_AddRelationCustomer, which return true without
            // syncing when this yields false.
            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100605'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 与小区接口同车辆信息步是否启用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_SyncAuto()
        {
            string value = "";

            // Read by the four vehicle methods (add, add outer, delete, update), which return true
            // without syncing when this yields false.
            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100610'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 与小区接口一卡通是否启用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_CardInfo()
        {
            string value = "";

            // Uses the same exact-"1" rule; IBMS_QueryCardInfo does not consult it.
            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100615'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 与小区接口通知信息是否启用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_SendMessage()
        {
            string value = "";

            // Uses the same exact-"1" rule; IBMS_SendMessage does not consult it.
            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100620'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 与小区接口BA报警信息启是否用
        /// </summary>
        /// <returns></returns>
        public static bool IBMS_Enable_TimeMessage()
        {
            string value = "";

            // Read by IBMS_BAToReminder and IBMS_FixInfoToReminder, which skip all work and return
            // true when this yields false.
            string sSql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100625'";
            DataTable dtHelpInput = new DataTable();
            BelleRia.DataSource.Query(sSql, null, dtHelpInput);
            if (dtHelpInput != null && dtHelpInput.Rows.Count > 0)
            {
                value = dtHelpInput.Rows[0]["ParamValue"].ToString();
                if (value == "1")
                    return true;
            }

            return false;
        }
        #endregion IBMS

    }
}
