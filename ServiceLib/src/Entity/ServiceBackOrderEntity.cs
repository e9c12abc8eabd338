/*
 * Holds a return order for a service business step. It carries keys to the business, progress and
 * flow, a payment flag, arrival and completion times, site notes, work hours, the returning worker
 * and three photo references. All members are plain get/set pairs over private fields. Nothing
 * enforces the order of the times, a range for the hours or consistency between fields.
 */
using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    public class ServiceBackOrderEntity : NSEntityBase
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
        /// An int flag rather than a bool, so values other than 0 and 1 are stored as given.
        /// </summary>
        private int _isChargePay;
        /// <summary>
        /// 是否已支付
        /// </summary>
        public int IsChargePay
        {
            get { return _isChargePay; }
            set { _isChargePay = value; }
        }

        private DateTime _arriveDate;
        /// <summary>
        /// 到达时间
        /// </summary>
        public DateTime ArriveDate
        {
            get { return _arriveDate; }
            set { _arriveDate = value; }
        }

        /// <summary>
        /// Both this and ArriveDate default to DateTime.MinValue, and nothing requires completion
        /// to come after arrival.
        /// </summary>
        private DateTime _accomplishTime;
        /// <summary>
        /// 竣工时间
        /// </summary>
        public DateTime AccomplishTime
        {
            get { return _accomplishTime; }
            set { _accomplishTime = value; }
        }

        private string _spotCircs;
        /// <summary>
        /// 现场情况备注
        /// </summary>
        public string SpotCircs
        {
            get { return _spotCircs; }
            set { _spotCircs = value; }
        }

        /// <summary>
        /// Single-precision float with about seven significant digits. A value like 1.1 is stored
        /// only approximately (1.10000002), which can show up in equality checks or sums.
        /// </summary>
        private float _workHour;
        /// <summary>
        /// 工时
        /// </summary>
        public float WorkHour
        {
            get { return _workHour; }
            set { _workHour = value; }
        }

        /// <summary>
        /// The staff number is held as a string, unlike the long keys in this class, so it can keep
        /// leading zeros.
        /// </summary>
        private string _backOrderUserID;
        /// <summary>
        /// 回单人员工号
        /// </summary>
        public string BackOrderUserID
        {
            get { return _backOrderUserID; }
            set { _backOrderUserID = value; }
        }

        private string _backOrderUserName;
        /// <summary>
        /// 回单人员姓名
        /// </summary>
        public string BackOrderUserName
        {
            get { return _backOrderUserName; }
            set { _backOrderUserName = value; }
        }

        /// <summary>
        /// This and the two photo fields below are long values, not image data or paths; each is 0
        /// until set.
        /// </summary>
        private long _photoAnnexID;
        /// <summary>
        /// 门牌照片
        /// </summary>
        public long PhotoAnnexID
        {
            get { return _photoAnnexID; }
            set { _photoAnnexID = value; }
        }

        private long _dealPhoto;
        /// <summary>
        /// 维修材料照片
        /// </summary>
        public long DealPhoto
        {
            get { return _dealPhoto; }
            set { _dealPhoto = value; }
        }

        private long _confirmationForm;
        /// <summary>
        /// 勘察确认照片
        /// </summary>
        public long ConfirmationForm
        {
            get { return _confirmationForm; }
            set { _confirmationForm = value; }
        }

    }
}
