/*
 * Reads and maintains rows of the Wygl_ChargeItem_ChargeRateStandard table, where each row holds a
 * year, a rate type and four pairs of season rate values. The paged read and the single-row read
 * return DataTables and turn a negative ReturnCode into an exception. Add, edit and delete hand
 * the ReturnCode from DataSource back to the caller. Adding first checks that no row already has
 * the same CalcYear and RateType. Editing writes whichever columns the Hashtable holds, and
 * deleting accepts a comma-separated ID list.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// ChargeRateStandard类。
    /// </summary>
    public class ChargeRateStandard
    {
        /// <summary>
        /// 获取ChargeRateStandard的分页数据集
        /// </summary>
        public DataTable GetChargeRateStandard(Int32 PageSize, Int32 CurrentPage, Int32 HouseID, Int32 ChargeItemID, Int32 CalcYear, out Int32 TotalCount)
        {
            // CurrentPage is zero-based. With PageSize 10, page 0 gives rows 1 to 10 and page 2
            // gives rows 21 to 30, matched against the ROW_NUMBER column Num below.
            int PageLowerBound = CurrentPage * PageSize + 1;
            int PageUpperBound = (CurrentPage + 1) * PageSize;
            // The filter starts as an always-true clause so optional conditions can each be
            // appended with AND. The same text is reused by the count query, so the total matches
            // the paged set.
            string sqlWhere = " where 1=1 ";
            // Only a positive CalcYear adds a filter; zero or a negative year lists rows of every
            // year.
            if (CalcYear > 0)//年份大于0
            {
                sqlWhere += " AND crs.CalcYear = " + CalcYear; //按条件查
            }


            // The inner query numbers every filtered row by ID and joins the user who saved it to
            // get UserName. The outer query keeps only the Num window of the requested page, so
            // rows outside it are never returned.
            string strSql = " SELECT * FROM ( \n" +
                " SELECT ROW_NUMBER() OVER(ORDER BY crs.ID) AS Num ,crs.ID,crs.CalcYear,crs.RateType,crs.SeasonRate1,crs.CalcSeasonRate1, \n" +
                " crs.SeasonRate2,crs.CalcSeasonRate2,crs.SeasonRate3,crs.CalcSeasonRate3,crs.SeasonRate4,crs.CalcSeasonRate4,crs.UserID,u.UserName,crs.UpdateTime  \n" +
                " FROM dbo.Wygl_ChargeItem_ChargeRateStandard crs WITH(nolock) \n " +
                " LEFT JOIN dbo.System_Users u WITH(nolock) ON u.UserID = crs.UserID \n " + sqlWhere + " ) t  \n " +
                " WHERE t.Num BETWEEN " + PageLowerBound + " AND " + PageUpperBound + " ";
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, null, dt);

            // A negative code from the data layer becomes an exception carrying its Summary, so
            // the caller gets no table from a failed page query.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            DataTable dtCount = new DataTable();
            // Counts the matching rows across all pages with the same join and filter, which lets
            // the caller work out the number of pages from TotalCount.
            string strSqlCount = " SELECT count(1) \n" +
                " FROM dbo.Wygl_ChargeItem_ChargeRateStandard crs WITH(nolock) \n " +
                " LEFT JOIN dbo.System_Users u WITH(nolock) ON u.UserID = crs.UserID \n " + sqlWhere + " ";
            rc = DataSource.Query(strSqlCount, null, dtCount);

            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            // COUNT without GROUP BY returns exactly one row, so Rows[0][0] exists whenever the
            // query succeeded.
            TotalCount = PublicFuction.CNullToInt(dtCount.Rows[0][0]);
            return dt;
        }

        /// <summary>
        /// 根据ID获取ChargeRateStandard的实体
        /// </summary>
        public DataTable GetChargeRateStandardByID(Int64 ID)
        {
            // Selects the rate columns for one ID, without user name or update time. The returned
            // table is empty when no row has that ID.
            string strSql = " SELECT \n" +
                " crs.ID,crs.CalcYear,crs.RateType,crs.SeasonRate1,crs.CalcSeasonRate1,crs.SeasonRate2,crs.CalcSeasonRate2,crs.SeasonRate3,crs.CalcSeasonRate3,crs.SeasonRate4,crs.CalcSeasonRate4 \n" +
                " from dbo.Wygl_ChargeItem_ChargeRateStandard crs WITH(nolock) \n " +
                " WHERE crs.ID = " + ID;
            ReturnCode rc = new ReturnCode();
            DataTable dt = new DataTable();
            rc = DataSource.Query(strSql, null, dt);
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }

            return dt;
        }

        /// <summary>
        /// 添加ChargeRateStandard
        /// </summary>
        public ReturnCode AddChargeRateStandard(Hashtable ht)
        {
            // Before inserting, looks for any row with the same CalcYear and RateType; a single
            // existing match is enough to refuse the add.
            string strCheck = @" SELECT 1 FROM Wygl_ChargeItem_ChargeRateStandard WITH(nolock) WHERE 1=1  AND CalcYear = @CalcYear AND RateType = @RateType ";
            ParameterList plCheck = new ParameterList();
            plCheck.addParameter("@CalcYear", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcYear"]));
            plCheck.addParameter("@RateType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToStr(ht["RateType"]));
            DataTable dtCheck = new DataTable();
            DataSource.Query(strCheck, plCheck, dtCheck);

            // A duplicate returns Code -1 with a message telling the user that a rate for that
            // year and type already exists, and nothing is inserted.
            if (dtCheck.Rows.Count > 0)
            {
                return new ReturnCode() { Code = -1, Summary = " 当前所选的年份和收缴率类型的条件下，已有收缴率设置，请勿重复添加！ " };
            }

            string strSql = @"INSERT INTO dbo.Wygl_ChargeItem_ChargeRateStandard(CalcYear ,RateType ,SeasonRate1 ,CalcSeasonRate1 ,SeasonRate2 ,CalcSeasonRate2 ,SeasonRate3 ,CalcSeasonRate3 ,SeasonRate4 ,CalcSeasonRate4 ,UserID ,UpdateTime)
                        values(@CalcYear,@RateType,@SeasonRate1 ,@CalcSeasonRate1 ,@SeasonRate2 ,@CalcSeasonRate2 ,@SeasonRate3 ,@CalcSeasonRate3 ,@SeasonRate4 ,@CalcSeasonRate4,@UserID,@UpdateTime)";

            // Each rate value is read from the Hashtable under its column name and converted with
            // CNullToInt before binding.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CalcYear", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcYear"]));
            pl.addParameter("@RateType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToStr(ht["RateType"]));
            pl.addParameter("@SeasonRate1", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SeasonRate1"]));
            pl.addParameter("@CalcSeasonRate1", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcSeasonRate1"]));
            pl.addParameter("@SeasonRate2", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SeasonRate2"]));
            pl.addParameter("@CalcSeasonRate2", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcSeasonRate2"]));
            pl.addParameter("@SeasonRate3", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SeasonRate3"]));
            pl.addParameter("@CalcSeasonRate3", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcSeasonRate3"]));
            pl.addParameter("@SeasonRate4", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["SeasonRate4"]));
            pl.addParameter("@CalcSeasonRate4", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CalcSeasonRate4"]));
            // UserID and UpdateTime are not taken from the Hashtable: the row records
            // SystemUsers.UserID and the server's local time at the moment of the insert.
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@UpdateTime", System.Data.SqlDbType.DateTime, 0, DateTime.Now);

            return DataSource.Execute(strSql, pl);
        }

        /// <summary>
        ///修改ChargeRateStandard
        /// </summary>
        public ReturnCode EditChargeRateStandard(Hashtable ht)
        {
            StringBuilder sql = new StringBuilder();
            ReturnCode rc = null;
            sql.Append("Update Wygl_ChargeItem_ChargeRateStandard Set ");
            // Without an ID in the Hashtable nothing is updated and a new ReturnCode is returned.
            if (ht["ID"] != null)
            {
                Int64 ID = Convert.ToInt32(ht["ID"]);
                // ID is removed first so that every remaining entry becomes a SET column and the
                // key itself is never written as a column.
                ht.Remove("ID");
                System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();

                while (ide.MoveNext())
                {
                    // Each key becomes a bracketed column name with ] doubled, and each value a
                    // quoted literal with ' doubled. For example, key Note with value it's gives
                    // [Note]='it''s',
                    sql.Append("\n [" + ide.Key.ToString().Replace("]", "]]") + "]=");
                    sql.Append("'" + ide.Value.ToString().Replace("'", "''") + "',");
                }
                if (sql.Length > 0)
                {
                    // Drops the trailing comma left by the last column pair before the WHERE
                    // clause is appended.
                    sql.Remove(sql.Length - 1, 1);
                }
                sql.Append(" where ID=").Append(ID);
                rc = DataSource.Execute(sql.ToString(), null);
            }
            else
            {
                rc = new ReturnCode();
            }
            return rc;
        }

        /// <summary>
        ///删除ChargeRateStandard
        /// </summary>
        public ReturnCode DeleteChargeRateStandard(string ChargeRateIDs)
        {
            string safeIDs = "";
            // Null input is treated as an empty string. Each comma-separated part is trimmed of
            // spaces and single quotes and kept only if it parses as a 64-bit integer, so "'3',
            // 5,abc" becomes 3,5.
            foreach (string idPart in (ChargeRateIDs ?? "").Split(','))
            {
                long parsedID;
                if (Int64.TryParse(idPart.Trim().Trim('\''), out parsedID))
                {
                    safeIDs += (safeIDs.Length > 0 ? "," : "") + parsedID;
                }
            }
            // Only the parsed numbers reach the IN list, so every row whose ID is in the list is
            // removed by one statement.
            string strSql = @"DELETE FROM Wygl_ChargeItem_ChargeRateStandard WHERE ID IN(" + safeIDs + ")";
            ReturnCode rc = BelleRia.DataSource.Execute(strSql, null);
            return rc;
        }
    } 

}
