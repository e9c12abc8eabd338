/*
 * Backs the call-center customer panel. It finds customers by phone or by search criteria, lists a
 * customer's houses and vehicles, and totals amounts due and prepaid balances. The paged lookups
 * run stored procedures that return two result sets: the rows in the first table and a total count
 * in the first cell of the second, which is passed out through Total. Access is scoped by
 * SystemUsers.UserID, either sent to a procedure or joined against CRM_OperatorHouse to limit data
 * to the operator's precincts. QueryCustomer parses a condition string into a Hashtable and passes
 * it to CallCenterQuery, which builds the procedure parameters.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Web;
using System.Web.SessionState;

namespace ServiceLib.CallCenter
{
    public class CustomerInfoDCS
    {
        public CustomerInfoDCS()
        {
        }

        #region CRM_CallInOutCus

        /// <summary>
        /// Looks up customers by phone for a given call sheet. Table 0 holds the rows and table 1
        /// holds the total count.
        /// </summary>
        public DataTable GetCustomerByPhone(string Phone, string CallsheetId, out int Total)
        {
            try
            {
                Total = 0;
                ParameterList cmdParams = new ParameterList();
                cmdParams.addParameter("@Phone", SqlDbType.VarChar, 200, Phone);
                cmdParams.addParameter("@CallsheetId", SqlDbType.VarChar, 200, CallsheetId);
                DataSet ds = new DataSet();
                DataSource.RunProc("Tenement_Customer_GetCallCenterByPhone", cmdParams, ds); //执行存储过程
                if (ds.Tables[1] != null)
                {
                    Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception carrying only the message, so the original
                // exception type and stack trace do not reach the caller.
                throw new Exception(e.Message);
            }
        }

        public DataTable QueryCustomer(string Condition, out int Total)
        {
            try
            {
                Total = 0;
                // Every '=' in Condition is replaced with '∝' before Str2HashTable parses it, so
                // the parser never sees '='. The resulting keys (Phone, txtPhone, CustomerID,
                // HouseID, PageSize, CurrentPage) are read by CallCenterQuery.
                Hashtable ht = PublicFunction.Str2HashTable(Condition.Replace('=', '∝'));
                DataTable dt = CallCenterQuery(ht, out Total);
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            
            
        }


        /// <summary>
        /// Builds the parameter list from whichever keys are present and non-empty, so absent
        /// filters are not sent and the procedure falls back to its own defaults.
        /// </summary>
        public DataTable CallCenterQuery(Hashtable ht, out int Total)
        {
            Total = 0;
            DataSet ds = new DataSet();
            ParameterList cmdParams = new ParameterList();
            

            if (ht["Phone"] != null && !string.IsNullOrEmpty(ht["Phone"].ToString()))
            {
                // The phone is sent both as typed and in its PublicFuction.Encrypt form, so the
                // procedure gets both values.
                cmdParams.addParameter("@Phone", SqlDbType.VarChar, 50, ht["Phone"].ToString());
                cmdParams.addParameter("@EnPhone", SqlDbType.VarChar, 200, PublicFuction.Encrypt(ht["Phone"].ToString()));
            }

            if (ht["txtPhone"] != null && !string.IsNullOrEmpty(ht["txtPhone"].ToString()))
            {
                // txtPhone is unescaped first, and the unescaped text is what goes to @Search and,
                // after encryption, to @EnSearch.
                string sPhone = PublicFunction.unescape(ht["txtPhone"].ToString());
                cmdParams.addParameter("@Search", SqlDbType.VarChar, 500, sPhone);
                cmdParams.addParameter("@EnSearch", SqlDbType.VarChar, 500, PublicFuction.Encrypt(sPhone));
            }

            if (ht["CustomerID"] != null && !string.IsNullOrEmpty(ht["CustomerID"].ToString()))
            {
                cmdParams.addParameter("@CustomerID", SqlDbType.BigInt, 0, ht["CustomerID"].ToString());
            }
            if (ht["HouseID"] != null && !string.IsNullOrEmpty(ht["HouseID"].ToString()))
            {
                cmdParams.addParameter("@HouseID", SqlDbType.BigInt, 0, ht["HouseID"].ToString());
            }
            // Paging values always go through CNullToInt, so these two parameters are sent even
            // when the keys are missing.
            cmdParams.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["PageSize"]));
            cmdParams.addParameter("@CurrentPage", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CurrentPage"]));
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSource.RunProc("Tenement_Customer_Find_ForCallCenter", cmdParams, ds); //执行存储过程
            // Parameters are cleared only after the procedure has run and filled ds.
            cmdParams.clareParameters();
            if (ds.Tables[1] != null)
            {
                Total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }

            return ds.Tables[0];
        }


        public DataTable GetCustomerHouseList(long CustomerID)
        {
            DataTable dt = new DataTable();

            // Ids below 1 return an empty table without touching the database.
            if (CustomerID < 1)
            {
                return dt;
            }

            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);///登录人员
            cmdParams.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);//客户ID
            DataSource.RunProc("Call_GetCustomerHouseList", cmdParams, dt); //执行存储过程
            return dt;
        }


        /// <summary>
        /// 通过客户ID 获取客户所拥有的车辆信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable getCustomerCarList(string CustomerID)
        {
            DataTable dt = new DataTable();
            try
            {
                // CustomerID is converted with CStrToInt64 both for this check and before it is
                // written into the SQL, so the batch gets the numeric value, not the raw string.
                if (PublicFuction.CStrToInt64(CustomerID) < 1)
                {
                    return dt;
                }
                string strSql = @"Declare @UserID bigint,@CustomerID bigint
                               Set @UserID=" + SystemUsers.UserID;
                // For any user other than 1, the batch first fills #TempPrecinct with the
                // precincts that CRM_OperatorHouse assigns to that user. User 1 skips this and
                // sees vehicles from all precincts.
                if (SystemUsers.UserID != 1)
                {
                    strSql += @" 
                            CREATE TABLE #TempPrecinct(PrecinctID bigint)
                            INSERT INTO #TempPrecinct(PrecinctID)
                            SELECT HouseID FROM dbo.CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode=@UserID
                    ";
                }
                // CarCustomerName falls back to carOwnerCustomerName when no customer row joins.
                // Summary is always returned as an empty column.
                strSql += "Set @CustomerID=" + PublicFuction.CStrToInt64(CustomerID) + @" 
 Select A.*,P.ParamValueName As ColorName ,PV.ParamValueName As AutoTypeName,isnull(C.CustomerName,a.carOwnerCustomerName) As CarCustomerName, 
 R.ChargeArea,R.RoomStatus,'' as Summary,CH.HouseName as ParkingSpaceName 
 From Wygl_Tenement_AutoRecord A WITH(NOLOCK) 
 Left Join System_ParamValue P WITH(NOLOCK) On P.ParamTypeID = 30250000 And A.AutoColorID=P.ParamValueID  
 Left Join System_ParamValue PV WITH(NOLOCK) On PV.ParamTypeID = 30250005 And A.AutoTypeID=PV.ParamValueID  
 Left Join CRM_HouseInfo CH WITH(NOLOCK) On CH.ID = ParkingSpaceID 
 Left Join Wygl_Tenement_CustomerInfo C WITH(NOLOCK) On A.OwnerCustomerID=C.ID 
 Left Join CRM_RoomInfo  R WITH(NOLOCK) On A.HouseID=R.HouseID 
 Left Join Crm_HouseInfo y WITH(NOLOCK) On A.HouseID=y.ID 
";
                if (SystemUsers.UserID != 1)
                {
                    // This inner join is on r.PrecinctID from the left-joined CRM_RoomInfo, so for
                    // restricted users any vehicle whose house has no room row in their precincts
                    // is dropped.
                    strSql += "Inner JOIN #TempPrecinct pp ON pp.PrecinctID=r.PrecinctID \n";
                }

                // A vehicle matches when the customer is either its CustomerID or its
                // OwnerCustomerID. Houses with IsDelete set are excluded, and a null IsDelete
                // counts as 0.
                strSql += @" Where isnull(y.IsDelete,0)=0 And (A.CustomerID=@CustomerID OR a.OwnerCustomerID=@CustomerID) 
";
                DataSource.Query(strSql, null, dt);

                return dt;
            }
            catch
            {
                // Any failure returns dt as it stands, empty or partly filled, so the caller
                // cannot tell an error from no vehicles.
                return dt;
            }
        }

        /// <summary>
        /// 获取当前房屋可用缴费金额
        /// 
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public decimal GetChargeArreaRage(long CustomerID, string HouseID)
        {
            DataTable dt = new DataTable();
            ParameterList cmdParams = new ParameterList();
            // HouseID is passed as @HouseArray with room for 8000 characters. Item, start-date and
            // end-date filters are sent empty.
            cmdParams.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            cmdParams.addParameter("@HouseArray", SqlDbType.VarChar, 8000, HouseID);
            cmdParams.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            cmdParams.addParameter("@StartDate", SqlDbType.VarChar, 20, string.Empty);
            cmdParams.addParameter("@EndDate", SqlDbType.VarChar, 20, string.Empty);            
            cmdParams.addParameter("@CollectType", SqlDbType.VarChar, 20, "0");            
            cmdParams.addParameter("@LastTable", SqlDbType.VarChar, 20, "3");
            cmdParams.addParameter("@UserID", SqlDbType.VarChar, 20, SystemUsers.UserID);
            ReturnCode returnCode = DataSource.RunProc("Charge_Calc_BindChargeDetailList", cmdParams, dt); //执行存储过程
            decimal decSAll = 0;
            decimal decXAll = 0;
            // Adds ShouldPay and DelayShouldPay across every returned row. For example, rows (100,
            // 5) and (50, 0) give 155, and no rows give 0.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                decSAll += PublicFuction.CNullToDec(dt.Rows[i]["ShouldPay"]);
                decXAll += PublicFuction.CNullToDec(dt.Rows[i]["DelayShouldPay"]);
            }
            return decSAll + decXAll;
        }

        /// <summary>
        /// 获取当前房屋预缴金额合
        /// 客户合计
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public decimal GetChargeBalance(long CustomerID, string HouseID)
        {
            DataTable dt = new DataTable();
            // The WHERE test on x.OperatorCode keeps only prepayments whose room precinct is
            // assigned to the current user. The nested isnull calls make the sum 0 when nothing
            // matches, and the aggregate still returns one row.
            string sSql = @"select isnull(sum(isnull(a.Balance,0)),0) as AllBalance
from Wygl_Charge_PrePayment a with(nolock)
left join Wygl_Charge_ChargeItem c with(nolock) on c.ID = a.ChargeItemID
left join CRM_HouseInfo y with(nolock) on a.HouseID = y.ID
left join CRM_RoomInfo r with(nolock) on y.ID=r.HouseID
left join CRM_OperatorHouse x with(nolock) on r.PrecinctID=x.HouseID 
where  x.OperatorCode = @UserID";
            // A positive CustomerID filters by customer and ignores HouseID. Otherwise the house
            // filter applies: CustomerID 0 with HouseID "12" sums house 12 only.
            if (CustomerID > 0)
                sSql += " And A.CustomerID=@CustomerID ";
            else
                sSql += " And A.HouseID=@HouseID";

            // Both ids are always added as parameters even though the SQL references only one of
            // them.
            ParameterList cmdParams = new ParameterList();
            cmdParams.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);//登录人员
            cmdParams.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt64(HouseID));//房屋ID
            cmdParams.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);//客户ID
            DataSource.Query(sSql, cmdParams, dt);
            decimal decAll = 0;
            if (dt.Rows.Count > 0)
            {
                decAll = PublicFuction.CNullToDec(dt.Rows[0]["AllBalance"]);
            }
            return decAll;

        }
        #endregion

    }
}
