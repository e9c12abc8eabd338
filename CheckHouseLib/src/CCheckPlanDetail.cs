/*
 * Looks up the inspection template assigned to a house in one plan-detail row and returns 0 when
 * no such row is found.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace NewSee.CheckHouseLib
{
    /// <summary>
    /// 验房计划明细（表CheckHouse_CheckPlanDetail：计划下每户房屋所用的检查模板）
    /// </summary>
    public class CCheckPlanDetail
    {
        /// <summary>
        /// 取房屋在计划明细下的检查模板ID，没有时为0
        /// </summary>
        public long GetTemplateIDByHouseID(long HouseID, long CheckPlanDetailID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, HouseID);
            pl.addParameter("@CheckPlanDetailID", SqlDbType.BigInt, 8, CheckPlanDetailID);
            DataTable dt = new DataTable();
            // Both ID and HouseID must match, so a plan detail that belongs to another house
            // returns no row and therefore 0.
            DataSource.Query("select top 1 CheckTemplateID from CheckHouse_CheckPlanDetail with(nolock) where ID=@CheckPlanDetailID and HouseID=@HouseID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return 0;
            }
            // The template ID is converted with CNullToInt64.
            return PublicFuction.CNullToInt64(dt.Rows[0]["CheckTemplateID"]);
        }
    }
}
