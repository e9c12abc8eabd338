/*
 * Builds and runs SQL Server batches for dummy meters in the charge module. It lists houses with
 * their current tenant or buyer and their meters, lists and deletes dummy meters, stores their
 * customer allocation rows and report types, and starts the calculation procedure. The read
 * methods assemble T-SQL text and run it through the inherited DataSource, while the Add and
 * update overloads collect values on the inherited Parameters list and hand them to submit. String
 * id lists from callers pass through ToIdList before being spliced into SQL. Queries scoped to one
 * house prepend the recursive "cte" text from GetHouseInfo ahead of the select that joins it, and
 * the methods that read the session UserID let user "1" skip the operator-house join that limits
 * everyone else.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Xml;
namespace WyglClass.Charge
{
    /// <summary>
    /// Derives from BusinessBase, from which it uses DataSource to run SQL and, in the write paths,
    /// the Parameters list together with submit; callers pick an overload and get back a DataTable,
    /// a status code or an id.
    /// </summary>
    public class DummyMeter : BusinessBase
    {
        /// <summary>
        /// Passes the base class the same name as the dummy-meter table that the queries below read
        /// and that getMaxID scans for the newest ID.
        /// </summary>
        public DummyMeter()
            : base("Wygl_Charge_DummyMeter")
        {
        }
        /// <summary>
        /// 修改KPI实测的虚拟表Query方法
        /// [客户]下的关联关系，本来是客户通过角色关联表记录，现在改为合同签订时有标识。
		/// DefaultCustomerType房间默认客户类型 0：租客 1：买家
        /// 10－11月份修改说明：
        ///   1、实际客户改成取租赁或买卖的当前客户；
        ///   2、增加HouseID与MeterHouseID的区分与考虑
        /// </summary>
        /// <param name="HouseID">选中房间ID</param>
        /// <param name="DummyMeterID">虚拟表ID</param>
        /// <param name="Condition">查询条件</param>
        /// <param name="ChoiceType">区分公摊用（“2” / NULL）</param>
		/// <param name="DefaultCustomerType">房间默认客户类型 0：租客 1：买家</param> 
        /// <returns></returns>
        public DataTable queryHouseCusterMeter(long HouseID, long DummyMeterID, String Condition, String ChoiceType, string DefaultCustomerType)
        {
            // ToIdList rewrites the customer type as canonical integers, so " 0 " becomes "0" and
            // "1" stays "1"; text that is not a comma list of integers gives null, and the method
            // then returns an empty DataTable without touching the database.
            DefaultCustomerType = ToIdList(DefaultCustomerType);
            if (DefaultCustomerType == null) return new DataTable();
            // The batch sets @MeterTypeID from the dummy meter with this ID; if no such meter
            // exists the variable stays NULL and the meter join used for ChoiceType "2" matches
            // nothing. In the CASE, @DefaultCustomerType 0 takes the tenant from the active rent
            // row and any other value takes the buyer from the active sale row. GetHouseInfo's CTE
            // text has to sit directly before the Select, since a CTE only serves the single
            // statement that follows it.
            String sql = "Declare @HouseID bigint\t,@MeterTypeID varchar(20) \n" +
                        "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
						"Set @HouseID=" + HouseID + " \n" +
						"Declare @DefaultCustomerType tinyint \r\n" + "Set @DefaultCustomerType = " + DefaultCustomerType + " \r\n" +
						GetHouseInfo(HouseID) +
						"Select C.CustomerName,A.* From ( \n" +
						"Select IsNull(M.ID,0) As MeterID,IsNull(M.MeterID,'') As MeterName, \n"+
						" Case \n"+
						"When @DefaultCustomerType = 0 Then R.RentCustomerID \n"+
						"Else S.CustomerID \n"+
						"End As CustomerID,A.HouseName,A.ID As HouseID ,\n"+
						"I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                        "From CRM_HouseInfo a  with (nolock)  \n" +
						"Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
						"Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
						"inner Join CRM_RoomInfo I with (nolock)  On A.ID=I.HouseID \n";
            //按meterhouseid匹配子结点
            if (HouseID > 0)
            {
                // The cte join keeps only the selected house and its descendants; it is added
                // under the same HouseID > 0 test that makes GetHouseInfo emit the cte, so the
                // name is always defined when it is joined.
                sql += "inner join cte tt on a.ID=tt.ID \n";
            }
            // With ChoiceType "2", only houses that have an in-use meter of the dummy meter's type
            // survive, one row per such meter. Any other value, null included, left-joins the
            // meter table on 1<>1, a condition that never holds, so every house is kept and the
            // IsNull wrappers give MeterID 0 and MeterName ''.
            if (ChoiceType != null && ChoiceType.Equals("2"))
            {
                sql += "inner Join Wygl_Charge_HouseMeter M   with (nolock) \n" +
                "  On A.ID=M.HouseID And M.IsUsing=1 And MeterTypeID=@MeterTypeID \n";
            }
            else
                sql += " Left Join Wygl_Charge_HouseMeter M  \n" +
                "  On 1<>1 ";

            // The ResKind filter applies only when a house is selected; without one the clause is
            // "Where 1=1" so that an appended Condition can still begin with "And".
            if (HouseID > 0)
            {
                sql += "Where A.ResKind In (5,6,7,8,9) \n";
            }
            else
            {
                sql += "Where 1=1 ";
            }
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            // The derived table is closed as A and left-joined to customer info only to add
            // CustomerName; a house with no current tenant or buyer keeps its row with a null
            // name.
            sql += ") A \n" +
                    "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n ";

            DataTable dt = new DataTable();
            // The ReturnCode from Query is not checked, so the caller receives dt in whatever
            // state Query left it.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改KPI实测的虚拟表Query方法
        /// [客户]下的关联关系，本来是客户通过角色关联表记录，现在改为合同签订时有标识。
        /// 10－11月份修改说明：
        ///   1、实际客户改成取租赁或买卖的当前客户；
        ///   2、增加HouseID与MeterHouseID的区分与考虑
        /// </summary>
        /// <param name="HouseID">选中房间ID</param>
        /// <param name="DummyMeterID">虚拟表ID</param>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public DataTable queryHouseCusterMeter(long HouseID, long DummyMeterID, String Condition)
        {
            // modify by 增加房间类型的判断
            String sql = "Declare @HouseID bigint\t,@MeterTypeID varchar(20) \n" +
                        "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
                        "Set @HouseID=" + HouseID + " \n" + GetHouseInfo(HouseID) +
						"Select C.CustomerName,A.* From ( \n" +
						"Select M.ID As MeterID,M.MeterID As MeterName, \n" +
						" Case \n" +
						"When R.ID Is Not Null Then R.RentCustomerID \n" +
						"When S.ID Is Not Null Then S.CustomerID \n" +
						"End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
						"I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                        "From CRM_HouseInfo a   with (nolock) \n" +
                        (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
						"Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
						"Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
						"Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n"+
                        "Join Wygl_Charge_HouseMeter M   with (nolock) \n" +
						"  On A.ID=M.HouseID And M.IsUsing=1 And MeterTypeID=@MeterTypeID \n" +
						"Where A.ResKind In (5,6,7,8,9) \n" +
						" \n";
            // Unlike the overloads that take DefaultCustomerType, this batch takes the tenant when
            // an active rent row exists, else the buyer of an active sale, else null. Its plain
            // Join to the meter table drops every house lacking an in-use meter of the dummy
            // meter's type, and the ResKind filter is always applied, even when HouseID is 0 and
            // no cte join is made.
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            // Same wrapping as the first overload: Condition stays inside the derived table A, and
            // customer names are added afterwards by a left join.
            sql += ") A \n" +
                    "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改KPI实测的虚拟表Query方法
        /// [客户]下的关联关系，本来是客户通过角色关联表记录，现在改为合同签订时有标识。
		/// DefaultCustomerType房间默认客户类型 0：租客 1：买家
        /// 10－11月份修改说明：
        ///   1、实际客户改成取租赁或买卖的当前客户；
        ///   2、增加HouseID与MeterHouseID的区分与考虑
        /// </summary>
        /// <param name="HouseID">选中房间ID</param>
        /// <param name="Condition">查询条件</param>
		/// <param name="DefaultCustomerType">房间默认客户类型 0：租客 1：买家</param>
        /// <returns></returns>
        public DataTable queryHouseCustomer(long HouseID, string Condition, string DefaultCustomerType)
        {
            // Validates the customer type the same way as the first overload; invalid text returns
            // an empty table with no query run.
            DefaultCustomerType = ToIdList(DefaultCustomerType);
            if (DefaultCustomerType == null) return new DataTable();
            // modify by 增加房间类型的判断
            String sql = "Declare @HouseID bigint \n" +
            "Set @HouseID=" + HouseID + " \n" +
			"Declare @DefaultCustomerType tinyint \r\n" + "Set @DefaultCustomerType = " + DefaultCustomerType + " \r\n" +
			GetHouseInfo(HouseID) +
			"Select C.CustomerName,A.* From ( \n" +
			"Select  \n" +
			" Case \n"+
			"When @DefaultCustomerType = 0 Then R.RentCustomerID \n"+
			"Else S.CustomerID \n"+
			"End As CustomerID,A.HouseName,A.ID As HouseID ,\n"+
			"I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
            "From CRM_HouseInfo a   with (nolock) \n" +
            (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
			"Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
			"Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
			"Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
			
			"Where A.ResKind In (5,6,7,8,9) \n" +
			" \n";
            // This variant returns no meter columns, so it yields one row per matching house
            // rather than per meter, though a house matched by more than one active rent or sale
            // row still appears once per match. Condition is spliced raw inside the derived table
            // and can refer to a, r, S and I.
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            sql += ") A \n" +
                    "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改KPI实测的虚拟表Query方法
        /// [客户]下的关联关系，本来是客户通过角色关联表记录，现在改为合同签订时有标识。
		/// DefaultCustomerType房间默认客户类型 0：租客 1：买家
        /// 10－11月份修改说明：
        ///   1、实际客户改成取租赁或买卖的当前客户；
        ///   2、增加HouseID与MeterHouseID的区分与考虑
        /// </summary>
        /// <param name="HouseID">选中房间ID</param>
        /// <param name="DummyMeterID">虚拟表ID</param>
        /// <param name="Condition">查询条件</param>
		/// <param name="DefaultCustomerType">房间默认客户类型 0：租客 1：买家</param>
        /// <returns></returns>
        public DataTable queryHouseCustomer(long HouseID, long DummyMeterID, String Condition, string DefaultCustomerType)
        {
            // Same validation of the customer type; invalid text returns an empty table without a
            // query.
            DefaultCustomerType = ToIdList(DefaultCustomerType);
            if (DefaultCustomerType == null) return new DataTable();
            // modify by 增加房间类型的判断
            String sql = "Declare @HouseID bigint\t,@MeterTypeID varchar(20) \n" +
                        "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
						"Set @HouseID=" + HouseID + " \n" +
						"Declare @DefaultCustomerType tinyint \r\n" + "Set @DefaultCustomerType = " + DefaultCustomerType + " \r\n" +
						GetHouseInfo(HouseID) +
						"Select C.CustomerName,A.* From ( \n" +
						"Select \n" +
						" Case \n"+
						"When @DefaultCustomerType = 0 Then R.RentCustomerID \n"+
						"Else S.CustomerID \n" +
						"End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
						"I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                        "From CRM_HouseInfo a   with (nolock) \n" +
                        (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
						"Left JOin Wygl_Tenement_RentMaster r  with (nolock) On a.ID=r.HouseID And r.IsCeased='1' \n" +
						"Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
						"Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
						
						"Where A.ResKind In (5,6,7,8,9) \n" +
						" \n";
            // The columns and row rules match the three-argument queryHouseCustomer; Condition is
            // again spliced raw before the derived table is closed and joined to customer names.
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            sql += ") A \n" +
                    "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 修改KPI实测的虚拟表Query方法
        /// [客户]下的关联关系，本来是客户通过角色关联表记录，现在改为合同签订时有标识。
		/// DefaultCustomerType房间默认客户类型 0：租客 1：买家
        /// 10－11月份修改说明：
        ///   1、实际客户改成取租赁或买卖的当前客户；
        ///   2、增加HouseID与MeterHouseID的区分与考虑
        /// </summary>
        /// <param name="HouseID">选中房间ID</param>
        /// <param name="Condition">查询条件</param>
		/// <param name="DefaultCustomerType">房间默认客户类型 0：租客 1：买家</param>
        /// <returns></returns>
        public DataTable queryHouseCusterMeter(long HouseID,  string Condition, string DefaultCustomerType)
        {
            // Same validation of the customer type as the other overloads; invalid text returns an
            // empty table.
            DefaultCustomerType = ToIdList(DefaultCustomerType);
            if (DefaultCustomerType == null) return new DataTable();
            String sql = "Declare @HouseID bigint\t \n" +
                        "Set @HouseID=" + HouseID + " \n" +
						"Declare @DefaultCustomerType tinyint \r\n" + "Set @DefaultCustomerType = " + DefaultCustomerType + " \r\n" +
						GetHouseInfo(HouseID) +
						"Select C.CustomerName,A.* From ( \n" +
						"Select M.ID As MeterID,M.MeterID As MeterName, \n" +
						" Case \n"+
						"When @DefaultCustomerType = 0 Then R.RentCustomerID \n"+
						"Else S.CustomerID \n" +
						"End As CustomerID,A.HouseName,BB.ParamValueName As MeterTypeName ,A.ID As HouseID ,\n" +
						"I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                        "From CRM_HouseInfo a   with (nolock) \n" +
                        (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
						"Left JOin Wygl_Tenement_RentMaster r  with (nolock) On a.ID=r.HouseID And r.IsCeased='1' \n" +
						"Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
						"Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
                        "Join Wygl_Charge_HouseMeter M  with (nolock)  \n" +
						"  On A.ID=M.HouseID And M.IsUsing=1 \n" +

                        " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And M.MeterTypeID=BB.ParamValue \n" +
						
						"Where A.ResKind In (5,6,7,8,9) \n" +
						" \n";
            // This overload needs no dummy meter: it joins every in-use meter of the house
            // whatever its type, and adds the type's display name from System_ParamValue rows of
            // ParamTypeID 30350001 matched on ParamValue. A house with three in-use meters
            // therefore yields three rows, and Condition may also use the alias BB.
            if (Condition != null && !Condition.Equals(""))
            {
                sql += Condition;
            }
            sql += ") A \n" +
                    "Left Join Wygl_Tenement_CustomerInfo c on A.CustomerID=c.ID \n ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 判断“打印催缴”按钮强制终止业务是否已经被设置
        /// </summary>
        /// <returns></returns>
        private bool IsCalcStop()
        {
            DataTable dt_Stop = new DataTable();
            ReturnCode rs_Stop = DataSource.Query("SELECT ParamValue FROM System_ParamValue  with (nolock)  WHERE ParamTypeID='10000000' AND ParamValueID=80 ", null, dt_Stop);
            // The result is true only when the ReturnCode is positive, at least one row came back
            // and the first column of the first row reads exactly "1"; a failed query, no row or
            // any other value gives false.
            if ((rs_Stop.Code > 0) && (dt_Stop != null) && (dt_Stop.Rows.Count > 0))
            {
                return (dt_Stop.Rows[0][0].ToString() == "1") ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 虚拟表显示询问
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">选中房间ID</param>
        /// <returns></returns>
        public DataTable DummyMeterQuery(string strWhere,int HouseID)
        {
            string sql = string.Empty;
            // IsCalcStop decides below whether the room-status check on the selected house is
            // applied.
            bool b = IsCalcStop();
            // A negative house id is treated as 0, which means no house filter.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // @HouseID is declared as varchar so it can be concatenated into the LIKE pattern
            // further down. @UserID takes the session UserID as is, and ToString on a missing
            // session entry throws. MeterKindName shows the first label only for MeterKind 1,
            // IsSetName depends on whether the grouped subquery C finds any allocation row for the
            // meter, and IsUsingName shows the enabled label only for IsUsing 1, so 0 and null
            // both show the disabled one.
            sql += " Declare @HouseID varchar(200) \n" +
                   " Set @HouseID='" + HouseID + "' \n" +
                   " Declare @UserID BigInt \n" +
                   " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                    " select A.*,Y.*,A.ID As AID,Case \n" +
                    " When A.MeterKind IN (1) Then '分摊计费表' \n" +
                    " Else '计量表' End As MeterKindName, Case \n" +
                    " When IsNull(C.Count,0)>0 Then '已设置' \n" +
                    " Else '未设置' End As IsSetName, \n" +
                    " Case When A.IsUsing=1 Then '启用' \n" +
                    " When A.IsUsing=0 Then '停用' \n" +
                    " Else '停用' End As IsUsingName , B.ChargeName,B.Price,BB.ParamValueName As MeterTypeName  from Wygl_Charge_DummyMeter a  with (nolock) \r\n" +
                    " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                    " Left Join Wygl_Charge_ChargeStandard B with (nolock)  On A.ChargeID=B.ID \n" +
                    " Left Join ( \n "+
					"\t\tSelect DummyMeterID,IsNull(Count(*),0) As Count From Wygl_Charge_DummyMeterCustomer with (nolock)  Group By DummyMeterID \n"+
					"\t) C On A.ID=C.DummyMeterID \n" +
                    " Left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID \r\n";
            // For every user except "1", rows are limited through crm_operatorhouse: a meter's
            // house qualifies when an assignment row's AncestorID contains the house id, or when
            // the house's own path plus its id contains the assignment's HouseID. For example,
            // with y.AncestorID "|1|5|" and y.id 9 the path is "|1|5|9|", which matches an
            // assignment for house 5 through '%|5|%'. The WHERE on x.operatorcode turns the left
            // join into an inner one, and a house matching several assignment rows appears once
            // per match.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                 sql+=" Left join crm_operatorhouse x with (nolock)  on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                 " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n " +
                 "where  x.operatorcode = @UserID \n";
            }
            else
            {
                // User "1" sees all meters; "Where 1=1" lets the later clauses start with "And".
                sql += " Where 1=1 ";
            }
            if (HouseID > 0)
            {
                // Keeps meters whose house is the selected house or lies under it in the path: for
                // HouseID 5 the pattern is '%|5|%', which "|1|5|9|" matches and "|1|15|" does not,
                // because of the bar on each side. When IsCalcStop is false, the not-exists clause
                // returns no rows at all if the selected house has a room whose RoomStatus has '1'
                // at position 6.
                sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
                if (!b)
                {
                    sql += " and not exists (select 1 from CRM_RoomInfo  with (nolock)  where HouseID=@HouseID and substring(RoomStatus,6,1) = '1')";
                }
            }
            // strWhere is appended raw after the generated WHERE and has to start with a connector
            // such as "And"; it can use the aliases a, y, B, BB and C, plus x for users other than
            // "1".
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            // Rows are ordered by the dummy meter's orderid.
            sql += " Order By a.orderid  ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
		
		 /// <summary>
        /// 虚拟表显示询问(供查询计费运算界面下的虚拟表名称下拉列表使用)
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">选中房间ID</param>
        /// <returns></returns>
        public DataTable DummyMeterQueryForCalc(string strWhere, int HouseID)
        {
            string sql = string.Empty;
              // A negative house id is treated as 0, which means no house filter.
              if (HouseID < 0)
            {
                HouseID = 0;
            }
            // Like DummyMeterQuery, but it returns only the dummy meter's own columns, with
            // DISTINCT removing the repeats that several matching operator assignments would
            // otherwise produce.
            sql += " Declare @HouseID varchar(200) \n" +
                   " Set @HouseID='" + HouseID + "' \n" +
                   " Declare @UserID BigInt \n" +
                   " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                    " select DISTINCT B.* \n" +
                    " from Wygl_Charge_DummyMeter B  with (nolock) \r\n" +
                    " Left join CRM_HouseInfo y  with (nolock) on B.HouseID = y.ID \r\n";
            // Both branches open a parenthesis after WHERE that is closed just before Order By, so
            // a strWhere containing "Or" stays inside that group. Only the branch for user "1"
            // adds the B.IsUsing=1 filter.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n " +
                "where ( x.operatorcode = @UserID \n";
            }
            else
            {
                sql += " Where ( 1=1 AND B.IsUsing=1 ";
            }
            if (HouseID > 0)
            {
                // Same ancestor-path filter as in DummyMeterQuery; without a selected house,
                // meters of every house the user may see are returned.
                sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " ) \n";
            // Rows are ordered by the dummy meter ID.
            sql += " Order By B.ID ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
		
		/// <summary>
        /// 虚拟表抄表截止日期查询询问
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">选中房间ID</param>
        /// <returns></returns>
        public string DummyMeterMaxEndDate(string strWhere, int HouseID)
        {
            string sql = string.Empty;
              // A negative house id is treated as 0, which means no house filter.
              if (HouseID < 0)
            {
                HouseID = 0;
            }
            // The outer SELECT takes the latest CalcEndDate among closed readings (IsClosing=1) of
            // the dummy meters that the inner SELECT finds with the same user, house and strWhere
            // rules as DummyMeterQueryForCalc.
            sql += " Declare @HouseID varchar(200) \n" +
                   " Set @HouseID='" + HouseID + "' \n" +
                   " Declare @UserID BigInt \n" +
                   " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                   " SELECT MAX([CalcEndDate]) FROM Wygl_Charge_DummyMeterDegrees WHERE IsClosing=1 AND [DummyMeterID] IN \r\n" +
                   " (select DISTINCT B.ID \n" +
                   " from Wygl_Charge_DummyMeter B  with (nolock) \r\n" +
                   " Left join CRM_HouseInfo y  with (nolock) on B.HouseID = y.ID \r\n";
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n " +
                "where ( x.operatorcode = @UserID \n";
            }
            else
            {
                sql += " Where ( 1=1 AND B.IsUsing=1 ";
            }
            if (HouseID > 0)
            {
                sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            // The two parentheses close both the WHERE group and the IN subquery.
            sql += " )) \n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            string retStr = "";
            // MAX over no rows still returns one row holding NULL, which ToString turns into an
            // empty string, so the branch below falls back to today's date.
            if (dt != null && dt.Rows.Count > 0)
            {
                retStr = dt.Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(retStr))
                {
                    // DateTime.Parse reads the value in the current culture, and the day after the
                    // last closed end date is returned as yyyy-MM-dd, so a last closing on the
                    // final day of a month yields the first day of the next month.
                    DateTime strDate = DateTime.Parse(retStr);
                    strDate = strDate.AddDays(1);
                    retStr = strDate.ToString("yyyy-MM-dd");
                }
            }
            // With no closed readings in scope, the current date is returned in the same
            // yyyy-MM-dd format.
            if (string.IsNullOrEmpty(retStr))
            {
                DateTime tmpDate = DateTime.Now;
                retStr = tmpDate.ToString("yyyy-MM-dd");
            }
            return retStr;
        }

        /// <summary>
        /// 得到当前报表类型
        /// </summary>
        /// <returns></returns>
        public DataTable GetReportType()
        {
            DataTable dt = new DataTable();
            // Reads every System_ParamValue row with ParamTypeID 30351005.
            string sql = " Select * From System_ParamValue  with (nolock) Where ParamTypeID=30351005 \n ";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 当前房间信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetMeterHouseCustomer(long MeterID,long TypeID)
        {
            DataTable dt = new DataTable();
            // An id below 1 gives an empty table without a query.
            if (MeterID < 1) return dt;
            try
            {
                // Lists the allocation rows of this dummy meter, each with its house's area, floor
                // and name, the customer name, the linked real meter and the meter type name; here
                // the type join matches on ParamValueID.
                string sql = "Declare @MeterID bigint \n" +
                                        " set @MeterID=" + MeterID + " \n" +
                                        " Select A.*,R.ChargeArea,R.BelongFloor,B.HouseName,C.CustomerName,M.MeterID As MeterName,BB.ParamValueName As MeterTypeName \n" +
                                        " From Wygl_Charge_DummyMeterCustomer A with (nolock)  \n" +
                                        " Left Join Crm_HouseInfo B  with (nolock) On A.HouseID=B.ID \n" +
                                        " Left Join Crm_RoomInfo R  with (nolock) On A.HouseID=R.HouseID \n" +
                                        " Left Join Wygl_Charge_HouseMeter M with (nolock)  On A.MeterID=M.ID \n" +
                                        " Left Join System_ParamValue BB with (nolock)  On BB.ParamTypeID=30350001 And M.MeterTypeID=BB.ParamValueID  \n" +
                                        " Left Join Wygl_Tenement_CustomerInfo C with (nolock)  On A.CustomerID=C.ID \n"+
                                        " Where A.DummyMeterID=@MeterID ";
                // Only a positive TypeID runs the query, restricted to that ApportionType; zero or
                // less returns the empty table unqueried.
                if (TypeID > 0)
                {
                    sql += " And A.ApportionType In (" + TypeID + ") \r\n";
                }
                else//虚拟表
                {
                    return dt;
                }
                // Rows come back in house OrderStr order.
                sql += " ORDER BY b.[OrderStr]";
                DataSource.Query(sql, null, dt);
                return dt;
            }
            catch
            {
                // Any exception returns the same dt object instead of throwing.
                return dt;
            }
        }
		
		/// <summary>
        /// 当前模板信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetTemp(int ChargeID, int HouseID)
        {
            // The batch first copies into #Temp1 each house charge standard row for ChargeID, with
            // the customer taken from the active rent row if there is one, else from the active
            // sale, else null. The room join only matches rows whose RoomStatus has 0 at position
            // 6, and the later r.ID Is Not Null test drops houses without such a room, so that
            // left join works as an inner one.
            string sql = " \n" +
                " Declare @ChargeID bigint \n" +
                " Set @ChargeID=" + ChargeID.ToString() + " \n" +
                " Declare @HouseID varchar(50) \n" +
                " Set @HouseID='" + HouseID.ToString() + "' \n" +
                " Declare @UserID BigInt \n" +
                " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                " Select A.ChargeID,A.HouseID,Case \n" +
                " When rm.RentCustomerID Is Not Null Then rm.RentCustomerID \n" +
                " When s.CustomerID Is Not Null Then s.CustomerID \n" +
                " Else Null End As CustomerID  \n" +
                " Into #Temp1 \n" +
                " From Wygl_Charge_HouseChargeStandard A  with (nolock) \n" +
                " Left Join Crm_HouseInfo y  with (nolock) On A.HouseID=y.ID \n" +
                " Left Join Crm_RoomInfo r  with (nolock) On y.ID=r.HouseID And substring(r.roomstatus,6,1) = 0 \n" +
                " Left Join Wygl_Tenement_Sales s  with (nolock) On y.ID=s.HouseID And s.TenementStatus='1' \n" +
                " Left Join Wygl_Tenement_RentMaster rm with (nolock)  On y.ID=rm.HouseID And rm.IsCeased='1' \n";
            // Same operator-house restriction as in DummyMeterQuery for every user except "1".
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n " +
                "where  x.operatorcode = @UserID \n";
            }
            else
            {
                sql += " Where 1=1 \n";
            }
            // Same ancestor-path filter as in DummyMeterQuery, applied only when a house is
            // selected.
            if (HouseID > 0)
            {
                sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            // Rows without a customer are deleted before the final select, so only houses with a
            // current tenant or buyer are returned, ordered by house OrderID. The temp table is
            // dropped at the end of the same batch.
            sql += " And r.ID Is Not Null And a.ChargeID=@ChargeID \n" +
                " Delete #Temp1 Where CustomerID is Null \n" +
                " Select A.*,C.CustomerName,y.HouseName From #Temp1 A \n" +
                " Left Join Wygl_Tenement_CustomerInfo C  with (nolock) On A.CustomerID=C.ID \n" +
                " Left Join Crm_HouseInfo y  with (nolock) On A.HouseID=y.ID \n" +
                " Order By y.OrderID \n" +
                " Drop Table #Temp1 \n ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 判断表编号是否能使用
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        public bool testMeterID(string MeterID,string OldID)
        {
            try
            {
                // Returns true when the code is taken: it counts dummy meters whose DummyMeterID
                // equals the trimmed MeterID, escaped by CStrToSqlStr, leaving out the rows listed
                // in OldID so that an edited meter does not clash with itself.
                string sql = " Select Count(*) From Wygl_Charge_DummyMeter  with (nolock) ";
                // A null or empty MeterID adds no WHERE, so every meter is counted.
                if (MeterID != null && !MeterID.Equals(""))
                {
                    sql += " Where DummyMeterID In ('" + PublicFuction.CStrToSqlStr(MeterID.Trim()) + "') ";
                }
                if (OldID != null && !OldID.Equals(""))
                {
                    // An OldID that is not a valid id list returns true before any query, and so
                    // does any exception caught below, so callers treat both cases as a taken
                    // code.
                    string oldIdList = ToIdList(OldID.Trim());
                    if (oldIdList == null) return true;
                    sql += " And ID Not In (" + oldIdList + ") ";
                }
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // Example: a code used only by row 7, checked with OldID "7", counts 0 and returns
                // false; checked without OldID it counts 1 and returns true.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch {
                return true;
            }
        }
        /// <summary>
        /// Returns the largest dummy meter ID as text, or "0" for an empty table; Add reads it
        /// right after its insert to learn the new row's ID.
        /// </summary>
        public string getMaxID()
        {
            string st = " SELECT IsNull(Max(ID),0) FROM Wygl_Charge_DummyMeter  with (nolock) ";
            DataTable dt = new DataTable();
            DataSource.Query(st, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            else
                return "0";
        }
        /// <summary>
        /// 虚拟表运算方法
        /// </summary>
        /// <param name="DummyMeterID"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <returns></returns>
        public ReturnCode Charge_Calc_DummyMeter(string DummyMeterID, string ShouldChargeDate, string CalcStartDate, string CalcEndDate)
        {
            // r is a fresh ReturnCode that the procedure's result replaces.
            ReturnCode r = new ReturnCode();
            try
            {
                // A local ParameterList, separate from the inherited Parameters used by Add and
                // update, carries the inputs to the stored procedure Charge_Calc_DummyMeter. The
                // dates go as varchar(10), which fits the yyyy-MM-dd text that
                // DummyMeterMaxEndDate returns; ChargeSource and IsCalc are fixed at 1, and UserID
                // comes from the session.
                ParameterList Parameters = new ParameterList();
                Parameters.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, DummyMeterID);
                Parameters.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                Parameters.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                Parameters.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                Parameters.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
                Parameters.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 1);
                Parameters.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"].ToString());
                r = DataSource.RunProc("Charge_Calc_DummyMeter", Parameters);
                // clareParameters is called on the local list after the procedure has run.
                Parameters.clareParameters();
            }
            catch (Exception ex)
            {
                // Any exception, including a missing session UserID, becomes Code -999 with the
                // message passed through GetReplacedMessage, so callers get a ReturnCode rather
                // than an exception.
                r.Summary = (new PublicFrame()).GetReplacedMessage(ex.Message);
                r.Code = -999;
            }
            return r;
        }
        /// <summary>
        /// 虚拟表新增询问
        /// </summary>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="ChargeID">计费名称ID</param>
        /// <returns>0-系统错误 -21-传输的参数出错 >0-插入数据库中的虚拟表ID</returns>
        public int Add(string HouseID, string DummyMeterID,string DummyMeterName,string MeterKind,string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType)
        {
            // The shortest Add supplies HouseNumber "" and Dynameter "1" and forwards to the next
            // overload.
            return Add(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions, Remark, ReportType,"","1");
        }
        /// <summary>
        /// 虚拟表新增询问
        /// </summary>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="ChargeID">计费名称ID</param>
        /// <returns>0-系统错误 -21-传输的参数出错 >0-插入数据库中的虚拟表ID</returns>
        public int Add(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType,string HouseNumber, string Dynameter)
        {
			// Supplies DegreesExpressions "", ChargeSum "", IsUsing "1" and FileID "0"; the empty
			// ChargeSum means @ChargeSum is not sent, and "0" means no @FileID.
			return Add(HouseID,  DummyMeterID,  DummyMeterName,  MeterKind,  MeterTypeID,ChargeID,  OrderID,  Expressions,  SumExpressions, "", Remark,  ReportType,  HouseNumber,  Dynameter, "", "1", "0");
      }
	  
	  /// <summary>
	  /// Collects the new meter's values on the inherited Parameters list, inserts them through
	  /// submit and returns the new ID, -21 for a rejected or failed insert, or submit's own
	  /// non-positive result.
	  /// </summary>
	  public int Add(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions,string DegreesExpressions ,string Remark, string ReportType, string HouseNumber, string Dynameter,string ChargeSum, string IsUsing,string FileID)
       {
           // FileID is sent only when it converts to a positive number.
           if (PublicFuction.CNullToInt64(FileID) > 0)
           {
               Parameters.addParameter("@FileID", FileID);
           }
            // A null or empty HouseID is stored as "0".
            if (HouseID != null && !HouseID.Equals(""))
            {
                Parameters.addParameter("@HouseID", HouseID);
            }
            else
                Parameters.addParameter("@HouseID", "0");
            // A code that is empty, already in use or that cannot be checked (testMeterID returns
            // true on error) makes Add return -21 before anything is written.
            if (DummyMeterID != null && !DummyMeterID.Equals("") && !testMeterID(DummyMeterID, null))
                Parameters.addParameter("@DummyMeterID", DummyMeterID);
            else
                return -21;
            Parameters.addParameter("@DummyMeterName", DummyMeterName);
            Parameters.addParameter("@MeterTypeID", MeterTypeID);
            Parameters.addParameter("@MeterKind", MeterKind);
            
            // ChargeID is kept only for MeterKind "1" with a positive ChargeID, otherwise it is
            // sent as null. MeterKind must not be null, since Equals is called on it outside any
            // try block.
            if (MeterKind.Equals("1") && ChargeID != null && PublicFuction.CStrToInt(ChargeID) > 0)
            {
                Parameters.addParameter("@ChargeID", ChargeID);
            }
            else
                Parameters.addParameter("@ChargeID", null);
            // OrderID is sent when it converts to zero or more, otherwise as null.
            if (PublicFuction.CStrToInt(OrderID) >= 0)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            else
                Parameters.addParameter("@OrderID", null);

                // Dynameter is sent unchanged, unlike update, which replaces a negative value with
                // "1".
                Parameters.addParameter("@Dynameter", Dynameter);

            // Empty expression strings are sent as null rather than as empty text.
            if (Expressions != null && !Expressions.Equals(""))
                Parameters.addParameter("@Expressions", Expressions);
            else
                Parameters.addParameter("@Expressions", null);


            if (SumExpressions != null && !SumExpressions.Equals(""))
                Parameters.addParameter("@SumExpressions", SumExpressions);
            else
                Parameters.addParameter("@SumExpressions", null);

            if (DegreesExpressions != null && !DegreesExpressions.Equals(""))
                Parameters.addParameter("@DegreesExpressions", DegreesExpressions);
            else
                Parameters.addParameter("@DegreesExpressions", null);

            // A null Remark leaves that parameter out of the list.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);

            // ChargeSum must not be null: its Length is read below outside the try block, and an
            // empty value leaves @ChargeSum out.
            Parameters.addParameter("@HouseNumber", HouseNumber);

            //表底
            if (ChargeSum.Length > 0)
            {
                Parameters.addParameter("@ChargeSum", ChargeSum);
            }
            Parameters.addParameter("@IsUsing", IsUsing);
            try
            {
                // submit runs the insert from the collected parameters; a positive result counts
                // as success, and anything else is returned unchanged.
                int rs = submit(OperatorType.INSERT, LoggerType.AUDIT);
                if (rs > 0)
                {
                    //插入报表类型
                    int DummyMeterID2 = PublicFuction.CStrToInt(getMaxID());
                    // The new ID is taken as the table's maximum ID right after the insert, and
                    // report types are then synced for it. A null ReportType throws here, which
                    // the catch turns into -21 after the row has been inserted.
                    if (ReportType.Length > 0)
                    {
                        AddReportType(DummyMeterID2.ToString(), ReportType);
                    }
                    return DummyMeterID2;
                }
                else
                    return rs;
            }
            catch { return -21; }
        }
        /// <summary>
        /// 插入报表类型
        /// </summary>
        /// <param name="DummyMeterID"></param>
        /// <param name="ReportType"></param>
        public void AddReportType(string DummyMeterID, string ReportType)
        {
            // Both inputs pass through ToIdList; if either is not a valid id list the method
            // returns without running anything.
            DummyMeterID = ToIdList(DummyMeterID);
            string reportTypeList = ToIdList(ReportType);
            if (DummyMeterID == null || reportTypeList == null) return;
            // The batch loads the wanted types into a temp table, deletes this meter's stored
            // types that are not in it, then inserts the wanted ones not yet stored, so the table
            // ends up matching ReportType. Example: with 1 and 2 stored and ReportType "2,3", type
            // 1 is deleted, 2 stays and 3 is inserted. A repeated type that is not yet stored is
            // inserted once per repetition.
            string[] rs = reportTypeList.Split(',');
            string allSql = " Create Table #Wygl_Charge_DummyMeterReportType( DummyMeterID bigint,ReportTypeID int ) \n";
            for (int i = 0; i < rs.Length; i++)
            {
                allSql += " Insert Into #Wygl_Charge_DummyMeterReportType (DummyMeterID,ReportTypeID)Values( \n" +
                    DummyMeterID + "," + rs[i] + ") \n";
            }
            allSql += " Delete From Wygl_Charge_DummyMeterReportType Where ID In ( \n" +
            " Select A.ID From Wygl_Charge_DummyMeterReportType A \n" +
            " Left Join #Wygl_Charge_DummyMeterReportType B On A.DummyMeterID=B.DummyMeterID And A.ReportTypeID=B.ReportTypeID \n" +
            " Where A.DummyMeterID=" + DummyMeterID + " And B.DummyMeterID Is Null \n" +
            " ) \n" +
            " Insert Into  Wygl_Charge_DummyMeterReportType Select A.DummyMeterID,A.ReportTypeID From #Wygl_Charge_DummyMeterReportType A \n" +
            " Left Join Wygl_Charge_DummyMeterReportType B On A.DummyMeterID=B.DummyMeterID And A.ReportTypeID=B.ReportTypeID \n" +
            " Where B.ID Is Null \n" +
            " Drop Table #Wygl_Charge_DummyMeterReportType \n";
            // The result of Execute is not checked, and the method reports nothing back.
            DataSource.Execute(allSql, null);
        }
        /// <summary>
        /// 得到虚拟表报表类型
        /// </summary>
        /// <param name="DummyMeterID"></param>
        /// <returns></returns>
        public DataTable GetReportType(string DummyMeterID)
        {
            DataTable dt = new DataTable();
            // The id text is normalized, so "3, 4" queries DummyMeterID In(3,4); invalid text
            // returns an empty table without a query.
            string idList = ToIdList(DummyMeterID);
            if (idList == null) return dt;
            string sql = " Select * From Wygl_Charge_DummyMeterReportType Where DummyMeterID In(" + idList + ") \n";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 虚拟表修改询问
        /// </summary>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="DummyMeterID">虚拟表编号</param>
        /// <param name="ChargeID">计费名称ID</param>
        /// <param name="ID">修改数据的ID</param>
        /// <returns></returns>
        public int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType, int ID)
        {
            // The shortest update supplies HouseNumber "" and Dynameter "1".
            return update(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions, Remark, ReportType, ID,"","1");
        }
        /// <summary>
        /// 虚拟表修改询问
        /// </summary>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="DummyMeterID">虚拟表编号</param>
        /// <param name="ChargeID">计费名称ID</param>
        /// <param name="ID">修改数据的ID</param>
        /// <returns></returns>
        public int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType, int ID, string HouseNumber, string Dynameter)
        {
			// Supplies DegreesExpressions "", an empty ChargeSum (sent as "0" below), IsUsing "1"
			// and FileID "0".
			return update(  HouseID,  DummyMeterID,  DummyMeterName,   MeterKind,  MeterTypeID,
            ChargeID,  OrderID,  Expressions,  SumExpressions, "",  Remark,  ReportType,  ID,  HouseNumber,  Dynameter,string.Empty, "1", "0");
			}
		
		 /// <summary>
        /// 虚拟表修改询问
        /// </summary>
        /// <param name="HouseID">楼宇ID</param>
        /// <param name="DummyMeterID">虚拟表编号</param>
        /// <param name="ChargeID">计费名称ID</param>
        /// <param name="ID">修改数据的ID</param>
        /// <returns></returns>
        public int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID,
            string ChargeID, string OrderID, string Expressions, string SumExpressions, string DegreesExpressions, string Remark, string ReportType, int ID, string HouseNumber, string Dynameter,string ChargeSum, string IsUsing, string FileID)
        {
            // FileID is sent only when it converts to a positive number.
            if (PublicFuction.CNullToInt64(FileID) > 0)
            {
                Parameters.addParameter("@FileID", FileID);
            }
            // Unlike Add, an empty ChargeSum is sent as "0" rather than left out; ChargeSum must
            // not be null.
            if (ChargeSum.Length == 0)
            {
                ChargeSum = "0";
            }
            Parameters.addParameter("@ChargeSum", ChargeSum);
            // A null or empty HouseID is stored as "0".
            if (HouseID != null && !HouseID.Equals(""))
            {
                Parameters.addParameter("@HouseID", HouseID);
            }
            else
                Parameters.addParameter("@HouseID", "0");
            Parameters.addParameter("@DummyMeterName", DummyMeterName);
            Parameters.addParameter("@MeterTypeID", MeterTypeID);
            Parameters.addParameter("@MeterKind", MeterKind);

            // Same ChargeID rule as Add: it is kept only for MeterKind "1" with a positive value,
            // and MeterKind must not be null.
            if (MeterKind.Equals("1") && ChargeID != null && PublicFuction.CStrToInt(ChargeID) > 0)
            {
                Parameters.addParameter("@ChargeID", ChargeID);
            }
            else
                Parameters.addParameter("@ChargeID", null);

            if (PublicFuction.CStrToInt(OrderID) >= 0)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            else
                Parameters.addParameter("@OrderID", null);
            // Dynameter is sent when CNullToDec gives zero or more; a negative value is replaced
            // by "1".
            if (PublicFuction.CNullToDec(Dynameter) >=0 )
            {   
                Parameters.addParameter("@Dynameter", Dynameter);
            }
            else
                Parameters.addParameter("@Dynameter","1" );

            if (Expressions != null && !Expressions.Equals(""))
                Parameters.addParameter("@Expressions", Expressions);
            else
                Parameters.addParameter("@Expressions", null);

            if (SumExpressions != null && !SumExpressions.Equals(""))
                Parameters.addParameter("@SumExpressions", SumExpressions);
            else
                Parameters.addParameter("@SumExpressions", null);

			//表码
            if (DegreesExpressions != null && !DegreesExpressions.Equals(""))
                Parameters.addParameter("@DegreesExpressions", DegreesExpressions);
            else
                Parameters.addParameter("@DegreesExpressions", null);
			
            // A null Remark leaves that parameter out of the list.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@IsUsing", IsUsing);
            Parameters.addParameter("@HouseNumber", HouseNumber);

            try
            {
                // The row is chosen through the AND condition ID=<ID>; a non-positive ID returns
                // -23 before submit.
                if (ID > 0)
                    Parameters.addConditions("AND", "ID=" + ID);
                else
                    return -23;
                int rs = submit(OperatorType.UPDATE, LoggerType.AUDIT);
                // On success report types are synced for this ID and the ID is returned; other
                // submit results pass through unchanged, and exceptions, a null ReportType
                // included, give -21.
                if (rs > 0)
                {
                    //插入报表类型
                    if (ReportType.Length > 0)
                    {
                        AddReportType(ID.ToString(), ReportType);
                    }
                    return ID;
                }
                else
                    return rs;
            }
            catch { return -21; }
        }
        /// <summary>
        /// 添加虚拟表详细
        /// </summary>
        /// <param name="MeterXmlTable">虚拟表XML</param>
        /// <returns>0-系统错误 >0-插入个数 -11-类型不对</returns>
        public int AddDummyMeterCustomer(string MeterXmlTable)
        {
            try
            {
                // @MaxID records the highest allocation ID before any change, and the final count
                // of rows above it is the method's result: the number of rows this batch inserted,
                // replacements included.
                string sql = " Declare @MaxID bigint \n" +
                             " Select @MaxID=IsNull(Max(ID),0) From Wygl_Charge_DummyMeterCustomer \n";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(MeterXmlTable);
                // Each Item needs child elements MeterID, CustomerID and HouseID holding positive
                // integers, plus ApportionType and Remark; a missing child throws, is caught and
                // skips only that item.
                XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Item");
                for (int i = 0; i < nodeList.Count; i++)
                {
                    bool er = false;
                    string st = " Insert Into Wygl_Charge_DummyMeterCustomer (DummyMeterID,CustomerID,HouseID,ApportionType,Rate,Remark)Values(\n ";
                    string sql1 = String.Empty;
                    try
                    {
                        // MeterID here is the dummy meter's ID and fills the DummyMeterID column.
                        int MeterID = PublicFuction.CStrToInt(nodeList[i].SelectSingleNode("MeterID").InnerText.Trim());
                        if (MeterID > 0)
                        {
                            st += MeterID.ToString() + ",";
                        }
                        else
                            er = true;
                        int CustomerID = PublicFuction.CStrToInt(nodeList[i].SelectSingleNode("CustomerID").InnerText.Trim());
                        if (CustomerID > 0)
                        {
                            st += CustomerID.ToString() + ",";
                        }
                        else
                            er = true;
                        int HouseID = PublicFuction.CStrToInt(nodeList[i].SelectSingleNode("HouseID").InnerText.Trim());
                        if (HouseID > 0)
                        {
                            st += HouseID.ToString() + ",";
                        }
                        else
                            er = true;
                        //根据新的计算规则修改分摊类型的传入形式
                        int ApportionType = PublicFuction.CStrToInt(nodeList[i].SelectSingleNode("ApportionType").InnerText.Trim());
                        // An ApportionType above 1 is stored as 2 with a fixed rate of 1 and Rate
                        // is not read; anything else is stored as 1 with Rate when it is a
                        // positive decimal, else 0. Example: MeterID 3, CustomerID 8, HouseID 12,
                        // ApportionType 5 and an empty Remark give "Values(3,8,12,2,1,NULL)".
                        if (ApportionType > 1)
                        {
                            ApportionType = 2;
                            st += "2,1,";
                        }
                        else
                        {
                            ApportionType = 1;
                            st += "1,";
                            string Rate = nodeList[i].SelectSingleNode("Rate").InnerText.Trim();
                            if (!Rate.Equals("") && PublicFuction.CStrToDec(Rate) > 0)
                            {
                                st += PublicFuction.CStrToDec(Rate).ToString() + ",";
                            }
                            else
                                st += "0,";
                        }
                        // A non-empty Remark is quoted after CStrToSqlStr; an empty one becomes
                        // NULL.
                        string Remark = nodeList[i].SelectSingleNode("Remark").InnerText.Trim();
                        if (Remark.Length > 0)
                        {
                            st += "'" + PublicFuction.CStrToSqlStr(Remark) + "')";
                        }
                        else
                            st += "NULL)";
                        // The delete for the same meter, customer, house and normalized type runs
                        // before the insert, so sending an item again replaces its row instead of
                        // adding a second one.
                        sql1 = " Delete From Wygl_Charge_DummyMeterCustomer Where \n" +
                           "DummyMeterID=" + MeterID.ToString() + " And CustomerID=" + CustomerID.ToString() + " \n" +
                           " And HouseID=" + HouseID.ToString() + " And ApportionType='" + ApportionType.ToString() + "' ";
                    }
                    catch
                    {
                        er = true;
                    }
                    // Skipped items add nothing to the batch, and the remaining items still run.
                    if (!er)
                    {
                        sql += sql1 + " \n" +
                              st + " \n";
                    }
                }
                sql += " Select Count(*) As Count From Wygl_Charge_DummyMeterCustomer Where ID>@MaxID \n";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            catch
            {
                // Malformed XML or any other failure returns -11.
                return -11;
            }
        }

        /// <summary>
        /// 更新用户表详细的方法(主管KPI实测项目)
        /// </summary>
        /// <param name="dt">新加载入的用户表参数</param>
        /// <param name="DummyMeterID">虚拟表编号</param>
        /// <returns>返回更新多少行</returns>
        public int UpdateDummyMeterCustomer(DataTable dt, int DummyMeterID)
        {
            try
            {
                string IDs = string.Empty;
                string allSql = string.Empty;
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    bool er = false;
                    bool upd = false;
                    string st = "";
                    int ID = 0;
                    // A row with a positive ID becomes an UPDATE of that row and its ID is kept;
                    // any other row becomes an INSERT.
                    if (PublicFuction.CNullToInt(dt.Rows[i]["ID"]) > 0)
                    {
                        st += " Update Wygl_Charge_DummyMeterCustomer Set ";
                        upd = true;
                        ID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        IDs = IDs + ID.ToString() + ",";
                    }
                    else
		            {
                          st += " Insert Into Wygl_Charge_DummyMeterCustomer \n" +
                          "(DummyMeterID,CustomerID,HouseID,ApportionType,Rate,MeterID,AreaType,FixBalance,Numerator,Denominator,Remark)\n" +
                          "Values(\n ";
                    }

                    // Cell values are concatenated through ToString without quoting, except
                    // Remark, which is quoted after CStrToSqlStr; a missing column throws, is
                    // caught and leaves that row out.
                    try
                    {
                        if (upd)
                        {
                            st += "DummyMeterID="+dt.Rows[i]["DummyMeterID"] + ",";
                            st += "CustomerID=" + dt.Rows[i]["CustomerID"] + ",";
                            st += "HouseID=" + dt.Rows[i]["HouseID"] + ",";
                            st += "ApportionType=" + dt.Rows[i]["ApportionType"] + ",";
                            st += "Rate=" + dt.Rows[i]["Rate"] + ",";
                            st += "MeterID=" + dt.Rows[i]["MeterID"] + ",";
                            st += "AreaType=" + dt.Rows[i]["AreaType"] + ",";
                            st += "FixBalance=" + dt.Rows[i]["FixBalance"] + ",";
                            st += "Numerator=" + dt.Rows[i]["Numerator"] + ",";
                            st += "Denominator=" + dt.Rows[i]["Denominator"] + ",";
                            st += "Remark='" + PublicFuction.CStrToSqlStr(dt.Rows[i]["Remark"].ToString()) +"' \n";
                            
                        }
                        else
                        {
                            st += dt.Rows[i]["DummyMeterID"].ToString() + ",";
                            st += dt.Rows[i]["CustomerID"].ToString() + ",";
                            st += dt.Rows[i]["HouseID"].ToString() + ",";
                            st += dt.Rows[i]["ApportionType"].ToString() + ",";
                            st += dt.Rows[i]["Rate"].ToString() + ",";
                            st += dt.Rows[i]["MeterID"].ToString() + ",";
                            st += dt.Rows[i]["AreaType"].ToString() + ",";
                            st += dt.Rows[i]["FixBalance"].ToString() + ",";
                            st += dt.Rows[i]["Numerator"].ToString() + ",";
                            st += dt.Rows[i]["Denominator"].ToString() + ",";
                            st += "'" + PublicFuction.CStrToSqlStr(dt.Rows[i]["Remark"].ToString()) + "') \n";
                        }
                        if (upd)
                        {
                            st += " Where ID=" + ID.ToString() + " \n";
                        }
                    }
                    catch
                    {
                        er = true;
                    }
                    if (!er)
                    {
                        allSql += st;
                    }
                }
                // The delete is put in front, so before any update or insert runs, every stored
                // row of DummyMeterID whose ID is not among the updated ones is removed. Example:
                // rows with IDs 4, 0 and 7 for meter 2 give "Delete ... DummyMeterID=2 And ID NOT
                // IN(4,7)", then the update of 4, the insert and the update of 7. With no positive
                // IDs, every row of the meter is deleted first.
                if (IDs.Length > 0)
                {
                    // Drops the trailing comma left by the loop.
                    IDs = IDs.Substring(0, IDs.Length - 1);
                    allSql = " Delete From Wygl_Charge_DummyMeterCustomer Where " +
                        " DummyMeterID=" + DummyMeterID.ToString() + " And ID NOT IN(" + IDs + ") \n" + allSql;
                }
                else
                {
                    allSql = " Delete From Wygl_Charge_DummyMeterCustomer Where " +
                        " DummyMeterID=" + DummyMeterID.ToString() + " \n" + allSql;
                }
                // The result is the number of rows left for DummyMeterID after the batch. The
                // argument drives the delete and the count, while each statement writes the row's
                // own DummyMeterID cell.
                allSql += "\n Select Count(*) As Count " +
                        " From Wygl_Charge_DummyMeterCustomer " +
                        " Where " +
                        " DummyMeterID=" + DummyMeterID.ToString() + " \n";
                DataTable dtnew = new DataTable();
                DataSource.Query(allSql, null, dtnew);
                return PublicFuction.CNullToInt(dtnew.Rows[0][0]);
            }
            catch 
            {
                // Any exception returns -11.
                return -11;
            }
        }

        /// <summary>
        /// 删除所有
        /// </summary>
        /// <param name="ID">1,2,3,4</param>
        /// <returns>1,2 表示删除了几条和不能删除了几条，系统错误返回-12</returns>
        public string delSetAll(string ID)
        {
            try
            {
                string idList = ToIdList(ID);
                // An id list that fails ToIdList returns "-12" with no query.
                if (idList == null) return "-12";
                string sql = " Declare @ID varchar(1000),@DelMeterCount int,@DelCount int  \n" +
                " Set @ID='" + idList + "' \n" +
                " Declare @ExecStr varchar(8000) \n";
                // @DelCount counts the allocation rows of the listed meters and @DelMeterCount
                // counts the listed meters that exist; both are taken before the delete.
                sql += " Select @DelCount=IsNull(Count(*),0) From Wygl_Charge_DummyMeterCustomer Where DummyMeterID In (" + idList + ") \n" +
                        " Exec(@ExecStr) \n";
                sql += " Select @DelMeterCount=IsNull(Count(*),0) From Wygl_Charge_DummyMeter Where ID In (" + idList + ")  \n" +
                        " Exec(@ExecStr) \n";

                // The delete runs through dynamic SQL built from @ID, which holds the normalized
                // list; it removes the allocation rows of the listed meters and leaves the meters
                // themselves in place.
                sql += " Set @ExecStr=' Delete From Wygl_Charge_DummyMeterCustomer Where DummyMeterID IN  ('+@ID+')  ' \n" +
                        " Exec(@ExecStr) \n";
                sql += " Select @DelCount,@DelMeterCount \n";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // The result is "allocationRows|meters", for example "5|2" for two meters with
                // five allocation rows between them; any exception gives "-12".
                return dt.Rows[0][0].ToString() + "|" + dt.Rows[0][1].ToString();
            }
            catch
            {
                return "-12";
            }
        }

        /// <summary>
        /// 虚拟表[删除]询问
        /// </summary>
        /// <param name="ID">1,2,3,4</param>
        /// <returns>1,2 表示删除了几条和不能删除了几条，系统错误返回-12</returns>
        public string delAll(string ID)
        {
            try
            {
                string idList = ToIdList(ID);
                // An id list that fails ToIdList returns "-12" with no query.
                if (idList == null) return "-12";
                string sql = " Declare @ID varchar(1000),@DelNotCount int,@DelCount int  \n" +
                " Set @ID='" + idList + "' \n" +
                " Declare @ExecStr varchar(8000) \n";
                // A listed meter counts as deletable when it has no row in DummyMeterDegrees and
                // as blocked when it has one; the counts are taken before deleting.
                sql += " Select @DelCount=IsNull(Count(*),0) From  Wygl_Charge_DummyMeter A Left Join Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In (" + idList + ") And B.ID Is Null \n" +
                        " Exec(@ExecStr) \n";
                sql += " Select @DelNotCount=IsNull(Count(*),0) From  Wygl_Charge_DummyMeter A Left Join Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In (" + idList + ") And B.ID Is Not Null \n" +
                        " Exec(@ExecStr) \n";
                // Deletes only the listed meters that have no degrees rows, so meters with
                // recorded readings stay.
                sql += " Set @ExecStr=' Delete From Wygl_Charge_DummyMeter Where ID IN (Select A.ID From Wygl_Charge_DummyMeter A Left Join  Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ('+@ID+') And B.ID Is Null) ' \n" +
                        " Exec(@ExecStr) \n";
                sql += " Set @ExecStr=' Delete From Wygl_Charge_DummyMeterReportType Where DummyMeterID IN (Select A.ID From Wygl_Charge_DummyMeter A Left Join  Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ('+@ID+') And B.ID Is Null) ' \n" +
                        " Exec(@ExecStr) \n";
                sql += " Select @DelCount,@DelNotCount \n";
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                // Returned as "deleted|blocked": for ids "1,2,3" where only meter 2 has a single
                // degrees row, the result is "2|1". Ids that match no meter are counted in neither
                // part.
                return dt.Rows[0][0].ToString() + "|" + dt.Rows[0][1].ToString();
            }
            catch
            {
                return "-12";
            }
        }

        /// <summary>
        /// 得到附件ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long GetFileID(long ID)
        {
            DataTable dt = new DataTable();
            // Returns the meter's FileID, or 0 when no row has that ID.
            DataSource.Query("select FileID from Wygl_Charge_DummyMeter where ID=" + ID, null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 判断按两个房间ID判断公摊表和表的计算方式是否一样
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="MeterHouseID"></param>
        /// <returns></returns>
        public int IsSamePrecinct(long HouseID, long MeterHouseID)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.AppendLine(" declare @PrecinctID bigint ");
            strSql.AppendLine(" declare @MeterPrecinctID bigint ");
            // A house with ResKind 1 uses its own ID; any other house uses what
            // dbo.Get_StrArrayStrOfIndex returns for its AncestorID split on '|' at index 3.
            strSql.AppendLine(" select @PrecinctID = case when ResKind=1 then ID else dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3) end from CRM_HouseInfo with (nolock) where ID=" + HouseID);
            strSql.AppendLine(" select @MeterPrecinctID = case when ResKind=1 then ID else dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3) end from CRM_HouseInfo with (nolock) where ID=" + MeterHouseID);
            // Missing houses and nulls compare as 0, so two unknown IDs give 1; the method returns
            // 1 for equal values, and 0 otherwise or when no row comes back.
            strSql.AppendLine(" if(ISNULL(@PrecinctID,0)=ISNULL(@MeterPrecinctID,0)) ");
            strSql.AppendLine("     select 1 ");
            strSql.AppendLine(" else ");
            strSql.AppendLine("     select 0 ");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
                return 0;
        }

        private static string ToIdList(string ids)
        {
            // A null input gives null.
            if (ids == null) return null;
            // Each comma-separated part is trimmed and must parse as a long, and is then written
            // back in canonical form, so "12, 7" becomes "12,7". An empty or non-numeric part, as
            // in "12,,7" or "abc", makes the whole result null, while "-3" passes.
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                long id;
                if (!long.TryParse(parts[i].Trim(), out id)) return null;
                parts[i] = id.ToString();
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// For a positive HouseID it returns a recursive CTE named cte: the anchor row is the house
        /// itself, and each pass adds houses whose ParentID is already in cte, so house 5 with
        /// children 6 and 7 and grandchild 9 gives {5,6,7,9}. For zero or less it returns an empty
        /// string, and callers add their cte join under the same test.
        /// </summary>
        private string GetHouseInfo(long HouseID)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            if (HouseID > 0)
            {
                // The leading semicolon ends the preceding Set statement, which SQL Server
                // requires before WITH; its default recursion limit of 100 applies to the depth of
                // the house tree.
                strSql.AppendLine(";with cte as(");
                strSql.AppendLine(" select ID,ParentID from CRM_HouseInfo  with (nolock) where ID = " + HouseID);
                strSql.AppendLine(" union all ");
                strSql.AppendLine(" select b.ID,b.ParentID from CRM_HouseInfo b with (nolock)  ");
                strSql.AppendLine(" inner join cte c on b.ParentID = c.ID ");
                strSql.AppendLine(" ) ");
            }
            return strSql.ToString();
        }
    }
}
