/*
 * Looks up arrears reminder rows for APP push and sends those pushes, both through stored
 * procedures. QueryChargeData hands the row range and the text filters to
 * Charge_ChargeReminderApp_Query together with the current user's ID, and returns whatever result
 * sets the procedure fills. PushReminderData passes a comma-separated ID list and a push type to
 * Charge_ChargeReminderApp_Push and turns its return code into a "flag|message" string. No state
 * is kept between calls.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 欠费催缴（APP推送），页面 charge/ChargeReminder/ChargeReminderApp 调用
    /// 催缴次数与提醒日期在 CRM_HouseInfo（FirstNotice、SecordNotice、NoticeCount，见 ChargeReminderAppDialog）
    /// </summary>
    public class ChargeReminderApp
    {
        /// <summary>
        /// 查询欠费催缴数据
        /// </summary>
        /// <param name="beginIndex">起始行号（从1开始）</param>
        /// <param name="endIndex">结束行号</param>
        /// <param name="houseID">房间/管理处ID</param>
        /// <param name="customerType">客户类型</param>
        /// <param name="chargeSumStart">欠费金额起</param>
        /// <param name="chargeSumEnd">欠费金额止</param>
        /// <param name="appPushStatus">APP推送状态</param>
        /// <returns>Tables[0] 数据（ID,HouseName,CustomerName,CustomerType,ShouldPay,DelaySum,LackSum,AppStatus,SendCount,NoticeCount），Tables[1] 总条数</returns>
        public DataSet QueryChargeData(long beginIndex, long endIndex, string houseID, string customerType, string chargeSumStart, string chargeSumEnd, string appPushStatus)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginIndex", SqlDbType.BigInt, 0, beginIndex);
            pl.addParameter("@EndIndex", SqlDbType.BigInt, 0, endIndex);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, houseID);
            pl.addParameter("@CustomerType", SqlDbType.VarChar, 50, customerType);
            // The amount bounds and push status travel as VarChar text, not numbers, so they reach
            // the procedure exactly as the page entered them.
            pl.addParameter("@ChargeSumStart", SqlDbType.VarChar, 50, chargeSumStart);
            pl.addParameter("@ChargeSumEnd", SqlDbType.VarChar, 50, chargeSumEnd);
            pl.addParameter("@AppPushStatus", SqlDbType.VarChar, 50, appPushStatus);
            // Besides the page filters, the logged-in user's ID is passed on every call.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.RunProc("Charge_ChargeReminderApp_Query", pl, ds);
            return ds;
        }

        /// <summary>
        /// 推送催缴信息到APP
        /// </summary>
        /// <param name="ids">催缴数据ID，逗号分隔</param>
        /// <param name="state">推送类型</param>
        /// <returns>成功："1|"+信息；失败："0|"+信息</returns>
        public string PushReminderData(string ids, string state)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@IDs", SqlDbType.VarChar, 0, ids);
            pl.addParameter("@State", SqlDbType.VarChar, 50, state);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            ReturnCode rc = DataSource.RunProc("Charge_ChargeReminderApp_Push", pl);
            // Any code above zero counts as success and gives "1|" plus the procedure's summary; a
            // code of zero or below gives "0|" plus the summary.
            return (rc.Code > 0 ? "1|" : "0|") + rc.Summary;
        }
    }
}
