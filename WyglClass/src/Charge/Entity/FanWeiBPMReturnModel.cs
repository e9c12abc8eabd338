/*
 * Holds the reply the OA system writes back for a message: syscode, the dateType, operType and
 * operResult codes, and a text message. Each is a plain string property over a private field, with
 * no defaults or checks.
 */
namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// 泛微OA需要的回写消息
	/// </summary>
	public class FanWeiBPMReturnModel
	{
		private string _syscode;
		private string _dateType;
		private string _operType;
		private string _operResult;
		private string _message;
		public string syscode
		{
			set { _syscode = value; }
			get { return _syscode; }
		}
		public string dateType
		{
			set { _dateType = value; }
			get { return _dateType; }
		}
		public string operType
		{
			set { _operType = value; }
			get { return _operType; }
		}
		public string operResult
		{
			set { _operResult = value; }
			get { return _operResult; }
		}
		public string message
		{
			set { _message = value; }
			get { return _message; }
		}
	}
}
