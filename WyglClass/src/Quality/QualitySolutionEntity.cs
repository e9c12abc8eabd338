/*
 * Holds one quality solution record: its id, its name, and who created and last updated it and
 * when. The empty constructor leaves the ids at 0, the strings null and the DateTime values at
 * DateTime.MinValue. The full constructor copies each argument into its backing field in
 * declaration order. Each property reads and writes its field directly, with no validation.
 */
using System;

namespace WyglClass.Quality
{
    public class QualitySolutionEntity
    {

        private long _ID;
        private string _SolutionName;
        private long _CreateUserID;
        private string _CreateUserName;
        private System.DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private System.DateTime _UpdateDate;

        public QualitySolutionEntity()
        {
        }

        /// <summary>
        /// Arguments are assigned exactly as given. Nothing is trimmed, checked or defaulted, so
        /// null names or a minimum DateTime pass straight through to the properties.
        /// </summary>
        public QualitySolutionEntity(long iD, string solutionName, long createUserID, string createUserName, System.DateTime createDate, long updateUserID, string updateUserName, System.DateTime updateDate)
        {
            this._ID = iD;
            this._SolutionName = solutionName;
            this._CreateUserID = createUserID;
            this._CreateUserName = createUserName;
            this._CreateDate = createDate;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateDate = updateDate;
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string SolutionName
        {
            get { return _SolutionName; }
            set { _SolutionName = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        public System.DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        public System.DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

    }
}
