/*
 * Holds one record's values as get/set properties over private fields: precinct ID and name, a
 * data name, a check date, and creator and updater IDs, names and times. The empty constructor
 * leaves fields to be set one by one; the full constructor sets all eleven at once.
 */
using System;

namespace WyglClass.UnderTake
{
    public class UnderTakeItemManageDataEntity
    {
        /// <summary>
        /// Leaves every member at its default, so the three dates read as DateTime.MinValue and the
        /// names as null until set.
        /// </summary>
        public UnderTakeItemManageDataEntity() { }

        /// <summary>
        /// Assigns the arguments in order to the eleven fields without checking any value, so nulls
        /// and DateTime.MinValue are stored as given.
        /// </summary>
        public UnderTakeItemManageDataEntity(Int64 iD, Int64 precinctID, string precinctName, string dataName, DateTime checkDate, Int64 createUserID, string createUserName, DateTime createDate, Int64 updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _PrecinctID = precinctID;
            _PrecinctName = precinctName;
            _DataName = dataName;
            _CheckDate = checkDate;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
        }

        private Int64 _ID;
        public Int64 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private Int64 _PrecinctID;
        public Int64 PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private string _PrecinctName;
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }

        private string _DataName;
        public string DataName
        {
            get { return _DataName; }
            set { _DataName = value; }
        }

        /// <summary>
        /// DateTime is not nullable here, so an unset check date cannot be told apart from
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _CheckDate;
        public DateTime CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }

        private Int64 _CreateUserID;
        public Int64 CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        private Int64 _UpdateUserID;
        public Int64 UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

    }
}
