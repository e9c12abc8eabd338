/*
 * Holds one row of a work-order summary, identified by precinct, service type and a ServiceKind
 * code. Setters store raw counts, and getters derive differences and percentage ratios on each
 * read without storing them. Some derived counts feed the next stage's denominator: dispatched
 * orders become the back-orders needed, and real back-orders become the return visits needed, so
 * later ratios depend on counts set earlier in that chain. Most ratios return 0 when their
 * denominator is zero. Otherwise they divide as decimal, round the fraction to four places and
 * multiply by 100, giving a percentage with two decimals. No count is validated, so derived
 * differences can go negative when the counts set are inconsistent.
 */
using System;
using BelleRia.Base;
namespace ServiceLib.Entity
{
	/// <summary>
	/// 实体类 ServiceSummaryE
	/// 类名:ServiceSummaryE
	/// 描述:ServiceSummary的数据模型
	/// </summary>
	public class ServiceSummaryE : NSEntityBase
	{
		#region Model
		/// <summary>
		/// Backing fields for the identifying columns; ServiceKind is an int code that
		/// ServiceKindName below turns into a label.
		/// </summary>
		private long _precinctid;
		private string _precinctname;
		private long _servicetypeid;
		private string _servicetypename;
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
		/// 客户类型0客户报事
		/// </summary>
		public int ServiceKind
		{
			get { return _servicekind; }
			set { _servicekind = value; }
		}

		/// <summary>
		/// 客户类型0客户报事
		/// </summary>
        public string ServiceKindName
        {
            // Only 0 maps to the first label, and every other value, including negative or
            // unexpected codes, gets the second.
            get { return ServiceKind == 0 ? "物业客户" : "内部员工"; }
        }
		/// <summary>
		/// Raw counts are set from outside; the properties below derive further counts and ratios
		/// from them instead of storing them.
		/// </summary>
		private int _totalcount;
		private int _needdispatchingcount;
		private int _dispatchedservicecount;
		private int _leveluppdispatchingcount;

		/// <summary>
		/// 工单总数
		/// </summary>
		public int TotalCount
		{
			get { return _totalcount; }
			set { _totalcount = value; }
		}

        /// <summary>
        /// 需派工工单数
        /// </summary>
        public int NeedDispatchingCount
        {
            get { return _needdispatchingcount; }
            set { _needdispatchingcount = value; }
        }
		/// <summary>
		/// 已派工工单数
		/// </summary>
		public int DispatchedServiceCount
		{
			get { return _dispatchedservicecount; }
			set { _dispatchedservicecount = value; }
		}


        /// <summary>
        /// 升级待派工数
        /// </summary>
        public int LevelUpDispatchingCount
        {
            get { return _leveluppdispatchingcount; }
            set { _leveluppdispatchingcount = value; }

        }

        /// <summary>
        /// 派工率
        /// </summary>
        public decimal DispatchingRatio
        {
            get
            {
                // Dispatched orders as a percentage of orders needing dispatch: 3 of 4 gives 0.75,
                // rounded to four places, times 100 = 75.00. Math.Round uses banker's rounding at
                // exact midpoints. A dispatched count above the needed count yields more than 100.
                if (NeedDispatchingCount == 0)
                    return 0.00M;
                else
                    return Math.Round(DispatchedServiceCount * 1.0M / NeedDispatchingCount, 4) * 100;
            }
        }


		/// <summary>
		/// 需回单数据 = 分派工数
		/// </summary>
		public int NeedBackOrderCount
		{
            // Has no field of its own: the orders expected back equal those dispatched, so
            // changing DispatchedServiceCount also moves BackOrderRatio.
            get { return DispatchedServiceCount; }
		}


		private int _realbackordercount;
		/// <summary>
		/// 实际回单数
		/// </summary>
		public int RealBackOrderCount
		{
			get { return _realbackordercount; }
			set { _realbackordercount = value; }
		}


		/// <summary>
		/// 回单率
		/// </summary>
		public decimal BackOrderRatio
		{
			get
			{
				// Example: 2 real back-orders of 3 dispatched gives 0.6667, times 100 = 66.67.
				if (NeedBackOrderCount == 0)
					return 0.00M;
				else
                    return Math.Round(RealBackOrderCount * 1.0M / NeedBackOrderCount, 4) * 100;
			}
		}

		/// <summary>
		/// 需回访数
		/// </summary>
		public int NeedBackCount
		{
            // Moves the chain one step further: return visits needed equal back-orders actually
            // returned, which makes BackRatio depend on RealBackOrderCount.
            get { return RealBackOrderCount; }
		}

