/*
 * Thin wrappers that run the material stored procedures for three areas: the material archive,
 * Party-A supplied materials and contract materials. Every call goes through StoreHouseNewData.
 * List queries return one page plus a total count, and single lookups bind one string parameter.
 * Saves return a ReturnCode whose Summary holds any @ErrMsg text, and deletes take a
 * comma-separated ID string. Party-A import is a staged flow: rows are imported for the current
 * user, failing rows can be logged with an error text, and Delete() clears that user's unconfirmed
 * import rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BelleRia;
using BelleRia.Base;
using BelleRia.Ado;

using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 物料档案、甲供物料、合同物料
    /// </summary>
    public class Material
    {
        #region 物料档案
        public DataTable QueryMaterialList(Hashtable ht, out long totalCount)
        {
            // Hashtable keys are used directly as procedure parameter names, so paging and filter
            // keys must carry the @ prefix.
            return StoreHouseNewData.QueryPage("SH_AssetMaterial_QueryList", ht, out totalCount);
        }

        public DataTable QueryMaterialInfoById(long id)
        {
            // The long ID is bound as a VarChar parameter by ProcByID, not as BigInt.
            return StoreHouseNewData.ProcByID("SH_AssetMaterial_GetByID", "@ID", id, null);
        }

        public DataTable QueryMaterialInfoByMaterialCode(string materialCode)
        {
            return StoreHouseNewData.ProcByID("SH_AssetMaterial_GetByCode", "@MaterialCode", materialCode, null);
        }

        /// <summary>
        /// 物料分类层级（只能在末级分类下新增物料）
        /// </summary>
        public DataTable CheckMaterialClassLayer(long classID)
        {
            // Returns the procedure's rows unchanged; this method applies no leaf-class rule
            // itself, so callers must read the result to decide whether a material may be added.
            return StoreHouseNewData.ProcByID("SH_AssetMaterial_CheckClassLayer", "@ClassID", classID, null);
        }

        public ReturnCode Save(MaterialE material)
        {
            // No detail list is passed, so no @DetailXml parameter is added. The material's public
            // scalar properties become parameters, and @OperatorID is the current user.
            return StoreHouseNewData.SaveBill("SH_AssetMaterial_Save", material, null);
        }

        /// <summary>
        /// 修改物料及其供应商，返回 1 成功
        /// </summary>
        public int Update(MaterialE material, List<WyglClass.StoreHouse.Model.MaterialPurveyCompanyDto> purveyCompanies)
        {
            // Each supplier company becomes one Row element inside @DetailXml.
            ReturnCode rc = StoreHouseNewData.SaveBill("SH_AssetMaterial_Update", material, purveyCompanies);
            // Any negative code maps to 0, including the -200 that Run sets when the procedure
            // fills @ErrMsg. Zero or positive maps to 1, so the error text in Summary does not
            // reach the caller.
            return rc.Code < 0 ? 0 : 1;
        }

        /// <summary>
        /// 清除当前用户未确认的导入数据
        /// </summary>
        public ReturnCode Delete()
        {
            // Takes no argument: the user is always the logged-in SystemUsers.UserID, so only the
            // caller's own pending import rows are targeted.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_PartyAMaterial_DeleteImport", pl);
        }

        public DataTable Delete(string ids, long userID)
        {
            // ids is passed unchanged as one NVarChar value, e.g. "12,15,20".
            return StoreHouseNewData.Delete("SH_AssetMaterial_Delete", ids, userID);
        }
        #endregion

        #region 甲供物料
        public DataTable QueryPartyAMaterialList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_PartyAMaterial_QueryList", ht, out totalCount);
        }

        public DataTable QueryPartyAMaterialInfoByID(long id)
        {
            return StoreHouseNewData.ProcByID("SH_PartyAMaterial_GetByID", "@ID", id, null);
        }

        public DataTable QueryPartyAMaterialInfo(string materialCode, string sapCode, string supplierCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", SqlDbType.NVarChar, 100, materialCode);
            pl.addParameter("@SAPCode", SqlDbType.NVarChar, 100, sapCode);
            pl.addParameter("@SupplierCode", SqlDbType.NVarChar, 100, supplierCode);
            // All three codes are bound even when empty or null; how an empty value is matched is
            // left to the procedure.
            return StoreHouseNewData.Proc("SH_PartyAMaterial_GetByCode", pl);
        }

        /// <summary>
        /// 按SAP编码、供应商、版本取甲供物料ID，无则为0
        /// </summary>
        public long QueryPartyAmaterialID(string sapCode, string supplierCode, string supplierVersion)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@SAPCode", SqlDbType.NVarChar, 100, sapCode);
            pl.addParameter("@SupplierCode", SqlDbType.NVarChar, 100, supplierCode);
            pl.addParameter("@SupplierVersion", SqlDbType.NVarChar, 100, supplierVersion);
            DataTable dt = StoreHouseNewData.Proc("SH_PartyAMaterial_GetID", pl);
            // Only the first column of the first row is read and extra rows are ignored. An empty
            // result gives 0, so 0 cannot be told apart from a stored ID of 0.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 物料编码是否已存在
        /// </summary>
        public bool IsExistBillNo(string materialCode)
        {
            // Checks the material archive by code through SH_AssetMaterial_GetByCode, not the
            // Party-A table, so a code counts as existing once any archive row carries it.
            return QueryMaterialInfoByMaterialCode(materialCode).Rows.Count > 0;
        }

        public ReturnCode Save(PartyAMaterialE material)
        {
            // Chosen over the other Save overloads by argument type; this one calls the Party-A
            // save procedure with no detail XML.
            return StoreHouseNewData.SaveBill("SH_PartyAMaterial_Save", material, null);
        }

        /// <summary>
        /// 批量导入甲供物料
        /// </summary>
        public ReturnCode InsertPartyAList(List<PartyAMaterialE> list)
        {
            ParameterList pl = new ParameterList();
            // The whole list travels as one XML string. Null items are skipped by ToXml, and an
            // empty list sends <Rows></Rows>.
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(list));
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_PartyAMaterial_Import", pl);
        }

        /// <summary>
        /// 记录导入出错的行
        /// </summary>
        public ReturnCode InsertInsertPartyErrorLog(PartyAMaterialE material, string error)
        {
            // Wraps the single row in a one-item list so both entry points share the same XML
            // format and procedure.
            return InsertInsertPartyErrorLogList(new List<PartyAMaterialE> { material }, error);
        }

        public ReturnCode InsertInsertPartyErrorLogList(List<PartyAMaterialE> list, string error)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(list));
            // The same error text is recorded against every row in the list.
            pl.addParameter("@ErrorInfo", SqlDbType.NVarChar, 0, error);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_PartyAMaterial_InsertErrorLog", pl);
        }

        public DataTable DeletePartyAMaterial(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_PartyAMaterial_Delete", ids, userID);
        }
        #endregion

        #region 合同物料
        public DataTable QueryContractMaterialList(Hashtable ht, out long totalCount)
        {
            return StoreHouseNewData.QueryPage("SH_ContractMaterial_QueryList", ht, out totalCount);
        }

        public DataTable QueryContractInfoByID(long contractID)
        {
            return StoreHouseNewData.ProcByID("SH_ContractMaterial_GetContractByID", "@ContractID", contractID, null);
        }

        public DataTable QueryContractMaterialInfo(long contractID)
        {
            // Returns the material rows of one contract, while QueryContractInfoByID returns the
            // contract header.
            return StoreHouseNewData.ProcByID("SH_ContractMaterial_GetByContractID", "@ContractID", contractID, null);
        }

        public DataTable QueryContractMaterialInfo(string materialCode, string contractMaterialCode)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialCode", SqlDbType.NVarChar, 100, materialCode);
            pl.addParameter("@ContractMaterialCode", SqlDbType.NVarChar, 100, contractMaterialCode);
            return StoreHouseNewData.Proc("SH_ContractMaterial_GetByCode", pl);
        }

        public DataTable QueryContractMaterialInfoNew(long contractID, string materialName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 8, contractID);
            pl.addParameter("@MaterialName", SqlDbType.NVarChar, 200, materialName);
            // The name is sized 200 characters, unlike the 100-character code parameters.
            return StoreHouseNewData.Proc("SH_ContractMaterial_GetByContractIDAndName", pl);
        }

        /// <summary>
        /// 保存合同及其物料
        /// </summary>
        public ReturnCode Save(ContractInfo contract, List<ContractMaterialE> list)
        {
            // Header parameters are built directly instead of through SaveBill, so this save binds
            // @UserID rather than @OperatorID; Run then appends @ErrMsg last.
            ParameterList pl = StoreHouseNewData.EntityParameters(contract);
            pl.addParameter("@DetailXml", SqlDbType.NVarChar, 0, StoreHouseNewData.ToXml(list));
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            return StoreHouseNewData.Run("SH_ContractMaterial_Save", pl);
        }

        public DataTable DeletContract(string ids, long userID)
        {
            // Deletes whole contracts by ID list, whereas DeletContractMaterial removes individual
            // contract-material rows.
            return StoreHouseNewData.Delete("SH_ContractMaterial_DeleteContract", ids, userID);
        }

        public DataTable DeletContractMaterial(string ids, long userID)
        {
            return StoreHouseNewData.Delete("SH_ContractMaterial_Delete", ids, userID);
        }
        #endregion
    }
}
