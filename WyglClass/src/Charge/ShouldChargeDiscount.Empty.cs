/*
 * Starts a discount merge for the empty-bill flow by calling a stored procedure with the items,
 * the current user and the isEmpty flag. The selected-items overload runs
 * Charge_ShouldChargeDiscount_SelectMerge. The all-items overload also sends DiscountType,
 * DiscountCalcType and NewSubCharge to Charge_ShouldChargeDiscount_SelectAllMerge. Both make a new
 * DefGuid first and hand it back through guid, so the caller can refer to this merge batch.
 */
using System;
using System.Data;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Charge
{
    /// <summary>
    /// 应收减免（空单流程，页面 ShouldChargeDiscountForBPMEmpty 调用）：与 MergeSelct 同样合并，
    /// 最后一个参数 isEmpty 以 @IsEmpty 传给存储过程
    /// </summary>
    public partial class ShouldChargeDiscount
    {
        /// <summary>
        /// 合并选中项数据
        /// </summary>
        /// <param name="info">选中项</param>
        /// <param name="guid">合并批次的 DefGuid</param>
        /// <param name="isEmpty">1：空单流程</param>
        public DataTable MergeSelct(string info, out string guid, int isEmpty)
        {
            // guid is set before the procedure runs, so the caller gets a fresh DefGuid even when
            // the procedure returns no rows.
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            // isEmpty is passed through unchanged; the procedure decides what 1 or any other value
            // means.
            Parameters.addParameter("@IsEmpty", System.Data.SqlDbType.Int, 0, isEmpty);

            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_ShouldChargeDiscount_SelectMerge", Parameters, dt);
            return dt;
        }

        /// <summary>
        /// 合并全部数据
        /// </summary>
        public DataTable MergeSelct(string info, string DiscountType, string DiscountCalcType, string NewSubCharge, out string guid, int isEmpty)
        {
            // Each call makes its own DefGuid, so two merges never share a batch key through this
            // method.
            guid = GuidTo16String();
            ParameterList Parameters = new ParameterList();
            Parameters.addParameter("@ItemInfo", System.Data.SqlDbType.VarChar, 0, info);
            Parameters.addParameter("@DiscountType", System.Data.SqlDbType.VarChar, 50, DiscountType);
            Parameters.addParameter("@DiscountCalcType", System.Data.SqlDbType.VarChar, 50, DiscountCalcType);
            Parameters.addParameter("@NewSubCharge", System.Data.SqlDbType.VarChar, 50, NewSubCharge);
            Parameters.addParameter("@DefGuid", System.Data.SqlDbType.VarChar, 50, guid);
            Parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 0, BelleRia.Ado.SystemUsers.UserID);
            Parameters.addParameter("@IsEmpty", System.Data.SqlDbType.Int, 0, isEmpty);

            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_ShouldChargeDiscount_SelectAllMerge", Parameters, dt);
            return dt;
        }
    }
}
