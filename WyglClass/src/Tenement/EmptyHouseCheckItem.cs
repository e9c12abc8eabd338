/*
 * Handles empty-house check items through stored procedures. Save stores a house's check items
 * from one string, with the session user as creator. GetByHouseID and GetByPlanID return the item
 * table for a house or an inspection plan, and Delete removes one item. The read and delete calls
 * register an @ErrMsg parameter first and read its value back after the call, copying it into the
 * ReturnCode summary when the procedure reports a code of -9010 or lower.
 * EmptyHouseCheckItemInspectEntity is a plain property holder with no database access of its own.
 */
using System;
using System.Data;
using System.Web;
using BelleRia;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    public class EmptyHouseCheckItem
    {
        #region 保存

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="houseID"></param>
        /// <param name="saveStr"></param>
        public ReturnCode Save(long houseID, string saveStr)
        {
            ReturnCode rc = new ReturnCode();
            // Rejects a houseID of 0 or less with Code -1 before the database is touched.
            if (houseID <= 0)
            {
                rc.Code = -1;
                rc.Summary = "房产不能为空";
                return rc;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@houseID", SqlDbType.BigInt, 8, houseID);
            pl.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            // The creator comes from the current web session, so this must run inside an HTTP
            // request whose session holds UserID. Outside one, HttpContext.Current or the session
            // value is null and the call fails before the procedure runs. saveStr is interpreted
            // only by the procedure.
            pl.addParameter("@CreateUserID", HttpContext.Current.Session["UserID"].ToString());
            rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_Save", pl);
            return rc;
        }

        #endregion

        #region

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public DataTable GetByHouseID(long houseID)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg is added first because getParameter(0) reads it back by position; putting
            // another parameter ahead of it would make that read return the wrong value.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@HouseID", SqlDbType.Int, 4, houseID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByHouseID_Setting", pl, ds);
            // Only codes of -9010 or lower take their message from @ErrMsg; the summary is set on
            // a local ReturnCode, and the caller receives only the first table.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            // Indexing Tables[0] throws if the procedure returned no result set.
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        public DataTable GetByPlanID(long planID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@PlanID", SqlDbType.Int, 4, planID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByPlanID", pl, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
            }
            // With no result set, a negative code becomes an exception carrying the summary, which
            // is the @ErrMsg text when the code is -9010 or below; a non-negative code gives an
            // empty DataTable. Example: code -9012 with no table throws the procedure's message;
            // code 0 with no table returns an empty table.
            if (ds.Tables.Count == 0)
            {
                if (rc.Code < 0)
                    throw new Exception(rc.Summary);
                return new DataTable();
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// 删除项目检查项
        /// </summary>
        /// <param name="checkItemID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long checkItemID)
        {
            ParameterList pl = new ParameterList();
            // Same @ErrMsg-at-index-0 pattern with a 100-character message. For codes at or below
            // -9010 the caller gets that message as the summary; other codes keep whatever summary
            // RunProc set.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@CheckItemID", SqlDbType.BigInt, 8, checkItemID);
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_Delete", pl);
            if (rc.Code <= -9010)
                rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion
    }

    /// <summary>
    /// Holds one inspection result with its operator, creator and updater fields; it has no
    /// database logic, so callers fill and read it themselves.
    /// </summary>
    public class EmptyHouseCheckItemInspectEntity
    {
        public EmptyHouseCheckItemInspectEntity()
        {
        }

        /// <summary>
        /// Sets fifteen fields. CheckItemName, CheckItemContent and HouseName are not parameters
        /// and stay null until assigned.
        /// </summary>
        public EmptyHouseCheckItemInspectEntity(long iD, long checkItemID, long emptyHouseInspectPlanID, byte itemResult, string itemRemark, long fileID, long opUserID, string opUserName, System.DateTime opDate, long createUserID, string createUserName, System.DateTime createDate, long updateUserID, string updateUserName, System.DateTime updateDate)
        {
            _ID = iD;
            _CheckItemID = checkItemID;
            _EmptyHouseInspectPlanID = emptyHouseInspectPlanID;
            _ItemResult = itemResult;
            _ItemRemark = itemRemark;
            _FileID = fileID;
            _OpUserID = opUserID;
            _OpUserName = opUserName;
            _OpDate = opDate;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }

        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _CheckItemID;
        /// <summary>
        /// 检查项ID
        /// </summary>
        public long CheckItemID
        {
            get { return _CheckItemID; }
            set { _CheckItemID = value; }
        }

        private string _CheckItemName;
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string CheckItemName
        {
            get { return _CheckItemName; }
            set { _CheckItemName = value; }
        }

        private string _CheckItemContent;
        /// <summary>
        /// 检查项内容
        /// </summary>
        public string CheckItemContent
        {
            get { return _CheckItemContent; }
            set { _CheckItemContent = value; }
        }


        private long _EmptyHouseInspectPlanID;
        /// <summary>
        /// 空置房检查计划ID
        /// </summary>
        public long EmptyHouseInspectPlanID
        {
            get { return _EmptyHouseInspectPlanID; }
            set { _EmptyHouseInspectPlanID = value; }
        }

        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// Stored as a byte, so a result can only be 0 to 255; what each value means is not defined
        /// here.
        /// </summary>
        private byte _ItemResult;
        /// <summary>
        /// 检查结果
        /// </summary>
        public byte ItemResult
        {
            get { return _ItemResult; }
            set { _ItemResult = value; }
        }

        private string _ItemRemark;
        /// <summary>
        /// 检查备注
        /// </summary>
        public string ItemRemark
        {
            get { return _ItemRemark; }
            set { _ItemRemark = value; }
        }

        private long _FileID;
        /// <summary>
        /// 附件ID
        /// </summary>
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        private long _OpUserID;
        /// <summary>
        /// 操作人
        /// </summary>
        public long OpUserID
        {
            get { return _OpUserID; }
            set { _OpUserID = value; }
        }

        private string _OpUserName;
        /// <summary>
        /// 操作人
        /// </summary>
        public string OpUserName
        {
            get { return _OpUserName; }
            set { _OpUserName = value; }
        }

        private System.DateTime _OpDate;
        /// <summary>
        /// 操作时间
        /// </summary>
        public System.DateTime OpDate
        {
            get { return _OpDate; }
            set { _OpDate = value; }
        }

        private long _CreateUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        private string _CreateUserName;
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        private System.DateTime _CreateDate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        private long _UpdateUserID;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        private string _UpdateUserName;
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        private System.DateTime _UpdateDate;
        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
    }
}
