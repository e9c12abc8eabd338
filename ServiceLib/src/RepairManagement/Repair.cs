/*
 * Handles repair orders (SR_Repair) as thin calls to the database. Saving, discarding, auditing
 * and converting to a service order go to stored procedures through DataSource.RunProc, and each
 * method returns that call's ReturnCode. Reads come back as a DataTable, a DataSet, or entities
 * that RepairHelper maps from a table. Save, Discard and ToService take the operator from
 * SystemUsers.UserID, while Audit and several lookups take a user ID as an argument. The three
 * print methods share one parameter builder, so their procedures get the same repair ID and
 * detail-ID list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Ado;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 维保修单处理类
    /// <summary>
    /// 维保修单（SR_Repair）：登记、作废、审核、转服务单、打印，以及登记时选管理处、房屋的查询
    /// </summary>
    public partial class Repair
    {
        #region 保存、作废、审核、转服务单
        /// <summary>
        /// 保存维保修单：主表取自实体，明细（问题、施工单位、签证）串交给存储过程拆分
        /// </summary>
        public ReturnCode Save(RepairEntity entity, string saveStr)
        {
            // The header is sent field by field from the entity, while all detail rows (problems,
            // construction units, visas) travel as the single saveStr in @DetailStr, so header and
            // details reach SR_Repair_Save in one call; nothing is validated here and the
            // procedure's ReturnCode is returned as is.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, entity.PrecinctID);
            paramList.addParameter("@CustomerRoomID", SqlDbType.BigInt, 8, entity.CustomerRoomID);
            paramList.addParameter("@CustomerID", SqlDbType.BigInt, 8, entity.CustomerID);
            paramList.addParameter("@ContactName", SqlDbType.NVarChar, 50, entity.ContactName);
            paramList.addParameter("@ContactPhone", SqlDbType.NVarChar, 100, entity.ContactPhone);
            paramList.addParameter("@ContractMoveInDate", SqlDbType.DateTime, 8, entity.ContractMoveInDate);
            paramList.addParameter("@NoticeMoveInDate", SqlDbType.DateTime, 8, entity.NoticeMoveInDate);
            paramList.addParameter("@DeliverDate", SqlDbType.DateTime, 8, entity.DeliverDate);
            // A null Remark is sent as an empty string; size -1 is the ADO.NET marker for
            // NVARCHAR(MAX), so the remark length is not capped by the parameter.
            paramList.addParameter("@Remark", SqlDbType.NVarChar, -1, entity.Remark ?? "");
            paramList.addParameter("@ServiceKind", SqlDbType.Int, 4, entity.ServiceKind);
            paramList.addParameter("@IsBreak", SqlDbType.Int, 4, entity.IsBreak);
            paramList.addParameter("@MakeUpStatus", SqlDbType.Int, 4, entity.MakeUpStatus);
            paramList.addParameter("@MakeUpDate", SqlDbType.DateTime, 8, entity.MakeUpDate);
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 8, entity.ReceptionUserID);
            paramList.addParameter("@ReceptionDate", SqlDbType.DateTime, 8, entity.ReceptionDate);
            paramList.addParameter("@ArriveDate", SqlDbType.DateTime, 8, entity.ArriveDate);
            paramList.addParameter("@AccomplishTime", SqlDbType.DateTime, 8, entity.AccomplishTime);
            paramList.addParameter("@BackDate", SqlDbType.DateTime, 8, entity.BackDate);
            paramList.addParameter("@State", SqlDbType.Int, 4, entity.State);
            // A null detail string reaches the procedure as '' rather than as a missing value.
            paramList.addParameter("@DetailStr", SqlDbType.NVarChar, -1, saveStr ?? "");
            // The operator is the logged-on user from SystemUsers, not a caller argument.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_Repair_Save", paramList);
        }

        /// <summary>
        /// 作废维保修单（逗号分隔的ID）
        /// </summary>
        public ReturnCode Discard(string ids)
        {
            // The comma-separated ids go through Service.ToIdList and are bound as one
            // NVARCHAR(MAX) parameter, so a whole selection of orders is handled in a single
            // procedure call.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@IDs", SqlDbType.NVarChar, -1, Service.ToIdList(ids));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_Repair_Discard", paramList);
        }

        /// <summary>
        /// 审核维保修单
        /// </summary>
        public ReturnCode Audit(long id, long userID, string auditRemark)
        {
            // Unlike Save, Discard and ToService, the auditor comes from the userID argument
            // rather than SystemUsers.UserID; a null remark becomes '' and the remark is bound as
            // NVARCHAR(500).
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, auditRemark ?? "");
            return DataSource.RunProc("SR_Repair_Audit", paramList);
        }

        /// <summary>
        /// 维保修单转服务单
        /// </summary>
        public ReturnCode ToService(long id)
        {
            ParameterList paramList = new ParameterList();
            // Only the order ID and the current user are passed; what the new service order
            // contains is decided inside SR_Repair_ToService.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return DataSource.RunProc("SR_Repair_ToService", paramList);
        }
        #endregion

        #region 维保修单查询
        /// <summary>
        /// 取一张维保修单
        /// </summary>
        public RepairEntity GetEntity(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // RepairHelper.RunProc returns the procedure's result as a DataTable, and ToEntity
            // turns that table into a RepairEntity.
            return RepairHelper.ToEntity<RepairEntity>(RepairHelper.RunProc("SR_Repair_Get", paramList));
        }

        /// <summary>
        /// 维保修单是否需要审核（"1" 需要）
        /// </summary>
        public string GetIsAudit(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // Reads only ServiceKind, with the NOLOCK hint, so this lookup does not wait on locks
            // held by writers.
            DataTable dt = RepairHelper.Query("SELECT ServiceKind FROM SR_Repair WITH(NOLOCK) WHERE ID=@ID", paramList);
            // Returns "1" only when a row exists and ServiceKind converts to 1. A missing order or
            // any other kind gives "0", e.g. ServiceKind 2 gives "0". Rows.Count is tested first
            // so an unknown ID never indexes an empty table.
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) == 1 ? "1" : "0";
        }

        /// <summary>
        /// 维保修单的明细（问题、施工单位、签证等多张表）
        /// </summary>
        public DataSet GetRepairDetailList(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RepairID", SqlDbType.BigInt, 8, id);
            // The procedure returns several result sets, so a DataSet is filled instead of one
            // table; the ReturnCode from RunProc is not kept, and the caller gets whatever tables
            // were filled.
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Repair_GetDetailList", paramList, ds);
            return ds;
        }

        /// <summary>
        /// 分页查询（只取用户所管管理处的单子）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby ?? "");
            // @UserID is passed so SR_Repair_GetByQuery can limit rows to the user's precincts;
            // condition and orderby go through as text, with null becoming ''.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Repair_GetByQuery", paramList, ds);
            // The page is expected in table 0 and the total row count in the first cell of table
            // 1; if table 1 is missing or empty totalCount is 0, e.g. a page of 20 rows plus a
            // table holding 137 gives totalCount 137.
            totalCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            // With no result set at all an empty DataTable is returned, so this method never
            // returns null.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 分页查询（实体列表）
        /// </summary>
        public List<RepairEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, long userID, out int totalCount)
        {
            // Reuses GetByQuery, so paging, user scope and totalCount are identical, then converts
            // the table to a list of RepairEntity.
            return RepairHelper.ToList<RepairEntity>(GetByQuery(pageSize, currentPage, condition, orderby, userID, out totalCount));
        }

        /// <summary>
        /// 所选施工班组（逗号分隔的ID）分属的施工单位
        /// </summary>
        public DataTable GetConstructionList(string ids)
        {
            // DISTINCT collapses teams that share a parent, e.g. teams 3 and 4 both under unit 10
            // give a single row, 10. The converted id list is placed directly inside IN( ), so it
            // must form a valid list of numbers for the query to run.
            return RepairHelper.Query("SELECT DISTINCT ParentID FROM SR_RepairConstruction WITH(NOLOCK) WHERE ID IN(" + Service.ToIdList(ids) + ")", null);
        }

        /// <summary>
        /// 联系电话中的分隔符（逗号、分号，全角半角）换成空格，避免与列表中的逗号分隔串混淆
        /// </summary>
        public string ReplaceDelimiter(string text)
        {
            // Null or empty input yields "" rather than null.
            if (string.IsNullOrEmpty(text)) return "";
            // Both ASCII and full-width commas and semicolons become a space, e.g. "123,456；789"
            // becomes "123 456 789"; other separators are left unchanged.
            return text.Replace(",", " ").Replace("，", " ").Replace(";", " ").Replace("；", " ");
        }
        #endregion

        #region 登记用数据
        /// <summary>
        /// 登记页初始数据（下拉选项等，由存储过程按用户给出）
        /// </summary>
        public DataSet GetInitData(long userID)
        {
            // The page's initial data comes back as several tables collected in one DataSet; the
            // ReturnCode is not checked.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            DataSet ds = new DataSet();
            DataSource.RunProc("SR_Repair_GetInitData", paramList, ds);
            return ds;
        }

        /// <summary>
        /// 报修来源列表
        /// </summary>
        public DataTable GetSourceList()
        {
            // The procedure takes no parameters, so null is passed as the list.
            return RepairHelper.RunProc("SR_Repair_GetSourceList", null);
        }

        /// <summary>
        /// 当前用户的角色列表
        /// </summary>
        public DataTable GetOpRoleList()
        {
            // Roles are looked up for the logged-on user, whose ID is passed to
            // SystemRoleUser.queryRole as a string.
            return new SystemRoleUser().queryRole(SystemUsers.UserID.ToString());
        }

        /// <summary>
        /// 用户所管的管理处（HouseID、HouseName）
        /// </summary>
        public DataTable GetOperatorHouse(long userID)
        {
            ParameterList paramList = new ParameterList();
            // Scoped by the userID argument, not by SystemUsers.UserID, so a caller may ask on
            // behalf of any user ID.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            return RepairHelper.RunProc("SR_Repair_GetOperatorHouse", paramList);
        }

        /// <summary>
        /// 用户可选的管理处（ID、HouseName），condition 为追加的条件
        /// </summary>
        public DataTable SelectPrecinct(string userID, string condition)
        {
            ParameterList paramList = new ParameterList();
            // userID arrives as a string and is converted with CNullToInt64 before being bound as
            // BIGINT; condition is extra filter text for the procedure, with null becoming ''.
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(userID));
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            return RepairHelper.RunProc("SR_Repair_SelectPrecinct", paramList);
        }

        /// <summary>
        /// 用户可选的房屋（HouseID、HouseName），按助记输入过滤
        /// </summary>
        public DataTable SelectCustomerRoom(string helpInput, string userID, string condition)
        {
            ParameterList paramList = new ParameterList();
            // helpInput is the typed mnemonic filter; null becomes ''.
            paramList.addParameter("@HelpInput", SqlDbType.NVarChar, 100, helpInput ?? "");
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(userID));
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition ?? "");
            return RepairHelper.RunProc("SR_Repair_SelectCustomerRoom", paramList);
        }

        /// <summary>
        /// 房屋是否存在（返回 ID）
        /// </summary>
        public DataTable IsExistsHouseRoom(string houseID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(houseID));
            // Gives a one-row table holding the ID when the house exists and an empty table
            // otherwise.
            return RepairHelper.Query("SELECT ID FROM House WITH(NOLOCK) WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 按ID取房屋（与 IsExistsHouseRoom 相同；页面按是否正好一行判断）
        /// </summary>
        public DataTable GetHouseID(string id)
        {
            // Runs the same query as IsExistsHouseRoom, so both methods return the same
            // one-row-or-empty table.
            return IsExistsHouseRoom(id);
        }

        /// <summary>
        /// 房屋名称（ID、HouseName）
        /// </summary>
        public DataTable GetHouseName(string id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            // Returns ID and HouseName for one house; an unknown ID gives an empty table.
            return RepairHelper.Query("SELECT ID,HouseName FROM House WITH(NOLOCK) WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 房屋的交房、合同入伙、通知入伙日期
        /// </summary>
        public DataTable GetCreateDate(int houseID)
        {
            ParameterList paramList = new ParameterList();
            // The int houseID is widened into the BIGINT parameter.
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            return RepairHelper.RunProc("SR_Repair_GetHouseDate", paramList);
        }

        /// <summary>
        /// 用户可见的维保修报表菜单
        /// </summary>
        public DataTable GetMenuList(long userID, string menuID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            // A null menuID is sent as ''.
            paramList.addParameter("@MenuID", SqlDbType.NVarChar, 50, menuID ?? "");
            return RepairHelper.RunProc("SR_Repair_GetReportMenuList", paramList);
        }
        #endregion

        #region 打印
        /// <summary>
        /// 报表名称（ReportName）
        /// </summary>
        public DataTable GetReportName(string id)
        {
            ParameterList paramList = new ParameterList();
            // The string ID is converted to long before binding; an unknown ID gives an empty
            // table.
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(id));
            return RepairHelper.Query("SELECT ReportName FROM System_ReportDefinition WITH(NOLOCK) WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 报表名称，没有时为空串
        /// </summary>
        public string GetReportName(long id)
        {
            // Delegates to the string overload, so the ID is turned into text and then converted
            // back to long.
            DataTable dt = GetReportName(id.ToString());
            // Returns "" when no report definition row exists.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ReportName"]) : "";
        }

        /// <summary>
        /// 合并打印的主数据
        /// </summary>
        public DataTable GetMergePrintData(string repairID, string repairDetailID)
        {
            // All three print methods build their parameters through PrintParameters, so they
            // receive the same repair ID and detail-ID list.
            return RepairHelper.RunProc("SR_Repair_GetMergePrintData", PrintParameters(repairID, repairDetailID));
        }

        /// <summary>
        /// 打印明细（多张表）
        /// </summary>
        public DataSet GetRepairDetail(string repairID, string repairDetailID)
        {
            DataSet ds = new DataSet();
            // Print details come back as several tables in one DataSet; the ReturnCode is not
            // kept.
            DataSource.RunProc("SR_Repair_GetPrintDetail", PrintParameters(repairID, repairDetailID), ds);
            return ds;
        }

        /// <summary>
        /// 特殊合计（Total、TotalChN）
        /// </summary>
        public DataTable GetSpecialTotal(string repairID, string repairDetailID)
        {
            // Returns the Total and TotalChN values the procedure computes for the same selection.
            return RepairHelper.RunProc("SR_Repair_GetSpecialTotal", PrintParameters(repairID, repairDetailID));
        }

        private ParameterList PrintParameters(string repairID, string repairDetailID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@RepairID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(repairID));
            paramList.addParameter("@RepairDetailIDs", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(repairDetailID) ? "" : Service.ToIdList(repairDetailID));
            return paramList;
        }
        #endregion
    }
    #endregion
}
