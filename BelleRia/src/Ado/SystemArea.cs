/*
 * Reads region rows from System_Area so callers can walk the area tree. GetTopArea gives the first
 * level, made of two-character codes. GetSonArea lists the children of a chosen code through
 * ParentAreaCode, keeping only rows with status 1. GetAreaData and GetTopArea both exclude
 * AreaCode 0001.
 */
using System.Linq;
using BelleRia.Base;
using System.Data;

namespace BelleRia.Ado
{
    public class SystemArea : BusinessBase
    {
        /// <summary>
        /// 查询地域数据
        /// </summary>
        public DataTable GetAreaData()
        {
            string sql = "select * from System_Area where AreaCode!=0001";
            DataTable dt = new DataTable();

            DataSource.Query(sql,null,dt);

            return dt;
        }
        /// <summary>
        /// 获取顶层地域
        /// </summary>
        public DataTable GetTopArea()
        {
            string sql= "select AreaCode,AreaName from System_Area where AreaCode!=0001 and Len(AreaCode)=2";
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }
        /// <summary>
        /// 根据父类查询子类
        /// </summary>
        public DataTable GetSonArea(string parentCode)
        {
            // A non-numeric parentCode turns this into ParentAreaCode=NULL, which matches no rows,
            // so an empty table is returned.
            string sql = "select AreaCode,AreaName from System_Area where ParentAreaCode="+SqlLiteral.Number(parentCode)+" and status=1";
            DataTable dt = new DataTable();

            DataSource.Query(sql, null, dt);

            return dt;
        }
    }
}