		private int _realbackcount;
		/// <summary>
		/// 实际回访数
		/// </summary>
		public int RealBackCount
		{
			get { return _realbackcount; }
			set { _realbackcount = value; }
		}
		private int _validbackcount;

        /// <summary>
        /// 有效回访数
        /// </summary>
        public int ValidBackCount
        {
            get { return _validbackcount; }
            set { _validbackcount = value; }
        }
		/// <summary>
		/// 无效回访
		/// </summary>
		public int InValidBackCount
		{
            // Real minus valid, with no clamping, so a ValidBackCount larger than RealBackCount
            // gives a negative number.
            get { return RealBackCount - ValidBackCount; }
		}


		/// <summary>
		/// 回访率
		/// </summary>
		public decimal BackRatio
		{
			get
			{
				// Divides by NeedBackCount, which is RealBackOrderCount, not by a count of its
				// own.
				if (NeedBackCount == 0)
					return 0.00M;
				else
                    return Math.Round(RealBackCount * 1.0M / NeedBackCount, 4) * 100;
			}
		}
		/// <summary>
		/// 有效反馈率
		/// </summary>
		public decimal ValidBackRatio
		{
			get
			{
				// Share of real return visits counted as valid; it is 0 when no visit was made.
				if (RealBackCount == 0)
					return 0.00M;
				else
                    return Math.Round(ValidBackCount * 1.0M / RealBackCount, 4) * 100;
			}
		}

		private int _satisfaction1count;
		/// <summary>
		/// 不满意
		/// </summary>
		public int SatisFaction1Count
		{
			get { return _satisfaction1count; }
			set { _satisfaction1count = value; }
		}

		private int _satisfaction2count;
		/// <summary>
		/// 满意
		/// </summary>
		public int SatisFaction2Count
		{
			get { return _satisfaction2count; }
			set { _satisfaction2count = value; }
		}
		private int _satisfaction3count;
		/// <summary>
		/// 非常满意
		/// </summary>
		public int SatisFaction3Count
		{
			get { return _satisfaction3count; }
			set { _satisfaction3count = value; }
		}

		/// <summary>
		/// 不满意
		/// </summary>
		public decimal SatisFaction1Ratio
		{
			get
			{
				// All three satisfaction ratios use the sum of the three counts as denominator, so
				// they add up to about 100: counts 1, 2 and 1 give 25.00, 50.00 and 25.00. The
				// guard tests each count for zero rather than testing the sum.
				if (SatisFaction1Count == 0 && SatisFaction2Count == 0 && SatisFaction3Count == 0)
					return 0.00M;
				else
                    return Math.Round(SatisFaction1Count * 1.0M / (SatisFaction1Count + SatisFaction2Count + SatisFaction3Count), 4) * 100;
			}
		}

		/// <summary>
		///  满意
		/// </summary>
		public decimal SatisFaction2Ratio
		{
			get
			{
				if (SatisFaction1Count == 0 && SatisFaction2Count == 0 && SatisFaction3Count == 0)
					return 0.00M;
				else
                    return Math.Round(SatisFaction2Count * 1.0M / (SatisFaction1Count + SatisFaction2Count + SatisFaction3Count), 4) * 100;
			}
		}
		/// <summary>
		/// 非常满意
		/// </summary>
		public decimal SatisFaction3Ratio
		{
			get
			{
				if (SatisFaction1Count == 0 && SatisFaction2Count == 0 && SatisFaction3Count == 0)
					return 0.00M;
				else
                    return Math.Round(SatisFaction3Count * 1.0M / (SatisFaction1Count + SatisFaction2Count + SatisFaction3Count), 4) * 100;
			}
		}
		private int _chargepaycount;

        /// <summary>
        /// 缴费数
        /// </summary>
        public int ChargePayCount
        {
            get { return _chargepaycount; }
            set { _chargepaycount = value; }
        }

		/// <summary>
		/// 未缴费次数
		/// </summary>
		public int UnChargePayCount
		{
			get
			{
				// Everything in TotalCount not counted as paid, with no clamping at zero.
				return TotalCount - ChargePayCount;
			}
		}

