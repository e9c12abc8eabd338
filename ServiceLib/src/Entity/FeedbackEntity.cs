using System;
using BelleRia.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 处理结果
    /// </summary>
    public class FeedBackEntity : NSEntityBase
    {
        /// <summary>
        /// Holds ServiceID for the plain feedback case and BusinessID, ProgressID and SubProgressID
        /// for business-service feedback; which group is filled depends on the caller.
        /// </summary>
        private long _serviceID;
        /// <summary>
        /// 外键=ServiceFeedBack.ID
        /// </summary>
        public long ServiceID
        {
            get { return _serviceID; }
            set { _serviceID = value; }
        }

        private long _businessID;
        /// <summary>
        /// 供业务服务专用 外键=ServiceBusiness.ID
        /// </summary>
        public long BusinessID
        {
            get { return _businessID; }
            set { _businessID = value; }
        }

        private long _progressID;
        /// <summary>
        /// 供业务服务专用 外键=BusinessProgress.ID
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
        /// A Mode of 0 means the record belongs to no flow, so the step and flow fields should not
        /// be relied on then.
        /// </summary>
        private int _mode;
        /// <summary>
        /// 流程序号 0无流程
        /// </summary>
        public int Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        private string _feedBackUserName;


        /// <summary>
        /// 反馈人
        /// </summary>
        public string FeedBackUserName
        {
            get { return _feedBackUserName; }
            set { _feedBackUserName = value; }
        }

        /// <summary>
        /// Filled according to configuration, so the same ID may refer to different user tables;
        /// check how the writer chose it before joining.
        /// </summary>
        private long _backUserID;
        /// <summary>
        /// 外键=syn_user.ID（取回来手工改了syn_user，这个是eim_user.ID） 按配置表中的逻辑写入用户ID
        /// </summary>
        public long BackUserID
        {
            get { return _backUserID; }
            set { _backUserID = value; }
        }

        private DateTime _backDate;
        /// <summary>
        /// 回复时间
        /// </summary>
        public DateTime BackDate
        {
            get { return _backDate; }
            set { _backDate = value; }
        }

        /// <summary>
        /// BackResult is the code and BackResultValue its stored value, both keyed by the same
        /// dictionary list; keep them in step when changing either.
        /// </summary>
        private int _backResult;
        /// <summary>
        /// 供业务服务专用 操作结果：0成功，1失败 查看数据字典列表 ConfigColumnListCode = "Doorman_BackResult";
        /// </summary>
        public int BackResult
        {
            get { return _backResult; }
            set { _backResult = value; }
        }

        private int _backResultValue;
        /// <summary>
        /// 供业务服务专用 操作结果值 ConfigColumnListCode = "Doorman_BackResult";
        /// </summary>
        public int BackResultValue
        {
            get { return _backResultValue; }
            set { _backResultValue = value; }
        }

        /// <summary>
        /// One string carrying several URLs split on semicolons; a URL containing a semicolon would
        /// be split wrongly, and an empty or null string means no photos.
        /// </summary>
        private string _serviceImage;
        /// <summary>
        /// 供业务服务专用 多个照片Url以分号;分隔
        /// </summary>
        public string ServiceImage
        {
            get { return _serviceImage; }
            set { _serviceImage = value; }
        }

        /// <summary>
        /// Satisfaction and SatisfactionReason are dictionary codes listed under two different list
        /// codes, so a given integer only has meaning together with the list that produced it.
        /// </summary>
        private int _satisfaction;
        /// <summary>
        /// 供业务服务专用 客户满意度 数据字典
        /// ConfigColumnListCode = "feedBackSatisfaction"，EnableFlag=1
        /// ConfigColumnListCode = "Doorman_Satisfaction";
        /// </summary>
        public int Satisfaction
        {
            get { return _satisfaction; }
            set { _satisfaction = value; }
        }

        private int _satisfactionReason;
        /// <summary>
        /// 供业务服务专用 客户满意度评估借口 数据字典
        /// ConfigColumnListCode = "feedBackSatisfactionReason"，EnableFlag=1
        /// ConfigColumnListCode = "Doorman_SatisfactionReason";
        /// </summary>
        public int SatisfactionReason
        {
            get { return _satisfactionReason; }
            set { _satisfactionReason = value; }
        }

        private string _backDescription;
        /// <summary>
        /// 供业务服务专用 备注
        /// </summary>
        public string BackDescription
        {
            get { return _backDescription; }
            set { _backDescription = value; }
        }

       private long _assessID;
        /// <summary>
        /// 供业务服务专用 客户满意度评估借口 ServiceAssessImg.ID 反馈一次有多个照片文件
        /// </summary>
        public long AssessID
        {
            get { return _assessID; }
            set { _assessID = value; }
        }

        private int _attitude;
        /// <summary>
        /// 供业务服务专用 客户满意度 负责人/业务员服务态度 数据字典
        /// ConfigColumnListCode = "feedBackSatisfaction"，EnableFlag=1
        /// </summary>
        public int Attitude
        {
            get { return _attitude; }
            set { _attitude = value; }
        }

        private string _customerIdea;
        /// <summary>
        /// 供业务服务专用 客户满意度 客户反馈意见
        /// </summary>
        public string CustomerIdea
        {
            get { return _customerIdea; }
            set { _customerIdea = value; }
        }

        /// <summary>
        /// Unlike Attitude and Satisfaction this is free text, not a dictionary code.
        /// </summary>
        private string _timeliness;
        /// <summary>
        /// 供业务服务专用 客户满意度 负责人/业务员服务时限
        /// </summary>
        public string Timeliness
        {
            get { return _timeliness; }
            set { _timeliness = value; }
        }

        /// <summary>
        /// Questionnaire attached by reference; it stays null unless the loader sets it.
        /// </summary>
        private ServiceInvestEntity _invest;
        /// <summary>
        /// 调查问卷
        /// </summary>
        public ServiceInvestEntity Invest
        {
            get { return _invest; }
            set { _invest = value; }
        }
        /// <summary>
        /// 反馈人类型 1员工 2客户(默认1员工)
        /// </summary>
        private int _feedBackUserType;
        public int FeedBackUserType
        {
            get { return _feedBackUserType; }
            set { _feedBackUserType = value; }
        }

        private int _isBuildVisit;
        /// <summary>
        /// 楼栋巡访等级
        /// </summary>
        public int IsBuildVisit
        {
            get { return _isBuildVisit; }
            set { _isBuildVisit = value; }
        }

        /// <summary>
        /// 回访附件ID
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 服务质量
        /// </summary>
        public int SrQuality { get; set; }
        /// <summary>
        /// 无效原因
        /// </summary>
        public string InvalidReason { get; set; }
        /// <summary>
        /// 回访状态
        /// </summary>
        public int FeedBackStatus { get; set; }
        /// <summary>
        /// 是否30分钟内响应
        /// </summary>
        public int IsResponsedIn30m { get; set; }
        /// <summary>
        /// 是否2小时内上门
        /// </summary>
        public int IsVisitedIn2h { get; set; }
        /// <summary>
        /// 是否清理现场
        /// </summary>
        public int IsCleaned { get; set; }
        /// <summary>
        /// 是否按时上门
        /// </summary>
        public int IsVisitedOnTime { get; set; }
    }
}
