/*
 * Reads and writes rows of the UnderTake_CheckStandardItem table through BelleRia.DataSource,
 * either by building SQL text or by calling stored procedures. Insert and Update build their
 * statements from a Hashtable of column names and values, then recompute the owning
 * UnderTake_CheckStandard row's SumScore in the same batch. Paged, count, single-row and tree
 * queries splice caller-supplied condition and order text into fixed SELECTs. Single deletes,
 * batch saves and item listing go through stored procedures, and any error text comes back in an
 * @ErrMsg output parameter.
 */
using System;using System.Data;
using System.Text;
using System.Collections;
using BelleRia;
using BelleRia.Base;
namespace WyglClass.UnderTake
{
public  class UnderTakeCheckStandardItem
{
#region SQL交互方法
#region 方法

/// <summary>
/// 新增
/// </summary>
    public BelleRia.Base.ReturnCode Insert(Hashtable ht, out long id)
    {
        // Columns and values are appended in the same enumeration pass, so the column list and the
        // value list stay position-aligned even though Hashtable order is not defined.
        IDictionaryEnumerator enu = ht.GetEnumerator();
        StringBuilder strSql = new StringBuilder();
        StringBuilder strColumn = new StringBuilder();
        StringBuilder strValue = new StringBuilder();
        while (enu.MoveNext())
        {
            // The key has spaces removed and any ']' doubled before it is wrapped in brackets as a
            // column name.
            strColumn.Append("[" + PublicFuction.CStrToSqlStr(enu.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
            // Only an exactly empty string becomes SQL Null here; unlike Update, whitespace is not
            // trimmed first.
            if (!enu.Value.ToString().Equals(""))
            {
                strValue.Append("'" + PublicFuction.CStrToSqlStr(enu.Value.ToString()) + "',");
            }
            else
            {
                strValue.Append("Null,");
            }
        }
        if (strColumn.Length > 0)
        {
            strSql.AppendLine("Insert into UnderTake_CheckStandardItem ");
            strSql.AppendLine("(");
            // Substring drops the trailing comma left by the loop; "[A],[B]," becomes "[A],[B]".
            strSql.AppendLine(strColumn.ToString().Substring(0, strColumn.ToString().Length - 1));
            strSql.AppendLine(")");
            strSql.AppendLine("values");
            strSql.AppendLine("(");
            strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
            strSql.AppendLine(")");
            strSql.AppendLine("declare @StandardID bigint ,@SumScore decimal(18,2)");
            // This SELECT is the first result set the batch returns, so the new identity lands in
            // dataTable.Rows[0][0] and becomes the out id.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            strSql.AppendLine("select @StandardID = CheckStandardID from UnderTake_CheckStandardItem with(nolock) where ID = SCOPE_IDENTITY()");
            // SumScore is the total ItemScore of the standard's items with ItemKind=3 only; items
            // of other kinds do not count toward it.
            strSql.AppendLine("select @SumScore=SUM(ItemScore) from UnderTake_CheckStandardItem with(nolock) where ItemKind=3 and CheckStandardID=@StandardID");
            strSql.AppendLine("update UnderTake_CheckStandard set SumScore=@SumScore where ID=@StandardID");
        }
        DataTable dataTable = new DataTable();
        ReturnCode rs = BelleRia.DataSource.Query(strSql.ToString(), null, dataTable);
        // If no row comes back, id is 0.
        id = dataTable.Rows.Count > 0 ? PublicFuction.CNullToInt64(dataTable.Rows[0][0]) : 0;
        return rs;

    }


    /// <summary>
    /// 修改
    /// </summary>
    public BelleRia.Base.ReturnCode Update(Hashtable ht, long id)
    {
        StringBuilder strSql = new StringBuilder();
        IDictionaryEnumerator enu = ht.GetEnumerator();
        // The counter only marks whether the first pair has been written; every later pair is
        // preceded by a comma.
        int i = 1;
        strSql.AppendLine("Update UnderTake_CheckStandardItem Set");
        while (enu.MoveNext())
        {
            if (i > 1)
            {
                strSql.Append(",");
            }
            else
            {
                i++;
            }
            strSql.Append("[" + enu.Key.ToString().Replace("]", "]]") + "]=");
            // A value that is empty or only whitespace is written as Null; other values have
            // single quotes doubled.
            if (!enu.Value.ToString().Trim().Equals(""))
            {
                strSql.Append("'" + enu.Value.ToString().Replace("'", "''") + "'");
            }
            else
            {
                strSql.Append("Null");
            }
        }
        if (strSql.Length > 0)
        {
            strSql.AppendLine(" where ID=" + id);
        }
        strSql.AppendLine(" declare @StandardID bigint ,@SumScore decimal(18,2)");
        // The standard is looked up from the row just updated, so a changed CheckStandardID
        // recomputes the new standard's total, not the old one's.
        strSql.AppendLine(" select @StandardID = CheckStandardID from UnderTake_CheckStandardItem with(nolock) where ID = " + id);
        strSql.AppendLine(" select @SumScore=SUM(ItemScore) from UnderTake_CheckStandardItem with(nolock) where ItemKind=3 and CheckStandardID=@StandardID");
        strSql.AppendLine(" update UnderTake_CheckStandard set SumScore=@SumScore where ID=@StandardID");
        ReturnCode rs = BelleRia.DataSource.Execute(strSql.ToString(), null);

        return rs;
    }

    /// <summary>
    /// 批量删除
    /// </summary>
    public ReturnCode Delete(string ids)
    {

        ReturnCode rs = new ReturnCode();
        StringBuilder idList = new StringBuilder();
        // Tokens that do not parse as long are dropped, so " 3, x,5" yields the list "3,5".
        string[] strArray = ids.Split(',');
        for (int i = 0; i < strArray.Length; i++)
        {
            long value;
            if (long.TryParse(strArray[i].Trim(), out value))
            {
                if (idList.Length > 0)
                    idList.Append(",");
                idList.Append(value);
            }
        }
        rs = DataSource.Execute("Delete from UnderTake_CheckStandardItem where id in(" + idList.ToString() + ")", null);
        return rs;

    }



    #region 指定Delete方法
    /// <summary>
    /// 删除一条数据
    /// </summary>
    public ReturnCode Delete(long id, long PrecinctID)
    {
        // @ErrMsg must stay the first parameter, because the failure branch reads it back through
        // getParameter(0).
        ParameterList paraList = new ParameterList();
        paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
        paraList.addParameter("@ID", SqlDbType.BigInt, 8, id);
        ReturnCode rs = DataSource.RunProc("UnderTake_CheckStandardItem_Delete", paraList);
        // Any non-positive Code is treated as failure and gets its Summary replaced with the
        // procedure's message.
        if (rs.Code <= 0)
            rs.Summary = paraList.getParameter(0).Value.ToString();
        return rs;
    }

    /// <summary>
    /// Same parameter layout and error handling as Delete(long, long), but it calls the ForceDelete
    /// procedure.
    /// </summary>
    public ReturnCode ForceDelete(long id)
    {
        ParameterList paraList = new ParameterList();
        paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
        paraList.addParameter("@ID", SqlDbType.BigInt, 8, id);
        ReturnCode rs = DataSource.RunProc("UnderTake_CheckStandardItem_ForceDelete", paraList);
        if (rs.Code <= 0)
            rs.Summary = paraList.getParameter(0).Value.ToString();
        return rs;
    }
    #endregion

    /// <summary>
    /// 根据查询条件获取分页数据列表，没有实体类输出DataTable
    /// </summary>
    public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
    {
        // With no ordering given, newest IDs come first.
        orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
        StringBuilder strSql = new StringBuilder();
        strSql.AppendLine(" select * from ");
        strSql.AppendLine(" (");
        strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
        strSql.AppendLine("         a.*");
        strSql.AppendLine("     from UnderTake_CheckStandardItem a with(nolock)");
        // condition is appended after "where 1=1", so it must be empty or begin with "and ...",
        // written against alias a.
        strSql.AppendLine("     where 1=1 " + condition );
        strSql.AppendLine(" ) mail");
        // currentPage is zero-based: pageSize 20, currentPage 2 selects rowIndex 41 to 60.
        strSql.AppendLine(" where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
        strSql.AppendLine(" ");
        // The second statement counts every matching row, ignoring paging, and arrives as
        // ds.Tables[1].
        strSql.AppendLine(" select COUNT(*) from UnderTake_CheckStandardItem a with(nolock) where 1=1 " + condition);

        DataSet ds = new DataSet();
        DataSource.Query(strSql.ToString(), ds);
        totalCount = 0;
        if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
        return ds.Tables[0];
    }


    /// <summary>
    /// 根据查询条件获取分页数据列表，没有实体类输出DataTable
    /// </summary>
    public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
    {
        // Same paged query as the overload above, without the count statement and totalCount.
        orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
        StringBuilder strSql = new StringBuilder();
        strSql.AppendLine(" select * from ");
        strSql.AppendLine(" (");
        strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
        strSql.AppendLine("         a.*");
        strSql.AppendLine("     from UnderTake_CheckStandardItem a with(nolock)");
        strSql.AppendLine("     where 1=1 " + condition );
        strSql.AppendLine(" ) mail");
        strSql.AppendLine(" where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
        strSql.AppendLine(" ");
        DataSet ds = new DataSet();
        DataSource.Query(strSql.ToString(), ds);
        return ds.Tables[0];
    }

    /// <summary>
    /// 根据查询条件获取列表总行数
    /// </summary>
    public int GetByQueryCount(string condition)
    {
        StringBuilder strSql = new StringBuilder();
        // condition follows the same "and ..." form as GetByQuery and is checked against alias a.
        strSql.AppendLine("select COUNT(*) from UnderTake_CheckStandardItem a with(nolock) where 1=1 " + condition);
        DataSet ds = new DataSet();
        DataSource.Query(strSql.ToString(), ds);
        return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
    }

    /// <summary>
    /// 获取一条数据
    /// </summary>
    public DataTable Get(long id)
    {
        DataTable dt = new DataTable();
        // The self-join on ParentID adds the parent's AncestorID, AncestorName and OrderStr; a row
        // without a matching parent gets NULL in those three columns.
        DataSource.Query("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName,b.OrderStr ParentOrderStr  from UnderTake_CheckStandardItem a with(nolock)  left join UnderTake_CheckStandardItem b with(nolock) on a.ParentID=b.ID where a.Id=" + id, null, dt);
        return dt;
    }
	
	    /// <summary>
    /// 获取一条数据
    /// </summary>
    public DataTable Get(long id,out int maxChildrenOrderID)
    {
        DataSet ds = new DataSet();
        StringBuilder strSql = new StringBuilder();
        strSql.AppendLine("select a.*,b.AncestorID as ParentAncestorID,b.AncestorName as ParentAncestorName ");
        strSql.AppendLine("from UnderTake_CheckStandardItem a with(nolock) ");
        strSql.AppendLine("     left join UnderTake_CheckStandardItem b with(nolock) on a.ParentID=b.ID");
        strSql.AppendLine("where a.Id=" + id);
        // MAX over the item's direct children; with no children it yields NULL, which is passed
        // through CNullToInt.
        strSql.AppendLine("select max(orderID) from UnderTake_CheckStandardItem a with(nolock) where a.ParentID=" + id);
        strSql.AppendLine("");
        strSql.AppendLine("");
        strSql.AppendLine("");

        DataSource.Query(strSql.ToString(), ds);
        maxChildrenOrderID = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
        return ds.Tables[0];
    }

    public DataTable GetTreeNode(long parentID)
    {
        // Builds the "and ..." condition that the string overload appends after "where 1=1".
        string where = " and A.ParentID=" + parentID;
        return GetTreeNode(where);
    }
    public DataTable GetTreeNode(string where)
    {
        // Joining children duplicates a parent once per child; since no child columns are
        // selected, DISTINCT collapses those copies, and HasChildren is 1 when any child exists.
        string sql = "SELECT distinct a.*,case when isnull(child.ID,0)>0 then 1 else 0 end HasChildren   \n     FROM UnderTake_CheckStandardItem a with(nolock) \n     left join UnderTake_CheckStandardItem child with(nolock) on a.ID=child.ParentID where 1=1 " + where + " Order By A.OrderStr ";
        DataTable dt = new DataTable();
        DataSource.Query(sql, null, dt);
        return dt;
    }


    public ReturnCode SaveBatch(long checkStandardID, long masterID, string saveStr, string newSaveStr, long userID)
    {
        ParameterList paraList = new ParameterList();
        paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
        paraList.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, checkStandardID);
        paraList.addParameter("@MasterID", SqlDbType.BigInt, 8, masterID);
        paraList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
        // Size -1 sends the strings as NVARCHAR(MAX), so batch payloads are not cut at a fixed
        // length.
        paraList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
        paraList.addParameter("@NewSaveStr", SqlDbType.NVarChar, -1, newSaveStr);
        ReturnCode rs = DataSource.RunProc("UnderTake_CheckStandardItem_SaveBatch", paraList);
        // Only codes at or below -9010 take the @ErrMsg text; other codes keep the Summary the
        // data layer returned.
        if (rs.Code <= -9010)
            rs.Summary = paraList.getParameter(0).Value.ToString();
        return rs;
    }

    public DataTable GetStandardItems(long checkStandardID, long masterID, long tempStandardID)
    {
        ParameterList paraList = new ParameterList();
        paraList.addParameter("@CheckStandardID", SqlDbType.BigInt, 8, checkStandardID);
        paraList.addParameter("@MasterID", SqlDbType.BigInt, 8, masterID);
        paraList.addParameter("@TempStandardID", SqlDbType.BigInt, 8, tempStandardID);
        DataTable dt = new DataTable();
        // The procedure's ReturnCode is not checked; callers get only the filled table.
        ReturnCode rs = DataSource.RunProc("UnderTake_CheckStandardItem_GetStandardItems", paraList, dt);
        return dt;
    }
    #endregion
#endregion
}
}
