/*
 * Holds one quality record's data about a customer organisation: its precinct, parent department,
 * external ID, name and abbreviation, assigned manager, contact, service type, area and period,
 * attachment ID, and creation and update audit fields. It is a plain set of get/set properties
 * over private fields with no logic or validation. Consistency between pairs such as ServeType and
 * ServeTypeName, or the begin and end dates, is left to callers.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace WyglClass.Quality
{
    public class QualityRecordForeignEntity
    {
        private long _ID;
        private long _PrecinctID;
        private string _PrecinctName;
        private string _FatherDepartmentID;
        private string _FatherDepartmentName;
        private string _ForeignDepartmentID;
        private string _ForeignDepartmentName;
        private string _ForeignAncestorName;
        private string _Abbreviation;
        private long _ManagerID;
        private string _ManagerName;
        private string _ForeignLinkMan;
        private string _ForeignLinkPhone;
        private int _ServeType;
        private string _ServeTypeName;
        private string _ServeArea;
        private string _ServeSpace;
        private DateTime? _BeginServeDate;
        private DateTime? _EndServeDate;
        private long _FileID;
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;

        /// <summary>
        /// Leaves every field at its default: 0 for the long and int members, null for strings and
        /// the nullable dates, DateTime.MinValue for CreateDate and UpdateDate; this is the
        /// constructor ConvertHelper&lt;T&gt;'s new() constraint calls.
        /// </summary>
        public QualityRecordForeignEntity()
        {
        }

        /// <summary>
        /// ID and the other long IDs are value types, so a missing value reads as 0, not null.
        /// </summary>
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID
        {
            set { _PrecinctID = value; }
            get { return _PrecinctID; }
        }

        /// <summary>
        /// 管理处名称
        /// </summary>
        public string PrecinctName
        {
            set { _PrecinctName = value; }
            get { return _PrecinctName; }
        }
        /// <summary>
        /// 客户上级机构ID
        /// </summary>
        public string FatherDepartmentID
        {
            set { _FatherDepartmentID = value; }
            get { return _FatherDepartmentID; }
        }
        /// <summary>
        /// 客户上级机构名称
        /// </summary>
        public string FatherDepartmentName
        {
            set { _FatherDepartmentName = value; }
            get { return _FatherDepartmentName; }
        }
        /// <summary>
        /// OCS客户ID
        /// </summary>
        public string ForeignDepartmentID
        {
            set { _ForeignDepartmentID = value; }
            get { return _ForeignDepartmentID; }
        }
        /// <summary>
        /// OCS客户名称
        /// </summary>
        public string ForeignDepartmentName
        {
            set { _ForeignDepartmentName = value; }
            get { return _ForeignDepartmentName; }
        }
        /// <summary>
        /// OCS祖先名称
        /// </summary>
        public string ForeignAncestorName
        {
            set { _ForeignAncestorName = value; }
            get { return _ForeignAncestorName; }
        }
        /// <summary>
        /// OCS客户简称
        /// </summary>
        public string Abbreviation
        {
            set { _Abbreviation = value; }
            get { return _Abbreviation; }
        }
        /// <summary>
        /// 客服用户ID
        /// </summary>
        public long ManagerID
        {
            set { _ManagerID = value; }
            get { return _ManagerID; }
        }

        /// <summary>
        /// 客服用户名称
        /// </summary>
        public string ManagerName
        {
            set { _ManagerName = value; }
            get { return _ManagerName; }
        }
        /// <summary>
        /// OCS客户联系人
        /// </summary>
        public string ForeignLinkMan
        {
            set { _ForeignLinkMan = value; }
            get { return _ForeignLinkMan; }
        }
        /// <summary>
        /// OCS客户联系电话
        /// </summary>
        public string ForeignLinkPhone
        {
            set { _ForeignLinkPhone = value; }
            get { return _ForeignLinkPhone; }
        }
        /// <summary>
        /// 服务类型 0外勤服务 1线下服务 2线上服务
        /// </summary>
        public int ServeType
        {
            // No range check limits ServeType to the listed codes, and ServeTypeName is stored
            // separately rather than derived from it.
            set { _ServeType = value; }
            get { return _ServeType; }
        }

        /// <summary>
        /// 服务类型名 0外勤服务 1线下服务 2线上服务
        /// </summary>
        public string ServeTypeName
        {
            set { _ServeTypeName = value; }
            get { return _ServeTypeName; }
        }
        /// <summary>
        /// 服务区域|
        /// </summary>
        public string ServeArea
        {
            // ServeArea and ServeSpace are single strings; nothing here splits or joins them, so
            // any separator inside them is the caller's concern.
            set { _ServeArea = value; }
            get { return _ServeArea; }
        }
        /// <summary>
        /// 服务空间，|
        /// </summary>
        public string ServeSpace
        {
            set { _ServeSpace = value; }
            get { return _ServeSpace; }
        }
        /// <summary>
        /// BeginServeDate and EndServeDate are nullable, unlike CreateDate and UpdateDate, and no
        /// check keeps begin before end. In ConvertHelper&lt;T&gt;.FillModel(DataRow) their type
        /// matches no switch case, so a DateTime cell is assigned as is. In FillDataTable their
        /// columns are typed DateTime, and a null date becomes DBNull.
        /// </summary>
        public DateTime? BeginServeDate
        {
            set { _BeginServeDate = value; }
            get { return _BeginServeDate; }
        }
        public DateTime? EndServeDate
        {
            set { _EndServeDate = value; }
            get { return _EndServeDate; }
        }
        /// <summary>
        /// 附件汇总ID
        /// </summary>
        public long FileID
        {
            // A FileID of 0 is what an unset value reads as; nothing here tells it apart from a
            // stored ID.
            set { _FileID = value; }
            get { return _FileID; }
        }
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        /// <summary>
        /// CreateDate and UpdateDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue, and a DBNull cell mapped by ConvertHelper leaves it there.
        /// </summary>
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }
    }
}
