/*
 * Holds one service request as flat settable properties, plus read-only properties that turn
 * numeric codes into display labels, format dates as "yyyy-MM-dd HH:mm" and derive follow-up and
 * feedback flags. The computed properties store nothing. Each one reads other properties when it
 * is called, so its result depends on those being set first, and IsNeedFollow also depends on the
 * current clock. Integer flags such as IsArchive and IsCancel are compared with 0 and 1. Codes
 * outside the handled values give an empty label in most of the mappings.
 */
using BelleRia.Base;
using System;

namespace ServiceLib.Entity
{
    public class ServiceE : NSEntityBase
    {
        public string ServicesID { get; set; }
        public string PrecinctName { get; set; }
        public string CustomerRoomName { get; set; }
        public string CustomerName { get; set; }
        public string CustomerRemark { get; set; }
        public string ContactPhone { get; set; }
        public int ServiceLevel { get; set; }
        public string LevelName { get; set; }
        public DateTime ReceptionDate { get; set; }
        public string ReceptionDateStr
        {
            get
            {
                // Formats the value directly with ToString, so an unset DateTime still produces
                // text. The Str properties further down pass their dates through
                // PublicFuction.CNullToDate instead.
                return ReceptionDate.ToString("yyyy-MM-dd HH:mm");
            }
        }
        public string ServiceTypeName { get; set; }
        public string MultiServiceTypeName { get; set; }
        public string Title { get; set; }
        public string SourcesName { get; set; }
        public string LastFollowProcessInfo { get; set; }
        public long LastFollowUserID { get; set; }
        public DateTime LastFollowTime { get; set; }
        public string LastFeedBackContent { get; set; }
        public long LastFeedBackUserID { get; set; }
        public DateTime LastFeedBackTime { get; set; }
        /// <summary>
        /// Read-only alias of LastFollowProcessInfo. It has no setter, so callers must assign the
        /// underlying property.
        /// </summary>
        public string LastFollow
        {
            get { return LastFollowProcessInfo; }
        }
        /// <summary>
        /// Read-only alias of LastFeedBackContent, assigned the same way through the underlying
        /// property.
        /// </summary>
        public string LastFeedback
        {
            get { return LastFeedBackContent; }
        }

        public DateTime CreateDate { get; set; }
        public string CreateDateStr
        {
            get
            {
                return CreateDate.ToString("yyyy-MM-dd HH:mm");
            }
        }

        public string OrderUserName { get; set; }
        public int DispatchingType { get; set; }
        public string DispatchingTypeName
        {
            get
            {
                // Codes 0, 1 and 2 each map to a fixed label. Any other DispatchingType returns
                // the empty string.
                string statestr = "";
                if (DispatchingType == 0)
                {
                    statestr = "首派";
                }
                else if (DispatchingType == 1)
                {
                    statestr = "改派";
                }
                else if (DispatchingType == 2)
                {
                    statestr = "升级派工";
                }


                return statestr;
            }
        }
        public string DispatchingRemark { get; set; }
        public int LastDispatchingPrintCount { get; set; }
        public string CurrentStepName { get; set; }

        public string CurrentStepNameDisplayStr
        {
            get
            {
                // An archived record shows a fixed label no matter what its step is. Otherwise the
                // step number and name are joined with a dot, so CurrentStep 3 with step name "X"
                // gives "3.X".
                if (this.IsArchive == 1) return "已完成";
                else return this.CurrentStep + "." + this.CurrentStepName;
            }
        } 
        public int CurrentStep { get; set; }

        public int IsFinishDelay { get; set; }
        public int IsBackDelay { get; set; }
        public int IsFollowDelay { get; set; }
        public int IsFeedBackDelay { get; set; }
        public int IsDispatchingDelay { get; set; }
        public int IsSiteSurveyDelay { get; set; }
        public int IsContactDelay { get; set; }
        public int FollowCount { get; set; }
        public int FeedBackCount { get; set; }
        public int IsCancel { get; set; }
        public string OrderDepartmentName { get; set; }
        public long LastFollowID { get; set; }
        public string Content { get; set; }
        public int IsArchive { get; set; }
        public DateTime ArchiveTime { get; set; }


