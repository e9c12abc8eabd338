/*
 * Reads, exports, saves and deletes per-house deposit settings, and looks up the deposit amount
 * that applies to a house. The read and export queries share one two-branch UNION. One branch
 * pairs each matching house with every value of parameter type '30350004', so types with no saved
 * row still appear with zero balance and ID 0. The other branch starts from saved rows. Filter
 * fragments and their parameters are built together, so every placeholder in the SQL has a
 * matching parameter. Saving goes through a stored procedure, and deletion runs a direct statement
 * built from re-parsed numeric ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WyglClass.Charge
{
   public class DepositSetting
    {
       /// <summary>
       /// 获取押金方案
       /// </summary>
       /// <param name="pageSize"></param>
       /// <param name="currentPage"></param>
       /// <param name="houseID"></param>
       /// <param name="DepositTypeName"></param>
       /// <param name="totalCount"></param>
       /// <returns></returns>
       public DataTable GetDepositSetting(int pageSize, int currentPage, string houseID, string DepositTypeName,out int totalCount)
       {
           // Filter for the house-driven branch: the selected house itself or its direct children.
           string whereCon = string.Empty;
           //楼盘总表过滤条件
           string whereHouseCon = string.Empty;
           // One parameter list serves both filter fragments, so @HouseID and @DepositTypeName are
           // each added once even though they appear twice in the SQL.
           BelleRia.Base.ParameterList parameter = new BelleRia.Base.ParameterList();
           if (!string.IsNullOrEmpty(houseID))
           {
               whereCon += " AND (hi.ID = @HouseID or hi.ParentID = @HouseID) ";
               // AncestorID is matched as whole '|'-separated entries, so an id that is only part
               // of a longer id does not match.
               whereHouseCon += " and  '|' + hi.AncestorID + '|' LIKE '%|' + @HouseID + '|%' ";
               parameter.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
           }

           // An empty name adds no filter, so every deposit type is listed.
           if (!string.IsNullOrEmpty(DepositTypeName))
           {
               whereCon += " AND  pv.ParamValueName like '%' + @DepositTypeName + '%' ";
               // The same substring match on the type name goes into both branches, so both halves
               // of the UNION keep the same types.
               whereHouseCon += " AND  pv.ParamValueName like '%' + @DepositTypeName + '%' ";
               parameter.addParameter("@DepositTypeName", SqlDbType.NVarChar, 0, DepositTypeName);
           }

           #region 查询语句
           // currentPage is zero-based: pageSize 20 with currentPage 0 gives rows 1 to 20, and
           // currentPage 2 gives rows 41 to 60, matched inclusively by BETWEEN against ROW_NUMBER.
           int iBegin = (currentPage) * pageSize + 1;
           int iEnd = (currentPage + 1) * pageSize;
           // The first branch starts from houses: its join on pv has only the type condition, so
           // each house row is repeated for every deposit type. The settings join then fills in
           // balance, date and user where a row exists, and ISNULL turns gaps into 0 or ''. The
           // second branch starts from saved settings, so settings on deeper houses are also
           // returned. UNION drops rows that both branches produce.
           string strSql = string.Format(@"
                SELECT * FROM (
                    SELECT ROW_NUMBER() OVER(ORDER BY t.HouseID) RowID,t.HouseID,t.DepositID,t.DepositType,t.HouseName,t.DepositTypeName,t.DepositBalance,t.OperationDate,t.UserName FROM (
	                    SELECT hi.ID HouseID,Isnull(ds.ID,0) DepositID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM dbo.CRM_HouseInfo hi WITH(nolock) 
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004'
	                    LEFT JOIN Wygl_Charge_DepostSetting ds WITH(nolock)  ON ds.HouseID = hi.ID AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {0}
	                    UNION
	                    SELECT hi.ID HouseID,Isnull(ds.ID,0) DepositID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM Wygl_Charge_DepostSetting ds WITH(nolock)
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004' AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock)   ON ds.HouseID = hi.ID 
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {1}
                    ) t WHERE 1=1 
                ) a WHERE 1=1 AND  a.RowID BETWEEN {2} AND {3}", whereCon, whereHouseCon, iBegin, iEnd);
           #endregion
 
           #region 查询语句  
           // Total for the pager, built from the same branches and filters but without paging.
           string strCount = string.Format(@"

                    SELECT Count(0) FROM (
	                    SELECT hi.ID HouseID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM dbo.CRM_HouseInfo hi WITH(nolock) 
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004'
	                    LEFT JOIN Wygl_Charge_DepostSetting ds WITH(nolock)  ON ds.HouseID = hi.ID AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {0}
	                    UNION
	                    SELECT hi.ID HouseID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM Wygl_Charge_DepostSetting ds WITH(nolock)
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004' AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock)   ON ds.HouseID = hi.ID 
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {1}
                    ) t WHERE 1=1 ", whereCon, whereHouseCon);
           #endregion
         
           DataSet dtAll = new DataSet();
        
           // Both statements run as one batch, so the result holds two tables: Tables[0] is the
           // page and Tables[1] is the single count cell. The order of concatenation fixes which
           // index is which.
           BelleRia.DataSource.QueryDataSet(strSql + strCount, parameter, dtAll);
           // The count is read through CNullToInt from the first row and column of the second
           // table.
           totalCount = BelleRia.Base.PublicFuction.CNullToInt(dtAll.Tables[1].Rows[0][0]);


           return dtAll.Tables[0];
       }

       /// <summary>
       /// 获取导出
       /// </summary>
       /// <param name="houseID"></param>
       /// <param name="DepositTypeName"></param>
       /// <returns></returns>
       public DataTable GetDepositSettingForExport(string houseID, string DepositTypeName)
       {
           // Filters here are built exactly as in GetDepositSetting, so an export holds the same
           // rows as the paged view without the page limit.
           string whereCon = string.Empty;
           //楼盘总表过滤条件
           string whereHouseCon = string.Empty;
           BelleRia.Base.ParameterList parameter = new BelleRia.Base.ParameterList();
           if (!string.IsNullOrEmpty(houseID))
           {
               whereCon += " AND (hi.ID = @HouseID or hi.ParentID = @HouseID) ";
               whereHouseCon += " and  '|' + hi.AncestorID + '|' LIKE '%|' + @HouseID + '|%' ";
               parameter.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
           }

           if (!string.IsNullOrEmpty(DepositTypeName))
           {
               whereCon += " AND  pv.ParamValueName like '%' + @DepositTypeName + '%' ";
               whereHouseCon += " AND  pv.ParamValueName like '%' + @DepositTypeName + '%' ";
               parameter.addParameter("@DepositTypeName", SqlDbType.NVarChar, 0, DepositTypeName);
           }

           #region 查询语句

           // Same UNION as the paged query, but with no RowID range. ROW_NUMBER is kept as a
           // running sequence number, and columns get Chinese captions for the exported sheet.
           string strSql = string.Format(@"
                    SELECT ROW_NUMBER() OVER(ORDER BY t.HouseID) '序号',t.HouseID '房产ID',t.DepositID '房产ID',t.HouseName '房产名称',t.DepositType '押金类型ID',t.DepositTypeName '押金类型名称',t.DepositBalance '押金金额',t.OperationDate '更新时间',t.UserName '操作人' FROM (
	                    SELECT hi.ID HouseID,Isnull(ds.ID,0) DepositID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM dbo.CRM_HouseInfo hi WITH(nolock) 
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004'
	                    LEFT JOIN Wygl_Charge_DepostSetting ds WITH(nolock)  ON ds.HouseID = hi.ID AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {0}
	                    UNION
	                    SELECT hi.ID HouseID,Isnull(ds.ID,0) DepositID,pv.ParamValue DepositType,hi.HouseName,pv.ParamValueName DepositTypeName,
	                    ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(10),ISNULL(ds.OperationDate,''),121) OperationDate,ISNULL(u.UserName,'') UserName
	                    FROM Wygl_Charge_DepostSetting ds WITH(nolock)
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004' AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock)   ON ds.HouseID = hi.ID 
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 {1}
                    ) t WHERE 1=1 ", whereCon, whereHouseCon);
           #endregion   

           DataTable dtAll = new DataTable();

           // A single statement, so one DataTable is filled directly instead of a DataSet.
           BelleRia.DataSource.Query(strSql, parameter, dtAll);

          
           return dtAll;
       }

       /// <summary>
       /// 保存押金方案
       /// </summary>
       /// <param name="saveList"></param>
       /// <returns></returns>
       public BelleRia.Base.ReturnCode SaveDepositSetting(string saveList)
       {
           // The content and layout of saveList are handled entirely by the stored procedure. This
           // method only passes the string through.
           BelleRia.Base.ParameterList parameter = new BelleRia.Base.ParameterList();
           parameter.addParameter("@SaveList", SqlDbType.VarChar, 0, saveList);
           // The acting user comes from the logged-in session rather than from a caller argument,
           // and the procedure stores it.
           parameter.addParameter("@UserID", SqlDbType.BigInt, 0, BelleRia.Ado.SystemUsers.UserID);
           // The procedure's ReturnCode is handed back to the caller unchanged.
           BelleRia.Base.ReturnCode rs = BelleRia.DataSource.RunProc("Charge_DepositSetting_Save", parameter);
           return rs;
       }

       /// <summary>
       /// 删除押金方案
       /// </summary>
       /// <param name="DepositIDs"></param>
       /// <returns></returns>
       public BelleRia.Base.ReturnCode DeleteDepositSetting(string DepositIDs)
       {
           // Each comma-separated token is trimmed and kept only if it parses as a long. Its
           // re-formatted value goes into the IN list, so only digit strings reach the SQL text.
           // For example, "12, x,7" yields "12,7".
           List<string> ids = new List<string>();
           // A null argument is treated as an empty string, so Split returns one empty token,
           // which is then skipped.
           foreach (string id in (DepositIDs ?? string.Empty).Split(','))
           {
               long value;
               if (long.TryParse(id.Trim(), out value))
               {
                   ids.Add(value.ToString());
               }
           }
           string strSql = "DELETE FROM Wygl_Charge_DepostSetting WHERE ID IN(" + string.Join(",", ids) + ")";
           // No parameters are passed because the ids are already embedded as plain numbers.
           BelleRia.Base.ReturnCode rs = BelleRia.DataSource.Execute(strSql, null);
           return rs;
       }

       /// <summary>
       /// 获取押金金额
       /// </summary>
       /// <param name="DespositType"></param>
       /// <param name="HouseID"></param>
       /// <returns></returns>
       public string GetDepositBalance(string DespositType, string HouseID)
       {
           // Any exception, including the one raised when dt has no rows at dt.Rows[0], makes the
           // method return "0" instead of throwing.
           try
           {
               // The house's AncestorID chain with its own id appended is split on '|', so
               // settings on the house or any listed ancestor qualify. Among those, the row with
               // the highest HouseID is returned by TOP 1 with ORDER BY desc.
               string sql = @"SELECT TOP 1 ds.DepositBalance FROM Wygl_Charge_DepostSetting ds WITH(nolock) 
                        LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock) ON ds.HouseID = hi.ID
                        WHERE 1=1 and ds.HouseID IN (SELECT F1 FROM dbo.f_splitstr((SELECT AncestorID FROM dbo.CRM_HouseInfo WITH(nolock) WHERE ID = @HouseID)+'|' + @HouseID  ,'|')) AND ds.DepositType = @DepositType ORDER BY ds.HouseID desc";
               BelleRia.Base.ParameterList parameter = new BelleRia.Base.ParameterList();
               parameter.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
               parameter.addParameter("@DepositType", SqlDbType.VarChar, 0, DespositType);
               DataTable dt = new DataTable();
               BelleRia.Base.ReturnCode rs = BelleRia.DataSource.Query(sql, parameter, dt);
               // A negative code from Query is treated as a failure and also yields "0".
               if (rs.Code < 0)
               {
                   return "0";
               }
               else
               {

                   // The balance is returned as text through CNullToStr.
                   return BelleRia.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
               }
           }
           catch (Exception)
           {

               return "0";
           }
          
       }
    }
}
