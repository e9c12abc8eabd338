/*
 * Starts an adjustment merge for the empty-bill flow, always sending @IsEmpty = 1 with the items
 * and the current user. The selected-items overload calls Charge_ShouldChargeModify_SelectMerge.
 * The all-items overload also sends DiscountCalcType and NewSubCharge to
 * Charge_ShouldChargeModify_SelectAllMerge. Each call makes a new DefGuid and returns it through
 * guid before the procedure runs.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Charge
{
    /// <summary>
    /// 应收调整（空单流程，页面 ShouldChargeModifyForBPMEmpty 调用）：与 MergeSelct 同样合并选中项，
    /// 并以 @IsEmpty=1 标明空单流程
    /// </summary>
    public partial class ShouldChargeModify
    {
        /// <summary>
        /// 合并选中项数据（空单）
        /// </summary>
        /// <param name="info">选中项</param>
        /// <param name="guid">合并批次的 DefGuid</param>
        public DataTable MergeSelctEmpty(string info, out string guid)
        {
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            // The flag is fixed at 1 here, while the discount version passes on whatever value the
            // caller gives.
            Parameters.addParameter("@IsEmpty", System.Data.SqlDbType.Int, 0, 1);

            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_ShouldChargeModify_SelectMerge", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 合并全部数据（空单）
        /// </summary>
        public DataTable MergeSelctEmpty(string info, string DiscountCalcType, string NewSubCharge, out string guid)
        {
            // Unlike the discount all-items merge, no DiscountType is sent to this procedure.
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DiscountCalcType", System.Data.SqlDbType.VarChar, 50, DiscountCalcType);
            Parameters.addParameter("@NewSubCharge", System.Data.SqlDbType.VarChar, 50, NewSubCharge);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            Parameters.addParameter("@IsEmpty", System.Data.SqlDbType.Int, 0, 1);

            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_ShouldChargeModify_SelectAllMerge", Parameters, dt);
            return dt;
        }
    }
}
