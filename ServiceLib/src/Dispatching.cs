/*
 * Writes one dispatch order and its per-recipient detail rows in a single SQL batch. Add binds the
 * order's fields and parses the comma-separated OrderUserID. For each positive user ID it appends
 * a detail INSERT that reuses the new order's identity. It finally selects that identity so it can
 * be copied into the ref argument.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;
using ServiceLib.Entity;

namespace ServiceLib
{
    /// <summary>
    /// 派工单（SR_Services_Dispatching）及派工接单人明细（SR_Services_DispatchingDetail）
    /// </summary>
    public class Dispatching : BusinessBase
    {
        /// <summary>
        /// Hands the dispatch table name to BusinessBase.
        /// </summary>
        public Dispatching()
            : base("SR_Services_Dispatching")
        {
        }

        /// <summary>
        /// 新增派工单：写派工单，并为 OrderUserID（逗号分隔的接单人）中每个接单人写一条明细。ID 返回新派工单ID
        /// </summary>
        public ReturnCode Add(OrderEntity e, ref long ID)
        {
            ParameterList pars = new ParameterList();
            pars.addParameter("@BusinessID", SqlDbType.BigInt, 0, e.BusinessID);
            pars.addParameter("@FlowID", SqlDbType.Int, 0, e.FlowID);
            pars.addParameter("@ProgressID", SqlDbType.BigInt, 0, e.ProgressID);
            pars.addParameter("@StepID", SqlDbType.Int, 0, e.StepID);
            pars.addParameter("@SubProgressID", SqlDbType.Int, 0, e.SubProgressID);
            pars.addParameter("@DispatchingType", SqlDbType.Int, 0, e.DispatchingType);
            // A year before 1900, such as an unset DateTime.MinValue, counts as missing, and the
            // dispatch time falls back to the current time.
            pars.addParameter("@DispatchingTime", SqlDbType.DateTime, 0, e.DispatchingTime.Year < 1900 ? DateTime.Now : e.DispatchingTime);
            // An unset finish time is stored as NULL. The cast to object lets DBNull and DateTime
            // share one conditional expression.
            pars.addParameter("@FinishiTime", SqlDbType.DateTime, 0, e.FinishiTime.Year < 1900 ? (object)DBNull.Value : e.FinishiTime);
            pars.addParameter("@OrderUserID", SqlDbType.VarChar, 4000, e.OrderUserID ?? "");
            pars.addParameter("@OrderUserName", SqlDbType.VarChar, 4000, e.OrderUserName ?? "");
            pars.addParameter("@OrderDepartment", SqlDbType.BigInt, 0, e.OrderDepartment);
            pars.addParameter("@OrderPostID", SqlDbType.BigInt, 0, e.OrderPostID);
            pars.addParameter("@DispatchingUserID", SqlDbType.BigInt, 0, e.DispatchingUserID);
            pars.addParameter("@DispatchingDepartment", SqlDbType.BigInt, 0, e.DispatchingDepartment);
            pars.addParameter("@DispatchingPostID", SqlDbType.BigInt, 0, e.DispatchingPostID);
            pars.addParameter("@CreateUserID", SqlDbType.BigInt, 0, e.CreateUserID);

            // PrintCount starts at 0 and CreateDate takes the server's clock. SCOPE_IDENTITY keeps
            // the new order ID in @DispatchingID for the detail inserts appended below.
            string sql = @"Insert Into SR_Services_Dispatching(BusinessID,FlowID,ProgressID,StepID,SubProgressID,DispatchingType,DispatchingTime,FinishiTime,
 OrderUserID,OrderUserName,OrderDepartment,OrderPostID,DispatchingUserID,DispatchingDepartment,DispatchingPostID,PrintCount,CreateUserID,CreateDate)
 Values(@BusinessID,@FlowID,@ProgressID,@StepID,@SubProgressID,@DispatchingType,@DispatchingTime,@FinishiTime,
 @OrderUserID,@OrderUserName,@OrderDepartment,@OrderPostID,@DispatchingUserID,@DispatchingDepartment,@DispatchingPostID,0,@CreateUserID,GetDate())
 Declare @DispatchingID bigint
 Select @DispatchingID=SCOPE_IDENTITY()
";
            int i = 0;
            // A null OrderUserID splits into one empty entry, so no detail row is written for it.
            // For example, "12, 0,7" yields @UserID0=12 and @UserID1=7, and 0 is skipped.
            foreach (string user in (e.OrderUserID ?? "").Split(','))
            {
                long userID = PublicFuction.CNullToInt64(user.Trim());
                if (userID <= 0)
                {
                    continue;
                }
                // i advances only for kept IDs, so the generated parameter names stay unique. Each
                // user ID is bound as a parameter; only its name is spliced into the SQL text.
                string name = "@UserID" + i++;
                pars.addParameter(name, SqlDbType.BigInt, 0, userID);
                sql += " Insert Into SR_Services_DispatchingDetail(DispatchingID,OrderUserID) Values(@DispatchingID," + name + ")\n";
            }
            // The batch ends by selecting the new order ID as a one-row result.
            sql += " Select @DispatchingID As ID";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pars, dt);
            // ID is left unchanged when the batch reports a negative code or returns no row. The
            // ReturnCode is returned either way.
            if (rc.Code >= 0 && dt.Rows.Count > 0)
            {
                ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rc;
        }
    }
}
