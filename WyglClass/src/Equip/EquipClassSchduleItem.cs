/*
 * Holds check-item details for a classified maintenance schedule: a plain entity class and a class
 * that saves, lists and deletes items through stored procedures. Save rejects non-positive
 * schedule IDs before any database call, then sends the whole item set as one string together with
 * the session user's ID. GetByClassScheduleID and Delete add @ErrMsg as the first parameter so
 * that, when the return code is -9010 or lower, the procedure's message can be read back from
 * index 0.
 */
using System.Data;
using BelleRia.Base;
using BelleRia;

namespace WyglClass.Equip
{
    /// <summary>
    /// 维保方案检查项明细实体
    /// </summary>
    public class EquipClassScheduleItemEntity
    {
        public EquipClassScheduleItemEntity()
        { }

        /// <summary>
        /// Fills all four fields at once.
        /// </summary>
        public EquipClassScheduleItemEntity(long iD, long classScheduleID, string itemName, long orderID)
        {
            _ID = iD;
            _ClassScheduleID = classScheduleID;
            _ItemName = itemName;
            _OrderID = orderID;
        }

        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _ClassScheduleID;
        public long ClassScheduleID
        {
            get { return _ClassScheduleID; }
            set { _ClassScheduleID = value; }
        }

        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }

        private long _OrderID;
        public long OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

    }


    /// <summary>
    /// 维保方案检查项明细类
    /// </summary>
    public class EquipClassScheduleItem
    {

        /// <summary>
        /// 保存分类维保方案检查项
        /// </summary>
        /// <param name="classScheduleID">分类维保方案ID</param>
        /// <param name="saveStr">保存的数据</param>
        /// <returns></returns>
        public ReturnCode Save(long classScheduleID, string saveStr)
        {
            ReturnCode returncode = new ReturnCode();
            // The check runs before any database work and returns Code -1 with a message.
            if (classScheduleID <= 0)
            {
                returncode.Code = -1;
                returncode.Summary = "分类维保方案ID不能为空。";
                return returncode;
            }

            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ClassScheduleID", SqlDbType.BigInt, 8, classScheduleID);
            // Size -1 is the ADO.NET convention for VarChar(max), so saveStr is not cut to a fixed
            // length.
            parameterList.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            // This needs a current HTTP request with UserID in session; otherwise ToString() on
            // the missing value throws.
            parameterList.addParameter("@CreateUserID", System.Web.HttpContext.Current.Session["UserID"].ToString());
            returncode = DataSource.RunProc("Wygl_Equip_EquipClassScheduleItem_Save", parameterList);
            return returncode;
        }

        /// <summary>
        /// 根据分类巡检内容ID查询巡检明细
        /// </summary>
        /// <param name="ClassScheduleID">分类巡检内容ID</param>
        /// <returns></returns>
        public DataTable GetByClassScheduleID(long ClassScheduleID)
        {
            ParameterList parameterList = new ParameterList();
            // @ErrMsg must stay first, because its value is read back through getParameter(0).
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameterList.addParameter("@ClassScheduleID", SqlDbType.Int, 4, ClassScheduleID);
            DataSet dsErrMsg = new DataSet();
            ReturnCode returncode = BelleRia.DataSource.RunProc("Wygl_Equip_EquipClassScheduleItem_GetByClassScheduleID", parameterList, dsErrMsg);
            // Return codes of -9010 or lower are treated as procedure errors. The message goes
            // into the local returncode's Summary, and the caller receives only an empty
            // DataTable.
            if (returncode.Code <= -9010)
            {
                returncode.Summary = parameterList.getParameter(0).Value.ToString();
                return new DataTable();
            }
            return dsErrMsg.Tables[0];
        }

        /// <summary>
        /// 删除分类维保方案检查项
        /// </summary>
        /// <param name="classScheduleItemID">分类维保方案检查项ID</param>
        /// <returns></returns>
        public ReturnCode Delete(long classScheduleItemID)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameterList.addParameter("@ClassScheduleItemID", SqlDbType.BigInt, 8, classScheduleItemID);
            ReturnCode returncode = DataSource.RunProc("Wygl_Equip_EquipClassScheduleItem_Delete", parameterList);
            // On the same error range, the message read from @ErrMsg at index 0 becomes the
            // Summary of the returned code.
            if (returncode.Code <= -9010) returncode.Summary = parameterList.getParameter(0).Value.ToString();
            return returncode;
        }
    }
}
