/*
 * Holds one work order's timeout detail for a precinct, room and customer. Raw timestamps, time
 * limits and 0/1 flags are set from outside, and read-only properties turn them into display
 * strings and state labels. Follow-up and feedback each have an ordinary limit and a
 * Services-prefixed limit. The matching IsServices delay flag chooses which limit is shown, and
 * together with the FollowType or FeedBackType code it decides the timeout flag. Back-order and
 * return-visit states come only from the stored IsDelay and IsBackDelay flags. Every formatted
 * date goes through DateTimeExtend.ToDateTimeString.
 */
using System;
using BelleRia.Base;
namespace ServiceLib.Entity{
	/// <summary>
	/// 实体类 ServiceTimeOutDetailE
	/// 类名:ServiceTimeOutDetailE
	/// 描述:ServiceTimeOutDetail的数据模型
	/// </summary>
	public class ServiceTimeOutDetailE:NSEntityBase{
		#region Model
		/// <summary>
		/// Backing fields for the row's location and customer columns.
		/// </summary>
		private long _precinctid;
		private string _precinctname;
		private long _customerroomid;
		private string _customerroomname;
		private string _customername;
		private int _servicekind;

		/// <summary>
		/// 管理处ID
		/// </summary>
		public long PrecinctID
		{
			get { return _precinctid; }
			set { _precinctid = value; }
		}
		/// <summary>
		/// 管理处名称
		/// </summary>
		public string PrecinctName
		{
			get { return _precinctname; }
			set { _precinctname = value; }
		}
		/// <summary>
		/// 房间ID
		/// </summary>
		public long CustomerRoomID
		{
			get { return _customerroomid; }
			set { _customerroomid = value; }
		}
		/// <summary>
		/// 房间名称
		/// </summary>
		public string CustomerRoomName
		{
			get { return _customerroomname; }
			set { _customerroomname = value; }
		}
		/// <summary>
		/// 客户名称
		/// </summary>
		public string CustomerName
		{
			get { return _customername; }
			set { _customername = value; }
		}
        /// <summary>
        /// 报事类型
        /// </summary>
        public int ServiceKind
        {
            get { return _servicekind; }
            set { _servicekind = value; }
        }
        /// <summary>
        /// 报事类型
        /// </summary>
        public string ServiceKindName
        {
            // 0 gives the first label and any other code gives the second; these labels differ
            // from the ones ServiceSummaryE gives for the same code.
            get { return ServiceKind == 0 ? "客户报事" : "内部报事"; }
        }

		private long _servicetypeid;
		private string _servicetypename;
		private DateTime _receptiondate;
		/// <summary>
		/// 服务类型ID
		/// </summary>
		public long ServiceTypeID
		{
			get { return _servicetypeid; }
			set { _servicetypeid = value; }
		}
		/// <summary>
		/// 服务类型名称
		/// </summary>
		public string ServiceTypeName
		{
			get { return _servicetypename; }
			set { _servicetypename = value; }
		}
		/// <summary>
		/// 接待时间
		/// </summary>
		public DateTime ReceptionDate
		{
			get { return _receptiondate; }
			set { _receptiondate = value; }
		}
		/// <summary>
		/// Formats ReceptionDate through DateTimeExtend.ToDateTimeString and leaves the DateTime
		/// property itself unchanged.
		/// </summary>
		public string ReceptionDateStr
		{
			get { return DateTimeExtend.ToDateTimeString(ReceptionDate); }
		}

		private string _orderdepartmentname;
		private string _orderusername;
		/// <summary>
		/// 报事人所属部门
		/// </summary>
		public string OrderDepartmentName
		{
			get { return _orderdepartmentname; }
			set { _orderdepartmentname = value; }
		}
		/// <summary>
		/// 报事人
		/// </summary>
		public string OrderUserName
		{
			get { return _orderusername; }
			set { _orderusername = value; }
		}
		/// <summary>
		/// The ordinary follow-up deadline; FollowTimeLimitStr may show ServicesFollowTimeLimit
		/// instead.
		/// </summary>
		private DateTime _followtimelimit;
		public DateTime FollowTimeLimit
		{
			get { return _followtimelimit; }
			set { _followtimelimit = value; }
		}

