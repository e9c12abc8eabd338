/*
 * Builds T-SQL text for meter readings in a property-charge system and runs it through the
 * inherited DataSource. It lists readings and meters under a house subtree with paging, sums
 * usage, and works out usage since the last accepted reading. It also adds readings through a
 * stored procedure, deletes unclosed readings, and toggles the IsClosing flag singly or in bulk.
 * When a reading is edited, the change carries over to the next reading of the same meter. Numeric
 * inputs pass through ToSqlNumbers and quoted text through ToSqlText before concatenation. Several
 * methods read Session["UserID"], so they need a live HttpContext with a session. Most methods
 * catch failures and return an empty table, "0", false or an error message.
 */
using BelleRia;
using BelleRia.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using System.Web;
using BelleRia.Ado;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;


namespace WyglClass.Charge
{
    /// <summary>
    /// 仪表读数类
    /// </summary>
    public class MeterDegrees : BelleRia.BusinessBase
    {
        /// <summary>
        /// Passes the readings table name to the base class; Del's base.submit call goes through
        /// this binding.
        /// </summary>
        public MeterDegrees()
            : base("Wygl_Charge_HouseMeterDegrees")
        {
        }
        /// <summary>
        /// 获取仪表错误数量
        /// </summary>
        /// <param name="InDT"></param>
        /// <returns></returns>
        public string getAccountingMeterCount(DataTable InDT)
        {
            // Collects each non-empty "系统编号" value followed by a comma, e.g. rows 12, blank, 15
            // give "12,15,".
            System.Text.StringBuilder MeterIDs = new System.Text.StringBuilder("");
            for (int i = 0; i < InDT.Rows.Count; i++)
            {
                // A DBNull cell passes the null test, but its ToString() is "", so the second test
                // skips it too.
                if (InDT.Rows[i]["系统编号"] != null && !InDT.Rows[i]["系统编号"].ToString().Equals(""))
                {
                    MeterIDs.Append(InDT.Rows[i]["系统编号"].ToString() + ",");
                }
            }
            // With no usable IDs the method returns "0" without touching the database.
            if (MeterIDs.ToString().Length < 1)
            {
                return "0";
            }
            // Substring drops the trailing comma, and ToSqlNumbers drops items that are not
            // numbers, e.g. "12,ab,15" becomes "12,15". The query counts charge-detail rows still
            // at IsCheck = 0 for those meters. If every item is dropped, the IN list is empty and
            // the query fails. The empty catch then leaves Dt without rows, and the method returns
            // "0".
            string SQLStr = "Select Count(*) As C From Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) \n"
                 + " Where IsCheck = 0 \n" + " And MeterID IN(" + ToSqlNumbers(MeterIDs.ToString().Substring(0, MeterIDs.ToString().Length - 1)) + " ) \n " + " ";
            DataTable Dt = new DataTable();
            try
            {
                // Any database error is swallowed here, so failure and "no rows" both end in the
                // "0" return.
                DataSource.Query(SQLStr, null, Dt);
            }
            catch
            { }
            if (Dt.Rows.Count > 0)
            {
                // Returns the first cell as text, e.g. "3" when three unchecked detail rows
                // reference the meters.
                return Dt.Rows[0][0].ToString();
            }
            return "0";
        }
        /// <summary>
        /// 仪表抄表查询-计算抄表量应付合计
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryCurrentMeterDegreesSum(string strWhere, int HouseID)
        {
            DataTable Dt = new DataTable();
            try
            {
                string SQLStr = string.Empty;
                // A negative ID is clamped to 0 before it is spliced into the SQL, so the CTE then
                // starts from house 0.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // Recursive CTE: the anchor selects the given house, and each recursion adds
                // houses whose ParentID is already in cte. For example, house 5 with children 8
                // and 9, where 8 has child 12, yields {5, 8, 9, 12}.
                string SQLHead = @";with cte as(
	                                select ID,ParentID,HouseName,AncestorID,OrderStr from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID,b.ParentID,b.HouseName,b.AncestorID,b.OrderStr from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";

                // Shared FROM/WHERE tail. A1 averages each meter's usage per calendar month and
                // joins on the same month one year earlier. A2 is the reading whose
                // CurrentReadDate equals this row's LastReadDate. The inner join to cte keeps only
                // houses in the subtree. The tail ends inside a WHERE that excludes rows with a
                // nonzero RefHouseMeterDegressID, so any appended condition must begin with AND or
                // OR.
                string SQLEnd = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n"
                        + " Left Join ( \n" + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                        + " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                        + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                        + " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate \n"
                        + " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                        + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                        + " inner join cte d on d.ID = a.HouseID \n"
                        + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID "
                        + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                SQLStr += SQLHead;
                // Produces a single row with the total A.UseDegrees over the joined, filtered
                // rows; it is NULL when nothing matches.
                SQLStr += " Select sum(a.UseDegrees) as UseDegrees\n" + SQLEnd;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    // strWhere is appended verbatim after the fixed WHERE, so it must be a
                    // complete continuation such as " AND A.MeterID=7".
                    SQLStr += strWhere;
                }
                DataSource.Query(SQLStr, null, Dt);
                return Dt;
            }
            catch
            {
                // On any failure the caller gets the table as filled so far, usually empty, with
                // no error signal.
                return Dt;
            }
        }
        /// <summary>
        /// 仪表抄表查询
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="HouseID">房间id</param>
        /// <returns></returns>
        public DataTable queryCurrentMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage, out int Total)
        {
            // Dt receives the requested page and Dt1 the single-cell total count.
            DataTable Dt = new DataTable();
            DataTable Dt1 = new DataTable();
            try
            {
                string SQLStr = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                string SQLHead =
                 @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";


                string SQLHeadCount = "";
                // Unlike the other tails, A2 here also requires A.ID <> A2.ID, so a reading never
                // matches itself as its own predecessor. It also joins hh for house name and
                // order, and cs for the charge-standard name.
                string SQLEnd = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n"
                        + " Left Join ( \n" + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                        + " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                        + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                        + " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID \n"
                        + " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                        + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                        +" inner join cte d on d.ID = a.HouseID \n inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID "
                        + "\n left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID "
                        + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID "
                        + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                SQLStr += SQLHead;
                // Numbers rows by house order, meter type, meter order, then newest reading first.
                // The derived table opened here is closed at the paging step below, after strWhere
                // is added. IsUsing 1 maps to one label, and 0 or NULL to the other.
                // LastUseDegrees falls back to 0, and FileCount counts system_file rows only when
                // FileID is positive.
                SQLStr += @" select * from ( 
 Select ROW_NUMBER() over(Order By hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,
A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName, 
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF,  A1.UseDegrees As UpYearUseDegrees,ISNULL(A2.UseDegrees,0) As LastUseDegrees
,(select count(1) from system_file f where f.fileid=a.FileID and fileid >0) as FileCount  
,cs.ChargeName  
" + SQLEnd;

                // The count query repeats the CTE head because a CTE belongs to a single
                // statement. It uses the same tail and filter, so Total counts exactly the rows
                // that are paged.
                SQLHeadCount = SQLHead + " select count(*) from( Select a.ID " + SQLEnd;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLStr += strWhere;
                    SQLHeadCount +=  strWhere;
                }
                SQLHeadCount += "  ) t ";
                // CurPage is zero-based: PageSize 20 and CurPage 2 give rows 41 to 60, and CurPage
                // 0 gives rows 1 to 20.
                int FromNum = PageSize * CurPage + 1;
                int ToNum = PageSize * (CurPage + 1);
                // Closes the derived table opened in the SELECT and keeps only the requested Num
                // window in order.
                SQLStr += ") t where t.Num between " + FromNum + " and " + ToNum + " order by t.Num ";

                // The page and the count run as two separate round trips; if only the second
                // fails, the catch returns the filled page with Total set to 0.
                DataSource.Query(SQLStr, null, Dt);
                DataSource.Query(SQLHeadCount, null, Dt1);
                // The count query always yields one row, so Rows[0][0] is the filtered total.
                Total = PublicFuction.CNullToInt(Dt1.Rows[0][0]);
                return Dt;
            }
            catch
            {
                Total = 0;
                return Dt;
            }
        }
        /// <summary>
        /// 上期抄表数、抄表日期
        /// </summary>
        /// <returns></returns>
        public DataTable getLastDegrees(string MeterID)
        {
            // @MeterID must be a single number: an empty or comma-separated value makes the SET
            // invalid, the catch swallows the error and an empty table comes back. The left join
            // picks the newest closed (IsClosing = 1) reading. LastDegree is that reading's
            // CurrentReadDegree, or the meter's BaseDegree when there is none. Style 120 cut to 10
            // characters gives yyyy-mm-dd.
            string Str = "Declare @MeterID bigint \nSet @MeterID=" + ToSqlNumbers(MeterID) + " \nSelect A.*,\nCase " +
                "\nWhen B.CurrentReadDegree Is Null Then A.BaseDegree \nElse B.CurrentReadDegree \nEnd"
                + " As LastDegree ,convert(varchar(10),B.CurrentReadDate,120) CurrentReadDate \nFrom Wygl_Charge_HouseMeter A WITH(NOLOCK) "
                + "\nLeft Join "
                + "\nWygl_Charge_HouseMeterDegrees B WITH(NOLOCK) On A.ID=B.MeterID And B.ID IN( "
                + "\n\tSelect Top 1 ID From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) "
                + "\n\tWhere IsClosing=1 And MeterID=@MeterID "
                + "\n\tOrder By CurrentReadDate Desc "
                + "\n) "
                + "\nWhere A.ID=@MeterID";
            DataTable Dt = new DataTable();
            try
            {
                DataSource.Query(Str, null, Dt);
            }
            catch
            { }
            // One row when the meter exists, otherwise an empty table; query errors also give an
            // empty table.
            return Dt;
        }
        /// <summary>
        /// 获取用量
        /// </summary>
        public decimal getUseDegrees(string MeterID, string CurrentReadDegree, string ReadDate)
        {
            // The previous reading is the one at the latest CurrentReadDate among readings that
            // are closed, or unclosed with a nonzero flag. With none, the meter's InstallDate and
            // BaseDegree stand in. When a history row has a ChangeDate strictly between the
            // previous and current dates, the base is re-read and the summed LastUseDegree is
            // added. Example: base 0, current 30, history 40 gives 70. Otherwise usage is current
            // minus previous, e.g. 150 − 100 = 50.
            string Str = "Declare @MeterID Bigint,@CurrentReadDegree decimal(16, 4),@CurrentReadDate DateTime " +
                "\nSet @MeterID=" + ToSqlNumbers(MeterID) + " " +
                "\nSet @CurrentReadDegree=" + ToSqlNumbers(CurrentReadDegree) + " " +
                "\nSet @CurrentReadDate='" + ToSqlText(ReadDate) + "' " +
                "\nDeclare @CurrentUseDegree decimal(16, 4) " +
                "\nDeclare @LastReadDate Datetime,@LastReadDegree decimal(16, 4) " +
                "\nDeclare @IsChange Int " +
                "\nSet @IsChange=0 " +
                "\nSELECT @LastReadDate=A.CurrentReadDate,@LastReadDegree=A.CurrentReadDegree " +
                "\nfrom Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) " +
                "\ninner join (select MeterID,max(CurrentReadDate) CurrentReadDate " +
                "\nfrom Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID=@MeterID and (IsClosing=1 or(IsClosing=0 and flag<>0)) " +
                "\ngroup by MeterID) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate " +

                "\nOrder By A.MeterID " +
                "\nIF @LastReadDate Is Null " +
                "\nBegin" +
                "\n Select @LastReadDate=InstallDate,@LastReadDegree=BaseDegree " +
                "\n	From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID " +
                "\nEnd " +
                "\nSelect @IsChange=1 From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where " +
                "\nMID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate " +
                "\nIF @IsChange=1 " +
                "\nBegin " +
                "\n	Select @LastReadDegree=IsNull(BaseDegree,0) From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID " +
                "\n	Select @CurrentUseDegree=@CurrentReadDegree-@LastReadDegree+IsNull(Sum(LastUseDegree),0) From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where " +
                "\n	MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate" +
                "\nEnd " +
                "\nElse " +
                "\nBegin " +
                "\n	Select @CurrentUseDegree=@CurrentReadDegree-IsNull(@LastReadDegree,0) " +
                "\nEnd " +
                "\nSelect IsNull(@CurrentUseDegree,0) ";
            DataTable Dt = new DataTable();
            try
            {
                // The batch ends with a single-value SELECT wrapped in IsNull, so the first cell
                // is the usage; any failure, including a malformed number or date, yields 0.
                DataSource.Query(Str, null, Dt);
                return PublicFuction.CNullToDec(Dt.Rows[0][0]);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// 仪表抄表查询
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="HouseID">房间id</param>
        /// <returns></returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID)
        {
            // Non-paged variant. A2 matches any reading on the same calendar day as LastReadDate
            // and does not exclude the row itself.
            DataTable Dt = new DataTable();
            try
            {
                string SQLStr = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                string SQLHead = @";with cte as(
	                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";

                // This WHERE has no RefHouseMeterDegressID filter, so linked readings appear here
                // but not in the paged overload.
                string SQLEnd = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n"
                        + " Left Join ( \n" + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                        + " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                        + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                        + " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 \n"
                        + " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                        + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                        +" inner join cte d on d.ID = a.HouseID \n inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID "
                        + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID "
                        + " Where 1=1 \n";
                SQLStr += SQLHead;
                // Num is computed but no page window is applied, and the outer select has no ORDER
                // BY, so SQL Server does not guarantee row order.
                SQLStr += @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName
,B.MeterName ,B.LineName,  
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees 
" + SQLEnd;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLStr += strWhere;
                }
                // Closes the derived table opened in the SELECT, after strWhere has been applied
                // inside it.
                SQLStr += ") t ";
                DataSource.Query(SQLStr, null, Dt);
                return Dt;
            }
            catch
            {
                return Dt;
            }
        }

        /// <summary>
        /// 仪表抄表查询
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="HouseID">房间id</param>
        /// <returns></returns>
        public DataTable queryMeterDegrees(string strWhere, int HouseID, int PageSize, int CurPage, out int Total)
        {
            // Paged variant of the query above: linked readings are excluded, FileCount is added
            // and a separate total is returned.
            DataTable Dt = new DataTable();
            DataTable Dt1 = new DataTable();
            try
            {
                string SQLStr = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                string SQLHead = @";with cte as(
	                                select ID From CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID + @"
	                                union all
	                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) 
		                            inner join cte c on b.ParentID = c.ID
                                )
";
                string SQLHeadCount = "";
                string SQLEnd = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n"
                        + " Left Join ( \n" + " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n"
                        + " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" + " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n"
                        + " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n"
                        + " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 \n"
                        + " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n"
                        + " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n"
                        +" inner join cte d on d.ID = a.HouseID \n inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID "
                        + " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID "
                        + " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";
                SQLStr += SQLHead;
                SQLStr += @" select * from ( 
 Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case 
When B.IsUsing=1 Then '启用' 
When B.IsUsing=0 Then '停用' 
Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,  
Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, 
A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees
,(select count(1) from system_file f where f.fileid=a.FileID and fileid >0) as FileCount  
" + SQLEnd;

                // The count shares the CTE head, tail and strWhere, so Total matches the paged
                // filter.
                SQLHeadCount = SQLHead + " select count(*) from( Select a.ID " + SQLEnd;
                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLStr += strWhere;
                    SQLHeadCount+= strWhere;
                }
                SQLHeadCount += "  ) t ";
                // Zero-based paging, e.g. PageSize 15 and CurPage 1 give rows 16 to 30.
                int FromNum = PageSize * CurPage + 1;
                int ToNum = PageSize * (CurPage + 1);
                SQLStr += ") t where t.Num between " + FromNum + " and " + ToNum + " order by t.Num ";
                
                DataSource.Query(SQLStr, null, Dt);
                DataSource.Query(SQLHeadCount, null, Dt1);
                // On success Total holds the filtered count; on any exception the catch sets it to
                // 0.
                Total = PublicFuction.CNullToInt(Dt1.Rows[0][0]);
                
                return Dt;
            }
            catch
            {
                Total = 0;
                return Dt;
            }
        }

        /// <summary>
        /// 获取房间及下级房间临时表语句
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public string GetCteSql(int houseID)
        {
            // Returns SQL that copies the house and all its descendants into #TempHouse. It reads
            // a @HouseID variable the caller must declare earlier in the same batch. For houseID 0
            // or less it returns an empty string, so callers must then avoid referencing
            // #TempHouse.
            StringBuilder SQLStr = new StringBuilder();
            if (houseID > 0)
            {
                SQLStr.AppendLine(";WITH cte AS (");
                SQLStr.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID = @HouseID");
                SQLStr.AppendLine("     UNION ALL");
                SQLStr.AppendLine("     SELECT b.ID	FROM CRM_HouseInfo b WITH(NOLOCK) ");
                SQLStr.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                SQLStr.AppendLine(")select ID into #TempHouse from cte");
            }
            return SQLStr.ToString();
        }
        /// <summary>
        /// 仪表抄表查询
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="HouseID">房间id</param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
        {
            int totalCount = 0;
            // A page size of 1,000,000 on page 0 covers rows 1 to 1,000,000, which in practice
            // returns every meter.
            return queryHouseMeter(strWhere, HouseID, 1000000, 0, out totalCount);
        }
        /// <summary>
        /// Builds one batch that returns two result sets, the requested page and the total count,
        /// then drops the temporary tables. The whole batch runs through QueryDataSet.
        /// </summary>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int CurrentPage, out int totalCount)
        {
            totalCount = 0;
            try
            {
                string SQLStr = string.Empty;
                string SQLHead = string.Empty;

                string cteStr = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // The join to #TempHouse is spliced into the meter query and into each subquery
                // that reads readings or charge details, so all of them stay within the subtree;
                // with no house it is empty.
                if (HouseID > 0)
                {
                    cteStr = " inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
                }
                // @UserID is taken from the session; a missing UserID throws here and the catch
                // returns an empty table. #LastMeterDegrees holds each meter's reading at its
                // latest CurrentReadDate.
                SQLHead = @"
 Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID.ToString() + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
" + GetCteSql(HouseID) + @" SELECT A.MeterID,A.CurrentReadDegree,A.CurrentReadDate Into #LastMeterDegrees 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  
" + cteStr + @" inner join (select a.MeterID,max(a.CurrentReadDate) CurrentReadDate 
from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  
" + cteStr + @" group by a.MeterID) b   
on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate 
 ";
                // F is the reading with the highest ID per meter and G is the latest-dated one.
                // LastReadDegree is the meter's BaseDegree when F belongs to a meter-history
                // change. Otherwise it is G's degree, then F's LastReadDegree, then BaseDegree or
                // 0. LastReadDate tries G, F, the latest CalcEndDate of checked charge details,
                // BaseDate, then InstallDate. Each active rent or sale row joined per house yields
                // its own output row.
                SQLStr = @"Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,a.MeterTypeID,a.OrderId) RowIndex,
 A.*,F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,
 F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees, 
 D.HouseName,BB.ParamValueName As MeterTypeName 
,isnull(SC.CustomerName,'') AS CustomerName 
,isnull(RC.CustomerName,'') AS RentCustomerName 
 ,CASE WHEN ISNULL(his.ID,0) > 0 THEN ISNULL(A.BaseDegree, 0) When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree 
 When F.LastReadDegree IS Not Null Then  F.LastReadDegree  
 When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, 
 CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) 
 When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121) 
 WHEN GG.CalcEndDate IS NOT NULL Then Convert(varchar(10),GG.CalcEndDate,121) 
 WHEN A.BaseDate IS NOT NULL Then Convert(varchar(10),A.BaseDate,121) 
 ELSE Convert(varchar(10),A.InstallDate,121) End As LastReadDate, 
 G1.UseDegrees As UpYearReadDegree,cs.ChargeName,cs.Price as CurrentPrice 
 from Wygl_Charge_HouseMeter A WITH(NOLOCK) 
 " + cteStr +
 @" Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
 Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN ( 
 SELECT MAX(a.ID) from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) " + cteStr + @" GROUP BY a.MeterID) 
 Left Join #LastMeterDegrees G On A.ID=G.MeterID 
 Left Join ( 
     Select a.MeterID,Year(a.CurrentReadDate) As Year,Month(a.CurrentReadDate) As Month,avg(IsNull(a.UseDegrees,0)) As UseDegrees 
     From Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) " + cteStr + @"
 Group By a.MeterID,Year(a.CurrentReadDate),Month(a.CurrentReadDate) 
 ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) 
 LEFT JOIN ( 
     SELECT a.MeterID,MAX(a.CalcEndDate) CalcEndDate 
     FROM dbo.Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) " + cteStr + @"
     WHERE a.IsCheck=1 GROUP BY a.MeterID 
 ) GG ON GG.MeterID=a.ID 
 Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 
 Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 
 Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID 
  Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID 
  Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID 
 left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID 
 LEFT JOIN Wygl_Charge_HouseMeterHistory his WITH(NOLOCK) ON his.ID=f.HouseMeterHistoryID 
  ";


                // User "1" gets no restriction. Other users keep only houses whose pipe-delimited
                // path overlaps an operator grant. Example: house 12 with AncestorID "|1|5|" forms
                // "|1|5|12|", which matches '%|5|%' when house 5 is granted. Both branches leave
                // the WHERE open for the AND clauses that follow.
                if (HttpContext.Current.Session["UserID"].ToString() != "1")
                {
                    SQLStr += @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = @UserID 
";
                }
                else
                {
                    SQLStr += " Where 1=1 ";
                }


                // Meters that point to another meter through RefMeterID are left out.
                SQLStr += "\n AND ISNULL(a.RefMeterID,0)=0 \n";

                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLStr += strWhere;
                }
                // Zero-based paging over RowIndex, e.g. PageSize 50 and CurrentPage 0 give rows 1
                // to 50.
                int FromNum = PageSize * CurrentPage + 1;
                int ToNum = PageSize * (CurrentPage + 1);
                // SQLStr is embedded twice: once filtered to the page and once counted whole.
                // Table 0 is the page and table 1 the total.
                SQLHead += @"" +
