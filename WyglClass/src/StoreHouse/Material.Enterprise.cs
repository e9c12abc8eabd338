/*
 * Extends the base material add and update with five more SH_Material columns, in two steps. First
 * the existing overload writes the main record and supplier prices. Then UpdateExtend writes
 * attribute, NC code, assist unit, conversion rate and model with a separate UPDATE. The second
 * step runs only when the first returns a non-negative code. The caller gets the first step's code
 * back unless the second step fails. Because these are separate statements, a failure in the
 * second step leaves the material saved without its extended fields.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.StoreHouse
{
    public partial class Material
    {
        /// <summary>
        /// 新增物料（含物料属性、NC编码、辅计量单位及换算率、型号）
        /// 按原方法新增物料及供应商，成功后写入扩展字段
        /// </summary>
        public int add(string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID,
           string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType,
           string CreateUserID, string UpdateUserID, string Remark, string AmountLow, string MaterialBarCode, string FileID,
           string brand, string package, string minorder, string[] PurveyPrice, string AmountHigh, string IsDisable,
           string MaterialAttributeId, string NCCode, string AssistUnit, string AssistToMain, string Model)
        {
            // Calls the 21-argument overload; its result decides whether the extended fields are
            // written at all.
            int intR = add(MaterialCode, IsManuCode, MaterialName, MaterialClassID, Spec, Unit, CostArithmetic, RefPrice, MaterialType,
                CreateUserID, UpdateUserID, Remark, AmountLow, MaterialBarCode, FileID, brand, package, minorder, PurveyPrice, AmountHigh, IsDisable);
            if (intR < 0) return intR;
            // No new row ID is available here, so the extended fields are matched by MaterialCode,
            // and every row with that code receives them; intR is passed on as the success code.
            return UpdateExtend("MaterialCode=@Key", MaterialCode, MaterialAttributeId, NCCode, AssistUnit, AssistToMain, Model, intR);
        }

        /// <summary>
        /// 修改物料（含物料属性、NC编码、辅计量单位及换算率、型号）
        /// </summary>
        public int Update(string ID, string MaterialCode, bool IsManuCode, string MaterialName, string MaterialClassID,
            string Spec, string Unit, string CostArithmetic, string RefPrice, string MaterialType,
            string CreateUserID, string UpdateUserID, string Remark, string AmountLow, string MaterialBarCode, string FileID,
            string brand, string package, string minorder, string[] PurveyPrice, string AmountHigh, string IsDisable,
            string MaterialAttributeId, string NCCode, string AssistUnit, string AssistToMain, string Model)
        {
            int intR = Update(ID, MaterialCode, IsManuCode, MaterialName, MaterialClassID, Spec, Unit, CostArithmetic, RefPrice, MaterialType,
                CreateUserID, UpdateUserID, Remark, AmountLow, MaterialBarCode, FileID, brand, package, minorder, PurveyPrice, AmountHigh, IsDisable);
            if (intR < 0) return intR;
            // Update already has the row's ID, so the extended fields are matched by ID.
            return UpdateExtend("ID=@Key", ID, MaterialAttributeId, NCCode, AssistUnit, AssistToMain, Model, intR);
        }

        private int UpdateExtend(string where, string key, string MaterialAttributeId, string NCCode, string AssistUnit, string AssistToMain, string Model, int okCode)
        {
            ParameterList paras = new ParameterList();
            paras.addParameter("@Key", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(key));
            paras.addParameter("@MaterialAttributeId", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(MaterialAttributeId));
            paras.addParameter("@NCCode", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(NCCode));
            paras.addParameter("@AssistUnit", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(AssistUnit));
            // A null or empty conversion rate is stored as "0"; any other value is passed through
            // as given.
            paras.addParameter("@AssistToMain", SqlDbType.NVarChar, -1, string.IsNullOrEmpty(AssistToMain) ? "0" : AssistToMain);
            paras.addParameter("@Model", SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(Model));
            string strSql = "UPDATE SH_Material SET MaterialAttributeId=@MaterialAttributeId,NCCode=@NCCode,AssistUnit=@AssistUnit,AssistToMain=@AssistToMain,Model=@Model WHERE " + where;
            ReturnCode rc = DataSource.Execute(strSql, paras);
            // A negative database code replaces okCode, so a negative result from add or Update
            // can come from either the main save or this step.
            return rc.Code < 0 ? rc.Code : okCode;
        }
    }
}
