/*
 * Loads and saves the per-menu assessment settings in SR_RepairExamine, one row per MenuID. Each
 * row holds day limits and a coefficient for each of months 1 to 12, plus one for thirteen months
 * and beyond. Get returns the raw rows. Save takes a RepairExamineEntity and runs a single batch
 * that updates the menu's row, inserts it when absent, and then selects its ID. The signed-in user
 * from SystemUsers is stamped as updater or as creator.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 考核设置处理类
    /// <summary>
    /// 维保修考核设置（SR_RepairExamine）：每个菜单一条，按月的考核系数
    /// </summary>
    public partial class RepairExamine
    {
        /// <summary>
        /// 取菜单的考核设置
        /// </summary>
        public DataTable Get(string menuID)
        {
            ParameterList paramList = new ParameterList();
            // A null menu ID is sent as an empty string, so it matches only rows stored with an
            // empty MenuID.
            paramList.addParameter("@MenuID", SqlDbType.NVarChar, 50, menuID ?? "");
            // Every column is returned, and the table is empty when the menu has no settings yet.
            return RepairHelper.Query("SELECT * FROM SR_RepairExamine WITH(NOLOCK) WHERE MenuID=@MenuID", paramList);
        }

        /// <summary>
        /// 保存考核设置：该菜单已有设置时修改，否则新增；id 返回记录ID
        /// </summary>
        public ReturnCode Save(RepairExamineEntity entity, out long id)
        {
            ParameterList paramList = new ParameterList();
            // MenuID is the key for the UPDATE, the INSERT and the final SELECT, so the same value
            // must be used for every save of a menu.
            paramList.addParameter("@MenuID", SqlDbType.NVarChar, 50, entity.MenuID ?? "");
            paramList.addParameter("@ReportMenu", SqlDbType.Int, 4, entity.ReportMenu);
            paramList.addParameter("@HistoryRepairDay", SqlDbType.Int, 4, entity.HistoryRepairDay);
            // The decimal parameters are added with size 0, unlike the string and integer ones.
            paramList.addParameter("@DayCoefficient", SqlDbType.Decimal, 0, entity.DayCoefficient);
            paramList.addParameter("@MaxDay", SqlDbType.Int, 4, entity.MaxDay);
            paramList.addParameter("@OneMonthCoefficient", SqlDbType.Decimal, 0, entity.OneMonthCoefficient);
            paramList.addParameter("@TwoMonthCoefficient", SqlDbType.Decimal, 0, entity.TwoMonthCoefficient);
            paramList.addParameter("@ThreeMonthCoefficient", SqlDbType.Decimal, 0, entity.ThreeMonthCoefficient);
            paramList.addParameter("@FourMonthCoefficient", SqlDbType.Decimal, 0, entity.FourMonthCoefficient);
            paramList.addParameter("@FiveMonthCoefficient", SqlDbType.Decimal, 0, entity.FiveMonthCoefficient);
            paramList.addParameter("@SixMonthCoefficient", SqlDbType.Decimal, 0, entity.SixMonthCoefficient);
            paramList.addParameter("@SevenMonthCoefficient", SqlDbType.Decimal, 0, entity.SevenMonthCoefficient);
            paramList.addParameter("@EightMonthCoefficient", SqlDbType.Decimal, 0, entity.EightMonthCoefficient);
            paramList.addParameter("@NineMonthCoefficient", SqlDbType.Decimal, 0, entity.NineMonthCoefficient);
            paramList.addParameter("@TenMonthCoefficient", SqlDbType.Decimal, 0, entity.TenMonthCoefficient);
            paramList.addParameter("@ElevenMonthCoefficient", SqlDbType.Decimal, 0, entity.ElevenMonthCoefficient);
            paramList.addParameter("@TwelveMonthCoefficient", SqlDbType.Decimal, 0, entity.TwelveMonthCoefficient);
            paramList.addParameter("@ThirteenUpMonthCoefficient", SqlDbType.Decimal, 0, entity.ThirteenUpMonthCoefficient);
            // The same user ID fills UpdateUserID on the update path and CreateUserID on the
            // insert path.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // @@ROWCOUNT is read right after the UPDATE, so the INSERT runs only when no row has
            // this MenuID; putting any other statement between them would change that test. The
            // trailing SELECT returns the ID whether the row was updated or inserted.
            string sql = "UPDATE SR_RepairExamine SET ReportMenu=@ReportMenu,HistoryRepairDay=@HistoryRepairDay,DayCoefficient=@DayCoefficient,MaxDay=@MaxDay,OneMonthCoefficient=@OneMonthCoefficient,TwoMonthCoefficient=@TwoMonthCoefficient,ThreeMonthCoefficient=@ThreeMonthCoefficient,FourMonthCoefficient=@FourMonthCoefficient,FiveMonthCoefficient=@FiveMonthCoefficient,SixMonthCoefficient=@SixMonthCoefficient,SevenMonthCoefficient=@SevenMonthCoefficient,EightMonthCoefficient=@EightMonthCoefficient,NineMonthCoefficient=@NineMonthCoefficient,TenMonthCoefficient=@TenMonthCoefficient,ElevenMonthCoefficient=@ElevenMonthCoefficient,TwelveMonthCoefficient=@TwelveMonthCoefficient,ThirteenUpMonthCoefficient=@ThirteenUpMonthCoefficient,UpdateUserID=@UserID,UpdateDate=getdate() WHERE MenuID=@MenuID;"
                + " IF @@ROWCOUNT=0 INSERT INTO SR_RepairExamine(MenuID,ReportMenu,HistoryRepairDay,DayCoefficient,MaxDay,OneMonthCoefficient,TwoMonthCoefficient,ThreeMonthCoefficient,FourMonthCoefficient,FiveMonthCoefficient,SixMonthCoefficient,SevenMonthCoefficient,EightMonthCoefficient,NineMonthCoefficient,TenMonthCoefficient,ElevenMonthCoefficient,TwelveMonthCoefficient,ThirteenUpMonthCoefficient,CreateUserID,CreateDate) VALUES(@MenuID,@ReportMenu,@HistoryRepairDay,@DayCoefficient,@MaxDay,@OneMonthCoefficient,@TwoMonthCoefficient,@ThreeMonthCoefficient,@FourMonthCoefficient,@FiveMonthCoefficient,@SixMonthCoefficient,@SevenMonthCoefficient,@EightMonthCoefficient,@NineMonthCoefficient,@TenMonthCoefficient,@ElevenMonthCoefficient,@TwelveMonthCoefficient,@ThirteenUpMonthCoefficient,@UserID,getdate());"
                + " SELECT ID FROM SR_RepairExamine WHERE MenuID=@MenuID";
            DataTable dt = new DataTable();
            // The batch's only result set is the trailing SELECT, and that is what fills dt.
            ReturnCode rc = DataSource.Query(sql, paramList, dt);
            // When no row comes back, id is 0, while the ReturnCode is still returned on its own,
            // so callers should check both.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
    }
    #endregion
}
