/*
 * Holds the string fields of a workflow message pushed to the OA system, each a plain get/set
 * property over a private field. Every field but receivets starts null. receivets starts as the
 * current UTC time in milliseconds since the Unix epoch, so a sender that never sets it still
 * sends a value.
 */
using BelleRia.Base;
using System;
namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// 泛微OA需要的推送消息 模型
	/// </summary>
	public class FanWeiBPMInfoModel
	{
		private string _syscode;
		private string _flowid;
		private string _requestname;
		private string _workflowname;
		private string _nodename;
		private string _pcurl;
		private string _appurl;
		private string _isremark;
		private string _viewtype;
		private string _creator;
		private string _createdatetime;
		private string _receiver;
		private string _receivedatetime;
		/// <summary>
		/// This is computed once, when the object is created, not when the message is sent;
		/// assigning receivets replaces it.
		/// </summary>
		private string _receivets = GetTimeStamp();
		public string syscode
		{
			set { _syscode = value; }
			get { return _syscode; }
		}
		public string flowid
		{
			set { _flowid = value; }
			get { return _flowid; }
		}
		public string requestname
		{
			set { _requestname = value; }
			get { return _requestname; }
		}
		public string workflowname
		{
			set { _workflowname = value; }
			get { return _workflowname; }
		}
		public string nodename
		{
			set { _nodename = value; }
			get { return _nodename; }
		}
		public string pcurl
		{
			set { _pcurl = value; }
			get { return _pcurl; }
		}
		public string appurl
		{
			set { _appurl = value; }
			get { return _appurl; }
		}
		public string isremark
		{
			set { _isremark = value; }
			get { return _isremark; }
		}
		public string viewtype
		{
			set { _viewtype = value; }
			get { return _viewtype; }
		}
		public string creator
		{
			set { _creator = value; }
			get { return _creator; }
		}
		public string createdatetime
		{
			set { _createdatetime = value; }
			get { return _createdatetime; }
		}
		public string receiver
		{
			set { _receiver = value; }
			get { return _receiver; }
		}
		public string receivedatetime
		{
			set { _receivedatetime = value; }
			get { return _receivedatetime; }
		}
		public string receivets
		{
			set { _receivets = value; }
			get { return _receivets; }
		}
		/// <summary>
		/// 获取时间戳，转换为1970年 至今的 毫秒数
		/// </summary>
		private static String GetTimeStamp()
		{
			// Subtracting the Unix epoch from UtcNow gives the elapsed time whatever the server's
			// time zone is. For example, one second past the epoch gives a TotalMilliseconds of
			// 1000.
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// TotalMilliseconds is a double with a fractional part, so the helper turns it into a
			// whole Int64 before it is formatted as a decimal string. Int64 is needed because
			// current values are in the trillions, far above the int range.
			string time = PublicFuction.CNullToInt64(ts.TotalMilliseconds).ToString();

			return time;
		}
	}
}