		public string FollowTimeLimitStr
		{
			get
			{
				// Shows ServicesFollowTimeLimit only when IsServicesFollowDelay is exactly 1. Any
				// other flag value falls back to FollowTimeLimit, so the shown limit can differ
				// from the FollowTimeLimit property.
				DateTime datetime = IsServicesFollowDelay == 1 ? ServicesFollowTimeLimit : FollowTimeLimit;
				return DateTimeExtend.ToDateTimeString(datetime);
			}
		}


		private DateTime _followtime;

        /// <summary>
        /// 跟进时间
        /// </summary>
        public DateTime FollowTime
        {
            get { return _followtime; }
            set { _followtime = value; }

        }
        /// <summary>
        /// 跟进时间
        /// </summary>
        public string FollowTimeStr
        {
            // Formats FollowTime without checking for the sentinel years that FollowState treats
            // as not followed.
            get { return DateTimeExtend.ToDateTimeString(FollowTime); }
        }
        /// <summary>
        /// 跟进超时 1 超时 0 未超时
        /// </summary>
        public int IsFollowTimeOut
        {
            get
            {
                // Either the delay flag or a FollowType of 1 marks the follow-up as late; other
                // FollowType values count as on time unless the delay flag is 1.
                if (IsServicesFollowDelay == 1 || FollowType == 1)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 跟进状态
        /// </summary>
        public string FollowState
        {
            get
            {
                // Builds the label in two parts: an optional timeout prefix, then either the
                // followed or the not-followed text.
                string value = "";
                if (IsFollowTimeOut == 1)
                {
                    value += "超时";
                }
                // Only the years 1900 and 9999 count as having no follow-up time; any other date,
                // including the default DateTime, counts as followed. A late, unfollowed order
                // yields both parts: the timeout text, then the not-followed text.
                if (FollowTime.Year != 1900 && FollowTime.Year != 9999)
                {
                    value += "已跟进";
                }
                else
                {
                    value += "未跟进";
                }
                return value;

            }
        }
        private DateTime _feedbacktimelimit;
		/// <summary>
		/// 反馈时限
		/// </summary>
		public DateTime FeedBackTimeLimit
		{
			get { return _feedbacktimelimit; }
			set { _feedbacktimelimit = value; }
		}
		/// <summary>
		/// 反馈时限字符串
		/// </summary>
		public string FeedBackTimeLimitStr
		{
			get
			{

				// Same choice as FollowTimeLimitStr, keyed on IsServicesFeedBackDelay and
				// ServicesFeedBackTimeLimit.
				DateTime datetime = IsServicesFeedBackDelay == 1 ? ServicesFeedBackTimeLimit : FeedBackTimeLimit;
				return DateTimeExtend.ToDateTimeString(datetime);
			}
		}
		private DateTime _feedbacktime;

        /// <summary>
        /// 反馈时间
        /// </summary>
        public DateTime FeedBackTime
        {
            get { return _feedbacktime; }
            set { _feedbacktime = value; }
        }
        /// <summary>
        /// 反馈时间字符串
        /// </summary>
        public string FeedBackTimeStr
        {
            get { return DateTimeExtend.ToDateTimeString(FeedBackTime); }
        }
        /// <summary>
        /// 反馈超时 1 超时 0 未超时
        /// </summary>
        public int IsFeedBackTimeOut
        {
            get
            {
                // Mirrors IsFollowTimeOut, using the feedback delay flag and FeedBackType.
                if (IsServicesFeedBackDelay == 1 || FeedBackType == 1)
                    return 1;
                else
                    return 0;
            }
        }

		/// <summary>
		/// 反馈状态
		/// </summary>
		public string FeedBackState
		{
			get
			{
				string value = "";
				if (IsFeedBackTimeOut == 1)
				{
					value += "超时";
				}
				// Uses the same sentinel years as FollowState; a FeedBackTime outside them counts
				// as fed back even when IsFeedBackTimeOut adds the timeout prefix.
				if (FeedBackTime.Year != 1900 && FeedBackTime.Year != 9999)
				{
					value += "已反馈";
				}
				else
				{
					value += "未反馈";
				}
				return value;

			}
		}
		private int _isdelay;

		/// <summary>
		/// 派工是否超时
		/// </summary>
		public int IsDelay
		{
			get { return _isdelay; }
			set { _isdelay = value; }
		}
		/// <summary>
		/// 派工超时
		/// </summary>
		public string BackOrderState
		{
			get
			{
				// Returns empty text, not a separate on-time label, when IsDelay is anything but
				// 1.
				return IsDelay == 1 ? "超时" : "";
			}
		}
		private DateTime _backordertimelimit;
		public DateTime BackOrderTimeLimit
		{
			get { return _backordertimelimit; }
			set { _backordertimelimit = value; }
		}
		/// <summary>
		/// Unlike the follow-up and feedback limit strings, this always formats BackOrderTimeLimit,
		/// with no Services-prefixed override.
		/// </summary>
		public string BackOrderTimeLimitStr
		{
			get { return DateTimeExtend.ToDateTimeString(BackOrderTimeLimit); }
		}
		private DateTime _backordertime;

        /// <summary>
        /// 回单时间
        /// </summary>
        public DateTime BackOrderTime
        {
            get { return _backordertime; }
            set { _backordertime = value; }
        }
        /// <summary>
        /// 回单时间字符串
        /// </summary>
        public string BackOrderTimeStr
        {
            get { return DateTimeExtend.ToDateTimeString(BackOrderTime); }
        }

		private int _isbackdelay;
        /// <summary>
        /// 回访超时 1 超时 0 未超时
        /// </summary>
        public int IsBackDelay
        {
            get { return _isbackdelay; }
            set { _isbackdelay = value; }
        }
        /// <summary>
        /// 回访超时
        /// </summary>
        public string BackState
        {
            get
            {
                // Driven only by the stored IsBackDelay flag, not by comparing BackDate with
                // BackTimeLimit.
                return IsBackDelay == 1 ? "超时" : "";
            }
        }
        private DateTime _backtimelimit;
        /// <summary>
        /// 回访时限
        /// </summary>
        public DateTime BackTimeLimit
        {
            get { return _backtimelimit; }
            set { _backtimelimit = value; }
        }
        /// <summary>
        /// 回访时限字符串
        /// </summary>
        public string BackTimeLimitStr
        {
            get { return DateTimeExtend.ToDateTimeString(BackTimeLimit); }
        }
        private DateTime _backdate;
        /// <summary>
        /// 回访时间
        /// </summary>
        public DateTime BackDate
        {
            get { return _backdate; }
            set { _backdate = value; }
        }

        /// <summary>
        /// 回访时间字符串
        /// </summary>
        public string BackDateStr
        {
            get { return DateTimeExtend.ToDateTimeString(BackDate); }
        }
		/// <summary>
		/// A value of 1 makes FollowTimeLimitStr show ServicesFollowTimeLimit and makes
		/// IsFollowTimeOut return 1.
		/// </summary>
		private int _isservicesfollowdelay;

        /// <summary>
        /// 紧急服务事是否超时跟进1是 0否
        /// </summary>
        public int IsServicesFollowDelay
        {
            get { return _isservicesfollowdelay; }
            set { _isservicesfollowdelay = value; }
        }
		private DateTime _servicesfollowtimelimit;

        /// <summary>
        /// 紧急服务事是否超时跟进时限
        /// </summary>
        public DateTime ServicesFollowTimeLimit
        {
            get { return _servicesfollowtimelimit; }
            set { _servicesfollowtimelimit = value; }
        }

		/// <summary>
		/// Only the value 1 is tested, by IsFollowTimeOut.
		/// </summary>
		private int _followtype;
        /// <summary>
        /// 跟进类型
        /// </summary>
        public int FollowType
        {
            get { return _followtype; }
            set { _followtype = value; }

        }

		/// <summary>
		/// A value of 1 switches FeedBackTimeLimitStr to ServicesFeedBackTimeLimit and makes
		/// IsFeedBackTimeOut return 1.
		/// </summary>
		private int _isservicesfeedbackdelay;

        /// <summary>
        /// 紧急服务事是否超时反馈1是 0否
        /// </summary>
        public int IsServicesFeedBackDelay
        {
            get { return _isservicesfeedbackdelay; }
            set { _isservicesfeedbackdelay = value; }
        }
		private DateTime _servicesfeedbacktimelimit;

        /// <summary>
        /// 紧急服务事是否超时反馈时限
        /// </summary>
        public DateTime ServicesFeedBackTimeLimit
        {
            get { return _servicesfeedbacktimelimit; }
            set { _servicesfeedbacktimelimit = value; }
        }
		/// <summary>
		/// Only the value 1 is tested, by IsFeedBackTimeOut.
		/// </summary>
		private int _feedbacktype;

        /// <summary>
        /// 反馈类型
        /// </summary>
        public int FeedBackType
        {
            get { return _feedbacktype; }
            set { _feedbacktype = value; }

        }

		#endregion
	}
}
