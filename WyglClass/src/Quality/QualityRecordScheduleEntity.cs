/*
 * Holds one audit schedule as plain properties with no logic: each public property reads and
 * writes one private field. The full constructor fills 21 fields in one call, while StandardName
 * and CheckLayerName are set only through their properties and are null until then. The
 * parameterless constructor leaves every field at its default: 0 for numbers, null for strings and
 * DateTime.MinValue for dates.
 */
using System;

namespace WyglClass.Quality
{
    /// <summary>
    /// 体系稽查安排
    /// </summary>
    public class QualityRecordScheduleEntity
    {

        /// <summary>
        /// 构造稽查安排实体
        /// </summary>
        public QualityRecordScheduleEntity()
        {

        }

        /// <summary>
        /// 构造稽查安排实体
        /// </summary>
        public QualityRecordScheduleEntity(
            Int64 iD,
            Int64 standardID,
            String ScheduleName,
            DateTime startDate,
            DateTime endDate,
            DateTime ScheduleYear,
            DateTime ScheduleDate,
            Int64 ScheduleUserID,
            String ScheduleUserName,
            String remark,
            Byte isCreate,
            Int64 createUserID,
            String createUserName,
            DateTime createDate,
            Int64 updateUserID,
            String updateUserName,
            DateTime updateDate,
            Byte checkLayer,
            long departmentID,
            string departmentName,
            string schduleRule
            )
        {
            // Copies each argument straight into its field; nothing is checked or converted, so
            // values are stored exactly as given.
            this._ID = iD;
            this._StandardID = standardID;
            this._ScheduleName = ScheduleName;
            this._StartDate = startDate;
            this._EndDate = endDate;
            this._ScheduleYear = ScheduleYear;
            this._ScheduleDate = ScheduleDate;
            this._ScheduleUserID = ScheduleUserID;
            this._ScheduleUserName = ScheduleUserName;
            this._Remark = remark;
            this._IsCreate = isCreate;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
            this._CheckLayer = checkLayer;
            this._DepartmentID = departmentID;
            this._DepartmentName = departmentName;
            this._SchduleRule = schduleRule;
        }

        /// <summary>
        /// StandardName is not in either constructor, so it stays null until assigned. Nothing here
        /// keeps it in step with StandardID.
        /// </summary>
        string _StandardName;
        public string StandardName
        {
            get { return this._StandardName; }
            set { this._StandardName = value; }
        }

        #region 变量
        /// <summary>
        /// Backing fields for the properties below. Each one is written only by the full
        /// constructor and by its own property's setter.
        /// </summary>
        private Int64 _ID;
        private Int64 _StandardID;
        private String _ScheduleName;
        private DateTime _StartDate;
        private DateTime _EndDate;
        private DateTime _ScheduleYear;
        private DateTime _ScheduleDate;
        private Int64 _ScheduleUserID;
        private String _ScheduleUserName;
        private String _Remark;
        private Byte _IsCreate;
        private Int64 _CreateUserID;
        private String _CreateUserName;
        private DateTime _CreateDate;
        private Int64 _UpdateUserID;
        private String _UpdateUserName;
        private DateTime _UpdateDate;
        private Byte _CheckLayer;

        private Int64 _DepartmentID;
        private String _DepartmentName;

        private String _SchduleRule;
        #endregion


