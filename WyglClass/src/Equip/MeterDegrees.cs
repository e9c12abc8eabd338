/*
 * Reads and maintains meter-reading rows in Wygl_Equip_HouseMeterDegrees by building T-SQL text
 * and running it through the inherited DataSource. Most queries scope rows to one house and every
 * descendant house with a recursive CTE over CRM_HouseInfo.ParentID, either inline, in
 * #TempHouseID, or in #TempHouse from GetCteSql. Caller-supplied strWhere fragments are appended
 * after an existing WHERE clause, so they must begin with AND. Paged queries turn a page size and
 * zero-based page index into a ROW_NUMBER window and run a separate count over the same FROM text.
 * Writes go through a stored procedure (Add), IsClosing updates (Check, UnCheck and their bulk
 * forms) and an in-place edit that also re-derives the next reading (UpdateMeterDegree).
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;
using System.Text;

namespace WyglClass.Equip
{
    /// <summary>
    /// Business object bound to the meter-reading table; methods that fail usually catch the
    /// exception and return an empty table, 0, a negative code or a message string instead of
    /// throwing.
    /// </summary>
    public class MeterDegrees : BusinessBase
    {
        /// <summary>
        /// The table name handed to BusinessBase is what Del's conditional delete acts on.
        /// </summary>
        public MeterDegrees() : base("Wygl_Equip_HouseMeterDegrees")
        {
        }

        /// <summary>
        /// Validates a comma-separated list of whole numbers before it is pasted into an IN(...)
        /// clause; null or empty counts as valid, and every part must parse as a long, so "12,34"
        /// passes while "12,x" and "12,,34" fail.
        /// </summary>
        private static bool IsIdList(string ids)
        {
            // Empty input is accepted here; callers decide what an empty list means.
            if (string.IsNullOrEmpty(ids))
            {
                return true;
            }
            foreach (string part in ids.Split(','))
            {
                long value;
                if (!long.TryParse(part, out value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts charge-detail rows with IsCheck = 0 whose MeterID appears in the input table's
        /// 系统编号 column, returning the count as text.
        /// </summary>
        public string getAccountingMeterCount(DataTable InDT)
        {
            StringBuilder strSql = new StringBuilder("");

            for(int i=0;i<InDT.Rows.Count;i++)
            {
                // A DBNull cell turns into empty text through ToString, so blank and NULL cells
                // are both skipped rather than rejected.
                if (InDT.Rows[i]["系统编号"] != null && !InDT.Rows[i]["系统编号"].ToString().Equals(""))
                {
                    long meterID;
                    // One non-numeric ID aborts the whole count with "0" so that no non-numeric
                    // text reaches the IN list.
                    if (!long.TryParse(InDT.Rows[i]["系统编号"].ToString(), out meterID))
                    {
                        return "0";
                    }
                    strSql.Append(meterID.ToString() + ",");
                }
            }
            // No usable IDs at all, for example an empty table, gives "0" without touching the
            // database.
            if (strSql.ToString().Length < 1)
            {
                return "0";
            }
            // The Substring drops the trailing comma: rows "5", blank and "7" build "5,7," and end
            // up as IN(5,7).
            string sqlStr="Select Count(1) As C From Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) \n"
                        +" Where IsCheck = 0 \n"
                        +" And MeterID IN(" + strSql.ToString().Substring(0, strSql.ToString().Length - 1) + " ) \n"
                        +"  ";

            DataTable dt = new DataTable();
            try
            {
                // Query failures are swallowed; dt then has no rows and the method falls through
                // to "0".
                DataSource.Query(sqlStr, null, dt);
            }
            catch (Exception ex)
            {
            }
            if (dt.Rows.Count > 0)
            {
                // COUNT always yields one row, so a successful query returns its count here.
                return dt.Rows[0][0].ToString();
            }
            return "0";
        }

        /// <summary>
        /// 根据条件返回用量合计
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryCurrentMeterDegreesSum(string strWhere, int HouseID)
        {
            // Returned on both success and failure; after a failure it has no columns.
            DataTable dt = new DataTable();
            try
            {
                string strCTE = string.Empty;
                // A negative house ID is treated as 0, which seeds the CTE with ID = 0 instead of
                // failing.
                if (HouseID < 0) { HouseID = 0; }
                string str = string.Empty;
                // Fills #TempHouseID with the house and all its descendants: house 10 with
                // children 11 and 12, where 11 has child 13, yields 10, 11, 12 and 13. The temp
                // table lives only in this batch and is not dropped here.
                str += @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
                        select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
                        union all
                        select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
                        inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                    ";

                // A1 averages UseDegrees per meter, year and month over the same house set, and is
                // joined to the same month one year earlier: a row read in year Y month M matches
                // A1 year Y-1 month M. Rows with a nonzero RefHouseMeterDegressID are excluded,
                // and WHERE 1=1 lets strWhere start with AND.
                string FromSql = " from Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \n"
                                + " Left Join ( \n"
                                + "     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees \n"
                                + "     From Wygl_Equip_HouseMeterDegrees aa WITH(NOLOCK) \n"
                                + "     inner join #TempHouseID dd on dd.HouseID = aa.HouseID \n"
                                + "     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) \n"
                                + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                                + " Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID \n"
                                + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                                + " inner join #TempHouseID d on d.HouseID = a.HouseID \n"
                                + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " + strCTE + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                string strSqlList = str;

                // The sum covers every row passing the filters; when nothing matches, SQL returns
                // one row holding NULL.
                strSqlList = strSqlList + @" Select sum(a.UseDegrees) as UseDegrees
" + FromSql;

                // strWhere is appended verbatim after the base filter and may reference aliases A,
                // A1, B, BB, d and U.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlList += strWhere;
                }
                DataSource.Query(strSqlList, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 抄表明细表按条件返回
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryCurrentMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage, out int Total)
        {
            // dt receives the requested page and dtCount receives the total row count from a
            // separate query.
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {

                string strCTE = string.Empty;
                // Negative house IDs are clamped to 0 as in the sum query.
                if (HouseID < 0) { HouseID = 0; }
                string str = string.Empty;
                // Same subtree materialisation as queryCurrentMeterDegreesSum; both the page query
                // and the count query start with this script because each runs as its own batch.
                str += @"
                    create table #TempHouseID(HouseID bigint) 
                    ;with cte as(
	                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                    union all
	                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                inner join cte c on b.ParentID = c.ID
                    )
                    insert into #TempHouseID(HouseID)
                    select ID from cte
                
";

                // Extends the sum query's FROM with hh for house name and ordering and cs for the
                // charge name of each reading's own ChargeID.
                string FromSql = " from Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \n"
                                + " Left Join ( \n"
                                + "     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees \n"
                                + "     From Wygl_Equip_HouseMeterDegrees aa WITH(NOLOCK) \n"
                                + "     inner join #TempHouseID dd on dd.HouseID = aa.HouseID \n"
                                + "     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) \n"
                                + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                                + " Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID \n"
                                + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                                + " inner join #TempHouseID d on d.HouseID = a.HouseID \n"
                                + " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.HouseID \n"
                                + " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n"
                                + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " + strCTE + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                string strSqlList = str;

                // ROW_NUMBER orders by house OrderStr, meter type, meter OrderID, then newest
                // reading date and newest operator date; IsUsingName maps B.IsUsing 1 to the first
                // label and 0, NULL or any other value to the second. FileCount counts system_file
                // rows sharing the reading's positive FileID.
                strSqlList = strSqlList + @" select * from ( 
 Select ROW_NUMBER() over(Order By hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc,A.OperatorDate Desc) as Num,
 A.*,Case 
 When B.IsUsing=1 Then '启用' 
 When B.IsUsing=0 Then '停用' 
 Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,B.Unit, 
 Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF,  A1.UseDegrees As UpYearUseDegrees 
,(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount,cs.ChargeName  
" + FromSql;

                // The count reuses the identical FROM and filters so Total matches the rows the
                // page query numbers.
                string strSqlCount = str + @" select count(1) from( Select a.ID " + FromSql;


                // strWhere is appended to both queries so the page and the total stay consistent.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlList += strWhere;
                    strSqlCount += strWhere;
                }
                // Closes the derived table opened by "select count(1) from(".
                strSqlCount += "  ) t ";

                // CurPage is zero-based: PageSize 20 and CurPage 2 give rows 41 through 60.
                int startIndex = PageSize * CurPage + 1;
                int endIndex = PageSize * (CurPage + 1);

                // Filters the numbered derived table to the page window and keeps the ROW_NUMBER
                // order.
                strSqlList = strSqlList + ") t where t.Num between " + startIndex + " and " + endIndex + " order by t.Num ";


                DataSource.Query(strSqlList, null, dt);
                DataSource.Query(strSqlCount, null, dtCount);
                // The count query returns a single scalar cell, read from the first row and
                // column.
                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);
                return dt;
            }
            catch
            {
                // If the count fails after the page query succeeded, the returned table can hold
                // rows while Total is 0.
                Total = 0;
                return dt;
            }
        }

        /// <summary>
        /// Counts eligible unbilled readings under a house subtree, then deletes them, returning
        /// the count taken before the delete.
        /// </summary>
        public int DeleteMeterDegrees(string strWhere, int HouseID, out int Total)
        {
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {

                string strCTE = string.Empty;
                // Negative house IDs are clamped to 0 before they are pasted into the CTE text.
                if (HouseID < 0) { HouseID = 0; }
                string str = string.Empty;
                // An inline CTE, not a temp table, so it is prefixed to each statement that uses
                // the name cte.
                str += @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";

                // The {0} slot takes an extra filter; rows qualify only when IsClosing = 0,
                // CustomerChargeDetailID = 0 and OtherSystemDegreeID is NULL. Unlike the query
                // methods, A1 here averages over all houses and B joins on MeterID alone.
                string FromSql = " from Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \n"
                                + " Left Join ( \n"
                                + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                                + " From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) \n"
                                + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                                + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                                + " Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                                + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                                + " inner join cte d on d.ID = a.HouseID \n"
                                + " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n"
                                + " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n"
                                + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " + strCTE + " Where A.IsClosing=0 and A.CustomerChargeDetailID=0 {0} AND A.OtherSystemDegreeID IS NULL  \n";
                    string strSqlList = "";
                    // The delete text leaves {0} empty, so it also matches rows with a nonzero
                    // RefHouseMeterDegressID.
                    strSqlList = string.Format(FromSql, "");
                    // The count text excludes rows with a nonzero RefHouseMeterDegressID: three
                    // matching rows, one of them referencing another reading, give Total 2 while
                    // the delete removes all three.
                    string strSqlDelList = string.Format(FromSql, " and isnull(A.RefHouseMeterDegressID,0)=0");
                

                // The delete selects IDs through the same FROM text and wraps them in two
                // subqueries, closed further down.
                strSqlList = str + " delete from Wygl_Equip_HouseMeterDegrees where ID in (select ID from ( \n select A.ID \n" + strSqlList;

                string strSqlCount = str + @" select count(1) from( Select a.ID " + strSqlDelList;


                // strWhere lands inside both inner selects, so it filters the count and the delete
                // alike.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlList += strWhere;
                    strSqlCount += strWhere;
                }
                strSqlCount += "  ) t ";

                // Closes the derived table and the IN list opened when the delete text was built.
                strSqlList = strSqlList + @" ) t)";


                // The count runs first, so Total reflects the rows before they are removed.
                DataSource.Query(strSqlCount, null, dtCount);
                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);
                // The delete reuses dtCount only as a result target; its contents are not read.
                DataSource.Query(strSqlList, null, dtCount);
            }
            catch
            {
                // Any failure reports 0, including a failure of the delete after a successful
                // count.
                Total = 0;
            }
            return Total;
        }

        /// <summary>
        /// 查询当前仪表最后修改的抄表数和抄表日期
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        public DataTable getLastDegrees(string MeterID)
        {
            // Returns the meter row with LastDegree set to the newest closed reading (IsClosing =
            // 1, by CurrentReadDate), or BaseDegree when none exists. The varchar parameter is
            // converted to bigint in SQL; text that does not convert raises an error, which ends
            // in an empty table.
            string sqlStr = @"Declare @MeterID bigint 
Set @MeterID=@pMeterID 
Select A.*,
Case 
When B.CurrentReadDegree Is Null Then A.BaseDegree 
Else B.CurrentReadDegree 
End As LastDegree ,convert(varchar(10),B.CurrentReadDate,120) CurrentReadDate 
From Wygl_Equip_HouseMeter A WITH(NOLOCK) 
Left Join 
Wygl_Equip_HouseMeterDegrees B WITH(NOLOCK) On A.ID=B.MeterID And B.ID IN( 
	Select Top 1 ID From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) 
	Where IsClosing=1 And MeterID=@MeterID 
	Order By CurrentReadDate Desc 
) 
Where A.ID=@MeterID
";
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // The meter ID travels as varchar(50) and is converted by the SET into @MeterID.
                pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
                DataSource.Query(sqlStr, pl, dt);
            }
            catch { }
            // Returned empty and without columns when the query throws.
            return dt;
        }

        /// <summary>
        /// 返回当前抄表数的用量
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="CurrentReadDegree"></param>
        /// <param name="ReadDate"></param>
        /// <returns></returns>
        public decimal getUseDegrees(string MeterID,string CurrentReadDegree,string ReadDate)
        {
            // Derives usage for a new reading. The previous reading is the newest row that is
            // closed or open with a nonzero flag; without one, the meter's InstallDate and
            // BaseDegree stand in. Without a meter change since then, 150 read after 120 gives 30.
            // When a HouseMeterHistory change falls strictly between the two dates, usage restarts
            // from BaseDegree and adds those changes' LastUseDegree: current 40, base 0 and one
            // change with 25 give 65.
            string sqlStr = @"Declare @MeterID Bigint,@CurrentReadDegree decimal(16, 4),@CurrentReadDate DateTime 
Set @MeterID=@pMeterID 
Set @CurrentReadDegree=@pCurrentReadDegree 
Set @CurrentReadDate=@pReadDate 
Declare @CurrentUseDegree decimal(16, 4) 
Declare @LastReadDate Datetime,@LastReadDegree decimal(16, 4) 
Declare @IsChange Int 
Set @IsChange=0 

 SELECT @LastReadDate=A.CurrentReadDate,@LastReadDegree=A.CurrentReadDegree 
from Wygl_Equip_HouseMeterDegrees a WITH(NOLOCK) 
inner join (select MeterID,max(CurrentReadDate) CurrentReadDate 
from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where MeterID=@MeterID and (IsClosing=1 or(IsClosing=0 and flag<>0)) 
group by MeterID) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate 
Order By A.MeterID 
 
IF @LastReadDate Is Null 
Begin
 Select @LastReadDate=InstallDate,@LastReadDegree=BaseDegree 
	From Wygl_Equip_HouseMeter WITH(NOLOCK) Where ID=@MeterID 
End 
Select @IsChange=1 From Wygl_Equip_HouseMeterHistory WITH(NOLOCK) Where 
MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate 
IF @IsChange=1 
Begin 

	Select @LastReadDegree=IsNull(BaseDegree,0) From Wygl_Equip_HouseMeter WITH(NOLOCK) Where ID=@MeterID 

	Select @CurrentUseDegree=@CurrentReadDegree-@LastReadDegree+IsNull(Sum(LastUseDegree),0) From Wygl_Equip_HouseMeterHistory WITH(NOLOCK) Where 
	MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate
End 
Else 
Begin 
	Select @CurrentUseDegree=@CurrentReadDegree-IsNull(@LastReadDegree,0) 
End 

Select IsNull(@CurrentUseDegree,0) 
";
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // All three inputs travel as varchar and are converted by the SQL SET statements;
                // text that does not convert causes an error that returns 0.
                pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
                pl.addParameter("@pCurrentReadDegree", SqlDbType.VarChar, 30, CurrentReadDegree);
                pl.addParameter("@pReadDate", SqlDbType.VarChar, 30, ReadDate);
                DataSource.Query(sqlStr, pl, dt);
                // The script ends with one scalar SELECT, so the first cell is the usage, and NULL
                // becomes 0 inside the SQL.
                return PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            catch { return 0; }
        }

        /// <summary>
        /// 查询房屋下的抄表明细
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID+所有子集房屋</param>
        /// <returns></returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID)
        {
            // Returned on failure with no rows and no columns.
            DataTable dt = new DataTable();
            try
            {
                string strCTE = string.Empty;
                // Negative house IDs are clamped to 0.
                if (HouseID < 0) { HouseID = 0; }
                string str = string.Empty;
                // Inline recursive CTE covering the house and its descendants, consumed in the
                // FROM below.
                str += @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";

                // A1 here averages over every house rather than just the subtree, and B joins on
                // MeterID only.
                string FromSql = " from Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \n"
                                + " Left Join ( \n"
                                + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                                + " From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) \n"
                                + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                                + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                                + " Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                                + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                                + " inner join cte d on d.ID = a.HouseID \n"
                                + " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n"
                                + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " + strCTE + " \n"
                                + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                string strSqlList = str;


                // Same row numbering as queryCurrentMeterDegrees, plus OperatorDateF as a
                // date-time string in style 120.
                strSqlList = strSqlList + @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc,A.OperatorDate Desc) as Num,A.*,Case 
 When B.IsUsing=1 Then '启用' 
 When B.IsUsing=0 Then '停用' 
 Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,B.Unit,   
 Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
 Convert(varchar(20),A.OperatorDate,120) As OperatorDateF, 
 A1.UseDegrees As UpYearUseDegrees 
" + FromSql;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlList += strWhere;
                }

                // Closes the derived table with no page filter, so every matching row is returned
                // with its Num column.
                strSqlList += ") t ";

                DataSource.Query(strSqlList, null, dt);
                return dt;
            }
            catch
            {
                return dt;
            }
        }


        /// <summary>
        /// 查询房屋下的抄表明细
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">房屋ID+所有子集房屋</param>
        /// <returns></returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage,out int Total)
        {
            // dt receives the page and dtCount the total, as in queryCurrentMeterDegrees.
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {

                string strCTE = string.Empty;
                // Negative house IDs are clamped to 0.
                if (HouseID < 0) { HouseID = 0; }
                string str = string.Empty;
                // Inline CTE of the house subtree; it is prefixed to both the page query and the
                // count query.
                str += @";with cte as(
	                                select ID From CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";

                // cs joins through the meter's ChargeID (b.ChargeID), not the reading's, so
                // UnitPrice is the meter's current standard price.
                string FromSql = " from Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \n"
                                + " Left Join ( \n"
                                + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                                + " From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) \n"
                                + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                                + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                                + " Left Join Wygl_Equip_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                                + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                                + " inner join cte d on d.ID = a.HouseID \n"
                                + " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n"
                                + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " + strCTE +
           " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=b.ChargeID \n                               "
                                + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                string strSqlList = str;

                // Adds UnitPrice and FileCount to the row set used by the unpaged overload.
                strSqlList = strSqlList + @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc,A.OperatorDate Desc) as Num,A.*,Case 
 When B.IsUsing=1 Then '启用' 
 When B.IsUsing=0 Then '停用' 
 Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,B.Unit, cs.Price as UnitPrice, 
 Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
 A1.UseDegrees As UpYearUseDegrees 
,(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount  
" + FromSql;

                // The count shares the FROM and filters with the page query.
                string strSqlCount = str + @" select count(1) from( Select a.ID " + FromSql;


                // Appended to both statements so that paging and Total agree.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSqlList += strWhere;
                    strSqlCount += strWhere;
                }
                strSqlCount += "  ) t ";

                // Zero-based page index: PageSize 50 and CurPage 0 give rows 1 through 50.
                int startIndex = PageSize * CurPage + 1;
                int endIndex = PageSize * (CurPage + 1);

                strSqlList = strSqlList + ") t where t.Num between " + startIndex + " and " + endIndex + " order by t.Num ";


                DataSource.Query(strSqlList, null, dt);
                DataSource.Query(strSqlCount, null, dtCount);
                // The single count cell becomes Total.
                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);
                return dt;
            }
            catch
            {
                // A failure after the page query can leave rows in dt while Total is 0.
                Total = 0;
                return dt;
            }
        }

        /// <summary>
        ///  获取CTE查询需要用到的数据
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public string GetCteSql(int houseID)
        {
            // Builds script that materialises a house subtree into #TempHouse with SELECT INTO;
            // the batch must already declare @HouseID and @UserID, and is responsible for dropping
            // #TempHouse.
            StringBuilder sbScript = new StringBuilder();
            // A positive house ID seeds the recursion with that house; otherwise it is seeded with
            // every house CRM_OperatorHouse assigns to @UserID, so a user with no assignments gets
            // an empty #TempHouse.
            if (houseID > 0)
            {
                sbScript.AppendLine(";WITH cte AS (");
                sbScript.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID = @HouseID");
                sbScript.AppendLine("     UNION ALL");
                sbScript.AppendLine("     SELECT b.ID\tFROM CRM_HouseInfo b WITH(NOLOCK) ");
                sbScript.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                sbScript.AppendLine(") select ID into #TempHouse from cte");

            }else{
                sbScript.AppendLine(";WITH cte AS (");
                sbScript.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID IN(SELECT HouseID FROM dbo.CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode=@UserID)");
                sbScript.AppendLine("     UNION ALL");
                sbScript.AppendLine("     SELECT b.ID\tFROM CRM_HouseInfo b WITH(NOLOCK) ");
                sbScript.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                sbScript.AppendLine(") select ID into #TempHouse from cte");
            }
            // Each branch appends text, so the returned script is non-empty for every houseID.
            return sbScript.ToString();
        }

        /// <summary>
        /// 查询房屋下的要抄表的公共设备，按户表的公共设备返回信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
        {
            // Takes everything in one call: page size 1,000,000 at page 0 asks for rows 1 through
            // 1,000,000, and the total is discarded.
            int total = 0;
            DataTable dt = queryHouseMeter(strWhere, HouseID, 1000000, 0, out total);
            return dt;
        }

        /// <summary>
        /// Lists meters, not readings, together with their previous and latest readings, as one
        /// batch returning a page table and a count table.
        /// </summary>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int CurrentPage, out int totalCount)
        {
            // Stays 0 unless the count result set comes back.
            totalCount = 0;
            string strCTE = string.Empty;
            string sqlCTE = string.Empty;
            string ZSqlWhere = string.Empty;
            string strSql = string.Empty;
            string temp_strSql = string.Empty;

            try
            {

                if (HouseID < 0) { HouseID = 0; }
                // Only with a positive house is every reading subquery and the meter list joined
                // to #TempHouse, aliased hh.
                if (HouseID > 0)
                {
                    strCTE = " inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
                }
                // Text that fills #TempHouse from either the given house or the operator's
                // assigned houses.
                sqlCTE = GetCteSql(HouseID);
                // @HouseID is declared varchar and compared against an ID, relying on implicit
                // conversion. #MeterDegreesList ranks each meter's readings newest first by date,
                // then degree; rank 1 goes to #LastMeterDegrees and rank 2 to
                // #LastMeterDegreesBefore. Readings on days 1, 2 and 3 give rank 1 to day 3 and
                // rank 2 to day 2.
                ZSqlWhere = @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID.ToString() + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + SystemUsers.UserID + @" 
" + sqlCTE + @" SELECT ROW_NUMBER() OVER(PARTITION BY a.MeterID ORDER BY a.CurrentReadDate DESC,a.CurrentReadDegree DESC) num, 
 a.MeterID,a.CurrentReadDegree,a.CurrentReadDate  INTO #MeterDegreesList  
 FROM Wygl_Equip_HouseMeterDegrees a WITH ( NOLOCK ) " + strCTE +
" SELECT MeterID,CurrentReadDegree,CurrentReadDate INTO #LastMeterDegrees FROM  " +
" #MeterDegreesList WHERE num=1  " +
" SELECT MeterID,CurrentReadDegree,CurrentReadDate INTO #LastMeterDegreesBefore FROM  " +
" #MeterDegreesList WHERE num=2  "
;

                // F is each meter's reading with the highest ID, while G is the newest by date.
                // LastReadDegree takes BaseDegree when F is tied to a history record, otherwise G,
                // then F.LastReadDegree, then BaseDegree or 0. LastReadDate falls back from G to
                // F, the latest checked charge CalcEndDate, BaseDate, then InstallDate. G1 is the
                // year-earlier monthly average.
                strSql = "Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,a.MeterTypeID,a.OrderId) RowIndex,\r\n A.*,F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,\n F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees,F.Remark AS RemarkF,F.OtherSystemDegreeID, \n D.HouseName,BB.ParamValueName As MeterTypeName \n,isnull(SC.CustomerName,'') AS CustomerName \n,isnull(RC.CustomerName,'') AS RentCustomerName \n "
                        + " ,CASE WHEN ISNULL(his.ID,0) > 0 THEN ISNULL(A.BaseDegree, 0) When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree \n When F.LastReadDegree IS Not Null Then  F.LastReadDegree  \n When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, \n CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) \n When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121) \n WHEN GG.CalcEndDate IS NOT NULL Then Convert(varchar(10),GG.CalcEndDate,121) \n WHEN A.BaseDate IS NOT NULL Then Convert(varchar(10),A.BaseDate,121) \n ELSE Convert(varchar(10),A.InstallDate,121) End As LastReadDate, \n CONVERT(VARCHAR(10), lastBefore.CurrentReadDate, 121) AS LastReadDateBefore,lastBefore.CurrentReadDegree AS LastReadDegreeBefore, \n G1.UseDegrees As UpYearReadDegree,cs.ChargeName,cs.Price as CurrentPrice \n"
                        + " from Wygl_Equip_HouseMeter A WITH(NOLOCK) \n"
                        + strCTE
                        + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n"
                        + " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \n"
                        + " Left Join Wygl_Equip_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN ( \r\n SELECT MAX(a.ID) from Wygl_Equip_HouseMeterDegrees a WITH(NOLOCK) " + strCTE + " GROUP BY a.MeterID)  \n"
                        + " Left Join #LastMeterDegrees G On A.ID=G.MeterID \n "
                        + " LEFT JOIN #LastMeterDegreesBefore lastBefore ON a.ID = lastBefore.MeterID \n"
                        + " Left Join ( \n"
                        + "     Select a.MeterID,Year(a.CurrentReadDate) As Year,Month(a.CurrentReadDate) As Month,avg(IsNull(a.UseDegrees,0)) As UseDegrees \n"
                        + "     From Wygl_Equip_HouseMeterDegrees a WITH(NOLOCK) \n"
                        + strCTE
                        + " Group By a.MeterID,Year(a.CurrentReadDate),Month(a.CurrentReadDate) \n"
                        + " ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) \n"
                        + " LEFT JOIN ( \n"
                        + "     SELECT a.MeterID,MAX(a.CalcEndDate) CalcEndDate \n"
                        + "     FROM dbo.Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) \n"
                        + strCTE
                        + "     WHERE a.IsCheck=1 GROUP BY a.MeterID \n"
                        + " ) GG ON GG.MeterID=a.ID \n"
                        +
                        " Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 \n" +
                        " Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 \n" +
                        " Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID \n " +
                        " Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID \n " +
                        " Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID \n " +
                        " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n " +
                        " LEFT JOIN Wygl_Equip_HouseMeterHistory his WITH(NOLOCK) ON his.ID=f.HouseMeterHistoryID \n";

                // For users other than session ID "1" and with no CTE script, rows are limited by
                // matching pipe-delimited AncestorID paths against the operator's houses: an
                // AncestorID containing "|15|" matches house 15. A missing session value throws,
                // which ends in an empty table.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1") && sqlCTE == "")
                {
                    strSql += " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    strSql += " Where 1=1 ";
                }
                // Meters with a nonzero RefMeterID are left out of both the page and the count.
                strSql += " AND ISNULL(a.RefMeterID,0)=0 \n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                }

                // Zero-based page window over RowIndex.
                int startIndex = PageSize * CurrentPage + 1;
                int endIndex = PageSize * (CurrentPage + 1);


                //临时表
                //根据当前抄的房屋取得他相关的所有数据
                temp_strSql = ZSqlWhere
                + "select * from ( \r\n"
                + strSql
                + ") meter where meter.RowIndex between " + startIndex + " and " + endIndex + " \r\n";


                // The count wraps the same strSql without the window, so it counts every matching
                // meter.
                temp_strSql = temp_strSql + "select count(meter.ID) from ( \r\n" + strSql + ") meter \r\n";

                temp_strSql += "Drop Table #LastMeterDegrees \n";
                temp_strSql += "DROP TABLE #LastMeterDegreesBefore \n";
                if (HouseID > 0)
                {
                    temp_strSql += " drop table #TempHouse \r\n";
                }

                DataSet inDataSet = new DataSet();
                DataSource.QueryDataSet(temp_strSql, null, inDataSet);
                // Only read when the second result set arrived; otherwise totalCount remains 0.
                if (inDataSet.Tables.Count > 1)
                {
                    totalCount = PublicFuction.CNullToInt(inDataSet.Tables[1].Rows[0][0]);
                }
                // The first result set is the page.
                return inDataSet.Tables[0];
            }
            catch (Exception ex)
            {
                // On any failure the caller gets a fresh table with no columns, and totalCount
                // stays 0.
                DataTable dt = new DataTable();
                return dt;
            }
        }

        /// <summary>
        /// Returns the HouseID of a meter, or 0 when the meter row is missing; query errors
        /// propagate to the caller's try block.
        /// </summary>
        private int GetHouseIDByMeterID(string MeterID)
        {
            int houseID = 0;
            string strSql = "SELECT HouseID FROM dbo.Wygl_Equip_HouseMeter WITH(NOLOCK) WHERE ID=@pMeterID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            if (dt.Rows.Count > 0)
            {
                houseID = PublicFuction.CNullToInt(dt.Rows[0]["HouseID"]);
            }
            return houseID;
        }

        /// <summary>
        /// 按公共设备寻找所有的公共设备返回抄表明细表抄表需要的信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="MeterID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, string MeterID,int HouseID)
        {
            DataTable dt = new DataTable();
            string strCTE;
            try
            {
                string strSql = string.Empty;

                if (HouseID < 0) { HouseID = 0; }
                // With no house given, the meter's own house is used; a meter without a house
                // leaves 0, which makes GetCteSql fall back to the operator's houses.
                if (HouseID == 0)
                {
                    HouseID = GetHouseIDByMeterID(MeterID);
                }
                // Script that creates #TempHouse; dropped at the end of this batch.
                strCTE = GetCteSql(HouseID);

                // #LastMeterDegrees holds the chosen meter's readings at its latest
                // CurrentReadDate, so a tie on date yields several rows. F and G1 also filter on
                // @pMeterID, so other meters in the same houses come back with NULL reading
                // columns, LastReadDegree from BaseDegree or 0, and LastReadDate from InstallDate.
                strSql += @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID.ToString() + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + SystemUsers.UserID + @" 
" + strCTE + @" 
 SELECT A.MeterID,A.CurrentReadDegree,A.CurrentReadDate Into #LastMeterDegrees 
" +
" from Wygl_Equip_HouseMeterDegrees a WITH(NOLOCK)  \n" +
" inner join( \n" +
"     select MeterID,max(CurrentReadDate) CurrentReadDate \n" +
"     from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where MeterID=@pMeterID \n" +
"     group by MeterID \n" +
" ) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate and a.MeterID = @pMeterID \n" +
        " Order By A.MeterID \n" +
        " Select A.*,\n" +
        " F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,\n" +
        " F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees, \n" +
        " D.HouseName,BB.ParamValueName As MeterTypeName, \n" +
        " isnull(SC.CustomerName,'') AS CustomerName, \n" +
        " isnull(RC.CustomerName,'') AS RentCustomerName, \n" +
        " CASE When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree When F.LastReadDegree IS Not Null Then  F.LastReadDegree When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, \n" +
        " CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121) " +
        " When F.LastReadDate IS NULL Then Convert(varchar(10),A.InstallDate,121) End As LastReadDate,G1.UseDegrees As UpYearReadDegree \n" +
        " from Wygl_Equip_HouseMeter A WITH(NOLOCK) \n" +
        " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
        " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID  \n" +
        " Left Join Wygl_Equip_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN (SELECT MAX(ID) from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where MeterID = @pMeterID)  \n" +
        " Left Join #LastMeterDegrees G On A.ID=G.MeterID \n" +
        " --去年同期 \n" +
        " Left Join ( \n" +
        "     Select MeterID,Year(CurrentReadDate) As Year,Month(CurrentReadDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
        "     From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where MeterID = @pMeterID \n" +
        "     Group By MeterID,Year(CurrentReadDate),Month(CurrentReadDate) \n" +
        " ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) \n" +
        " Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 \n" +
        " Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 \n" +
        " Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID \n " +
        " Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID \n " +
        " Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID \n";


                // Uses SystemUsers.UserID here rather than the session value, with the same
                // ancestor-path restriction as the paged overload.
                if (SystemUsers.UserID != 1 && strCTE == "")
                {
                    strSql += " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    strSql += " Where 1=1 ";
                }

                // Whichever WHERE was chosen, the listed meters must belong to houses in
                // #TempHouse.
                strSql += " And D.ID in(select ID from #TempHouse) \n";

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                }

                // Orders by house, meter type and meter order, then drops this batch's own temp
                // table.
                strSql += " Order By D.OrderStr,A.MeterTypeID,A.OrderID \n  Drop Table #LastMeterDegrees \n";

                if (strCTE != "")
                {
                    strSql += " drop table #TempHouse \r\n";
                }
                ParameterList pl = new ParameterList();
                // @pMeterID is referenced both in the temp-table script and in the F and G1
                // subqueries.
                pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
                DataSource.Query(strSql, pl, dt);
                return dt;
            }
            catch
            {
                // Returns the empty table when any step, including GetHouseIDByMeterID, throws.
                return dt;
            }
        }

        /// <summary>
        /// Fills the unused amounts with "0" and leaves Remark empty, passing sale, rent and flag
        /// through.
        /// </summary>
        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName, string SaleID, string RentID, string Flag)
        {
            return Add(ID, CurrentReadDegree, "0", "0", "0", CurrentReadDate, ReaderName, "", SaleID, RentID, Flag);
        }

        /// <summary>
        /// Shortest form: amounts "0", Remark, sale and rent empty, and flag "0".
        /// </summary>
        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName)
        {
            return Add(ID, CurrentReadDegree, "0", "0", "0", CurrentReadDate, ReaderName, "", "", "","0");
        }

        /// <summary>
        /// Passes usage and charge sum through, with remaining degree "0" and flag "0".
        /// </summary>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentChargeSum, string CurrentReadDate, string ReaderName)
        {
            return Add(ID, CurrentReadDegree, UseDegree, "0", CurrentChargeSum, CurrentReadDate, ReaderName, "", "", "","0");
        }

        /// <summary>
        /// Saves a reading through the stored procedure Wygl_Equip_Charge_HouseMeterDegrees_Add and
        /// returns its ReturnCode, with Summary replaced by the procedure's own message on failure.
        /// </summary>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentRemainDegree, string CurrentChargeSum, string CurrentReadDate, string ReaderName, string Remark, string SaleID, string RentID, string Flag)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(ID));
                pl.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentReadDegree));
                pl.addParameter("@UseDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(UseDegree));
                pl.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentRemainDegree));
                pl.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentChargeSum));
                // The date is parsed and re-emitted as yyyy-MM-dd text so the procedure always
                // receives one format.
                pl.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, PublicFuction.CStrToDate(CurrentReadDate).ToString("yyyy-MM-dd"));
                pl.addParameter("@ReaderName", SqlDbType.VarChar, 20, ReaderName);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                // The acting user comes from the web session, so this needs an active HttpContext.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                pl.addParameter("@SaleID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(SaleID));
                pl.addParameter("@RentID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(RentID));
                pl.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CStrToInt(Flag));

                DataTable dt = new DataTable();

                rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeterDegrees_Add", pl, dt);
                // Codes of -100 or below mean the procedure failed; when its first returned cell
                // is positive, the second column carries the message to show.
                if (rc.Code <= -100)
                {//执行存储过程出错
                    if(dt!=null && dt.Rows.Count>0)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        {
                            rc.Summary = dt.Rows[0][1].ToString();
                        }
                    }
                }
                pl.clareParameters();
            }
            catch (Exception ex)
            {
                // Exceptions become code -999 with the message passed through GetReplacedMessage.
                rc.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 更新是否录入特殊标记
        /// </summary>
        /// <param name="SalesID"></param>
        /// <param name="RentID"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public bool UpdateCopyMeterDegree(string SalesID, string RentID, int Flag)
        {
            try
            {
                string WhereSql = string.Empty;
                string Sql = string.Empty;
                long recordID;
                // Exactly one of SalesID and RentID must be non-empty; both empty or both filled
                // return false, and a null argument throws and is caught as false.
                if (SalesID.Length == 0 && RentID.Length > 0)
                {
                    // The ID must parse as a long before it is pasted into the WHERE text.
                    if (!long.TryParse(RentID, out recordID))
                    {
                        return false;
                    }
                    WhereSql = " and RentRecordID=" + recordID;
                }
                else if (SalesID.Length > 0 && RentID.Length == 0)
                {
                    if (!long.TryParse(SalesID, out recordID))
                    {
                        return false;
                    }
                    WhereSql = " and SalesRecordID=" + recordID;
                }
                else
                {
                    return false;
                }
                // Clearing (Flag 0) is refused while any closed reading of the record is tied to a
                // charge detail with PaidChargeSum above 0.
                if (Flag == 0)
                {
                    #region
                    DataTable dt = GetMeterDegree(WhereSql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        return false;
                    }
                    #endregion
                    // Only rows currently flagged are reset.
                    Sql = "update Wygl_Equip_HouseMeterDegrees set flag=0 where flag>0 " + WhereSql;
                }
                else if (Flag >= 1)
                {
                    // Any positive Flag is written to every reading of the sale or rent record;
                    // negative values fall through to false.
                    Sql = "update Wygl_Equip_HouseMeterDegrees set flag=" + Flag + "  where 1=1 " + WhereSql;
                }
                else
                {
                    return false;
                }
                ReturnCode rc = DataSource.Execute(Sql, null);
                // Only negative codes count as failure, so code 0 still returns true.
                if (rc.Code < 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SqlWhere is pasted after existing conditions and must start with " and"; the second
        /// SELECT returns closed readings that match it and whose charge detail has a positive
        /// PaidChargeSum.
        /// </summary>
        public DataTable GetMeterDegree(string SqlWhere)
        {
            DataTable dt = new DataTable();
            string Sql = "declare @CurrRID bigint\r\n";
            Sql += "select  @CurrRID = Max(ID)  \r\n";
            Sql += "from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where 1=1" + SqlWhere + "\r\n";
            Sql += "select * from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where (IsClosing=1  " + SqlWhere + " and CustomerChargeDetailID in (select id from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where PaidChargeSum>0))\r\n";
            DataSource.Query(Sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 删除指定的抄表数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int Del(int ID)
        {
            try
            {
                // Conditions are accumulated on the base parameters, and IsClosing=0 keeps closed
                // readings from being deleted.
                base.Parameters.addConditions("AND", "ID=" + ID.ToString());
                base.Parameters.addConditions("AND", "IsClosing=0 ");
                // The result of the base class delete is returned unchanged.
                return this.submit(BusinessBase.OperatorType.Delete);
            }
            catch
            {
                return -100;//未知错误
            }
        }

        /// <summary>
        /// 批量删除未计费抄表信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int DelAll(string ID)
        {
            try
            {
                // Anything other than a whole-number list is rejected with -100 before it reaches
                // the dynamic SQL.
                if (!IsIdList(ID))
                {
                    return -100;
                }
                // The first Exec returns the number of deletable rows (open and without a charge
                // detail) before anything is removed; the next two delete those rows and then rows
                // whose RefHouseMeterDegressID points at the given IDs. For "4,5,6" with 6 closed,
                // the method returns 2.
                string strSql = " Declare @ID varchar(1000)  \n" +
                    " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "'" +
                    " Declare @ExecStr varchar(8000) \n" +
                    " Set @ExecStr='Select Count(*) As Count From Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) Where ID In ('+@ID+') And IsClosing=0 and CustomerChargeDetailID=0 '  \n" +
                        " Exec(@ExecStr) \n" +
                    " Set @ExecStr=' Delete Wygl_Equip_HouseMeterDegrees Where ID IN ('+@ID+')  And IsClosing=0 and CustomerChargeDetailID=0 ' \n" +
                        " Exec(@ExecStr) \n" +

                    "Set @ExecStr=' Delete Wygl_Equip_HouseMeterDegrees Where RefHouseMeterDegressID IN ('+@ID+')  And IsClosing=0 and CustomerChargeDetailID=0 ' \n" +
                        " Exec(@ExecStr) \n" +

                        "";

                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                // -2 means the count result set came back without rows.
                if (dt.Rows.Count < 1)
                {
                    return -2;
                }
                else
                {
                    // The first result set is the pre-delete count, returned as the method's
                    // result.
                    return PublicFuction.CNullToInt(dt.Rows[0][0]);
                }
            }
            catch
            {
                return -100;//未知错误
            }

        }

        /// <summary>
        /// 抄表确认
        /// </summary>
        /// <param name="CID">抄表ID</param>
        /// <returns>1:成功，否则返回错误信息</returns>
        public string Check(string CID)
        {
            string Return = "1";
            try
            {
                // The ID list is pasted into IN(...) below, so only whole-number lists continue.
                if (!IsIdList(CID))
                {
                    throw new Exception("抄表ID格式错误");
                }
                        StringBuilder strSql = new StringBuilder();
                        // Gathers the given readings plus any positive SubHouseMeterDegressID1/2
                        // they reference; UNION removes duplicates, so a sub-reading listed twice
                        // is closed once.
                        strSql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                        strSql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                        strSql.AppendLine("SELECT ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                        strSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Equip_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                        strSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Equip_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                        
                        // Only rows still open are set to IsClosing = 1.
                        strSql.AppendLine("UPDATE Wygl_Equip_HouseMeterDegrees SET IsClosing=1");
                        strSql.AppendLine("FROM Wygl_Equip_HouseMeterDegrees a");
                        strSql.AppendLine("INNER JOIN @TempID b ON a.ID=b.HouseMeterDegressID");
                        strSql.AppendLine("WHERE a.IsClosing=0");

                        ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
                        // A code of 0 or below is turned into an exception whose message becomes
                        // the return value; success returns "1".
                        if (rc.Code <= 0)
                        {
                            throw new Exception(rc.Summary);
                        }

            }
            catch (Exception ex)
            {
                Return = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return Return;
        }

        /// <summary>
        /// 反确认
        /// </summary>
        /// <param name="CID">抄表ID</param>
        /// <returns></returns>
        public string UnCheck(string CID)
        {
            string Return = "1";
            try
            {
                // Whole-number lists only, since the IDs are pasted into the SQL.
                if (!IsIdList(CID))
                {
                    throw new Exception("抄表ID格式错误");
                }
                // Gathers the same set of readings and sub-readings as Check does.
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                strSql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                strSql.AppendLine("SELECT ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Equip_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Equip_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");

                // Blocks reopening when any gathered reading is tied to a charge detail that
                // neither corrects another nor has been corrected (no row's CorrectID points to it
                // and its own CorrectID is 0), or has ischangeable = 0.
                string strSqlCharge = strSql.ToString() + @" SELECT 1 FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND (CustomerChargeDetailID IN 
(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) or ischangeable=0 )
";
                DataTable dt = new DataTable();

                ReturnCode rc = DataSource.Query(strSqlCharge, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Any blocking row aborts before the update runs.
                    throw new Exception("仪表费用已经计算产生");
                }
                    // Reopens closed readings and clears CustomerChargeDetailID, skipping those
                    // still tied to an uncorrected charge detail; because of NOT IN semantics, a
                    // NULL CustomerChargeDetailID is skipped too.
                    strSqlCharge = strSql.ToString() + @" UPDATE Wygl_Equip_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND  IsClosing=1 AND CustomerChargeDetailID NOT IN 
(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK)  left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0)) 
";
                    rc = DataSource.Execute(strSqlCharge, null);
                    if (rc.Code <= 0)
                    {
                        throw new Exception(rc.Summary);
                    }




            }
            catch (Exception ex)
            {
                Return = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return Return;
        }

        /// <summary>
        /// 按条件确认
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string CheckAll(string strWhere, int HouseID)
        {
            string Return = "1";
            try
            {
                string strCTE = string.Empty;
                string strSql = string.Empty;
                // A positive house limits the update to that subtree; otherwise no house
                // restriction is added.
                if (HouseID > 0)
                {
                    strCTE = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strSql = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                // Closes every open reading not imported from another system (OtherSystemDegreeID
                // is NULL) under the optional house scope; strWhere may reference A and B.
                string Sql = strCTE + "UPDATE Wygl_Equip_HouseMeterDegrees SET IsClosing=1 \r\nFROM Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \r\nLEFT JOIN Wygl_Equip_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n"+strSql+"where A.IsClosing=0 AND A.OtherSystemDegreeID IS NULL ";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    Sql += strWhere;
                }
                ReturnCode rc = DataSource.Execute(Sql, null);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                Return = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return Return;
        }

        /// <summary>
        /// 按条件反确认
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string UnCheckAll(string strWhere, int HouseID)
        {
            string Return = "1";
            try
            {
                string strCTE = string.Empty;
                string strSql = string.Empty;
                // Default WHERE so strWhere can begin with AND.
                string strWhereSQL = " where 1=1 ";
                if (HouseID > 0)
                {
                    strCTE = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID)
                            ";
                    strSql = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                else
                {
                    // Without a house, rows are limited to the session user's houses through the
                    // same ancestor-path match as queryHouseMeter.
                    strWhereSQL = " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \n Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString();
                }

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strWhereSQL += strWhere;
                }
                // Counts readings in scope tied to an uncorrected charge detail, whether open or
                // closed; any count above 0 blocks the whole operation.
                string Sql = strCTE + @"SELECT count(1) CNT FROM Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) 
LEFT JOIN Wygl_Equip_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID 
"+strSql+strWhereSQL+" AND CustomerChargeDetailID IN (SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) \r\n";
                DataTable dt = new DataTable();
                ReturnCode rc1 = DataSource.Query(Sql, null, dt);
                if (rc1.Code <= 0)
                {
                    throw new Exception(rc1.Summary);
                }
                if (dt != null && dt.Rows.Count>0)
                {
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                    {
                        throw new Exception("仪表费用已经计算产生");
                    }
                }
                    // Reopens closed, non-imported readings in scope and clears their charge link,
                    // skipping those tied to uncorrected charge details.
                    Sql = strCTE + "UPDATE Wygl_Equip_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 \r\nFROM Wygl_Equip_HouseMeterDegrees A WITH(NOLOCK) \r\nLEFT JOIN Wygl_Equip_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n" + strSql + strWhereSQL+"AND IsClosing=1  AND A.OtherSystemDegreeID IS NULL AND CustomerChargeDetailID NOT IN \r\n(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) \r\n";
                    rc1 = DataSource.Execute(Sql, null);
                    if (rc1.Code <= 0)
                    {
                        throw new Exception(rc1.Summary);
                    }
            }
            catch (Exception ex)
            {
                Return = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return Return;
        }

        /// <summary>
        /// 获取当前仪表的抄表最后一次读数，用于判定是否允许更改为小于此数值
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        public string GetCurrentMeterDegree(string MeterID)
        {
            DataTable dtOut = new DataTable();
            // Takes the newest closed reading by CurrentReadDate; open readings are ignored.
            string strCurrentReadDegree = " SELECT TOP 1 CurrentReadDegree FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=1 AND MeterID = @pMeterID ORDER BY CurrentReadDate DESC ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
            DataSource.Query(strCurrentReadDegree, pl, dtOut);
            if (dtOut.Rows.Count < 1)
            {
                // A meter with no closed reading yields "0".
                return "0";
            }
            else
            {
                // A NULL column arrives as DBNull rather than null, so it yields DBNull's empty
                // text rather than "0".
                return dtOut.Rows[0][0] == null ? "0" : dtOut.Rows[0][0].ToString();
            }
        }

        /// <summary>
        /// Returns "true" when the meter has at least one open (IsClosing = 0) reading, otherwise
        /// "false".
        /// </summary>
        public string IsCloingMeterCopyDegree(string MeterID)
        {
            DataTable dtOut = new DataTable();
            string strIsCloingMeterCopyDegree = " SELECT top 1 1 FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=0 AND MeterID = @pMeterID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
            DataSource.Query(strIsCloingMeterCopyDegree, pl, dtOut);
            if (dtOut != null && dtOut.Rows.Count > 0)
            {
                return "true";
            }
            return "false";
        }

        public string IsMeterCopyDegreeAfterChange(string MeterID, string ID)
        {
            DataTable dtOut = new DataTable();
            // "true" when any reading is dated after the given history record's ChangeDate; when
            // that record does not exist the subquery is NULL, the comparison never holds, and the
            // result is "false".
            string strIsCloingMeterCopyDegree = " SELECT top 1 1 FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE MeterID = @pMeterID And CurrentReadDate > (select ChangeDate from Wygl_Equip_HouseMeterHistory WITH(NOLOCK) where ID =@pID )";
            ParameterList pl = new ParameterList();
            pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
            pl.addParameter("@pID", SqlDbType.VarChar, 50, ID);
            DataSource.Query(strIsCloingMeterCopyDegree, pl, dtOut);
            if (dtOut != null && dtOut.Rows.Count > 0)
            {
                return "true";
            }
            return "false";
        }

        public string UpdateMeterDegree(string MeterID, string ID, string Degree, string CurrentReadDate, string ReaderID, string ReaderName, string OldDegree, string OldCurrentReadDate, string OldReaderID, string OldReaderName, string Remark)
        {
            // Used only after a successful update, to log what changed.
            SystemOperationLog SLog = new SystemOperationLog();
            string Return = "1";
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Dynameter is looked up by the meter's meterID column and defaults to 1 in the
                // usage formulas when NULL.
                strSql.AppendLine("declare @RoundType1 TINYINT,@RoundType2 TINYINT,@Dynameter decimal(18,4)");
                strSql.AppendLine("select @Dynameter=Dynameter from Wygl_Equip_HouseMeter WITH(NOLOCK) where meterID=@pMeterID");
                // The identity column numbers the edited reading and its sub-readings 1..n so the
                // WHILE loop can walk them by index.
                strSql.AppendLine("DECLARE @TempID TABLE(ID BIGINT IDENTITY,DegressID BIGINT)");
                strSql.AppendLine("INSERT INTO @TempID(DegressID)");
                strSql.AppendLine("SELECT @pID");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID=@pID");
                strSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID=@pID");

                strSql.AppendLine("DECLARE @Count INT,@index INT");
                strSql.AppendLine("SELECT @Count=COUNT(*) FROM @TempID");
                strSql.AppendLine("SELECT @index=1");
                // Each pass edits one reading and then re-derives the next reading of the same
                // meter, where "next" means the smallest higher ID, not the next date.
                strSql.AppendLine("WHILE(@index<=@Count)");
                strSql.AppendLine("BEGIN");
                strSql.AppendLine(" DECLARE @DegressID BIGINT ");
                strSql.AppendLine(" SELECT @DegressID=DegressID FROM @TempID WHERE ID=@index");
                // Both rounding types are reset each pass, so a reading without a charge standard
                // rounds to 0 decimals.
                strSql.AppendLine(" SELECT @RoundType1=0,@RoundType2=0");
                // RoundType1 comes from the edited reading's charge standard, and RoundType2 from
                // the next reading's.
                strSql.AppendLine(" SELECT @RoundType1 = RoundType from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where id = @DegressID)");
                strSql.AppendLine(" SELECT @RoundType2 = RoundType from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) where id IN(");
                strSql.AppendLine(" SELECT TOP 1 ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(SELECT MeterID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID)AND ID>@DegressID ORDER BY ID)) ");
                //--更改当前的抄表读数信息
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET CurrentReadDegree= @pDegree,CurrentReadDate=@pReadDate,ReaderID=@pReaderID WHERE ID=@DegressID");
                // Recomputes usage after the new degree, date and reader are written: 150 against
                // a LastReadDegree of 120 with a multiplier of 10 gives 300.
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET UseDegrees=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@DegressID");
                // The charge is usage times the stored CurrentPrice, rounded to RoundType1 places.
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET CurrentChargeSum=round(UseDegrees*CurrentPrice,@RoundType1) WHERE ID=@DegressID");
                //--如果没有下一年度的仪表读数，只更新上次读数
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET [LastReadDegree]=@pDegree,LastReadDate=@pReadDate WHERE id IN(");
                // The next reading's LastReadDegree and LastReadDate take the edited values; every
                // sub-reading in the loop receives the same @pDegree.
                strSql.AppendLine(" SELECT TOP 1 ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSql.AppendLine(" SELECT MeterID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID)");
                //--如果有下一年度的仪表读数，除更新上次读数外，同时需要更新掉费用
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET [UseDegrees]=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE id IN(");
                // Re-derives the next reading's usage from its unchanged CurrentReadDegree and its
                // new LastReadDegree.
                strSql.AppendLine(" SELECT TOP 1 ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSql.AppendLine(" SELECT MeterID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID) ");
                // Its charge is recomputed with RoundType2; without a next reading, these three
                // updates affect no rows.
                strSql.AppendLine(" UPDATE Wygl_Equip_HouseMeterDegrees SET CurrentChargeSum=round(UseDegrees*CurrentPrice,@RoundType2) WHERE id IN( ");
                strSql.AppendLine(" SELECT TOP 1 ID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSql.AppendLine(" SELECT MeterID FROM Wygl_Equip_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID) ");
                strSql.AppendLine(" SELECT @index=@index+1");
                strSql.AppendLine("END");

                ParameterList pl = new ParameterList();
                pl.addParameter("@pMeterID", SqlDbType.VarChar, 50, MeterID);
                pl.addParameter("@pID", SqlDbType.VarChar, 50, ID);
                pl.addParameter("@pDegree", SqlDbType.VarChar, 30, Degree);
                pl.addParameter("@pReadDate", SqlDbType.VarChar, 30, CurrentReadDate);
                pl.addParameter("@pReaderID", SqlDbType.VarChar, 50, ReaderID);

                ReturnCode rc = DataSource.Execute(strSql.ToString(), pl);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                else
                {
                    // A log entry is written only when the degree, date or reader actually
                    // changed; a remark alone is not logged.
                    if (Degree != OldDegree || CurrentReadDate != OldCurrentReadDate || ReaderID != OldReaderID)
                    {
                        string Remarks = "仪表[" + MeterID + "]抄表信息更改：";
                        if (Degree != OldDegree)
                        {
                            Remarks = Remarks + " 抄表读数由" + OldDegree + "改为" + Degree;
                        }
                        if (CurrentReadDate != OldCurrentReadDate)
                        {
                            Remarks = Remarks + " 抄表日期由" + OldCurrentReadDate + "改为" + CurrentReadDate;
                        }
                        if (ReaderID != OldReaderID)
                        {
                            Remarks = Remarks + " 抄表人由" + OldReaderName + "改为" + ReaderName;
                        }
                        if (Remark != "")
                        {
                            Remarks =Remarks + " 修改原因：" + Remark;
                        }
                        // Logs under the session user with the client's host address, so this
                        // needs an active HttpContext.
                        SLog.add(HttpContext.Current.Session["UserID"].ToString(), Remarks, HttpContext.Current.Request.UserHostAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                // Database or logging failures return the replaced exception message instead of
                // "1".
                Return = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return Return;
        }
    }
}
