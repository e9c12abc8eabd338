/*
 * Adds bill-number generation and an extended draw-out save to StoreHouseBill. addDrawOut first
 * saves the out bill through the existing overload. It then writes the repair order number, the
 * request bill ID and the NC customer and service codes onto the same SH_StoreHouseBill row with a
 * separate UPDATE keyed by BillNo.
 */
using System;
using System.Collections;
using System.Data;
using BelleRia;
using BelleRia.Base;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill
    {
        /// <summary>
        /// 按业务编码规则生成出入库单号（CodeTypeID 如 305020252 出库单）
        /// </summary>
        /// <param name="CodeTypeID">编码规则</param>
        /// <param name="StoreHouseID">出库仓库</param>
        public string CreateStoreHouseBillNo(string CodeTypeID, string StoreHouseID)
        {
            // Passes a null table to GetRoleCode and removes every & from the generated code.
            return PublicFuction.GetRoleCode((Hashtable)null, CodeTypeID).Replace("&", "");
        }

        /// <summary>
        /// 新增出库单（含维修单号、领用申请单及推送NC的客户及服务信息）
        /// 出库单按原方法新增，成功后把维修单号、领用申请单ID和NC信息写回该单
        /// </summary>
        public int addDrawOut(string BillNo, bool IsManuCode, string InOutOpDate, string Flag, string StoreHouseID, string IsRed, string InOutUserID,
            string DrawUserID, string DrawDepartmentID, string CreateUserID, string UpdateUserID, string Remark, string[] BillDetails,
            string TableName, string BusinessID, string Usage, string ManuBillNo, string RepairOrderNo, string DrawUName, string ShareDeptID,
            string CostDeparmetID, string ApplyBillID, StoreHouseBillEntity e, out string summary)
        {
            // The existing overload receives an empty final argument; the extra fields are written
            // by the UPDATE below.
            int iRet = addDrawOut(BillNo, IsManuCode, InOutOpDate, Flag, StoreHouseID, IsRed, InOutUserID, DrawUserID, DrawDepartmentID,
                CreateUserID, UpdateUserID, Remark, BillDetails, TableName, BusinessID, Usage, ManuBillNo, DrawUName, ShareDeptID,
                CostDeparmetID, "", out summary);
            // When the save fails or no NC entity is given, the method returns here, and
            // RepairOrderNo and ApplyBillID are not written either.
            if (iRet < 0 || e == null) return iRet;

            // The row is found by BillNo, and every row with that number receives these values.
            string commandText = @" UPDATE SH_StoreHouseBill SET RepairOrderNo=@RepairOrderNo,ApplyBillID=@ApplyBillID,
 NCBusinessClassCode=@NCBusinessClassCode,NCBusinessDetailCode=@NCBusinessDetailCode,NCServiceClassCode=@NCServiceClassCode,
 NCService=@NCService,NCServiceCode=@NCServiceCode,NCUsageCode=@NCUsageCode,CostDeparmetName=@CostDeparmetName
 WHERE BillNo=@BillNo ";
            ParameterList p = new ParameterList();
            // Null strings are stored as empty strings, not as NULL.
            p.addParameter("@RepairOrderNo", SqlDbType.NVarChar, 100, RepairOrderNo ?? "");
            // ApplyBillID arrives as text and is converted to a 64-bit number for the BigInt
            // column.
            p.addParameter("@ApplyBillID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(ApplyBillID));
            p.addParameter("@NCBusinessClassCode", SqlDbType.NVarChar, 100, e.NCBusinessClassCode ?? "");
            p.addParameter("@NCBusinessDetailCode", SqlDbType.NVarChar, 100, e.NCBusinessDetailCode ?? "");
            p.addParameter("@NCServiceClassCode", SqlDbType.NVarChar, 100, e.NCServiceClassCode ?? "");
            p.addParameter("@NCService", SqlDbType.NVarChar, 200, e.NCService ?? "");
            p.addParameter("@NCServiceCode", SqlDbType.NVarChar, 100, e.NCServiceCode ?? "");
            p.addParameter("@NCUsageCode", SqlDbType.NVarChar, 100, e.NCUsageCode ?? "");
            p.addParameter("@CostDeparmetName", SqlDbType.NVarChar, 200, e.CostDeparmetName ?? "");
            p.addParameter("@BillNo", SqlDbType.NVarChar, 100, BillNo);
            ReturnCode rc = DataSource.Execute(commandText, p);
            // A failed UPDATE only replaces summary; the method still returns iRet from the save,
            // so the database message reaches the caller through summary alone.
            if (rc.Code < 0) summary = rc.Summary;
            return iRet;
        }
    }
}