@"select * from ( 
" + SQLStr + @") meter where meter.RowIndex between " + FromNum + " and " + ToNum + @" 
";
                SQLHead += @"select count(meter.ID) from ( 
" + SQLStr + @") meter 
";
                // Temporary tables are dropped at the end of the same batch; #TempHouse exists
                // only when a house was given, so its drop is conditional too.
                SQLHead += @"Drop Table #LastMeterDegrees 
";
                if (HouseID > 0)
                {
                    SQLHead += @" drop table #TempHouse 
";
                }
                DataSet DS = new DataSet();
                DataSource.QueryDataSet(SQLHead, null, DS);
                // If the count result set is missing, totalCount stays at 0.
                if (DS.Tables.Count > 1)
                {
                    totalCount = PublicFuction.CNullToInt(DS.Tables[1].Rows[0][0]);
                }
                return DS.Tables[0];
            }
            catch (Exception)
            {
                // Any failure, including a missing session UserID, gives an empty table and a
                // totalCount of 0.
                DataTable ds = new DataTable();
                return ds;
            }
        }

        /// <summary>
        /// 仪表抄表查询
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="HouseID">房间id</param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, string MeterID, int HouseID)
        {
            DataTable Dt = new DataTable();
            try
            {
                // MeterID is reduced to digits-only items before being spliced into the SQL.
                MeterID = ToSqlNumbers(MeterID);
                string SQLStr = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                string SQLHead = @"
 Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID.ToString() + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + @" 
 SELECT  A.MeterID,A.CurrentReadDegree,A.CurrentReadDate  Into #LastMeterDegrees 
from  Wygl_Charge_HouseMeterDegrees   a  WITH(NOLOCK)  
inner   join   (select   MeterID,max(CurrentReadDate)   CurrentReadDate 
		from   Wygl_Charge_HouseMeterDegrees WITH(NOLOCK)  
 group   by   MeterID)b    
 on   a.MeterID=b.MeterID   and   a.CurrentReadDate=b.CurrentReadDate and  a.MeterID = " + MeterID + @" 
 Order By A.MeterID 
 
 --去年同期 为大于上期减去一年且等于上期去年年份的最近一次 
 /* 
 Select DISTINCT B.MeterID,B.CurrentReadDegree,B.CurrentReadDate Into #UpYearMeterDegrees 
 From #LastMeterDegrees A Left Join Wygl_Charge_HouseMeterDegrees B WITH(NOLOCK) 
 On A.MeterID=B.MeterID And Year(B.CurrentReadDate)=(Year(GETDATE())-1) 
	And B.CurrentReadDate>DATEADD(Year,-1,A.CurrentReadDate)  
	And  B.IsClosing=1 
 Where B.ID IS Not Null
 Order By B.MeterID,B.CurrentReadDate 
 
 */ 

 Select A.*,
 F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,
 F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees,  
 D.HouseName,BB.ParamValueName As MeterTypeName 
,isnull(SC.CustomerName,'') AS  CustomerName --业主姓名 
,isnull(RC.CustomerName,'') AS  RentCustomerName --租户姓名 
 ,CASE 
 When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree    
 When F.LastReadDegree IS Not Null Then  F.LastReadDegree  
 When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) 
 End As LastReadDegree,CASE 
 When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121)   
 When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121)  
 When F.LastReadDate IS NULL Then  Convert(varchar(10),A.InstallDate,121) 
 End As LastReadDate, 
 G1.UseDegrees As UpYearReadDegree 
 from Wygl_Charge_HouseMeter A WITH(NOLOCK) 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue 
 Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID  
 Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN (SELECT MAX(ID) from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = " + MeterID + @")  
 Left Join #LastMeterDegrees G On A.ID=G.MeterID 
 --去年同期 
 Left Join ( 
 Select MeterID,Year(CurrentReadDate) As Year,Month(CurrentReadDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees 
 From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = " + MeterID + @" 
 Group By MeterID,Year(CurrentReadDate),Month(CurrentReadDate) 
 ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) 
 Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 
 Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 
 Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID 
  Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID 
  Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID 
  ";
                SQLStr += SQLHead;


                // Same operator-permission rule as the paged overload: user "1" sees every house
                // and others only their granted paths.
                if (HttpContext.Current.Session["UserID"].ToString() != "1")
                {
                    SQLStr += @" Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  
  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' 
 where  x.operatorcode = @UserID 
";
                }
                else
                {
                    SQLStr += " Where 1=1 ";
                }
                if (HouseID > 0)
                {
                    // The house filter uses the ancestor-path match, not the recursive CTE:
                    // '%|5|%' keeps house 5 and every house below it.
                    SQLStr += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
                }

                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLStr += strWhere;
                }
                // The ORDER BY sorts the result, then the same batch drops the temporary table;
                // the last line is only an SQL comment.
                SQLStr += " Order By D.OrderStr,A.MeterTypeID,A.OrderID \n "
                        + "  Drop Table #LastMeterDegrees \n"
                         + " --Drop Table #UpYearMeterDegrees ";
                DataSource.Query(SQLStr, null, Dt);
                return Dt;
            }
            catch
            {
                return Dt;
            }
        }

        /// <summary>
        /// 新增仪表抄表
        /// </summary>
        /// <param name="ID">仪表Id</param>
        /// <param name="CurrentReadDegree">抄表读数</param>
        /// <param name="CurrentReadDate">抄表日期</param>
        /// <param name="ReaderName">抄表人</param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName, string SaleID, string RentID, string Flag)
        {

            // Leaves usage, remaining amount and charge sum at "0" and forwards the sale, rent and
            // flag values to the full overload.
            return Add(ID, CurrentReadDegree, "0", "0", "0", CurrentReadDate, ReaderName, SaleID, RentID, Flag);
        }

        /// <summary>
        /// 新增仪表抄表
        /// </summary>
        /// <param name="ID">仪表Id</param>
        /// <param name="CurrentReadDegree">最近读数</param>
        /// <param name="CurrentReadDate">抄表日期</param>
        /// <param name="ReaderName">抄表人</param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName)
        {

            // Same defaults as above, with empty sale and rent IDs and flag "0".
            return Add(ID, CurrentReadDegree, "0", "0", "0", CurrentReadDate, ReaderName, "", "", "0");
        }
        /// <summary>
        /// 新增仪表抄表
        /// </summary>
        /// <param name="ID">仪表Id</param>
        /// <param name="CurrentReadDegree">抄表读数</param>
        /// <param name="UseDegree">使用量</param>
        /// <param name="CurrentChargeSum">应付</param>
        /// <param name="CurrentReadDate">抄表日期</param>
        /// <param name="ReaderName">抄表人</param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentChargeSum, string CurrentReadDate, string ReaderName)
        {
            // The remaining amount defaults to "0", and the caller supplies usage and charge sum.
            return Add(ID, CurrentReadDegree, UseDegree, "0", CurrentChargeSum, CurrentReadDate, ReaderName, "", "", "0");
        }
        /// <summary>
        /// 新增仪表抄表
        /// </summary>
        /// <param name="ID">仪表Id</param>
        /// <param name="CurrentReadDegree">抄表读数</param>
        /// <param name="UseDegree">使用量</param>
        /// <param name="CurrentRemainDegree">余额</param>
        /// <param name="CurrentChargeSum">应付</param>
        /// <param name="CurrentReadDate">抄表日期</param>
        /// <param name="ReaderName">抄表人</param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentRemainDegree, string CurrentChargeSum, string CurrentReadDate, string ReaderName, string SaleID, string RentID, string Flag)
        {
            // Converts the inputs to typed parameters and runs the Charge_HouseMeterDegrees_Add
            // procedure. The read date is parsed and sent as yyyy-MM-dd text, and the entering
            // user comes from the session. The ReturnCode from RunProc is returned as is. When its
            // Code is −100 or lower, the procedure's own message is copied into Summary.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList prams = new ParameterList();
                prams.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(ID));
                prams.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentReadDegree));
                prams.addParameter("@UseDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(UseDegree));
                prams.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentRemainDegree));
                prams.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentChargeSum));
                prams.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, PublicFuction.CStrToDate(CurrentReadDate).ToString("yyyy-MM-dd"));
                prams.addParameter("@ReaderName", SqlDbType.VarChar, 20, ReaderName);
                //录入人从Session中获取
                prams.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                prams.addParameter("@SaleID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(SaleID));
                prams.addParameter("@RentID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(RentID));
                prams.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CStrToInt(Flag));
                DataTable Result = new DataTable();
                returnCode = DataSource.RunProc("Charge_HouseMeterDegrees_Add", prams, Result);
                if (returnCode.Code <= -100)
                {
                    if (Result != null && Result.Rows.Count > 0)
                    {
                        // The first column of the result row works as a flag; only when it is
                        // positive is the second column taken as the message.
                        if (PublicFuction.CNullToInt(Result.Rows[0][0]) > 0)
                        {
                            returnCode.Summary = Result.Rows[0][1].ToString();
                        }
                    }
                }
                prams.clareParameters();
            }
            catch (Exception ex)
            {
                // An exception becomes Code −999 with the message passed through
                // GetReplacedMessage; the parameter list is then not cleared.
                returnCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                returnCode.Code = -999;
            }
            return returnCode;
        }
        /// <summary>
        /// 更新抄表标记
        /// </summary>
        /// <param name="SalesID"></param>
        /// <param name="RentID"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public bool UpdateCopyMeterDegree(string SalesID, string RentID, int Flag)
        {
            try
            {
                string Where = string.Empty;
                string SQLStr = string.Empty;
                // Exactly one of SalesID and RentID must be non-empty; both or neither returns
                // false. A null argument throws, and the catch turns that into false.
                if (SalesID.Length == 0 && RentID.Length > 0)
                {
                    Where = " and RentRecordID=" + ToSqlNumbers(RentID);
                }
                else if (SalesID.Length > 0 && RentID.Length == 0)
                {
                    Where = " and SalesRecordID=" + ToSqlNumbers(SalesID);
                }
                else
                {
                    return false;
                }
                DataTable DT;
                // Flag 0 clears the flags only if no closed reading of that record has a paid
                // charge detail (PaidChargeSum > 0); otherwise it returns false without updating.
                if (Flag == 0)
                {
                    DT = GetMeterDegree(Where);
                    if (DT != null && DT.Rows.Count > 0)
                    {
                        return false;
                    }
                    SQLStr = "update Wygl_Charge_HouseMeterDegrees set flag=0 where flag>0 " + Where;

                }
                else if (Flag > 0)
                {

                    // A positive flag is written to every reading of the sale or rent record,
                    // whatever its current flag.
                    SQLStr = "update Wygl_Charge_HouseMeterDegrees set flag=" + Flag + "  where 1=1 " + Where;
                }
                else
                {
                    return false;
                }

                ReturnCode ret = DataSource.Execute(SQLStr, null);
                // Only a negative Code counts as failure, so a Code of 0 still returns true.
                if (ret.Code < 0)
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

        public DataTable GetMeterDegree(string SqlWhere)
        {
            DataTable table = new DataTable();
            string switchH = @"declare @CurrRID bigint
 select  @CurrRID = Max(ID)  
from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where 1=1" + SqlWhere + @"
select * from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where (IsClosing=1  " + SqlWhere
                + @" and CustomerChargeDetailID in (select id from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where PaidChargeSum>0))
";
            DataSource.Query(switchH, null, table);
            return table;
        }



        /// <summary>
        /// 删除仪表抄表
        /// </summary>
        /// <param name="ID">记录Id</param>
        /// <returns></returns>
        public int Del(int ID)
        {
            try
            {
                // The IsClosing = 0 condition means closed readings are never deleted through this
                // path; the result is base.submit's return value.
                base.Parameters.addConditions("AND", "ID=" + ID.ToString());
                base.Parameters.addConditions("AND", "IsClosing=0 ");
                return base.submit(BelleRia.BusinessBase.OperatorType.Del);
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 批量删除仪表抄表
        /// </summary>
        /// <param name="ID">记录Id</param>
        /// <returns>删除成功返回影响行数 -2：数据不存在 -100：异常</returns>
        public int DelAll(string ID)
        {
            try
            {
                // The comma list goes into dynamic SQL run with Exec. The first Exec returns how
                // many of the listed readings are unclosed, before anything is deleted. The next
                // two delete those readings and any unclosed readings linked to them through
                // RefHouseMeterDegressID. The returned number counts only the listed rows, not the
                // linked ones.
                string Str = " Declare @ID varchar(1000)  \n Set @ID='" + ToSqlNumbers(ID) + "' \n"
                        + " Declare @ExecStr varchar(8000) \n Set @ExecStr='Select Count(*) As Count From  Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) Where ID In ('+@ID+') And IsClosing=0 '  \n Exec(@ExecStr) \n Set @ExecStr=' "
                        + "Delete Wygl_Charge_HouseMeterDegrees Where ID IN ('+@ID+')  And IsClosing=0 ' \n Exec(@ExecStr) \n" +
                        "Set @ExecStr=' Delete Wygl_Charge_HouseMeterDegrees Where RefHouseMeterDegressID IN ('+@ID+')  And IsClosing=0 ' \n Exec(@ExecStr) \n";
                DataTable Dt = new DataTable();
                DataSource.Query(Str, null, Dt);
                // No result row gives −2; otherwise the pre-delete count, e.g. IDs "4,5,6" with 6
                // closed returns 2.
                if (Dt.Rows.Count < 1)
                {
                    return -2;
                }
                else
                {
                    return PublicFuction.CNullToInt(Dt.Rows[0][0]);
                }

            }
            catch
            {
                return -100;
            }
        }


        /// <summary>
        /// 审核抄表
        /// </summary>
        /// <param name="CID">记录Id</param>
        /// <returns></returns>
        public string Check(string CID)
        {
            string RetStr = "1";
            try
            {
                CID = ToSqlNumbers(CID);
                StringBuilder strSQL = new StringBuilder();
                // The table variable collects the listed readings plus their
                // SubHouseMeterDegressID1 and SubHouseMeterDegressID2 sub-readings. UNION removes
                // duplicates, so each reading is updated once.
                strSQL.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                strSQL.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                strSQL.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");


                // Only readings still at IsClosing = 0 are closed, so running this twice does not
                // touch readings that are already closed.
                strSQL.AppendLine("UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=1");
                strSQL.AppendLine("FROM Wygl_Charge_HouseMeterDegrees a");
                strSQL.AppendLine("INNER JOIN @TempID b ON a.ID=b.HouseMeterDegressID");
                strSQL.AppendLine("WHERE a.IsClosing=0");

                ReturnCode rc = DataSource.Execute(strSQL.ToString(), null);
                // A Code of zero or less is raised as an exception, so the method then returns the
                // replaced message instead of "1".
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }

            }
            catch (Exception ex)
            {
                RetStr = new PublicFrame().GetReplacedMessage(ex.Message);

            }
            return RetStr;
        }
        /// <summary>
        /// 取消审核抄表
        /// </summary>
        /// <param name="CID">记录Id</param>
        /// <returns></returns>
        public string UnCheck(string CID)
        {
            string RetStr = "1";
            try
            {
                CID = ToSqlNumbers(CID);
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                strSQL.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                strSQL.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                // Checking is refused when any reading in the expanded set has a
                // CustomerChargeDetailID that exists in the charge-detail table, or has
                // ischangeable = 0. The error message raised is the one in the following lines.
                string switchS1 = strSQL.ToString() + @" SELECT 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND (CustomerChargeDetailID IN 
(SELECT ID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK)) or ischangeable=0 )
";
                DataTable Dt = new DataTable();
                ReturnCode Ret = DataSource.Query(switchS1, null, Dt);
                if (Ret.Code <= 0)
                {
                    throw new Exception(Ret.Summary);
                }
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    throw new Exception("仪表费用已经计算产生");
                }
                // Reopens the expanded set: closed readings with no existing charge detail go back
                // to IsClosing = 0, and their CustomerChargeDetailID is reset to 0.
                switchS1 = strSQL.ToString() + " UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND " +
                                                    " IsClosing=1 AND CustomerChargeDetailID NOT IN " +
                                                    "(SELECT ID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) )" + "\r\n";
                Ret = DataSource.Execute(switchS1, null);
                if (Ret.Code <= 0)
                {
                    throw new Exception(Ret.Summary);
                }
            }
            catch (Exception ex)
            {
                RetStr = new PublicFrame().GetReplacedMessage(ex.Message);

            }
            return RetStr;
        }

        /// <summary>
        /// 批量审核抄表
        /// </summary>
        /// <returns></returns>
        public string CheckAll(string strWhere, int HouseID)
        {
            string RetStr = "1";
            try
            {
                // Closes every unclosed reading whose house lies within the current user's
                // operator grants. This path has no exception for user "1", so every user needs
                // matching grants.
                string SQLStr = "UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=1 FROM Wygl_Charge_HouseMeterDegrees A \r\n"
                        + " LEFT JOIN Wygl_Charge_HouseMeter B ON A.MeterID=B.ID \r\n Left Join CRM_HouseInfo D On B.HouseID=D.ID  \r\n Left join crm_operatorhouse x on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n"
                        + "  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                        + "  where A.IsClosing=0 and  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString();
                if (HouseID > 0)
                {
                    // The house filter matches the ancestor path, e.g. HouseID 5 keeps houses
                    // whose path "|1|5|12|" contains "|5|".
                    SQLStr += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|" + HouseID.ToString() + "|%' ) \n";
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    // strWhere is appended after the operator and house conditions and can
                    // reference aliases A, B, D and x.
                    SQLStr += strWhere;
                }
                ReturnCode rc = DataSource.Execute(SQLStr, null);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
            }
            catch (Exception ex)
            {
                RetStr = new PublicFrame().GetReplacedMessage(ex.Message);

            }
            return RetStr;
        }

        /// <summary>
        /// 批量取消审核抄表
        /// </summary>
        /// <returns></returns>
        public string UnCheckAll(string strWhere, int HouseID)
        {
            string RetStr = "1";
            string SQLWhere = string.Empty;
            try
            {


                // One WHERE fragment, with the same grant, house and strWhere filters, is shared
                // by the guard query and the update, so both see the same readings.
                SQLWhere = " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n"
                        + "  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"
                        + " where   x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString();
                if (HouseID > 0)
                {
                    SQLWhere += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|" + HouseID.ToString() + "|%' ) \n";
                }

                if (strWhere != null && !strWhere.Equals(""))
                {
                    SQLWhere += strWhere;
                }
                // Refuses the whole batch if any matching reading, closed or not, references an
                // existing charge detail.
                string SQLStr = "SELECT 1 FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \r\n"
                        + "LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n"
                        + "Left Join CRM_HouseInfo D WITH(NOLOCK) On B.HouseID=D.ID  \r\n"
                        + SQLWhere
                        + " AND CustomerChargeDetailID IN (SELECT ID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) ) \r\n";
                DataTable Dt = new DataTable();
                ReturnCode Ret = DataSource.Query(SQLStr, null, Dt);
                if (Ret.Code <= 0)
                {
                    throw new Exception(Ret.Summary);
                }
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    throw new Exception("仪表费用已经计算产生");
                }
                // Reopens the matching closed readings that have no existing charge detail and
                // resets their CustomerChargeDetailID to 0.
                SQLStr = "UPDATE Wygl_Charge_HouseMeterDegrees SET IsClosing=0,CustomerChargeDetailID=0 \r\nFROM "
                         + " Wygl_Charge_HouseMeterDegrees A \r\nLEFT JOIN Wygl_Charge_HouseMeter B ON A.MeterID=B.ID \r\nLeft Join CRM_HouseInfo D On B.HouseID=D.ID  " + SQLWhere + " \r\n"
                         + "AND  IsClosing=1 AND CustomerChargeDetailID NOT IN "
                         + "(SELECT ID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) ) \r\n";;
                Ret = DataSource.Execute(SQLStr, null);
                if (Ret.Code <= 0)
                {
                    throw new Exception(Ret.Summary);
                }

            }
            catch (Exception ex)
            {
                RetStr = new PublicFrame().GetReplacedMessage(ex.Message);

            }
            return RetStr;
        }


        /// <summary>
        /// 获取当前仪表读数
        /// </summary>
        /// <param name="MeterID">当前仪表ID</param>
        /// <returns></returns>
        public string GetCurrentMeterDegree(string MeterID)
        {
            // Reads the latest closed reading by CurrentReadDate; there is no try block, so
            // database errors reach the caller.
            string switchS1 = " SELECT TOP 1 CurrentReadDegree FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=1 AND MeterID = " + ToSqlNumbers(MeterID) + " ORDER BY CurrentReadDate DESC ";
            DataTable Dt = new DataTable();
            DataSource.Query(switchS1, null, Dt);
            if (Dt.Rows.Count < 1)
            {
                return "0";
            }
            else
            {
                // "0" comes back only when no row exists; a DBNull degree gives "" because
                // DBNull's ToString() is empty.
                return Dt.Rows[0][0] == null ? "0" : Dt.Rows[0][0].ToString();
            }
        }
        /// <summary>
        /// 判断仪表上次抄表是否是未审核状态
        /// </summary>
        /// <param name="MeterID">当前仪表ID</param>
        /// <returns></returns>
        public string IsCloingMeterCopyDegree(string MeterID)
        {
            // Returns "true" when any unclosed reading exists for the meter, not only the most
            // recent one.
            string switchS1 = " SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=0 AND MeterID = " + ToSqlNumbers(MeterID);
            DataTable Dt = new DataTable();
            DataSource.Query(switchS1, null, Dt);

            if (Dt != null && Dt.Rows.Count > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }

        }
        /// <summary>
        /// 判断仪表是否已经抄过更换后的表
        /// </summary>
        /// <param name="MeterID">当前仪表ID</param>
        /// <returns></returns>
        public string IsMeterCopyDegreeAfterChange(string MeterID, string ID)
        {
            // "true" when any reading of the meter is dated after the ChangeDate of the given
            // history row. If that row does not exist, the subquery gives NULL and the answer is
            // "false".
            string switchS1 = " SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE MeterID = " + ToSqlNumbers(MeterID) + " And CurrentReadDate > (select ChangeDate from Wygl_Charge_HouseMeterHistory WITH(NOLOCK) where ID =" + ToSqlNumbers(ID) + " )";
            DataTable Dt = new DataTable();
            DataSource.Query(switchS1, null, Dt);

            if (Dt != null && Dt.Rows.Count > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }

        }
        /// <summary>
        /// 抄表修改
        /// </summary>
        /// <param name="MeterID">仪表ID</param>
        /// <param name="ID">抄表ID</param>
        /// <param name="Degree">修改后抄表数</param>
        /// <param name="CurrentReadDate">修改后抄表日期</param>
        /// <param name="ReaderID">修改后抄表人ID</param>
        /// <param name="ReaderName">修改后抄表人姓名</param>
        /// <param name="OldDegree">修改前抄表数</param>
        /// <param name="OldCurrentReadDate">修改前抄表日期</param>
        /// <param name="OldReaderID">修改前录入人ID</param>
        /// <param name="OldReaderName">修改前录入人姓名</param>
        /// <param name="Remark">操作备注</param>
        /// <returns></returns>
        public string UpdateMeterDegree(string MeterID, string ID, string Degree, string CurrentReadDate, string ReaderID, string ReaderName,
            string OldDegree, string OldCurrentReadDate, string OldReaderID, string OldReaderName, string Remark)
        {
            SystemOperationLog systemOperationLog = new SystemOperationLog();
            string result = "1";
            try
            {
                ID = ToSqlNumbers(ID);
                StringBuilder strSQL = new StringBuilder();
                // @Dynameter is looked up by the meter's meterID text column, not by its numeric
                // ID, and one value serves every reading in the loop. NULL means factor 1.
                strSQL.AppendLine("declare @RoundType1 TINYINT,@RoundType2 TINYINT,@Dynameter decimal(18,4)");
                strSQL.AppendLine("select @Dynameter=Dynameter from Wygl_Charge_HouseMeter WITH(NOLOCK) where meterID='" + ToSqlText(MeterID) + "'");
                // The IDENTITY column numbers the reading and its sub-readings 1, 2, 3, so the
                // WHILE loop below can walk them by @index.
                strSQL.AppendLine("DECLARE @TempID TABLE(ID BIGINT IDENTITY,DegressID BIGINT)");
                strSQL.AppendLine("INSERT INTO @TempID(DegressID)");
                strSQL.AppendLine("SELECT " + ID);
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID=" + ID);
                strSQL.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID=" + ID);
                strSQL.AppendLine("DECLARE @Count INT,@index INT");
                strSQL.AppendLine("SELECT @Count=COUNT(*) FROM @TempID");
                strSQL.AppendLine("SELECT @index=1");
                strSQL.AppendLine("WHILE(@index<=@Count)");
                strSQL.AppendLine("BEGIN");
                strSQL.AppendLine(" DECLARE @DegressID BIGINT ");
                strSQL.AppendLine(" SELECT @DegressID=DegressID FROM @TempID WHERE ID=@index");
                strSQL.AppendLine(" SELECT @RoundType1=0,@RoundType2=0");
             
               
                // @RoundType1 is the rounding of this reading's charge standard. @RoundType2 is
                // that of the next reading, meaning the next higher ID on the same meter, not the
                // next date. Both reset to 0 first, so rounding falls to whole units when no
                // standard matches.
                strSQL.AppendLine(" SELECT @RoundType1 = RoundType from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where id = @DegressID)");
                strSQL.AppendLine(" SELECT @RoundType2 = RoundType from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where id IN(");
                strSQL.AppendLine(" SELECT TOP 1 ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID)AND ID>@DegressID ORDER BY ID)) ");
                // The edited reading is rewritten and its usage and charge recomputed. Example:
                // last 100, new 160 and Dynameter 2 give 120 units; at price 0.55 and RoundType 2
                // that is 66.00.
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentReadDegree= " + ToSqlNumbers(Degree) + ",CurrentReadDate='" + ToSqlText(CurrentReadDate) + "',ReaderID=" + ToSqlNumbers(ReaderID) + " WHERE ID=@DegressID");
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET UseDegrees=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@DegressID");
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=round(UseDegrees*CurrentPrice,@RoundType1) WHERE ID=@DegressID");
                // The next reading by ID inherits the new value as its LastReadDegree and
                // LastReadDate. Its usage and charge are then rebuilt, e.g. its 200 becomes (200 −
                // 160) × 2 = 80. With no higher ID these updates touch nothing.
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [LastReadDegree]=" + ToSqlNumbers(Degree) + ",LastReadDate='" + ToSqlText(CurrentReadDate) + "' WHERE id IN(");
                strSQL.AppendLine(" SELECT TOP 1 ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSQL.AppendLine(" SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID)");
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [UseDegrees]=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE id IN(");
                strSQL.AppendLine(" SELECT TOP 1 ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSQL.AppendLine(" SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID) ");
                strSQL.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=round(UseDegrees*CurrentPrice,@RoundType2) WHERE id IN( ");
                strSQL.AppendLine(" SELECT TOP 1 ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(");
                strSQL.AppendLine(" SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID) AND ID>@DegressID ORDER BY ID) ");
                
                
                strSQL.AppendLine(" SELECT @index=@index+1");
                strSQL.AppendLine("END");
                ReturnCode rc = DataSource.Execute(strSQL.ToString(), null);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                // The log is written only when degree, date or reader changed, and the comparison
                // is on raw strings, so "100" and "100.0" count as different.
                if (Degree != OldDegree || CurrentReadDate != OldCurrentReadDate || ReaderID != OldReaderID)
                {
                    string switchH1 = "仪表[" + MeterID + "]抄表信息更改：";
                    if (Degree != OldDegree)
                    {
                        switchH1 = switchH1 + " 抄表读数由" + OldDegree + "改为" + Degree;
                    }
                    if (CurrentReadDate != OldCurrentReadDate)
                    {
                        switchH1 = switchH1 + " 抄表日期由" + OldCurrentReadDate + "改为" + CurrentReadDate;
                    }
                    if (ReaderID != OldReaderID)
                    {
                        switchH1 = switchH1 + " 抄表人由" + OldReaderName + "改为" + ReaderName;
                    }
                    if (Remark != "")
                    {
                        switchH1 = switchH1 + " 修改原因：" + Remark;
                    }
                    // The entry is logged under the session user and the client address; if
                    // logging throws after the SQL succeeded, the method returns the error message
                    // even though the rows are already updated.
                    systemOperationLog.add(HttpContext.Current.Session["UserID"].ToString(), switchH1, HttpContext.Current.Request.UserHostAddress);
                }
            }
            catch (Exception ex)
            {
                result = new PublicFrame().GetReplacedMessage(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 只保留数字（逗号分隔）
        /// </summary>
        private static string ToSqlNumbers(string Value)
        {
            // Null gives an empty string, and callers splice that result straight into SQL.
            if (Value == null)
            {
                return "";
            }
            List<string> Items = new List<string>();
            // Each comma-separated item is trimmed and parsed as an invariant-culture decimal,
            // exponents allowed; items that fail to parse are dropped. Example: " 12, -3.50
            // ,x,1e2" becomes "12,-3.50,100".
            foreach (string Item in Value.Split(','))
            {
                decimal Number;
                if (decimal.TryParse(Item.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out Number))
                {
                    Items.Add(Number.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return string.Join(",", Items.ToArray());
        }

        /// <summary>
        /// 转义字符串中的单引号
        /// </summary>
        private static string ToSqlText(string Value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, e.g. it's
            // becomes it''s; null gives "".
            return Value == null ? "" : Value.Replace("'", "''");
        }
        
    }
}