		private int _realfollowcount;
		/// <summary>
		/// 实际跟进数
		/// </summary>
		public int RealFollowCount
		{
			get { return _realfollowcount; }
			set { _realfollowcount = value; }
		}
		private int _followincount;
		/// <summary>
		/// 按时跟进数
		/// </summary>
		public int FollowInTimeCount
		{
			get { return _followincount; }
			set { _followincount = value; }
		}
		/// <summary>
		/// 超时跟进数=实际-按时
		/// </summary>
		public int FollowTimeOutCount
		{
			// Real minus in-time, so it goes negative if FollowInTimeCount exceeds
			// RealFollowCount.
			get { return RealFollowCount - FollowInTimeCount; }
		}
		private int _realfollowremindcount;

        /// <summary>
        /// 实时跟进催促数
        /// </summary>
        public int RealFollowRemindCount
        {
            get { return _realfollowremindcount; }
            set { _realfollowremindcount = value; }
        }

		private int _servicesfollowremindcount;
        /// <summary>
        /// 紧急待跟进催促数
        /// </summary>
        public int ServicesFollowRemindCount
        {
            get { return _servicesfollowremindcount; }
            set { _servicesfollowremindcount = value; }
        }
		/// <summary>
		/// 需跟进催促数
		/// </summary>
		public int NeedFollowRemindCount
		{
			// Sum of the two stored reminder counters.
			get { return RealFollowRemindCount + ServicesFollowRemindCount; }
		}

		/// <summary>
		/// 按时跟进率
		/// </summary>
		public decimal FollowInTimeRatio
		{
			get
			{
				if (RealFollowCount == 0)
					return 0.00M;
				else
                    return Math.Round(FollowInTimeCount * 1.0M / RealFollowCount, 4) * 100;
			}
		}
		/// <summary>
		/// 超时跟进率
		/// </summary>
		public decimal FollowTimeOutRatio
		{
			get
			{
				// Taken as the complement of FollowInTimeRatio instead of a second division, so
				// the two always sum to 100.00 when RealFollowCount is nonzero: 2 in time of 3
				// gives 66.67 and 33.33.
				if (RealFollowCount == 0)
					return 0.00M;
				else
					return 100.00M - FollowInTimeRatio;
			}
		}
		private int _realfeedbackcount;
		/// <summary>
		/// 实际反馈数
		/// </summary>
		public int RealFeedBackCount
		{
			get { return _realfeedbackcount; }
			set { _realfeedbackcount = value; }
		}


		private int _feedbackincount;
		/// <summary>
		/// 按时反馈数
		/// </summary>
		public int FeedBackInTimeCount
		{
			get { return _feedbackincount; }
			set { _feedbackincount = value; }
		}

		private int _realfeedbackremindcount;

        /// <summary>
        /// 实时反馈催促数
        /// </summary>
        public int RealFeedBackRemindCount
        {
            get { return _realfeedbackremindcount; }
            set { _realfeedbackremindcount = value; }
        }
        /// <summary>
        /// 超时反馈数
        /// </summary>
        public int FeedBackTimeOutCount
        {
            // Real minus in-time feedback, unclamped; FeedBackTimeOutRatio divides this by
            // RealFeedBackCount.
            get { return RealFeedBackCount - FeedBackInTimeCount; }
        }

		/// <summary>
		/// 按时反馈率
		/// </summary>
		public decimal FeedBackInTimeRatio
		{
			get
			{
				if (RealFeedBackCount == 0)
					return 0.00M;
				else
                    return Math.Round(FeedBackInTimeCount * 1.0M / RealFeedBackCount, 4) * 100;
			}
		}

		/// <summary>
		/// 超时反馈率
		/// </summary>
		public decimal FeedBackTimeOutRatio
		{
			get
			{
				// Unlike FollowTimeOutRatio, this does its own division of FeedBackTimeOutCount
				// rather than taking the complement of FeedBackInTimeRatio.
				if (RealFeedBackCount == 0)
					return 0.00M;
				else
                    return Math.Round(FeedBackTimeOutCount * 1.0M / RealFeedBackCount, 4) * 100;
			}
		}

		private int _archivecount;

        /// <summary>
        /// 归档数
        /// </summary>
        public int ArchiveCount
        {
            get { return _archivecount; }
            set { _archivecount = value; }
        }

        /// <summary>
        /// 服务完成率
        /// </summary>
        public decimal ServiceCompleteRatio
        {
            get
            {
                // Archived orders over all orders; for example, 45 of 60 gives 75.00, and it is 0
                // when TotalCount is zero.
                if (TotalCount == 0)
                    return 0.00M;
                else
                    return Math.Round(ArchiveCount * 1.0M / TotalCount, 4) * 100;
            }
        }
		#endregion
	}
}
