/*
 * Holds one employee's workload counts across the work-order stages: created, dispatched,
 * back-ordered, return-visited, archived, followed up and fed back. All counts are set from
 * outside. The only derived value is FollowAndFeedBackCount, which adds the follow-up and feedback
 * counts on each read.
 */
using BelleRia.Base;
namespace ServiceLib.Entity{
	/// <summary>
	/// 实体类 ServiceUserWorkloadSummaryE
	/// 类名:ServiceUserWorkloadSummaryE
	/// 描述:生成工单数
	/// </summary>
	public class ServiceUserWorkloadSummaryE : NSEntityBase
	{
		#region Model
		/// <summary>
		/// UserID and UserName are separate properties; nothing here looks one up from the other.
		/// </summary>
		private long _userid;
		/// <summary>
		/// 员工ID
		/// </summary>
		public long UserID
		{
			get { return _userid; }
			set { _userid = value; }
		}

		private int _createcount;
		/// <summary>
		/// 生成数
		/// </summary>
		public int CreateCount
		{
			get { return _createcount; }
			set { _createcount = value; }
		}

		private int _dispatchingcount;
		/// <summary>
		/// 派工数
		/// </summary>
		public int DispatchingCount
		{
			get { return _dispatchingcount; }
			set { _dispatchingcount = value; }
		}

		private int _backordercount;
		/// <summary>
		/// 回单数
		/// </summary>
		public int BackOrderCount
		{
			get { return _backordercount; }
			set { _backordercount = value; }
		}

		private int _backcount;
		/// <summary>
		/// 回访数
		/// </summary>
		public int BackCount
		{
			get { return _backcount; }
			set { _backcount = value; }
		}



		private int _archivecount;
		/// <summary>
		/// 服务归档数
		/// </summary>
		public int ArchiveCount
		{
			get { return _archivecount; }
			set { _archivecount = value; }
		}

		private int _followcount;
		/// <summary>
		/// 服务事全流程处理跟进数
		/// </summary>
		public int FollowCount
		{
			get { return _followcount; }
			set { _followcount = value; }
		}

		private int _feedbackcount;
		/// <summary>
		/// 服务事全流程处理反馈数
		/// </summary>
		public int FeedBackCount
		{
			get { return _feedbackcount; }
			set { _feedbackcount = value; }
		}

        /// <summary>
        /// 服务事跟进反馈数
        /// </summary>
        public int FollowAndFeedBackCount
        {
            // Not stored, so it reflects any later change to either count; for example, 3
            // follow-ups and 2 feedbacks give 5.
            get { return FollowCount + FeedBackCount; }
        }

		private string _username;

        /// <summary>
        /// 员工姓名
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

		#endregion
	}
}
