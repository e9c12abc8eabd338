/*
 * Lists, totals, adds, verifies, prices, clears and deletes meter-reading rows in
 * Wygl_Charge_HouseMeterDegrees for meters that have a Wygl_Charge_HouseMeterExpand record. Most
 * methods build T-SQL text and run it through DataSource. House scope comes from a recursive CTE
 * that walks CRM_HouseInfo from one house down through ParentID, or, in GetCteSql, from the houses
 * linked to the current operator. Callers may pass a strWhere fragment, which is appended right
 * after an open WHERE clause, so it has to begin with AND. Caller numbers, ID lists and quoted
 * text go through ToSqlNumber, ToSqlIdList or ToSqlText before they are concatenated. A reading
 * normally moves through Add, Check (IsVerify=1), Calc (CostSum) and EmptyAll, and UnCheck
 * reverses it only while no live charge detail refers to it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Web;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Equip
{
    /// <summary>
    /// 集团仪表抄表数
    /// </summary>
    public class MeterExpandDegrees : BelleRia.BusinessBase
    {
        /// <summary>
        /// The base is given the name of the readings table, the same table that the queries and
        /// the inherited delete in Del work on.
        /// </summary>
        public MeterExpandDegrees()
            : base("Wygl_Charge_HouseMeterDegrees")
        {

        }

        /// <summary>
        /// 获取集团仪表的核算仪表数量
        /// </summary>
        /// <param name="InDT"></param>
        /// <returns></returns>
        public string getAccountingMeterCount(DataTable InDT)
        {
            // Collects the numeric system numbers from the input rows into a comma list, then
            // counts the rows in Wygl_Charge_CustomerChargeDetail with IsCheck = 0 whose MeterID
            // is in that list. The count is returned as text. The column is read by name, and that
            // read sits outside the try, so an input table without that column throws to the
            // caller.
            System.Text.StringBuilder sbMeterID = new System.Text.StringBuilder("");
            for (int m = 0; m < InDT.Rows.Count; m++)
            {
                // A database null arrives as DBNull.Value, and its ToString is empty, so rows
                // holding null are skipped here as well as rows holding an empty string.
                if (InDT.Rows[m]["系统编号"] != null && (!InDT.Rows[m]["系统编号"].ToString().Equals("")))
                {
                    // ToSqlNumber turns text that will not parse into the word NULL. An IN list
                    // entry of NULL never matches, so one bad value cannot break the list. Every
                    // entry ends with a comma, and the comma is trimmed later.
                    sbMeterID.Append(ToSqlNumber(InDT.Rows[m]["系统编号"].ToString()) + ",");
                }
            }
            // When no row gives a value, "0" is returned at once and no query is sent.
            if (sbMeterID.ToString().Length < 1)
            {
                return "0";
            }
            // The Substring call drops the trailing comma, so "12,15," becomes "12,15" inside IN(
            // ).
            string sql =
            "Select Count(1) As C From Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) \n Where IsCheck = 0 \n" +
            " And MeterID IN(" + sbMeterID.ToString().Substring(0, sbMeterID.ToString().Length - 1) + " ) \n " +
            " ";
            DataTable dt=new DataTable();
            // A failing query is swallowed. dt then stays empty, and the method falls through to
            // return "0".
            try
            {
                DataSource.Query(sql, null, dt);
            }
            catch { }
            if (dt.Rows.Count > 0)
            {
                // Count(1) always yields one row, so on success this returns the count, for
                // example "3".
                return dt.Rows[0][0].ToString();
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// 集团仪表抄表数汇总信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryCurrentMeterExpandDegreesSum(string strWhere, int HouseID)
        {
            // Returns a one-row table with the summed UseDegrees of the matching top-level
            // readings in the house subtree. On any failure the table comes back empty instead of
            // an exception being raised.
            DataTable dt = new DataTable();
            
            try
            {
                string strSql = string.Empty;
                // A negative HouseID is clamped to 0 before it is concatenated into the CTE anchor
                // ID = HouseID.
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // Fills #TempHouseID with the anchor house and all of its descendants. For
                // example, house 5 with children 8 and 9 and grandchild 12 gives {5, 8, 9, 12}.
                // This text is placed first in the batch because fromSql joins #TempHouseID twice.
                string cteSql = "\r\n" +
                    "                    create table #TempHouseID(HouseID bigint) \r\n" +
                    "                    ;with cte as(\r\n" +
                    "                        select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "                        union all\r\n" +
                    "                        select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "                        inner join cte c on b.ParentID = c.ID\r\n" +
                    "                    )\r\n" +
                    "                    insert into #TempHouseID(HouseID)\r\n" +
                    "                    select ID from cte\r\n" +
                    "                    \r\n" +
                    "";
                // A1 averages UseDegrees per meter and month over readings in scope, and joins
                // each reading to the same month one year earlier. The inner join on m keeps only
                // meters with an expand record. The RefHouseMeterDegressID test keeps only
                // readings that do not point at another reading. The aliases A, A1, B, BB, d, U
                // and m are all available to strWhere.
                string fromSql = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                "     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees \n" +
                "     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) \n" +
                "     inner join #TempHouseID dd on dd.HouseID = aa.HouseID \n" +
                "     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join #TempHouseID d on d.HouseID = a.HouseID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID  " +
                " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=b.ID " +
                " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";

                strSql += cteSql;
                // ISNULL turns the null that SUM gives over zero rows into 0, so the single result
                // cell is never null.
                strSql += " Select ISNULL(sum(a.UseDegrees),0) as UseDegrees\n" + fromSql;

                // strWhere is appended after the WHERE text and before anything else, so it must
                // start with AND, for example " and A.MeterID=7".
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                }

                DataSource.Query(strSql, null, dt);

                return dt;
            }
            catch
            {
                // A failure is not reported. The caller gets the table as it stands, normally
                // empty.
                return dt;
            }
        }

        /// <summary>
        /// 集团仪表抄表数查询 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable queryCurrentMeterExpandDegrees(string strWhere, int HouseID,int PageSize,int CurPage, out int Total)
        {
            
            // Returns one page of readings with display columns and sets Total to the number of
            // matching rows. It sends two batches: a page query and a count query.
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // Each batch is sent on its own and needs its own #TempHouseID. For this reason
                // cteSql is put at the head of both the page batch and the count batch.
                string cteSql = "\r\n" +
                    "                    create table #TempHouseID(HouseID bigint) \r\n" +
                    "                    ;with cte as(\r\n" +
                    "\t                    select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID+ 
                                            "\r\n" +
                    "\t                    union all\r\n" +
                    "\t                    select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                inner join cte c on b.ParentID = c.ID\r\n" +
                    "                    )\r\n" +
                    "                    insert into #TempHouseID(HouseID)\r\n" +
                    "                    select ID from cte\r\n" +
                    "                \r\n" +
                    "";
                string tmpI = "";

                // This version also joins hh for the house name and order string and cs for the
                // charge name. Because every filter lives here, the page and the count apply the
                // same rows.
                string fromSql = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                "     Select aa.MeterID,Year(aa.OperatorDate) As Year,Month(aa.OperatorDate) As Month,avg(IsNull(aa.UseDegrees,0)) As UseDegrees \n" +
                "     From Wygl_Charge_HouseMeterDegrees aa WITH(NOLOCK) \n" +
                "     inner join #TempHouseID dd on dd.HouseID = aa.HouseID \n" +
                "     Group By aa.MeterID,Year(aa.OperatorDate),Month(aa.OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID AND A.HouseID=B.HouseID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join #TempHouseID d on d.HouseID = a.HouseID \n" +
                " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.HouseID \n" +
                " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " +
                " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=b.ID \n" +
                " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";

                strSql += cteSql;

                // Num numbers rows by house order, meter type and meter order, then by newest read
                // date and highest ID. The ID tie-break keeps paging stable. IsUsingName is the
                // enabled label only when B.IsUsing is 1; 0, another value or no meter row gives
                // the disabled label. MeterKindName maps 1, 2 and 3 to level labels and anything
                // else to an empty string.
                strSql += " select * from ( \n" +
                " Select ROW_NUMBER() over(Order By hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc,A.ID DESC) as Num,\n" +
                " A.*,Case \n" +
                " When B.IsUsing=1 Then '启用' \n" +
                " When B.IsUsing=0 Then '停用' \n" +
                " Else '停用' End As IsUsingName ,M.ClassificationID,M.TransformerRatio,M.IsCharge,M.HouseType,\n" +
                "case MeterKindID when 1 then '一级' when 2 then '二级' when 3 then'三级' else '' end MeterKindName, \n" +
                " hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName, \n" +
                " Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF,  Convert(varchar(10),A.LastReadDate,121) As LastReadDateF,  A1.UseDegrees As UpYearUseDegrees \n" +
                ",(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount" +
                ",cs.ChargeName " +
                " \n" + fromSql;

                // The count batch wraps the same FROM and WHERE in select count(1) from( Select
                // a.ID ... ) t. The parenthesis is closed only after strWhere has been appended.
                tmpI = cteSql;
                tmpI += " select count(1) from( Select a.ID " + fromSql;

                // The same strWhere goes into both batches, inside the open WHERE, so the count
                // matches the rows that are paged.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                    tmpI += strWhere;
                }
                tmpI += "  ) t ";

                // CurPage is zero-based. With PageSize 20 and CurPage 2, Num runs from 41 to 60.
                int PageIndexMin = PageSize * CurPage + 1;
                int PageIndexMax = PageSize * (CurPage + 1);

                // The page range filters the outer derived table, and ordering by Num keeps the
                // ROW_NUMBER order in the result.
                strSql += ") t where t.Num between " + PageIndexMin + " and " + PageIndexMax + " order by t.Num ";


                // The page is fetched before the count. If the count query then fails, the catch
                // sets Total to 0 but dt may already hold the page rows.
                DataSource.Query(strSql, null, dt);

                DataSource.Query(tmpI, null, dtCount);

                // The count query always returns one row, so its first cell is the total.
                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

                return dt;
            }
            catch
            {
                Total = 0;
                return dt;
            }
        }

        /// <summary>
        /// 作废指定条件下的数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <param name="Total"></param>
        /// <returns></returns>
        public int DeleteMeterExpandDegrees(string strWhere, int HouseID,out int Total)
        {

            // Deletes the open readings that match the filter within the house subtree. It
            // returns, and sets in Total, the number of top-level rows counted before the delete.
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // This CTE is written inline, with no temp table. A CTE binds only to the
                // statement right after it, so each of the two statements built below starts with
                // this text.
                string cteSql = ";with cte as(\r\n" +
                    "\t                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID\r\n" +
                    "                                )\r\n";

                string tmpI = "";
                string tmpDelete = "";
                // {0} is a placeholder for string.Format. Only readings that are not closed, have
                // no charge detail (CustomerChargeDetailID=0) and have no OtherSystemDegreeID are
                // eligible. Any other brace added to this text would make string.Format throw. A2
                // is the reading whose CurrentReadDate equals this row's LastReadDate.
                string fromSql1 = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
                " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" +
                " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And A.LastReadDate=A2.CurrentReadDate and A.ID <> A2.ID \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join cte d on d.ID = a.HouseID \n" +
                " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n" +
                " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " +
                " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=b.ID \n" +
                " Where A.IsClosing=0 and A.CustomerChargeDetailID=0 {0} AND A.OtherSystemDegreeID IS NULL " +
                " \n";
                // For the delete, the placeholder is filled with nothing, so rows that reference
                // another reading are deleted too.
                tmpDelete = string.Format(fromSql1, "");

                // For the count, only rows with no RefHouseMeterDegressID are counted. Total
                // therefore reports top-level rows, not every row removed.
                string fromSql = string.Format(fromSql1, " and isnull(A.RefHouseMeterDegressID,0)=0");

                strSql += cteSql;

                // The ID list comes from the same joined FROM, so strWhere may filter on any
                // joined alias. The actual delete then runs against the base table by ID.
                strSql += " delete from Wygl_Charge_HouseMeterDegrees where ID in (select ID from ( \n select A.ID \n" + tmpDelete;

                tmpI = cteSql;
                tmpI += " select count(1) from( Select a.ID " + fromSql;

                // strWhere is added to both statements before their closing parentheses, so it has
                // to start with AND.
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                    tmpI += strWhere;
                }
                tmpI += "  ) t ";

                strSql += " ) t)";

                // Counting must come first, because the rows are gone after the delete.
                DataSource.Query(tmpI, null, dtCount);

                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

                // The delete runs through Query. Its result is not read, and the method reports
                // the earlier count.
                DataSource.Query(strSql, null, dtCount);

                return Total;
            }
            catch
            {
                // Any failure, including one in the delete after the count, gives 0 in both Total
                // and the return value.
                Total = 0;
                return Total;
            }
        }

        /// <summary>
        /// Works the same way as DeleteMeterExpandDegrees, but targets verified readings
        /// (IsVerify=1) and sets their CostSum to null instead of deleting them. The return value
        /// and Total are the number of top-level matches counted before the update.
        /// </summary>
        public int EmptyMeterExpandDegrees(string strWhere, int HouseID, out int Total)
        {

            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                string cteSql = ";with cte as(\r\n" +
                    "\t                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID\r\n" +
                    "                                )\r\n";

                string tmpI = "";
                string tmpDelete = "";
                // Unlike the delete version there is no A2 join, and the state filter is
                // IsVerify=1. It does not check IsClosing, so closed readings that are verified
                // can also be cleared.
                string fromSql1 = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
                " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" +
                " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join cte d on d.ID = a.HouseID \n" +
                " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n" +
                " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID " +
                " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=b.ID \n" +
                " Where A.IsVerify=1 and A.CustomerChargeDetailID=0 {0} AND A.OtherSystemDegreeID IS NULL " +
                " \n";
                // With an empty placeholder, rows that reference another reading are also cleared.
                // The count built just after this excludes them.
                tmpDelete = string.Format(fromSql1, "");

                string fromSql = string.Format(fromSql1, " and isnull(A.RefHouseMeterDegressID,0)=0");

                strSql += cteSql;

                // The UPDATE targets the base table by ID. The IDs come from the joined, filtered
                // select, so strWhere can use any alias in fromSql1.
                strSql += " Update  Wygl_Charge_HouseMeterDegrees set CostSum = null where ID in (select ID from ( \n select A.ID \n" + tmpDelete;

                tmpI = cteSql;
                tmpI += " select count(1) from( Select a.ID " + fromSql;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                    tmpI += strWhere;
                }
                tmpI += "  ) t ";

                strSql += " ) t)";

                // Counting runs before the update. The update does not change the count filter,
                // but the order matches the delete method.
                DataSource.Query(tmpI, null, dtCount);

                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

                DataSource.Query(strSql, null, dtCount);

                return Total;
            }
            catch
            {
                // A failure in either query gives 0.
                Total = 0;
                return Total;
            }
        }

        /// <summary>
        /// Returns the meter row with LastDegree and CurrentReadDate taken from its most recent
        /// closed reading. When the meter has no closed reading, LastDegree is the meter's
        /// BaseDegree.
        /// </summary>
        public DataTable getLastDegrees(string MeterID)
        {
            // Text that will not parse becomes NULL. A.ID=NULL matches nothing, so an empty table
            // is returned.
            MeterID = ToSqlNumber(MeterID);

            // The subquery picks the one closed reading (IsClosing=1) with the latest
            // CurrentReadDate. The left join keeps the meter row when no such reading exists.
            // Style 120 cut to varchar(10) gives yyyy-mm-dd.
            string sqlstr = "Declare @MeterID bigint \nSet @MeterID=" + MeterID + " \n" +
                "Select A.*,\nCase \n" +
                "When B.CurrentReadDegree Is Null Then A.BaseDegree \n" +
                "Else B.CurrentReadDegree \n" +
                "End As LastDegree ,convert(varchar(10),B.CurrentReadDate,120) CurrentReadDate \n" +
                "From Wygl_Charge_HouseMeter A WITH(NOLOCK) \n" +
                "Left Join \n" +
                "Wygl_Charge_HouseMeterDegrees B WITH(NOLOCK) On A.ID=B.MeterID And B.ID IN( \n" +
                "\tSelect Top 1 ID From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" +
                "\tWhere IsClosing=1 And MeterID=@MeterID \n" +
                "\tOrder By CurrentReadDate Desc \n" +
                ") \n" +
                "Where A.ID=@MeterID\n" +
                "";//取最后一次本期抄表日期

            DataTable dt = new DataTable();
            // Errors are swallowed and the empty table is returned.
            try
            {
                DataSource.Query(sqlstr, null, dt);
            }
            catch { }
            return dt;
        }


        /// <summary>
        /// Works out how much the meter was used between its last accepted reading and a new
        /// reading at ReadDate, allowing for meter changes in that period. Any failure gives 0.
        /// </summary>
        public decimal getUseDegrees(string MeterID,string CurrentReadDegree,string ReadDate)
        {
            // An unparsable degree becomes NULL. @CurrentReadDegree is then null, the arithmetic
            // yields null, and the final IsNull makes the result 0. ReadDate is placed inside
            // quotes after its single quotes are doubled.
            MeterID = ToSqlNumber(MeterID);
            CurrentReadDegree = ToSqlNumber(CurrentReadDegree);
            ReadDate = ToSqlText(ReadDate);
            // The last reading is the one with the latest date that is either closed, or open with
            // flag<>0. With none, the meter's InstallDate and BaseDegree are used. If a history
            // row has a ChangeDate strictly between that date and the new date, the result is new
            // minus BaseDegree plus the summed LastUseDegree. For example, 80 - 0 + 40 = 120.
            // Otherwise it is new minus last, so 1350 - 1200 = 150.
            string sqlstr = "Declare @MeterID Bigint,@CurrentReadDegree decimal(16, 4),@CurrentReadDate DateTime \n"+
            "Set @MeterID=" + MeterID + " \n" +
             "Set @CurrentReadDegree=" + CurrentReadDegree + " \n" +
             "Set @CurrentReadDate='" + ReadDate + "' \n" +
            "Declare @CurrentUseDegree decimal(16, 4) \n" +
            "Declare @LastReadDate Datetime,@LastReadDegree decimal(16, 4) \n" +
            "Declare @IsChange Int \n" +
            "Set @IsChange=0 \n" +
            "SELECT @LastReadDate=A.CurrentReadDate,@LastReadDegree=A.CurrentReadDegree \n" +
            "from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) \n" +
            "inner join (select MeterID,max(CurrentReadDate) CurrentReadDate \n" +
            "from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID=@MeterID and (IsClosing=1 or(IsClosing=0 and flag<>0)) \n" +
            "group by MeterID) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate \n" +
            "Order By A.MeterID \n" +
            "IF @LastReadDate Is Null \n" +
            "Begin\n"+
             " Select @LastReadDate=InstallDate,@LastReadDegree=BaseDegree \n" +
            "\tFrom Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID \n" +
            "End \n"+
            "Select @IsChange=1 From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where \n" +
            "MID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate \n" +
            "IF @IsChange=1 \n" +
            "Begin \n" +
            "\tSelect @LastReadDegree=IsNull(BaseDegree,0) From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID=@MeterID \n" +
            "\tSelect @CurrentUseDegree=@CurrentReadDegree-@LastReadDegree+IsNull(Sum(LastUseDegree),0) From Wygl_Charge_HouseMeterHistory WITH(NOLOCK) Where \n" +
            "\tMID=@MeterID And ChangeDate>@LastReadDate And ChangeDate<@CurrentReadDate\n"+
            "End \n" +
            "Else \n" +
            "Begin \n" +
            "\tSelect @CurrentUseDegree=@CurrentReadDegree-IsNull(@LastReadDegree,0) \n" +
            "End \n" +
            "Select IsNull(@CurrentUseDegree,0) \n";
	


            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(sqlstr, null, dt);
                // The batch ends with a single-cell select, so the first cell of the first row is
                // the result.
                return PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            catch {
                // A failed query or a conversion error gives 0, which is the same value as a real
                // zero usage.
                return 0;
            }
        }

        /// <summary>
        /// 查询某一仪表的抄表数信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable queryMeterExpandDegrees(string strWhere, int HouseID)
        {
            // Returns every matching top-level reading in the house subtree with display columns,
            // unpaged. Errors give an empty table.
            DataTable dt = new DataTable();
            try
            {
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // An inline CTE must come right before the select that uses it, which is why
                // cteSql is the first text in strSql.
                string cteSql = ";with cte as(\r\n" +
                    "\t                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID\r\n" +
                    "                                )\r\n";
                // A2 finds a reading of the same meter whose CurrentReadDate falls on the same day
                // as this row's LastReadDate. Its UseDegrees is shown as LastUseDegrees. A1 gives
                // the average for the same month one year earlier.
                string fromSql = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
                " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" +
                " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join cte d on d.ID = a.HouseID \n" +
                " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID \n" +
                " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n";

                strSql += cteSql;

                // Num is computed even without paging. It gives callers the house, meter type and
                // meter order, with the newest reading first.
                strSql += " select * from ( \n" +
                " Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case \n" +
                " When B.IsUsing=1 Then '启用' \n" +
                " When B.IsUsing=0 Then '停用' \n" +
                " Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,  \n" +
                " Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, \n" +
                " A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees \n" + fromSql;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                }
                // strWhere goes inside the derived table, before its closing parenthesis, so it
                // may refer to any alias in fromSql.
                strSql += ") t ";
                DataSource.Query(strSql, null, dt);

                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 查询某一仪表的抄表数信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable queryMeterExpandDegrees(string strWhere, int HouseID,int PageSize,int CurPage, out int Total)
        {
            // This is the paged form of queryMeterExpandDegrees. It adds FileCount, returns rows
            // Num from PageSize*CurPage+1 to PageSize*(CurPage+1), and sets Total from a separate
            // count batch.
            DataTable dt = new DataTable();
            DataTable dtCount = new DataTable();
            try
            {
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                // The count batch starts with the same CTE text, because a CTE is visible only to
                // the single statement that follows it.
                string cteSql = ";with cte as(\r\n" +
                    "\t                                select ID From CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID\r\n" +
                    "                                )\r\n";
                string tmpI = "";
                string fromSql = " from Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \n" +
                " Left Join ( \n" +
                " Select MeterID,Year(OperatorDate) As Year,Month(OperatorDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
                " From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) \n" +
                " Group By MeterID,Year(OperatorDate),Month(OperatorDate) \n" +
                " ) A1 On A.MeterID=A1.MeterID And Year(A.OperatorDate)-1=A1.Year And Month(A.OperatorDate)=A1.Month \n" +
                " Left Join Wygl_Charge_HouseMeterDegrees A2 WITH(NOLOCK) On A.MeterID=A2.MeterID And DateDiff(d,A.LastReadDate,A2.CurrentReadDate)=0 \n" +
                " Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On A.MeterID=B.ID \n" +
                " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And B.MeterTypeID=BB.ParamValue \n" +
                " inner join cte d on d.ID = a.HouseID \n" +
                " inner join CRM_HouseInfo hh WITH(NOLOCK) on hh.ID=d.ID \n" +
                " Left Join System_Users U WITH(NOLOCK) On A.ReaderID=U.UserID \n" +
                " Where 1=1 and ISNULL(a.RefHouseMeterDegressID,0)=0 \n" +
                "";

                strSql += cteSql;

                strSql += " select * from ( \n" +
                " Select ROW_NUMBER() over(order by hh.OrderStr,B.MeterTypeID, B.OrderID ,A.CurrentReadDate Desc) as Num,A.*,Case \n" +
                " When B.IsUsing=1 Then '启用' \n" +
                " When B.IsUsing=0 Then '停用' \n" +
                " Else '停用' End As IsUsingName , hh.HouseName,BB.ParamValueName As MeterTypeName ,U.UserName,B.MeterID As MeterIDName,B.MeterName ,B.LineName,  \n" +
                " Convert(varchar(10),A.CurrentReadDate,121) As CurrentReadDateF, \n" +
                " A1.UseDegrees As UpYearUseDegrees,A2.UseDegrees As LastUseDegrees \n" +
                ",(select count(1) from system_file f WITH(NOLOCK) where f.fileid=a.FileID and fileid >0) as FileCount  \n" + fromSql;

                tmpI = cteSql;
                // The count uses the same fromSql and strWhere as the page, so Total matches the
                // rows the page is cut from.
                tmpI += " select count(1) from( Select a.ID " + fromSql;

                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                    tmpI += strWhere;
                }
                tmpI += "  ) t ";

                // For example, PageSize 50 and CurPage 0 gives Num from 1 to 50.
                int PageIndexMin = PageSize * CurPage + 1;
                int PageIndexMax = PageSize * (CurPage + 1);

                strSql += ") t where t.Num between " + PageIndexMin + " and " + PageIndexMax + " order by t.Num ";

                DataSource.Query(strSql, null, dt);

                DataSource.Query(tmpI, null, dtCount);

                // The count query returns a single cell. A failure there lands in the catch, which
                // sets Total to 0 while dt may already hold the page.
                Total = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

                return dt;
            }
            catch
            {
                Total = 0;
                return dt;
            }
        }

        public string GetCteSql(int houseID)
        {
            StringBuilder cteSql = new StringBuilder();
            if (houseID > 0)
            {
                // For a positive houseID, the anchor is that house, and the recursion adds every
                // descendant through ParentID.
                cteSql.AppendLine(";WITH cte AS (");
                cteSql.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID = @HouseID");
                cteSql.AppendLine("     UNION ALL");
                cteSql.AppendLine("     SELECT b.ID\tFROM CRM_HouseInfo b WITH(NOLOCK) ");
                cteSql.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                cteSql.AppendLine(") select ID into #TempHouse from cte");
            }
            else
            {
                // Otherwise the anchors are the houses that CRM_OperatorHouse links to @UserID,
                // each expanded with its descendants.
                cteSql.AppendLine(";WITH cte AS (");
                cteSql.AppendLine("     SELECT ID FROM CRM_HouseInfo WITH(NOLOCK) WHERE ID IN(SELECT HouseID FROM dbo.CRM_OperatorHouse WITH(NOLOCK) WHERE OperatorCode=@UserID)");
                cteSql.AppendLine("     UNION ALL");
                cteSql.AppendLine("     SELECT b.ID\tFROM CRM_HouseInfo b WITH(NOLOCK) ");
                cteSql.AppendLine("     INNER JOIN cte c ON b.ParentID = c.ID");
                cteSql.AppendLine(") select ID into #TempHouse from cte");
            }
            return cteSql.ToString();
        }

        /// <summary>
        /// 查询所有指定条件的水电表信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID)
        {

            // Asks for page 0 of size 1,000,000, which means rows 1 to 1,000,000. The total count
            // is discarded.
            int Total = 0;
            DataTable dt = queryHouseMeter(strWhere,HouseID,1000000,0, out Total);


            return dt;
        }

        /// <summary>
        /// 查询所有指定条件的水电表信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int CurrentPage, out int totalCount)
        {
            
            // Setting totalCount first means it is 0 whenever the method fails or the count result
            // set is missing.
            totalCount = 0;
            try
            {
                string strSql = string.Empty;
                string meterSql = string.Empty;
                int PageIndexMin, PageIndexMax;
                string tmpHouse = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }
                // The join text refers to alias a. Each place it is inserted must directly follow
                // a table aliased a or A; SQL Server matches aliases without regard to case.
                if (HouseID > 0)
                {
                    tmpHouse = " inner join #TempHouse hh on hh.ID=a.HouseID \r\n";
                }
                // GetCteSql reads @HouseID and @UserID, which is why those variables are declared
                // at the head of the batch built below.
                string cteSql = GetCteSql(HouseID);
           
                // #LastMeterExpandDegrees keeps, per meter, the reading on its latest
                // CurrentReadDate. #LastMeterExpandDegreesBefore keeps the reading on the latest
                // of the other dates. For readings on Jan 10, Feb 10 and Mar 10, the first table
                // holds Mar 10 and the second holds Feb 10.
                strSql = strSql + " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID.ToString()
                + "' \n Declare @UserID BigInt \n Set @UserID=" + SystemUsers.UserID + " \n" +
                cteSql +
                " SELECT A.MeterID,A.CurrentReadDegree,A.CurrentReadDate Into #LastMeterExpandDegrees \n" +
                " from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  \n" + tmpHouse +
                " inner join (select a.MeterID,max(a.CurrentReadDate) CurrentReadDate \n" +
                " from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  \n"+tmpHouse +
                " group by a.MeterID) b   \n" +
                " on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate \n" +
                " SELECT a.MeterID,a.CurrentReadDegree,a.CurrentReadDate INTO #LastMeterExpandDegreesBefore FROM Wygl_Charge_HouseMeterDegrees a WITH ( NOLOCK )\n" +
                tmpHouse +
                " INNER JOIN ( SELECT a.MeterID ,MAX(a.CurrentReadDate) CurrentReadDate \n" +
                " FROM Wygl_Charge_HouseMeterDegrees a WITH ( NOLOCK ) \n JOIN #LastMeterExpandDegrees lastMeter ON a.MeterID = lastMeter.MeterID AND a.CurrentReadDate != lastMeter.CurrentReadDate \n INNER JOIN #TempHouse hh ON hh.ID = a.HouseID GROUP BY a.MeterID \n" +
                ") b ON a.MeterID = b.MeterID AND a.CurrentReadDate = b.CurrentReadDate \n" +
                "";
                // F is the reading with the highest ID per meter. G and lastBefore come from the
                // temp tables. LastReadDegree is BaseDegree when F points at a meter history row;
                // otherwise it is G's degree, then F's LastReadDegree, then BaseDegree or 0. A
                // meter with no readings therefore shows its BaseDegree. LastReadDate falls back
                // from G to F, then BaseDate, then InstallDate.
                meterSql = "Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,a.MeterTypeID,a.OrderId) RowIndex,\r\n" +
                    " A.*,F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,\n" +
                    " F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees,F.Remark AS RemarkF,F.OtherSystemDegreeID, \n" +
                    " D.HouseName,BB.ParamValueName As MeterTypeName \n" +
                    ",isnull(SC.CustomerName,'') AS CustomerName \n" +
                    ",isnull(RC.CustomerName,'') AS RentCustomerName \n" +
                    ",D.OrderStr \n"
                    + " ,M.ClassificationID,M.TransformerRatio,M.IsCharge,M.HouseType,\n" +
                "case A.MeterKindID when 1 then '一级' when 2 then '二级' when 3 then'三级' else '' end MeterKindName \n"

                    + " ,CASE WHEN ISNULL(his.ID,0) > 0 THEN ISNULL(A.BaseDegree, 0) When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree \n" +
                    " When F.LastReadDegree IS Not Null Then  F.LastReadDegree  \n" +
                    " When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, \n" +
                    " CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) \n" +
                    " When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121) \n" +
                    " WHEN A.BaseDate IS NOT NULL Then Convert(varchar(10),A.BaseDate,121) \n" +
                    " ELSE Convert(varchar(10),A.InstallDate,121) End As LastReadDate, \n" +
                    " CONVERT(VARCHAR(10), lastBefore.CurrentReadDate, 121) AS LastReadDateBefore,lastBefore.CurrentReadDegree AS LastReadDegreeBefore, \n" +
                    " G1.UseDegrees As UpYearReadDegree,cs.ChargeName,cs.Price as CurrentPrice,F.BudgetDegree,F.BudgetDegreeDiff \n" +
                    " from Wygl_Charge_HouseMeter A WITH(NOLOCK) \n" 
                    + tmpHouse +
                    " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                    " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \n" +
                    " Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN ( \r\n " +
                    " SELECT MAX(a.ID) from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) " + tmpHouse + " GROUP BY a.MeterID) " +
                    " \n" +
                    " Left Join #LastMeterExpandDegrees G On A.ID=G.MeterID \n" +
                    " LEFT JOIN #LastMeterExpandDegreesBefore lastBefore ON a.ID = lastBefore.MeterID \n" +
                    " Left Join ( \n" +
                    "     Select a.MeterID,Year(a.CurrentReadDate) As Year,Month(a.CurrentReadDate) As Month,avg(IsNull(a.UseDegrees,0)) As UseDegrees \n" +
                    "     From Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK) \n" + tmpHouse +
                " Group By a.MeterID,Year(a.CurrentReadDate),Month(a.CurrentReadDate) \n" +
                " ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) \n" +
                " Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 \n" +
                " Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 \n" +
                " Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID \n" +
                "  Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID \n" +
                "  Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID \n" +
                " left join Wygl_Charge_ChargeStandard cs WITH(NOLOCK) on cs.ID=a.ChargeID \n" +
                " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=a.ID \n" +
                " LEFT JOIN Wygl_Charge_HouseMeterHistory his WITH(NOLOCK) ON his.ID=f.HouseMeterHistoryID \n";
                // Both branches leave an open WHERE clause, so the AND conditions and strWhere
                // that follow can be appended as they are.
                if (!HttpContext.Current.Session["UserID"].ToString().Equals("1") && cteSql == "")
                {
                    meterSql += " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    meterSql += " Where 1=1 ";
                }
                // Meters that reference another meter through RefMeterID are left out, so only
                // top-level meters are listed.
                meterSql += " AND ISNULL(a.RefMeterID,0)=0 \n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    meterSql += strWhere;
                }

                // CurrentPage is zero-based. PageSize 20 and CurrentPage 1 select RowIndex 21 to
                // 40.
                PageIndexMin = PageSize * CurrentPage + 1;
                PageIndexMax = PageSize * (CurrentPage + 1);
                // The batch returns two result sets: first the page, then the count over the same
                // meterSql. Their order fixes which table index is read below.
                strSql += "select * from ( \r\n" + meterSql + ") meter where meter.RowIndex between " + PageIndexMin + " and " + PageIndexMax + " order by meter.OrderStr,meter.MeterTypeName,meter.ID asc \r\n";
                //获取总记录数
                strSql += "select count(meter.ID) from ( \r\n" + meterSql + ") meter \r\n";
                // The temp tables are dropped at the end of the same batch so that a later call on
                // the same connection can create them again.
                strSql += "Drop Table #LastMeterExpandDegrees \n";
                strSql += "DROP TABLE #LastMeterExpandDegreesBefore \n";
                if (HouseID > 0)
                {
                    strSql += " drop table #TempHouse \r\n";
                }

                DataSet ds = new DataSet();
                DataSource.QueryDataSet(strSql, null, ds);
                // The total is read only when the second result set arrived. Otherwise totalCount
                // stays 0.
                if (ds.Tables.Count > 1)
                {
                    totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
                return ds.Tables[0];
            }
            catch (Exception)
            {
                // Any failure returns a new empty table, with totalCount already 0.
                DataTable dt = new DataTable();
                return dt;
            }
        }

        /// <summary>
        /// 根据仪表编号获取房屋编号
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        private int GetHouseIDByMeterID(string MeterID)
        {
            // Returns 0 when no meter matches. Query errors are not caught here; they reach the
            // caller.
            int HouseID = 0;
            // An unparsable MeterID becomes NULL, which matches no ID, so the method returns 0.
            string sql = @"SELECT HouseID FROM dbo.Wygl_Charge_HouseMeter WITH(NOLOCK) WHERE ID=" + ToSqlNumber(MeterID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                HouseID = PublicFuction.CNullToInt(dt.Rows[0]["HouseID"]);
            }
            return HouseID;
        }

        /// <summary>
        /// 查询所有指定条件的某一个的水电表信息 HouseID 如果为0时返回所有数据，大于0时返回指定物业公司下数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="MeterID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, string MeterID, int HouseID)
        {

            // Returns the detail row for one meter within a house scope. When HouseID is 0, the
            // scope is taken from the meter's own house.
            DataTable dt = new DataTable();
            try
            {
                // MeterID is sanitised once and then concatenated several times. Passing the
                // sanitised text to GetHouseIDByMeterID is harmless, because ToSqlNumber keeps a
                // number and keeps NULL as NULL.
                MeterID = ToSqlNumber(MeterID);
                string strSql = string.Empty;
                if (HouseID < 0)
                {
                    HouseID = 0;
                }

                if (HouseID == 0)
                {
                    // When the meter is found, its house becomes the anchor, so GetCteSql's house
                    // branch scopes #TempHouse to that house's subtree. When it is not found,
                    // HouseID stays 0 and the operator-house branch is used.
                    HouseID = GetHouseIDByMeterID(MeterID);
                }
                string cteSql = GetCteSql(HouseID);
                // The temp table and the F, G and G1 joins are all restricted to this meter.
                // LastReadDegree falls back from the latest-dated reading to F's LastReadDegree,
                // then BaseDegree or 0. LastReadDate falls back to InstallDate. No history check
                // is made here.
                strSql = strSql + " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID.ToString()
                    + "' \n Declare @UserID BigInt \n Set @UserID=" + SystemUsers.UserID + " \n" +
                    cteSql +
                   " \n" +
                   " SELECT A.MeterID,A.CurrentReadDegree,A.CurrentReadDate Into #LastMeterExpandDegrees \n" +
                   " from Wygl_Charge_HouseMeterDegrees a WITH(NOLOCK)  \n" +
                   " inner join( \n" +
                   "     select MeterID,max(CurrentReadDate) CurrentReadDate \n" +
                   "     from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID=" + MeterID + " \n" +
                   "     group by MeterID \n" +
                   " ) b on a.MeterID=b.MeterID and a.CurrentReadDate=b.CurrentReadDate and a.MeterID = " + MeterID + " \n" +
                   " Order By A.MeterID \n"+

                   " Select A.*,\n" +
                   " F.ID As FID,F.CurrentReadDegree,Convert(varchar(10),F.CurrentReadDate,121) As CurrentReadDate,\n" +

                    " M.ClassificationID,M.TransformerRatio,M.IsCharge,M.HouseType,\n" +
                "case MeterKindID when 1 then '一级' when 2 then '二级' when 3 then'三级' else '' end MeterKindName, \n" +

                   " F.LastReadDegree As FLastReadDegree,F.LastReadDate As FLastReadDate,F.ReaderID,U.UserName As FUserName,F.UseDegrees, \n" +
                   " D.HouseName,BB.ParamValueName As MeterTypeName, \n" +
                   " isnull(SC.CustomerName,'') AS CustomerName, \n" +
                   " isnull(RC.CustomerName,'') AS RentCustomerName, \n" +
                   " CASE When G.CurrentReadDegree Is Not Null Then G.CurrentReadDegree When F.LastReadDegree IS Not Null Then  F.LastReadDegree When F.LastReadDegree IS NULL Then ISNULL(A.BaseDegree,0) End As LastReadDegree, \n" +
                   " CASE When G.CurrentReadDate Is Not Null Then Convert(varchar(10),G.CurrentReadDate,121) When F.LastReadDate IS Not Null Then Convert(varchar(10),F.LastReadDate,121)  \n" +
                   " When F.LastReadDate IS NULL Then Convert(varchar(10),A.InstallDate,121) End As LastReadDate,G1.UseDegrees As UpYearReadDegree \n" +
                   " from Wygl_Charge_HouseMeter A WITH(NOLOCK) \n" +
                   " Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                   " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID  \n" +
                   " Left Join Wygl_Charge_HouseMeterDegrees F WITH(NOLOCK) On A.ID=F.MeterID And F.ID IN (SELECT MAX(ID) from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = " + MeterID + ")  \n" +
                   " Left Join #LastMeterExpandDegrees G On A.ID=G.MeterID \n" +
                   " --去年同期 \n" +
                   " Left Join ( \n" +
                   "     Select MeterID,Year(CurrentReadDate) As Year,Month(CurrentReadDate) As Month,avg(IsNull(UseDegrees,0)) As UseDegrees \n" +
                   "     From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where MeterID = " + MeterID + " \n" +
                   "     Group By MeterID,Year(CurrentReadDate),Month(CurrentReadDate) \n" +
                   " ) G1 On (F.MeterID=G1.MeterID And Year(F.CurrentReadDate)-1=G1.Year And Month(F.CurrentReadDate)=G1.Month) \n" +
                   " Left Join Wygl_Tenement_RentMaster R WITH(NOLOCK) On A.HouseID=R.HouseID And R.IsCeased=1 \n" +
                   " Left Join Wygl_Tenement_Sales S WITH(NOLOCK) On A.HouseID=S.HouseID And S.TenementStatus=1 \n" +
                   " Left Join Wygl_Tenement_CustomerInfo RC WITH(NOLOCK) On R.RentCustomerID=RC.ID \n" +
                   "  Left Join Wygl_Tenement_CustomerInfo SC WITH(NOLOCK) On S.CustomerID=SC.ID \n" +
                   "  Left Join System_Users U WITH(NOLOCK) On F.ReaderID=U.UserID \n" +
                   " inner join Wygl_Charge_HouseMeterExpand m WITH(NOLOCK) on m.MeterID=a.ID \n";
                // Both branches leave WHERE open for the AND clauses that follow.
                if (SystemUsers.UserID != 1 && cteSql == "")
                {
                    strSql += " Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n where  x.operatorcode = @UserID \n";
                }
                else
                {
                    strSql += " Where 1=1 ";
                }
                // Restricts the meter's house to the #TempHouse scope. A meter outside it returns
                // no rows.
                strSql += " And D.ID in(select ID from #TempHouse) \n";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    strSql += strWhere;
                }
                // The temp reading table is dropped in the same batch. #TempHouse is dropped only
                // when CTE text was used, which is the only case in which it was created.
                strSql += " Order By D.OrderStr,A.MeterTypeID,A.OrderID \n"+
                    "  Drop Table #LastMeterExpandDegrees \n";
                if (cteSql != "")
                {
                    strSql += " drop table #TempHouse \r\n";
                }

                DataSource.Query(strSql, null, dt);

                // An error anywhere in building or running the batch returns the empty table.
                return dt;
            }
            catch
            {
                return dt;
            }
        }

        /// <summary>
        /// 添加，修改一条水电表的抄表记录延续代收项费上一次的度数下一次的度数抄表时间抄表人时间是空的
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CurrentReadDegree"></param>
        /// <param name="CurrentReadDate"></param>
        /// <param name="ReaderName"></param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName, string SaleID, string RentID, string Flag)
        {

            // Forwards with zero use, remaining degree, charge and budget values and an empty
            // remark, keeping the caller's sale, rent and flag values.
            return Add(ID, CurrentReadDegree, "0", "0", "0", 0, 0, CurrentReadDate, ReaderName, "", SaleID, RentID, Flag);

        }



        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName)
        {
            // Also forwards empty sale and rent IDs and Flag "0".
            return Add(ID, CurrentReadDegree, "0", "0", "0", 0, 0, CurrentReadDate, ReaderName, "", "", "", "0");
        }

        public ReturnCode Add(string ID, string CurrentReadDegree, string CurrentReadDate, string ReaderName,decimal BudgetDegree,decimal BudgetDegreeDiff)
        {
            // Same defaults as the four-argument overload, but passes the caller's budget degree
            // and budget difference.
            return Add(ID, CurrentReadDegree, "0", "0", "0",BudgetDegree,BudgetDegreeDiff, CurrentReadDate, ReaderName, "", "", "", "0");
        }

        /// <summary>
        /// 添加，修改一条水电表的抄表记录延续代收项费上一次的度数下一次的度数抄表时间抄表人时间是空的
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CurrentReadDegree"></param>
        /// <param name="UseDegree"></param>
        /// <param name="CurrentChargeSum"></param>
        /// <param name="CurrentReadDate"></param>
        /// <param name="ReaderName"></param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentChargeSum, string CurrentReadDate, string ReaderName)
        {

            // Forwards the caller's use degree and charge sum, with the remaining degree, budgets,
            // sale, rent and flag left at their defaults.
            return Add(ID, CurrentReadDegree, UseDegree, "0", CurrentChargeSum, 0,0, CurrentReadDate, ReaderName, "", "", "", "0");


        }

        /// <summary>
        /// 添加，修改一条水电表的抄表记录延续代收项费上一次的度数下一次的度数抄表时间抄表人时间是空的
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CurrentReadDegree"></param>
        /// <param name="UseDegree"></param>
        /// <param name="CurrentRemainDegree"></param>
        /// <param name="CurrentChargeSum"></param>
        /// <param name="BudgetDegree"></param>
        /// <param name="BudgetDegreeDiff"></param>
        /// <param name="CurrentReadDate"></param>
        /// <param name="ReaderName"></param>
        /// <param name="Remark"></param>
        /// <param name="SaleID"></param>
        /// <param name="RentID"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentRemainDegree, string CurrentChargeSum, decimal BudgetDegree, decimal BudgetDegreeDiff, string CurrentReadDate, string ReaderName, string Remark, string SaleID, string RentID, string Flag)
        {
            // Sends one reading to the stored procedure Charge_HouseMeterExpandDegrees_Add and
            // returns its ReturnCode, sometimes with a message replaced from the procedure's
            // result row.
            ReturnCode ret = new ReturnCode();
            try
            {
                BelleRia.Base.ParameterList InParameter = new BelleRia.Base.ParameterList();
                // String inputs are turned into typed parameters through PublicFuction, so none of
                // these values is concatenated into SQL text.
                InParameter.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(ID));
                InParameter.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentReadDegree));
                InParameter.addParameter("@UseDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(UseDegree));
                InParameter.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentRemainDegree));
                InParameter.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentChargeSum));
                InParameter.addParameter("@BudgetDegree", SqlDbType.Decimal, 14, BudgetDegree);
                InParameter.addParameter("@BudgetDegreeDiff", SqlDbType.Decimal, 14, BudgetDegreeDiff);
                // The read date is sent as yyyy-MM-dd text in a VarChar(20) parameter, with no
                // time part.
                InParameter.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, PublicFuction.CStrToDate(CurrentReadDate).ToString("yyyy-MM-dd"));
                InParameter.addParameter("@ReaderName", SqlDbType.VarChar, 20, ReaderName);
                InParameter.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                // The user ID comes from the web session, so this method needs a live HttpContext
                // with a session.
                InParameter.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                InParameter.addParameter("@SaleID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(SaleID));
                InParameter.addParameter("@RentID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(RentID));
                InParameter.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CStrToInt(Flag));
                DataTable dt = new DataTable();
                ret = BelleRia.DataSource.RunProc("Charge_HouseMeterExpandDegrees_Add", InParameter, dt);
                // Only when the procedure's code is -100 or lower, and the first cell of its
                // result row is positive, does the second column become the Summary. For example,
                // code -120 with row (1, "text") gives Summary "text". Code -50 leaves Summary
                // unchanged.
                if (!(ret.Code > -100))
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        {
                            ret.Summary = dt.Rows[0][1].ToString();
                        }
                    }
                }

                InParameter.clareParameters();
            }
            catch (Exception e)
            {
                // Exceptions are reported as code -999, with the message passed through
                // GetReplacedMessage.
                ret.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                ret.Code = -999;
            }
            return ret;
        }

        /// <summary>
        /// 添加，修改一条水电表的抄表记录延续代收项费上一次的度数下一次的度数抄表时间抄表人时间是空的，含参数月平均单价和月使用时长
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CurrentReadDegree"></param>
        /// <param name="UseDegree"></param>
        /// <param name="CurrentRemainDegree"></param>
        /// <param name="CurrentChargeSum"></param>
        /// <param name="BudgetDegree"></param>
        /// <param name="BudgetDegreeDiff"></param>
        /// <param name="CurrentReadDate"></param>
        /// <param name="ReaderName"></param>
        /// <param name="Remark"></param>
        /// <param name="SaleID"></param>
        /// <param name="RentID"></param>
        /// <param name="Flag"></param>
        /// <param name="MonthAvePrice"></param>
        /// <param name="MonthUseTime"></param>
        /// <returns></returns>
        public ReturnCode Add(string ID, string CurrentReadDegree, string UseDegree, string CurrentRemainDegree, string CurrentChargeSum, decimal BudgetDegree, decimal BudgetDegreeDiff, string CurrentReadDate, string ReaderName, string Remark, string SaleID, string RentID, string Flag, string MonthAvePrice, string MonthUseTime,int IsDivide)
        {
            // Same flow as the thirteen-argument Add. It also sends the monthly average price, the
            // monthly use time and the divide flag to the same stored procedure.
            ReturnCode ret = new ReturnCode();
            try
            {
                BelleRia.Base.ParameterList InParameter = new BelleRia.Base.ParameterList();
                InParameter.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(ID));
                InParameter.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentReadDegree));
                InParameter.addParameter("@UseDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(UseDegree));
                InParameter.addParameter("@CurrentRemainDegree", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentRemainDegree));
                InParameter.addParameter("@CurrentChargeSum", SqlDbType.Decimal, 11, PublicFuction.CStrToDec(CurrentChargeSum));
                InParameter.addParameter("@BudgetDegree", SqlDbType.Decimal, 14, BudgetDegree);
                InParameter.addParameter("@BudgetDegreeDiff", SqlDbType.Decimal, 14, BudgetDegreeDiff);
                InParameter.addParameter("@CurrentReadDate", SqlDbType.VarChar, 20, PublicFuction.CStrToDate(CurrentReadDate).ToString("yyyy-MM-dd"));
                InParameter.addParameter("@ReaderName", SqlDbType.VarChar, 20, ReaderName);
                InParameter.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                InParameter.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                InParameter.addParameter("@SaleID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(SaleID));
                InParameter.addParameter("@RentID", SqlDbType.BigInt, 0, PublicFuction.CStrToInt(RentID));
                InParameter.addParameter("@Flag", SqlDbType.Int, 0, PublicFuction.CStrToInt(Flag));
                // MonthAvePrice and MonthUseTime are converted from strings. IsDivide is passed as
                // given, as a 4-byte Int.
                InParameter.addParameter("@MonthAvePrice", SqlDbType.Decimal, 14, PublicFuction.CStrToDec(MonthAvePrice));
                InParameter.addParameter("@MonthUseTime", SqlDbType.Decimal, 14, PublicFuction.CStrToDec(MonthUseTime));
                InParameter.addParameter("@IsDivide", SqlDbType.Int, 4, IsDivide);
                DataTable dt = new DataTable();
                ret = BelleRia.DataSource.RunProc("Charge_HouseMeterExpandDegrees_Add", InParameter, dt);
                // The summary rule is the same as in the other Add: it is replaced only for codes
                // of -100 or lower that come with a positive first result cell.
                if (!(ret.Code > -100))
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        {
                            ret.Summary = dt.Rows[0][1].ToString();
                        }
                    }
                }

                InParameter.clareParameters();
            }
            catch (Exception e)
            {
                ret.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                ret.Code = -999;
            }
            return ret;
        }

        /// <summary>
        /// 更新抄表确认状态为0确认生成收费明细。
        /// </summary>
        /// <param name="SalesID"></param>
        /// <param name="RentID"></param>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public bool UpdateCopyMeterDegree(string SalesID, string RentID, int Flag)
        {
            // Sets the flag of the readings tied to exactly one sale or rent record. It returns
            // false on bad input, on a refused change, on a negative execute code or on any
            // exception.
            try
            {
                string sqlfilter = string.Empty;
                string sql = string.Empty;
                // Exactly one of the two IDs must be non-empty. Both empty or both filled returns
                // false. A null ID throws, and the catch also turns that into false.
                if (SalesID.Length == 0 && RentID.Length > 0)
                {
                    sqlfilter = " and RentRecordID=" + ToSqlNumber(RentID);
                }
                else if (SalesID.Length > 0 && RentID.Length == 0)
                {
                    sqlfilter = " and SalesRecordID=" + ToSqlNumber(SalesID);
                }
                else
                {
                    return false;
                }
                // Resetting to 0 is refused when GetMeterDegree finds closed readings for the
                // record whose charge detail already has a paid amount.
                if (Flag == 0)//修改为0
                {
                    DataTable dt = this.GetMeterDegree(sqlfilter);
                    if (dt != null && dt.Rows.Count > 0)
                    {//1的都被使用了不可再修改
                        return false;
                    }
                    // Only rows whose flag is above 0 are reset.
                    sql = "update Wygl_Charge_HouseMeterDegrees set flag=0 where flag>0 " + sqlfilter;
                }
                else if (Flag >= 1)
                {
                    // Any positive Flag is written to every reading of the record, whatever its
                    // current flag.
                    sql = "update Wygl_Charge_HouseMeterDegrees set flag=" + Flag + "  where 1=1 " + sqlfilter;
                }
                else
                {
                    return false;
                }
                ReturnCode ret = BelleRia.DataSource.Execute(sql, null);
                // Only a negative code counts as failure here, so a code of 0 returns true.
                if (ret.Code < 0)
                {
                    return false;
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取已过账的标准仪表抄表数使用情况
        /// </summary>
        /// <param name="SqlWhere"></param>
        /// <returns></returns>
        public DataTable GetMeterDegree(string SqlWhere)
        {
            // Returns the closed readings that match SqlWhere and whose charge detail has
            // PaidChargeSum > 0. SqlWhere is appended to two WHERE clauses and must start with
            // AND. The final SELECT is the only result set, so it is what dt receives.
            DataTable dt = new DataTable();
            string sql =
                "declare @CurrRID bigint\r\n" +
                " select  @CurrRID = Max(ID)  \r\n" +
                " from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where 1=1" + SqlWhere +
                "\r\n" +
                " select * from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where (IsClosing=1  " +
                SqlWhere + " and CustomerChargeDetailID in (select id from Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) where PaidChargeSum>0))\r\n";
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 删除抄表数
        /// </summary>
        /// <param name="ID">抄表数系统编号</param>
        /// <returns></returns>
        public new int Del(int ID)
        {
            // Hides the base Del with `new`. The delete runs only for an unclosed, unverified
            // reading with this ID. The result of base.submit is returned, and any exception gives
            // -100.
            try
            {
                base.Parameters.addConditions("AND", "ID=" + ID.ToString());
                base.Parameters.addConditions("AND", "IsClosing=0 ");
                base.Parameters.addConditions("AND", "IsVerify=0 ");

                return base.submit(OperatorType.DELETE);
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 批量删除抄表数据并返回被删除的数目 如果返回的值<0表示调用失败
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int DelAll(string ID)
        {
            try
            {
                // The list is cleaned entry by entry, so "4, 7" becomes "4,7". It then goes
                // through CStrToSqlStr before it is placed between quotes in @ID.
                ID = ToSqlIdList(ID);
                // @ID holds at most 1000 characters, so the cleaned list must fit in that length.
                // The count runs first and is the batch's only result set. Then the listed rows
                // are deleted, and then the rows whose RefHouseMeterDegressID points at a listed
                // ID. All three steps require the rows to be unclosed, unverified and without a
                // charge detail.
                string sqlstr = " Declare @ID varchar(1000)  \n" +
                    " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' \n" +
                    " Declare @ExecStr varchar(8000) \n" +
                    " Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) Where ID In ('+@ID+') And IsClosing=0 And IsVerify=0 and CustomerChargeDetailID=0 '  \n" + //IsClosing=0为没结单 IsVerify=0 没抄表数确认
                    " Exec(@ExecStr) \n" + //查询出为允许删除的抄表数
                    " Set @ExecStr=' Delete Wygl_Charge_HouseMeterDegrees Where ID IN ('+@ID+')  And IsClosing=0  And IsVerify=0and CustomerChargeDetailID=0 ' \n" +
                    " Exec(@ExecStr) \n" +//删除有相关抄表数相关联的抄表数
                "Set @ExecStr=' Delete Wygl_Charge_HouseMeterDegrees Where RefHouseMeterDegressID IN ('+@ID+')  And IsClosing=0 And IsVerify=0 and CustomerChargeDetailID=0 ' \n" +
                    " Exec(@ExecStr) \n" +//删除抄表数
                "";
                DataTable dt = new DataTable();

                DataSource.Query(sqlstr, null, dt);
                // No result row gives -2.
                if (dt.Rows.Count < 1)
                {
                    return -2;//没有可删除的抄表数
                }
                // The value returned is the pre-delete count of listed rows that met the
                // conditions. It does not include the referencing rows removed in the third step.
                return PublicFuction.CNullToInt(dt.Rows[0][0]);//返回被删除的数目
            }
            catch
            {
                // Any exception gives -100, so a negative result always means failure.
                return -100;
            }
        }

        /// <summary>
        /// 批量清除抄表费用并返回被修改的数目 如果返回的值<0表示调用失败
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int EmptyAll(string ID)
        {
            try
            {
                // The IDs are cleaned the same way as in DelAll before they are embedded in @ID.
                ID = ToSqlIdList(ID);
                // The count of verified listed rows is returned first, and then their CostSum is
                // set to null. Readings that are not verified are neither counted nor changed.
                string sqlstr = " Declare @ID varchar(1000)  \n" +
                    " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' \n" +
                    " Declare @ExecStr varchar(8000) \n" +
                    " Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) Where ID In ('+@ID+') And IsVerify=1 '  \n" + //IsVerify=1 已确认的抄表数
                    " Exec(@ExecStr) \n" + //查询出允许清除费用的抄表数
                    " Set @ExecStr=' UPDATE Wygl_Charge_HouseMeterDegrees SET CostSum = null Where ID IN ('+@ID+')  And IsVerify=1   ' \n" +
                    " Exec(@ExecStr) \n" +//清除抄表费用
                "";
                DataTable dt = new DataTable();

                DataSource.Query(sqlstr, null, dt);
                // -2 means no result row. Otherwise the pre-update count is returned.
                if (dt.Rows.Count < 1)
                {
                    return -2;//没有可清除的抄表数
                }
                return PublicFuction.CNullToInt(dt.Rows[0][0]);//返回被修改的数目
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 批量更新抄表数的审核确认字段
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string Check(string CID)
        {
            // "1" means success. Any other return value is an error message.
            string retStr = "1";

            try
            {
                CID = ToSqlIdList(CID);
                StringBuilder sbsql = new StringBuilder();

                // The table variable collects the listed IDs together with any positive
                // SubHouseMeterDegressID1 to 3 of those rows. UNION removes duplicates, so a sub
                // reading listed directly is still updated only once.
                sbsql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                sbsql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                sbsql.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID IN(" + CID + ")");

                // Only rows not yet verified are set, so rows that were already verified are left
                // alone.
                sbsql.AppendLine("UPDATE Wygl_Charge_HouseMeterDegrees SET IsVerify=1");
                sbsql.AppendLine("FROM Wygl_Charge_HouseMeterDegrees a");
                sbsql.AppendLine("INNER JOIN @TempID b ON a.ID=b.HouseMeterDegressID");
                sbsql.AppendLine("WHERE ISNULL(a.IsVerify,0)=0");
                ReturnCode ret = DataSource.Execute(sbsql.ToString(), null);
                // A code of 0 or lower is turned into an exception, and its message becomes the
                // return value.
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
                retStr = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 批量计算合表费用
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string Calc(string CID)
        {
            // Returns "1" on success, otherwise the replaced error message.
            string retStr = "1";

            try
            {
                CID = ToSqlIdList(CID);
                StringBuilder sbsql = new StringBuilder();

                sbsql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                sbsql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                // Unlike Check, the sub readings are not added here. Only the listed IDs are
                // priced.
                sbsql.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");


                // CostSum = UseDegrees × MonthAvePrice, with nulls read as 0, cast to two
                // decimals. For example, 123.456 × 0.85 = 104.9376, stored as 104.94.
                sbsql.AppendLine("UPDATE Wygl_Charge_HouseMeterDegrees SET CostSum=CAST(isnull(UseDegrees,0)*isnull(MonthAvePrice,0) AS DECIMAL(18,2))");
                sbsql.AppendLine("FROM Wygl_Charge_HouseMeterDegrees a");
                sbsql.AppendLine("INNER JOIN @TempID b ON a.ID=b.HouseMeterDegressID");
                // Only verified rows with a null or zero CostSum are priced, so a cost already
                // present is not recalculated.
                sbsql.AppendLine("WHERE ISNULL(a.IsVerify,0)=1 and isnull(a.CostSum,0)=0");
                ReturnCode ret = DataSource.Execute(sbsql.ToString(), null);
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
                retStr = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 批量更新抄表数的审核确认字段,反审核
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public string UnCheck(string CID)
        {
            // Reverses Check for the listed readings and their sub readings. The reversal is
            // refused while any of them is linked to a live charge detail or has ischangeable=0.
            string retStr = "1";

            try
            {
                CID = ToSqlIdList(CID);
                StringBuilder sbsql = new StringBuilder();

                // The same ID set is built as in Check. The builder text is reused as the head of
                // both batches, because a table variable exists only within its own batch.
                sbsql.AppendLine("DECLARE @TempID TABLE(HouseMeterDegressID BIGINT)");
                sbsql.AppendLine("INSERT INTO @TempID(HouseMeterDegressID)");
                sbsql.AppendLine("SELECT ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID IN(" + CID + ")");
                sbsql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID IN(" + CID + ")");

                // A charge detail counts as live when it corrects nothing and no other detail has
                // a CorrectID pointing at it. Any such link, or ischangeable=0, returns a row.
                string sqlstr = sbsql.ToString() + " SELECT 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND (CustomerChargeDetailID IN \r\n" +
                    "(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) or ischangeable=0 )\r\n";
                DataTable dt = new DataTable();
                ReturnCode ret = DataSource.Query(sqlstr, null, dt);
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
                // One returned row is enough to stop the reversal with the
                // charges-already-calculated message.
                if (dt != null && dt.Rows.Count > 0)
                {//确认状态生成明细价已产生
                    throw new Exception("仪表费用已经计算产生");
                }

                // Verified rows get IsVerify=0 and CustomerChargeDetailID=0, which detaches them
                // from charge details that are not live.
                sqlstr = sbsql.ToString() + " UPDATE Wygl_Charge_HouseMeterDegrees SET IsVerify=0,CustomerChargeDetailID=0 WHERE ID IN(SELECT HouseMeterDegressID FROM @TempID) AND  IsVerify=1 AND CustomerChargeDetailID NOT IN \r\n" +
                    "(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK)  left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0)) \r\n";
                ret = DataSource.Execute(sqlstr, null);
                // A code of 0 or lower, including the case where nothing was updated if the
                // execute reports row counts, becomes the returned message.
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
                retStr = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 批量审核指定条件数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string CheckAll(string strWhere, int HouseID)
        {
            // Verifies every unverified reading that matches strWhere and has no
            // OtherSystemDegreeID. It returns "1" or an error message.
            string retStr = "1";
            try
            {
                string CTESql = string.Empty;
                string innerJoin = string.Empty;
                // Only a positive HouseID adds the CTE and its join. With 0 or a negative value,
                // readings from all houses that match strWhere are verified.
                if (HouseID > 0)
                {

                    CTESql = ";with cte as(\r\n" +
                    "\t                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID)\r\n" +
                    "                            ";
                    innerJoin = "inner join cte tt on tt.ID=a.HouseID \n";
                }


                // B is joined so that strWhere can filter on meter columns. strWhere follows the
                // WHERE conditions and must start with AND.
                string sqlstr = CTESql + "UPDATE Wygl_Charge_HouseMeterDegrees SET IsVerify=1 \r\n"
                    + "FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \r\n"
                    + "LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n"
                    + innerJoin
                    + "where ISNULL(a.IsVerify,0)=0 AND A.OtherSystemDegreeID IS NULL ";
                if (strWhere != null && !strWhere.Equals(""))
                {
                    sqlstr += strWhere;
                }
                //批量审核
                ReturnCode ret = DataSource.Execute(sqlstr, null);
                // A code of 0 or lower is treated as failure and reported as the returned message.
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
                retStr = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 反审核所用数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public string UnCheckAll(string strWhere, int HouseID)
        {
            // Reverses verification in bulk for the matching readings. It refuses if any of them
            // is linked to a live charge detail.
            string retStr = "1";

            try
            {
                string CTESql = string.Empty;
                string innerJoin = string.Empty;
                // With a positive HouseID, the filter is a neutral WHERE, and scope comes from the
                // CTE join.
                string whereFilter = " where 1=1 ";
                if (HouseID > 0)
                {

                    CTESql = ";with cte as(\r\n" +
                    "\t                                select ID from CRM_HouseInfo WITH(NOLOCK) where ID = " + HouseID +
                                            "\r\n" +
                    "\t                                union all\r\n" +
                    "\t                                select b.ID from CRM_HouseInfo b WITH(NOLOCK) \r\n" +
                    "\t\t                            inner join cte c on b.ParentID = c.ID)\r\n" +
                    "                            ";
                    innerJoin = "inner join cte tt on tt.ID=a.HouseID \n";
                }
                else
                {
                    // Otherwise scope comes from the session user's operator houses, matched on
                    // pipe-delimited ancestor paths. With D.AncestorID "|1|5|" and D.id 9, the
                    // path "|1|5|9|" matches x.HouseID 5, and any x.AncestorID containing "|9|"
                    // also matches.
                    whereFilter = " Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \n Left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),D.id)+'|%'  \n"+
                    "  or D.AncestorID + convert(varchar(20),D.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n"+
                    " where x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString(); 
                }
                if (strWhere != null && !strWhere.Equals(""))
                {
                    whereFilter += strWhere;
                }

                // Counts the matching readings whose charge detail is live, using the same
                // definition as UnCheck.
                string sqlstr = CTESql + "SELECT count(1) CNT FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \r\n"
                                         + "LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n"
                                         + innerJoin
                                         + whereFilter
                                         + " AND CustomerChargeDetailID IN (SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) \r\n";
                DataTable dt = new DataTable();
                ReturnCode ret = DataSource.Query(sqlstr, null, dt);
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A count above 0 stops the method before any row is changed.
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                    {//确认状态生成明细价已产生
                        throw new Exception("仪表费用已经计算产生");
                    }
                }

                // Clears IsVerify and CustomerChargeDetailID on the verified matches that have no
                // OtherSystemDegreeID and whose detail is not live.
                sqlstr = CTESql + "UPDATE Wygl_Charge_HouseMeterDegrees SET IsVerify=0,CustomerChargeDetailID=0 \r\n"
                    + "FROM Wygl_Charge_HouseMeterDegrees A WITH(NOLOCK) \r\n"
                    + "LEFT JOIN Wygl_Charge_HouseMeter B WITH(NOLOCK) ON A.MeterID=B.ID \r\n"
                    + innerJoin
                    + whereFilter
                    + "AND IsVerify=1  AND A.OtherSystemDegreeID IS NULL AND CustomerChargeDetailID NOT IN \r\n" +
                    "(SELECT a.ID FROM Wygl_Charge_CustomerChargeDetail a WITH(NOLOCK) left join Wygl_Charge_CustomerChargeDetail a2 WITH(NOLOCK) on a2.CorrectID = a.ID where (a2.ID is null and isnull(a.CorrectID,0)=0) ) \r\n";
                ret = DataSource.Execute(sqlstr, null);
                if (ret.Code <= 0)
                {
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
                retStr = new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 获取仪表当期抄表数修改最新抄表数用
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        public string GetCurrentMeterDegree(string MeterID)
        {
            // Takes the degree of the meter's latest closed reading.
            string sql = " SELECT TOP 1 CurrentReadDegree FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=1 AND MeterID = " + ToSqlNumber(MeterID) + " ORDER BY CurrentReadDate DESC ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // A meter with no closed reading gives "0".
            if (dt.Rows.Count < 1)
            {
                return "0";
            }
            else
            {
                if (dt.Rows[0][0] == null)
                {
                    return "0";
                }
                else
                {
                    return dt.Rows[0][0].ToString();
                }
            }
        }

        /// <summary>
        /// 根据仪表编号查看是否是为未结单
        /// </summary>
        /// <param name="MeterID"></param>
        /// <returns></returns>
        public string IsCloingMeterCopyDegree(string MeterID)
        {
            // Looks for any reading of the meter that is not closed.
            string sql = " SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE IsClosing=0 AND MeterID = " + ToSqlNumber(MeterID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Any match gives "true". No match, or an unparsable MeterID (which becomes NULL and
            // matches nothing), gives "false".
            if (dt != null && dt.Rows.Count > 0)
            {
                //"当前记录为未结单抄表数"
                return "true";
            }
            else
            {
                return "false";
            }
        }

        /// <summary>
        /// 判断是否在指定日期之后都有抄表数
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string IsMeterCopyDegreeAfterChange(string MeterID, string ID)
        {
            // The subquery reads the ChangeDate of one meter history row. If that row does not
            // exist, the comparison is unknown and the method returns "false".
            string sql =
                " SELECT top 1 1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) " +
                "WHERE MeterID = " + ToSqlNumber(MeterID) +
                " And CurrentReadDate > (select ChangeDate from Wygl_Charge_HouseMeterHistory WITH(NOLOCK) where ID =" + ToSqlNumber(ID) + " )";

            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            // Returns "true" when at least one reading of the meter is dated after the change.
            if (dt != null && dt.Rows.Count > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }
        }


         /// <summary>
        /// 抄表数修改并自动保留日志
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="ID"></param>
        /// <param name="Degree"></param>
        /// <param name="CurrentReadDate"></param>
        /// <param name="ReaderID"></param>
        /// <param name="ReaderName"></param>
        /// <param name="OldDegree"></param>
        /// <param name="OldCurrentReadDate"></param>
        /// <param name="OldReaderID"></param>
        /// <param name="OldReaderName"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public string UpdateMeterDegree(string MeterID, string ID, string Degree, string CurrentReadDate, string ReaderID, string ReaderName,
            string OldDegree, string OldCurrentReadDate, 
            string OldReaderID, string OldReaderName, string Remark)
        {

            //更新数据
            BelleRia.Ado.SystemOperationLog sysLog = new BelleRia.Ado.SystemOperationLog();
            
                // Rewrites the degree, date and reader of one reading and its sub readings, and
                // recalculates their usage and charge. It then re-bases the next reading of each
                // and logs the change. It returns "1" or a message.
                string retStr = "1";
                try
                {
                // MeterID is used as quoted text against the meter's own MeterID column. The
                // reading ID, degree and reader ID are used as numbers.
                string sqlMeterID = ToSqlText(MeterID);
                string sqlID = ToSqlNumber(ID);
                string sqlDegree = ToSqlNumber(Degree);
                string sqlReadDate = ToSqlText(CurrentReadDate);
                string sqlReaderID = ToSqlNumber(ReaderID);
                // ToSqlNumber returns NULL for unparsable text, so a bad ID, degree or reader
                // stops the method before any SQL is sent.
                if (sqlID == "NULL" || sqlDegree == "NULL" || sqlReaderID == "NULL")
                {
                    throw new Exception("抄表数据格式不正确");
                }
                StringBuilder costSql = new StringBuilder();
                costSql.AppendLine("declare @RoundType1 TINYINT,@RoundType2 TINYINT,@Dynameter decimal(18,4),@formula varchar(4000),@formula2 varchar(4000),@LastReadDegree decimal(18,4),@TopLastReadDegree decimal(18,4),@CurrentReadDegree decimal(18,4),@TopCurrentReadDegree decimal(18,4),@UseDegrees decimal(18,4),@TopUseDegrees decimal(18,4),@Price decimal(14,4),@query nvarchar(4000),@ChargeSum decimal(18,2),@TopChargeSum decimal(18,2)");
                // @Dynameter is the meter's multiplier. Where it is null, the UseDegrees updates
                // fall back to 1.
                costSql.AppendLine("select @Dynameter=Dynameter from Wygl_Charge_HouseMeter WITH(NOLOCK) where meterID='" + sqlMeterID + "'");
                // The IDENTITY column numbers the collected readings from 1 upward, and the WHILE
                // loop walks them by that number.
                costSql.AppendLine("DECLARE @TempID TABLE(ID BIGINT IDENTITY,DegressID BIGINT)");
                costSql.AppendLine("INSERT INTO @TempID(DegressID)");
                costSql.AppendLine("SELECT " + sqlID);
                costSql.AppendLine("UNION SELECT SubHouseMeterDegressID1 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID1,0)>0 AND ID=" + sqlID);
                costSql.AppendLine("UNION SELECT SubHouseMeterDegressID2 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID2,0)>0 AND ID=" + sqlID);
                costSql.AppendLine("UNION SELECT SubHouseMeterDegressID3 FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ISNULL(SubHouseMeterDegressID3,0)>0 AND ID=" + sqlID);
                // UNION removes duplicates before the insert, so the identity numbers 1..@Count
                // have no gaps for the loop to hit.
                costSql.AppendLine("DECLARE @Count INT,@index INT");
                costSql.AppendLine("SELECT @Count=COUNT(*) FROM @TempID");
                costSql.AppendLine("SELECT @index=1");
                costSql.AppendLine("WHILE(@index<=@Count)");
                costSql.AppendLine("BEGIN");
                costSql.AppendLine(" DECLARE @DegressID BIGINT ");
                costSql.AppendLine(" DECLARE @TopDegressID BIGINT ");
                costSql.AppendLine(" SELECT @DegressID=DegressID FROM @TempID WHERE ID=@index");
                // The next reading is the row of the same meter with the smallest higher ID. It is
                // null when the edited reading is the newest.
                costSql.AppendLine(" SET @TopDegressID=(SELECT TOP 1 ID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE [MeterID] IN(SELECT MeterID FROM Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE ID=@DegressID)AND ID>@DegressID ORDER BY ID)");
                // @ChargeSum and @TopChargeSum are reset on each pass. A reading whose formula
                // lacks the usage token therefore gets a null CurrentChargeSum.
                costSql.AppendLine(" SELECT @RoundType1=0,@RoundType2=0,@ChargeSum=NULL,@TopChargeSum=NULL");
                // The formula, price and rounding type come from the charge standard linked to
                // this reading. The same formula is kept twice because each copy is rewritten in
                // its own way.
                costSql.AppendLine(" SELECT @RoundType1 = RoundType,@formula=expressions,@Price=Price,@formula2=expressions from Wygl_Charge_ChargeStandard WITH(NOLOCK) where ID in (select chargeID from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) where id = @DegressID)");
                costSql.AppendLine(" select @LastReadDegree=LastReadDegree,@CurrentReadDegree=CurrentReadDegree from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE  ID=@DegressID ");
                costSql.AppendLine(" select @TopLastReadDegree=LastReadDegree,@TopCurrentReadDegree=CurrentReadDegree from Wygl_Charge_HouseMeterDegrees WITH(NOLOCK) WHERE  ID=@TopDegressID");
                costSql.AppendLine(" SELECT @formula = dbo.F_GetChargeExpressions(@formula) ");
                costSql.AppendLine(" SELECT @formula2 = dbo.F_GetChargeExpressions(@formula2) ");
                costSql.AppendLine("\tdeclare @i int");
                // The charge is computed only when the expanded formula contains the usage
                // placeholder.
                costSql.AppendLine("if ( patindex ( '%仪表_实际使用度数%%',@formula) > 0)");
                costSql.AppendLine("Begin");
                // Usage is (new degree - LastReadDegree) × multiplier. For example, (150 - 100) ×
                // 1 = 50.
                costSql.AppendLine("\tSELECT @UseDegrees=(" + sqlDegree + "-@LastReadDegree)* @Dynameter");
                costSql.AppendLine("\tset @i=charindex('=',@formula)");
                // Keeps only the text after the first '=', so a formula of the form
                // name=price*usage becomes price*usage, ready for the two placeholder replacements
                // below.
                costSql.AppendLine("\tset @formula = substring ( @formula , @i+1 ,len(@formula)-@i + 1)");
                costSql.AppendLine("\tset @formula = replace ( @formula ,'收费标准_单价',convert(varchar(20),@price) )");
                costSql.AppendLine("\tset @formula = replace ( @formula ,'仪表_实际使用度数',convert(varchar(20),@UseDegrees) )");
                // The formula is evaluated as dynamic SQL into @ChargeSum. RoundType 1 gives one
                // decimal, 0 gives a whole number, and any other value gives two decimals. For
                // example, price 0.5 and usage 50 give 25.
                costSql.AppendLine("\tselect @query =  'select @ChargeSum = ' +  @formula\t\t");
                costSql.AppendLine("    if(@RoundType1=1)");
                costSql.AppendLine("\tbegin");
                costSql.AppendLine("\t   exec sp_executesql @query,N'@ChargeSum decimal(18,1) out',@ChargeSum out ");
                costSql.AppendLine("\tend");
                costSql.AppendLine("\telse if(@RoundType1=0)");
                costSql.AppendLine("\tbegin");
                costSql.AppendLine("\t   exec sp_executesql @query,N'@ChargeSum decimal(18,0) out',@ChargeSum out ");
                costSql.AppendLine("\tend");
                costSql.AppendLine("\telse");
                costSql.AppendLine("\tbegin");
                costSql.AppendLine("\t   exec sp_executesql @query,N'@ChargeSum decimal(18,2) out',@ChargeSum out ");
                costSql.AppendLine("\tend");
                costSql.AppendLine("End\t");
                // The stored degree is changed first, so the UseDegrees update below recomputes
                // from the new CurrentReadDegree.
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentReadDegree= " + sqlDegree + ",CurrentReadDate='" + sqlReadDate + "',ReaderID=" + sqlReaderID + " WHERE ID=@DegressID");
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET UseDegrees=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@DegressID");
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=@ChargeSum WHERE ID=@DegressID");
                // When a next reading exists, its starting point moves to the new degree, and its
                // usage and charge are recalculated.
                costSql.AppendLine(" if(@TopDegressID>0) ");
                costSql.AppendLine(" begin");
                costSql.AppendLine(" if ( patindex ( '%仪表_实际使用度数%%',@formula2) > 0)");
                costSql.AppendLine(" Begin");
                // The next reading's usage is its current degree minus the new degree. For
                // example, (180 - 150) × 1 = 30. The rounding type of the edited reading's
                // standard is also used here.
                costSql.AppendLine(" SELECT @TopUseDegrees=(@TopCurrentReadDegree-" + sqlDegree + ")* @Dynameter");
                costSql.AppendLine(" set @i=charindex('=',@formula2)");
                costSql.AppendLine(" set @formula2 = substring ( @formula2 , @i+1 ,len(@formula2)-@i + 1)");
                costSql.AppendLine(" set @formula2 = replace ( @formula2 ,'收费标准_单价',convert(varchar(20),@price) )");
                costSql.AppendLine(" set @formula2 = replace ( @formula2 ,'仪表_实际使用度数',convert(varchar(20),@TopUseDegrees) )");
                costSql.AppendLine(" select @query =  'select @TopChargeSum = ' +  @formula2\t\t");
                costSql.AppendLine(" if(@RoundType1=1)");
                costSql.AppendLine(" begin");
                costSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,1) out',@TopChargeSum out ");
                costSql.AppendLine(" end");
                costSql.AppendLine(" else if(@RoundType1=0)");
                costSql.AppendLine(" begin");
                costSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,0) out',@TopChargeSum out ");
                costSql.AppendLine(" end");
                costSql.AppendLine(" else");
                costSql.AppendLine(" begin");
                costSql.AppendLine("    exec sp_executesql @query,N'@TopChargeSum decimal(18,2) out',@TopChargeSum out ");
                costSql.AppendLine(" end");
                costSql.AppendLine(" End\t");
                // Besides LastReadDegree and LastReadDate, the next reading's ReaderID is also set
                // to the new reader.
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [LastReadDegree]=" + sqlDegree + ",LastReadDate='" + sqlReadDate + "',ReaderID=" + sqlReaderID + "  WHERE ID=@TopDegressID");
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET [UseDegrees]=(CurrentReadDegree-LastReadDegree)*isnull(@Dynameter,1) WHERE ID=@TopDegressID");
                costSql.AppendLine(" UPDATE Wygl_Charge_HouseMeterDegrees SET CurrentChargeSum=@TopChargeSum WHERE ID=@TopDegressID");
                costSql.AppendLine(" End\t ");
                costSql.AppendLine(" SELECT @index=@index+1");
                costSql.AppendLine("END");

                // The whole loop runs as one batch. Only a positive result code is treated as
                // success.
                ReturnCode ret = BelleRia.DataSource.Execute(costSql.ToString(), null);
                if (ret.Code > 0)
                {
                    //写日志
                    if (Degree != OldDegree || CurrentReadDate != OldCurrentReadDate||
                        ReaderID != OldReaderID)
                    {//修改过
                        // Old and new values are compared as strings, so "150" and "150.0" count
                        // as a change. Only the fields that differ are described, and a non-empty
                        // Remark is added as the reason.
                        string statLog = "仪表[" + MeterID + "]抄表信息更改：";
                        if (Degree != OldDegree)
                        {
                            statLog += " 抄表读数由" + OldDegree + "改为" + Degree;
                        }
                        if (CurrentReadDate != OldCurrentReadDate)
                        {
                            statLog += " 抄表日期由" + OldCurrentReadDate + "改为" + CurrentReadDate;
                        }
                        if (ReaderID != OldReaderID)
                        {
                            statLog += " 抄表人由" + OldReaderName + "改为" + ReaderName;
                        }
                        if (Remark != "")
                        {
                            statLog += " 修改原因：" + Remark;
                        }

                        // The log uses the session user and the client host address. If the
                        // session value is missing, the exception is turned into the returned
                        // message, even though the update has already run.
                        sysLog.add(HttpContext.Current.Session["UserID"].ToString(),
                            statLog, HttpContext.Current.Request.UserHostAddress);
                    }
  
                }
                else
                {
                    // A code of 0 or lower becomes the returned message, and no log entry is
                    // written.
                    throw new Exception(ret.Summary);
                }
            }
            catch (Exception e)
            {
              retStr=  new PublicFrame().GetReplacedMessage(e.Message);
            }
            return retStr;
        }

        /// <summary>
        /// 将数值转换为可直接拼入SQL的文本，无法识别时返回NULL
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToSqlNumber(string value)
        {
            // Parsing uses the invariant culture with NumberStyles.Number. Surrounding spaces, a
            // sign and thousands separators are accepted, but exponents are not.
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                // decimal keeps its scale, so " -1,200.50 " becomes "-1200.50". Invariant
                // formatting always uses '.' as the decimal point.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Null, empty or unparsable text becomes the SQL keyword NULL. "1e3" and "abc" both
            // give NULL.
            return "NULL";
        }

        /// <summary>
        /// 将逗号分隔的编号列表转换为可直接拼入SQL的文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToSqlIdList(string value)
        {
            // A null list becomes NULL, which matches nothing inside IN( ).
            if (value == null)
            {
                return "NULL";
            }
            // Each comma-separated entry is cleaned on its own, so "3, 5,x" becomes "3,5,NULL". An
            // empty string gives the single entry "NULL".
            string[] parts = value.Split(',');
            for (int k = 0; k < parts.Length; k++)
            {
                parts[k] = ToSqlNumber(parts[k]);
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// 转义单引号以便拼入SQL字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToSqlText(string value)
        {
            // Single quotes are doubled, so O'Neil becomes O''Neil. Null becomes an empty string.
            // The result must still be placed inside quotes by the caller.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
