/*
 * Two read queries over SH_MaterialClass for the new warehouse pages. QueryChildNodes loads one
 * tree level at a time, with a HasChild flag that tells the page whether a node can be expanded.
 * GetMatericalClassList returns one filtered page of classes together with the total number of
 * matches.
 */
using System;
using System.Collections;
using System.Data;

using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 物料分类：树形选择、分类多选（新仓储页面使用）
    /// </summary>
    public partial class MaterialClass
    {
        /// <summary>
        /// 取某分类的直接子分类（ParentID=0 为根），HasChild=1 表示还有下级
        /// </summary>
        public DataTable QueryChildNodes(string ParentID)
        {
            // HasChild is computed per row with EXISTS: it is 1 when at least one class names this
            // row as its parent. Siblings are ordered by OrderID, then by Code.
            string strSql = @" SELECT a.ID,a.Code,a.ClassName,a.AncestorName,a.ParentID,
 CASE WHEN EXISTS(SELECT 1 FROM SH_MaterialClass b WITH (NOLOCK) WHERE b.ParentID=a.ID) THEN 1 ELSE 0 END AS HasChild
 FROM SH_MaterialClass a WITH (NOLOCK)
 WHERE a.ParentID=@ParentID
 ORDER BY a.OrderID,a.Code ";
            ParameterList p = new ParameterList();
            // A null or empty ParentID is read as "0", the root level.
            p.addParameter("@ParentID", SqlDbType.VarChar, 50, string.IsNullOrEmpty(ParentID) ? "0" : ParentID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, p, dt);
            return dt;
        }

        /// <summary>
        /// 分类分页列表：@PageNum（从0起）、@PageSize，可选条件 @ClassName、@ClassCode（模糊）
        /// </summary>
        public DataTable GetMatericalClassList(Hashtable ht, out long RecordCount)
        {
            int pageNum = PublicFuction.CNullToInt(ht["@PageNum"]);
            int pageSize = PublicFuction.CNullToInt(ht["@PageSize"]);
            // A missing or non-positive page size falls back to 20, and a negative page number is
            // clamped to the first page.
            if (pageSize <= 0) pageSize = 20;
            if (pageNum < 0) pageNum = 0;

            string where = " WHERE 1=1 ";
            ParameterList p = new ParameterList();
            // A filter is added only when its value is non-empty and is wrapped in % for a
            // contains match. The same where text feeds both the count and the page query, so the
            // total matches the paged set.
            if (PublicFuction.CNullToStr(ht["@ClassName"]) != "")
            {
                where += " AND a.ClassName LIKE @ClassName ";
                p.addParameter("@ClassName", SqlDbType.NVarChar, 200, "%" + PublicFuction.CNullToStr(ht["@ClassName"]) + "%");
            }
            if (PublicFuction.CNullToStr(ht["@ClassCode"]) != "")
            {
                where += " AND a.Code LIKE @ClassCode ";
                p.addParameter("@ClassCode", SqlDbType.NVarChar, 200, "%" + PublicFuction.CNullToStr(ht["@ClassCode"]) + "%");
            }
            // PageNum is zero-based: PageNum 2 with PageSize 20 gives StartRow 41 and EndRow 60,
            // both inclusive.
            p.addParameter("@StartRow", SqlDbType.Int, 4, pageNum * pageSize + 1);
            p.addParameter("@EndRow", SqlDbType.Int, 4, (pageNum + 1) * pageSize);

            // One batch holding two statements: the first result set is the total count and the
            // second is the requested page.
            string strSql = @" SELECT COUNT(1) FROM SH_MaterialClass a WITH (NOLOCK) " + where + @";
 SELECT * FROM (
   SELECT ROW_NUMBER() OVER(ORDER BY a.AncestorID,a.Code) RowIndex,a.ID,a.ID AS ClassID,a.Code AS ClassCode,a.ClassName,a.AncestorName
     FROM SH_MaterialClass a WITH (NOLOCK) " + where + @"
 ) T WHERE T.RowIndex BETWEEN @StartRow AND @EndRow ORDER BY T.RowIndex ";
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(strSql, p, ds);
            RecordCount = 0;
            // With fewer than two result sets, the method returns an empty table and leaves
            // RecordCount at 0.
            if (ds.Tables.Count < 2) return new DataTable();
            RecordCount = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1];
        }
    }
}
