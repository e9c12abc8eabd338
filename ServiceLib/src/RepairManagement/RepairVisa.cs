/*
 * Manages the per-office SR_RepairVisa tree, where third-level nodes carry a brand, unit, material
 * price, loss, other fee and dismantle price. Small reads return the layer of a node or the
 * highest child order. Display reads return a node with its names or one level of children,
 * filtered by office and optionally by open state. A new item's visa number comes from a stored
 * procedure keyed by parent and office, and that number is then passed back into TreeInsertUpdate
 * along with the other fields. Writes return the procedure's ReturnCode, and the caller must read
 * its negative codes.
 */
using System;
using System.Data;
using BelleRia;
using BelleRia.Base;

namespace ServiceLib.RepairManagement
{
    #region 维保修模块 — 基础设置 — 签证项目处理类
    /// <summary>
    /// 签证项目（SR_RepairVisa）：按管理处的三级树，第三级为签证项（品牌、单位、单价、损耗、其它费用、拆除单价）
    /// </summary>
    public partial class RepairVisa
    {
        /// <summary>
        /// 节点的层级（LayerID）
        /// </summary>
        public DataTable GetVisaLayerByID(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // Returns a one-column table that is empty when the ID does not exist, so the caller
            // must check Rows.Count before reading LayerID.
            return RepairHelper.Query("SELECT LayerID FROM SR_RepairVisa WITH(NOLOCK) WHERE ID=@ID", paramList);
        }

        /// <summary>
        /// 取一个节点（含 AncestorName、ParentAncestorName、ChildMaxOrderID、HouseName）
        /// </summary>
        public DataTable Get(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            return RepairHelper.RunProc("SR_RepairVisa_Get", paramList);
        }

        /// <summary>
        /// 子节点的最大序号，没有子节点时为 0
        /// </summary>
        public int GetChildMaxOrderID(long parentID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            // This works the same way as the question tree. For example, children ordered 1, 2 and
            // 4 give 4, and no children give 0.
            DataTable dt = RepairHelper.Query("SELECT ISNULL(MAX(OrderID),0) FROM SR_RepairVisa WITH(NOLOCK) WHERE ParentID=@ParentID", paramList);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 新签证项的签证编号（由存储过程按管理处与上级生成）
        /// </summary>
        public string GetVisaNo(long parentID, long precinctID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            DataTable dt = RepairHelper.RunProc("SR_RepairVisa_GetVisaNo", paramList);
            // An empty string is returned when the procedure yields no row, so callers cannot tell
            // that case from an empty number.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 新增或修改节点；存储过程返回 -1 总序号重复，-2 签证名称重复
        /// </summary>
        public ReturnCode TreeInsertUpdate(long id, long parentID, string visaName, int orderID, string remark, long userID, string brand, string unit, string jy,
            double materialPrice, double materialLoss, double otherFee, double dismantlePrice, string code, int isClose, string precinctID, int calTaxRate, string visaNo)
        {
            // All values are bound as they are given. The numbers are C# doubles sent as SQL
            // Float, so they are not exact decimals.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@VisaName", SqlDbType.NVarChar, 200, visaName);
            paramList.addParameter("@OrderID", SqlDbType.Int, 4, orderID);
            paramList.addParameter("@Remark", SqlDbType.NVarChar, 500, remark);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            paramList.addParameter("@Brand", SqlDbType.NVarChar, 100, brand);
            paramList.addParameter("@Unit", SqlDbType.NVarChar, 50, unit);
            // The jy argument is stored through the parameter named @IsJY.
            paramList.addParameter("@IsJY", SqlDbType.NVarChar, 50, jy);
            paramList.addParameter("@MaterialPrice", SqlDbType.Float, 8, materialPrice);
            paramList.addParameter("@MaterialLoss", SqlDbType.Float, 8, materialLoss);
            paramList.addParameter("@OtherFee", SqlDbType.Float, 8, otherFee);
            paramList.addParameter("@DismantlePrice", SqlDbType.Float, 8, dismantlePrice);
            paramList.addParameter("@Code", SqlDbType.NVarChar, 50, code);
            paramList.addParameter("@IsClose", SqlDbType.Int, 4, isClose);
            // The office arrives as a string and is converted with PublicFuction.CNullToInt64
            // before it is bound as BigInt.
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(precinctID));
            paramList.addParameter("@CalTaxRate", SqlDbType.Int, 4, calTaxRate);
            paramList.addParameter("@VisaNo", SqlDbType.NVarChar, 50, visaNo);
            return DataSource.RunProc("SR_RepairVisa_TreeInsertUpdate", paramList);
        }

        /// <summary>
        /// 删除节点；已被维保修单选用时存储过程返回负数
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The outcome is only visible in the returned code, which is negative when repair
            // orders still use the node.
            return DataSource.RunProc("SR_RepairVisa_Delete", paramList);
        }

        /// <summary>
        /// 查询（别名 a 为签证项，parent 为上级）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount;
            // The total count is discarded. Condition and order text must use the aliases a and
            // parent.
            return RepairHelper.GetByQuery("SR_RepairVisa_GetByQuery", pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 树节点（ID、LayerID、Code、VisaName、HasChildren）；showOpen 为 1 时只取未停用的
        /// </summary>
        public DataTable GetTreeNode(long parentID, long precinctID, int showOpen)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ParentID", SqlDbType.BigInt, 8, parentID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 8, precinctID);
            paramList.addParameter("@ShowOpen", SqlDbType.Int, 4, showOpen);
            // Children are loaded one level per call, filtered by office. A showOpen value other
            // than 1 leaves closed items in the result.
            return RepairHelper.RunProc("SR_RepairVisa_GetTreeNode", paramList);
        }
    }
    #endregion
}
