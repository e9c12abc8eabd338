/*
 * Carries one customer change-history record as returned by CustomerChangeDetail.QueryByCondition,
 * which builds a list of these from the queried DataTable. The selected columns are CustomerID,
 * ChangeDetail, OpDate, UserID, BusinessID, InitialValue and OpUserName.
 */
using System;
using BelleRia.Base;

namespace WyglClass.Tenement
{
    public class CustomerChangeDetailEntity : NSEntityBase
    {
        private long _customerID;
        public long CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }

        /// <summary>
        /// The query in CustomerChangeDetail selects no column named Business; only BusinessID is
        /// selected.
        /// </summary>
        private string _business;
        public string Business
        {
            get { return _business; }
            set { _business = value; }
        }

        private string _changeDetail;
        public string ChangeDetail
        {
            get { return _changeDetail; }
            set { _changeDetail = value; }
        }

        private DateTime _opDate;
        public DateTime OpDate
        {
            get { return _opDate; }
            set { _opDate = value; }
        }

        private long _userID;
        public long UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        /// <summary>
        /// Filled from the UserName of the joined System_Users row, aliased OpUserName in the
        /// query.
        /// </summary>
        private string _opUserName;
        public string OpUserName
        {
            get { return _opUserName; }
            set { _opUserName = value; }
        }

        private long _businessID;
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        private string _initialValue;

        public string InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }
    }
}
