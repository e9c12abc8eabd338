/*
 * Holds one equipment patrol schedule as an entity and moves it to and from SQL Server, mostly
 * through BelleRia stored procedures. EquipSchedule's methods build a ParameterList, call
 * DataSource.RunProc or run SQL text, and hand back the ReturnCode. Reads go through the
 * Wygl_Equip_EquipSchedule_GetByQuery procedure, which returns a page of rows and then a total
 * count; ConvertEntity maps each row onto an EquipScheduleEntity. Several procedures report
 * failures through an @ErrMsg parameter, which is copied into ReturnCode.Summary when the code
 * shows an error. Deleting by ids first checks for inspection plan rows, then removes child rows
 * before the schedule rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelleRia;
using System.Data;
using BelleRia.Base;
using System.Collections;

namespace WyglClass.Equip
{
    #region 批量巡更计划实体类
    /// <summary>
    /// 批量巡更计划实体类
    /// </summary>
    public class EquipScheduleEntity
    {
        private string _Xml;
        /// <summary>
        /// 分组节点xml
        /// </summary>
        public string Xml { get { return _Xml; } set { this._Xml = value; } }
        /// <summary>
        /// Backing fields for the schedule columns. The long constructor sets all of these, but it
        /// does not set HouseName, CycleBegin, CycleEnd, IsGenerate or Xml.
        /// </summary>
        private long _ID;
        private string _ScheduleName;
        private int _ScheduleYear;
        private DateTime _ScheduleDate;
        private long _ScheduleUserID;
        private string _ScheduleUserName;
        private long _HouseID;
        private decimal _FinishRate;
        private byte _IsAudit;
        private long _AuditUserID;
        private string _AuditUserName;
        private DateTime _AuditDate;
        private string _Remark;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        /// <summary>
        /// Filled by ConvertEntity only when the query result has a HouseName column. Neither
        /// Insert nor Update sends it back.
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房屋小区名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        private DateTime _CycleBegin;
        /// <summary>
        /// 周期巡检开始日期
        /// </summary>
        public DateTime CycleBegin
        {
            get { return _CycleBegin; }
            set { _CycleBegin = value; }
        }

        private DateTime _CycleEnd;
        /// <summary>
        /// 周期巡检结束日期
        /// </summary>
        public DateTime CycleEnd
        {
            get { return _CycleEnd; }
            set { _CycleEnd = value; }
        }

        /// <summary>
        /// Read from the query row by ConvertEntity with byte.Parse. Insert and Update never send
        /// it.
        /// </summary>
        private Byte _IsGenerate;
        /// <summary>
        /// 是否已经生成巡检计划
        /// </summary>
        public Byte IsGenerate
        {
            get { return _IsGenerate; }
            set { _IsGenerate = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public EquipScheduleEntity()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iD">编号</param>
        /// <param name="scheduleName">计划名称</param>
        /// <param name="scheduleYear">年份</param>
        /// <param name="scheduleDate">月份</param>
        /// <param name="scheduleUserID">制定人ID</param>
        /// <param name="scheduleUserName">制定人姓名</param>
        /// <param name="houseID">小区ID</param>
        /// <param name="finishRate">完成巡更进度</param>
        /// <param name="isAudit">是否审核0：未审核1：已审核</param>
        /// <param name="auditUserID">审核人ID</param>
        /// <param name="auditUserName">审核人姓名</param>
        /// <param name="auditDate">审核日期</param>
        /// <param name="remark">备注</param>
        /// <param name="createUserID">建立人ID</param>
        /// <param name="createUserName">建立人姓名</param>
        /// <param name="createDate">建立日期</param>
        /// <param name="updateUserID">更新人ID</param>
        /// <param name="updateUserName">更新人姓名</param>
        /// <param name="updateDate">更新日期</param>     
        public EquipScheduleEntity(long iD, string scheduleName, int scheduleYear, DateTime scheduleDate, long scheduleUserID, string scheduleUserName, long houseID, decimal finishRate, byte isAudit, long auditUserID, string auditUserName, DateTime auditDate, string remark, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            // Copies each argument into its field unchanged. No argument is checked, and there is
            // no default for the fields this constructor leaves out.
            this._ID = iD;
            this._ScheduleName = scheduleName;
            this._ScheduleYear = scheduleYear;
            this._ScheduleDate = scheduleDate;
            this._ScheduleUserID = scheduleUserID;
            this._ScheduleUserName = scheduleUserName;
            this._HouseID = houseID;
            this._FinishRate = finishRate;
            this._IsAudit = isAudit;
            this._AuditUserID = auditUserID;
            this._AuditUserName = auditUserName;
            this._AuditDate = auditDate;
            this._Remark = remark;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        #region 属性
        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { this._ID = value; }
        }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string ScheduleName
        {
            get { return _ScheduleName; }
            set { this._ScheduleName = value; }
        }

        /// <summary>
        /// 年份
        /// </summary>
        public int ScheduleYear
        {
            get { return _ScheduleYear; }
            set { this._ScheduleYear = value; }
        }

        /// <summary>
        /// 月份
        /// </summary>
        public DateTime ScheduleDate
        {
            get { return _ScheduleDate; }
            set { this._ScheduleDate = value; }
        }

        /// <summary>
        /// 制定人ID
        /// </summary>
        public long ScheduleUserID
        {
            get { return _ScheduleUserID; }
            set { this._ScheduleUserID = value; }
        }

        /// <summary>
        /// 制定人姓名
        /// </summary>
        public string ScheduleUserName
        {
            get { return _ScheduleUserName; }
            set { this._ScheduleUserName = value; }
        }

        /// <summary>
        /// 小区ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { this._HouseID = value; }
        }

        /// <summary>
        /// 完成巡更进度
        /// </summary>
        public decimal FinishRate
        {
            get { return _FinishRate; }
            set { this._FinishRate = value; }
        }

        /// <summary>
        /// 是否审核0：未审核1：已审核
        /// </summary>
        public byte IsAudit
        {
            // ConvertEntity fills this with byte.Parse, so a stored value outside 0 to 255 throws
            // instead of being clamped.
            get { return _IsAudit; }
            set { this._IsAudit = value; }
        }

        /// <summary>
        /// 审核人ID
        /// </summary>
        public long AuditUserID
        {
            get { return _AuditUserID; }
            set { this._AuditUserID = value; }
        }

        /// <summary>
        /// 审核人姓名
        /// </summary>
        public string AuditUserName
        {
            get { return _AuditUserName; }
            set { this._AuditUserName = value; }
        }

        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime AuditDate
        {
            get { return _AuditDate; }
            set { this._AuditDate = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { this._Remark = value; }
        }

        /// <summary>
        /// 建立人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { this._CreateUserID = value; }
        }

        /// <summary>
        /// 建立人姓名
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { this._CreateUserName = value; }
        }

        /// <summary>
        /// 建立日期
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { this._CreateDate = value; }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { this._UpdateUserID = value; }
        }

        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { this._UpdateUserName = value; }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { this._UpdateDate = value; }
        }
        #endregion
    }
    #endregion 实体类

    #region 批量巡更计划业务逻辑类
    /// <summary>
    /// 批量巡更计划业务逻辑类
    /// </summary>
    public class EquipSchedule
    {
        /// <summary>
        /// 增加一条记录
        /// </summary>
        /// <param name="parkingSchedule">批量巡更计划实体类</param>
        /// <param name="id">新增记录ID</param>
        /// <returns>ReturnCode 1：成功 &lt;1：失败</returns>
        public ReturnCode Insert(EquipScheduleEntity parkingSchedule, out long id)
        {
            // Sends only the columns the add procedure takes. ID, the audit fields, the user
            // names, CreateDate, UpdateDate and Xml are not passed.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pList.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            // FinishRate goes out as Decimal with size 5. Precision and scale are left to
            // ParameterList and the procedure.
            pList.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pList.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            pList.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            pList.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pList.addParameter("@CreateUserID", SqlDbType.BigInt, 8, parkingSchedule.CreateUserID);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            DataTable dt = new DataTable();
            // The add procedure returns the new record's ID in the first cell of the first row, so
            // the DataTable overload is used to capture it.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Add", pList, dt);
            // If the procedure returns no row, id falls back to 0. Callers should check rc as well
            // as id before they rely on the new record.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="parkingSchedule">批量巡更计划实体类</param>
        /// <returns>ReturnCode 1：成功 &lt;1：失败</returns>
        public ReturnCode Update(EquipScheduleEntity parkingSchedule)
        {
            // Unlike Insert, this sends @ID to choose the row, together with UpdateDate and Xml.
            // It does not send CreateUserID, so the creator is never overwritten.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, parkingSchedule.ID);
            pList.addParameter("@ScheduleName", SqlDbType.NVarChar, 100, parkingSchedule.ScheduleName);
            pList.addParameter("@ScheduleYear", SqlDbType.Int, 4, parkingSchedule.ScheduleYear);
            pList.addParameter("@ScheduleDate", SqlDbType.DateTime, 8, parkingSchedule.ScheduleDate);
            pList.addParameter("@ScheduleUserID", SqlDbType.BigInt, 8, parkingSchedule.ScheduleUserID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, parkingSchedule.HouseID);
            pList.addParameter("@FinishRate", SqlDbType.Decimal, 5, parkingSchedule.FinishRate);
            pList.addParameter("@CycleBegin", SqlDbType.DateTime, 8, parkingSchedule.CycleBegin);
            pList.addParameter("@CycleEnd", SqlDbType.DateTime, 8, parkingSchedule.CycleEnd);
            pList.addParameter("@Remark", SqlDbType.NVarChar, 500, parkingSchedule.Remark);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, parkingSchedule.UpdateUserID);
            pList.addParameter("@UpdateDate", SqlDbType.DateTime, 8, parkingSchedule.UpdateDate);
            // Xml is passed as it stands, including null. The procedure decides what a null Xml
            // means.
            pList.addParameter("@Xml", SqlDbType.NVarChar, -1, parkingSchedule.Xml);
            DataTable dt = new DataTable();
            // The procedure's ReturnCode is returned as is. No @ErrMsg is read back here.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Update", pList, dt);
            return rc;
        }

        #region 设备巡更计划_设备巡更周期类型
        /// <summary>
        /// 设备巡更计划_设备巡更周期类型
        /// </summary>
        /// <returns></returns>
        public static string GetCycleType(string iTypeId)
        {

            // A null or empty code gives "未知". Any other text is trimmed and lowercased before the
            // switch, so " 5 " maps to 月巡检. Codes "0" to "9" have labels; anything else, such as
            // "10", falls to "其它", the same label as "0".
            if (!string.IsNullOrEmpty(iTypeId))
            {
                // The codes are digits, so ToLower changes nothing for known values. It only
                // normalises input that would fall to the default anyway.
                switch (iTypeId.Trim().ToLower())
                {
                    case "0":
                        return "其它";

                    case "1":
                        return "日巡检";
                    case "2":
                        return "周巡检";
                    case "3":
                        return "双周巡检";
                    case "4":
                        return "半月巡检";
                    case "5":
                        return "月巡检";
                    case "6":
                        return "季巡检";
                    case "7":
                        return "半年巡查";
                    case "8":
                        return "年巡检";
                    case "9":
                        return "双月巡检";
                    default:

                        return "其它";
                }
            }
            return "未知";
        }
        #endregion

        #region 设备巡更计划_巡检状态
        /// <summary>
        /// 设备巡更计划_巡检状态
        /// </summary>
        /// <returns></returns>
        public static string GetPlanStatusValue(string istat)
        {
            // A null or empty status is shown as 未巡检, the same label as "0". A non-empty but
            // unknown value such as "3" gives 未知状态. For example, "2 " is trimmed to "2" and gives
            // 已完成.
            if (!string.IsNullOrEmpty(istat))
            {
                switch (istat.Trim().ToLower())
                {
                    case "0":
                        return "未巡检";
                    case "1":
                        return "部分巡检";
                    case "2":
                        return "已完成";
                    default:
                        return "未知状态";
                }
            }
            return "未巡检";
        }
        #endregion

        #region 根据巡更计划ID复制该计划下的巡更计划项目
        /// <summary>
        /// 根据设备巡更计划ID复制该计划下的巡更计划项目
        /// </summary>
        /// <param name="id">巡更计划ID</param>
        /// <returns></returns>
        public ReturnCode CopySchedule(long id)
        {
            // The user comes from BelleRia.Ado.SystemUsers.UserID, the signed-in user, not from a
            // parameter. This is unlike GenerateByFrequency, which takes userID explicitly.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, id);
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, BelleRia.Ado.SystemUsers.UserID);
            // Added without a value and with length 50. It is a slot the procedure fills with its
            // error text, which is read back after the call.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            DataTable dt = new DataTable();
            // Uses the RunProc overload without a result table, so nothing comes back but the
            // ReturnCode and the parameter values.
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_Copy", pList);
            // Any code below 1 takes the procedure's message here. The generate and frequency
            // methods copy it only at -9010 or below.
            if (rc.Code < 1)
            {
                // Index 2 is @ErrMsg only because it was added third here, while ErrMsg is added
                // first in the other methods; moving it breaks this read.
                rc.Summary = pList.getParameter(2).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 根据设备巡更计划周期模板生成设备巡更计划
        /// <summary>
        /// 根据设备巡更计划周期模板生成设备巡更计划
        /// </summary>
        /// <param name="scheduleID">设备巡更计划计划ID</param>
        /// <param name="userID">更新人ID</param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequency(long scheduleID, long userID)
        {
            // @ErrMsg is added first, so after the call it is read back as parameter index 0.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GenerateByFrequency", pList);
            // Only codes at or below -9010 take the procedure's @ErrMsg text. Codes between -9009
            // and 0 keep whatever Summary RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 根据设备巡更计划周期模板重新生成设备巡更计划
        /// <summary>
        /// 根据设备巡更计划周期模板重新生成设备巡更计划
        /// </summary>
        /// <param name="scheduleID">设备巡更计划计划ID</param>
        /// <param name="userID">更新人ID</param>
        /// <returns></returns>
        public ReturnCode GenerateByFrequencyAgain(long scheduleID, long userID)
        {
            // The same parameter layout as GenerateByFrequency. Only the procedure name differs.
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            pList.addParameter("@userID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GenerateByFrequencyAgain", pList);
            if (rc.Code <= -9010)
            {
                // Index 0 is @ErrMsg because it was the first parameter added.
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 巡更点

        #region 根据巡更计划ID获取巡更点
        /// <summary>
        /// 根据巡更计划ID获取巡更点
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>巡更点集合</returns>
        public DataTable Frequency_GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Lists the frequency rows of a schedule, one page at a time. The procedure must
            // return two result sets: the page rows, then a single total count.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // The condition here has no length limit, while EquipSchedule's own GetByQuery caps it
            // at 1000 characters.
            pList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dst = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_GetByQuery", pList, dst);
            // rc is not checked before Tables[1] is indexed. A call that returns fewer than two
            // result sets throws here instead of returning an empty page.
            totalCount = PublicFuction.CNullToInt(dst.Tables[1].Rows[0][0]);
            return dst.Tables[0];
        }
        #endregion

        #region 巡更点删除
        /// <summary>
        /// 巡更点删除
        /// </summary>
        /// <param name="ids">数据ID集合,逗号分割</param>
        /// <returns></returns>
        public ReturnCode Frequency_Delete(string ids)
        {
            ParameterList pList = new ParameterList();
            // The comma-separated ids go straight to the procedure. Unlike Delete(string), they
            // are not passed through CleanIds first.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ids", SqlDbType.NVarChar, -1, ids);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Delete", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

       

        #region 巡更点增加
        /// <summary>
        /// 巡更点增加
        /// </summary>
        /// <param name="scheduleID">巡更计划ID</param>
        /// <param name="EquipIds">设备ID集合,逗号分割</param>
        /// <returns></returns>
        public ReturnCode Frequency_Add(long scheduleID,string EquipIds)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ScheduleID", SqlDbType.BigInt, 8, scheduleID);
            // EquipIds is a comma-separated list of equipment IDs. The procedure adds a frequency
            // row for each of them under scheduleID.
            pList.addParameter("@EquipIds", SqlDbType.NVarChar, -1, EquipIds);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Add", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

        #region 批量保存
        /// <summary>
        /// 巡更点批量保存，只能更新频率相关的字段
        /// </summary>
        /// <param name="saveStr">数据ID和频率周期以冒号：冒分割ID和周期多个的话用/来分割</param>
        /// <returns></returns>
        public ReturnCode Frequency_Save(string saveStr)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // saveStr pairs each ID with its cycle using a colon and separates pairs with "/". For
            // example, "12:5/13:2" sets cycle 5 on row 12 and cycle 2 on row 13. Parsing the
            // string is left to the procedure.
            pList.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_Save", pList);
            if (rc.Code <= -9010)
            {
                rc.Summary = pList.getParameter(0).Value.ToString();
            }
            return rc;
        }
        #endregion

       
        #endregion
        #region 巡更点用户
        #region 批量修改巡更计划的巡更点用户
        /// <summary>
        /// 批量修改巡更计划的巡更点用户
        /// </summary>
        /// <param name="condition">条件字符串</param>
        /// <param name="UserID">修改对象用户ID</param>
        /// <returns>ReturnCode 1：成功 &lt;1：失败</returns>
        public ReturnCode ChangeFrequencyUser(string condition, long UserID)
        {
            // Reassigns the user on all frequency rows that match condition. The condition is
            // limited to 3000 characters, and there is no @ErrMsg, so failures come back only
            // through rc.
            ParameterList pList = new ParameterList();
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 3000, condition);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Frequency_ChangeFrequencyUser", pList);
            return rc;
        }
        #endregion

        #endregion
        
        #region 批量巡更计划删除
        /// <summary>
        /// 批量巡更计划删除
        /// </summary>
        /// <param name="ids">批量巡更计划ID集合,逗号分割</param>
        /// <returns>ReturnCode 1：成功 &lt;1：失败</returns>
        public ReturnCode Delete(string ids)
        {
            // Reduces ids to parsed numbers joined by commas, so each IN list below receives
            // numeric ids only. An input with no valid numbers becomes "0".
            ids = CleanIds(ids);
            // The blocking branch returns this fresh ReturnCode with only Summary set. The delete
            // branch replaces it with the result of Execute.
            ReturnCode rc = new ReturnCode();
            // Picks the names of the requested schedules that already have rows in
            // Wygl_Equip_EquipInspectPlan. Those rows are what block the delete.
            string sqlStr = @"SELECT ScheduleName FROM Wygl_Equip_EquipSchedule a with(nolock)  WHERE a.ID in(" + ids + ") and exists (select 1 from  Wygl_Equip_EquipInspectPlan b with(nolock) where a.ID=b.ScheduleID)";
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);
            // One blocked schedule stops the whole batch. Schedules in the same ids that have no
            // inspection plans are not deleted either.
            if (dt.Rows.Count > 0)
            {
                string msg = "";
                foreach (DataRow dr in dt.Rows)
                {
                    // Builds a comma-separated list of names. For example, schedules 一月 and 二月
                    // give "一月,二月下存在巡检记录，无法删除！" once the trailing comma is trimmed.
                    msg += dr[0].ToString() + ",";
                }
                rc.Summary = msg.TrimEnd(',') + "下存在巡检记录，无法删除！";
                return rc;
            }
            else
            {
                //物业批量巡更计划
                 rc = DataSource.Execute(@"Delete from Wygl_Equip_FrequencyUser where FrequencyID IN (  select ID from Wygl_Equip_Frequency with(nolock) where ScheduleID in(" + ids + @"));
                                     Delete from Wygl_Equip_Frequency where ScheduleID in(" + ids + @"); 
                                     Delete from Wygl_Equip_EquipSchedule where id in(" + ids + ");"
                                    , null);
                // The batch above deletes FrequencyUser rows first, then Frequency, then the
                // schedules. FrequencyUser rows are found through Frequency.ScheduleID, so
                // deleting Frequency first would leave those rows unreachable by this query.
                return rc;
            }
        }
        #endregion

        /// <summary>
        /// Passes ids to the ForceDel procedure as they stand, up to 2000 characters. It skips
        /// CleanIds and the inspection plan check that Delete(string) runs; what else it removes is
        /// up to the procedure.
        /// </summary>
        public ReturnCode ForceDel(string ids)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_ForceDel", pList, dt);

            return rc;
        }

        /// <summary>
        /// 批量巡更计划删除
        /// </summary>
        /// <param name="id">批量巡更计划ID</param>
        /// <returns>ReturnCode 1：成功 &lt;1：失败</returns>
        public ReturnCode Delete(long id)
        {
            // Formats the single id as text and takes the same path as Delete(string), including
            // the inspection plan check.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获得实体类
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>实体类</returns>
        public EquipScheduleEntity GetEntity(long id)
        {
            // Get returns a page of at most one row. An id with no matching row makes Rows[0]
            // throw, so callers must pass an existing id.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>实体类List集合</returns>
        public List<EquipScheduleEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Fetches one page through the private GetByQuery, which also fills totalCount, then
            // maps each row with ConvertEntity in result order.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<EquipScheduleEntity> list = new List<EquipScheduleEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                EquipScheduleEntity model = ConvertEntity(dr);
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 按字段集合新增一条巡更计划记录
        /// </summary>
        /// <param name="ht">字段名与值的集合</param>
        /// <param name="id">新增记录ID</param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Builds the column list and the value list in the same pass. This keeps each value
            // aligned with its column, whatever order the Hashtable enumerates in.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            while (myEnumerator.MoveNext())
            {
                // Each key is passed through CStrToSqlStr, has its spaces removed and any "]"
                // doubled, then is wrapped in brackets. For example, "Schedule Name" becomes
                // "[ScheduleName],".
                strField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty-string value becomes SQL Null. Any other value is quoted as a string
                // literal and left to SQL Server to convert to the column type. A null value, as
                // opposed to an empty string, throws on ToString.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strValue.Append("Null,");
                }
            }
            // With an empty Hashtable there are no fields, so no statement is built and strSql
            // stays empty.
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Wygl_Equip_EquipSchedule ");
                strSql.AppendLine("(");
                // Substring drops the trailing comma left by the loop. For example, "[A],[B],"
                // becomes "[A],[B]". The value list is trimmed the same way on the next lines.
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity value created by this insert in the same
                // batch, so the new ID comes back as the first cell of the result.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable iDt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, iDt);
            // The new ID is read from the first row, so a result with no rows throws here instead
            // of setting id to 0.
            id = PublicFuction.CNullToInt64(iDt.Rows[0][0]);
            return rc;

        }

        /// <summary>
        /// 按字段集合更新一条巡更计划记录
        /// </summary>
        /// <param name="ht">字段名与值的集合</param>
        /// <param name="id">更新的记录ID</param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            // Builds "Update ... Set [k1]='v1',[k2]=Null where ID=n". For example,
            // {ScheduleName:"A", Remark:" "} with id 5 gives [ScheduleName]='A',[Remark]=Null
            // where ID=5, with the pairs in Hashtable order.
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSql.AppendLine("Update Wygl_Equip_EquipSchedule Set");

            // i marks the first pair. A comma goes before every pair except the first, so the list
            // has no trailing comma to strip.
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                // Unlike Insert, keys here are not passed through CStrToSqlStr and keep their
                // spaces. Only "]" is doubled before the key is bracketed.
                strSql.Append("[" + myEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed before the empty test, so whitespace-only values also
                // become Null. Single quotes in other values are doubled inside the literal.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            string addStr = string.Empty;
            if (strSql.Length > 0)
            {
                // id is a long, so the WHERE clause holds only digits and limits the update to the
                // one row with that ID.
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            return rc;
        }

        #region 私有方法

        #region 整理ID集合
        /// <summary>
        /// 整理逗号分割的ID集合,只保留数字ID
        /// </summary>
        /// <param name="ids">数据ID集合,逗号分割</param>
        /// <returns></returns>
        private static string CleanIds(string ids)
        {
            // Splits on commas, trims each piece and keeps those that long.TryParse accepts,
            // rewritten in canonical form. For example, " 3, x,007,,-2" gives "3,7,-2". If nothing
            // parses, the result is "0", so an IN list is never empty.
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string s in ids.Split(','))
                {
                    long v;
                    if (long.TryParse(s.Trim(), out v))
                    {
                        list.Add(v.ToString());
                    }
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }
        #endregion

        #region 根据编号获得数据行
        /// <summary>
        /// 根据编号获得数据行
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Asks for page index 0 with page size 1. The condition is appended as " and A.ID=..."
            // because the procedure expects condition fragments that begin with "and" and use the
            // table alias A.
            DataTable dt = GetByQuery(1, 0, " and A.ID=" + id, "");
            return dt;
        }
        #endregion

        #region Model转换;
        /// <summary>
        /// Model转换
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>实体类</returns>
        private EquipScheduleEntity ConvertEntity(DataRow dr)
        {
            // HouseName is the only column checked for presence. A result without any of the other
            // named columns makes the DataRow indexer throw.
            EquipScheduleEntity entity = new EquipScheduleEntity();
            if (dr.Table.Columns.Contains("HouseName"))
            {
                entity.HouseName = dr["HouseName"].ToString();
            }
            // A DBNull value gives "" from ToString, so null columns skip the Parse and keep the
            // entity's defaults: 0, DateTime.MinValue or null.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            entity.ScheduleName = dr["ScheduleName"].ToString();
            if (dr["ScheduleYear"].ToString() != "")
            {
                entity.ScheduleYear = int.Parse(dr["ScheduleYear"].ToString());
            }
            if (dr["ScheduleDate"].ToString() != "")
            {
                // Dates and decimals are turned into text and parsed back with the current culture
                // both ways. A value only makes the round trip when both steps use the same
                // culture.
                entity.ScheduleDate = DateTime.Parse(dr["ScheduleDate"].ToString());
            }
            if (dr["ScheduleUserID"].ToString() != "")
            {
                entity.ScheduleUserID = long.Parse(dr["ScheduleUserID"].ToString());
            }
            entity.ScheduleUserName = dr["ScheduleUserName"].ToString();
            if (dr["HouseID"].ToString() != "")
            {
                entity.HouseID = long.Parse(dr["HouseID"].ToString());
            }
            if (dr["FinishRate"].ToString() != "")
            {
                entity.FinishRate = decimal.Parse(dr["FinishRate"].ToString());
            }
            if (dr["IsAudit"].ToString() != "")
            {
                entity.IsAudit = byte.Parse(dr["IsAudit"].ToString());
            }
            if (dr["AuditUserID"].ToString() != "")
            {
                entity.AuditUserID = long.Parse(dr["AuditUserID"].ToString());
            }
            entity.AuditUserName = dr["AuditUserName"].ToString();
            if (dr["AuditDate"].ToString() != "")
            {
                entity.AuditDate = DateTime.Parse(dr["AuditDate"].ToString());
            }
            entity.Remark = dr["Remark"].ToString();
            if (dr["CreateUserID"].ToString() != "")
            {
                entity.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
            }
            entity.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                entity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }
            if (dr["CycleEnd"].ToString() != "")
            {
                entity.CycleEnd = DateTime.Parse(dr["CycleEnd"].ToString());
            }
            if (dr["CycleBegin"].ToString() != "")
            {
                entity.CycleBegin = DateTime.Parse(dr["CycleBegin"].ToString());
            }
            if (dr["IsGenerate"].ToString() != "")
            {
                entity.IsGenerate = byte.Parse(dr["IsGenerate"].ToString());
            }
            return entity;
        }
        #endregion

        #region 查询列表
        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The procedure returns the page rows first and the total count second. Tables[1] is
            // read without checking rc, so the procedure must return both result sets.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // The condition is capped at 1000 characters here. Longer conditions are limited by
            // the parameter size, not checked in this code.
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dst = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GetByQuery", pList, dst);
            totalCount = PublicFuction.CNullToInt(dst.Tables[1].Rows[0][0]);
            return dst.Tables[0];
        }

        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Serves callers that need only the rows. The count is filled in and then thrown away.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        #endregion

        #region 根据查询条件获得记录数
        /// <summary>
        /// 根据查询条件获得记录数
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            // Counts the rows matching condition with a separate procedure. Its single value is
            // read from the first cell of the first result table.
            ParameterList pList = new ParameterList();
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet dst = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipSchedule_GetByQueryCount", pList, dst);
            return PublicFuction.CNullToInt(dst.Tables[0].Rows[0][0]);
        }
        #endregion
        #endregion
    }
    #endregion
}
