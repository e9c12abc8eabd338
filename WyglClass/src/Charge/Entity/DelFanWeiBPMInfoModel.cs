/*
 * Holds the system code, flow ID and user ID of a message to delete, each a plain get/set string
 * property over its own private field, with no checks or defaults, so unset values stay null.
 */
namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// 泛微OA需要删除消息 实体
	/// </summary>
	public class DelFanWeiBPMInfoModel
	{
		private string _syscode;
		private string _flowid;
		private string _userid;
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
		public string userid
		{
			set { _userid = value; }
			get { return _userid; }
		}
	}
}
