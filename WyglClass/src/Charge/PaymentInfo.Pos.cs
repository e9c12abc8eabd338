/*
 * Stores and reads POS card and scan-payment records in Wygl_Charge_PosInfo, and finds the houses
 * behind a set of receivable detail rows. SavePosInfo writes a transaction from the POS reply and,
 * for a cancellation, flags the cancelled row in the same SQL batch. GetPosInfoByID and
 * GetPosInfoList read those rows back, with the list joined to the creating user's name.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// POS机刷卡记录（表 Wygl_Charge_PosInfo，页面 ChargePay/PaymentByPos、PaymentPosList 调用）
    /// PosType：00 刷卡，01 刷卡撤消，10 扫码支付（BankNo 为 WXZF 时是微信），11 扫码支付撤销
    /// </summary>
    public partial class PaymentInfo
    {
        /// <summary>
        /// 根据应收明细行ID集合得到房屋ID（逗号分隔）
        /// </summary>
        /// <param name="rowList">应收明细ID，逗号分隔</param>
        public string GetHouseIDByRowList(string rowList)
        {
            // Each comma-separated part is trimmed, parsed as a long and written back from the
            // parsed value, so only numeric IDs enter the IN list. For "12, x ,34" the list
            // becomes 12,34 and x is dropped.
            List<string> ids = new List<string>();
            foreach (string part in (rowList ?? string.Empty).Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                    ids.Add(id.ToString());
            }
            // When no part parses, including a null or empty rowList, an empty string is returned
            // without a query.
            if (ids.Count == 0)
            {
                return string.Empty;
            }
            DataTable dt = new DataTable();
            // distinct returns each house once, even when several detail rows belong to it.
            DataSource.Query("select distinct HouseID from Wygl_Charge_CustomerChargeDetail with(nolock) where ID in(" + string.Join(",", ids.ToArray()) + ")", null, dt);
            List<string> houses = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                houses.Add(PublicFuction.CNullToStr(dr["HouseID"]));
            }
            return string.Join(",", houses.ToArray());
        }

        /// <summary>
        /// 保存POS机刷卡记录；撤消交易（oldPosID 大于0）时把原交易标为已撤消
        /// </summary>
        /// <param name="info">POS机返回的交易信息（CardNo、TraceNo、TradeRef、BankNo）</param>
        /// <param name="balance">金额</param>
        /// <param name="posType">交易类型</param>
        /// <param name="requestStr">发给POS机的请求串</param>
        /// <param name="oldPosID">被撤消的交易ID</param>
        /// <param name="houseID">房屋ID</param>
        /// <returns>新记录ID；失败时 "-1|" + 信息</returns>
        public string SavePosInfo(Hashtable info, decimal balance, string posType, string requestStr, long oldPosID, long houseID)
        {
            // The insert, the identity capture and the cancellation run in one batch. @NewID is
            // read right after the insert, and the earlier row is set to IsCanceled=1 only when
            // @OldPosID is above 0, so oldPosID 0 saves a plain transaction. The final select
            // returns the new row's ID, not the cancelled one.
            string strSql = @"insert into Wygl_Charge_PosInfo(HouseID,Balance,PosType,RequestStr,OldPosID,CardNo,TraceNo,TradeRef,BankNo,IsCanceled,CreateUserID,CreateTime)
                              values(@HouseID,@Balance,@PosType,@RequestStr,@OldPosID,@CardNo,@TraceNo,@TradeRef,@BankNo,0,@UserID,getdate())
                              declare @NewID bigint
                              select @NewID=SCOPE_IDENTITY()
                              if @OldPosID>0
                                  update Wygl_Charge_PosInfo set IsCanceled=1 where ID=@OldPosID
                              select @NewID as ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, houseID);
            pl.addParameter("@Balance", SqlDbType.Decimal, 0, balance);
            pl.addParameter("@PosType", SqlDbType.VarChar, 10, posType);
            pl.addParameter("@RequestStr", SqlDbType.VarChar, 0, requestStr);
            pl.addParameter("@OldPosID", SqlDbType.BigInt, 0, oldPosID);
            pl.addParameter("@CardNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(info["CardNo"]));
            pl.addParameter("@TraceNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(info["TraceNo"]));
            pl.addParameter("@TradeRef", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(info["TradeRef"]));
            pl.addParameter("@BankNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(info["BankNo"]));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql, pl, dt);
            // A negative return code or an empty result yields "-1|" followed by the data layer's
            // summary. Callers tell a failure from an ID by that prefix.
            if (rc.Code < 0 || dt.Rows.Count == 0)
            {
                return "-1|" + rc.Summary;
            }
            return PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
        }

        /// <summary>
        /// 得到一条POS机刷卡记录
        /// </summary>
        public DataTable GetPosInfoByID(long posID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, posID);
            DataTable dt = new DataTable();
            // Returns an empty table when posID matches no row.
            DataSource.Query("select a.* from Wygl_Charge_PosInfo a with(nolock) where a.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询POS机刷卡记录
        /// </summary>
        /// <param name="Condition">查询条件（以 and 开头的条件串）</param>
        public DataTable GetPosInfoList(string Condition)
        {
            // Condition is appended right after where 1=1, so it must start with and. An empty
            // Condition lists every record, newest first.
            string strSql = @"select a.*,u.UserName from Wygl_Charge_PosInfo a with(nolock)
                              left join System_Users u with(nolock) on u.UserID=a.CreateUserID
                              where 1=1 " + Condition + " order by a.CreateTime desc";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
    }
}
