/*
 * Holds one settings record for a study class: the class ID, paired ID and name strings for
 * departments, businesses, roles and users, a user status string, two nullable dates, an on/off
 * flag and create/update stamps. Each property is a plain get/set over its own private field with
 * no checks or conversion, so a value comes back exactly as it was set.
 */
using System;
using BelleRia.Ado;
using BelleRia;
using BelleRia.Base;

namespace TrainingManagerLib
{
    public class StudyClassAutoEntity : BelleRia.Base.NSEntityBase
    {
        private Int64 _StudyClassID;

        public Int64 StudyClassID
        {
            set { _StudyClassID = value; }
            get { return _StudyClassID; }
        }
        /// <summary>
        /// The IDs and their names sit in two separate strings, and nothing here keeps
        /// DepartmentIDs and DepartmentNames in step; the same holds for the business, role and
        /// user pairs below.
        /// </summary>
        private String _DepartmentIDs;

        public String DepartmentIDs
        {
            set { _DepartmentIDs = value; }
            get { return _DepartmentIDs; }
        }
        private String _DepartmentNames;

        public String DepartmentNames
        {
            set { _DepartmentNames = value; }
            get { return _DepartmentNames; }
        }
        private String _BusinessIDs;

        public String BusinessIDs
        {
            set { _BusinessIDs = value; }
            get { return _BusinessIDs; }
        }
        private String _BusinessNames;

        public String BusinessNames
        {
            set { _BusinessNames = value; }
            get { return _BusinessNames; }
        }
        private String _RoleIDs;

        public String RoleIDs
        {
            set { _RoleIDs = value; }
            get { return _RoleIDs; }
        }
        private String _RoleNames;

        public String RoleNames
        {
            set { _RoleNames = value; }
            get { return _RoleNames; }
        }
        private String _UserIDs;

        public String UserIDs
        {
            set { _UserIDs = value; }
            get { return _UserIDs; }
        }
        private String _UserNames;

        public String UserNames
        {
            set { _UserNames = value; }
            get { return _UserNames; }
        }
        private String _UserStatus;

        public String UserStatus
        {
            set { _UserStatus = value; }
            get { return _UserStatus; }
        }
        /// <summary>
        /// Nullable, so an unset date stays null rather than becoming DateTime.MinValue; WorkDate
        /// below behaves the same way.
        /// </summary>
        private DateTime? _BeginWorkDate;

        public DateTime? BeginWorkDate
        {
            set { _BeginWorkDate = value; }
            get { return _BeginWorkDate; }
        }
        private DateTime? _WorkDate;

        public DateTime? WorkDate
        {
            set { _WorkDate = value; }
            get { return _WorkDate; }
        }
        /// <summary>
        /// A non-nullable bool, so a new entity reads false until it is set.
        /// </summary>
        private Boolean _Status;

        public Boolean Status
        {
            set { _Status = value; }
            get { return _Status; }
        }
        private DateTime _CreateUserID;

        public DateTime CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        private Int64 _CreateTime;

        public Int64 CreateTime
        {
            set { _CreateTime = value; }
            get { return _CreateTime; }
        }
        private DateTime _UpdateUserID;

        public DateTime UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        private Int64 _UpdateTime;

        public Int64 UpdateTime
        {
            set { _UpdateTime = value; }
            get { return _UpdateTime; }
        }
    }
}
