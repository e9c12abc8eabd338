/*
 * Carries the state of one work order as it moves through a flow. It holds the flow and progress
 * identifiers, the current step, the dispatching and finishing times, and the user, department and
 * post on both the ordering and the dispatching side. All members are plain get and set pairs on
 * NSEntityBase except CreateUserID, which is an auto-property. No value is checked or derived
 * here, so any rule between step fields or times lives in the code that fills the entity.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class OrderEntity : NSEntityBase
    {
        /// <summary>
        /// The public name is BusinessID, but its backing field is _RecordID, so a search for
        /// either name finds only one half of the pair.
        /// </summary>
        private long _RecordID;

        public long BusinessID
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }

        private int _FlowID;

        public int FlowID
        {
            get { return _FlowID; }
            set { _FlowID = value; }
        }

        private long _ProgressID;

        public long ProgressID
        {
            get { return _ProgressID; }
            set { _ProgressID = value; }
        }

        /// <summary>
        /// CurrentStep, StepID and SubProgressID are independent ints. Nothing here keeps
        /// CurrentStep matched to StepID. SubProgressID is an int while ProgressID is a long.
        /// </summary>
        private int _CurrentStep;

        public int CurrentStep
        {
            get { return _CurrentStep; }
            set { _CurrentStep = value; }
        }

        private int _StepID;

        public int StepID
        {
            get { return _StepID; }
            set { _StepID = value; }
        }

        private int _SubProgressID;

        public int SubProgressID
        {
            get { return _SubProgressID; }
            set { _SubProgressID = value; }
        }

        private string _ServiceNo;

        public string ServiceNo
        {
            get { return _ServiceNo; }
            set { _ServiceNo = value; }
        }

        private int _DispatchingType;

        public int DispatchingType
        {
            get { return _DispatchingType; }
            set { _DispatchingType = value; }
        }

        /// <summary>
        /// DispatchingTime and FinishiTime are non-nullable DateTime values. An order whose finish
        /// time is never set therefore reads FinishiTime as DateTime.MinValue, not null.
        /// </summary>
        private DateTime _DispatchingTime;

        public DateTime DispatchingTime
        {
            get { return _DispatchingTime; }
            set { _DispatchingTime = value; }
        }

        private DateTime _FinishiTime;

        public DateTime FinishiTime
        {
            get { return _FinishiTime; }
            set { _FinishiTime = value; }
        }

        /// <summary>
        /// OrderUserID is a string, while DispatchingUserID and the department and post IDs are
        /// long. Comparing the ordering user with the dispatching user needs a conversion.
        /// </summary>
        private string _OrderUserID;

        public string OrderUserID
        {
            get { return _OrderUserID; }
            set { _OrderUserID = value; }
        }

        private string _OrderUserName;

        public string OrderUserName
        {
            get { return _OrderUserName; }
            set { _OrderUserName = value; }
        }

        private long _OrderDepartment;

        public long OrderDepartment
        {
            get { return _OrderDepartment; }
            set { _OrderDepartment = value; }
        }

        private string _OrderDepartmentName;

        public string OrderDepartmentName
        {
            get { return _OrderDepartmentName; }
            set { _OrderDepartmentName = value; }
        }

        private long _OrderPostID;

        public long OrderPostID
        {
            get { return _OrderPostID; }
            set { _OrderPostID = value; }
        }

        private string _OrderPostName;

        public string OrderPostName
        {
            get { return _OrderPostName; }
            set { _OrderPostName = value; }
        }

        private long _DispatchingUserID;

        public long DispatchingUserID
        {
            get { return _DispatchingUserID; }
            set { _DispatchingUserID = value; }
        }

        private long _DispatchingDepartment;

        public long DispatchingDepartment
        {
            get { return _DispatchingDepartment; }
            set { _DispatchingDepartment = value; }
        }
        private long _DispatchingPostID;

        public long DispatchingPostID
        {
            get { return _DispatchingPostID; }
            set { _DispatchingPostID = value; }
        }

        /// <summary>
        /// PrintCount is a plain settable int that nothing here increments, so each print must be
        /// counted by the caller.
        /// </summary>
        private int _PrintCount;

        public int PrintCount
        {
            get { return _PrintCount; }
            set { _PrintCount = value; }
        }

        private long _MessageID;

        public long MessageID
        {
            get { return _MessageID; }
            set { _MessageID = value; }
        }

        /// <summary>
        /// 派工单创建人
        /// </summary>
        public long CreateUserID { get; set; }
    }
}
