/*
 * Carries one fitment record's values as a plain data holder. Each private field is exposed
 * through a property whose get and set copy the value straight through, with no checks or
 * conversion.
 */
namespace WyglClass.Tenement
{
    /// <summary>
    /// A new instance has null strings and zero numbers until its properties are set.
    /// </summary>
    public class EntityFitmentInfo
    {
        private string mFitmentName;
        /// <summary>
        /// CustomerID, MainDataCode and UserID are long, while DbID is an int and FitmentID is a
        /// string.
        /// </summary>
        private long mCustomerID;
        private long mMainDataCode;
        private string mFitmentID;
        /// <summary>
        /// Apply, audit, begin, end and check dates are all strings with no parsing, so whatever
        /// format the caller sets is kept as is and nothing here checks that a date is valid or
        /// that begin comes before end.
        /// </summary>
        private string mApplyDate;
        private string mAuditDate;
        private string mBeginDate;
        private string mEndDate;
        /// <summary>
        /// ProcessState and RoomStatus take any int; this class defines no allowed values for them.
        /// </summary>
        private int mProcessState;
        private int mRoomStatus;
        private string mCheckDate;
        private int mDbID;
        private string mRemark;
        private string mCancelRemark;
        private string mSuggestR;
        /// <summary>
        /// UserID is only set by the caller; this class does not fill it from SystemUsers.
        /// </summary>
        private long mUserID;
        public string FitmentName
        {
            get { return mFitmentName; }
            set { mFitmentName = value; }
        }
        public long CustomerID
        {
            get { return mCustomerID; }
            set { mCustomerID = value; }
        }
        public long MainDataCode
        {
            get { return mMainDataCode; }
            set { mMainDataCode = value; }
        }
        public string FitmentID
        {
            get { return mFitmentID; }
            set { mFitmentID = value; }
        }
        public string ApplyDate
        {
            get { return mApplyDate; }
            set { mApplyDate = value; }
        }
        public string AuditDate
        {
            get { return mAuditDate; }
            set { mAuditDate = value; }
        }
        public string BeginDate
        {
            get { return mBeginDate; }
            set { mBeginDate = value; }
        }
        public string EndDate
        {
            get { return mEndDate; }
            set { mEndDate = value; }
        }
        public int ProcessState
        {
            get { return mProcessState; }
            set { mProcessState = value; }
        }
        public int RoomStatus
        {
            get { return mRoomStatus; }
            set { mRoomStatus = value; }
        }
        public string CheckDate
        {
            get { return mCheckDate; }
            set { mCheckDate = value; }
        }
        public int DbID
        {
            get { return mDbID; }
            set { mDbID = value; }
        }
        public string Remark
        {
            get { return mRemark; }
            set { mRemark = value; }
        }
        public string CancelRemark
        {
            get { return mCancelRemark; }
            set { mCancelRemark = value; }
        }


        public string SuggestR
        {
            get { return mSuggestR; }
            set { mSuggestR = value; }
        }
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
    }
}
