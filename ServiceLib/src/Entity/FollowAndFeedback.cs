/*
 * Carries one follow-up record together with the matching customer feedback, as plain properties
 * over private fields. The first group of keys places the record in a business, progress step,
 * flow and sub-progress. The follow-up group records how, by whom and when it was handled, and the
 * FB-prefixed group records the feedback contact and reply. FileID and FollowPhotoList attach
 * files and photos. No property computes, checks or links values, so whoever fills the object must
 * keep the groups consistent.
 */
using System;
using BelleRia.Base;
using ServiceLib.Entity;
using System.Collections.Generic;
namespace ServiceLib.Entity
{
    public class FollowAndFeedback : NSEntityBase
    {
        private long _businessID;
        /// <summary>
        /// 外键=ServiceBusiness.ID
        /// </summary>
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        private long _progressID;
        /// <summary>
        /// 外键=BusinessProgress.ID
        /// </summary>
        public long ProgressID
        {
            get { return _progressID; }
            set { _progressID = value; }
        }

        private int _currentStep;
        /// <summary>
        /// 服务步骤
        /// </summary>
        public int CurrentStep
        {
            get { return _currentStep; }
            set { _currentStep = value; }
        }

        private int _flowID;
        /// <summary>
        /// 业务流程ID
        /// </summary>
        public int FlowID
        {
            get { return _flowID; }
            set { _flowID = value; }
        }

        /// <summary>
        /// Typed int while BusinessID and ProgressID are long, so a sub-progress key above
        /// Int32.MaxValue cannot be stored here.
        /// </summary>
        private int _subProgressID;
        /// <summary>
        /// 供业务服务专用 外键=BusinessSubProgress.ID
        /// </summary>
        public int SubProgressID
        {
            get { return _subProgressID; }
            set { _subProgressID = value; }
        }

        /// <summary>
        /// Held as a bare int code, with no enumeration or range check on the values stored.
        /// </summary>
        private int _followType;
        /// <summary>
        /// 跟进方式
        /// </summary>
        public int FollowType
        {
            get { return _followType; }
            set { _followType = value; }
        }

        private string _treatmentLink;
        /// <summary>
        /// 该跟进环节处理方式
        /// </summary>
        public string TreatmentLink
        {
            get { return _treatmentLink; }
            set { _treatmentLink = value; }
        }

        private string _processInfo;
        /// <summary>
        /// 处理情况
        /// </summary>
        public string ProcessInfo
        {
            get { return _processInfo; }
            set { _processInfo = value; }
        }

        /// <summary>
        /// An int code rather than text; 0 is the default, so an unset reason cannot be told apart
        /// from a reason coded 0.
        /// </summary>
        private int _unFinishiReason;
        /// <summary>
        /// 未完成原因
        /// </summary>
        public int UnFinishiReason
        {
            get { return _unFinishiReason; }
            set { _unFinishiReason = value; }
        }

        /// <summary>
        /// DateTime is a value type, so an unfinished follow-up reads DateTime.MinValue instead of
        /// null.
        /// </summary>
        private DateTime _finishiTime;
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishiTime
        {
            get { return _finishiTime; }
            set { _finishiTime = value; }
        }


        private string _linkCustomerID;
        /// <summary>
        /// 联系人编码
        /// </summary>
        public string LinkCustomerID
        {
            get { return _linkCustomerID; }
            set { _linkCustomerID = value; }
        }

        private string _linkCustomerName;
        /// <summary>
        /// 联系人
        /// </summary>
        public string LinkCustomerName
        {
            get { return _linkCustomerName; }
            set { _linkCustomerName = value; }
        }

        private string _linkPhone;
        /// <summary>
        /// 联系方式
        /// </summary>
        public string LinkPhone
        {
            get { return _linkPhone; }
            set { _linkPhone = value; }
        }

        /// <summary>
        /// Stored as a long ID next to FollowUserName; the two are independent and can disagree if
        /// only one is updated.
        /// </summary>
        private long _followUserID;
        /// <summary>
        /// 跟进人
        /// </summary>
        public long FollowUserID
        {
            get { return _followUserID; }
            set { _followUserID = value; }
        }

        private string _followUserName;
        /// <summary>
        /// 跟进人姓名
        /// </summary>
        public string FollowUserName
        {
            get { return _followUserName; }
            set { _followUserName = value; }
        }

        private DateTime _followTime;
        /// <summary>
        /// 跟进时间
        /// </summary>
        public DateTime FollowTime
        {
            get { return _followTime; }
            set { _followTime = value; }
        }

        /// <summary>
        /// Only 0 and 1 are documented, but the setter takes any int; the fields below record the
        /// feedback side of the record.
        /// </summary>
        private int _isFeedBack;
        /// <summary>
        /// 是否协助反馈客户 0 不协助 1协助
        /// </summary>
        public int IsFeedBack
        {
            get { return _isFeedBack; }
            set { _isFeedBack = value; }
        }

        private string _feedBackContent;
        /// <summary>
        /// 跟进记录（协助客户问询）
        /// </summary>
        public string FeedBackContent
        {
            get { return _feedBackContent; }
            set { _feedBackContent = value; }
        }

        /// <summary>
        /// The customer code is kept as a string, unlike the numeric FBUserID below.
        /// </summary>
        private string _fBCustomerID;
        /// <summary>
        /// 客户编码
        /// </summary>
        public string FBCustomerID
        {
            get { return _fBCustomerID; }
            set { _fBCustomerID = value; }
        }


        private string _fBCustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string FBCustomerName
        {
            get { return _fBCustomerName; }
            set { _fBCustomerName = value; }
        }


        private string _fBPhone;
        /// <summary>
        /// 业主手机
        /// </summary>
        public string FBPhone
        {
            get { return _fBPhone; }
            set { _fBPhone = value; }
        }

        /// <summary>
        /// Numeric ID of the person giving feedback, separate from FollowUserID; the two may name
        /// the same person or different people.
        /// </summary>
        private long _fBUserID;
        /// <summary>
        /// 反馈人ID
        /// </summary>
        public long FBUserID
        {
            get { return _fBUserID; }
            set { _fBUserID = value; }
        }


        private string _fBUserName;
        /// <summary>
        /// 反馈人姓名
        /// </summary>
        public string FBUserName
        {
            get { return _fBUserName; }
            set { _fBUserName = value; }
        }

        private DateTime _fBTime;
        /// <summary>
        /// 反馈时间
        /// </summary>
        public DateTime FBTime
        {
            get { return _fBTime; }
            set { _fBTime = value; }
        }


        /// <summary>
        /// Holds a single long reference; more than one photo can only be carried through
        /// FollowPhotoList.
        /// </summary>
        private long _fileID;
        /// <summary>
        /// 附件
        /// </summary>
        public long FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        /// <summary>
        /// Starts null rather than empty, so callers must check for null before enumerating or
        /// adding. The setter stores the given list reference as is, so later changes to that list
        /// show through this property.
        /// </summary>
        private List<FollowPhotoList> _followPhotoList;
        public List<FollowPhotoList> FollowPhotoList
        {
            get { return _followPhotoList; }
            set { _followPhotoList = value; }
        }


    }
}
