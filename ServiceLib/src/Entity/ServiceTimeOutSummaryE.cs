/*
 * Holds one row of timeout counts for a precinct and service type: the total of timed-out work
 * orders, plus separate counts for the follow-up, feedback, back-order and return-visit stages.
 * Every value is stored as set, with no derived members. No check ties the stage counts to
 * TimeOutServiceCount, so they need not add up to it.
 */
using BelleRia.Base;
namespace ServiceLib.Entity{
	/// <summary>
	/// 实体类 ServiceTimeOutSummaryE
	/// 类名:ServiceTimeOutSummaryE
	/// 描述:ServiceTimeOutSummary的数据模型
	/// </summary>
	public class ServiceTimeOutSummaryE:NSEntityBase{
		#region Model
		/// <summary>
		/// Names and IDs are stored separately; nothing here keeps a name in step with its ID.
		/// </summary>
		private string _precinctname;
		private string _servicetypename;
		private long _precinctid;
		private long _servicetypeid;
		/// <summary>
		/// The counters stay 0 until set, so an unset stage reads as having no timeouts.
		/// </summary>
		private int _timeoutservicecount;
		private int _followtimeoutcount;
		private int _feedbacktimeoutcount;
		private int _backordertimeoutcount;
		private int _backtimeoutcount;
		/// <summary>
		/// 管理处名称
		/// </summary>
		public string PrecinctName
		{
			get { return _precinctname; }
			set { _precinctname = value; }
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
		/// 管理处ID
		/// </summary>
		public long PrecinctID
		{
			get { return _precinctid; }
			set { _precinctid = value; }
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
		/// 超时工单数
		/// </summary>
		public int TimeOutServiceCount
		{
			get { return _timeoutservicecount; }
			set { _timeoutservicecount = value; }
		}
		/// <summary>
		/// 跟进超时数
		/// </summary>
		public int FollowTimeOutCount
		{
			get { return _followtimeoutcount; }
			set { _followtimeoutcount = value; }
		}
		/// <summary>
		/// 反馈超时数
		/// </summary>
		public int FeedBackTimeOutCount
		{
			get { return _feedbacktimeoutcount; }
			set { _feedbacktimeoutcount = value; }
		}
		/// <summary>
		/// 回单超时数
		/// </summary>
		public int BackOrderTimeOutCount
		{
			get { return _backordertimeoutcount; }
			set { _backordertimeoutcount = value; }
		}
		/// <summary>
		/// 回访超时数
		/// </summary>
		public int BackTimeOutCount
		{
			get { return _backtimeoutcount; }
			set { _backtimeoutcount = value; }
		}
		#endregion
	}
}
