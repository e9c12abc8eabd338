/*
 * Runs two fixed queries that take no input and returns each result as a DataTable.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
namespace BelleRia.Ado
{
    /// <summary>
    /// 项目管理
    /// </summary>
    public class SystemProject
    {
        public DataTable Query()
        {
            // Precinct rows drive the result. The left join keeps a precinct with no CRM_HouseInfo
            // match, leaving its house columns null, and those rows sort first.
            String strSql = @"SELECT a.HouseID,b.HouseName,b.OrderStr,b.DepartmentID,a.Address,
                            a.RectorID,a.ZipCode,a.CommunityBelong,a.SubDistrictBelong
                            FROM Wygl_Res_Precinct a
                            LEFT JOIN CRM_HouseInfo b ON a.HouseID= b.ID
                            ORDER BY b.OrderStr";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询项目权限
        /// </summary>
        /// <returns></returns>
        public DataTable QueryProjectRight()
        {
            // OperatorCode is returned as UserID. Only rows with the fixed AncestorID shown are
            // read.
            String strSql = @"SELECT OperatorCode AS UserID,HouseID FROM CRM_OperatorHouse WHERE AncestorID = '|0|' ORDER BY HouseID";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
