/*
 * Reads and writes a per-house tree of meters (ParentID, AncestorID, LayerID, OrderID) through
 * BelleRia.DataSource, using inline SQL for lookups, checks and deletes and stored procedures for
 * paging, saving and history. GetWarningInfo, SearchMeterDetail and Warn share one deviation rule:
 * a meter's consumption is (end reading − start reading) × TransformerRatio, and the share of it
 * not covered by its direct children's consumption becomes a percentage. Warn compares that
 * percentage with each meter's DeviationRange and, when it is exceeded, inserts warning rows and
 * messages. Every existence check reports true when its query throws, so a failure blocks the
 * caller. Delete removes a node and its subtree by matching the node's ID inside AncestorID.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// Each instance is stateless apart from what the base class holds; every method builds its own
    /// SQL, parameters and result table per call.
    /// </summary>
    public class MeterExpand : BelleRia.BusinessBase
    {
        /// <summary>
        /// Passes the table name Wygl_Charge_HouseMeterExpand to the base constructor; nothing else
        /// is initialised here.
        /// </summary>
        public MeterExpand()
            : base("Wygl_Charge_HouseMeterExpand")
        {

        }

        // <summary>
        ///获取子系统分类
        /// </summary>
        public DataTable GetClassification()
        {
            DataTable outData = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // Returns every System_ParamValue row of one fixed ParamTypeID, ordered by OrderID;
            // the query takes no parameters.
            sqlStr.AppendLine("select a.* from System_ParamValue a with(nolock) where a.ParamTypeID=30452290  order by a.OrderID");
            BelleRia.DataSource.Query(sqlStr.ToString(), null, outData);
            return outData;
        }

        /// <summary>
        ///获取子系统详细分类
        /// </summary>
        /// <param name="ClassificationID">分类ID</param>
        public DataTable GetCategory(Int64 ClassificationID)
        {
            DataTable outData = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // A ClassificationID of 0 means no filter, so the result is the same list
            // GetClassification returns.
            if (ClassificationID == 0)
            {
                sqlStr.AppendLine("select a.* from System_ParamValue a with(nolock) where a.ParamTypeID=30452290  order by a.OrderID ");
            }
            else
            {
                // The ID is matched against the ParamValue column, not against a row ID, so
                // callers must pass the stored value of the chosen classification.
                sqlStr.AppendLine("select a.* from System_ParamValue a with(nolock) where a.ParamTypeID=30452290 AND ParamValue=@ID order by a.OrderID ");
            }
            // @ID is bound in both branches; in the 0 branch the SQL never refers to it, so the
            // extra parameter is harmless.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ClassificationID);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, outData);
            return outData;
        }

        /// <summary>
        ///月度偏差预警
        /// </summary>
        /// <param name="ID">ID</param>
        public DataTable GetWarningInfo(Int64 ID, string LastMonthDayStart, string LastMonthDayEnd)
        {
            DataTable outData = new DataTable();
            // Returns null, not an empty table, when the ID is 0 or either date is missing, so
            // callers must test for null before reading rows.
            if (ID == 0 || string.IsNullOrEmpty(LastMonthDayStart) || string.IsNullOrEmpty(LastMonthDayEnd))
                return null;

            StringBuilder sqlStr = new StringBuilder();
            // Readings are matched by converting CurrentReadDate with style 23 (yyyy-mm-dd) and
            // comparing text, so both date strings must use that exact format; a missing reading
            // counts as 0. A0 sums consumption of direct children (ParentID = A.ID) within the
            // same house. LastMonthChain is 0 when own plus children is 0, 100 when own is 0
            // (avoiding a division by zero), else (own − children) × 100 / own. Example: readings
            // 1000 and 1250 with ratio 2 give own 500; children totalling 450 give (500 − 450) ×
            // 100 / 500 = 10.00. Only layer 1 or 2 meters produce a row.
            sqlStr.AppendLine(@" declare @HouseID bigint
                             select @HouseID=HouseID from Wygl_Charge_HouseMeterExpand WITH(NOLOCK) where ID=@ID
                             create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),CurrentElectricQuantity decimal(18,2),ChildElectricQuantity decimal(18,2),LastMonthChain decimal(18,2))
                             insert into #HouseMeterDegree
                             select A.ID,A.MeterCode,convert(decimal(18,2),(isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) as CurrentElectricQuantity,convert(decimal(18,2),isnull(A0.ChildElectricQuantity,0)) as ChildElectricQuantity,
                             convert(decimal(18,2),case when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio + isnull(A0.ChildElectricQuantity,0))=0 then 0.00
                             when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio)=0 then 100.00
                             else ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio - isnull(A0.ChildElectricQuantity,0)) * 100 / ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) end) as LastMonthChain
                             from Wygl_Charge_HouseMeterExpand A WITH(NOLOCK)
                             left join
                             (
                             select t.ParentID,sum((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * T.TransformerRatio) as ChildElectricQuantity
                             from Wygl_Charge_HouseMeterExpand T WITH(NOLOCK)
                             left join Wygl_Charge_HouseMeterExpandDegrees C0 WITH(NOLOCK) on T.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_Charge_HouseMeterExpandDegrees C1 WITH(NOLOCK) on T.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where T.HouseID=@HouseID and T.ParentID<>0 group by T.ParentID
                             )A0 on A0.ParentID=A.ID
                             left join Wygl_Charge_HouseMeterExpandDegrees C0 WITH(NOLOCK) on A.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_Charge_HouseMeterExpandDegrees C1 WITH(NOLOCK) on A.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where A.ID=@ID and A.LayerID IN(1,2)
                             select B.HouseID,C.HouseName,@LastMonthDayStart+'至'+@LastMonthDayEnd as MonthRange,B.MeterCode,B.MeterName,B.TransformerRatio,B.DeviationRange,A.CurrentElectricQuantity,A.ChildElectricQuantity,A.LastMonthChain
                             from #HouseMeterDegree A inner join Wygl_Charge_HouseMeterExpand B WITH(NOLOCK) on A.ID = B.ID left join Crm_HouseInfo C WITH(NOLOCK) on B.HouseID=C.ID");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // Both dates travel as varchar(20) and are also concatenated around '至' to build the
            // MonthRange column.
            parameters.addParameter("@LastMonthDayStart", SqlDbType.VarChar, 20, LastMonthDayStart);
            parameters.addParameter("@LastMonthDayEnd", SqlDbType.VarChar, 20, LastMonthDayEnd);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, outData);
            return outData;
        }

        // <summary>
        ///查询
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总记录数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string houseid, string meterCode, string orderby, out int totalCount)
        {
            // The procedure receives paging values, house, meter code, free-text condition and
            // ordering, plus the current user's ID, and all filtering happens inside it.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // houseid is a string bound to a BigInt parameter, so it must hold a number.
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, houseid);
            parameters.addParameter("@MeterCode", SqlDbType.VarChar, 100, meterCode);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet outData = new DataSet();
            BelleRia.Base.ReturnCode retCode = BelleRia.DataSource.RunProc("Equip_HouseMeter_GetByQuery", parameters, outData);
            // The procedure is expected to return two tables: rows for the page first, then a
            // one-cell table with the total; indexing throws if the second table or its row is
            // missing, and CNullToInt turns a null count into a number.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(outData.Tables[1].Rows[0][0]);
            // Only the page rows are returned; the total leaves through the out parameter.
            return outData.Tables[0];
        }

        // <summary>
        ///读数历史查询
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">总记录数</param>
        public DataTable GetHistoryByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same two-table contract as GetByQuery, but without house and meter code parameters;
            // any narrowing must come through condition.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet outData = new DataSet();
            BelleRia.Base.ReturnCode retCode = BelleRia.DataSource.RunProc("Equip_MeterExpand_GetHistoryByQuery", parameters, outData);
            // The total count is read from the second result table, first row and column.
            totalCount = BelleRia.Base.PublicFuction.CNullToInt(outData.Tables[1].Rows[0][0]);
            return outData.Tables[0];
        }

        // <summary>
        ///查询仪表读数
        /// </summary>
        /// <param name="condition">条件</param>
        public DataTable SearchMeterDetail(string condition)
        {
            DataTable dt = new DataTable();
            // Computes a per-reading DayChain: each reading is paired with the same meter's
            // reading from the previous calendar day (matched as yyyy-mm-dd text), and B0 sums the
            // children's daily consumption per parent and date. The percentage follows the same
            // three cases as GetWarningInfo. condition is spliced after "where 1=1" in both
            // statements, so it must begin with " and" and may only use aliases A and B, which
            // exist in both. Only layer 1 or 2 meters get a DayChain; other readings still appear
            // in the final select with a null DayChain because of the left join.
            string strSql = @" create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),DayChain decimal(18,2))
                           insert into #HouseMeterDegree
                           select A.ID,A.MeterCode,
                           convert(decimal(18,2),
                           case 
                           when ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio+isnull(B0.ChildElectricQuantity,0))=0 then 0.00
                           when ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio)=0 then 100.00
                           else ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio - isnull(B0.ChildElectricQuantity,0)) * 100 / ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio) 
                           end) as DayChain
                           from Wygl_Charge_HouseMeterExpandDegrees A with(nolock)
                           inner join Wygl_Charge_HouseMeterExpand B with(nolock) on B.MeterCode=A.MeterCode
                           left join
                           (
                           select B.ParentID,convert(varchar(100),A.CurrentReadDate,23) as CurrentReadDate,
                           sum((isnull(A.CurrentReadDegree,0)-isnull(A0.CurrentReadDegree,0)) * B.TransformerRatio) as ChildElectricQuantity
                           from Wygl_Charge_HouseMeterExpandDegrees A with(nolock)
                           inner join Wygl_Charge_HouseMeterExpand B with(nolock) on A.MeterCode=B.MeterCode
                           left join Wygl_Charge_HouseMeterExpandDegrees A0 with(nolock) on A.MeterCode=A0.MeterCode and convert(varchar(100),dateadd(day,-1,A.CurrentReadDate),23)=convert(varchar(100),A0.CurrentReadDate,23)
                           where B.ParentID<>0 
                           group by B.ParentID,convert(varchar(100),A.CurrentReadDate,23)
                           )B0 on B0.ParentID=B.ID AND B0.CurrentReadDate=convert(varchar(100),A.CurrentReadDate,23)
                           left join Wygl_Charge_HouseMeterExpandDegrees C with(nolock) on A.MeterCode=C.MeterCode and convert(varchar(100),dateadd(day,-1,A.CurrentReadDate),23)=convert(varchar(100),C.CurrentReadDate,23)
                           where 1=1 " + condition + @" and B.LayerID IN(1,2)

                           select A.*,B.MeterName,B.DeviationRange,C.DayChain
                           from Wygl_Charge_HouseMeterExpandDegrees A with(nolock)
                           inner join Wygl_Charge_HouseMeterExpand B with(nolock) on B.MeterCode=A.MeterCode
                           left join #HouseMeterDegree C on A.ID=C.ID
                           where 1=1 " + condition + @" 
                           order by A.CurrentReadDate desc";
            // Rows come back newest reading first, with meter name and DeviationRange added from
            // the meter table.
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///查询仪表预警记录
        /// </summary>
        /// <param name="condition">条件</param>
        public DataTable SearchMeterWarnDetail(string condition)
        {
            DataTable dt = new DataTable();
            // DealingPeople is stored as text, so the user ID is converted to varchar(20) before
            // joining; CreateUserID joins directly. condition must begin with " and", and rows are
            // ordered by WarningDate, newest first.
            string strSql = @" select A.*,B.UserName as DealingUser,C.UserName as CreateUser from Wygl_Charge_HouseMeterExpandWarning A with(nolock) left join System_Users B with(nolock) on A.DealingPeople=Convert(varchar(20),B.UserID) left join System_Users C with(nolock) on A.CreateUserID=C.UserID where 1=1 " + condition + " order by A.WarningDate desc";
            BelleRia.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        // <summary>
        ///检查在其它处是否存在相同编号标签
        /// </summary>
        /// <param name="MeterCode"></param>
        public bool IsExistsMeterCode(string MeterCode, string ID)
        {
            try
            {
                ParameterList parameters = new ParameterList();
                // Counts rows and reports true when any match; the two optional filters below are
                // appended only when their argument is non-empty.
                string strSql = " Select Count(ID) From Wygl_Charge_HouseMeterExpand WITH(NOLOCK) Where 1=1";
                // When MeterCode is null or empty no code filter is added, so the count covers all
                // rows except the excluded IDs and the result is true whenever any such row
                // exists.
                if (MeterCode != null && !MeterCode.Equals(""))
                {
                    // The trimmed code is inlined inside one quoted literal after passing through
                    // CStrToSqlStr, so the whole string is one value in the IN list.
                    strSql = strSql + " And MeterCode In ('" + BelleRia.Base.PublicFuction.CStrToSqlStr(MeterCode.Trim()) + "') ";
                }
                if (ID != null && !ID.Equals(""))
                {
                    // ID may be a comma-separated list split by f_splitstr; those rows are
                    // excluded so a record being edited does not count as its own duplicate.
                    // Example: MeterCode "M01" and ID "5" returns true only if some row other than
                    // 5 has code M01.
                    strSql = strSql + " And ID Not In (Select F1 From dbo.f_splitstr(@ID,',')) ";
                    parameters.addParameter("@ID", SqlDbType.VarChar, 4000, ID.Trim());
                }
                DataTable dataTable = new DataTable();
                BelleRia.DataSource.Query(strSql, parameters, dataTable);
                int intRet = BelleRia.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
                if (intRet > 0)
                {
                    //已存在
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception is reported as "exists", which makes the caller treat the code as
                // taken rather than let a save through.
                return true;
            }
        }

        // <summary>
        ///检查在其它处是否存在相同编号标签
        /// </summary>
        /// <param name="MeterCode"></param>
        public bool IsExistsMeterCode(string MeterCode)
        {
            try
            {
                // Exact match with no exclusion, so unlike the overload above the record being
                // edited counts itself and an unchanged code reports true.
                string strSql = " Select Count(ID) From Wygl_Charge_HouseMeterExpand WITH(NOLOCK) Where MeterCode=@MeterCode";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@MeterCode", SqlDbType.VarChar, 100, MeterCode);
                DataTable dataTable = new DataTable();
                BelleRia.DataSource.Query(strSql, parameters, dataTable);
                int intRet = BelleRia.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
                if (intRet > 0)
                {
                    //已存在
                    return true;
                }
                return false;
            }
            catch
            {
                // A failing query is reported as "exists", the same as a real duplicate.
                return true;
            }
        }

        // <summary>
        ///检查临时关联中，有没有已经被使用的仪表
        /// </summary>
        /// <param name="ID"></param>
        public bool IsExistsMeter(Int64 ID)
        {
            try
            {
                // The ID is concatenated as a number; the method returns true when a meter row
                // with this ID exists.
                string strSql = " Select Count(ID) From Wygl_Charge_HouseMeterExpand WITH(NOLOCK) Where ID=" + ID.ToString();
                DataTable dataTable = new DataTable();
                BelleRia.DataSource.Query(strSql, null, dataTable);
                int intRet = BelleRia.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
                if (intRet > 0)
                {
                    //已存在
                    return true;
                }
                return false;
            }
            catch
            {
                // A query failure also yields true.
                return true;
            }
        }

        // <summary>
        ///检查关联的用电设备是否已经被使用
        /// </summary>
        /// <param name="SpareMeters"></param>
        public bool IsExistsSpareMeter(string SpareMeters, Int64 ID, Int64 HouseID)
        {
            string strSql = "";
            try
            {
                // ID 0 is the branch for a meter not yet saved: it counts spare-link rows in the
                // house where any listed meter already appears as a spare or as a main meter.
                if (ID == 0)
                {
                    strSql += " Select Sum(cnt) From(";
                    strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpandSpare WITH(NOLOCK) where MeterSpareID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpandSpare WITH(NOLOCK) where MeterID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID;
                    strSql += " ) t";
                }
                else
                {
                    // For an existing meter the sum has three parts: other meters in the house
                    // that already hold one of the listed meters as a spare, listed meters that
                    // are themselves main meters of a link (other than this meter), and links
                    // where this meter is itself someone's spare. Example: editing meter 7 with
                    // list "8,9", if meter 3 already has 8 as spare the first part counts 1 and
                    // the result is true; if 8 is a spare of 7 itself, A.ID<>7 excludes it.
                    strSql += " Select Sum(cnt) From(";
                    strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpand A Inner Join (Select Distinct MeterID From Wygl_Charge_HouseMeterExpandSpare WITH(NOLOCK) where MeterSpareID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID + @") B on A.ID=B.MeterID Where A.ID<>" + ID + " And A.HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpand A Inner Join (Select Distinct MeterID From Wygl_Charge_HouseMeterExpandSpare WITH(NOLOCK) where MeterID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID + @") B on A.ID=B.MeterID Where A.ID<>" + ID + " And A.HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpandSpare A WITH(NOLOCK) where A.MeterSpareID=" + ID + " And A.HouseID=" + HouseID;
                    strSql += " ) t";
                }
                ParameterList parameters = new ParameterList();
                // A null list is sent as an empty string so the parameter always has a value.
                parameters.addParameter("@SpareMeters", SqlDbType.VarChar, 4000, SpareMeters ?? "");
                DataTable dataTable = new DataTable();
                BelleRia.DataSource.Query(strSql, parameters, dataTable);
                // Sum returns one row even when no counts match; CNullToInt turns a null sum into
                // a number before the comparison.
                int intRet = BelleRia.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
                if (intRet > 0)
                {
                    //已存在
                    return true;
                }
                return false;
            }
            catch
            {
                // A failing query is reported as "already used".
                return true;
            }
        }

        // <summary>
        ///检查所选仪表中是否存在分类不同的仪表
        /// </summary>
        /// <param name="SpareMeters"></param>
        public bool ExistsNotSameClassification(string SpareMeters, Int64 ClassificationID, Int64 CategoryID)
        {
            string strSql = "";
            try
            {
                // Counts listed meters whose ClassificationID or CategoryID differs from the given
                // pair; one mismatch on either field is enough to return true.
                strSql += " Select Count(ID) cnt From Wygl_Charge_HouseMeterExpand A Where (A.ClassificationID<>" + ClassificationID + " or A.CategoryID<>" + CategoryID + ") and A.ID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) ";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@SpareMeters", SqlDbType.VarChar, 4000, SpareMeters ?? "");
                DataTable dataTable = new DataTable();
                BelleRia.DataSource.Query(strSql, parameters, dataTable);
                int intRet = BelleRia.Base.PublicFuction.CNullToInt(dataTable.Rows[0][0]);
                if (intRet > 0)
                {
                    //已存在
                    return true;
                }
                return false;
            }
            catch
            {
                // A failing query is reported as a mismatch, which blocks the caller the same way.
                return true;
            }
        }

        // <summary>
        ///得到指定记录
        /// </summary>
        /// <param name="id"></param>
        public DataTable Get(Int64 id)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // ChildMaxOrderID is the largest OrderID among direct children, or 0 when there are
            // none; unlike GetChildMaxOrderID it is not filtered by house.
            sqlStr.AppendLine("declare @ChildMaxOrderID int");
            sqlStr.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_Charge_HouseMeterExpand a with(nolock) where a.parentID=@ID");
            // The parent's AncestorID and AncestorName come back as ParentAncestorID and
            // ParentAncestorName, and IsUsing and MeterTypeID come from Wygl_Charge_HouseMeter
            // through MeterID.
            sqlStr.AppendLine("select a.*,E.IsUsing,E.MeterTypeID,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,c.HouseName  ");
            sqlStr.AppendLine("from Wygl_Charge_HouseMeterExpand a with(nolock) ");
            // Left joins keep the row when there is no parent, house or linked meter, leaving
            // those columns null.
            sqlStr.AppendLine("left join Wygl_Charge_HouseMeterExpand b with(nolock) on a.ParentID=b.ID ");
            sqlStr.AppendLine("left join crm_houseinfo c with(nolock) on c.ID=a.HouseID ");
            sqlStr.AppendLine("left join Wygl_Charge_HouseMeter e with(nolock) on e.ID=a.MeterID ");
            sqlStr.AppendLine("where a.Id=@ID ");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            return dt;
        }

        // <summary>
        ///得到指定编号的记录
        /// </summary>
        /// <param name="meterCode"></param>
        public DataTable Get(string meterCode)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // Same columns as Get(id) without ChildMaxOrderID; if several rows share the code, all
            // of them are returned.
            sqlStr.AppendLine("select a.*,E.IsUsing,E.MeterTypeID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,c.HouseName ");
            sqlStr.AppendLine("from Wygl_Charge_HouseMeterExpand a with(nolock) ");
            sqlStr.AppendLine("left join Wygl_Charge_HouseMeterExpand b with(nolock) on a.ParentID=b.ID ");
            sqlStr.AppendLine("left join crm_houseinfo c with(nolock) on c.ID=a.HouseID ");
            sqlStr.AppendLine("left join Wygl_Charge_HouseMeter e with(nolock) on e.ID=a.MeterID ");
            sqlStr.AppendLine("where a.MeterCode=@MeterCode ");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MeterCode", SqlDbType.VarChar, 100, meterCode);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            return dt;
        }

        // <summary>
        ///得到备用记录
        /// </summary>
        /// <param name="ID"></param>
        public DataTable GetAllSpareMeter(int LayerID, long HouseID, long ID, long ParentID)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // Union of two sets: the meters already linked as spares of @ID, followed by candidate
            // siblings that could still be chosen.
            sqlStr.AppendLine(" select a.ID,a.MeterName  ");
            sqlStr.AppendLine(" from Wygl_Charge_HouseMeterExpand a with(nolock) ");
            // Left join means a meter with no spare links yields a null MeterSpareID, which
            // matches nothing in IN, so the first set is then empty.
            sqlStr.AppendLine(" where a.ID in (select b.MeterSpareID from Wygl_Charge_HouseMeterExpand a with(nolock) left join Wygl_Charge_HouseMeterExpandSpare b with(nolock) on a.ID=b.MeterID and a.HouseID=b.HouseID where a.ID=@ID) ");
            sqlStr.AppendLine(" union all  ");
            sqlStr.AppendLine(" select a.ID,a.MeterName  ");
            sqlStr.AppendLine(" from Wygl_Charge_HouseMeterExpand a with(nolock) ");
            // Candidates share parent, layer and house with @ID and exclude @ID itself.
            sqlStr.AppendLine(" where a.ID<>@ID and a.ParentID=@ParentID and a.LayerID=@LayerID and a.HouseID=@HouseID ");
            // A candidate is dropped if it already appears in any spare link of the house, either
            // as spare or as main meter.
            sqlStr.AppendLine(" and not exists(select 1 from Wygl_Charge_HouseMeterExpandSpare with(nolock) where MeterSpareID=a.ID and HouseID=@HouseID) ");
            sqlStr.AppendLine(" and not exists(select 1 from Wygl_Charge_HouseMeterExpandSpare with(nolock) where MeterID=a.ID and HouseID=@HouseID) ");
            // This condition does not refer to the candidate: if @ID is itself someone's spare in
            // this house, the whole candidate set is empty.
            sqlStr.AppendLine(" and not exists(select 1 from Wygl_Charge_HouseMeterExpandSpare with(nolock) where MeterSpareID=@ID and HouseID=@HouseID) ");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@LayerID", SqlDbType.Int, 10, LayerID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameters.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            return dt;
        }

        // <summary>
        ///得到指定记录
        /// </summary>
        /// <param name="ID"></param>
        public DataTable GetSpareMeter(Int64 ID)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendLine(" select a.ID,a.MeterName  ");
            sqlStr.AppendLine(" from Wygl_Charge_HouseMeterExpand a with(nolock) ");
            // Returns only the meters currently linked as spares of @ID, the first half of
            // GetAllSpareMeter.
            sqlStr.AppendLine(" where a.ID in (select b.MeterSpareID from Wygl_Charge_HouseMeterExpand a with(nolock) left join Wygl_Charge_HouseMeterExpandSpare b with(nolock) on a.ID=b.MeterID and a.HouseID=b.HouseID where a.ID=@ID) ");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            return dt;
        }

        // <summary>
        ///获取子节点最大序号
        /// </summary>
        /// <param name="id"></param>
        public int GetChildMaxOrderID(Int64 id, string houseid)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // Largest OrderID among direct children in the house, or 0 when there are none.
            // Example: children with OrderID 1, 2 and 5 give 5.
            sqlStr.AppendLine("select isnull(MAX(OrderID),0) from Wygl_Charge_HouseMeterExpand a with(nolock) where a.parentID=@ID and a.HouseID=@HouseID");
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, id);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, houseid);
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            // The single aggregate row always exists, so reading the first cell is safe from an
            // empty result.
            return BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        // <summary>
        ///查询树型节点
        /// </summary>
        /// <param name="ParentID">父节点</param>
        public DataTable GetTreeNode(long ParentID, Int64 HouseID)
        {
            // Both IDs are concatenated as numbers into a clause starting with " and", the form
            // the overload below expects.
            string where = " and a.HouseID=" + HouseID + " and a.ParentID=" + ParentID;
            return GetTreeNode(where);
        }

        // <summary>
        ///查询树型节点
        /// </summary>
        /// <param name="where">条件</param>
        /// <returns></returns>
        public DataTable GetTreeNode(string @where)
        {
            // The self join produces one row per child; DISTINCT collapses them back to one row
            // per node, and HasChildren is 1 when a child exists. The where text is appended after
            // "where 1=1", so it must start with " and" and use alias a. Rows are ordered by
            // AncestorID, then OrderID.
            string strSql = @" select distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren 
 from Wygl_Charge_HouseMeterExpand a with(nolock) 
 left join Wygl_Charge_HouseMeterExpand child with(nolock) on a.ID=child.ParentID 
 where 1=1 " + @where + " order by a.AncestorID,a.OrderID \n";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }

        // <summary>
        ///添加、修改
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="MeterCode"></param>
        /// <param name="TransformerRatio"></param>
        /// <param name="InitializeMeter"></param>
        public BelleRia.Base.ReturnCode Save(long ID, long HouseID, string MeterCode, string MeterName, double TransformerRatio, double InitializeMeter, long ClassificationID, int IsUsing, string Remark, long ParentID, int OrderID, string BaseDate, string Position, int IsCharge, int HouseType, double StandardPower, double Factor, int MeterTypeID)
        {

            // Every field goes to Equip_MeterExpand_TreeInsertUpdate together with the current
            // user's ID; whether a row is inserted or updated is decided inside the procedure.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            parameters.addParameter("@MeterCode", SqlDbType.VarChar, 100, MeterCode);
            parameters.addParameter("@MeterName", SqlDbType.NVarChar, 255, MeterName);
            // BaseDate is a string bound to a DateTime parameter, so it must be convertible to a
            // date.
            parameters.addParameter("@BaseDate", SqlDbType.DateTime, 50, BaseDate);
            parameters.addParameter("@TransformerRatio", SqlDbType.Decimal, 18, TransformerRatio);
            parameters.addParameter("@InitializeMeter", SqlDbType.Decimal, 18, InitializeMeter);
            parameters.addParameter("@ClassificationID", SqlDbType.BigInt, 8, ClassificationID);
            parameters.addParameter("@Position", SqlDbType.VarChar, 100, Position);
            parameters.addParameter("@IsUsing", SqlDbType.TinyInt, 1, IsUsing);
            parameters.addParameter("@IsCharge", SqlDbType.TinyInt, 1, IsCharge);
            parameters.addParameter("@HouseType", SqlDbType.Int, 4, HouseType);
            parameters.addParameter("@Remark", SqlDbType.NVarChar, 2000, Remark);
            parameters.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            parameters.addParameter("@OrderID", SqlDbType.Int, 4, OrderID);
            parameters.addParameter("@MeterTypeID", SqlDbType.Int, 4, MeterTypeID);
            parameters.addParameter("@StandardPower", SqlDbType.Decimal, 18, StandardPower);
            parameters.addParameter("@Factor", SqlDbType.Decimal, 18, Factor);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            BelleRia.Base.ReturnCode retCode = BelleRia.DataSource.RunProc("Equip_MeterExpand_TreeInsertUpdate", parameters);
            // The procedure's ReturnCode is returned unchanged; no check is done here.
            return retCode;
        }

        // <summary>
        ///添加读数变更历史
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="LastReadDegreeNew"></param>
        /// <param name="ChangeDate"></param>
        /// <param name="ChangeUserID"></param>
        public BelleRia.Base.ReturnCode HistoryInsert(Int64 MeterID, Double LastReadDegreeNew, String ChangeDate, Int64 ChangeUserID)
        {
            // ChangeUserID records who made the change, while OpUserID is always the logged-in
            // user, so the two may differ.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MeterID", SqlDbType.BigInt, 8, MeterID);
            parameters.addParameter("@LastReadDegreeNew", SqlDbType.Decimal, 18, LastReadDegreeNew);
            parameters.addParameter("@ChangeDate", SqlDbType.DateTime, 8, ChangeDate);
            parameters.addParameter("@ChangeUserID", SqlDbType.BigInt, 8, ChangeUserID);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // The procedure's ReturnCode is returned as is.
            BelleRia.Base.ReturnCode retCode = BelleRia.DataSource.RunProc("Equip_MeterExpand_HistoryInsert", parameters);
            return retCode;
        }

        // <summary>
        ///月度偏差预警提醒
        /// </summary>
        /// <param name="ids">仪表ids</param>
        /// <param name="houseID">房产ID</param>
        // 返回 1成功 其他失败
        public BelleRia.Base.ReturnCode Warn(string ids, string houseID)
        {
            BelleRia.Base.ReturnCode retCode = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // The first declaration gives the first day of the previous month; the second adds
            // months to day −1 (the day before the base date) so the result lands on the last day
            // of the previous month. Both are yyyy-mm-dd text, matching readings converted with
            // style 23. The deviation is computed exactly as in GetWarningInfo, but for every
            // listed ID in the house at layer 1 or 2. The current user ID is concatenated as a
            // number and @FromUser supplies the sender name in the message text.
            sqlStr.AppendLine(@" declare @LastMonthDayStart varchar(20)=convert(varchar(20),dateadd(mm,datediff(mm,0,dateadd(month,-1,getdate())),0),23)
                             declare @LastMonthDayEnd varchar(20)=convert(varchar(20),dateadd(month,datediff(month,-1,getdate())-1,-1),23)
                             declare @FromUser varchar(50)
                             select @FromUser =UserName from System_Users WITH(NOLOCK) where UserID=" + BelleRia.Ado.SystemUsers.UserID + @"
                             create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),LastMonthChain decimal(18,2))
                             insert into #HouseMeterDegree
                             select A.ID,A.MeterCode,
                             convert(decimal(18,2),case when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio + isnull(A0.ChildElectricQuantity,0))=0 then 0.00
                             when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio)=0 then 100.00
                             else ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio - isnull(A0.ChildElectricQuantity,0)) * 100 / ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) end) as LastMonthChain
                             from Wygl_Charge_HouseMeterExpand A WITH(NOLOCK)
                             left join
                            (
                             select t.ParentID,sum((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * T.TransformerRatio) as ChildElectricQuantity
                             from Wygl_Charge_HouseMeterExpand T WITH(NOLOCK)
                             left join Wygl_Charge_HouseMeterExpandDegrees C0 WITH(NOLOCK) on T.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_Charge_HouseMeterExpandDegrees C1 WITH(NOLOCK) on T.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where T.HouseID=@HouseID and T.ParentID<>0 group by T.ParentID
                             )A0 on A0.ParentID=A.ID
                             left join Wygl_Charge_HouseMeterExpandDegrees C0 WITH(NOLOCK) on A.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_Charge_HouseMeterExpandDegrees C1 WITH(NOLOCK) on A.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where A.HouseID=@HouseID and A.ID in(Select F1 From dbo.f_splitstr(@IDs,',')) and A.LayerID IN(1,2)
                             if exists(select 1 from #HouseMeterDegree a inner join Wygl_Charge_HouseMeterExpand b WITH(NOLOCK) on a.ID=b.ID where ABS(a.LastMonthChain)>isnull(b.DeviationRange,0)) 
                             begin
                                 insert into Wygl_Charge_HouseMeterExpandWarning(MeterID,MeterCode,MeterName,HouseID,WarningContent,DealingPeople,WarningDate,CreateUserID,UpdateUserID)
                                 select A.ID,A.MeterCode,A.MeterName,A.HouseID,'你有一个来自'+@FromUser+'的仪表月度偏差预警提醒(仪表编号:'+A.MeterCode+','+@LastMonthDayStart+'至'+@LastMonthDayEnd+',该仪表用电月偏差为'+convert(varchar(20),B.LastMonthChain)+'%,已超过所设定的偏差范围:'+convert(varchar(20),A.DeviationRange)+'%)。',convert(varchar(20),A.LeadingUserID),Getdate()," + BelleRia.Ado.SystemUsers.UserID + "," + BelleRia.Ado.SystemUsers.UserID + @" 
                                 from Wygl_Charge_HouseMeterExpand A WITH(NOLOCK) inner join #HouseMeterDegree B on A.ID=B.ID left join system_users C WITH(NOLOCK) on C.UserID=A.LeadingUserID 
                                 where isnull(A.LeadingUserID,0)<>0 and ABS(B.LastMonthChain)>isnull(A.DeviationRange,0)

                                 insert into System_TimeMessage(ToUserID,SendUserID,Content,TypeID,WorkID,SendDateTime,WakeDateTime,BusinessDateTime,Location)
                                 select A.LeadingUserID," + BelleRia.Ado.SystemUsers.UserID + @",'你有一个来自'+@FromUser+'的仪表月度偏差预警提醒(仪表编号:'+A.MeterCode+','+@LastMonthDayStart+'至'+@LastMonthDayEnd+',该仪表用电月偏差为'+convert(varchar(20),B.LastMonthChain)+'%,已超过所设定的偏差范围:'+convert(varchar(20),A.DeviationRange)+'%)。','30452205',A.ID,Getdate(),Getdate(),Getdate(),
                                 'javascript:top.ServiceOpen(IPATH+''/PropertyManagement/Equip/HouseMeter/HouseMeterWarnInfo.aspx?ID=' + cast(a.ID as varchar(20)) + '&LastMonthDayStart='+@LastMonthDayStart+'&LastMonthDayEnd='+@LastMonthDayEnd+'&Push=1'');'
                                 from Wygl_Charge_HouseMeterExpand A WITH(NOLOCK) inner join #HouseMeterDegree B on A.ID=B.ID left join system_users C WITH(NOLOCK) on C.UserID=A.LeadingUserID 
                                 where isnull(A.LeadingUserID,0)<>0 and ABS(B.LastMonthChain)>isnull(A.DeviationRange,0)

                                 select 1
                             end
                             else
                             begin
                                 select 0
                             end
                            ");
            // houseID is a string bound to a BigInt parameter, and a null ids list becomes an
            // empty string.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameters.addParameter("@IDs", SqlDbType.VarChar, 4000, ids ?? "");
            BelleRia.DataSource.Query(sqlStr.ToString(), parameters, dt);
            // The batch returns 1 when any listed meter's absolute deviation exceeds its
            // DeviationRange (a null range counts as 0), else 0. Warnings and messages are
            // inserted only for meters with a nonzero LeadingUserID, so 1 can come back even when
            // nothing was inserted.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    // Code 1 means at least one meter exceeded its range.
                    retCode.Code = 1;
                }
                else
                {
                    // -1 covers both "no meter exceeded" and an empty result below.
                    retCode.Code = -1;
                }
            }
            else
            {
                retCode.Code = -1;
            }
            return retCode;
        }

        // <summary>
        ///删除
        /// </summary>
        /// <param name="id"></param>
        public BelleRia.Base.ReturnCode Delete(Int64 id, bool blnForce)
        {
            BelleRia.Base.ReturnCode retCode = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            // Unless forced, deletion is refused with code -99 when Wygl_Charge_HouseMeterDegrees
            // holds any reading for the linked meter.
            if (!blnForce)
            {
                BelleRia.DataSource.Query(" select count(1) from Wygl_Charge_HouseMeterDegrees a with(nolock) inner join Wygl_Charge_HouseMeterExpand b with(nolock) on b.MeterID=a.MeterID where b.ID =" + id, null, dt);
                // The count is compared as text, so only the exact value "0" lets deletion
                // proceed.
                if (dt.Rows[0][0].ToString() != "0")
                {
                    retCode.Code = -99;
                    retCode.Summary = "该仪表已经存在仪表读数记录，不能删除！";
                    return retCode;
                }
            }
            StringBuilder sqlStr = new StringBuilder();
            // AncestorID is matched with the ID between pipes, so ID 1 does not match a path
            // containing 12. The linked Wygl_Charge_HouseMeter rows are deleted first because the
            // subquery needs the descendant rows that the next statement removes.
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeter where ID  in (SELECT MeterID from Wygl_Charge_HouseMeterExpand where AncestorID like '%|" + id + "|%')");//级联删除
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeterExpand where AncestorID like '%|" + id + "|%'");//级联删除
            // The node's own linked meter and row are deleted by ID, so the node goes whether or
            // not its AncestorID contains itself.
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeter where ID  in (SELECT MeterID from Wygl_Charge_HouseMeterExpand where ID =" + id + ")");
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeterExpand where ID =" + id);
            // All four statements run as one batch, and the data layer's ReturnCode is returned.
            retCode = BelleRia.DataSource.Execute(sqlStr.ToString(), null);
            return retCode;
        }

        // <summary>
        ///删除(按房产直接删除)
        /// </summary>
        /// <param name="houseid"></param>
        public BelleRia.Base.ReturnCode DeleteAll(Int64 houseid, bool blnForce)
        {
            BelleRia.Base.ReturnCode retCode = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            // Unless forced, this check uses Wygl_Charge_HouseMeterExpandDegrees, a different
            // table from the one Delete checks, and refuses with code -99 when any reading exists.
            if (!blnForce)
            {
                BelleRia.DataSource.Query(" select count(1) from Wygl_Charge_HouseMeterExpandDegrees a with(nolock) inner join Wygl_Charge_HouseMeterExpand b with(nolock) on b.MeterID=a.MeterID where b.HouseID =" + houseid, null, dt);
                if (dt.Rows[0][0].ToString() != "0")
                {
                    retCode.Code = -99;
                    retCode.Summary = "该房产下已经有仪表存在读数记录，不能删除！";
                    return retCode;
                }
            }
            StringBuilder sqlStr = new StringBuilder();
            // Both deletes filter directly by HouseID, so their order does not affect which rows
            // go.
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeterExpand where HouseID =" + houseid);
            sqlStr.AppendLine("Delete from Wygl_Charge_HouseMeter where HouseID =" + houseid);
            retCode = BelleRia.DataSource.Execute(sqlStr.ToString(), null);
            return retCode;
        }
    }
}