        public DateTime FollowFinishiTime { get; set; }
        public int FollowIsFeedBack { get; set; }

        public DateTime DistributeDate { get; set; }
        public int IsNeedFollow
        {
            get
            {
                // Archived and cancelled records never need a follow-up, and neither does any step
                // other than 3. These checks run before any time test.
                if (IsArchive == 1)
                {
                    return 0;
                }
                else if (IsCancel == 1)
                {
                    return 0;
                }
                else if (this.CurrentStep != 3)
                {
                    return 0;
                }
                else if (LastFollowID > 0 && FollowFinishiTime < DateTime.Now)
                {
                    return 1;
                }
                else
                {
                    if (LastFollowID == 0)
                    {

                        // With no follow-up yet, level 1 is flagged once DistributeDate is more
                        // than 48 hours old, and levels above 1 after 24 hours. For example, a
                        // record distributed 30 hours ago gives 1 at level 2 but 0 at level 1. A
                        // level of 0 or below is never flagged here.
                        if (this.ServiceLevel == 1 && DistributeDate < DateTime.Now.AddHours(-48))
                        {
                            return 1;
                        }
                        if (this.ServiceLevel > 1 && DistributeDate < DateTime.Now.AddHours(-24))
                        {
                            return 1;
                        }
                    }


                    return 0;
                }
            }
        }
        public int IsNeedFeedBack
        {
            get
            {
                // All four conditions must hold: the record is not archived, not cancelled, has a
                // follow-up (LastFollowID > 0), and that follow-up has no feedback yet. Any other
                // value of these flags, such as 2, gives 0.
                if (IsArchive == 0 && IsCancel == 0 && LastFollowID > 0 && FollowIsFeedBack == 0)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    
        /// <summary>
        /// 流程标识，
        /// </summary>
        public string flowClass { get; set; }
        public string ProgressStatus { get; set; }
        public string ServiceStateName { get; set; }
        public long LastID { get; set; }
        public int ServiceKind { get; set; }
        public string ServiceKindName
        {
            get
            {
                // Only codes 0, 1, 3 and 4 have labels. Code 2 and any other value return the
                // empty string.
                string statestr = "";
                if (ServiceKind == 0)
                {
                    statestr = "客户报事";
                }
                else if (ServiceKind == 1)
                {
                    statestr = "内部报事";
                }
                else if (ServiceKind == 3)
                {
                    statestr = "工程巡检";
                }
                else if (ServiceKind == 4)
                {
                    statestr = "工程维保";
                }

                return statestr;
            }
        }
        public int IsChargePay { get; set; }
        public string IsChargePayName
        {
            get
            {
                string statestr = "";
                // Unlike the other mappings, every value besides 0 and 1 falls to the third label,
                // so this property never returns an empty string.
                if (IsChargePay == 0)
                {
                    statestr = "无偿";
                }
                else if (IsChargePay == 1)
                {
                    statestr = "有偿";
                }
                else
                {
                    statestr = "不确定";
                }

                return statestr;
            }
        }



        public int IsNightService { get; set; }
        public string IsNightServiceName
        {
            get
            {
                // Values other than 0 and 1 return the empty string.
                string statestr = "";
                if (IsNightService == 0)
                {
                    statestr = "否";
                }
                else if (IsNightService == 1)
                {
                    statestr = "是";
                }

                return statestr;
            }
        }
        public string SiteName { get; set; }
        public DateTime AppointDate { get; set; }
        public string AppointDateStr
        {
            get
            {
                // These date strings go through PublicFuction.CNullToDate with the same pattern,
                // rather than through the plain ToString used for ReceptionDateStr and
                // CreateDateStr.
                return PublicFuction.CNullToDate(AppointDate, "yyyy-MM-dd HH:mm");
            }
        }
        public DateTime ExpectedDate { get; set; }
        public string ExpectedDateStr
        {
            get
            {
                return PublicFuction.CNullToDate(ExpectedDate, "yyyy-MM-dd HH:mm");
            }
        }
        public int ReceptionUseTime { get; set; }
        public int ProcessUseTime { get; set; }
        public string DistributeDateStr
        {
            get
            {
                return PublicFuction.CNullToDate(DistributeDate, "yyyy-MM-dd HH:mm");
            }
        }
        public string DispatchingUserName { get; set; }
        public DateTime ArriveDate { get; set; }
        public string ArriveDateStr
        {
            get
            {
                return PublicFuction.CNullToDate(ArriveDate, "yyyy-MM-dd HH:mm");
            }
        }
        public DateTime AccomplishTime { get; set; }
        public string AccomplishTimeStr
        {
            get
            {
                return PublicFuction.CNullToDate(AccomplishTime, "yyyy-MM-dd HH:mm");
            }
        }
        public string BackOrderUserName { get; set; }
        public string SpotCircs { get; set; }
        public string WorkHour { get; set; }

        public string BackUserName { get; set; }
        public DateTime BackDate { get; set; }
        public string BackDateStr
        {
            get
            {
                return PublicFuction.CNullToDate(BackDate, "yyyy-MM-dd HH:mm");
            }
        }
        public string ModeName { get; set; }
        public string BackResultValueName { get; set; }
        public string TimelinessName { get; set; }
        public string SatisfactionName { get; set; }
        public string ServiceImage { get; set; }
        public string SatisfactionReason { get; set; }
        public string BackDescription { get; set; }
        public string BackCustomerIdea { get; set; }
        public string SubUserName { get; set; }
        public string ReceptionUserName { get; set; }
        public string AncestorName { get; set; }
        public string EquipNo { get; set; }
        public string EquipName { get; set; }
        public string Location { get; set; }
        public string DoupCompanyName { get; set; }

        public DateTime QualityDate { get; set; }
        public decimal MaterialsAmount { get; set; }



        public DateTime CheckDate { get; set; }
        public string CheckUserName { get; set; }
        public string CheckDepartmentName { get; set; }
        public string CheckRemark { get; set; }


        public string AcceptanceUserName { get; set; }
        public DateTime AcceptanceDate { get; set; }
        public int AcceptanceResult { get; set; }
        public string AcceptanceResultName
        {
            get
            {
                string statestr = "";
                // IsAcceptance == 0 is checked first, so the not-inspected label wins whatever
                // AcceptanceResult holds. Any non-zero IsAcceptance falls through to the result
                // codes. A result other than 0 or 1 then gives the empty string.
                if (IsAcceptance==0)
                {
                    statestr = "未抽检";
                }
                else if (AcceptanceResult == 0)
                {
                    statestr = "不合格";
                }
                else if (AcceptanceResult == 1)
                {
                    statestr = "合格";
                }


                return statestr;
            }
        }
        public string AcceptanceRemark { get; set; }
        /// <summary>
        /// Read by AcceptanceResultName, where 0 means not inspected and every other value lets
        /// AcceptanceResult decide the label.
        /// </summary>
        public int IsAcceptance { get; set; }
        
        /// <summary>
        /// A long identifier set by callers. Nothing in this class reads it.
        /// </summary>
        public long PID { get; set; }
        public int CustomerClass { get; set; }
        public string FahterTypeName { get; set; }
        public string TypeName { get; set; }

        public string ServiceAncestorName { get; set; }
        public string ContactName { get; set; }
        public string ProblemReason { get; set; }
        public string Solution { get; set; }

        /// <summary>
        /// 事由手机图片（附件ID）
        /// </summary>
        public long ReportPhoto { get; set; }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 列表中的序号
        /// </summary>
        public int RowNumber { get; set; }

    }
}
