using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
	/// <summary>
	/// 凭证新增
	/// </summary>
	public class VoucherU8CSendModel
	{
		/// <summary>
		/// 凭证数组
		/// </summary>
		public List<voucher> voucher { get; set; }

	}
	/// <summary>
	/// 凭证信息
	/// </summary>
	public class voucher
	{
		/// <summary>
		/// 附件数量
		/// </summary>
		public string attachment { get; set; }
		/// <summary>
		/// 分录信息
		/// </summary>
		public List<details> details { get; set; }
		/// <summary>
		/// 摘要
		/// </summary>
		public string explanation { get; set; }
		/// <summary>
		/// 现金流量是否修改
		/// </summary>
		public string hasCashflowModified { get; set; }
		/// <summary>
		/// 是否借贷不一致
		/// </summary>
		public string isdifflag { get; set; }
		/// <summary>
		/// 凭证号
		/// </summary>
		public string no { get; set; }
		/// <summary>
		/// 财务组织
		/// </summary>
		public string pk_corp { get; set; }
		/// <summary>
		/// 账本
		/// </summary>
		public string pk_glorgbook { get; set; }
		/// <summary>
		/// 制单人
		/// </summary>
		public string pk_prepared { get; set; }
		/// <summary>
		/// 凭证类型
		/// </summary>
		public string pk_vouchertype { get; set; }
		/// <summary>
		/// 制单日期
		/// </summary>
		public string prepareddate { get; set; }
		/// <summary>
		/// 凭证种类
		/// </summary>
		public string voucherkind { get; set; }

	}
	/// <summary>
	/// 分录信息
	/// </summary>
	public class details
	{
		/// <summary>
		/// 辅助核算信息
		/// </summary>
		public List<ass> ass { get; set; }
		/// <summary>
		/// 现金流量信息
		/// </summary>
		public List<cashflow> cashflow { get; set; }
		/// <summary>
		/// 贷方金额
		/// </summary>
		public string creditamount { get; set; }
		/// <summary>
		/// 贷方数量
		/// </summary>
		public string creditquantity { get; set; }
		/// <summary>
		/// 借方金额
		/// </summary>
		public string debitamount { get; set; }
		/// <summary>
		/// 借方数量
		/// </summary>
		public string debitquantity { get; set; }
		/// <summary>
		/// 分录号索引
		/// </summary>
		public string detailindex { get; set; }
		/// <summary>
		/// 本币汇率
		/// </summary>
		public string excrate2 { get; set; }
		/// <summary>
		/// 摘要
		/// </summary>
		public string explanation { get; set; }
		/// <summary>
		/// 本币贷方金额
		/// </summary>
		public string localcreditamount { get; set; }
		/// <summary>
		/// 本币借方金额
		/// </summary>
		public string localdebitamount { get; set; }
		/// <summary>
		/// 科目
		/// </summary>
		public string pk_accsubj { get; set; }
		/// <summary>
		/// 币种
		/// </summary>
		public string pk_currtype { get; set; }
		/// <summary>
		/// 单价
		/// </summary>
		public string price { get; set; }
	}
	/// <summary>
	/// 现金流量信息
	/// </summary>
	public class cashflow
	{
		/// <summary>
		/// 金额
		/// </summary>
		public string money { get; set; }
		/// <summary>
		/// 主键现金流
		/// </summary>
		public string pk_cashflow { get; set; }
		/// <summary>
		/// 币种主键
		/// </summary>
		public string pk_currtype { get; set; }
	}

}
