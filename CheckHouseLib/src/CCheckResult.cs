/*
 * Loads one inspection result from CheckHouse_CheckResult by ID, adds the house name through a
 * correlated subquery on CRM_HouseInfo, and returns it as a CCheckResultBase whose fields are all
 * text. It returns null when no row has the ID.
 */
using System;
using System.Data;
using System.Text;
using BelleRia;
using BelleRia.Base;

namespace NewSee.CheckHouseLib
{
    /// <summary>
    /// 验房检查结果（表CheckHouse_CheckResult：一户房屋在一个验房计划明细下的检查结果）
    /// </summary>
    public class CCheckResultBase
    {
        /// <summary>
        /// The numeric ID is held as a string.
        /// </summary>
        public string ID { get; set; }
        /// <summary>验房计划明细ID</summary>
        public string CheckPlanDetailID { get; set; }
        /// <summary>房屋ID</summary>
        public string HouseID { get; set; }
        /// <summary>房屋名称（CRM_HouseInfo）</summary>
        public string HouseName { get; set; }
        /// <summary>检查标题（计划名称）</summary>
        public string Title { get; set; }
    }

    public class CCheckResult
    {
        /// <summary>
        /// 加载检查结果
        /// </summary>
        /// <param name="ID">检查结果ID</param>
        public CCheckResultBase LoadCheckResult(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select A.ID,A.CheckPlanDetailID,A.HouseID,A.Title,");
            // The subquery yields NULL when no house matches, so the result row still comes back
            // and the name is then converted by CNullToStr.
            sb.AppendLine("(select HouseName from CRM_HouseInfo with(nolock) where CRM_HouseInfo.ID=A.HouseID) as HouseName");
            sb.AppendLine("from CheckHouse_CheckResult A with(nolock) where A.ID=@ID");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), pl, dt);
            // A missing result gives null, not an empty entity.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = dt.Rows[0];
            return new CCheckResultBase()
            {
                ID = PublicFuction.CNullToStr(row["ID"]),
                CheckPlanDetailID = PublicFuction.CNullToStr(row["CheckPlanDetailID"]),
                HouseID = PublicFuction.CNullToStr(row["HouseID"]),
                HouseName = PublicFuction.CNullToStr(row["HouseName"]),
                Title = PublicFuction.CNullToStr(row["Title"])
            };
        }
    }
}
