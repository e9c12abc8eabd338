/*
 * Reads and writes charge-standard rows. The constructor names the Wygl_Charge_ChargeStandard
 * table for the inherited business base. The findChargeItem overloads and findChargeItem2 build
 * one SELECT that joins each standard to its charge item, its house and parameter-value labels.
 * They differ in how they limit rows to houses and charge items the current user may see. Caller
 * text in strWhere is appended after a "Where 1=1" or a house filter, so it has to begin with
 * "and". add and update queue field values on the inherited Parameters list and finish with
 * submit, while delAll and IsChargeStandardUsed take comma-separated ID lists and check the house
 * and customer charge tables that refer to standards.
 */
using System;
using System.Data;
using System.Text;

using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// 数据表业务类
    /// </summary>
    public class ChargeStandard : BusinessBase
    {
        /// <summary>
        /// add, update and delete name no table themselves, so the table name passed to the base
        /// here is the only target given before their submit calls.
        /// </summary>
        public ChargeStandard(): base("Wygl_Charge_ChargeStandard")
        {

        }
        /// <summary>
        /// 查找
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable findChargeItem(string strWhere)
        {
            // Passing type 0 means the result also drops standards whose charge item has an IsWork
            // value other than '1'.
            return findChargeItem(strWhere,0);
        }

        /// <summary>
        /// Runs two queries against the database. The first decides whether the user's roles limit
        /// which charge items they see. The second collects the top-level houses above the
        /// operator's assigned houses and returns the standards attached to those houses. The user
        /// ID comes from SystemUsers.UserID and is used in both queries.
        /// </summary>
        public DataTable findChargeItem(string strWhere, int type)
        {
            string sql1 = "";
            string sql = "";
            // @count starts at 1. If any of the user's roles has rows in System_RoleChargeItem,
            // @count becomes the number of the user's roles with no such rows. Example: roles 3
            // and 5 both listed gives 0; only role 3 listed gives 1; neither listed leaves it at
            // 1.
            sql += " declare @count int \r\n";
            sql += "set @count=1\r\n";
            sql += "if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))\r\n";
            sql += "begin\r\n";
            sql += "select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )\r\n";
            sql += "end\t\r\n";
            sql += "select @count as NeedRoleCheck";
            ParameterList plTemp = new ParameterList();
            plTemp.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtTemp = new DataTable();
            DataSource.Query(sql, plTemp, dtTemp);
            // NeedRoleCheck is 0 only when every role of the user has charge-item grants. In that
            // case the final query is limited to items granted to any of those roles.
            if (PublicFuction.CNullToInt(dtTemp.Rows[0][0]) == 0)
            {
                // The user ID is spliced into the text because the main query is run with no
                // parameter list. The fragment is appended last, after strWhere and the IsWork
                // filter.
                sql1 = " and b.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            // The recursive CTE starts from the houses tied to this operator in CRM_OperatorHouse
            // and repeatedly joins each row's ParentID to its parent's ID. This walks up to rows
            // with ParentID=0, and DISTINCT stores each such root once in @TempHouse. The INNER
            // JOIN then keeps only standards whose HouseID is one of those roots. Example:
            // assigned house 42 has parent 7, and house 7 has ParentID 0, so @TempHouse = {7}. A
            // standard on 7 is returned, and one on 42 is not.
            sql = " DECLARE @TempHouse TABLE(NewHouseID BIGINT) \r\n"
                   + " ;WITH cte AS ( \r\n"
                   + " SELECT a.ID,a.ParentID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) \r\n"
                   + " INNER JOIN CRM_OperatorHouse b WITH(NOLOCK) ON a.ID=b.HouseID where b.OperatorCode=" + SystemUsers.UserID + " \r\n"
                   + " UNION ALL \r\n"
                   + " SELECT c.ID,c.ParentID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) \r\n"
                   + " INNER JOIN cte d ON c.ID=d.ParentID \r\n"
                   + " ) \r\n"
                   + " INSERT INTO @TempHouse(NewHouseID) \r\n"
                   + " SELECT DISTINCT ID FROM cte WHERE ParentID=0 \r\n"
                   + " Select A.*, sp.ParamValueName as ChargeItemTypeName,sp1.ParamValueName AS ChargeItemInTypeName, \r\n"
                   + " Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, \r\n"
                   + " Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, \r\n"
                   + " Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN,B.ChargeItemName,Y.HouseName,b.TaxRate \r\n"
                   + " From Wygl_Charge_ChargeStandard A  with (nolock) \r\n"
                   + " INNER JOIN @TempHouse c ON c.NewHouseID=a.HouseID \r\n"
                   + " Left Join Wygl_Charge_ChargeItem B with (nolock)  On A.ChargeItemID=B.ID \r\n"
                   + " Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID \r\n"
                   + " Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue \r\n"
                   + " Left Join System_ParamValue SP1 with (nolock)  On SP1.ParamTypeID=30350020 And B.ChargeItemInTypeID=SP1.ParamValue \r\n";
            // "Where 1=1" lets strWhere, the IsWork test and the role fragment each start with
            // "and" regardless of which of them are present.
            sql += " Where 1=1 \r\n";
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            // Only type 0 applies the IsWork test. A standard with no matching charge item has a
            // NULL IsWork, which isnull maps to '1', so it is kept.
            if (type == 0)
            {
                sql += " and isnull(b.IsWork,'1')='1'";
            }
            // Empty when the role check did not apply, so the query then has no charge-item
            // restriction.
            sql += sql1;
            sql += " Order By A.ChargeID ";
            DataTable objTable = new DataTable();
            DataSource.Query(sql, null, objTable);
            return objTable;
        }

        /// <summary>
        /// houseIDs is a comma-separated list of house IDs and must not be null, since its Equals
        /// is called directly; pass "" for no house filter. Visibility here depends on
        /// Session["UserID"], which must be present in the current web request.
        /// </summary>
        public DataTable findChargeItem(string strWhere, string houseIDs)
        {
            StringBuilder sqlPrecinct = new StringBuilder();
            if (!houseIDs.Equals(""))//如果选择了房产
            {
                // Builds each chosen house's path by dropping the first character of AncestorID
                // and appending the house's own ID. Example: AncestorID "|1|7|" with ID 42 gives
                // "1|7|42". Get_StrArrayStrOfIndex then picks one '|'-separated element of that
                // path. The distinct results are stored in the temp table #TempPrecinctID, which
                // later limits A.HouseID.
                sqlPrecinct.AppendLine(" select distinct dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) PrecinctID ");
                sqlPrecinct.AppendLine(" into #TempPrecinctID ");
                // The house IDs are read from column F1 of dbo.f_splitstr over the comma list,
                // after passing through CStrToSqlStr.
                sqlPrecinct.AppendLine(" from CRM_HouseInfo where ID in(select F1 from dbo.f_splitstr('" + PublicFuction.CStrToSqlStr(houseIDs) + "',',')) ");
                sqlPrecinct.AppendLine("");
            }
            string sql = " Select A.*,  sp.ParamValueName as ChargeItemTypeName, \n"
                       + " Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, \n"
                       + " Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, \n"
                       + " Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN, \n"
                       + " B.ChargeItemName,Y.HouseName  From Wygl_Charge_ChargeStandard A  with (nolock) \n"
                       + " Left Join Wygl_Charge_ChargeItem B  with (nolock) On A.ChargeItemID=B.ID \n"
                       + " Left Join CRM_HouseInfo Y with (nolock)  On A.HouseID=Y.ID \n"
                       + " Left Join System_ParamValue SP with (nolock)  On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue  \n";
            // Session user "1" sees every standard. Other users see standards whose house is one
            // of their operator houses, an ancestor of one, or a descendant of one. The two LIKE
            // tests on the '|'-delimited AncestorID paths cover both directions.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sql = sql + " Where  \n A.HouseID In ( \n\t Select Y.ID From CRM_HouseInfo Y  with (nolock) \n\t Left join crm_operatorhouse x   with (nolock) \n\t on x.AncestorID like '%|'+convert(varchar(20),Y.id)+'|%'   \n\t or Y.AncestorID + convert(varchar(20),Y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'  \n\t where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n ) \n";
            }
            else
            {
                sql += " Where 1=1 ";
            }

            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            if (!houseIDs.Equals(""))
            {
                // The temp-table build is placed before the SELECT so #TempPrecinctID exists
                // earlier in the same batch. The house test goes after strWhere, so it joins the
                // other conditions with "and".
                sql = sqlPrecinct.ToString() + sql + " \n and a.HouseID in(select PrecinctID from #TempPrecinctID) \n";
            }
            sql += " Order By A.ChargeID \n";
            if (!houseIDs.Equals(""))
            {
                // Dropping the temp table at the end of the same batch means a repeated call can
                // create it again.
                sql += " drop table #TempPrecinctID ";
            }
            DataTable objTable = new DataTable();
            DataSource.Query(sql , null, objTable);
            return objTable;
        }

        /// <summary>
        /// Same columns as the house-filtered overload, but with no user, house, role or IsWork
        /// restriction; only strWhere narrows the rows.
        /// </summary>
        public DataTable findChargeItem2(string strWhere)
        {
            string sql = " Select A.*, sp.ParamValueName as ChargeItemTypeName, \n"
                      + " Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, \n"
                      + " Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, \n"
                      + " Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN, \n"
                      + " B.ChargeItemName,Y.HouseName  From Wygl_Charge_ChargeStandard A  with (nolock) \n"
                      + " Left Join Wygl_Charge_ChargeItem B  with (nolock) On A.ChargeItemID=B.ID \n"
                      + " Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID \n"
                      + " Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue  \n";
            sql += " Where 1=1 ";
            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }
            sql += " Order By A.ChargeID ";
            DataTable objTable = new DataTable();
            DataSource.Query(sql, null, objTable);
            return objTable;
        }
        /// <summary>
        /// 项目ID不能重复
        /// </summary>
        /// <param name="ChargeItem"></param>
        /// <param name="OldChargeItem"></param>
        /// <returns></returns>
        public bool testChargeItem(string ChargeItem, string OldChargeItem)
        {
            // Returns true when the code is already used in Wygl_Charge_ChargeItem. Any exception
            // also returns true, so callers treat a failed check as a duplicate.
            try
            {
                string strSql = " Select Count(*) From Wygl_Charge_ChargeItem  with (nolock) ";
                // With ChargeItem null or empty, no WHERE is added and the count covers every row,
                // so any existing charge item yields true.
                if (ChargeItem != null && !ChargeItem.Equals(""))
                {
                    strSql = strSql + " Where ChargeItem In ('" + PublicFuction.CStrToSqlStr(ChargeItem) + "') ";
                }
                if (OldChargeItem != null && !OldChargeItem.Equals(""))
                {
                    // Excluding the old value lets an edit keep its own code. Example: saving
                    // 'A01' with OldChargeItem 'A01' counts 0 rows, so the method returns false.
                    strSql = strSql + " And ChargeItem Not In ('" + PublicFuction.CStrToSqlStr(OldChargeItem) + "') ";
                }
                DataTable dtbTemp = new DataTable();
                DataSource.Query(strSql, null, dtbTemp);
                // Count(*) always returns one row, so Rows[0] exists whenever the query succeeds.
                if (PublicFuction.CNullToInt(dtbTemp.Rows[0][0]) > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public int add(string ChargeID, string ChargeName, string HouseID, string ChargeItemID, string BillType, string Price, string Expressions
            , string IsFixInterval, string PeriodCount, string AllMonth, string IsByStart, string MonthOffset, string IsLastDay, string DayOfMonth, string IsDelay, string Rate, string IsDelayDays, string DerateMonthDay
            , string IsExecuting, string ExecuteDate, string CancelDate, string CancelReason, string Remark, string DisCountPercent1, string DisCountPercent2, string DisCountPercent3, string DisCountPercent4, string DisCountPercent5
            , string CycBase, int RoundType, string AccountBook, string IsMonthOrPeriod, string IsNaturalMonthCalc, string DisCountPercent6, string SaveForVirtual, string RoomStatusForVirtual, string RoomStatusChangeTypeForVirtual, string PriceUnit
            , string DisCountPercent7, string DisCountPercent8, string IsSingleMonth, int ChargeRoundType, int Mantissa, long OldChargeID, string Proportion, string Fixed)
        {
            // Every value is queued on the inherited Parameters list under its @ name before
            // submit runs. Null or empty inputs get defaults: "0" for most flags and numbers, and
            // null for PeriodCount, AllMonth, Rate, CancelDate and CancelReason.
            Parameters.addParameter("@ChargeID", ChargeID);
            Parameters.addParameter("@ChargeName", ChargeName);
            Parameters.addParameter("@HouseID", HouseID);
            Parameters.addParameter("@ChargeItemID", ChargeItemID);
            Parameters.addParameter("@BillType", BillType);
            // OldChargeID is a long and is always sent as its decimal text, with no empty check.
            Parameters.addParameter("@OldChargeID", OldChargeID.ToString());
            if (Price != null && !Price.Equals(""))
            {
                Parameters.addParameter("@Price", Price);
            }
            else
            {
                Parameters.addParameter("@Price", "0");
            }
            // Only null is replaced here; an empty Expressions string is passed through unchanged.
            if (Expressions != null)
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", "");
            }
            // Only the exact text "1" counts as set; any other value, such as "true", is sent as
            // "0".
            if (IsFixInterval != null && IsFixInterval.Equals("1"))
            {
                Parameters.addParameter("@IsFixInterval", "1");
            }
            else
            {
                Parameters.addParameter("@IsFixInterval", "0");
            }
            if (PeriodCount != null && !PeriodCount.Equals(""))
            {
                Parameters.addParameter("@PeriodCount", PeriodCount);
            }
            else
            {
                Parameters.addParameter("@PeriodCount", null);
            }
            if (AllMonth != null && !AllMonth.Equals(""))
            {
                Parameters.addParameter("@AllMonth", AllMonth);
            }
            else
            {
                Parameters.addParameter("@AllMonth", null);
            }
            if (IsByStart != null && !IsByStart.Equals(""))
            {
                Parameters.addParameter("@IsByStart", IsByStart);
            }
            else
            {
                Parameters.addParameter("@IsByStart", "0");
            }
            if (MonthOffset != null && !MonthOffset.Equals(""))
            {
                Parameters.addParameter("@MonthOffset", MonthOffset);
            }
            else {
                Parameters.addParameter("@MonthOffset", "0");
            }
            if (IsLastDay != null && !IsLastDay.Equals(""))
            {
                Parameters.addParameter("@IsLastDay", IsLastDay);
            }
            else {
                Parameters.addParameter("@IsLastDay", "0");
            }
            if (DayOfMonth != null && !DayOfMonth.Equals(""))
            {
                Parameters.addParameter("@DayOfMonth", DayOfMonth);
            }
            else {
                Parameters.addParameter("@DayOfMonth", "0");
            }
            if (IsDelay != null && !IsDelay.Equals(""))
            {
                Parameters.addParameter("@IsDelay", IsDelay);
            }
            else {
                Parameters.addParameter("@IsDelay", "0");
            }
            if (Rate != null && !Rate.Equals(""))
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else {
                Parameters.addParameter("@Rate", null);
            }
            if (IsDelayDays != null && !IsDelayDays.Equals(""))
            {
                Parameters.addParameter("@IsDelayDays", IsDelayDays);
            }
            else {
                Parameters.addParameter("@IsDelayDays", "0");
            }
            if (DerateMonthDay != null && !DerateMonthDay.Equals(""))
            {
                Parameters.addParameter("@DerateMonthDay", DerateMonthDay);
            }
            else {
                Parameters.addParameter("@DerateMonthDay", "0");
            }
            if (IsExecuting != null && !IsExecuting.Equals(""))
            {
                Parameters.addParameter("@IsExecuting", IsExecuting);
            }
            else {
                Parameters.addParameter("@IsExecuting", "0");
            }
            // Unlike CancelDate, an empty ExecuteDate queues no @ExecuteDate parameter at all, so
            // submit runs without that value.
            if (ExecuteDate != null && !ExecuteDate.Equals(""))
            {
                Parameters.addParameter("@ExecuteDate", ExecuteDate);
            }
            if (CancelDate != null && !CancelDate.Equals(""))
            {
                Parameters.addParameter("@CancelDate", CancelDate);
            }
            else
            {
                Parameters.addParameter("@CancelDate", null);
            }
            if (CancelReason != null && !CancelReason.Equals(""))
            {
                Parameters.addParameter("@CancelReason", CancelReason);
            }
            else
            {
                Parameters.addParameter("@CancelReason", null);
            }
            // A null Remark is left out, while an empty string is still sent.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            // From here on, values are queued exactly as given, including null or empty strings,
            // with no defaults.
            Parameters.addParameter("@AccountBook", AccountBook);
            Parameters.addParameter("@DisCountPercentExpression1", DisCountPercent1);
            Parameters.addParameter("@DisCountPercentExpression2", DisCountPercent2);
            Parameters.addParameter("@DisCountPercentExpression3", DisCountPercent3);
            Parameters.addParameter("@DisCountPercentExpression4", DisCountPercent4);
            Parameters.addParameter("@DisCountPercentExpression5", DisCountPercent5);
            Parameters.addParameter("@CycBase", CycBase);
            // RoundType is sent as text, while ChargeRoundType and Mantissa are queued as typed
            // Int parameters.
            Parameters.addParameter("@RoundType", RoundType.ToString());
            Parameters.addParameter("@IsMonthOrPeriod", IsMonthOrPeriod);
            Parameters.addParameter("@IsNaturalMonthCalc", IsNaturalMonthCalc);
            Parameters.addParameter("@ChargeRoundType", SqlDbType.Int, 0, ChargeRoundType);
            Parameters.addParameter("@Mantissa", SqlDbType.Int, 0, Mantissa);
            Parameters.addParameter("@DisCountPercentExpression6", DisCountPercent6);
            Parameters.addParameter("@SaveForVirtual", SaveForVirtual);
            Parameters.addParameter("@RoomStatusForVirtual", RoomStatusForVirtual);
            Parameters.addParameter("@RoomStatusChangeTypeForVirtual", RoomStatusChangeTypeForVirtual);
            Parameters.addParameter("@PriceUnit", PriceUnit);
            Parameters.addParameter("@DisCountPercentExpression7", DisCountPercent7);
            Parameters.addParameter("@DisCountPercentExpression8", DisCountPercent8);
            Parameters.addParameter("@IsSingleMonth", IsSingleMonth);
            // Proportion and Fixed go through CNullToDec before conversion back to text, so the
            // database receives a decimal string.
            Parameters.addParameter("@Proportion", PublicFuction.CNullToDec(Proportion).ToString());
            Parameters.addParameter("@Fixed", PublicFuction.CNullToDec(Fixed).ToString());
            // Writes a new row with logging enabled and returns submit's integer result.
            return submit(OperatorType.Add, LoggerType.WithLogger);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public int update(string ChargeID, string ChargeName, string HouseID, string ChargeItemID, string BillType, string Price, string Expressions
            , string IsFixInterval, string PeriodCount, string AllMonth, string IsByStart, string MonthOffset, string IsLastDay, string DayOfMonth, string IsDelay, string Rate, string IsDelayDays, string DerateMonthDay
            , string IsExecuting, string ExecuteDate, string CancelDate, string CancelReason, string Remark, string ID, string DisCountPercent1, string DisCountPercent2, string DisCountPercent3, string DisCountPercent4, string DisCountPercent5
            , string CycBase, int RoundType, string AccountBook, string IsMonthOrPeriod, string IsNaturalMonthCalc, string DisCountPercent6, string SaveForVirtual, string RoomStatusForVirtual, string RoomStatusChangeTypeForVirtual, string PriceUnit
            , string DisCountPercent7, string DisCountPercent8, string IsSingleMonth, int ChargeRoundType, int Mantissa, long OldChargeID, string Proportion, string Fixed)
        {
            // Queues the same parameters with the same defaults as add. The only addition is the
            // ID condition that picks the row to change.
            Parameters.addParameter("@ChargeID", ChargeID);
            Parameters.addParameter("@ChargeName", ChargeName);
            Parameters.addParameter("@HouseID", HouseID);
            Parameters.addParameter("@ChargeItemID", ChargeItemID);
            Parameters.addParameter("@BillType", BillType);
            Parameters.addParameter("@OldChargeID", OldChargeID.ToString());
            if (Price != null && !Price.Equals(""))
            {
                Parameters.addParameter("@Price", Price);
            }
            else
            {
                Parameters.addParameter("@Price", "0");
            }
            if (Expressions != null)
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", "");
            }
            if (IsFixInterval != null && IsFixInterval.Equals("1"))
            {
                Parameters.addParameter("@IsFixInterval", "1");
            }
            else
            {
                Parameters.addParameter("@IsFixInterval", "0");
            }
            if (PeriodCount != null && !PeriodCount.Equals(""))
            {
                Parameters.addParameter("@PeriodCount", PeriodCount);
            }
            else
            {
                Parameters.addParameter("@PeriodCount", null);
            }
            if (AllMonth != null && !AllMonth.Equals(""))
            {
                Parameters.addParameter("@AllMonth", AllMonth);
            }
            else
            {
                Parameters.addParameter("@AllMonth", null);
            }
            if (IsByStart != null && !IsByStart.Equals(""))
            {
                Parameters.addParameter("@IsByStart", IsByStart);
            }
            else
            {
                Parameters.addParameter("@IsByStart", "0");
            }
            if (MonthOffset != null && !MonthOffset.Equals(""))
            {
                Parameters.addParameter("@MonthOffset", MonthOffset);
            }
            else
            {
                Parameters.addParameter("@MonthOffset", "0");
            }
            if (IsLastDay != null && !IsLastDay.Equals(""))
            {
                Parameters.addParameter("@IsLastDay", IsLastDay);
            }
            else
            {
                Parameters.addParameter("@IsLastDay", "0");
            }
            if (DayOfMonth != null && !DayOfMonth.Equals(""))
            {
                Parameters.addParameter("@DayOfMonth", DayOfMonth);
            }
            else
            {
                Parameters.addParameter("@DayOfMonth", "0");
            }
            if (IsDelay != null && !IsDelay.Equals(""))
            {
                Parameters.addParameter("@IsDelay", IsDelay);
            }
            else
            {
                Parameters.addParameter("@IsDelay", "0");
            }
            if (Rate != null && !Rate.Equals(""))
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                Parameters.addParameter("@Rate", null);
            }
            if (IsDelayDays != null && !IsDelayDays.Equals(""))
            {
                Parameters.addParameter("@IsDelayDays", IsDelayDays);
            }
            else
            {
                Parameters.addParameter("@IsDelayDays", "0");
            }
            if (DerateMonthDay != null && !DerateMonthDay.Equals(""))
            {
                Parameters.addParameter("@DerateMonthDay", DerateMonthDay);
            }
            else
            {
                Parameters.addParameter("@DerateMonthDay", "0");
            }
            if (IsExecuting != null && !IsExecuting.Equals(""))
            {
                Parameters.addParameter("@IsExecuting", IsExecuting);
            }
            else
            {
                Parameters.addParameter("@IsExecuting", "0");
            }
            if (ExecuteDate != null && !ExecuteDate.Equals(""))
            {
                Parameters.addParameter("@ExecuteDate", ExecuteDate);
            }
            if (CancelDate != null && !CancelDate.Equals(""))
            {
                Parameters.addParameter("@CancelDate", CancelDate);
            }
            else
            {
                Parameters.addParameter("@CancelDate", null);
            }
            if (CancelReason != null && !CancelReason.Equals(""))
            {
                Parameters.addParameter("@CancelReason", CancelReason);
            }
            else
            {
                Parameters.addParameter("@CancelReason", null);
            }
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@AccountBook", AccountBook);
            Parameters.addParameter("@DisCountPercentExpression1", DisCountPercent1);
            Parameters.addParameter("@DisCountPercentExpression2", DisCountPercent2);
            Parameters.addParameter("@DisCountPercentExpression3", DisCountPercent3);
            Parameters.addParameter("@DisCountPercentExpression4", DisCountPercent4);
            Parameters.addParameter("@DisCountPercentExpression5", DisCountPercent5);
            Parameters.addParameter("@CycBase", CycBase);
            Parameters.addParameter("@RoundType", RoundType.ToString());
            Parameters.addParameter("@IsMonthOrPeriod", IsMonthOrPeriod);
            Parameters.addParameter("@IsNaturalMonthCalc", IsNaturalMonthCalc);
            Parameters.addParameter("@ChargeRoundType", SqlDbType.Int, 0, ChargeRoundType);
            Parameters.addParameter("@Mantissa", SqlDbType.Int, 0, Mantissa);
            Parameters.addParameter("@DisCountPercentExpression6", DisCountPercent6);
            Parameters.addParameter("@SaveForVirtual", SaveForVirtual);
            Parameters.addParameter("@RoomStatusForVirtual", RoomStatusForVirtual);
            Parameters.addParameter("@RoomStatusChangeTypeForVirtual", RoomStatusChangeTypeForVirtual);
            Parameters.addParameter("@PriceUnit", PriceUnit);
            Parameters.addParameter("@DisCountPercentExpression7", DisCountPercent7);
            Parameters.addParameter("@DisCountPercentExpression8", DisCountPercent8);
            Parameters.addParameter("@IsSingleMonth", IsSingleMonth);
            Parameters.addParameter("@Proportion", PublicFuction.CNullToDec(Proportion).ToString());
            Parameters.addParameter("@Fixed", PublicFuction.CNullToDec(Fixed).ToString());
            // The condition limits the update to the row whose ID matches; ID passes through
            // CStrToSqlStr before being quoted.
            Parameters.addConditions("AND",
                "ID='" + PublicFuction.CStrToSqlStr(ID) + "'");
            // Uses the same logging mode as add.
            return submit(OperatorType.Update, LoggerType.WithLogger);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public int delete(string ID)
        {
            // Removes one row by ID without checking whether house or customer charge tables still
            // refer to it; delAll and IsChargeStandardUsed make that check.
            Parameters.addConditions("AND",
                "ID='" + PublicFuction.CStrToSqlStr(ID) + "'");
            return submit(OperatorType.Delete);
        }
        /// <summary>
        /// 统一收费标准设定删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int delAll(string ID)
        {
            // Deletes only the listed IDs that are not referenced by
            // Wygl_Charge_HouseChargeStandard or Wygl_Charge_CustomerChargeDetail; referenced ones
            // are kept without error. Example: "1,2,3" where 2 is used by a house deletes only 1
            // and 3.
            string strSql = " Delete Wygl_Charge_ChargeStandard Where ID In (select F1 from dbo.f_splitstr(@ID,',')) \n"
                          + " And ID NOT IN ( Select ChargeID From Wygl_Charge_HouseChargeStandard Where ChargeID IN (select F1 from dbo.f_splitstr(@ID,',')) ) \n"
                          + " And ID NOT IN ( Select ChargeID From Wygl_Charge_CustomerChargeDetail Where ChargeID IN (select F1 from dbo.f_splitstr(@ID,',')) ) \n ";
            ParameterList plTemp = new ParameterList();
            // The parameter size is the larger of 1000 and the list length, so long lists are sent
            // whole. A null ID gives size 1000.
            plTemp.addParameter("@ID", System.Data.SqlDbType.VarChar, Math.Max(1000, ID == null ? 0 : ID.Length), ID);
            // Returns the Code field of the Execute result rather than a row count.
            return DataSource.Execute(strSql, plTemp).Code;
        }
        /// <summary>
        /// 收费标准是否被使用
        /// </summary>
        /// <param name="ID">以逗号分割的ID。" 1,2,3 "</param>
        /// <returns>返回被使用的对象名称。 " aa,bb,cc,cc "</returns>
        public string IsChargeStandardUsed(string ID)
        {
            
            // Stays empty when none of the listed standards are referenced, so callers can test
            // for an empty string.
            string strTemp = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            // One row comes back per referenced standard, even when both the house and customer
            // tables point to it, because the SELECT reads the standard table with an OR test.
            sbSql.Append("SELECT ChargeName FROM Wygl_Charge_ChargeStandard  with (nolock) \r\n");
            sbSql.Append("WHERE ID IN ( Select ChargeID From Wygl_Charge_HouseChargeStandard  with (nolock) Where ChargeID IN (select F1 from dbo.f_splitstr(@ID,',')))\r\n");
            sbSql.Append("OR ID IN(( Select ChargeID From Wygl_Charge_CustomerChargeDetail  with (nolock) Where ChargeID IN (select F1 from dbo.f_splitstr(@ID,','))))\r\n");
            ParameterList plTemp = new ParameterList();
            plTemp.addParameter("@ID", System.Data.SqlDbType.VarChar, 8000, ID);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), plTemp, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The doubled backslashes put the literal characters \r\n into the text rather
                // than line breaks. Example: names aa and bb give the header, then
                // [aa]\r\n[bb]\r\n, then the closing sentence.
                strTemp += "收费标准\\r\\n";
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    strTemp += "[" + dt.Rows[j][0].ToString() + "]\\r\\n";
                }
                strTemp += "已被使用，不能被删除！";
            }

            return strTemp;
        }
        /// <summary>
        /// 取得ID,Name组合表
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetIDName(string condition)
        {
            // condition is appended after "where 1=1", so it must begin with "and"; null adds
            // nothing. Rows are ordered by ChargeItemID, not by name.
            string sql = "select a.ID,a.ChargeName  from Wygl_Charge_ChargeStandard a  with (nolock) where 1=1 "
                         + condition
                         + " order by A.ChargeItemID";
            DataTable objTable = new DataTable();
            DataSource.Query(sql, null, objTable);
            return objTable;
        }
    }

}