        #region 属性
        /// <summary>
        /// ID
        /// </summary>
        public Int64 ID
        {
            // ID has a public setter, so it can change after construction. An object made with the
            // parameterless constructor has ID 0.
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        /// <summary>
        /// 体系标准ID
        /// </summary>
        public Int64 StandardID
        {
            get
            {
                return this._StandardID;
            }
            set
            {
                this._StandardID = value;
            }
        }
        /// <summary>
        /// 稽查标准名称
        /// </summary>
        public String ScheduleName
        {
            get
            {
                return this._ScheduleName;
            }
            set
            {
                this._ScheduleName = value;
            }
        }
        /// <summary>
        /// CheckLayerName is stored apart from CheckLayer and is never derived from it here, so
        /// changing CheckLayer leaves this text as it was.
        /// </summary>
        private String _CheckLayerName;
        public String CheckLayerName
        {
            get { return this._CheckLayerName; }
            set { this._CheckLayerName = value; }
        }
        /// <summary>
        /// 计划开始日期
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                // StartDate and EndDate are independent fields; nothing here requires StartDate to
                // be on or before EndDate.
                return this._StartDate;
            }
            set
            {
                this._StartDate = value;
            }
        }
        /// <summary>
        /// 计划结束日期
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return this._EndDate;
            }
            set
            {
                this._EndDate = value;
            }
        }
        /// <summary>
        /// 稽查年份
        /// </summary>
        public DateTime ScheduleYear
        {
            get
            {
                // ScheduleYear is a full DateTime, so it carries a month, day and time as well as
                // the year; read .Year when only the year matters.
                return this._ScheduleYear;
            }
            set
            {
                this._ScheduleYear = value;
            }
        }
        /// <summary>
        /// 稽查日期如 5月份为2012-5
        /// </summary>
        public DateTime ScheduleDate
        {
            get
            {
                return this._ScheduleDate;
            }
            set
            {
                this._ScheduleDate = value;
            }
        }
        /// <summary>
        /// 稽查负责人ID
        /// </summary>
        public Int64 ScheduleUserID
        {
            get
            {
                // ScheduleUserID and ScheduleUserName are separate fields, and setting one does
                // not change the other.
                return this._ScheduleUserID;
            }
            set
            {
                this._ScheduleUserID = value;
            }
        }
        /// <summary>
        /// 稽查负责人
        /// </summary>
        public String ScheduleUserName
        {
            get
            {
                return this._ScheduleUserName;
            }
            set
            {
                this._ScheduleUserName = value;
            }
        }
        /// <summary>
        /// 备注说明
        /// </summary>
        public String Remark
        {
            get
            {
                return this._Remark;
            }
            set
            {
                this._Remark = value;
            }
        }

        /// <summary>
        /// 是否已生成
        /// </summary>
        public Byte IsCreate
        {
            get
            {
                // IsCreate is a Byte rather than a bool, so any value from 0 to 255 can be stored.
                return this._IsCreate;
            }
            set
            {
                this._IsCreate = value;
            }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public Int64 CreateUserID
        {
            get
            {
                return this._CreateUserID;
            }
            set
            {
                this._CreateUserID = value;
            }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public String CreateUserName
        {
            get
            {
                return this._CreateUserName;
            }
            set
            {
                this._CreateUserName = value;
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                // CreateDate and UpdateDate are DateTime.MinValue until they are set, since a
                // DateTime can't be null.
                return this._CreateDate;
            }
            set
            {
                this._CreateDate = value;
            }
        }
        /// <summary>
        /// 修改人ID
        /// </summary>
        public Int64 UpdateUserID
        {
            get
            {
                return this._UpdateUserID;
            }
            set
            {
                this._UpdateUserID = value;
            }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        public String UpdateUserName
        {
            get
            {
                return this._UpdateUserName;
            }
            set
            {
                this._UpdateUserName = value;
            }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            get
            {
                return this._UpdateDate;
            }
            set
            {
                this._UpdateDate = value;
            }
        }

        /// <summary>
        /// 稽查级别  0=公关人员   1=稽查组长  2=稽查员
        /// </summary>
        public Byte CheckLayer
        {
            get
            {
                // CheckLayer is a Byte, so values outside the listed codes are stored without any
                // check.
                return this._CheckLayer;
            }
            set
            {
                this._CheckLayer = value;
            }
        }

        /// <summary>
        /// 稽查部门ID
        /// </summary>
        public Int64 DepartmentID
        {
            get
            {
                // The constructor takes this value as long, which is the same type as Int64.
                return this._DepartmentID;
            }
            set
            {
                this._DepartmentID = value;
            }
        }
        /// <summary>
        /// 稽查部门
        /// </summary>
        public String DepartmentName
        {
            get
            {
                return this._DepartmentName;
            }
            set
            {
                this._DepartmentName = value;
            }
        }

        /// <summary>
        /// 生成规则 ;1=年度;2=季度;3=月度;5=指定日期
        /// </summary>
        public String SchduleRule
        {
            get
            {
                // SchduleRule is a String, so its codes are stored as text such as "1" and must be
                // compared as strings. Codes not in the list are accepted as well.
                return this._SchduleRule;
            }
            set
            {
                this._SchduleRule = value;
            }
        }
        #endregion

    }
}
