/*
 * Reads and writes vehicle records for houses, plus vehicle reservations, by building SQL Server
 * text and passing it with a ParameterList to DataSource.Query or DataSource.Execute. The class
 * keeps no state of its own. Several queries, and every insert into the vehicle table, read
 * Session["UserID"], so they need a current HTTP request with a session. Those queries use it to
 * show only houses the operator can reach in CRM_OperatorHouse; the inserts store it as
 * OperatorID. The shorter Add and Edit overloads forward with ParkingSpaceID 0. Most methods turn
 * a negative ReturnCode.Code into an exception; a few return the table or code as the call left
 * it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Stateless, so one instance can serve any number of calls; every method builds its own
    /// command and parameters.
    /// </summary>
    public class AutoRecord
    {
        public AutoRecord()
        {
        }

        public bool IsSales(Int64 HouseID)
        {
            // Yields true only when exactly one sale row with TenementStatus '1' exists for the
            // house; zero rows, two or more rows, or any exception all yield false.
            try
            {
                string Sql = "select * from Wygl_Tenement_Sales where HouseID=" + HouseID + " and TenementStatus='1'";
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(Sql, null, dt);
                // A negative Code is this data layer's failure signal; throwing here sends it to
                // the catch, which turns it into false rather than surfacing the error.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                if (dt.Rows.Count == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        //查找车辆
        public DataTable FindAutoRecord(string HouseID, string Condition)
        {
            // Lists vehicles on houses visible to the current operator; the caller's Condition is
            // appended raw after the built WHERE, so it must begin with its own connector such as
            // " and ...".
            try
            {
                // The CRM_OperatorHouse join matches in both directions over pipe-delimited paths:
                // the operator's house is an ancestor of y, or y is an ancestor of it. For an
                // AncestorID of '|1|5|' and id 12, the built string '|1|5|12|' matches an operator
                // HouseID of 1, 5 or 12. Filtering x.operatorcode in WHERE drops vehicles with no
                // match, and a vehicle reached through several rows for the operator appears once
                // per row.
                string sqlComm = "select b.CustomerName,isnull(s.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,isnull(y.HouseName,'') HouseName ,a.AutoID,a.SiteID,a.AutoBodyID,a.AutoMotorID,a.Remark,"
                   + "\n\tpv.ParamValueName AutoTypeName,pu.ParamValueName AutoColorName,isnull(pp.HouseName,'') ParkingSpaceName ,a.IsUsing from Wygl_Tenement_AutoRecord a "
                   + "\n left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID "
                   + "\n left join Wygl_Tenement_CustomerInfo s on a.OwnerCustomerID =s.ID  left join CRM_RoomInfo c on c.HouseID = a.HouseID "
                   + "\n left join CRM_HouseInfo y on y.ID = a.HouseID "
                   + "\n left join CRM_HouseInfo pp on pp.ID = a.ParkingSpaceID "
                   + "\n left join System_ParamValue pv on a.AutoTypeID = pv.ParamValueID and pv.ParamTypeID='30250005' "
                   + "\n left join System_ParamValue pu on a.AutoColorID = pu.ParamValueID and pu.ParamTypeID='30250000' "
                   + "\n Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  "
                   + "\n  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' "
                   + "\n where   x.operatorcode = @UserID and isnull(y.isDelete,0)=0 \n";

                ParameterList parameter = new ParameterList();
                // Session["UserID"] must be set; if it is missing, ToString throws and the catch
                // below re-raises that as a plain Exception.
                parameter.addParameter("@UserID", SqlDbType.NVarChar, 0, HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@HouseID", SqlDbType.NVarChar, 0, HouseID ?? "");

                // Both "" and "0" mean no house filter. A null HouseID passes both tests, so the
                // filter is added with an empty @HouseID and matches only paths containing '||'.
                if (HouseID != "" && HouseID != "0")
                {
                    // Same path test as the operator join: keeps vehicles whose house is HouseID
                    // itself or lies below it.
                    sqlComm += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|' + @HouseID + '|%' ) \n";
                }

                // Appending a null Condition adds nothing, so null behaves like an empty
                // condition.
                sqlComm += Condition;

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sqlComm, parameter, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                // Only the message survives; callers see a plain Exception without the original
                // type or stack.
                throw new Exception(e.Message);
            }
        }


        //查询客户车辆
        public DataTable FindAutoRecordByCustomer(Int64 customerID)
        {
            // Returns only IsUsing=1 vehicles of the customer. Summary is always an empty string,
            // and CarCustomerName falls back to carOwnerCustomerName when no owner customer row
            // joins.
            string Sql = @"
                 Select A.*,P.ParamValueName As ColorName ,PV.ParamValueName As AutoTypeName,isnull(C.CustomerName,a.carOwnerCustomerName) As CarCustomerName, 
                 R.ChargeArea,R.RoomStatus,'' as Summary,CH.HouseName as ParkingSpaceName 
                 From Wygl_Tenement_AutoRecord A 
                 Left Join System_ParamValue P On P.ParamTypeID = 30250000 And A.AutoColorID=P.ParamValueID  
                 Left Join System_ParamValue PV On PV.ParamTypeID = 30250005 And A.AutoTypeID=PV.ParamValueID  
                 Left Join CRM_HouseInfo CH On CH.ID = ParkingSpaceID 
                 Left Join Wygl_Tenement_CustomerInfo C On A.OwnerCustomerID=C.ID  Left Join CRM_RoomInfo  R On A.HouseID=R.HouseID 
                 Left Join Crm_HouseInfo y On A.HouseID=y.ID 
                 Where 1=1 and a.IsUsing=1  And  A.CustomerID=@CustomerID ";

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);

            DataTable dt = new DataTable();
            // The ReturnCode is not checked here, so the caller gets the table as Query left it,
            // with no exception on a negative Code.
            DataSource.Query(Sql, parameter, dt);
            return dt;
        }


        /// <summary>
        /// 查找此客户及其其他客户的车辆信息
        /// </summary>
        public DataTable BindAutoRecord(Int64 HouseID, string Flag, string AutoID, string SiteID, string CustomerName, string OwnerCustomerName, string IsParkingSpace, string IsUsing, string AutoType)
        {
            // Every text filter is parameterised with null turned into "", and each condition line
            // ends with a newline so the next piece or the ORDER BY starts cleanly.
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Flag", SqlDbType.NVarChar, 0, Flag ?? "");
            parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
            parameter.addParameter("@SiteID", SqlDbType.NVarChar, 0, SiteID ?? "");
            parameter.addParameter("@CustomerName", SqlDbType.NVarChar, 0, CustomerName ?? "");
            parameter.addParameter("@OwnerCustomerName", SqlDbType.NVarChar, 0, OwnerCustomerName ?? "");
            parameter.addParameter("@AutoType", SqlDbType.NVarChar, 0, AutoType ?? "");

            string Condition = "";
            // The checks compare against "" only, so a null argument still adds its filter with an
            // empty value; for AutoID that becomes like '%%', which keeps every non-null AutoID.
            if (AutoID != "") Condition += " and a.AutoID like '%' + @AutoID + '%' \n";
            if (SiteID != "") Condition += " and a.SiteID like '%' + @SiteID + '%' \n";
            if (CustomerName != "") Condition += " and b.CustomerName like '%' + @CustomerName + '%' \n";
            if (OwnerCustomerName != "") Condition += " and c.CustomerName like '%' + @OwnerCustomerName + '%' \n";
            // isnull(...,0) makes a NULL IsUsing count as "0"; any IsUsing other than "0" or "1"
            // adds no filter.
            if (IsUsing == "0") Condition += " and isnull(a.IsUsing,0) = 0 \n";
            if (IsUsing == "1") Condition += " and isnull(a.IsUsing,0) = 1 \n";
            // ParkingSpaceID 0 is how the Add and Edit overloads without a parking space store a
            // vehicle, so "0" finds those and "1" finds the rest.
            if (IsParkingSpace == "0")
            {
                Condition += " and a.ParkingSpaceID = 0 \n";
            }
            if (IsParkingSpace == "1")
            {
                Condition += " and a.ParkingSpaceID <> 0 \n";
            }
            if (AutoType != "")
            {
                // Alias d is the System_ParamValue join used for AutoTypeName in every branch
                // below, so this matches on the type name text as a substring.
                Condition += " and d.ParamValueName like '%' + @AutoType + '%' \n";
            }
            try
            {
                string sqlComm = "";
                // One batch picks its result set in SQL Server. With no active sale for the house,
                // it lists every vehicle whose house or parking space lies at or under HouseID.
                // When a sale exists, the Flag decides between other customers' vehicles and the
                // buyer's own.
                sqlComm = " if not exists(select * from Wygl_Tenement_Sales where HouseID=" + HouseID + " and TenementStatus='1') " //不存在客户
                + "\n begin "
                + "\n select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, "
                + "\n d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName,y.HouseName "
                + "\n from Wygl_Tenement_AutoRecord a "
                + "\n left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID "
                + "\n left join Wygl_Tenement_CustomerInfo c on a.OwnerCustomerID = c.ID "
                + "\n left join System_ParamValue d on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' "
                + "\n left join CRM_HouseInfo e on a.ParkingSpaceID = e.ID "
                + "\n inner join CRM_HouseInfo y on a.HouseID = y.ID "
                + "\n left join System_users f on a.OperatorID = f.UserID "
                + "\n where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' )\n";
                // IsParkingSpace filters are written straight into this branch's text and also
                // carried in Condition.
                if (IsParkingSpace == "0")
                {
                    sqlComm += " and a.ParkingSpaceID = 0 \n";
                }
                if (IsParkingSpace == "1")
                {
                    sqlComm += " and a.ParkingSpaceID <> 0 \n";
                }
                if (Condition != "") sqlComm += Condition;
                // Each of the three branches carries its own ORDER BY because only one of them
                // runs; the batch returns a single result set either way.
                sqlComm += "order by y.OrderStr  \n";

                // With several active sale rows for the house, the assignment still yields one
                // @CustomerID, taken from one of those rows.
                sqlComm += " end \n else \n begin "
                + "\n declare @CustomerID bigint "
                + "\n select @CustomerID = CustomerID from Wygl_Tenement_Sales where HouseID=" + HouseID + " and TenementStatus='1'  " //存在客户
                + "\n if (@Flag='0') " //表示查询其他客户的车辆
                + "\n begin "
                + "\n select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, "
                + "\n d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName ,y.HouseName"
                + "\n from Wygl_Tenement_AutoRecord a "
                + "\n left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID "
                + "\n left join Wygl_Tenement_CustomerInfo c on a.OwnerCustomerID = c.ID "
                + "\n left join System_ParamValue d on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' "
                + "\n left join CRM_HouseInfo e on a.ParkingSpaceID = e.ID "
                + "\n inner join CRM_HouseInfo y on a.HouseID = y.ID "
                + "\n left join System_users f on a.OperatorID = f.UserID "
                + "\n where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) and a.CustomerID<>@CustomerID ";
                if (Condition != "") sqlComm += Condition;
                sqlComm += "order by y.OrderStr  \n";

                // Same shape as the branch above, but with a.CustomerID=@CustomerID instead of <>,
                // so the two Flag values split the house's vehicles between buyer and non-buyers.
                sqlComm += " end \n else \n begin "//表示只显示该客户拥有的车辆
                + "\n select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName, "
                + "\n d.ParamValueName AutoTypeName ,e.HouseName ParkingSpaceName,f.UserName OperatorName,y.HouseName "
                + "\n from Wygl_Tenement_AutoRecord a "
                + "\n left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID "
                + "\n left join Wygl_Tenement_CustomerInfo c on a.OwnerCustomerID = c.ID "
                + "\n left join System_ParamValue d on a.AutoTypeID = d.ParamValueID and d.ParamTypeID='30250005' "
                + "\n left join CRM_HouseInfo e on a.ParkingSpaceID = e.ID "
                + "\n inner join CRM_HouseInfo y on a.HouseID = y.ID "
                + "\n left join System_users f on a.OperatorID = f.UserID "
                + "\n where (y.AncestorID + convert(varchar(20),y.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' or  e.AncestorID + convert(varchar(20),e.ID) + '|' like  '%|' + '" + HouseID + "' + '|%' ) and a.CustomerID=@CustomerID ";
                if (Condition != "") sqlComm += Condition;
                sqlComm += "order by y.OrderStr  \n";
                // The two nested begin blocks of the batch are closed here, one for the Flag test
                // and one for the outer sale test, so the batch parses as a whole.
                sqlComm += " end \n end \n";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sqlComm, parameter, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                // Adds a fixed prefix to the data-layer message and throws a plain Exception.
                throw new Exception("查询客户车辆失败！原因：" + e.Message);
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        public string AddAutoRecord(Int64 CustomerID, Int64 HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark)
        {
            // Forwards with ParkingSpaceID 0, the value the parking-space filters read as no
            // space.
            return AddAutoRecord(CustomerID, HouseID, SiteID, AutoID, AutoBodyID, AutoMotorID, AutoColorID, AutoTypeID, OwnerCustomerID, Remark, 0);
        }

        /// <summary>
        /// 添加
        /// </summary>
        public string AddAutoRecord(Int64 CustomerID, Int64 HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark, Int64 ParkingSpaceID)
        {
            // Inserts and returns the new row's identity as a string. SCOPE_IDENTITY is read in
            // the same batch, so it is the identity made by this insert. OperatorID comes from the
            // session and CreateDate from the database clock.
            try
            {
                // The Int64 ids are written into the text as numbers; every string field goes
                // through a parameter, with null stored as "".
                string Sql = "declare @MaxID bigint "
                + "\n" + "insert into Wygl_Tenement_AutoRecord(CustomerID,HouseID,SiteID,AutoID,AutoBodyID,AutoMotorID,AutoColorID,AutoTypeID,OwnerCustomerID,Remark,ParkingSpaceID,OperatorID,CreateDate) "
                + "\n" + "values(" + CustomerID + "," + HouseID + ",@SiteID,@AutoID,@AutoBodyID,@AutoMotorID,@AutoColorID,@AutoTypeID," + OwnerCustomerID + ",@Remark," + ParkingSpaceID.ToString() + ",@OperatorID,getdate()) "
                + "\n" + "select @MaxID=SCOPE_IDENTITY() "
                + "\n" + "select @MaxID MaxID";

                ParameterList parameter = new ParameterList();
                parameter.addParameter("@SiteID", SqlDbType.NVarChar, 0, SiteID ?? "");
                parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
                parameter.addParameter("@AutoBodyID", SqlDbType.NVarChar, 0, AutoBodyID ?? "");
                parameter.addParameter("@AutoMotorID", SqlDbType.NVarChar, 0, AutoMotorID ?? "");
                parameter.addParameter("@AutoColorID", SqlDbType.NVarChar, 0, AutoColorID ?? "");
                parameter.addParameter("@AutoTypeID", SqlDbType.NVarChar, 0, AutoTypeID ?? "");
                parameter.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? "");
                parameter.addParameter("@OperatorID", SqlDbType.NVarChar, 0, HttpContext.Current.Session["UserID"].ToString());

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(Sql, parameter, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                // The batch always selects one row, so Rows[0] exists whenever the query succeeds;
                // CNullToStr handles the case where MaxID is NULL.
                return PublicFuction.CNullToStr(dt.Rows[0]["MaxID"]);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        
        public string AddAutoRecord(Int64 CustomerID, Int64 HouseID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark, Int64 ParkingSpaceID, string IsUsing, string CarOwnerCustomerName, string IcCard, string RegisterDate,
            string ParkingExpiryBeginDate, string ParkingExpiryEndDate, string CarOwnerPhone, string UseCustomerName, string CarRoomNo)
        {
            try
            {
                string Sql = "declare @MaxID bigint "
                + "\n" + "insert into Wygl_Tenement_AutoRecord(CustomerID,HouseID,SiteID,AutoID,AutoBodyID,AutoMotorID,AutoColorID,AutoTypeID,OwnerCustomerID,Remark,ParkingSpaceID,IsUsing,CarOwnerCustomerName,OperatorID,CreateDate,IcCard,RegisterDate,ParkingExpiryBeginDate,ParkingExpiryEndDate,CarOwnerPhone,UseCustomerName,CarRoomNo) "
                + "\n" + "values(" + CustomerID + "," + HouseID + ",@SiteID,@AutoID,@AutoBodyID,@AutoMotorID,@AutoColorID,@AutoTypeID," + OwnerCustomerID + ",@Remark," + ParkingSpaceID.ToString() + "," + (IsUsing.Equals("") ? "null" : "@IsUsing") + " ,@CarOwnerCustomerName,@OperatorID,getdate(),@IcCard,@RegisterDate"
                        + ",@ParkingExpiryBeginDate,@ParkingExpiryEndDate,@CarOwnerPhone,@UseCustomerName,@CarRoomNo) "
                + "\n" + "select @MaxID=SCOPE_IDENTITY() "
                + "\n" + "select @MaxID MaxID";

                ParameterList parameter = new ParameterList();
                parameter.addParameter("@SiteID", SqlDbType.NVarChar, 0, SiteID ?? "");
                parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
                parameter.addParameter("@AutoBodyID", SqlDbType.NVarChar, 0, AutoBodyID ?? "");
                parameter.addParameter("@AutoMotorID", SqlDbType.NVarChar, 0, AutoMotorID ?? "");
                parameter.addParameter("@AutoColorID", SqlDbType.NVarChar, 0, AutoColorID ?? "");
                parameter.addParameter("@AutoTypeID", SqlDbType.NVarChar, 0, AutoTypeID ?? "");
                parameter.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? "");
                // @IsUsing is still added when the text uses the literal null; the unused
                // parameter does not change the insert.
                parameter.addParameter("@IsUsing", SqlDbType.NVarChar, 0, IsUsing);
                parameter.addParameter("@CarOwnerCustomerName", SqlDbType.NVarChar, 0, CarOwnerCustomerName ?? "");
                parameter.addParameter("@OperatorID", SqlDbType.NVarChar, 0, HttpContext.Current.Session["UserID"].ToString());
                parameter.addParameter("@IcCard", SqlDbType.NVarChar, 0, IcCard ?? "");
                // Dates travel as strings, so "" or a null argument is sent as "", and any
                // conversion happens on the database side.
                parameter.addParameter("@RegisterDate", SqlDbType.NVarChar, 0, RegisterDate ?? "");
                parameter.addParameter("@ParkingExpiryBeginDate", SqlDbType.NVarChar, 0, ParkingExpiryBeginDate ?? "");
                parameter.addParameter("@ParkingExpiryEndDate", SqlDbType.NVarChar, 0, ParkingExpiryEndDate ?? "");
                parameter.addParameter("@CarOwnerPhone", SqlDbType.NVarChar, 0, CarOwnerPhone ?? "");
                parameter.addParameter("@UseCustomerName", SqlDbType.NVarChar, 0, UseCustomerName ?? "");
                parameter.addParameter("@CarRoomNo", SqlDbType.NVarChar, 0, CarRoomNo ?? "");

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(Sql, parameter, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                // Returns the identity the same way as the shorter insert.
                return PublicFuction.CNullToStr(dt.Rows[0]["MaxID"]);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Forwards with ParkingSpaceID 0, so editing through this overload clears any parking
        /// space already set.
        /// </summary>
        public void EditAutoRecord(Int64 ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark)
        {
            EditAutoRecord(ID, SiteID, AutoID, AutoBodyID, AutoMotorID, AutoColorID, AutoTypeID, OwnerCustomerID, Remark, 0);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public void EditAutoRecord(Int64 ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark, Int64 ParkingSpaceID)
        {
            // Updates by ID without touching CustomerID or HouseID. IsUsing is forced to 1 and
            // LastUpdateDateTime is refreshed, so this edit also puts an inactive vehicle back in
            // use.
            try
            {
                string Sql = "update Wygl_Tenement_AutoRecord "
                + "set SiteID=@SiteID,AutoID=@AutoID,AutoBodyID=@AutoBodyID,AutoMotorID=@AutoMotorID,AutoColorID=@AutoColorID,AutoTypeID=@AutoTypeID,OwnerCustomerID=" + OwnerCustomerID + ",Remark=@Remark,ParkingSpaceID=" + ParkingSpaceID.ToString() + ",IsUsing=1,LastUpdateDateTime=GETDATE() where ID=" + ID + " \n";

                ParameterList parameter = new ParameterList();
                parameter.addParameter("@SiteID", SqlDbType.NVarChar, 0, SiteID ?? "");
                parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
                parameter.addParameter("@AutoBodyID", SqlDbType.NVarChar, 0, AutoBodyID ?? "");
                parameter.addParameter("@AutoMotorID", SqlDbType.NVarChar, 0, AutoMotorID ?? "");
                parameter.addParameter("@AutoColorID", SqlDbType.NVarChar, 0, AutoColorID ?? "");
                parameter.addParameter("@AutoTypeID", SqlDbType.NVarChar, 0, AutoTypeID ?? "");
                parameter.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? "");

                // Only a negative Code counts as failure; an ID that matches no row is not
                // reported by this check.
                ReturnCode rc = DataSource.Execute(Sql, parameter);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Full update that, unlike the shorter edit, writes IsUsing as given. "" is stored as an
        /// empty string rather than NULL, which differs from the full insert, and a null IsUsing
        /// throws at ToString.
        /// </summary>
        public void EditAutoRecord(Int64 ID, string SiteID, string AutoID, string AutoBodyID, string AutoMotorID, string AutoColorID, string AutoTypeID, Int64 OwnerCustomerID, string Remark, Int64 ParkingSpaceID,string IsUsing,string CarOwnerCustomerName,
            string IcCard, string RegisterDate, string ParkingExpiryBeginDate, string ParkingExpiryEndDate, string CarOwnerPhone, string UseCustomerName, string CarRoomNo)
        {
            try
            {
                // OwnerCustomerID, ParkingSpaceID and ID are written into the text as numbers; the
                // remaining fields are parameters.
                string Sql = "update Wygl_Tenement_AutoRecord "
                + "set SiteID=@SiteID,AutoID=@AutoID,AutoBodyID=@AutoBodyID,AutoMotorID=@AutoMotorID,AutoColorID=@AutoColorID,AutoTypeID=@AutoTypeID,OwnerCustomerID=" + OwnerCustomerID + ",Remark=@Remark" + 
                ",ParkingSpaceID=" + ParkingSpaceID.ToString() + ",IsUsing=@IsUsing,CarOwnerCustomerName=@CarOwnerCustomerName,IcCard=@IcCard,RegisterDate=@RegisterDate,ParkingExpiryBeginDate=@ParkingExpiryBeginDate,ParkingExpiryEndDate=@ParkingExpiryEndDate,CarOwnerPhone=@CarOwnerPhone" 
                +",UseCustomerName=@UseCustomerName,CarRoomNo=@CarRoomNo,LastUpdateDateTime=GETDATE() where ID=" + ID + " \n";

                ParameterList parameter = new ParameterList();
                parameter.addParameter("@SiteID", SqlDbType.NVarChar, 0, SiteID ?? "");
                parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
                parameter.addParameter("@AutoBodyID", SqlDbType.NVarChar, 0, AutoBodyID ?? "");
                parameter.addParameter("@AutoMotorID", SqlDbType.NVarChar, 0, AutoMotorID ?? "");
                parameter.addParameter("@AutoColorID", SqlDbType.NVarChar, 0, AutoColorID ?? "");
                parameter.addParameter("@AutoTypeID", SqlDbType.NVarChar, 0, AutoTypeID ?? "");
                parameter.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? "");
                parameter.addParameter("@IsUsing", SqlDbType.NVarChar, 0, IsUsing.ToString());
                parameter.addParameter("@CarOwnerCustomerName", SqlDbType.NVarChar, 0, CarOwnerCustomerName ?? "");
                parameter.addParameter("@IcCard", SqlDbType.NVarChar, 0, IcCard ?? "");
                parameter.addParameter("@RegisterDate", SqlDbType.NVarChar, 0, RegisterDate ?? "");
                parameter.addParameter("@ParkingExpiryBeginDate", SqlDbType.NVarChar, 0, ParkingExpiryBeginDate ?? "");
                parameter.addParameter("@ParkingExpiryEndDate", SqlDbType.NVarChar, 0, ParkingExpiryEndDate ?? "");
                parameter.addParameter("@CarOwnerPhone", SqlDbType.NVarChar, 0, CarOwnerPhone ?? "");
                parameter.addParameter("@UseCustomerName", SqlDbType.NVarChar, 0, UseCustomerName ?? "");
                parameter.addParameter("@CarRoomNo", SqlDbType.NVarChar, 0, CarRoomNo ?? "");

                ReturnCode rc = DataSource.Execute(Sql, parameter);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void DeleteAutoRecord(Int64 ID)
        {
            // Removes the row outright by ID; nothing here checks for related rows, and only a
            // negative Code raises an error.
            try
            {
                string Sql = "delete from  Wygl_Tenement_AutoRecord  where ID=" + ID + " \n";
                ReturnCode rc = DataSource.Execute(Sql);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 查找车辆
        /// </summary>
        public DataTable FindAutoRecord(string HouseID)
        {
            // Returns a blank vehicle row for a house, prefilled with its active buyer and any
            // tenant from RentMaster rows with IsCeased=1. Its columns line up with
            // FindAutoRecord(Int64), so a form can bind a new record the same way it binds an
            // existing one.
            try
            {
                // Vehicle fields are NULL placeholders, with IsUsing 1, PhotofileID 0 and PhotoURL
                // ''. A house id that does not exist yields no rows, and several matching rent
                // rows yield one row each.
                string sqlComm =
                    " select a.CustomerID,b.CustomerID CustomerNum,b.CustomerName,null OwnerCustomerNum,null OwnerCustomerName,null SiteID,null AutoID,null AutoBodyID,null IcCard, null AutoMotorID,null AutoColorID,null AutoTypeID,null OwnerCustomerID,null Remark,0 PhotofileID,'' PhotoURL ,1 IsUsing,d.CustomerName RentCustomerName, \n" +
                    " 0 OperatorID,null OperatorName,null CreateDate,null ParkingExpiryBeginDate,null ParkingExpiryEndDate,null CarOwnerPhone,null UseCustomerName,null CarRoomNo \r\n" +
                    " from CRM_HouseInfo a0  \r\n" +
                    "     left join Wygl_Tenement_Sales a on a0.ID=a.HouseID and a.TenementStatus='1' \r\n" +
                    "     left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID \r\n" +
                    "     left join Wygl_Tenement_RentMaster c on a0.ID = c.HouseID and c.IsCeased=1 \r\n" +
                    "     left join Wygl_Tenement_CustomerInfo d on c.RentCustomerID = d.ID \r\n" +
                    " where a0.ID=@HouseID\r\n";

                ParameterList parameter = new ParameterList();
                parameter.addParameter("@HouseID", SqlDbType.NVarChar, 0, HouseID ?? "");

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sqlComm, parameter, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                // Same prefixed message as the lookup by vehicle ID, so callers cannot tell the
                // two lookups apart by the text.
                throw new Exception("查询车辆信息失败！原因：" + e.Message);
            }
        }

        /// <summary>
        /// 查询客户房间
        /// </summary>
        public DataTable GetHouse(string CustomerID, string UserID, string HouseID)
        {
            //在添加车辆的时候能添加与自己相关的房间(购入 或 承租)
            //先从购入表里找，再从租赁表里找
            string cmd = "";
            // Lists houses a customer may attach a vehicle to. "0" is folded into "" so both mean
            // no customer.
            if (CustomerID == "0") CustomerID = "";
            // HouseID only has to be non-empty here; this branch lists all the customer's houses
            // and ignores which HouseID was given.
            if (CustomerID != "" && HouseID != "")
            {
                // The UNION joins owned houses from active sales with rented houses, each limited
                // to Reskind 9 and to the operator's visible tree. Rented names get the '(租)'
                // prefix, so a house both owned and rented shows twice. Exact duplicate pairs
                // collapse.
                cmd = "select a.HouseID, b.HouseName\r\n" +
                    "from Wygl_Tenement_Sales a\r\n" +
                    "left join CRM_HouseInfo b on b.ID = a.HouseID\r\n" +
                    "left join CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n" +
                    "where a.CustomerID = @CustomerID and a.TenementStatus = 1 and b.Reskind=9 and x.OperatorCode = @UserID" +
                    "\r\n union \r\n" +
                    "select  a.HouseID, '(租)'+b.HouseName as HouseName\r\n" +
                    "from Wygl_Tenement_RentMaster a\r\n" +
                    "left join CRM_HouseInfo b on b.ID = a.HouseID\r\n" +
                    "left join CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n" +
                    "where a.RentCustomerID = @CustomerID and a.IsCeased = 1 and b.Reskind=9 and x.OperatorCode = @UserID";
            }

            // Without a customer, only the given house is returned, checked against reskind '9'
            // but not against the operator's houses.
            if (CustomerID == "" && HouseID != "")
            {
                cmd += " select ID HouseID,HouseName from crm_houseinfo where reskind = '9' and ID = @HouseID";
            }

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            parameter.addParameter("@UserID", SqlDbType.NVarChar, 0, UserID ?? "");
            parameter.addParameter("@HouseID", SqlDbType.NVarChar, 0, HouseID ?? "");

            DataTable dtSql = new DataTable();
            // With an empty HouseID neither branch runs and the command text stays empty. The
            // ReturnCode is ignored, so the caller gets the table as Query left it.
            DataSource.Query(cmd, parameter, dtSql);
            return dtSql;
        }

        /// <summary>
        /// 查询车辆信息
        /// </summary>
        public DataTable FindAutoRecord(Int64 ID)
        {
            // Loads one vehicle by ID with buyer, owner, photo URL, operator and tenant names.
            // More than one RentMaster row with IsCeased=1 for the house repeats the vehicle once
            // per row.
            try
            {
                // OwnerCustomerName falls back to carOwnerCustomerName when OwnerCustomerID joins
                // no customer, the same rule the list queries use.
                string sqlComm = " select a.*,b.CustomerID CustomerNum, b.CustomerName,c.CustomerID OwnerCustomerNum,isnull(c.CustomerName,a.carOwnerCustomerName)  OwnerCustomerName,d.URL PhotoURL,n.CustomerName RentCustomerName,u.UserName OperatorName  from Wygl_Tenement_AutoRecord a \n"
                   + " left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID \n"
                   + " left join Wygl_Tenement_CustomerInfo c on a.OwnerCustomerID = c.ID \n"
                   + " left join System_file d on a.PhotofileID=d.FileID \n"
                   + " left join system_users u on a.operatorID=u.UserID \n"
                   + " left join Wygl_Tenement_RentMaster m on a.HouseID = m.HouseID and m.IsCeased=1 \n"
                   + " left join Wygl_Tenement_CustomerInfo n on m.RentCustomerID = n.ID \n"
                   + " where a.ID=" + ID + " \n";
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sqlComm, null, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception("查询车辆信息失败！原因：" + e.Message);
            }
        }

        //车位预约功能
        public int AddAutoReservation(string AutoID, string AutoType, string HouseID, string CustomerID, string ReservationTime,string AutoColor, string Remark)
        {
            // AutoColor is stored in AutoColorID and Remark in AutoDescription. All values,
            // including ReservationTime, are sent as strings.
            string Sql = "INSERT INTO Wygl_Tenement_AutoReservation(CustomerID,HouseID,AutoID,AutoColorID,AutoTypeID,AutoDescription,ReservationTime) \r\n"
                        + "VALUES(@CustomerID,@HouseID,@AutoID,@AutoColor,@AutoType,@Remark,@ReservationTime) \r\n";

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@CustomerID", SqlDbType.NVarChar, 0, CustomerID ?? "");
            parameter.addParameter("@HouseID", SqlDbType.NVarChar, 0, HouseID ?? "");
            parameter.addParameter("@AutoID", SqlDbType.NVarChar, 0, AutoID ?? "");
            parameter.addParameter("@AutoColor", SqlDbType.NVarChar, 0, AutoColor ?? "");
            parameter.addParameter("@AutoType", SqlDbType.NVarChar, 0, AutoType ?? "");
            parameter.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? "");
            parameter.addParameter("@ReservationTime", SqlDbType.NVarChar, 0, ReservationTime ?? "");
            
            // Returns the raw Code instead of throwing, so callers must check for a negative value
            // themselves.
            ReturnCode rc= DataSource.Execute(Sql, parameter);
            return rc.Code;
        }

        /// <summary>
        /// Lists reservations on houses visible to the current operator, ordered by reservation ID.
        /// A non-null strWhere is appended raw after the operator test, so it must start with " AND
        /// ...".
        /// </summary>
        public DataTable QueryAutoReservation(string strWhere)
        {
            // The two System_ParamValue joins differ only in ParamTypeID, which keeps a type id
            // from matching a colour value with the same ParamValueID.
            string cmd = @"SELECT A.AutoID,A.ReservationTime,B.CustomerName,C.HouseName,D.ParamValueName as AutoType,E.ParamValueName as AutoColor FROM Wygl_Tenement_AutoReservation A 
LEFT JOIN [Wygl_Tenement_CustomerInfo] B ON A.CustomerID=B.ID 
LEFT JOIN [Crm_HouseInfo] C ON A.HouseID=C.ID 
LEFT JOIN System_ParamValue D ON A.AutoTypeID=D.ParamValueID AND D.ParamTypeID='30250005' 
LEFT JOIN System_ParamValue E ON A.AutoColorID=E.ParamValueID AND E.ParamTypeID='30250000' 
LEFT JOIN CRM_OperatorHouse x on x.AncestorID like '%|' + convert(varchar(20),C.ID) + '|%' or C.AncestorID + convert(varchar(20),C.ID) + '|' like + '%|' + convert(varchar(20),x.HouseID) + '|%'
";
            // As in the other operator-scoped queries, a reservation appears once for each
            // CRM_OperatorHouse row of the user that matches its house.
            cmd += " Where 1=1 AND x.OperatorCode=@UserID";

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@UserID", SqlDbType.NVarChar, 0, HttpContext.Current.Session["UserID"].ToString());

            if (strWhere != null)
            {
                cmd += strWhere;
            }
            cmd += " Order By A.ID ";
            DataTable dt = new DataTable();
            // Query failures are not raised here; the caller gets the table as Query left it.
            DataSource.Query(cmd, parameter, dt);
            return dt;
        }
    }
}
