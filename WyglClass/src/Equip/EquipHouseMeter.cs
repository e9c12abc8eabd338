/*
 * Reads and maintains house meters and their readings. Meters form a tree per house through
 * ParentID, OrderID and a pipe-delimited AncestorID path, and spare meters are linked to a main
 * meter in Wygl_HouseMeterSpare. Each method builds its own SQL or stored procedure call with the
 * shared DataSource helpers, then returns a DataTable, a bool or a ReturnCode. The same deviation
 * formula, a parent's metered use against the summed use of its direct children, appears three
 * times: monthly in GetWarningInfo and Warn, and daily in SearchMeterDetail. Warn writes warning
 * rows that SearchMeterWarnDetail later lists.
 */
using System;
using System.Data;
using BelleRia.Ado;
using BelleRia.Base;
using System.Text;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WyglClass.Equip
{
	/// <summary>
	/// Declares no fields, so no state carries from one call to the next; every query and parameter
	/// list is built fresh inside its method.
	/// </summary>
	public class EquipHouseMeter : BelleRia.BusinessBase
	{
		/// <summary>
		/// Hands the meter table name to the base class; every query below still names its tables
		/// directly in its SQL text.
		/// </summary>
		public EquipHouseMeter()
			: base("Wygl_HouseMeter")
		{
		}

        /// <summary>
        /// 获取设备分类
        /// </summary>
        /// <returns></returns>
        public DataTable GetClassification()
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Each returned ParamTypeID is the value GetCategory expects as its ClassificationID
            // argument.
            sbSql.AppendLine("select a.* from System_ParamType a with(nolock) where a.ParamTypeFlag='Classification' order by a.ParamTypeID");
            BelleRia.DataSource.Query(sbSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取设备细分类
        /// </summary>
        /// <param name="ClassificationID">设备分类ID</param>
        /// <returns></returns>
        public DataTable GetCategory(long ClassificationID)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Categories are the System_ParamValue rows whose ParamTypeID equals the chosen
            // classification, sorted by OrderID; an unknown ID gives an empty table, not an error.
            sbSql.AppendLine("select a.* from System_ParamValue a with(nolock) where a.ParamTypeID=@ID order by a.OrderID ");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, ClassificationID);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }

        /// <summary>
        /// 根据条件,获取仪表预警信息
        /// </summary>
        /// <param name="ID">仪表ID</param>
        /// <param name="LastMonthDayStart">上月月初</param>
        /// <param name="LastMonthDayEnd">上月月尾</param>
        /// <returns></returns>
        public DataTable GetWarningInfo(long ID, string LastMonthDayStart, string LastMonthDayEnd)
        {
            DataTable dt = new DataTable();
            // Returns null rather than an empty table when the ID is zero or either date is
            // missing, so callers must check for null before reading rows.
            if (ID == 0 || string.IsNullOrEmpty(LastMonthDayStart) || string.IsNullOrEmpty(LastMonthDayEnd))
                return null;
            StringBuilder sbSql = new StringBuilder();
            // Reads are matched on convert(...,23), which yields yyyy-mm-dd text, so both date
            // arguments must use exactly that form or no reading joins. Use is (end reading −
            // start reading) × TransformerRatio, with a missing reading counted as 0. Children are
            // summed per ParentID across the whole house. The chain is (own − children) × 100 /
            // own: start 1000, end 1500, ratio 2 gives 1000; children summing to 900 give (1000 −
            // 900) × 100 / 1000 = 10.00. Own plus children equal to 0 gives 0.00. Own 0 with
            // nonzero children gives 100.00, which also avoids dividing by zero.
            sbSql.AppendLine(@" declare @HouseID bigint
                             select @HouseID=HouseID from Wygl_HouseMeter WITH(NOLOCK) where ID=@ID
                             create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),CurrentElectricQuantity decimal(18,2),ChildElectricQuantity decimal(18,2),LastMonthChain decimal(18,2))
                             insert into #HouseMeterDegree
                             select A.ID,A.MeterCode,convert(decimal(18,2),(isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) as CurrentElectricQuantity,convert(decimal(18,2),isnull(A0.ChildElectricQuantity,0)) as ChildElectricQuantity,
                             convert(decimal(18,2),case when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio + isnull(A0.ChildElectricQuantity,0))=0 then 0.00
                             when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio)=0 then 100.00
                             else ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio - isnull(A0.ChildElectricQuantity,0)) * 100 / ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) end) as LastMonthChain
                             from Wygl_HouseMeter A WITH(NOLOCK)
                             left join
                             (
                             select t.ParentID,sum((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * T.TransformerRatio) as ChildElectricQuantity
                             from Wygl_HouseMeter T WITH(NOLOCK)
                             left join Wygl_HouseMeterDegrees C0 WITH(NOLOCK) on T.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_HouseMeterDegrees C1 WITH(NOLOCK) on T.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where T.HouseID=@HouseID and T.ParentID<>0 group by T.ParentID
                             )A0 on A0.ParentID=A.ID
                             left join Wygl_HouseMeterDegrees C0 WITH(NOLOCK) on A.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_HouseMeterDegrees C1 WITH(NOLOCK) on A.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where A.ID=@ID and A.LayerID IN(1,2)
                             select B.HouseID,C.HouseName,@LastMonthDayStart+'至'+@LastMonthDayEnd as MonthRange,B.MeterCode,B.MeterName,B.TransformerRatio,B.DeviationRange,A.CurrentElectricQuantity,A.ChildElectricQuantity,A.LastMonthChain
                             from #HouseMeterDegree A inner join Wygl_HouseMeter B WITH(NOLOCK) on A.ID = B.ID left join Crm_HouseInfo C WITH(NOLOCK) on B.HouseID=C.ID");
            // The meter's HouseID is looked up inside the script, so only the meter ID and the two
            // dates go in as parameters; meters outside LayerID 1 and 2 produce an empty table.
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameterArray.addParameter("@LastMonthDayStart", SqlDbType.VarChar, 20, LastMonthDayStart);
            parameterArray.addParameter("@LastMonthDayEnd", SqlDbType.VarChar, 20, LastMonthDayEnd);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }

        /// <summary>
        /// 根据条件查询表记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string houseid, string meterCode, string orderby,out int totalCount)
        {
            // The stored procedure does the paging and filtering; condition and orderby go through
            // as text parameters, and the current user ID is sent with them as @OpUserID.
            ParameterList parameterArray = new ParameterList(); 
            parameterArray.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterArray.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterArray.addParameter("@HouseID", SqlDbType.BigInt, 8, houseid);
            parameterArray.addParameter("@MeterCode", SqlDbType.VarChar, 100, meterCode);
            parameterArray.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterArray.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterArray.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Equip_HouseMeter_GetByQuery", parameterArray, ds);
            // The procedure must return two result sets: the page rows as table 0 and the total
            // count in the first cell of table 1. If only one set comes back, Tables[1] throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据条件查询表记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetHistoryByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Same two-result-set contract as GetByQuery, against the history procedure and
            // without house or meter code filters.
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterArray.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterArray.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterArray.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            parameterArray.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Equip_HouseMeter_GetHistoryByQuery", parameterArray, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 查询仪表详情
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable SearchMeterDetail(string condition)
        {
            DataTable dt = new DataTable();
            // condition is pasted into two places, the temp-table insert and the final select, and
            // both use A for Wygl_HouseMeterDegrees and B for Wygl_HouseMeter. It must therefore
            // begin with "and" and use only those aliases. Each reading is compared with the same
            // meter's reading from the calendar day before, and the children are summed per parent
            // for that day. Example: today 520, yesterday 500, ratio 1 gives 20; children using 18
            // give (20 − 18) × 100 / 20 = 10.00. Readings of meters outside LayerID 1 and 2 still
            // appear, but with a null DayChain.
            string sql = @" create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),DayChain decimal(18,2))
                           insert into #HouseMeterDegree
                           select A.ID,A.MeterCode,
                           convert(decimal(18,2),
                           case 
                           when ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio+isnull(B0.ChildElectricQuantity,0))=0 then 0.00
                           when ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio)=0 then 100.00
                           else ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio - isnull(B0.ChildElectricQuantity,0)) * 100 / ((isnull(A.CurrentReadDegree,0)-isnull(C.CurrentReadDegree,0)) * B.TransformerRatio) 
                           end) as DayChain
                           from Wygl_HouseMeterDegrees A with(nolock)
                           inner join Wygl_HouseMeter B with(nolock) on B.MeterCode=A.MeterCode
                           left join
                           (
                           select B.ParentID,convert(varchar(100),A.CurrentReadDate,23) as CurrentReadDate,
                           sum((isnull(A.CurrentReadDegree,0)-isnull(A0.CurrentReadDegree,0)) * B.TransformerRatio) as ChildElectricQuantity
                           from Wygl_HouseMeterDegrees A with(nolock)
                           inner join Wygl_HouseMeter B with(nolock) on A.MeterCode=B.MeterCode
                           left join Wygl_HouseMeterDegrees A0 with(nolock) on A.MeterCode=A0.MeterCode and convert(varchar(100),dateadd(day,-1,A.CurrentReadDate),23)=convert(varchar(100),A0.CurrentReadDate,23)
                           where B.ParentID<>0 
                           group by B.ParentID,convert(varchar(100),A.CurrentReadDate,23)
                           )B0 on B0.ParentID=B.ID AND B0.CurrentReadDate=convert(varchar(100),A.CurrentReadDate,23)
                           left join Wygl_HouseMeterDegrees C with(nolock) on A.MeterCode=C.MeterCode and convert(varchar(100),dateadd(day,-1,A.CurrentReadDate),23)=convert(varchar(100),C.CurrentReadDate,23)
                           where 1=1 " + condition + @" and B.LayerID IN(1,2)

                           select A.*,B.MeterName,B.DeviationRange,C.DayChain
                           from Wygl_HouseMeterDegrees A with(nolock)
                           inner join Wygl_HouseMeter B with(nolock) on B.MeterCode=A.MeterCode
                           left join #HouseMeterDegree C on A.ID=C.ID
                           where 1=1 " + condition + @" 
                           order by A.CurrentReadDate desc";
            // No parameter list is passed, because every filter value is already inside the
            // condition text.
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 预警查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable SearchMeterWarnDetail(string condition)
        {
            DataTable dt = new DataTable();
            // DealingPeople is stored as text, so it is matched against UserID converted to
            // varchar(20), the same form Warn uses when it writes LeadingUserID into that column.
            // condition must start with "and" and may use aliases A, B and C.
            string sql = @" select A.*,B.UserName as DealingUser,C.UserName as CreateUser from Wygl_HouseMeterWarning A with(nolock) left join System_Users B with(nolock) on A.DealingPeople=Convert(varchar(20),B.UserID) left join System_Users C with(nolock) on A.CreateUserID=C.UserID where 1=1 " + condition + " order by A.WarningDate desc";
            BelleRia.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 判断对应仪表编号是否存在
        /// </summary>
        /// <param name="MeterCode"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsExistsMeterCode(string MeterCode, string ID)
        {
            // Any exception returns true, so a failed lookup reads as "code already taken" and
            // blocks the caller rather than letting a duplicate through.
            try
            {
                // With both arguments empty, the count covers every meter, so the result is true
                // whenever the table has any row.
                string strSql = " Select Count(ID) From Wygl_HouseMeter WITH(NOLOCK) Where 1=1";
                ParameterList parameterArray = new ParameterList();
                if (MeterCode != null && !MeterCode.Equals(""))
                {
                    // The code is escaped with CStrToSqlStr and placed inside a quoted IN list, so
                    // it is matched as one literal value.
                    strSql += " And MeterCode In ('" + BelleRia.Base.PublicFuction.CStrToSqlStr(MeterCode.Trim()) + "') ";
                }
                if (ID != null && !ID.Equals(""))
                {
                    // ID is a comma-separated list split by f_splitstr. Passing the record's own
                    // ID when editing keeps the meter from matching its own code.
                    strSql += " And ID Not In (Select F1 From dbo.f_splitstr(@ID,',')) ";
                    parameterArray.addParameter("@ID", SqlDbType.NVarChar, -1, ID.Trim());
                }

                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, parameterArray, dt);
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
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
        /// 判断对应仪表编号是否存在
        /// </summary>
        /// <param name="MeterCode"></param>
        /// <returns></returns>
        public bool IsExistsMeterCode(string MeterCode)
        {
            try
            {
                string strSql = " Select Count(ID) From Wygl_HouseMeter WITH(NOLOCK) Where MeterCode=@MeterCode";
                ParameterList parameterArray = new ParameterList();
                // A null code is sent as an empty string, so it checks for meters whose code is
                // blank.
                parameterArray.addParameter("@MeterCode", SqlDbType.VarChar, 100, MeterCode ?? "");
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, parameterArray, dt);
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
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
        /// 判断仪表是否存在
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool IsExistsMeter(long ID)
        {
            try
            {
                // ID is a long, so it is concatenated directly; as with the other checks, a
                // failure returns true.
                string strSql = " Select Count(ID) From Wygl_HouseMeter WITH(NOLOCK) Where ID=" + ID;
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, null, dt);
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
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
        /// 判断选取的备表存在情况
        /// </summary>
        /// <param name="SpareMeters"></param>
        /// <param name="ID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public bool IsExistsSpareMeter(string SpareMeters, long ID, long HouseID)
        {
            string strSql = "";
            try
            {
                // ID 0 is the new-meter case: any selected meter that already appears in the
                // house's spare table, either as a spare or as a main meter, counts as a conflict.
                if (ID == 0)
                {
                    strSql += " Select Sum(cnt) From(";
                    strSql += " Select Count(ID) cnt From Wygl_HouseMeterSpare WITH(NOLOCK) where MeterSpareID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_HouseMeterSpare WITH(NOLOCK) where MeterID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID;
                    strSql += " ) t";
                }
                else
                {
                    // For an existing meter the sum adds three counts. The first counts other main
                    // meters that already own one of the selected spares. The second counts
                    // selected meters that are themselves main meters with spares, excluding this
                    // one. The third counts links where this meter is itself someone's spare.
                    // Example: editing meter 7 with "12,15" while 12 is already a spare of meter 3
                    // makes the first count 1, so the result is true.
                    strSql += " Select Sum(cnt) From(";
                    strSql += " Select Count(ID) cnt From Wygl_HouseMeter A Inner Join (Select Distinct MeterID From Wygl_HouseMeterSpare WITH(NOLOCK) where MeterSpareID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID + ") B on A.ID=B.MeterID Where A.ID<>" + ID + " And A.HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_HouseMeter A Inner Join (Select Distinct MeterID From Wygl_HouseMeterSpare WITH(NOLOCK) where MeterID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) and HouseID=" + HouseID + ") B on A.ID=B.MeterID Where A.ID<>" + ID + " And A.HouseID=" + HouseID;
                    strSql += " union all ";
                    strSql += " Select Count(ID) cnt From Wygl_HouseMeterSpare A WITH(NOLOCK) where A.MeterSpareID=" + ID + " And A.HouseID=" + HouseID;
                    strSql += " ) t";
                }
                ParameterList parameterArray = new ParameterList();
                // The list is passed as a parameter and split server-side; a null list becomes an
                // empty string.
                parameterArray.addParameter("@SpareMeters", SqlDbType.NVarChar, -1, SpareMeters ?? "");
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, parameterArray, dt);
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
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
        /// 判断备用仪表是否存在不同的分类
        /// </summary>
        /// <param name="SpareMeters">备用仪表</param>
        /// <param name="ClassificationID">主仪表的分类</param>
        /// <param name="CategoryID">主仪表的细分类</param>
        /// <returns></returns>
        public bool ExistsNotSameClassification(string SpareMeters, long ClassificationID, long CategoryID)
        {
            string strSql = "";
            try
            {
                // Counts selected meters whose classification or category differs from the main
                // meter's; an ID in the list with no matching meter adds nothing to the count.
                strSql += " Select Count(ID) cnt From Wygl_HouseMeter A Where (A.ClassificationID<>" + ClassificationID + " or A.CategoryID<>" + CategoryID + ") and A.ID IN (Select F1 From dbo.f_splitstr(@SpareMeters,',')) ";
                ParameterList parameterArray = new ParameterList();
                parameterArray.addParameter("@SpareMeters", SqlDbType.NVarChar, -1, SpareMeters ?? "");
                DataTable dt = new DataTable();
                BelleRia.DataSource.Query(strSql, parameterArray, dt);
                if (BelleRia.Base.PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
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
        /// 根据ID查询表记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // ChildMaxOrderID is the highest OrderID among direct children, or 0 when there are
            // none, and is repeated on the returned row. The parent's AncestorID and AncestorName
            // come back under Parent-prefixed names.
            sbSql.AppendLine("declare @ChildMaxOrderID int");
            sbSql.AppendLine("select  @ChildMaxOrderID=isnull(MAX(OrderID),0) from Wygl_HouseMeter a with(nolock) where a.parentID=@ID");
            sbSql.AppendLine("select a.*,@ChildMaxOrderID ChildMaxOrderID,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,c.HouseName,d.UserName as LeadingUserName  ");
            sbSql.AppendLine("from Wygl_HouseMeter a with(nolock) ");
            // A left join, so a meter whose ParentID matches no row still returns, with null
            // parent columns.
            sbSql.AppendLine("left join Wygl_HouseMeter b with(nolock) on a.ParentID=b.ID ");
            sbSql.AppendLine("left join crm_houseinfo c with(nolock) on c.ID=a.HouseID ");
            sbSql.AppendLine("left join system_users d with(nolock) on d.UserID=a.LeadingUserID ");
            sbSql.AppendLine("where a.Id=@ID ");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, id);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }
        /// <summary>
        /// 根据仪表编号查询表记录
        /// </summary>
        /// <param name="meterCode"></param>
        /// <returns></returns>
        public DataTable Get(string meterCode)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Same columns as Get(long) except ChildMaxOrderID, which is absent here.
            sbSql.AppendLine("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,c.HouseName,d.UserName as LeadingUserName  ");
            sbSql.AppendLine("from Wygl_HouseMeter a with(nolock) ");
            sbSql.AppendLine("left join Wygl_HouseMeter b with(nolock) on a.ParentID=b.ID ");
            sbSql.AppendLine("left join crm_houseinfo c with(nolock) on c.ID=a.HouseID ");
            sbSql.AppendLine("left join system_users d with(nolock) on d.UserID=a.LeadingUserID ");
            sbSql.AppendLine("where a.MeterCode=@MeterCode ");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@MeterCode", SqlDbType.VarChar, 100, meterCode);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }
        /// <summary>
        /// 获取备用仪表记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllSpareMeter(int LayerID, long HouseID, long ID, long ParentID)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // The first branch lists the meter's current spares. When it has none, the left join
            // yields a null MeterSpareID and the IN matches nothing.
            sbSql.AppendLine(" select a.ID,a.MeterName  ");
            sbSql.AppendLine(" from Wygl_HouseMeter a with(nolock) ");
            sbSql.AppendLine(" where a.ID in (select b.MeterSpareID from Wygl_HouseMeter a with(nolock) left join Wygl_HouseMeterSpare b with(nolock) on a.ID=b.MeterID and a.HouseID=b.HouseID where a.ID=@ID) ");
            sbSql.AppendLine(" union all  ");
            // The second branch lists candidates: siblings with the same parent, layer and house,
            // other than the meter itself, that take part in no spare link in either role. The
            // last NOT EXISTS drops every candidate when this meter is itself a spare of another
            // meter.
            sbSql.AppendLine(" select a.ID,a.MeterName  ");
            sbSql.AppendLine(" from Wygl_HouseMeter a with(nolock) ");
            sbSql.AppendLine(" where a.ID<>@ID and a.ParentID=@ParentID and a.LayerID=@LayerID and a.HouseID=@HouseID ");
            sbSql.AppendLine(" and not exists(select 1 from Wygl_HouseMeterSpare with(nolock) where MeterSpareID=a.ID and HouseID=@HouseID) ");
            sbSql.AppendLine(" and not exists(select 1 from Wygl_HouseMeterSpare with(nolock) where MeterID=a.ID and HouseID=@HouseID) ");
            sbSql.AppendLine(" and not exists(select 1 from Wygl_HouseMeterSpare with(nolock) where MeterSpareID=@ID and HouseID=@HouseID) ");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@LayerID", SqlDbType.Int, 10, LayerID);
            parameterArray.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameterArray.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }
        /// <summary>
        /// 获取备用仪表记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetSpareMeter(long ID)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(" select a.ID,a.MeterName  ");
            sbSql.AppendLine(" from Wygl_HouseMeter a with(nolock) ");
            // Same as the first branch of GetAllSpareMeter, without the candidate list.
            sbSql.AppendLine(" where a.ID in (select b.MeterSpareID from Wygl_HouseMeter a with(nolock) left join Wygl_HouseMeterSpare b with(nolock) on a.ID=b.MeterID and a.HouseID=b.HouseID where a.ID=@ID) ");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return dt;
        }
        /// <summary>
        /// 获取childMaxOrderID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="houseid"></param>
        /// <returns></returns>
        public int GetChildMaxOrderID(long id, string houseid)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Unlike Get(long), this also filters by house. Example: children with OrderIDs 1, 2
            // and 5 give 5; no children give 0.
            sbSql.AppendLine("select isnull(MAX(OrderID),0) from Wygl_HouseMeter a with(nolock) where a.parentID=@ID and a.HouseID=@HouseID");
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, id);
            parameterArray.addParameter("@HouseID", SqlDbType.BigInt, 8, houseid);
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
        /// <summary>
        /// 查询树型仪表列表
        /// </summary>
        /// <param name="ParentID">父节点ID，为0则获取根节点，其他则获取子级节点</param>
        /// <param name="HouseID">房产ID</param>
        /// <returns>仪表表记录集</returns>
        public DataTable GetTreeNode(long ParentID,long HouseID)
        {
            // Both values are numeric and are concatenated into a where fragment for the string
            // overload; per the doc comment, ParentID 0 selects root meters.
            string where = " and a.HouseID=" + HouseID + " and a.ParentID=" + ParentID;
            return GetTreeNode(where);
        }
        /// <summary>
        /// 查询树型仪表列表
        /// </summary>
        /// <param name="where">查询条件</param>
        /// <returns>仪表表记录集</returns>
        public DataTable GetTreeNode(string where)
        {
            // The left join to children returns one row per child, and DISTINCT folds them back to
            // one row per meter, since a.* and HasChildren are the same on each. The where text
            // must start with "and" and use alias a. Rows are ordered by AncestorID, then OrderID.
            string strSql = @" select distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren 
 from Wygl_HouseMeter a with(nolock) 
 left join Wygl_HouseMeter child with(nolock) on a.ID=child.ParentID 
 where 1=1 " + @where + @" order by a.AncestorID,a.OrderID 
";
            DataTable dt = new DataTable();
            BelleRia.DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 新增或修改表记录
        /// </summary>
        /// <returns>1为成功，其他为失败</returns>
        public BelleRia.Base.ReturnCode Save(
            long ID,
            long HouseID,
            string MeterCode,
            string MeterName,
            string CircuitCode,
            double TransformerRatio,
            string Capacity,
            long Acount,
            string InstallLocation,
            int PriceCategory,
            double Price,
            double Area,
            double InitializeMeter,
            string DeviationRange,
            long ClassificationID,
            long CategoryID,
            int IsUsing,
            string Remark,
            long ParentID,
            int OrderID,
            long LeadingUserID,
            string SpareMeters)
        {
            // All fields go to one stored procedure, which receives the current user ID as @UserID
            // and the spare list as comma-separated text.
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            parameterArray.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            parameterArray.addParameter("@MeterCode", SqlDbType.VarChar, 100, MeterCode);
            parameterArray.addParameter("@MeterName", SqlDbType.NVarChar, 255, MeterName);
            parameterArray.addParameter("@CircuitCode", SqlDbType.NVarChar,8, CircuitCode);
            parameterArray.addParameter("@TransformerRatio", SqlDbType.Decimal, 18, TransformerRatio);
            // Empty Capacity is stored as NULL. Any other text goes through double.Parse, which
            // throws FormatException for non-numeric input such as "abc", and nothing here catches
            // it.
            if (string.IsNullOrEmpty(Capacity))
            {
                parameterArray.addParameter("@Capacity", SqlDbType.Decimal, 18, System.DBNull.Value);
            }
            else
            {
                parameterArray.addParameter("@Capacity", SqlDbType.Decimal, 18, double.Parse(Capacity));
            }

            parameterArray.addParameter("@Acount", SqlDbType.Int, 10, Acount); 
            parameterArray.addParameter("@InstallLocation", SqlDbType.NVarChar, 100, InstallLocation);
            parameterArray.addParameter("@PriceCategory", SqlDbType.TinyInt, 1, PriceCategory);
            parameterArray.addParameter("@Price", SqlDbType.Decimal, 18, Price);
            parameterArray.addParameter("@Area", SqlDbType.Decimal, 18, Area);
            parameterArray.addParameter("@InitializeMeter", SqlDbType.Decimal, 18, InitializeMeter);
            // Empty DeviationRange is stored as NULL. Warn reads a NULL range as 0, so such a
            // meter is flagged for any nonzero deviation.
            if (string.IsNullOrEmpty(DeviationRange))
            {
                parameterArray.addParameter("@DeviationRange", SqlDbType.Decimal, 18, System.DBNull.Value);
            }
            else
            {
                parameterArray.addParameter("@DeviationRange", SqlDbType.Decimal, 18, double.Parse(DeviationRange));
            }
            parameterArray.addParameter("@ClassificationID", SqlDbType.BigInt, 8, ClassificationID);
            parameterArray.addParameter("@CategoryID", SqlDbType.BigInt, 8, CategoryID);
            parameterArray.addParameter("@IsUsing", SqlDbType.TinyInt, 1, IsUsing);
            parameterArray.addParameter("@Remark", SqlDbType.NVarChar, 2000, Remark);
            parameterArray.addParameter("@ParentID", SqlDbType.BigInt, 8, ParentID);
            parameterArray.addParameter("@OrderID", SqlDbType.Int, 4, OrderID);
            parameterArray.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            parameterArray.addParameter("@LeadingUserID", SqlDbType.BigInt, 8, LeadingUserID);
            parameterArray.addParameter("@SpareMeters", SqlDbType.NVarChar, -1, SpareMeters);
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Equip_HouseMeter_TreeInsertUpdate", parameterArray);
            return rc;
        }

        /// <summary>
        /// 新增保存仪表差数记录
        /// </summary>
        /// <param name="MeterID">仪表ID</param>
        /// <param name="LastReadDegreeNew">新上次抄见读数</param>
        /// <param name="ChangeDate">推送时间</param>
        /// <param name="ChangeUserID">推送员工ID</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode HistoryInsert(long MeterID, double LastReadDegreeNew, string ChangeDate, long ChangeUserID)
        {
            // Records a new last reading for a meter together with who pushed it and when; the
            // logged-in user goes in separately as @OpUserID.
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@MeterID", SqlDbType.BigInt, 8, MeterID);
            parameterArray.addParameter("@LastReadDegreeNew", SqlDbType.Decimal, 18, LastReadDegreeNew);
            parameterArray.addParameter("@ChangeDate", SqlDbType.DateTime, 8, ChangeDate);
            parameterArray.addParameter("@ChangeUserID", SqlDbType.BigInt, 8, ChangeUserID);
            parameterArray.addParameter("@OpUserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            BelleRia.Base.ReturnCode rc = BelleRia.DataSource.RunProc("Equip_HouseMeter_HistoryInsert", parameterArray);
            return rc;
        }

        /// <summary>
        /// 推送
        /// </summary>
        /// <param name="ids">仪表ID</param>
        /// <param name="houseID">房产ID</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Warn(string ids, string houseID)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // Both dates are computed from the server clock. The first is the first day of the
            // previous month; the second adds a month count to the day before SQL Server's zero
            // date, which lands on the last day of the previous month. Both are in yyyy-mm-dd form
            // to match convert(...,23). The deviation per meter uses the GetWarningInfo formula,
            // limited to the listed IDs in this house. The IF tests only the deviation, but rows
            // are inserted only for meters with a nonzero LeadingUserID. Example: a chain of
            // −12.50 with range 10 is flagged, because ABS gives 12.50 > 10.
            sbSql.AppendLine(@" declare @LastMonthDayStart varchar(20)=convert(varchar(20),dateadd(mm,datediff(mm,0,dateadd(month,-1,getdate())),0),23)
                             declare @LastMonthDayEnd varchar(20)=convert(varchar(20),dateadd(month,datediff(month,-1,getdate())-1,-1),23)
                             declare @FromUser varchar(50)
                             select @FromUser =UserName from System_Users WITH(NOLOCK) where UserID=" + BelleRia.Ado.SystemUsers.UserID + @"
                             create table #HouseMeterDegree(ID bigint,MeterCode varchar(100),LastMonthChain decimal(18,2))
                             insert into #HouseMeterDegree
                             select A.ID,A.MeterCode,
                             convert(decimal(18,2),case when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio + isnull(A0.ChildElectricQuantity,0))=0 then 0.00
                             when ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio)=0 then 100.00
                             else ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio - isnull(A0.ChildElectricQuantity,0)) * 100 / ((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * A.TransformerRatio) end) as LastMonthChain
                             from Wygl_HouseMeter A WITH(NOLOCK)
                             left join
                            (
                             select t.ParentID,sum((isnull(C1.CurrentReadDegree,0)-isnull(C0.CurrentReadDegree,0)) * T.TransformerRatio) as ChildElectricQuantity
                             from Wygl_HouseMeter T WITH(NOLOCK)
                             left join Wygl_HouseMeterDegrees C0 WITH(NOLOCK) on T.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_HouseMeterDegrees C1 WITH(NOLOCK) on T.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where T.HouseID=@HouseID and T.ParentID<>0 group by T.ParentID
                             )A0 on A0.ParentID=A.ID
                             left join Wygl_HouseMeterDegrees C0 WITH(NOLOCK) on A.MeterCode=C0.MeterCode and convert(varchar(100),C0.CurrentReadDate,23)=@LastMonthDayStart
                             left join Wygl_HouseMeterDegrees C1 WITH(NOLOCK) on A.MeterCode=C1.MeterCode and convert(varchar(100),C1.CurrentReadDate,23)=@LastMonthDayEnd
                             where A.HouseID=@HouseID and A.ID in(Select F1 From dbo.f_splitstr(@Ids,',')) and A.LayerID IN(1,2)
                             if exists(select 1 from #HouseMeterDegree a inner join Wygl_HouseMeter b WITH(NOLOCK) on a.ID=b.ID where ABS(a.LastMonthChain)>isnull(b.DeviationRange,0)) 
                             begin
                                 insert into Wygl_HouseMeterWarning(MeterID,MeterCode,MeterName,HouseID,WarningContent,DealingPeople,WarningDate,CreateUserID,UpdateUserID)
                                 select A.ID,A.MeterCode,A.MeterName,A.HouseID,'你有一个来自'+@FromUser+'的仪表月度偏差预警提醒(仪表编号:'+A.MeterCode+','+@LastMonthDayStart+'至'+@LastMonthDayEnd+',该仪表用电月偏差为'+convert(varchar(20),B.LastMonthChain)+'%,已超过所设定的偏差范围:'+convert(varchar(20),A.DeviationRange)+'%)。',convert(varchar(20),A.LeadingUserID),Getdate()," + BelleRia.Ado.SystemUsers.UserID + "," + BelleRia.Ado.SystemUsers.UserID + @" 
                                 from Wygl_HouseMeter A WITH(NOLOCK) inner join #HouseMeterDegree B on A.ID=B.ID left join system_users C WITH(NOLOCK) on C.UserID=A.LeadingUserID 
                                 where isnull(A.LeadingUserID,0)<>0 and ABS(B.LastMonthChain)>isnull(A.DeviationRange,0)

                                 insert into System_TimeMessage(ToUserID,SendUserID,Content,TypeID,WorkID,SendDateTime,WakeDateTime,BusinessDateTime,Location)
                                 select A.LeadingUserID," + BelleRia.Ado.SystemUsers.UserID + @",'你有一个来自'+@FromUser+'的仪表月度偏差预警提醒(仪表编号:'+A.MeterCode+','+@LastMonthDayStart+'至'+@LastMonthDayEnd+',该仪表用电月偏差为'+convert(varchar(20),B.LastMonthChain)+'%,已超过所设定的偏差范围:'+convert(varchar(20),A.DeviationRange)+'%)。','30452205',A.ID,Getdate(),Getdate(),Getdate(),
                                 'javascript:top.ServiceOpen(IPATH+''/PropertyManagement/Equip/HouseMeter/HouseMeterWarnInfo.aspx?ID=' + cast(a.ID as varchar(20)) + '&LastMonthDayStart='+@LastMonthDayStart+'&LastMonthDayEnd='+@LastMonthDayEnd+'&Push=1'');'
                                 from Wygl_HouseMeter A WITH(NOLOCK) inner join #HouseMeterDegree B on A.ID=B.ID left join system_users C WITH(NOLOCK) on C.UserID=A.LeadingUserID 
                                 where isnull(A.LeadingUserID,0)<>0 and ABS(B.LastMonthChain)>isnull(A.DeviationRange,0)

                                 select 1
                             end
                             else
                             begin
                                 select 0
                             end
                            ");
            // houseID arrives as a string but is bound as BigInt; a null ids list becomes an empty
            // string, and f_splitstr splits it server-side.
            ParameterList parameterArray = new ParameterList();
            parameterArray.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            parameterArray.addParameter("@Ids", SqlDbType.NVarChar, -1, ids ?? "");
            BelleRia.DataSource.Query(sbSql.ToString(), parameterArray, dt);
            // The script returns 1 when any meter exceeds its range and 0 otherwise. The result
            // maps to Code 1 or −1, and −1 also covers an empty result, so a caller cannot tell
            // "nothing to warn" from "no row".
            if (dt != null && dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    rc.Code = 1;
                }
                else
                {
                    rc.Code = -1;
                }
            }
            else
            {
                rc.Code = -1;
            }
            return rc;
        }

        /// <summary>
        /// 删除结点（包括旗下所有子结点）
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode Delete(long id,bool blnForce)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            // Unless forced, the delete is refused with Code −99 when any reading exists for the
            // meter's code. The readings themselves are never deleted by either path.
            if (!blnForce)
            {
                // count(1) always returns exactly one row, so Rows[0] exists even when there are
                // no readings.
                BelleRia.DataSource.Query(" select count(1) from Wygl_HouseMeterDegrees a with(nolock) inner join Wygl_HouseMeter b with(nolock) on b.MeterCode=a.MeterCode where b.ID =" + id, null, dt);
                if (dt.Rows[0][0].ToString() != "0")
                {
                    rc.Code = -99;
                    rc.Summary = "该仪表已经存在仪表读数记录，不能删除！";
                    return rc;
                }
            }
            StringBuilder sbSql = new StringBuilder();
            // Spare links are removed in both roles first. Descendants are then matched on
            // AncestorID containing "|id|", where the pipes stop ID 12 from matching a path that
            // holds 112. The node itself is deleted last, whether or not its own path contains its
            // ID.
            sbSql.AppendLine("Delete from Wygl_HouseMeterSpare where MeterSpareID="+id);
            sbSql.AppendLine("Delete from Wygl_HouseMeterSpare where MeterID=" + id);
            sbSql.AppendLine("Delete from Wygl_HouseMeter where AncestorID like '%|" + id + "|%'");
            sbSql.AppendLine("Delete from Wygl_HouseMeter where ID =" + id);
            // All four statements go to Execute as one text batch, and its ReturnCode is returned
            // unchanged.
            rc = BelleRia.DataSource.Execute(sbSql.ToString(), null);
            return rc;              
        }
        /// <summary>
        /// 删除本房产下所有仪表
        /// </summary>
        /// <param name="houseid"></param>
        /// <param name="blnForce"></param>
        /// <returns></returns>
        public BelleRia.Base.ReturnCode DeleteAll(long houseid, bool blnForce)
        {
            BelleRia.Base.ReturnCode rc = new BelleRia.Base.ReturnCode();
            DataTable dt = new DataTable();
            if (!blnForce)
            {
                // Same guard as Delete, widened to every meter in the house: one reading on any of
                // them blocks the non-forced delete.
                BelleRia.DataSource.Query(" select count(1) from Wygl_HouseMeterDegrees a with(nolock) inner join Wygl_HouseMeter b with(nolock) on b.MeterCode=a.MeterCode where b.HouseID =" + houseid, null, dt);
                if (dt.Rows[0][0].ToString() != "0")
                {
                    rc.Code = -99;
                    rc.Summary = "该房产下已经有仪表存在读数记录，不能删除！";
                    return rc;
                }
            }
            StringBuilder sbSql = new StringBuilder();
            // Spare links for the house are removed before the meters, and the tree paths are not
            // consulted, since every meter in the house is removed anyway.
            sbSql.AppendLine("Delete from Wygl_HouseMeterSpare where HouseID =" + houseid);
            sbSql.AppendLine("Delete from Wygl_HouseMeter where HouseID =" + houseid);
            rc = BelleRia.DataSource.Execute(sbSql.ToString(), null);
            return rc;
        }
	}
}
