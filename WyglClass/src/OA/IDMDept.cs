using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.OA
{
    /// <summary>
    /// IDM 组织架构部门（表 IDM_Dept：DeptNum、DeptName、ParentDeptNum、AncestorName、ERPDeptID 对应的 ERP 部门、UpdateTime、UpdateUserID）
    /// </summary>
    public class IDMDept
    {
        /// <summary>
        /// 按ID取 IDM 部门及其对应的 ERP 部门（ERPAncestorName）
        /// </summary>
        public DataTable QueryIDMDeptInfo(long ID)
        {
            string sql = @"SELECT A.*,D.DepartmentName AS ERPAncestorName FROM IDM_Dept A WITH(NOLOCK)
LEFT JOIN System_Department D WITH(NOLOCK) ON CAST(D.DepartmentID AS VARCHAR(50))=A.ERPDeptID
WHERE A.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// 设置 IDM 部门对应的 ERP 部门
        /// </summary>
        public ReturnCode UpdateConnectERPDept(long ID, string ERPDeptID)
        {
            string sql = @"UPDATE IDM_Dept SET ERPDeptID=@ERPDeptID,UpdateTime=GETDATE(),UpdateUserID=@CurrentUserID WHERE ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ERPDeptID", SqlDbType.VarChar, 50, ERPDeptID ?? "");
            pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// IDM 部门分页查询（存储过程 Proc_IDMDept_Query：第一张表为记录总数，第二张表为数据；ht 为 @参数名及值，含 @PageNum、@PageSize）
        /// </summary>
        public DataTable QueryIDMDeptList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_IDMDept_Query", pl, ds);
            totalCount = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]) : 0;
            return ds.Tables.Count > 1 ? ds.Tables[1] : new DataTable();
        }

        /// <summary>
        /// 下级部门（上级部门编号为空时取顶级部门）
        /// </summary>
        public DataTable QueryChildNodes(string ParentDeptNum)
        {
            string sql = @"SELECT A.*,CASE WHEN EXISTS(SELECT 1 FROM IDM_Dept C WITH(NOLOCK) WHERE C.ParentDeptNum=A.DeptNum) THEN 1 ELSE 0 END AS HasChild FROM IDM_Dept A WITH(NOLOCK) WHERE ISNULL(A.ParentDeptNum,'')=@ParentDeptNum ORDER BY A.DeptNum";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentDeptNum", SqlDbType.VarChar, 50, ParentDeptNum ?? "");
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
    }
}
