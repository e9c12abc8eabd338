/*
 * Reads and maintains areas in CRM_AreaInfo and their links to companies in CRM_Area2Company. Most
 * reads share the select constant, which resolves each role's user ID to a name, an account and a
 * department path, and which takes extra conditions that begin with And. Add binds a fixed column
 * list, Edit writes whatever keys the Hashtable holds, and Delete removes an area together with
 * its company links. The internal Edit copies one IsSummaryMerge value onto all areas of a group,
 * and CompanyList hands an area's company listing to CompanyInArea.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.CallCenter
{
    public class AreaInfo : BusinessBase
    {
        #region 字段
        /// <summary>
        /// For the manager, servicer, sales manager and financial manager, a derived table joins
        /// users to departments to expose UserName, Account and AncestorName. AreaSalesAssistantID
        /// and ReportViewUsers hold ID lists, which dbo.Get_UserInfoListByIDList expands with flag
        /// 1 for the account column and 0 for the name columns. The assistant department column is
        /// always an empty string, and the text ends in "where 1=1" so callers append " and ..."
        /// conditions.
        /// </summary>
        private const string select = @"select a.*,AreaManager.UserName as AreaManagerName,AreaManager.AncestorName as AreaManagerDepartmentFullName, AreaManager.Account as AreaManagerAccount,AreaServicer.UserName as AreaServicerName,AreaSalesManager.UserName as AreaSalesManagerName, dbo.Get_UserInfoListByIDList(a.AreaSalesAssistantID,1) as AreaSalesAssistantAccount,dbo.Get_UserInfoListByIDList(a.AreaSalesAssistantID,0) as AreaSalesAssistantName,'' as AreaSalesAssistantDepartmentFullName,AreaServicer.Account as AreaServicerAccount,AreaServicer.AncestorName as AreaServicerDepartmentFullName,AreaSalesManager.Account as AreaSalesManagerAccount,AreaSalesManager.AncestorName as AreaSalesManagerDepartmentFullName,dbo.Get_UserInfoListByIDList(a.ReportViewUsers,0) as ReportViewUsersName 
,AreaFinancialManager.UserName as AreaFinancialManagerName,AreaFinancialManager.AncestorName as AreaFinancialManagerDepartmentFullName,AreaFinancialManager.Account as AreaFinancialManagerAccount 
 from CRM_AreaInfo a 
Left Join (select b.UserID, b.Account, b.UserName,d1.AncestorName from System_Users b,System_Department d1 where b.DepartmentID =d1.DepartmentID) AreaManager on a.AreaManagerID = AreaManager.UserID 
Left Join (select c.UserID, c.Account,c.UserName,d2.AncestorName from System_Users c,System_Department d2 where C.DepartmentID =d2.DepartmentID) AreaServicer on a.AreaServicerID = AreaServicer.UserID 
--Left Join (select d.UserID, d.Account,d.UserName,d3.AncestorName from System_Users d,System_Department d3 where d.DepartmentID =d3.DepartmentID) AreaSalesAssistant on a.AreaSalesAssistantID = AreaSalesAssistant.UserID 
Left Join (select e.UserID, e.Account,e.UserName,d4.AncestorName from System_Users e,System_Department d4 where e.DepartmentID =d4.DepartmentID) AreaSalesManager on a.AreaSalesManagerID = AreaSalesManager.UserID 
Left Join (select f.UserID, f.Account,f.UserName,d5.AncestorName from System_Users f,System_Department d5 where f.DepartmentID =d5.DepartmentID) AreaFinancialManager on a.AreaFinancialManagerID = AreaFinancialManager.UserID 
where 1=1
";
        /// <summary>
        /// Nine columns are bound as parameters, and Add supplies every one of them.
        /// </summary>
        private const string insert = @"insert into CRM_AreaInfo(AreaName,AreaManagerID,AreaSalesAssistantID,AreaServicerID,AreaSalesManagerID,OrderID,GroupID,ReportViewUsers,AreaFinancialManagerID)values(@AreaName,@AreaManagerID,@AreaSalesAssistantID,@AreaServicerID,@AreaSalesManagerID,@OrderID,@GroupID,@ReportViewUsers,@AreaFinancialManagerID)";
        private const string delete = "Begin Transaction \n delete CRM_AreaInfo where ID=@ID \ndelete CRM_Area2Company where AreaID=@ID \nCommit Transaction";
        #endregion
        /// <summary>
        /// Passes the CRM_AreaInfo table name to the base constructor.
        /// </summary>
        public AreaInfo()
            : base("CRM_AreaInfo")
        {
        }
        #region 方法
        public DataTable FindByStandardNameID(int StandardNameID)
        {
            // Only the manager and servicer are resolved here. The comma join on CRM_Area2Company
            // keeps only areas linked to the given StandardNameID and returns one row per matching
            // link.
            string strSQL = @"select a.*,AreaManager.UserName as AreaManagerName,AreaManager.AncestorName as AreaManagerDepartmentFullName, AreaManager.Account as AreaManagerAccount,AreaServicer.UserName as AreaServicerName,AreaServicer.Account as AreaServicerAccount,AreaServicer.AncestorName as AreaServicerDepartmentFullName from CRM_AreaInfo a 
Left Join (select b.UserID, b.Account, b.UserName,d1.AncestorName from System_Users b,System_Department d1 where b.DepartmentID =d1.DepartmentID) AreaManager on a.AreaManagerID = AreaManager.UserID 
Left Join (select c.UserID, c.Account,c.UserName,d2.AncestorName from System_Users c,System_Department d2 where C.DepartmentID =d2.DepartmentID) AreaServicer on a.AreaServicerID = AreaServicer.UserID 
,CRM_Area2Company a2c where a.id=a2c.AreaID and a2c.StandardNameID=@StandardNameID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@StandardNameID", SqlDbType.Int, 0, StandardNameID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, pl, dt);
            return dt;
        }
        public DataTable Query(string Condition)
        {
            // Condition is appended after "where 1=1" and must begin with And; results are ordered
            // by OrderID.
            String strSQL = select + Condition + " order by a.OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;

        }
        /// <summary>
        /// 根据地区组得到查询
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public DataTable QueryByGroup(long GroupID)
        {
            // For example, GroupID 7 gives the condition " and a.GroupID=7".
            return Query(" and a.GroupID=" + GroupID);
        }
        /// <summary>
        /// 查询到地区和地区组的信息
        /// </summary>
        /// <returns></returns>
        public DataTable QueryAreaAndGroup()
        {
            // Because this is an inner join, groups without areas, and areas whose GroupID matches
            // no group, are left out. Rows sort by group OrderNO, then by area OrderID.
            string strSQL = "select a.ID as GroupID, a.AreaGroupName as AreaGroupName, b.ID as ID, b.AreaName as AreaName, a.OrderNO as OrderNO, b.OrderID as OrderID from CRM_AreaGroupInfo a inner join CRM_AreaInfo b on a.ID = b.GroupID order by a.OrderNO, b.OrderID";

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;

        }
        public DataTable FindByID(int id)
        {
            // The int id is written into the condition as digits.
            string strSQL = select + " And a.ID=" + id + " Order By a.ID";
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;

        }
        /// <summary>
        /// 列出某区域下的所有小区
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public DataTable CompanyList(string areaID)
        {
            long id;
            // A non-numeric areaID leaves id at 0, so the query then looks for AreaID=0 instead of
            // failing.
            long.TryParse(areaID, out id);
            // The condition refers to the aliases a and house, which are defined inside
            // CompanyInArea's own query.
            return new CompanyInArea().Query(" And a.AreaID=" + id + " order by house.OrderStr ");
        }
        /// <summary>
        /// 新增地区
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Add(Hashtable ht)
        {
            string strSQL = insert;
            // AreaName is required; a missing key throws on ToString.
            string areaName = ht["AreaName"].ToString();
            int areaManagerID = PublicFuction.CNullToInt(ht["AreaManagerID"]);
            int areaServicerID = PublicFuction.CNullToInt(ht["AreaServicerID"]);
            int areaSalesManagerID = PublicFuction.CNullToInt(ht["AreaSalesManagerID"]);
            // Assistant and report-viewer values stay as text ID lists, and missing or empty ones
            // are bound as DBNull below.
            string areaSalesAssistantID = (ht["AreaSalesAssistantID"] != null && !ht["AreaSalesAssistantID"].ToString().Equals("")) ? ht["AreaSalesAssistantID"].ToString() : "";

            int areaFinancialManagerID = PublicFuction.CNullToInt(ht["AreaFinancialManagerID"]);
            int orderID = PublicFuction.CNullToInt(ht["OrderID"]);
            // GroupID is read as Int64 to match the BigInt parameter below.
            long groupID = PublicFuction.CNullToInt64(ht["GroupID"]);
            string ReportViewUsers = (ht["ReportViewUsers"] != null && !ht["ReportViewUsers"].ToString().Equals("")) ? ht["ReportViewUsers"].ToString() : "";
            ParameterList pl = new ParameterList();

            // The AreaName parameter size is the name's length plus one.
            pl.addParameter("@AreaName", SqlDbType.VarChar, areaName.Length + 1, areaName);
            pl.addParameter("@AreaManagerID", SqlDbType.VarChar, 0, areaManagerID);
            pl.addParameter("@AreaSalesAssistantID", SqlDbType.VarChar, 4000, areaSalesAssistantID == "" ? DBNull.Value : (object)areaSalesAssistantID);
            pl.addParameter("@AreaServicerID", SqlDbType.VarChar, 0, areaServicerID);
            pl.addParameter("@AreaSalesManagerID", SqlDbType.VarChar, 0, areaSalesManagerID);

            pl.addParameter("@AreaFinancialManagerID", SqlDbType.BigInt, 0, areaFinancialManagerID);
            pl.addParameter("@OrderID", SqlDbType.Int, 0, orderID);
            pl.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);

            pl.addParameter("@ReportViewUsers", SqlDbType.VarChar, 4000, ReportViewUsers == "" ? DBNull.Value : (object)ReportViewUsers);
            ReturnCode ret = DataSource.Execute(strSQL, pl);

            return ret;
        }
        /// <summary>
        /// 编辑区域
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Edit(Hashtable ht)
        {
            System.Text.StringBuilder broper = new System.Text.StringBuilder();
            broper.Append("Update CRM_AreaInfo Set ");
            // Without an ID key nothing is written, and a new default ReturnCode is returned.
            if (ht["ID"] != null)
            {
                int areaID = Convert.ToInt32(ht["ID"]);
                // ID is removed from the caller's Hashtable so it stays out of the Set list; the
                // caller sees the key gone afterwards.
                ht.Remove("ID");
                System.Collections.IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    broper.Append("\n " + QuoteColumn(myEnumerator.Key.ToString())
                    + "=");
                    // Every value is written as a quoted string with single quotes doubled, so an
                    // empty string is stored as '' rather than NULL.
                    broper.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "',");

                }
                //最后一个","
                if (broper.Length > 0)
                {
                    // Removes the comma after the last assignment.
                    broper.Remove(broper.Length - 1, 1);
                }
                // Appends the row filter, using the ID that was read before it was removed.
                broper.Append(" where ID=").Append(areaID);
                return DataSource.Execute(broper.ToString(), null);
            }
            else
            {
                return new ReturnCode();
            }

        }
        private static string QuoteColumn(string name)
        {
            // Brackets the column name and doubles any closing bracket, as in "a]b" to "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// 删除区域
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public ReturnCode Delete(int areaID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 0, areaID);
            // Runs the delete constant, which removes the area and its company links together.
            return DataSource.Execute(delete, pl);
        }

        /// <summary>
        /// 更新区域信息
        /// </summary>
        /// <param name="areaGroupID"></param>
        /// <param name="isSummaryMerge"></param>
        /// <returns></returns>
        internal ReturnCode Edit(long areaGroupID, int isSummaryMerge)
        {
            // Sets the same IsSummaryMerge on every area of the group; for example, (7, 1) sets it
            // to 1 on all areas with GroupID 7, and a group with no areas updates no rows.
            string strSQL = @"Update CRM_AreaInfo Set IsSummaryMerge=@IsSummaryMerge where GroupID = @GroupID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IsSummaryMerge", SqlDbType.Int, 0, isSummaryMerge);
            pl.addParameter("@GroupID", SqlDbType.BigInt, 0, areaGroupID);
            return DataSource.Execute(strSQL, pl);

        }
        #endregion
    }
}
