using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// NCC凭证映射
	/// </summary>
	public class NCCvoucher
	{
		/// <summary>
		/// 会计期间
		/// </summary>
		public string period { get; set; }
		/// <summary>
		/// 凭证类型
		/// </summary>
		public string vouchertype { get; set; }
		/// <summary>
		/// 附件数量
		/// </summary>
		public string attachment { get; set; }
		/// <summary>
		/// 凭证账本
		/// </summary>
		public string accbookCode { get; set; }
		/// <summary>
		/// 会计年
		/// </summary>
		public string year { get; set; }
		/// <summary>
		/// 制单人
		/// </summary>
		public string prepared { get; set; }
		/// <summary>
		/// 制单日期
		/// </summary>
		public string prepareddate { get; set; }
		/// <summary>
		/// 凭证号
		/// </summary>
		public string num { get; set; }
		/// <summary>
		/// 分录
		/// </summary>
		public List<NCCdetails> detail { get; set; }

	}
	/// <summary>
	/// NCC 分录
	/// </summary>
	public class NCCdetails
	{
		/// <summary>
		/// 辅助
		/// </summary>
		public List<NCCass> ass { get; set; }
		/// <summary>
		/// 科目编码
		/// </summary>
		public string accountCode { get; set; }
		/// <summary>
		/// 金额
		/// </summary>
		public string amount { get; set; }

		/// <summary>
		/// 本币贷方金额
		/// </summary>
		public string localcreditamount { get; set; }
		/// <summary>
		/// 本币借方金额
		/// </summary>
		public string localdebitamount { get; set; }
		/// <summary>
		/// 摘要
		/// </summary>
		public string explanation { get; set; }
		/// <summary>
		/// 现金流量项目
		/// </summary>
		public List<NCCcashflow> cashflow { get; set; }
		/// <summary>
		/// 集团借方金额
		/// </summary>
		public string groupdebitamount { get; set; }
		/// <summary>
		/// 集团贷方金额
		/// </summary>
		public string groupcreditamount { get; set; }
		/// <summary>
		/// 全局借方金额
		/// </summary>
		public string globaldebitamount { get; set; }
		/// <summary>
		/// 全局贷方金额
		/// </summary>
		public string globalcreditamount { get; set; }
		/// <summary>
		/// 币种
		/// </summary>
		public string currtypeCode { get; set; }
		/// <summary>
		/// 业务日期
		/// </summary>
		public string busidate { get; set; }
		/// <summary>
		/// 分录号索引
		/// </summary>
		public string detailindex { get; set; }
		/// <summary>
		/// 主体单位编码
		/// </summary>
		public string unitCode { get; set; }

	}
	/// <summary>
	/// NCC 辅助核算
	/// </summary>
	public class NCCass
	{
		/// <summary>
		/// 核算类型id
		/// </summary>
		public string checktypecode { get; set; }
		/// <summary>
		/// 核算对象id
		/// </summary>
		public string checkvaluecode { get; set; }

	}
	/// <summary>
	/// NCC 现金流量表
	/// </summary>
	public class NCCcashflow
	{
		/// <summary>
		/// 集团内企业编码
		/// </summary>
		public string innercorpCode { get; set; }
		/// <summary>
		/// 项目编码
		/// </summary>
		public string mainCode { get; set; }
		/// <summary>
		/// 子项编码
		/// </summary>
		public string subCode { get; set; }
		/// <summary>
		/// 原币金额
		/// </summary>
		public string amount { get; set; }
		/// <summary>
		/// 本币金额
		/// </summary>
		public string localamount { get; set; }
		/// <summary>
		/// 集团本币金额
		/// </summary>
		public string groupamount { get; set; }
		/// <summary>
		/// 全局本币金额
		/// </summary>
		public string globalamount { get; set; }



	}
	/// <summary>
	/// NCC返回值
	/// </summary>
	public class NCCReturn
	{
		/// <summary>
		/// 成功状态
		/// </summary>
		public string success { get; set; }
		/// <summary>
		/// 响应编码
		/// </summary>
		public string code { get; set; }
		/// <summary>
		/// 返回参数集合，key可通过constant对象获得
		/// </summary>
		public Dictionary<string, string> data { get; set; }
		/// <summary>
		/// 返回消息描述-success为false时先关信息
		/// </summary>
		public string message { get; set; }
		/// <summary>
		/// 返回异常栈信息，用于问题排查
		/// </summary>
		public string errorStack { get; set; }



	}
}
